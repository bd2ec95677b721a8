using System;
using System.Collections.Generic;

public partial class RMScript
{
    private int m_CurrentWaveIndex = 1001;

    // Mother Nature's nugget guardians, made stronger by the god-token tier.
    private const string _gtNuggetGuardianUnit = "Nugget_Guardian";

    //------------------------- UtilsAH -------------------------

    private string UtilsAH_ConvertAreaToTriggerString(string areaName)
    {
        float areaX = 0.0f;
        float areaZ = 0.0f;
        FindArea(areaName).GetLocation(out areaX, out areaZ);
        return GetTriggerLocationString(XFractionToMeters(areaX), ZFractionToMeters(areaZ));
    }

    // x and z are in meters.
    private void UtilsAH_AddGrouping(int playerID, string strGrouping, float x, float z, string prefix, int index, bool bRotate)
    {
        Grouping grouping = new Grouping(prefix + index + "_GROUPING", strGrouping);
        grouping.SetRotationType(bRotate ? GroupingRotationType.Random : GroupingRotationType.None);
        grouping.PlaceAtLoc(playerID, XMetersToFraction(x), ZMetersToFraction(z), 1);
    }

    //------------------------- UtilsCT -------------------------

    // The second value is taken to be a fraction of the unit's hit points, added after the amount.
    private void UtilsCT_ModifyUnitHealth(int playerID, string proto, float amount, float fraction)
    {
        CreateTrigger("UtilsCT_TRIGGER_" + m_CurrentCTTriggerIndex++, true, false);
        TriggerEffect_ModifyProtoData(playerID, proto, "Hitpoints", amount, false);
        TriggerEffect_ModifyProtoData(playerID, proto, "Hitpoints", fraction, true);
    }

    // The four values are taken to be fractions by which the ranged attack's damage per second
    // changes, one for each of the game's four damage types in its order.
    private void UtilsCT_ModifyUnitRangedDPS(int playerID, string proto, float dps0, float dps1, float dps2, float dps3)
    {
        CreateTrigger("UtilsCT_TRIGGER_" + m_CurrentCTTriggerIndex++, true, false);
        float[] values = { dps0, dps1, dps2, dps3 };
        for (int i = 0; i < values.Length; i++)
            TriggerEffect_ModifyProtoData(playerID, proto, "RangedDPS" + i, values[i], true);
    }

    // As UtilsCT_ModifyUnitRangedDPS, for the melee attack.
    private void UtilsCT_ModifyUnitMeleeDPS(int playerID, string proto, float dps0, float dps1, float dps2, float dps3)
    {
        CreateTrigger("UtilsCT_TRIGGER_" + m_CurrentCTTriggerIndex++, true, false);
        float[] values = { dps0, dps1, dps2, dps3 };
        for (int i = 0; i < values.Length; i++)
            TriggerEffect_ModifyProtoData(playerID, proto, "MeleeDPS" + i, values[i], true);
    }

    //------------------------- UtilsWA -------------------------

    // The int is taken to be the priority of the wave's triggers, the float the seconds the wave
    // waits at its deploy point before it marches.
    private void UtilsWA_SpawnWave(float time, int playerID, string unit, int count, int nPriority, float nMarchDelay, List<string> targets, List<string> path)
    {
        UtilsWA_MakeWave(time, 0.0f, playerID, unit, count, nPriority, nMarchDelay, targets, path, false);
    }

    // The bool is taken to be bForceArmy of the camp helpers: a looping trigger sends the army on to
    // its last target again and again.
    private void UtilsWA_SpawnWaveLoop(float time, int playerID, string unit, int count, List<string> targets, List<string> path, float interval, bool bForceArmy)
    {
        UtilsWA_MakeWave(time, interval, playerID, unit, count, 0, 0.0f, targets, path, bForceArmy);
    }

