// Stand-in for the game's random-map script API, the base class that the game compiles the script
// against. It records what the script asks for (areas, placements, armies, triggers, quest
// variables) and builds no real map; the game, the real host, is not here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

public abstract class RandomMap
{
    // The map being built: the areas and objects that the script makes record themselves on it.
    public static RandomMap Current;

    public const float MapSizeMeters = 1024.0f;
    public const float TileMeters = 2.0f;

    // Set by the host before Main, read by VariableGet.
    public Dictionary<string, string> Variables = new Dictionary<string, string>();

    // The record that the host reads after Main.
    public string StatusText = "";
    public string Terrain;
    public bool SkipBeautify;
    public Dictionary<string, Area> Areas = new Dictionary<string, Area>();
    public List<Placement> Placements = new List<Placement>();
    public List<Unit> Units = new List<Unit>();
    public List<Army> Armies = new List<Army>();
    public List<Trigger> Triggers = new List<Trigger>();
    public Dictionary<string, int> QuestVars = new Dictionary<string, int>();

    public Dictionary<string, List<Constraint>> mQuestTargetConstraints = new Dictionary<string, List<Constraint>>();
    public Dictionary<string, bool> mQuestTargetPlaceAtCenter = new Dictionary<string, bool>();

    private Scenario scenario = new Scenario();
    private Trigger currentTrigger;
    private Random random = new Random();

    protected RandomMap()
    {
        Current = this;
    }

    public abstract void Main();

    // Mother Nature is player 0; the scenario's players are 1 and on.
    public int cNumberPlayers => scenario.Players.Count + 1;
    public int cNumberExternalObjects => scenario.ExternalObjects.Count;

    public bool IsPlayerHuman(int player) => scenario.Players[player - 1] == "human";
    public bool IsPlayerSpectator(int player) => scenario.Players[player - 1] == "spectator";

    // The start spots: the players in their order on a circle round the map's centre.
    internal void GetPlayerLocation(int player, out float x, out float z)
    {
        double angle = 2.0 * Math.PI * (player - 1) / scenario.Players.Count;
        x = 0.5f + 0.35f * (float)Math.Cos(angle);
        z = 0.5f + 0.35f * (float)Math.Sin(angle);
    }

    public string ExternObjGetType(int e) => scenario.ExternalObjects[e].Type;
    public string ExternObjGetName(int e) => scenario.ExternalObjects[e].Name;
    public string ExternObjGetArea(int e) => scenario.ExternalObjects[e].Area;
    public int ExternObjGetTeam(int e) => scenario.ExternalObjects[e].Team;
    public string ExternObjGetData(int e) => scenario.ExternalObjects[e].Data;
    public int ExternObjGetCount(int e) => scenario.ExternalObjects[e].Count;
    public bool ExternObjGetForceToCenter(int e) => scenario.ExternalObjects[e].ForceToCenter;
    public bool ExternObjGetUseQuestTargetIndicator(int e) => scenario.ExternalObjects[e].QuestTargetIndicator;
    public GroupingRotationType ExternObjGetGroupingRotationType(int e) => scenario.ExternalObjects[e].GroupingRotation;
    public bool ExternObjGetGroupingRotateUnitOrientations(int e) => scenario.ExternalObjects[e].RotateUnitOrientations;

    public Area FindArea(string name)
    {
        Area area;
        Areas.TryGetValue(name, out area);
        return area;
    }

    public float AreaTilesToFraction(int tiles) => tiles * TileMeters * TileMeters / (MapSizeMeters * MapSizeMeters);
    public float XFractionToMeters(float x) => x * MapSizeMeters;
    public float ZFractionToMeters(float z) => z * MapSizeMeters;
    public float XMetersToFraction(float x) => x / MapSizeMeters;
    public float ZMetersToFraction(float z) => z / MapSizeMeters;

    public void SetQuestTargetPlaceAtCenter(string areaName, bool center)
    {
        mQuestTargetPlaceAtCenter[areaName] = center;
    }

    public int CreateArmy(int player, string name)
    {
        Armies.Add(new Army { ID = Armies.Count, Player = player, Name = name });
        return Armies.Count - 1;
    }

    // Adds the player's units that the object definition with that mID placed.
    public void AddUnitsToArmy(int player, int armyID, int objectDefID)
    {
        Armies[armyID].Units.AddRange(Units.Where(u => u.DefID == objectDefID && u.Player == player).Select(u => u.ID));
    }

    public void GetUnitPosition(int unitID, out float x, out float z)
    {
        x = Units[unitID].X;
        z = Units[unitID].Z;
    }

    public string GetTriggerLocationString(float x, float z) => string.Format(CultureInfo.InvariantCulture, "{0:0.##},0,{1:0.##}", x, z);

    // Makes a new trigger the current one: conditions, effects, SetTriggerActive and
    // SetTriggerPriority go to it.
    public int CreateTrigger(string name, bool active, bool runImmediately, bool loop = false)
    {
        currentTrigger = new Trigger { ID = Triggers.Count, Name = name, Active = active, RunImmediately = runImmediately, Loop = loop };
        Triggers.Add(currentTrigger);
        return currentTrigger.ID;
    }

