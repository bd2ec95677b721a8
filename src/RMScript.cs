/*
 * Holds state for a random map script and two placement routines. PlaceExternalObjects walks the
 * externally supplied object entries and resolves each one's area, team and data. It places each
 * valid entry either as a single prototype or as a grouping, applying any constraints and center
 * flag registered for that area name in mQuestTargetConstraints and mQuestTargetPlaceAtCenter, and
 * returns the created definitions keyed by name. CreatePlayerAreas builds one equally sized area
 * per eligible player, named Player1, Player2 and so on, and flags each by that name through
 * SetQuestTargetPlaceAtCenter.
 */
using System.Collections.Generic;

public partial class RMScript : RandomMap {
    // GLOBALS

    private bool isMapSkirmish = false;

    // Terrain preset dropdown settings
    private bool isTerrainPickerInitalized = false;
    private TerrainData selectedData;

    private string region = "";
    private string questMapSize = "";

    private int				m_NextNuggetIndex        = 0;
    private bool			areNuggetsLegendary          = false;
    private bool m_TODStarted = false;

    /// <summary>
    /// Static, so this dictionary and the other static tables below are shared by every RMScript
    /// instance.
    /// </summary>
    static Dictionary<string, int> dTechList = new Dictionary<string, int>();

    int m_TechStatusInactive = 0;

    static string[]               m_CivPrefixArray;
    static string[]               m_CivNameArray;

    static Dictionary<string, int> m_COMMON_UNITS;

    static Dictionary<string, int>[] m_CUSTOM_UNITS;

    static List<FactoryTechInfo>[] m_MILITARY_FACTORIES;

    static List<UnitTechInfo>[] m_MILITARY_UNITS;

    static string[,] m_SKIRMISH_GUARD_UNITS;

    static string[] m_SKIRMISH_HIGH_RESOURCES_UNIT;

    static string[] m_CONVERTING_PRIEST_UNITS;

    static string[] m_CUSTOM_SURVIVAL_UNIT;

    static string[] m_CUSTOM_SIEGE_BUILDING;

    static string[] m_CUSTOM_SIEGE_UNIT;

    static List<Dictionary<string, int>> m_NODE_CAPTURE_UNITS;

    static string[] m_WALL_UNITS;

    static List<MiscTechInfo>[] m_MISC_TECH;

    static Dictionary<string, List<int>> dAdvisorList = new Dictionary<string, List<int>>();

    static List<MilestoneTechInfo>[] m_MILESTONE_TECH;

    private bool _gtInitComplete = false;
    private bool _gtPreInitComplete = false;
    private bool m_MaxTroopCountSet = false;
    private bool m_AttackManagementSet = false;