    // Deploys count units at the path's first point at time seconds and, with an interval, every
    // interval seconds after; each group goes along the rest of the path, then on to the targets.
    private void UtilsWA_MakeWave(float time, float interval, int playerID, string unit, int count, int nPriority, float nMarchDelay, List<string> targets, List<string> path, bool bForceArmy)
    {
        string prefixWaveName = "UtilsWA_WAVE_" + m_CurrentWaveIndex;
        string strAddDefaultTargets = "true";
        int nextTriggerID = -1;

        int deployArmyID = CreateArmy(playerID, prefixWaveName + "_ARMY_DEPLOY");

        List<string> legs = path.GetRange(1, path.Count - 1);
        legs.AddRange(targets);

        if (bForceArmy)
        {
            nextTriggerID = CreateTrigger(prefixWaveName + "_TRIGGER_LOOP", false, false, true);
            TriggerCondition_Timer(19.0f);
            TriggerEffect_ArmyMove(playerID, deployArmyID, legs[legs.Count - 1], strAddDefaultTargets);
        }

        // Each leg's trigger fires the next one when the army gets there, so the last is made first.
        for (int leg = legs.Count - 1; leg >= 0; leg--)
        {
            int legTriggerID = CreateTrigger(prefixWaveName + "_TRIGGER_MOVE_" + leg, false, false);
            SetTriggerPriority(nPriority);
            if (leg == 0)
                TriggerCondition_Timer(nMarchDelay);
            TriggerEffect_ArmyMove(playerID, deployArmyID, legs[leg], strAddDefaultTargets, nextTriggerID);
            nextTriggerID = legTriggerID;
        }

        int loopTriggerID = -1;
        if (interval > 0.0f)
        {
            loopTriggerID = CreateTrigger(prefixWaveName + "_TRIGGER_SPAWN_LOOP", false, false, true);
            SetTriggerPriority(nPriority);
            TriggerCondition_Timer(interval);
            TriggerEffect_ArmyDeploy(playerID, deployArmyID, unit, path[0], count, strAddDefaultTargets);
            TriggerEffect_FireEvent(nextTriggerID);
        }

        CreateTrigger(prefixWaveName + "_TRIGGER_SPAWN", true, false);
        SetTriggerPriority(nPriority);
        TriggerCondition_Timer(time);
        TriggerEffect_ArmyDeploy(playerID, deployArmyID, unit, path[0], count, strAddDefaultTargets);
        TriggerEffect_FireEvent(nextTriggerID);
        if (loopTriggerID > -1)
        {
            TriggerEffect_FireEvent(loopTriggerID);
        }

        m_CurrentWaveIndex++;
    }

    //------------------------- UtilsGT -------------------------

    // Works out the player's god-token tier from the level that the host hands in, before the
    // scenario loads.
    private void UtilsGT_PreInit()
    {
        if (_gtPreInitComplete)
            return;

        int playerLevel = 0;
        if (!int.TryParse(VariableGet("playerLevel", ""), out playerLevel))
            playerLevel = _gtStartingPlayerLevel;
        playerLevel = Math.Max(_gtStartingPlayerLevel, Math.Min(_gtMaxPlayerLevel, playerLevel));

        // Tiers count from 1: levels 20 to 24 are tier 1, and level 40 alone is tier 5.
        SetQuestVar(_gtPlayerTier, (playerLevel - _gtStartingPlayerLevel) / _gtLevelsPerTier + 1);
        _gtPreInitComplete = true;
    }

    // Gives Mother Nature's nugget guardians the tier's health and damage.
    private void UtilsGT_Init()
    {
        if (!_gtPreInitComplete || _gtInitComplete)
            return;

        int tierIndex = QuestVarGet(_gtPlayerTier) - 1;
        float meleeDps = _gtNuggetMeleeDps[tierIndex];
        float rangedDps = _gtNuggetRangedDps[tierIndex];
        UtilsCT_ModifyUnitHealth(0, _gtNuggetGuardianUnit, _gtNuggetHp[tierIndex], 0.0f);
        UtilsCT_ModifyUnitMeleeDPS(0, _gtNuggetGuardianUnit, meleeDps, meleeDps, meleeDps, meleeDps);
        UtilsCT_ModifyUnitRangedDPS(0, _gtNuggetGuardianUnit, rangedDps, rangedDps, rangedDps, rangedDps);
        _gtInitComplete = true;
    }
}
