using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// The stand-in keeps the map being built in one static field, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the script as the host and its other parts do: Main, or a private helper by name.
static class Map
{
    public static readonly string ShippedScenario = Path.Combine(AppContext.BaseDirectory, "scenario.json");

    public static RMScript Load(string scenarioFile)
    {
        RMScript map = new RMScript();
        map.InitializeFromScenario(scenarioFile);
        return map;
    }

    public static RMScript LoadJson(string json)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, json);
        return Load(file);
    }

    public static object Call(RMScript map, string name, params object[] args) =>
        typeof(RMScript).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
            .Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(map, args);

    public static TriggerCall Effect(Trigger trigger, string name) => trigger.Effects.Single(e => e.Name == name);

    // The area names of a trigger location string.
    public static string AreaAt(RMScript map, object location) =>
        map.Areas.Values.First(a => map.GetTriggerLocationString(map.XFractionToMeters(a.X), map.ZFractionToMeters(a.Z)) == (string)location).Name;

    // Where a wave's spawn trigger deploys, then each place that its move triggers send it to.
    public static List<string> Route(RMScript map, Trigger spawn)
    {
        List<string> route = new List<string> { AreaAt(map, Effect(spawn, "ArmyDeploy").Args[3]) };
        int next = (int)spawn.Effects.First(e => e.Name == "FireEvent").Args[0];
        while (next != -1 && !map.Triggers[next].Loop)
        {
            TriggerCall move = Effect(map.Triggers[next], "ArmyMove");
            route.Add(AreaAt(map, move.Args[2]));
            next = (int)move.Args[4];
        }
        return route;
    }
}
