using System;
using System.Collections.Generic;

public partial class RMScript : RandomMap
{
    public Dictionary<string, RMScript.TerrainData> terrainList = new Dictionary<string, RMScript.TerrainData>();
    public Dictionary<RMScript.TerrainPickerRegionType, RMScript.AnimalCollective> animalList = new Dictionary<RMScript.TerrainPickerRegionType, RMScript.AnimalCollective>();
    Class playerGroupingClass = new Class("player Grouping");
    private String m_PopupTextResourceBonus = "{61954}";
    private int m_CurrentCTTriggerIndex = 1001;
    private int m_CurrentCHTriggerIndex = 1001;
    private int m_TechStatusActive = 2;
    private int m_TechStatusObtainable = 1;
    private int[] m_TechData_Start = { 74, 113, 780, 833,
                                         1916, 1420, 1576, 2364 };
    private int[,] m_TechData_Age = {{ 0,    1,    2 },
                                     { 110,  111,  112 },
                                     { 773,  774,  775 },
                                     { 830,  831,  832 },
                                     { 1917, 1918, 1919 },
                                     { 1483, 1418, 1419 },
                                     { 1573, 1574, 1575 },
                                     { 2365, 2366, 2367 } };
    private int[,] m_TechData_ChampionAge = {{ 0,    1498, 1179 },
                                              { 110,  111,  112 },
                                              { 1777, 1499, 1181 },
                                              { 1757, 1500, 1180 },
                                              { 1917, 1992, 1993 },
                                              { 1483, 1501, 1505 },
                                              { 1744, 1646, 1648 },
                                              { 2365, 2467, 2468 } };
    private int[,] m_TechData_DummyAge = {{ -1, -1, -1},
                                          { 442, 443, 444 },
                                          { -1, -1, -1},
                                          { -1, -1, -1},
                                          { -1, -1, -1},
                                          { 1484, -1, -1},
                                          { -1, -1, -1},
                                          { -1, -1, -1} };

    /*
     * godtokens.cs
     */

    private int _gtCurrentTrackingIndex = 1001;
    private readonly int _gtLevelsPerTier = 5;
    private readonly int _gtMaxPlayerLevel = 40;
    private readonly float[] _gtNuggetHp = { 150.0f, 180.0f, 225.0f, 450.0f, 700.0f };
    private readonly float[] _gtNuggetMeleeDps = { 0.18f, 0.18f, 0.27f, 0.55f, 0.70f };
    private readonly float[] _gtNuggetRangedDps = { 0.15f, 0.15f, 0.27f, 0.55f, 0.70f };
    private readonly string _gtPlayerTier = "GT_PlayerTier";
    private readonly int _gtStartingPlayerLevel = 20;

    /*
     * C03_Side_TradeRoutes.cs
     */

    private int m_CurrentCampIndex = 1001;
    private int m_CurrentGroupIndex = 1001;
    private int m_CurrentForceCompleteIndex = 1;

    private int m_CurrentObjectIndex = 1;
    private int m_CurrentAreaIndex = 1;

    private int m_MaxPopAllowed = 180;

    private string m_DefaultTerrain = "Celtic Valley";

    //---------------------------- Core_MakeCampInArea -------------------------

