// Example host: does MelonLoader's and the game's part. It finds the mod through the MelonInfo
// attribute of the SurvivalMod assembly, starts it, loads a map through the custom-map loader,
// steps the game loop and prints what the scene then holds.
// Usage: Example [map name, default TheFordest] [seconds of game time, default 60]
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MelonLoader;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static void Main(string[] args)
    {
        string map = args.Length > 0 ? args[0] : "TheFordest";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 60f;

        var info = Assembly.Load("SurvivalMod").GetCustomAttribute<MelonInfoAttribute>();
        Console.WriteLine("Loading " + info.Name + " " + info.Version + " by " + info.Author);
        var mod = (MelonMod)Activator.CreateInstance(info.SystemType);
        mod.OnApplicationStart();

        CustomMaps.CustomMaps.LoadMap(map);
        Engine.Run(seconds);

        Console.WriteLine("After " + seconds + " s of game time on " + map + ":");
        Console.WriteLine("  trees: " + Children("TreeParent"));
        Console.WriteLine("  rocks: " + Children("rockParent"));
        Console.WriteLine("  bushes: " + Children("BushParent"));
        Console.WriteLine("  ore veins: " + Children("OreVeinParent"));
        Console.WriteLine("  rats: " + UnityEngine.Object.FindObjectsOfType<Collider>().Count(c => c.name.StartsWith("Null Rat")));
        Console.WriteLine("  enemies: " + Children("enemyParent"));
        GameObject sun = GameObject.Find("Sun");
        if (sun) Console.WriteLine("  sun: x " + sun.transform.eulerAngles.x.ToString("0.0") + " degrees, light " + sun.GetComponent<Light>().intensity);
        GameObject meter = GameObject.Find("FoodMeter");
        if (meter) Console.WriteLine("  food meter: " + meter.GetComponentInChildren<Slider>().value.ToString("0.0"));
    }

    static string Children(string parent)
    {
        GameObject go = GameObject.Find(parent);
        return go ? go.transform.childCount.ToString() : "none";
    }
}