    /// <summary>
    /// An entry is skipped, adding nothing to the returned set, when its area name does not
    /// resolve, its team is negative or its data string is empty. ObjectList and GroupingList are
    /// filled with Dictionary.Add, so two entries of the same type with the same name throw
    /// ArgumentException.
    /// </summary>
    private ExternalObjectSet PlaceExternalObjects(Class questTargetClass, float clusterDistance) {
        ExternalObjectSet retObjectSet = default(ExternalObjectSet);
        retObjectSet.ObjectList = new Dictionary<string, ObjectDef>();
        retObjectSet.GroupingList = new Dictionary<string, Grouping>();

        for(int e = 0; e < cNumberExternalObjects; e++) {
            string externObjArea = ExternObjGetArea(e);
            Area externArea = FindArea(externObjArea);

            if (externArea == null)
                continue;

            int externObjTeam = ExternObjGetTeam(e);

            if (externObjTeam < 0)
                continue;
            
            string externObjData = ExternObjGetData(e);

            if(externObjData == "")
                continue;

            List<Constraint> internalConstraintList = null;
            // TryGetValue leaves the list null when the area has no registered constraints, which
            // the null checks below rely on.
            mQuestTargetConstraints.TryGetValue(externObjArea, out internalConstraintList);

            bool internalForceToMapLocationCenter = ExternObjGetForceToCenter(e);
            // A true per-entry flag wins; otherwise the area-level setting is read, and
            // TryGetValue writes false when the area has no entry. Example: entry flag false and
            // area mapped to true gives PlaceAtAreaLoc below.
            if(internalForceToMapLocationCenter == false)
                mQuestTargetPlaceAtCenter.TryGetValue(externObjArea, out internalForceToMapLocationCenter);
            
            string externObjType = ExternObjGetType(e);
            string externObjName = ExternObjGetName(e);

            if(externObjType == "proto") {
                ObjectDef externObjProto = new ObjectDef(externObjName);
                // The definition is recorded before the count and AddItem checks, so it is
                // returned by name even when nothing gets placed.
                retObjectSet.ObjectList.Add(externObjName, externObjProto);

                int externObjProtoCount = ExternObjGetCount(e);
                if(externObjProtoCount > 0) {
                    if(ExternObjGetUseQuestTargetIndicator(e) == true)
                        externObjProto.SetQuestTargetIndicator("Effects\\GamePlay\\Highlight\\Highlight.xml");
                    
                    // Indicator aside, class, constraints and placement are applied only when
                    // AddItem reports success; the item is added with quantity 1 and the caller's
                    // cluster distance.
                    if(externObjProto.AddItem(externObjData, 1, clusterDistance) == true) {
                        if(questTargetClass != null)
                            externObjProto.AddToClass(questTargetClass);
                        
                        if(internalConstraintList != null) {
                            foreach( Constraint tempConstraint in internalConstraintList )
                                externObjProto.AddConstraint(tempConstraint);
                        }
                        
                        if(internalForceToMapLocationCenter == true)
                            externObjProto.PlaceAtAreaLoc(externObjTeam, externArea, externObjProtoCount);
                        else
                            externObjProto.PlaceInArea(externObjTeam, externArea, externObjProtoCount);
                    }
                }
            } else if(externObjType == "group") {
                Grouping externObjGroup = new Grouping(externObjName, externObjData);
                // Off-map placement is allowed for every grouping, including ones whose count is
                // zero and so are never placed.
                externObjGroup.SetGroupingPlaceOffMapOK(true);

                retObjectSet.GroupingList.Add(externObjName, externObjGroup);

                int externObjProtoCount = ExternObjGetCount(e);
                if(externObjProtoCount > 0) {
                    if(questTargetClass != null)
                        externObjGroup.AddToClass(questTargetClass);
                    
                    // Rotation type and unit orientation come from the entry and must be set
                    // before the placement call to take effect there.
                    GroupingRotationType externObjGroupRotation = ExternObjGetGroupingRotationType(e);
                    externObjGroup.SetRotationType(externObjGroupRotation);
                    
                    bool externObjGroupRotateUnits = ExternObjGetGroupingRotateUnitOrientations(e);
                    externObjGroup.SetRotateUnitOrientations(externObjGroupRotateUnits);
                    
                    if(internalConstraintList != null) {
                        foreach(Constraint tempConstraint in internalConstraintList)
                            externObjGroup.AddConstraint(tempConstraint);
                    }
                    
                    if(internalForceToMapLocationCenter == true)
                        externObjGroup.PlaceAtAreaLoc(externObjTeam, externArea, externObjProtoCount);
                    else
                        externObjGroup.PlaceInArea(externObjTeam, externArea, externObjProtoCount);                        
                }
            }
        }

        return(retObjectSet);
    }

    /// <summary>
    /// Player 0 is never visited because the loop starts at 1. playerCount counts only areas
    /// actually built, so names stay consecutive: with players 1 and 3 human and player 2 an AI
    /// under ignoreAI, player 1 gets Player1 and player 3 gets Player2.
    /// </summary>
    private void CreatePlayerAreas(Class playerAreaClass, int tiles, bool debug, bool ignoreAI) {
        int playerCount = 1;

        // The tile count is converted to a map fraction once and used as both minimum and maximum
        // size, so every player area targets the same size.
        float playerArea = AreaTilesToFraction(tiles);
        for(int k = 1; k < cNumberPlayers; k++) {
            if ( ignoreAI && !IsPlayerHuman(k) ) // skip autogeneration of AI player starts
                continue;
                
            if ( IsPlayerSpectator(k) )
                continue;

            Area areaTeam = new Area("Player" + playerCount);
            playerCount++;

            areaTeam.SetAsPlayersArea(k);
            areaTeam.SetSize(playerArea, playerArea);
            areaTeam.AddToClass(playerAreaClass);
            areaTeam.SetCoherence(1.0f);
            
            // In debug mode each area is painted with a fixed terrain type so its extent shows on
            // the map.
            if(debug == true)
                areaTeam.SetTerrainType("greek\\citytile01_df");
            
            areaTeam.SetMinBlobs(1);
            areaTeam.SetMaxBlobs(1);
            areaTeam.SetToPlayerLoc(k);
            areaTeam.SetWarnFailure(false);
            areaTeam.SetQuest(true);
            areaTeam.Build();

            // playerCount was already incremented above, so subtracting one rebuilds the name of
            // the area just built.
            SetQuestTargetPlaceAtCenter("Player" + (playerCount - 1), true);
        }
    }

    /// <summary>
    /// Defaults ignoreAI to true, so AI players get no area through this overload.
    /// </summary>
    private void CreatePlayerAreas(Class playerAreaClass, int tiles, bool debug) {
        CreatePlayerAreas(playerAreaClass, tiles, debug, true);
    }

    /// <summary>
    /// Defaults debug to false and, through the overload above, ignoreAI to true.
    /// </summary>
    private void CreatePlayerAreas(Class playerAreaClass, int tiles) {
        CreatePlayerAreas(playerAreaClass, tiles, false);
    }
}