    private int Core_MakeCampInArea(int playerID, string strFactoryUnit, string strDeployUnit, float nStartDelay, float nSpawnInterval, string strTargetLoc, bool bForceArmy, Class cSpawnerClass, Area spawnArea, float nEdgeDist, float nClassDist, string strCampGrouping, float offsetX, float offsetZ, bool bRotate, string strReqQuestVar, int MaintainCount, int nPredefinedArmyID)
    {
        if (spawnArea == null || string.IsNullOrEmpty(strFactoryUnit))
        {
            return -1;
        }

        float spawnX = 0.0f;
        float spawnZ = 0.0f;
        string prefixCampName = "UtilsCA_CAMPA_";
        string strAddDefaultTargets = "true";
        string strSpawnLoc = null;
        int movingCampAttackTriggerID = -1;
        int spawnTriggerID = -1;
        int spawnLocationArmyID = -1;
        int loopAttackTriggerID = -1;

        // Setup armies.
        int deployArmyID = nPredefinedArmyID;
        if (deployArmyID == -1)
            deployArmyID = CreateArmy(playerID, prefixCampName + m_CurrentCampIndex + "_ARMY_DEPLOY");

        ObjectDef factoryDef = new ObjectDef(prefixCampName + m_CurrentCampIndex + "_FACTORY");
        factoryDef.AddItem(strFactoryUnit, 1, 0.0f);
        factoryDef.AddToClass(cSpawnerClass);

        // Get the edge constraint.
        if (nEdgeDist > 0.0f)
        {
            Constraint edgeConstraint = new EdgeDistanceConstraint(prefixCampName + m_CurrentCampIndex + "_EDGE", spawnArea, nEdgeDist);
            factoryDef.AddConstraint(edgeConstraint);
        }

        // Get the class constraint
        if (nClassDist > 0.0f)
        {
            Constraint classConstraint = new ClassDistanceConstraint(prefixCampName + m_CurrentCampIndex + "_CLASS", cSpawnerClass, nClassDist);
            factoryDef.AddConstraint(classConstraint);
        }

        // Place the factory.
        factoryDef.PlaceInArea(playerID, spawnArea, 1);

        // Get the factory position so we can do our effects from there.
        GetUnitPosition(factoryDef.GetUnitPlacedOfPlayer(playerID), out spawnX, out spawnZ);
        strSpawnLoc = GetTriggerLocationString(spawnX, spawnZ);

        // Create the spawn army.
        spawnLocationArmyID = CreateArmy(playerID, prefixCampName + m_CurrentCampIndex + "_ARMY_SPAWN");
        AddUnitsToArmy(playerID, spawnLocationArmyID, factoryDef.mID);

        // Group camp
        if (!string.IsNullOrEmpty(strCampGrouping))
        {
            UtilsAH_AddGrouping(playerID, strCampGrouping, spawnX + offsetX, spawnZ + offsetZ, prefixCampName, m_CurrentCampIndex, bRotate);
        }

        // Add forced marching triggers if target loc is in the string.
        if (!string.IsNullOrEmpty(strTargetLoc))
        {
            if (bForceArmy)
            {
                loopAttackTriggerID = CreateTrigger(prefixCampName + m_CurrentCampIndex + "_TRIGGER_LOOP", false, false, true);
                TriggerCondition_Timer(19.0f);
                TriggerEffect_ArmyMove(playerID, deployArmyID, strTargetLoc, strAddDefaultTargets);
            }

            // Create the trigger and add the conditions.
            movingCampAttackTriggerID = CreateTrigger(prefixCampName + m_CurrentCampIndex + "_TRIGGER_MOVE", false, false);

            // Add the move to the effects.
            TriggerEffect_ArmyMove(playerID, deployArmyID, strTargetLoc, strAddDefaultTargets, loopAttackTriggerID);
        }

        // Create the spawn trigger.
        spawnTriggerID = CreateTrigger(prefixCampName + m_CurrentCampIndex + "_TRIGGER_SPAWN", true, false, true);

        // Add the turn off spawning checkpoint trigger.
        TriggerCondition_Timer(nSpawnInterval);

        // If we are using a deploy location with a check trigger, make sure the position is correct.
        // If not, then reset the trigger to a valid position. This function is to fix gears that get caught
        // in walls. We will try to deploy the gears every 10 seconds if they cant deploy from their spawn
        // position. We cannot allow these to stack up though.
        if (spawnLocationArmyID > -1)
        {
            TriggerCondition_ArmyDistanceToPoint(playerID, spawnLocationArmyID, strSpawnLoc, "<", 10.0f);
        }

        // Deploy if the maintain count demands more units
        if (MaintainCount > 0)
        {
            TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);
        }

        // Check for player defeat
        if (!string.IsNullOrEmpty(strReqQuestVar))
        {
            TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
        }

