/*
 * Sets up the survival sandbox on top of the game and its modding toolkit. At start it registers
 * every custom component with the IL2CPP runtime, hooks map loading and object grabbing, and adds
 * a preference that switches the food system. When a map whose name contains "thefordest" loads,
 * it finds the scene's named objects and attaches the matching components to them. It then
 * recreates saved structures from structureParser. Grabbing a blueprint gun makes sure that the
 * gun has its component and gives it the current grip and hand.
 */
using MelonLoader;
using UnhollowerRuntimeLib;
using UnityEngine;
using BoneworksModdingToolkit;
using BoneworksModdingToolkit.BoneHook;
using System;

namespace SurvivalMod
{
    public static class BuildInfo
    {
        public const string Name = "Survival Sandbox Mod";
        public const string Description = "Attempts to implement survival sandbox mechanics in boneworks";
        public const string Author = "TeltaRel";
        public const string Company = null;
        public const string Version = "0.0.1";
        public const string DownloadLink = null;
    }

    public class SurvivalMod : MelonMod
    {

        public override void OnApplicationStart()
        {

            
            // The AddComponent calls in this class can only attach these types once they are
            // registered here.
            ClassInjector.RegisterTypeInIl2Cpp<treeHandler>();
            ClassInjector.RegisterTypeInIl2Cpp<blueprintHandler>();
            ClassInjector.RegisterTypeInIl2Cpp<bushHandler>();
            ClassInjector.RegisterTypeInIl2Cpp<craftingStation>();
            ClassInjector.RegisterTypeInIl2Cpp<oreVeinHandler>();
            ClassInjector.RegisterTypeInIl2Cpp<rockSpawner>();
            ClassInjector.RegisterTypeInIl2Cpp<forge>();
            ClassInjector.RegisterTypeInIl2Cpp<BlueprintGun>();
            ClassInjector.RegisterTypeInIl2Cpp<treeSpawner>();
            ClassInjector.RegisterTypeInIl2Cpp<oreVeinSpawner>();
            ClassInjector.RegisterTypeInIl2Cpp<DayNightCycle>();
            ClassInjector.RegisterTypeInIl2Cpp<FoodManager>();
            ClassInjector.RegisterTypeInIl2Cpp<foodItem>();
            ClassInjector.RegisterTypeInIl2Cpp<cooker>();
            ClassInjector.RegisterTypeInIl2Cpp<SafetyNet>();
            ClassInjector.RegisterTypeInIl2Cpp<nullRatIndexManager>();
            
            // Both handlers stay subscribed for the whole session, so OnMapLoad runs on every
            // custom map load and does its own filtering by name.
            CustomMaps.CustomMaps.OnCustomMapLoad += OnMapLoad;
            PlayerHooks.OnPlayerGrabObject += OnGrabObject;


            MelonPreferences.CreateCategory("SurvivalMod");
            // The default is true, and OnMapLoad reads the value again on each load.
            MelonPreferences.CreateEntry<bool>("SurvivalMod", "useFoodSystem", true);
        }
        public void OnMapLoad(string obj)
        {
            // This is a case-insensitive substring test, so any map name that contains this text
            // gets the full setup.
            if (obj.ToLower().Contains("thefordest"))
            {
                // The lists still hold the objects of an earlier load, destroyed with its scene.
                BlueprintGun.allBlueprints.Clear();
                DayNightCycle.huntParent.Clear();
                if (Player.FindRigManager().GetComponent<Player_Health>()) // See comment below
                    Player.FindRigManager().GetComponent<Player_Health>().healthMode = Player_Health.HealthMode.Invincible; // unhollower/il2cpp problems in mods...
                // Blueprints are optional: without a blueprintParent, allBlueprints stays empty
                // after the clear.
                if (GameObject.Find("blueprintParent") != null)
                {
                    Transform blueprints = GameObject.Find("blueprintParent").transform;
                    if (blueprints.childCount > 0)
                    {
                        for (int i = 0; i < blueprints.childCount; i++)
                        {
                            // Each child gets a handler and is added to allBlueprints, in child
                            // order.
                            blueprints.GetChild(i).gameObject.AddComponent<blueprintHandler>();
                            BlueprintGun.allBlueprints.Add(blueprints.transform.GetChild(i).gameObject);
                        }
                    }
                }


                // Unlike blueprintParent, BushParent is looked up without a null check, so the
                // scene must contain it.
                Transform bushes = GameObject.Find("BushParent").transform;
                if (bushes.childCount > 0)
                {
                    for (int i = 0; i < bushes.childCount; i++)
                    {
                        bushes.GetChild(i).gameObject.AddComponent<bushHandler>();
                    }
                }

                // Only the first child gets a handler here, and it is the same child that
                // oreVeinSpawner later takes as its template.
                GameObject.Find("OreVeinParent").transform.GetChild(0).gameObject.AddComponent<oreVeinHandler>();

                // The spawners read their first child in Start, which runs after this method
                // returns, so the template setup above is already in place.
                GameObject.Find("TreeParent").AddComponent<treeSpawner>();
                GameObject.Find("OreVeinParent").AddComponent<oreVeinSpawner>();
                GameObject.Find("craftingStation").AddComponent<craftingStation>();
                GameObject.Find("rockParent").AddComponent<rockSpawner>();
                // Find returns a single match, so only one object named Tree gets a treeHandler
                // here.
                GameObject.Find("Tree").AddComponent<treeHandler>();
                GameObject.Find("SafetyNet").AddComponent<SafetyNet>();
                
                
                // With the preference off, FoodManager and foodItem are never attached, but the
                // cooker below is attached either way.
                if (MelonPreferences.GetEntryValue<bool>("SurvivalMod", "useFoodSystem"))
                {
                    GameObject.Find("FoodMeter").transform.GetChild(0).gameObject.AddComponent<FoodManager>();
                    GameObject.Find("nullSteak").AddComponent<foodItem>();
                }
                GameObject.Find("stickGrillStructure").AddComponent<cooker>();
                
                
                // enemyParent is assigned straight after AddComponent, before the new component's
                // Start can run.
                GameObject.Find("Sun").AddComponent<DayNightCycle>().enemyParent = GameObject.Find("enemyParent").transform;
                if (GameObject.Find("Blueprint Gun") != null)
                {
                    GameObject.Find("Blueprint Gun").AddComponent<BlueprintGun>();
                }
                Transform forges = GameObject.Find("forgeParent").transform;
                if(forges.childCount > 0)
                {
                    for (int i = 0; i < forges.childCount; i++)
                    {
                        forges.transform.GetChild(i).gameObject.AddComponent<forge>();
                    }
                }
                // A null result means that no save file exists. Each record clones the scene
                // object whose stored name it carries, and records whose name has no match are
                // skipped.
                if (structureParser.load() != null)
                {
                    var data = structureParser.load();
                    foreach (var dat in data)
                    {
                        if (GameObject.Find(dat.Name) != null)
                        {
                            // Only the Y rotation is restored: X is fixed at -90 and Z at 0. For
                            // example, a record with rotationY 45 spawns at Euler(-90, 45, 0).
                            UnityEngine.Object.Instantiate(GameObject.Find(dat.Name), new Vector3(dat.positionX, dat.positionY, dat.positionZ), Quaternion.Euler(new Vector3(-90f, dat.rotationY, 0)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This runs on every grab. It adds the component when it is absent, so guns that were not
        /// found at map load still work.
        /// </summary>
        private void OnGrabObject(GameObject obj)
        {
            if (obj.name.Contains("Blueprint Gun"))
            {
                if (!obj.GetComponent<BlueprintGun>())
                    obj.AddComponent<BlueprintGun>();
                BlueprintGun gun = obj.GetComponent<BlueprintGun>();
                gun.StartThisShit();
                // Grip and hand are read again on each grab, so they follow the current holder.
                gun.grip = obj.gameObject.GetComponent<StressLevelZero.Interaction.InteractableHost>().GetGrip();
                gun.hand = gun.grip.GetHand();
            }
        }

        /// <summary>
        /// Only direct children are visited, and grandchildren get no forge.
        /// </summary>
        public static void addForgeToChildren(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                parent.GetChild(i).gameObject.AddComponent<forge>();
            }
        }
        /// <summary>
        /// This works the same way as addForgeToChildren, but attaches craftingStation components.
        /// </summary>
        public static void addCraftingToChildren(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                parent.GetChild(i).gameObject.AddComponent<craftingStation>();
            }
        }
    }
}
