/*
 * Each test drives RMScript in one of two ways. It either runs Main with host variables set, or
 * loads a scenario and calls one private helper by name through Map.Call. It then reads what the
 * stub recorded: placements, built areas, armies, triggers with their conditions and effects, and
 * quest variables. Triggers are checked by following the IDs that FireEvent and ArmyMove effects
 * carry from one trigger to the next.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RMScriptTests
{
    /// <summary>
    /// Players 1 to 4 are human, ai, human and spectator, so AI and spectator filtering can be seen
    /// by player number. The one area, Camp, sits at the map centre.
    /// </summary>
    const string FourPlayers = @"{ ""players"": [ ""human"", ""ai"", ""human"", ""spectator"" ], ""areas"": [ { ""name"": ""Camp"", ""x"": 0.5, ""z"": 0.5 } ] }";

    /// <summary>
    /// Arguments come in name/value pairs. Main is expected to find the scenario through the
    /// scenarioFile variable itself, since no scenario is loaded here.
    /// </summary>
    static RMScript RunMain(params string[] variables)
    {
        RMScript map = new RMScript();
        for (int i = 0; i < variables.Length; i += 2)
            map.Variables[variables[i]] = variables[i + 1];
        map.Main();
        return map;
    }

    /// <summary>
    /// Effects are compared as their ToString text, which uses the invariant culture, so floats
    /// print with a dot (3000, -0.3). The cast works because the player argument is stored as a
    /// boxed int.
    /// </summary>
    static List<string> ProtoChanges(RMScript map, int player) =>
        map.Triggers.SelectMany(t => t.Effects).Where(e => e.Name == "ModifyProtoData" && (int)e.Args[0] == player).Select(e => e.ToString()).ToList();

    [Fact]
    public void MainBuildsTheQuestMap()
    {
        RMScript map = RunMain("scenarioFile", Map.ShippedScenario);

        Assert.Equal("Done.", map.StatusText);
        // These six are the six placements listed in
        // PlaceExternalObjectsPlacesTheScenariosObjects.
        Assert.Equal(6, map.Placements.Count);
        List<string> changes = ProtoChanges(map, 2);
        Assert.Contains("ModifyProtoData(2, Ce_Bldg_Fortress, Hitpoints, 3000, False)", changes);
        Assert.Contains("ModifyProtoData(2, Ce_Bldg_GuardTower, Hitpoints, 3000, False)", changes);
        Assert.Contains("ModifyProtoData(2, Ce_Shp_Warship, Hitpoints, -200, False)", changes);
        Assert.Equal(4, changes.Count(c => c.StartsWith("ModifyProtoData(2, Ce_Shp_Warship, RangedDPS") && c.EndsWith("-0.3, True)")));

        // Triggers are stored in creation order, so the waves keep the order the script made them
        // in.
        List<Trigger> waves = map.Triggers.Where(t => t.Name.EndsWith("_TRIGGER_SPAWN")).ToList();
        Assert.Equal(18, waves.Count);
        // Each wave has exactly one condition, a Timer whose seconds are a boxed float, and the
        // start times rise from 180 to 760.
        Assert.Equal(new[] { 180f, 260f, 270f, 320f, 330f, 380f, 390f, 430f, 440f, 450f, 540f, 565f, 590f, 680f, 705f, 730f, 755f, 760f },
            waves.Select(w => (float)w.Conditions.Single().Args[0]));
        Assert.Equal(new[] { "Quest_Area_B", "Quest_Area_C", "Quest_Area_D" }, waves.Take(3).Select(w => Map.Route(map, w)[0]));
        foreach (Trigger wave in waves)
        {
            Assert.Equal("ce_shp_warship", Map.Effect(wave, "ArmyDeploy").Args[2]);
            List<string> route = Map.Route(map, wave);
            Assert.Contains(route[0], new[] { "Quest_Area_B", "Quest_Area_C", "Quest_Area_D" });
            // Map.Route stops at the first looping trigger, so every wave's route is its deploy
            // area followed by E and then A.
            Assert.Equal(new[] { "Quest_Area_E", "Quest_Area_A" }, route.Skip(1));
        }
        // The last wave's final effect is the FireEvent into the looping trigger. Route works from
        // it because it carries its own ArmyDeploy and FireEvent, repeating the last wave every 25
        // seconds.
        Trigger loop = map.Triggers[(int)waves[17].Effects.Last().Args[0]];
        Assert.True(loop.Loop);
        Assert.Equal(25f, loop.Conditions.Single().Args[0]);
        Assert.Equal(Map.Route(map, waves[17]), Map.Route(map, loop));
    }

    [Fact]
    public void MainWithoutScenarioBuildsNothing()
    {
        // With no scenarioFile variable, Main sets the failure text and stops before it creates
        // any area, placement, army or trigger.
        RMScript map = RunMain();

        Assert.Equal("Failed to load. Invalid scenarioFile.", map.StatusText);
        Assert.Empty(map.Areas);
        Assert.Empty(map.Placements);
        Assert.Empty(map.Armies);
        Assert.Empty(map.Triggers);
    }

    [Fact]
    public void PlaceExternalObjectsPlacesTheScenariosObjects()
    {
        // Load runs InitializeFromScenario without Main, so only the scenario's own areas exist
        // before the helper is called.
        RMScript map = Map.Load(Map.ShippedScenario);
        Class questTargets = new Class("questTargets");

        // Map.Call picks the private method by name and argument count. The float is passed as
        // 0.0f so the boxed type matches the parameter.
        ExternalObjectSet set = (ExternalObjectSet)Map.Call(map, "PlaceExternalObjects", questTargets, 0.0f);

        // Proto entries land in ObjectList and group entries in GroupingList, both keyed by name
        // in scenario order. In the placement text, "at" marks a centred placement and "in" a
        // spread one.
        Assert.Equal(new[] { "PlayerTownCenter", "EnemyFortress", "EnemyTowers", "Nuggets" }, set.ObjectList.Keys);
        Assert.Equal(new[] { "PlayerDocks", "EnemyCamps" }, set.GroupingList.Keys);
        Assert.Equal(new[] { "PlayerTownCenter (Ce_Bldg_TownCenter) x1 for player 1 at Quest_Area_A",
            "EnemyFortress (Ce_Bldg_Fortress) x1 for player 2 at Enemy_Base",
            "EnemyTowers (Ce_Bldg_GuardTower) x3 for player 2 in Enemy_Base",
            "Nuggets (Nugget_Guardian) x2 for player 0 in Quest_Area_E",
            "PlayerDocks (groupings\\player_docks) x1 for player 1 in Quest_Area_A",
            "EnemyCamps (groupings\\enemy_camp) x2 for player 2 in Enemy_Base" }, map.Placements.Select(p => p.ToString()));
        Assert.All(map.Placements, p => Assert.Contains(questTargets, p.Item.Classes));
        Assert.NotNull(set.ObjectList["EnemyFortress"].QuestTargetIndicator);
        Assert.Equal(GroupingRotationType.Random, set.GroupingList["PlayerDocks"].RotationType);
        Assert.True(set.GroupingList["PlayerDocks"].RotateUnitOrientations);
    }

    [Fact]
    public void PlaceExternalObjectsSkipsBadEntriesAndCentresByFlag()
    {
        // The areas have no coordinates, so both sit at 0,0. Lost names an area that does not
        // exist, Unowned has team -1 and NoData has empty data, so none of the three is recorded.
        // None has count 0, so it is kept in ObjectList but placed nowhere.
        RMScript map = Map.LoadJson(@"{ ""players"": [ ""human"" ],
            ""areas"": [ { ""name"": ""Flagged"" }, { ""name"": ""Plain"" } ],
            ""externalObjects"": [
                { ""type"": ""proto"", ""name"": ""Lost"", ""area"": ""Nowhere"", ""team"": 1, ""data"": ""U"", ""count"": 1 },
                { ""type"": ""proto"", ""name"": ""Unowned"", ""area"": ""Plain"", ""team"": -1, ""data"": ""U"", ""count"": 1 },
                { ""type"": ""group"", ""name"": ""NoData"", ""area"": ""Plain"", ""team"": 1, ""data"": """", ""count"": 1 },
                { ""type"": ""proto"", ""name"": ""None"", ""area"": ""Plain"", ""team"": 1, ""data"": ""U"", ""count"": 0 },
                { ""type"": ""proto"", ""name"": ""ByArea"", ""area"": ""Flagged"", ""team"": 1, ""data"": ""U"", ""count"": 1 },
                { ""type"": ""group"", ""name"": ""ByObject"", ""area"": ""Plain"", ""team"": 1, ""data"": ""G"", ""count"": 1, ""forceToCenter"": true },
                { ""type"": ""proto"", ""name"": ""Scattered"", ""area"": ""Plain"", ""team"": 1, ""data"": ""U"", ""count"": 1 } ] }");
        // The centring flags are keyed by area name and set after loading, before
        // PlaceExternalObjects reads them.
        map.SetQuestTargetPlaceAtCenter("Flagged", true);
        map.SetQuestTargetPlaceAtCenter("Plain", false);

        ExternalObjectSet set = (ExternalObjectSet)Map.Call(map, "PlaceExternalObjects", null, 0.0f);

        Assert.Equal(new[] { "None", "ByArea", "Scattered" }, set.ObjectList.Keys);
        Assert.Equal(new[] { "ByObject" }, set.GroupingList.Keys);
        // ByArea is centred by its area's flag and ByObject by its own forceToCenter. Scattered
        // has neither, because its area's flag is false.
        Assert.Equal(new[] { "ByArea at Flagged", "ByObject at Plain", "Scattered in Plain" }, map.Placements.Select(p => p.Item.Name + " " + p.Where));
    }

    [Fact]
    public void GodTokensGiveTheLevelsTierToTheNuggetGuardians()
    {
        // Level 32 gives tier 3. At tier 3 the nugget guardians get 225 hitpoints and a relative
        // 0.27 on four melee and four ranged DPS entries.
        RMScript map = RunMain("scenarioFile", Map.ShippedScenario, "playerLevel", "32");

        Assert.Equal(3, map.QuestVars["GT_PlayerTier"]);
        List<string> changes = ProtoChanges(map, 0);
        Assert.Contains("ModifyProtoData(0, Nugget_Guardian, Hitpoints, 225, False)", changes);
        Assert.Equal(4, changes.Count(c => c.Contains("MeleeDPS") && c.EndsWith("0.27, True)")));
        Assert.Equal(4, changes.Count(c => c.Contains("RangedDPS") && c.EndsWith("0.27, True)")));
    }

    [Fact]
    public void GodTokenLevelsAreHeldToTheTiersAndEachStepRunsOnce()
    {
        RMScript map = Map.Load(Map.ShippedScenario);
        map.Variables["playerLevel"] = "7";
        // Init before PreInit creates no triggers, so the tier has to be set first.
        Map.Call(map, "UtilsGT_Init");
        Assert.Empty(map.Triggers);

        Map.Call(map, "UtilsGT_PreInit");
        map.Variables["playerLevel"] = "99";
        // The second PreInit, at level 99, leaves the tier at 1 from level 7, so only the first
        // call takes effect.
        Map.Call(map, "UtilsGT_PreInit");
        Assert.Equal(1, map.QuestVars["GT_PlayerTier"]);
        Map.Call(map, "UtilsGT_Init");
        // Calling Init twice still yields only the three triggers from the first call. The tier 1
        // guardian hitpoints are 150.
        Map.Call(map, "UtilsGT_Init");
        Assert.Equal(3, map.Triggers.Count);
        Assert.Contains("ModifyProtoData(0, Nugget_Guardian, Hitpoints, 150, False)", ProtoChanges(map, 0));

        map = RunMain("scenarioFile", Map.ShippedScenario, "playerLevel", "99");
        // A fresh map at level 99 is held to tier 5, giving 700 hitpoints.
        Assert.Equal(5, map.QuestVars["GT_PlayerTier"]);
        Assert.Contains("ModifyProtoData(0, Nugget_Guardian, Hitpoints, 700, False)", ProtoChanges(map, 0));
    }

    [Fact]
    public void CreatePlayerAreasGivesHumansStartAreasCentredUnderTheirNames()
    {
        RMScript map = Map.LoadJson(FourPlayers);

        // With only the class and size passed, just humans get areas. Player 3 gets the area named
        // Player2, because names count the built areas, not player numbers.
        Map.Call(map, "CreatePlayerAreas", new Class("players"), 100);

        Assert.Equal(new[] { "Player1 1", "Player2 3" }, map.Areas.Values.Where(a => a.Built).Select(a => a.Name + " " + a.Player));
        // Both start areas are flagged for centred quest-target placement.
        Assert.Equal(new[] { "Player1", "Player2" }, map.mQuestTargetPlaceAtCenter.Where(f => f.Value).Select(f => f.Key));
    }

    [Fact]
    public void CreatePlayerAreasSkipsSpectatorsAlwaysAndAIUnlessAsked()
    {
        RMScript map = Map.LoadJson(FourPlayers);

        // With both trailing flags false, the AI player 2 is added, but spectator 4 still gets no
        // area.
        Map.Call(map, "CreatePlayerAreas", new Class("players"), 100, false, false);

        Assert.Equal(new[] { "Player1 1", "Player2 2", "Player3 3" }, map.Areas.Values.Where(a => a.Built).Select(a => a.Name + " " + a.Player));
    }

    [Fact]
    public void CampInAreaJoinsFactorySpawnMoveAndLoop()
    {
        RMScript map = Map.LoadJson(FourPlayers);
        Class spawners = new Class("spawners");

        int spawnID = (int)Map.Call(map, "Core_MakeCampInArea", 2, "Barracks", "Spearman", 0.0f, 30.0f, "100,0,100", true, spawners,
            map.FindArea("Camp"), 5.0f, 10.0f, "camp_grouping", 4.0f, 4.0f, true, "", 3, -1);

        // The factory is spread in Camp. The grouping is placed at a point slightly off the camp
        // centre, with random rotation.
        Assert.Equal(new[] { "UtilsCA_CAMPA_1001_FACTORY in Camp", "UtilsCA_CAMPA_1001_GROUPING at 0.504,0.504" }, map.Placements.Select(p => p.Item.Name + " " + p.Where));
        Assert.Equal(GroupingRotationType.Random, ((Grouping)map.Placements[1].Item).RotationType);
        // The spawn army holds the one unit placed by the factory's definition, through
        // AddUnitsToArmy.
        Assert.Single(map.Armies.Single(a => a.Name.EndsWith("_ARMY_SPAWN")).Units);
        Trigger spawn = map.Triggers[spawnID];
        Assert.True(spawn.Active && spawn.Loop);
        // The count argument 3 becomes the condition that spawns only while player 2 has fewer
        // than 3 Spearman.
        Assert.Equal("PlayerUnitCount(2, Spearman, <, 3)", spawn.Conditions.Single(c => c.Name == "PlayerUnitCount").ToString());
        Trigger move = map.Triggers[(int)Map.Effect(spawn, "FireEvent").Args[0]];
        Trigger loop = map.Triggers[(int)Map.Effect(move, "ArmyMove").Args[4]];
        Assert.Equal("UtilsCA_CAMPA_1001_TRIGGER_LOOP", loop.Name);
        Assert.True(loop.Loop);
        // The chain runs spawn, then move, then loop, and the loop trigger keeps moving the army
        // to the target location given as "100,0,100".
        Assert.Equal("100,0,100", Map.Effect(loop, "ArmyMove").Args[2]);
    }

    [Fact]
    public void CampAtLocJoinsFactorySpawnMoveAndLoop()
    {
        RMScript map = Map.LoadJson(FourPlayers);

        int spawnID = (int)Map.Call(map, "Core_MakeCampAtLoc", 2, "Barracks", "Spearman", 0.0f, 5.0f, "100,0,100", true, new Class("spawners"),
            0.25f, 0.75f, "", 0.0f, 0.0f, false, "", 3, null, 0.0f, 20.0f, 12.0f, -1);

        Assert.Equal("UtilsCA_CAMPL_1001_FACTORY at 0.25,0.75", map.Placements.Single().Item.Name + " " + map.Placements.Single().Where);
        Trigger spawn = map.Triggers[spawnID];
        // The spawn priority is 4 in this call.
        Assert.Equal(4, spawn.Priority);
        // The deploy point is the camp's fractions turned into metres, 0.25×1024=256 and
        // 0.75×1024=768. The army ID is 0 because this is the first army made.
        Assert.Equal("ArmyDeploy(2, 0, Spearman, 256,0,768, 1, true)", Map.Effect(spawn, "ArmyDeploy").ToString());
        Trigger move = map.Triggers[(int)Map.Effect(spawn, "FireEvent").Args[0]];
        Trigger loop = map.Triggers[(int)Map.Effect(move, "ArmyMove").Args[4]];
        // The loop's single Timer takes its 12 seconds from the 12.0f argument.
        Assert.Equal("Timer(12)", loop.Conditions.Single().ToString());
    }

    [Fact]
    public void CampStartDelayHoldsTheSpawnUntilTheStartTriggerFires()
    {
        RMScript map = Map.LoadJson(FourPlayers);

        int spawnID = (int)Map.Call(map, "Core_MakeCampInArea", 2, "Barracks", "Spearman", 60.0f, 30.0f, "", false, new Class("spawners"),
            map.FindArea("Camp"), 0.0f, 0.0f, "", 0.0f, 0.0f, false, "", 0, -1);

        // A 60-second start delay leaves the spawn trigger inactive. It is the last trigger made,
        // an active Timer(60), that fires it.
        Assert.False(map.Triggers[spawnID].Active);
        Trigger start = map.Triggers.Last();
        Assert.True(start.Active);
        Assert.Equal("Timer(60)", start.Conditions.Single().ToString());
        Assert.Equal(spawnID, Map.Effect(start, "FireEvent").Args[0]);
    }
}
