// The host's part: hands the script its variables, calls Main and prints what it built.
// Usage: dotnet run --project example -- SCENARIO.json [PLAYER_LEVEL]
using System;
using System.Collections.Generic;
using System.Linq;

// Runs the script once with up to two command-line arguments, then prints the map state it
// recorded; trigger arguments equal to an area's location string are shown as that area's name.
RMScript map = new RMScript();
if (args.Length > 0)
    map.Variables["scenarioFile"] = args[0];
// UtilsGT_PreInit clamps this level to 20 through 40, and uses 20 when it does not parse as an
// integer.
if (args.Length > 1)
    map.Variables["playerLevel"] = args[1];

map.Main();

Console.WriteLine("Status: " + map.StatusText);

// Trigger locations are printed as the area that stands there.
Dictionary<string, string> areaAt = new Dictionary<string, string>();
// Areas hold map fractions, so converting to meters makes these keys match the strings
// UtilsAH_ConvertAreaToTriggerString builds; TryAdd keeps the first area when two share a
// location.
foreach (Area area in map.Areas.Values)
    areaAt.TryAdd(map.GetTriggerLocationString(map.XFractionToMeters(area.X), map.ZFractionToMeters(area.Z)), area.Name);
// Arguments that are not strings, or match no area, print unchanged.
string Show(TriggerCall call) => call.Name + "(" + string.Join(", ", call.Args.Select(a => a is string s && areaAt.ContainsKey(s) ? areaAt[s] : a)) + ")";

foreach (Area area in map.Areas.Values.Where(a => a.Built))
    Console.WriteLine($"Area {area.Name} for player {area.Player}");
foreach (Placement placement in map.Placements)
    Console.WriteLine("Placed " + placement);
foreach (Army army in map.Armies)
    Console.WriteLine($"Army {army.ID} {army.Name} of player {army.Player}: {army.Units.Count} units");
foreach (Trigger trigger in map.Triggers)
{
    Console.WriteLine($"Trigger {trigger.ID} {trigger.Name}{(trigger.Active ? " active" : "")}{(trigger.Loop ? " loop" : "")} priority {trigger.Priority}");
    foreach (TriggerCall condition in trigger.Conditions)
        Console.WriteLine("    if " + Show(condition));
    foreach (TriggerCall effect in trigger.Effects)
        Console.WriteLine("    do " + Show(effect));
}
foreach (KeyValuePair<string, int> questVar in map.QuestVars)
    Console.WriteLine($"Quest variable {questVar.Key} = {questVar.Value}");
