// Stand-in for the game's random-map script API: the classes, constraints, areas, object
// definitions and groupings that a script makes. They record what the script asks for on the map
// being built (RandomMap.Current) and build no real map.
using System.Collections.Generic;
using System.Globalization;

public class Class
{
    public string Name;

    public Class(string name)
    {
        Name = name;
    }
}

public abstract class Constraint
{
    public string Name;
    public float Distance;

    protected Constraint(string name, float distance)
    {
        Name = name;
        Distance = distance;
    }
}

public class EdgeDistanceConstraint : Constraint
{
    public Area Area;

    public EdgeDistanceConstraint(string name, Area area, float distance) : base(name, distance)
    {
        Area = area;
    }
}

public class ClassDistanceConstraint : Constraint
{
    public Class Class;

    public ClassDistanceConstraint(string name, Class cls, float distance) : base(name, distance)
    {
        Class = cls;
    }
}

public class Area
{
    public string Name;
    // Location as map fractions.
    public float X, Z;
    public int Player = -1;
    public float MinSize, MaxSize, Coherence;
    public string TerrainType;
    public int MinBlobs, MaxBlobs;
    public bool WarnFailure = true, Quest, Built;
    public List<Class> Classes = new List<Class>();

    public Area(string name)
    {
        Name = name;
    }

    public void SetAsPlayersArea(int player) => Player = player;
    public void SetSize(float minSize, float maxSize) { MinSize = minSize; MaxSize = maxSize; }
    public void AddToClass(Class cls) => Classes.Add(cls);
    public void SetCoherence(float coherence) => Coherence = coherence;
    public void SetTerrainType(string terrainType) => TerrainType = terrainType;
    public void SetMinBlobs(int blobs) => MinBlobs = blobs;
    public void SetMaxBlobs(int blobs) => MaxBlobs = blobs;
    public void SetToPlayerLoc(int player) => RandomMap.Current.GetPlayerLocation(player, out X, out Z);
    public void SetWarnFailure(bool warn) => WarnFailure = warn;
    public void SetQuest(bool quest) => Quest = quest;
    public void GetLocation(out float x, out float z) { x = X; z = Z; }

    // Makes the area one of the map's, found by name.
    public void Build()
    {
        Built = true;
        RandomMap.Current.Areas[Name] = this;
    }
}

public enum GroupingRotationType
{
    None,
    Random
}

// What ObjectDef and Grouping share: classes, constraints and placement.
public abstract class MapItem
{
    private static int nextID = 1;

    public int mID;
    public string Name;
    public List<Class> Classes = new List<Class>();
    public List<Constraint> Constraints = new List<Constraint>();
    // What one copy places: protos (or a grouping file) and how many of each.
    public List<KeyValuePair<string, int>> Items = new List<KeyValuePair<string, int>>();

    protected MapItem(string name)
    {
        Name = name;
        mID = nextID++;
    }

    public void AddToClass(Class cls) => Classes.Add(cls);
    public void AddConstraint(Constraint constraint) => Constraints.Add(constraint);

    public void PlaceAtAreaLoc(int player, Area area, int count) => Place(player, count, "at " + area.Name, area.X, area.Z);
    // The stand-in lays no real map: units placed in an area stand at its location too.
    public void PlaceInArea(int player, Area area, int count) => Place(player, count, "in " + area.Name, area.X, area.Z);
    // x and z are map fractions.
    public void PlaceAtLoc(int player, float x, float z, int count) => Place(player, count, string.Format(CultureInfo.InvariantCulture, "at {0:0.###},{1:0.###}", x, z), x, z);

    // The first unit that this placed for the player, or -1.
    public int GetUnitPlacedOfPlayer(int player) => RandomMap.Current.Units.FindIndex(u => u.DefID == mID && u.Player == player);

    private void Place(int player, int count, string where, float x, float z)
    {
        RandomMap map = RandomMap.Current;
        for (int copy = 0; copy < count; copy++)
            foreach (KeyValuePair<string, int> item in Items)
                for (int i = 0; i < item.Value; i++)
                    map.AddUnit(mID, player, item.Key, x, z);
        map.Placements.Add(new Placement { Item = this, Player = player, Count = count, Where = where });
    }
}

public class ObjectDef : MapItem
{
    public string QuestTargetIndicator;
    public float MinDistance, MaxDistance;

    public ObjectDef(string name) : base(name)
    {
    }

    // Fails on an empty proto name.
    public bool AddItem(string proto, int count, float clusterDistance)
    {
        if (string.IsNullOrEmpty(proto))
            return false;
        Items.Add(new KeyValuePair<string, int>(proto, count));
        return true;
    }

    public void SetQuestTargetIndicator(string effect) => QuestTargetIndicator = effect;
    public void SetMinDistance(float distance) => MinDistance = distance;
    public void SetMaxDistance(float distance) => MaxDistance = distance;
}

public class Grouping : MapItem
{
    public bool PlaceOffMapOK, RotateUnitOrientations;
    public GroupingRotationType RotationType;

    public Grouping(string name, string groupingFile) : base(name)
    {
        Items.Add(new KeyValuePair<string, int>(groupingFile, 1));
    }

    public void SetGroupingPlaceOffMapOK(bool ok) => PlaceOffMapOK = ok;
    public void SetRotationType(GroupingRotationType rotation) => RotationType = rotation;
    public void SetRotateUnitOrientations(bool rotate) => RotateUnitOrientations = rotate;
}

// One Place* call: what was placed, for whom, how many and where.
public class Placement
{
    public MapItem Item;
    public int Player, Count;
    public string Where;

    public override string ToString() => $"{Item.Name} ({string.Join(" + ", Item.Items.ConvertAll(i => i.Key))}) x{Count} for player {Player} {Where}";
}