    public void SetTriggerActive(bool active) => currentTrigger.Active = active;
    public void SetTriggerPriority(int priority) => currentTrigger.Priority = priority;

    public void TriggerCondition_Timer(float seconds) => Condition("Timer", seconds);
    public void TriggerCondition_ArmyDistanceToPoint(int player, int armyID, string location, string op, float distance) => Condition("ArmyDistanceToPoint", player, armyID, location, op, distance);
    public void TriggerCondition_PlayerUnitCount(int player, string proto, string op, int count) => Condition("PlayerUnitCount", player, proto, op, count);
    public void TriggerCondition_QuestVarCheck(string questVar, string op, int value) => Condition("QuestVarCheck", questVar, op, value);
    public void TriggerCondition_PlayerPopulation(int player, string op, int population) => Condition("PlayerPopulation", player, op, population);

    // fireTriggerID: the trigger to fire when the army gets there; -1 for none.
    public void TriggerEffect_ArmyMove(int player, int armyID, string location, string addDefaultTargets, int fireTriggerID = -1) => Effect("ArmyMove", player, armyID, location, addDefaultTargets, fireTriggerID);
    public void TriggerEffect_ArmyDeploy(int player, int armyID, string proto, string location, int count, string addDefaultTargets) => Effect("ArmyDeploy", player, armyID, proto, location, count, addDefaultTargets);
    public void TriggerEffect_FireEvent(int triggerID) => Effect("FireEvent", triggerID);
    // relative: value is a fraction of the field's current value, else an amount added to it.
    public void TriggerEffect_ModifyProtoData(int player, string proto, string field, float value, bool relative) => Effect("ModifyProtoData", player, proto, field, value, relative);

    private void Condition(string name, params object[] args) => currentTrigger.Conditions.Add(new TriggerCall(name, args));
    private void Effect(string name, params object[] args) => currentTrigger.Effects.Add(new TriggerCall(name, args));

    public void SetQuestVar(string name, int value) => QuestVars[name] = value;
    public int QuestVarGet(string name) => QuestVars.TryGetValue(name, out int value) ? value : 0;

    public void SetStatusText(string text, float progress) => StatusText = text;
    public string VariableGet(string name, string defaultValue) => Variables.TryGetValue(name, out string value) ? value : defaultValue;
    public void GetTerrain(string name) => Terrain = name;
    public void SetSkipBeautify(bool skip) => SkipBeautify = skip;

    // Both ends included.
    public int RandInt(int min, int max) => random.Next(min, max + 1);

    // Reads the scenario from a JSON file, the stand-in for the game's scenario file.
    public void InitializeFromScenario(string fileName)
    {
        JsonSerializerOptions options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        options.Converters.Add(new JsonStringEnumConverter());
        scenario = JsonSerializer.Deserialize<Scenario>(File.ReadAllText(fileName), options);
        foreach (ScenarioArea a in scenario.Areas)
            Areas[a.Name] = new Area(a.Name) { X = a.X, Z = a.Z };
    }

    internal void AddUnit(int defID, int player, string proto, float x, float z)
    {
        Units.Add(new Unit { ID = Units.Count, DefID = defID, Player = player, Proto = proto, X = XFractionToMeters(x), Z = ZFractionToMeters(z) });
    }
}

public class Scenario
{
    public List<string> Players { get; set; } = new List<string>();
    public List<ScenarioArea> Areas { get; set; } = new List<ScenarioArea>();
    public List<ScenarioObject> ExternalObjects { get; set; } = new List<ScenarioObject>();
}

public class ScenarioArea
{
    public string Name { get; set; }
    public float X { get; set; }
    public float Z { get; set; }
}

public class ScenarioObject
{
    public string Type { get; set; }
    public string Name { get; set; }
    public string Area { get; set; }
    public int Team { get; set; }
    public string Data { get; set; } = "";
    public int Count { get; set; }
    public bool ForceToCenter { get; set; }
    public bool QuestTargetIndicator { get; set; }
    public GroupingRotationType GroupingRotation { get; set; }
    public bool RotateUnitOrientations { get; set; }
}

public class Unit
{
    public int ID, DefID, Player;
    public string Proto;
    public float X, Z;
}

public class Army
{
    public int ID, Player;
    public string Name;
    public List<int> Units = new List<int>();
}

public class Trigger
{
    public int ID, Priority;
    public string Name;
    public bool Active, RunImmediately, Loop;
    public List<TriggerCall> Conditions = new List<TriggerCall>();
    public List<TriggerCall> Effects = new List<TriggerCall>();
}

// One condition or effect of a trigger, with the arguments it was given.
public class TriggerCall
{
    public string Name;
    public object[] Args;

    public TriggerCall(string name, object[] args)
    {
        Name = name;
        Args = args;
    }

    public override string ToString() => Name + "(" + string.Join(", ", Args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")";
}
