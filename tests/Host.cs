using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BoneworksModdingToolkit.BoneHook;
using MelonLoader;
using StressLevelZero.Interaction;
using StressLevelZero.Pool;
using UnityEngine;
using Xunit;

// The tests share the scene, the mod's static lists and UserData: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SurvivalMod.Tests
{
    // Does the host's part as the example host does: the mod is created once through its MelonInfo
    // attribute and started; each test loads the map afresh, with UserData in a temporary folder.
    static class Host
    {
        static readonly MelonMod mod;

        static Host()
        {
            string dir = Path.Combine(Path.GetTempPath(), "survivalmod-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            var info = typeof(SurvivalMod).Assembly.GetCustomAttribute<MelonInfoAttribute>();
            mod = (MelonMod)Activator.CreateInstance(info.SystemType);
            mod.OnApplicationStart();
        }

        public static MelonMod Start() { return mod; }

        // As a new start of the game: hooks cleared, OnApplicationStart again.
        public static void Restart()
        {
            CustomMaps.CustomMaps.OnCustomMapLoad = null;
            PlayerHooks.OnPlayerGrabObject = null;
            Start().OnApplicationStart();
        }

        public static string SaveFile { get { return Path.Combine(MelonLoaderBase.UserDataPath, "SurvivalModSaveData.poop"); } }
        public static string Preferences { get { return Path.Combine(MelonLoaderBase.UserDataPath, "MelonPreferences.cfg"); } }

        // Loads the map with no save file and no saved structures, then runs the first frame.
        public static void Load(string map = "TheFordest")
        {
            File.Delete(SaveFile);
            structureParser.structures.Clear();
            CustomMaps.CustomMaps.LoadMap(map);
            Engine.Step();
        }

        public static GameObject Find(string name) { return GameObject.Find(name); }

        public static GameObject[] Named(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();
        }

        public static GameObject Copy(string name, Vector3 at)
        {
            return UnityEngine.Object.Instantiate(Find(name), at, Quaternion.identity);
        }

        public static GameObject Rat(Vector3 at)
        {
            return UnityEngine.Object.Instantiate(PoolManager.GetPool("Null Rat").Prefab, at, Quaternion.identity);
        }

        public static void Hit(GameObject target, float force)
        {
            target.SendMessage("OnCollisionEnter", new Collision { impactForceSum = new Vector3(force, 0, 0) });
        }

        public static void Touch(GameObject target, GameObject other)
        {
            target.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        }

        public static void Press(GameObject station)
        {
            station.GetComponentInChildren<ButtonToggle>().onPress.Invoke();
        }
    }
}
