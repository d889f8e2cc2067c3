/*
 * Checks what the mod sets up at start and on each map load: the registered component types, the
 * map-load and grab hooks, the useFoodSystem preference, the components each named scene object
 * receives and the example host's printed results. The mod instance and its statics are shared by
 * all tests. Tests that rewrite the preferences file or clear the hooks therefore restore them in
 * finally with Host.Restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BoneworksModdingToolkit;
using BoneworksModdingToolkit.BoneHook;
using MelonLoader;
using UnhollowerRuntimeLib;
using UnityEngine;
using Xunit;

namespace SurvivalMod.Tests
{
    public class LoadTests
    {
        [Fact]
        public void StartRegistersComponentsHooksAndFoodPreference()
        {
            // Returns the single instance whose OnApplicationStart has already run in Host's
            // static constructor.
            Host.Start();
            Type[] components = { typeof(treeHandler), typeof(blueprintHandler), typeof(bushHandler), typeof(craftingStation),
                typeof(oreVeinHandler), typeof(rockSpawner), typeof(forge), typeof(BlueprintGun), typeof(treeSpawner), typeof(oreVeinSpawner),
                typeof(DayNightCycle), typeof(FoodManager), typeof(foodItem), typeof(cooker), typeof(SafetyNet), typeof(nullRatIndexManager) };
            // Subset passes when every listed type is registered; other registered types do not
            // fail it.
            Assert.Subset(ClassInjector.registered, new HashSet<Type>(components));
            // Hooks are matched by the handler's method name, so renaming a handler fails this
            // check.
            Assert.Contains(CustomMaps.CustomMaps.OnCustomMapLoad.GetInvocationList(), d => d.Method.Name == "OnMapLoad");
            Assert.Contains(PlayerHooks.OnPlayerGrabObject.GetInvocationList(), d => d.Method.Name == "OnGrabObject");
            // With no preferences file present, the food system defaults to on.
            Assert.True(MelonPreferences.GetEntryValue<bool>("SurvivalMod", "useFoodSystem"));
        }

        [Fact]
        public void MapSetupAttachesEveryComponent()
        {
            // A map name written in capitals still triggers the full setup.
            Host.Load("THEFORDEST");
            Assert.Equal(Player_Health.HealthMode.Invincible, Player.FindRigManager().GetComponent<Player_Health>().healthMode);
            Transform blueprints = Host.Find("blueprintParent").transform;
            // Every child of blueprintParent gets a blueprintHandler, and allBlueprints lists the
            // children in child order.
            for (int i = 0; i < blueprints.childCount; i++)
            {
                Assert.NotNull(blueprints.GetChild(i).GetComponent<blueprintHandler>());
                Assert.Same(blueprints.GetChild(i).gameObject, BlueprintGun.allBlueprints[i]);
            }
            Assert.NotNull(Host.Find("BushParent").transform.GetChild(0).GetComponent<bushHandler>());
            Assert.NotNull(Host.Find("OreVeinParent").transform.GetChild(0).GetComponent<oreVeinHandler>());
            Assert.NotNull(Host.Find("TreeParent").GetComponent<treeSpawner>());
            Assert.NotNull(Host.Find("OreVeinParent").GetComponent<oreVeinSpawner>());
            Assert.NotNull(Host.Find("craftingStation").GetComponent<craftingStation>());
            Assert.NotNull(Host.Find("rockParent").GetComponent<rockSpawner>());
            Assert.NotNull(Host.Find("Tree").GetComponent<treeHandler>());
            Assert.NotNull(Host.Find("SafetyNet").GetComponent<SafetyNet>());
            Assert.NotNull(Host.Find("FoodMeter").transform.GetChild(0).GetComponent<FoodManager>());
            Assert.NotNull(Host.Find("nullSteak").GetComponent<foodItem>());
            Assert.NotNull(Host.Find("stickGrillStructure").GetComponent<cooker>());
            Assert.Same(Host.Find("enemyParent").transform, Host.Find("Sun").GetComponent<DayNightCycle>().enemyParent);
            Assert.NotNull(Host.Find("Blueprint Gun").GetComponent<BlueprintGun>());
            Assert.NotNull(Host.Find("forgeParent").transform.GetChild(0).GetComponent<forge>());

            // Loading another map adds no blueprints and leaves no MonoBehaviour in the scene.
            int blueprintCount = BlueprintGun.allBlueprints.Count;
            CustomMaps.CustomMaps.LoadMap("OtherMap");
            Assert.Equal(blueprintCount, BlueprintGun.allBlueprints.Count);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>());
        }

        [Fact]
        public void FoodSystemTurnedOffLeavesOutFoodButNotCooking()
        {
            // The preference is read in OnApplicationStart, so the file must be written before
            // Host.Restart.
            File.WriteAllText(Host.Preferences, "[SurvivalMod]\nuseFoodSystem = false\n");
            try
            {
                Host.Restart();
                Assert.False(MelonPreferences.GetEntryValue<bool>("SurvivalMod", "useFoodSystem"));
                Host.Load();
                Assert.Null(Host.Find("FoodMeter").GetComponentInChildren<FoodManager>());
                Assert.Null(Host.Find("nullSteak").GetComponent<foodItem>());
                // With food turned off, a rat at the grill still becomes a steak when the grill is
                // pressed.
                Host.Rat(Host.Find("stickGrillStructure").transform.GetChild(0).position);
                Host.Press(Host.Find("stickGrillStructure"));
                Assert.Single(Host.Named("nullSteak(Clone)"));
            }
            finally
            {
                // Deleting the file and restarting brings back the default of true for the tests
                // that follow.
                File.Delete(Host.Preferences);
                Host.Restart();
            }
        }

        [Fact]
        public void ExampleHostStartsRunsAndPrints()
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                // The hooks are cleared first, as Host.Restart does, so only the handlers the
                // example host adds are present while it runs.
                CustomMaps.CustomMaps.OnCustomMapLoad = null;
                PlayerHooks.OnPlayerGrabObject = null;
                Assembly.Load("Example").EntryPoint.Invoke(null, new object[] { new[] { "TheFordest", "2" } });
            }
            finally
            {
                Console.SetOut(console);
                Host.Restart();
            }
            // The printed values match the rates SurvivalTests checks, taken over 2 s: 100 − 2 ×
            // 1.02 × 0.3 = 99.388, shown as 99.4, and 30 + 2 × 1.02 × 0.3 = 30.612, shown as 30.6.
            Assert.Contains("trees: 45", output.ToString());
            Assert.Contains("rocks: 50", output.ToString());
            Assert.Contains("sun: x 30.6 degrees, light 1", output.ToString());
            Assert.Contains("food meter: 99.4", output.ToString());
        }
    }
}
