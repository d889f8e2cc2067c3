/*
 * Drives the crafting station, the forge and the stick grill by putting copies of items in a
 * station's area and invoking its button, then checks what was made, where it appeared and what
 * was left. A station's area is its first child, and products appear exactly at that point.
 * Physics.OverlapSphere with radius 0.6 around the area shows which items remain.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace SurvivalMod.Tests
{
    public class StationTests
    {
        /// <summary>
        /// The position of the station's first child: the spot the station collects from and
        /// outputs to.
        /// </summary>
        static Vector3 Area(string station) { return Host.Find(station).transform.GetChild(0).position; }

        static void Put(string item, int count, Vector3 at)
        {
            // Each copy sits 0.1 further along z, so the six ingots of the largest recipe span 0.5
            // and stay inside the 0.6 sphere the checks use.
            for (int i = 0; i < count; i++) Host.Copy(item, at + new Vector3(0, 0, 0.1f * i));
        }

        /// <summary>
        /// The arguments are the sticks, rocks and ingots to put down, space-separated extra part
        /// names, and the name the product's copy gets.
        /// </summary>
        [Theory]
        [InlineData(2, 1, 0, "", "Polearm Spear A(Clone)")]
        [InlineData(2, 2, 0, "", "Pickaxe(Clone)")]
        [InlineData(1, 1, 0, "", "Horror Axe(Clone)")]
        [InlineData(2, 0, 2, "", "Double Axe(Clone)")]
        [InlineData(1, 0, 2, "", "Machete Knife(Clone)")]
        [InlineData(0, 0, 3, "", "Crown(Clone)")]
        [InlineData(0, 0, 0, "Eder22Slide Eder22Grip Eder22Barrel", "Sidearm Eder22(Clone)")]
        [InlineData(0, 0, 2, "", "AmmoBoxLight(Clone)")]
        [InlineData(0, 0, 5, "", "Eder22Slide(Clone)")]
        [InlineData(0, 0, 4, "", "Eder22Barrel(Clone)")]
        [InlineData(0, 0, 6, "", "Eder22Grip(Clone)")]
        [InlineData(1, 0, 4, "", "Katana(Clone)")]
        [InlineData(0, 0, 1, "", "Flashlight(Clone)")]
        public void CraftingStationMakesEachRecipeFromItsMaterials(int sticks, int rocks, int ingots, string parts, string made)
        {
            Host.Load();
            Vector3 area = Area("craftingStation");
            Put("BushSticks", sticks, area);
            Put("Rock", rocks, area);
            Put("MetalIngot", ingots, area);
            // Empty entries are dropped, so "" adds no parts.
            foreach (string part in parts.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)) Put(part, 1, area);
            Host.Press(Host.Find("craftingStation"));
            Engine.Step();
            Assert.Single(Host.Named(made));
            Assert.Equal(area, Host.Named(made)[0].transform.position);
            // Every collider left near the area must be the product, meaning all inputs were
            // consumed; the check also passes when nothing is left.
            Assert.All(Physics.OverlapSphere(area, 0.6f), c => Assert.Equal(made, c.name));
            Assert.NotEqual(0, Host.Find("craftingStation").GetComponent<AudioSource>().playCount);
        }

        [Fact]
        public void CraftingLeavesUnusedItemsAndUnknownMixes()
        {
            Host.Load();
            Vector3 area = Area("craftingStation");
            // One stick and one rock make a Horror Axe, and the slide, which is not part of that
            // recipe, stays.
            Put("BushSticks", 1, area);
            Put("Rock", 1, area);
            Put("Eder22Slide", 1, area);
            Host.Press(Host.Find("craftingStation"));
            Engine.Step();
            Assert.Single(Host.Named("Horror Axe(Clone)"));
            Assert.Equal(new[] { "Eder22Slide(Clone)" }, Physics.OverlapSphere(area, 0.6f).Select(c => c.name));

            // With slide, grip, barrel and an ingot present, the station makes a flashlight rather
            // than the sidearm, and three objects remain.
            Put("Eder22Grip", 1, area);
            Put("Eder22Barrel", 1, area);
            Put("MetalIngot", 1, area);
            Host.Press(Host.Find("craftingStation"));
            Engine.Step();
            Assert.Single(Host.Named("Flashlight(Clone)"));
            Assert.Equal(3, Physics.OverlapSphere(area, 0.6f).Length);

            // Adding three sticks and three rocks gives 3 + 3 + 3 = 9 objects; the mix matches no
            // recipe, so nothing is consumed and no second axe appears.
            Put("BushSticks", 3, area);
            Put("Rock", 3, area);
            Host.Press(Host.Find("craftingStation"));
            Engine.Step();
            Assert.Equal(9, Physics.OverlapSphere(area, 0.6f).Length);
            Assert.Single(Host.Named("Horror Axe(Clone)"));
        }

        [Fact]
        public void ForgeTurnsOreIntoIngots()
        {
            Host.Load();
            Vector3 area = Area("Forge");
            GameObject ores = Host.Copy("OreVeinOres", area);
            GameObject rock = Host.Copy("Rock", area);
            Host.Press(Host.Find("Forge"));
            Engine.Step();
            // The ore object loses all its children, the rock survives, and three ingots appear
            // exactly at the area.
            Assert.Equal(0, ores.transform.childCount);
            Assert.True(rock);
            Assert.Equal(3, Host.Named("MetalIngot(Clone)").Count(g => g.transform.position.Equals(area)));
        }

        [Fact]
        public void GrillCooksHuntedRatAndRenumbersTheRest()
        {
            Host.Load();
            Engine.Run(10f);
            // Ten seconds of play fill huntParent with seven rats.
            Assert.Equal(7, DayNightCycle.huntParent.Count);
            GameObject rat = DayNightCycle.huntParent[2];
            rat.transform.position = Area("stickGrillStructure");
            // The rat gets a collider child named head at its own position, inside the grill's
            // area.
            Transform head = new GameObject("head").AddComponent<Collider>().transform;
            head.parent = rat.transform;
            head.localPosition = Vector3.zero;
            Host.Press(Host.Find("stickGrillStructure"));
            Engine.Step();
            Assert.False(rat);
            Assert.Equal(Area("stickGrillStructure"), Host.Named("nullSteak(Clone)").Single().transform.position);
            // The list shrinks by one, and the remaining rats are renumbered 0 to 5 with no gap
            // where index 2 was.
            Assert.Equal(6, DayNightCycle.huntParent.Count);
            Assert.DoesNotContain(rat, DayNightCycle.huntParent);
            for (int i = 0; i < 6; i++) Assert.Equal(i, DayNightCycle.huntParent[i].GetComponent<nullRatIndexManager>().index);
        }

        [Fact]
        public void HelpersAttachWorkingForgesAndCraftingStations()
        {
            Host.Load();
            var forges = new GameObject("forges");
            var benches = new GameObject("benches");
            // Each parent gets one station with an AudioSource, an area child added first so that
            // it is child 0, and a button child that Host.Press finds.
            foreach (GameObject parent in new[] { forges, benches })
            {
                var station = new GameObject("station");
                station.transform.parent = parent.transform;
                station.AddComponent<AudioSource>();
                new GameObject("area").transform.parent = station.transform;
                new GameObject("button").AddComponent<StressLevelZero.Interaction.ButtonToggle>().transform.parent = station.transform;
            }
            // The benches sit 10 away on x, so the two areas do not overlap.
            benches.transform.position = new Vector3(10, 0, 0);
            SurvivalMod.addForgeToChildren(forges.transform);
            SurvivalMod.addCraftingToChildren(benches.transform);
            Engine.Step();

            Host.Copy("OreVeinOres", forges.transform.position);
            Host.Press(forges);
            Put("MetalIngot", 1, benches.transform.position);
            Host.Press(benches);
            Engine.Step();
            // Three ingots remain: the forge's three plus the one put at the bench, less the one
            // the bench turns into the flashlight.
            Assert.Equal(3, Host.Named("MetalIngot(Clone)").Length);
            Assert.Single(Host.Named("Flashlight(Clone)"));
        }
    }
}
