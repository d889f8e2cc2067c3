// Stand-in for the custom-map loader (CustomMaps.OnCustomMapLoad) and for the map itself. No scene
// file exists: the map "TheFordest" is a placeholder built here from blank objects with the names,
// children and components the mod looks up, templates away from the stations. Any other map name
// loads an empty scene.
using System;
using StressLevelZero.AI;
using StressLevelZero.Interaction;
using StressLevelZero.Pool;
using UnityEngine;
using UnityEngine.UI;

namespace CustomMaps
{
    public static class CustomMaps
    {
        public static Action<string> OnCustomMapLoad;

        // Host side: replaces the scene with the named map, then raises OnCustomMapLoad.
        public static void LoadMap(string mapName)
        {
            Engine.Clear();
            PoolManager.pools.Clear();
            if (string.Equals(mapName, "TheFordest", StringComparison.OrdinalIgnoreCase)) BuildTheFordest();
            OnCustomMapLoad?.Invoke(mapName);
        }

        static void BuildTheFordest()
        {
            Box("Terrain", null, new Vector3(0, 199.5f, 0), new Vector3(300, 1, 300));
            Obj("Tree", Obj("TreeParent", null, 0, 260, 0), -120, 200, 120, typeof(AudioSource), typeof(ParticleSystem), typeof(Rigidbody))
                .GetComponent<Rigidbody>().isKinematic = true;
            Box("TreeLogs", null, new Vector3(-120, 201, 110), new Vector3(0.5f, 0.5f, 2));
            Obj("Bush", Obj("BushParent", null, 0, 200, 0), 20, 200.9f, 20);
            Box("BushSticks", null, new Vector3(-120, 201, 100), new Vector3(0.2f, 0.2f, 1));
            Obj("StickParent", null, 0, 0, 0);
            Obj("OreVein", Obj("OreVeinParent", null, 0, 260, 0), -100, 200, -120, typeof(AudioSource), typeof(ParticleSystem));
            GameObject ores = Obj("OreVeinOres", null, -120, 201, 90);
            for (int i = 0; i < 3; i++) Box("Metal Ore", ores, new Vector3(-120 + i * 0.4f, 201, 90), new Vector3(0.3f, 0.3f, 0.3f)).AddComponent<Rigidbody>();
            Box("Rock", Obj("rockParent", null, 0, 207, 0), new Vector3(-120, 200.25f, 80), new Vector3(0.5f, 0.5f, 0.5f));
            string[] items = { "MetalIngot", "AmmoBoxLight", "Eder22Slide", "Eder22Barrel", "Eder22Grip", "nullSteak" };
            for (int i = 0; i < items.Length; i++) Box(items[i], null, new Vector3(-120, 201, 60 - 5 * i), new Vector3(0.3f, 0.2f, 0.6f));

            Station(Obj("craftingStation", null, 100, 200, 0, typeof(AudioSource)));
            Station(Obj("Forge", Obj("forgeParent", null, 100, 200, 10), 100, 200, 10));
            Station(Obj("stickGrillStructure", null, 100, 200, 20));

            GameObject blueprints = Obj("blueprintParent", null, -100, 200, 0);
            string[] kinds = { "cabin", "stickGrill" };
            for (int i = 0; i < kinds.Length; i++)
            {
                GameObject blueprint = Box(kinds[i] + "Blueprint", blueprints, new Vector3(-100, 201, 10 * i), new Vector3(4, 2, 4));
                blueprint.AddComponent<MeshFilter>().mesh = new Mesh { name = kinds[i] };
                blueprint.AddComponent<AudioSource>().clip = new AudioClip();
            }
            Obj("cabinStructure", null, -130, 200, -10);
            Obj("blueprintTarget", null, 0, 100, 0, typeof(MeshFilter));
            GameObject gun = Obj("Blueprint Gun", null, 100, 202, 30, typeof(InteractableHost), typeof(Grip), typeof(Collider));
            Obj("Emitter", gun, 100, 202, 30.3f);
            Obj("Screen", gun, 100, 202, 30, typeof(Text));
            gun.transform.rotation = Quaternion.Euler(90, 0, 0);

            Box("SafetyNet", null, new Vector3(0, 150, 0), new Vector3(1000, 1, 1000));
            Obj("FoodBar", Obj("FoodMeter", null, 0, 100, 0), 0, 100, 0, typeof(Slider), typeof(AudioSource));
            Obj("Sun", null, 0, 300, 0, typeof(Light)).transform.rotation = Quaternion.Euler(30, 0, 0);
            Obj("enemyParent", null, 0, 0, 0);
            GameObject player = Obj("Player", Obj("RigManager", null, 100, 200, -20, typeof(Player_Health)), 100, 201, -20, typeof(TriggerRefProxy));
            Box("Neck", player, new Vector3(100, 201.6f, -20), new Vector3(0.2f, 0.2f, 0.2f));
            Obj("Hand (left)", player, 99.7f, 201.2f, -19.8f, typeof(Hand));

            foreach (var prefab in new[] { "Polearm Spear A", "Pickaxe", "Horror Axe", "Double Axe", "Machete Knife", "Crown", "Sidearm Eder22", "Katana", "Flashlight", "Ford EarlyExit", "Null Rat" })
            {
                GameObject go = prefab == "Null Rat" ? Box(prefab, null, Vector3.zero, new Vector3(0.3f, 0.3f, 0.5f)) : Obj(prefab, null, 0, 0, 0);
                if (prefab == "Ford EarlyExit") go.AddComponent<AIBrain>();
                Engine.scene.Remove(go);
                PoolManager.pools[prefab] = new Pool { Prefab = go };
            }
        }

        static GameObject Obj(string name, GameObject parent, float x, float y, float z, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, y, z);
            go.transform.parent = parent?.transform;
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 scale)
        {
            GameObject go = Obj(name, parent, position.x, position.y, position.z, typeof(Collider));
            go.transform.localScale = scale;
            return go;
        }

        // A station's first child marks where items are counted; its button is in a later child.
        static void Station(GameObject station)
        {
            Vector3 p = station.transform.position;
            Obj("Area", station, p.x, p.y + 1, p.z);
            Obj("Button", station, p.x + 1, p.y + 1, p.z, typeof(ButtonToggle));
        }
    }
}