        // Check for max army size.
        TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);

        // Check for complete quest var condition.
        TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0);

        // Add the deploy effect.
        TriggerEffect_ArmyDeploy(playerID, deployArmyID, strDeployUnit, strSpawnLoc, 1, strAddDefaultTargets);

        // If we have confirmed a valid moving trigger, make sure we enable it when this trigger
        // fires the deploy effect.
        if (movingCampAttackTriggerID > -1)
        {
            TriggerEffect_FireEvent(movingCampAttackTriggerID);
        }

        // Enable the start trigger if required.
        if (nStartDelay > 0.0f)
        {
            SetTriggerActive(false);

            CreateTrigger(prefixCampName + m_CurrentCampIndex + "_TRIGGER_START", true, false);
            TriggerCondition_Timer(nStartDelay);
            TriggerEffect_FireEvent(spawnTriggerID);
        }

        m_CurrentCampIndex++;
        return spawnTriggerID;
    }

    //----------------------- Core_MakeCampAtLoc -------------

    private int Core_MakeCampAtLoc(int playerID, string strFactoryUnit, string strDeployUnit, float nStartDelay, float nSpawnInterval, string strTargetLoc, bool bForceArmy, Class cSpawnerClass, float locX, float locZ, string strCampGrouping, float offsetX, float offsetZ, bool bRotate, string strReqQuestVar, int MaintainCount, List<Constraint> factoryConstraints, float minFactoryDistance, float maxFactoryDistance, float nLoopDelay, int nPredefinedArmyID)
    {

        float spawnX = 0.0f;
        float spawnZ = 0.0f;
        string prefixCampName = "UtilsCA_CAMPL_";
        string strAddDefaultTargets = "true";
        string strSpawnLoc = null;
        int movingCampAttackTriggerID = -1;
        int spawnTriggerID = -1;
        int spawnLocationArmyID = -1;
        int loopAttackTriggerID = -1;

        // Setup armies.
        int deployArmyID = nPredefinedArmyID;
        if (deployArmyID == -1)
            deployArmyID = CreateArmy(playerID, prefixCampName + m_CurrentCampIndex + "_ARMY_DEPLOY");

        // If we got a unit to place
        if (!string.IsNullOrEmpty(strFactoryUnit))
        {
            ObjectDef factoryDef = new ObjectDef(prefixCampName + m_CurrentCampIndex + "_FACTORY");
            factoryDef.AddItem(strFactoryUnit, 1, 0.0f);
            factoryDef.SetMinDistance(minFactoryDistance);
            factoryDef.SetMaxDistance(maxFactoryDistance);

            factoryDef.AddToClass(cSpawnerClass);
            // Get the factory constraints.
            if (factoryConstraints != null)
            {
                foreach (Constraint constraint in factoryConstraints)
                {
                    factoryDef.AddConstraint(constraint);
                }
            }

            // Place the factory.
            factoryDef.PlaceAtLoc(playerID, locX, locZ, 1);

            // Get the factory position so we can do our effects from there.
            GetUnitPosition(factoryDef.GetUnitPlacedOfPlayer(playerID), out spawnX, out spawnZ);
            strSpawnLoc = GetTriggerLocationString(spawnX, spawnZ);

            // Create the spawn army.
            spawnLocationArmyID = CreateArmy(playerID, prefixCampName + m_CurrentCampIndex + "_ARMY_SPAWN");
            AddUnitsToArmy(playerID, spawnLocationArmyID, factoryDef.mID);
        }
        //If no unit was given its just an invisible spot to care about.
        else
        {
            spawnX = XFractionToMeters(locX);
            spawnZ = ZFractionToMeters(locZ);
            strSpawnLoc = GetTriggerLocationString(spawnX, spawnZ);
        }

        // Group camp
        if (!string.IsNullOrEmpty(strCampGrouping))
        {
            UtilsAH_AddGrouping(playerID, strCampGrouping, spawnX + offsetX, spawnZ + offsetZ, prefixCampName, m_CurrentCampIndex, bRotate);
        }

        // Add forced marching triggers if target loc is in the string.
        if (!string.IsNullOrEmpty(strTargetLoc))
        {
            if (bForceArmy)
            {
                // Add a looping marching trigger for spawn panic.
                loopAttackTriggerID = CreateTrigger(prefixCampName + m_CurrentCampIndex + "_TRIGGER_LOOP", false, false, true);
                TriggerCondition_Timer(nLoopDelay);
                TriggerEffect_ArmyMove(playerID, deployArmyID, strTargetLoc, strAddDefaultTargets);
            }

            // Create the trigger and add the conditions.
            movingCampAttackTriggerID = CreateTrigger(prefixCampName + m_CurrentCampIndex + "_TRIGGER_MOVE", false, false);

            // Add the move to the effects.
            TriggerEffect_ArmyMove(playerID, deployArmyID, strTargetLoc, strAddDefaultTargets, loopAttackTriggerID);
        }

        // Create the spawn trigger.
        spawnTriggerID = CreateTrigger(prefixCampName + m_CurrentCampIndex + "_TRIGGER_SPAWN", true, false, true);
        if (nSpawnInterval <= 5.0f)
            SetTriggerPriority(4);

        // Add the turn off spawning checkpoint trigger.
        TriggerCondition_Timer(nSpawnInterval);

        // If we are using a deploy location with a check trigger, make sure the position is correct.
        // If not, then reset the trigger to a valid position. This function is to fix gears that get caught
        // in walls. We will try to deploy the gears every 10 seconds if they cant deploy from their spawn
        // position. We cannot allow these to stack up though.
        if (spawnLocationArmyID > -1)
        {
            TriggerCondition_ArmyDistanceToPoint(playerID, spawnLocationArmyID, strSpawnLoc, "<", 10.0f);
        }

        // Deploy if the maintain count demands more units
        if (MaintainCount > 0)
        {
            TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);
        }

        // Check for player defeat
        if (!string.IsNullOrEmpty(strReqQuestVar))
        {
            TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
        }

        // Check for max army size.
        TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);

        // Check for complete quest var condition.
        TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0);

        // Add the deploy effect.
        TriggerEffect_ArmyDeploy(playerID, deployArmyID, strDeployUnit, strSpawnLoc, 1, strAddDefaultTargets);

        // If we have confirmed a valid moving trigger, make sure we enable it when this trigger
        // fires the deploy effect.
        if (movingCampAttackTriggerID > -1)
        {
            TriggerEffect_FireEvent(movingCampAttackTriggerID);
        }

        // Enable the start trigger if required.
        if (nStartDelay > 0.0f)
        {
            SetTriggerActive(false);

            CreateTrigger(prefixCampName + m_CurrentCampIndex + "_TRIGGER_START", true, false);
            TriggerCondition_Timer(nStartDelay);
            TriggerEffect_FireEvent(spawnTriggerID);
        }

        m_CurrentCampIndex++;
        return spawnTriggerID;
    }


    /*****************************************************
    /
    /    Main
    /
    *****************************************************/
    public override void Main()
    {

        UtilsGT_PreInit();

        SetStatusText("", 0.01f);

        // Determine which .scx file path we're dealing with.
        string strScenarioName = VariableGet("scenarioFile", "");
        if (String.IsNullOrEmpty(strScenarioName))
        {
            SetStatusText("Failed to load. Invalid scenarioFile.", 1.0f);
            return;
        }

        //Only to include sounds.
        GetTerrain(m_DefaultTerrain);

        // Set up the resources, players, and teams from the .scx file.
        InitializeFromScenario(strScenarioName);

        SetSkipBeautify(true);

        Class questTargets = new Class("questTargets");
        Constraint centerConstraint = new ClassDistanceConstraint("quest target constraint", questTargets, 30.0f);


        PlaceExternalObjects(questTargets, 0.0f);

        UtilsGT_Init();

        FinishMapVisuals();

        PostInitSetup();

        SetStatusText("Done.", 1.0f);


    }



    private void FinishMapVisuals()
    {
    }

    private void PostInitSetup()
    {

        //So the first wave is quite a bit weaker than eventual attack waves, because the player has more means later and this way
        //Later waves don't take forever to kill, they are divers so they not all get along unless slowed.
        UtilsCT_ModifyUnitHealth(2, "Ce_Bldg_Fortress", 3000.0f, 0.0f);
        UtilsCT_ModifyUnitHealth(2, "Ce_Bldg_GuardTower", 3000.0f, 0.0f);

        // Make them weak in combat.
        UtilsCT_ModifyUnitRangedDPS(2, "Ce_Shp_Warship", -0.3f, -0.3f, -0.3f, -0.3f);
        UtilsCT_ModifyUnitHealth(2, "Ce_Shp_Warship", -200.0f, 0.0f);


        List<string> questTargets = new List<string>();
        questTargets.Add(UtilsAH_ConvertAreaToTriggerString("Quest_Area_A"));

        UtilsWA_SpawnWave(180.0f, 2, "ce_shp_warship", 2, 1, 0.0f, questTargets, GetWavePath(1));
        UtilsWA_SpawnWave(260.0f, 2, "ce_shp_warship", 2, 1, 0.0f, questTargets, GetWavePath(2));
        UtilsWA_SpawnWave(270.0f, 2, "ce_shp_warship", 1, 1, 0.0f, questTargets, GetWavePath(3));

        UtilsWA_SpawnWave(320.0f, 2, "ce_shp_warship", 3, 1, 0.0f, questTargets, GetWavePath());
        UtilsWA_SpawnWave(330.0f, 2, "ce_shp_warship", 2, 1, 0.0f, questTargets, GetWavePath());

        UtilsWA_SpawnWave(380.0f, 2, "ce_shp_warship", 4, 1, 0.0f, questTargets, GetWavePath());
        UtilsWA_SpawnWave(390.0f, 2, "ce_shp_warship", 3, 1, 0.0f, questTargets, GetWavePath());
        UtilsWA_SpawnWave(430.0f, 2, "ce_shp_warship", 4, 1, 0.0f, questTargets, GetWavePath());
        UtilsWA_SpawnWave(440.0f, 2, "ce_shp_warship", 2, 1, 0.0f, questTargets, GetWavePath());
        UtilsWA_SpawnWave(450.0f, 2, "ce_shp_warship", 2, 1, 0.0f, questTargets, GetWavePath());

        UtilsWA_SpawnWave(540.0f, 2, "ce_shp_warship", 5, 1, 0.0f, questTargets, GetWavePath());
        UtilsWA_SpawnWave(565.0f, 2, "ce_shp_warship", 3, 1, 0.0f, questTargets, GetWavePath());
        UtilsWA_SpawnWave(590.0f, 2, "ce_shp_warship", 2, 1, 0.0f, questTargets, GetWavePath());

        UtilsWA_SpawnWave(680.0f, 2, "ce_shp_warship", 6, 1, 0.0f, questTargets, GetWavePath());
        UtilsWA_SpawnWave(705.0f, 2, "ce_shp_warship", 4, 1, 0.0f, questTargets, GetWavePath());
        UtilsWA_SpawnWave(730.0f, 2, "ce_shp_warship", 3, 1, 0.0f, questTargets, GetWavePath());
        UtilsWA_SpawnWave(755.0f, 2, "ce_shp_warship", 2, 1, 0.0f, questTargets, GetWavePath());

        //Follow up waves.
        UtilsWA_SpawnWaveLoop(760.0f, 2, "ce_shp_warship", 1, questTargets, GetWavePath(), 25.0f, true);
    }

    private List<string> GetWavePath(int nRouteID = -1)
    {

        if (nRouteID < 0)
        {
            nRouteID = RandInt(1, 3);
        }

        String sArea = "Quest_Area_";
        if (nRouteID == 1)
        {
            sArea += "B";
        }
        else if (nRouteID == 2)
        {
            sArea += "C";
        }
        else
        {
            sArea += 'D';
        }


        return new List<string>() { UtilsAH_ConvertAreaToTriggerString(sArea), UtilsAH_ConvertAreaToTriggerString("Quest_Area_E") };
    }
}
