using System.Collections.Generic;

public partial class RMScript
{
    public class TerrainData
    {
    }

    public enum TerrainPickerRegionType
    {
    }

    public class AnimalCollective
    {
    }
}

public class FactoryTechInfo
{
}

public class UnitTechInfo
{
}

public class MiscTechInfo
{
}

public class MilestoneTechInfo
{
}

// The external objects and groups that PlaceExternalObjects built, keyed by name.
public struct ExternalObjectSet
{
    public Dictionary<string, ObjectDef> ObjectList;
    public Dictionary<string, Grouping> GroupingList;
}
