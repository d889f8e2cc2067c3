/*
 * Xunit tests that load the scene through Host, advance time with Engine and check how trees,
 * bushes, sticks, ore veins and rocks are spawned, destroyed and replaced. Each test starts from
 * Host.Load, and the shared helper checks a spawner's spread and its 30 s refill.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace SurvivalMod.Tests
{
    public class WorldTests
    {
        // The copies past the template lie within range of the spawner on x and z and between low
        // and high; with five taken away, the pass 30 s later fills the parent again.
        static void SpreadAndRefilled(Transform parent, int full, float range, float low, float high)
        {
            // Index 0 is the template, so the check starts at 1.
            for (int i = 1; i < full; i++)
            {
                Vector3 p = parent.GetChild(i).position;
                Assert.InRange(p.y, low, high);
                Assert.InRange(p.x, -range, range);
                Assert.InRange(p.z, -range, range);
            }
            // Removes children 1 to 5 and leaves the template at index 0.
            for (int i = 1; i < 6; i++) Object.Destroy(parent.GetChild(i).gameObject);
            // At 29.9 s the count must still be five short, and the extra 0.1 s brings it to 30 s,
            // so the refill must happen neither early nor late.
            Engine.Run(29.9f);
            Assert.Equal(full - 5, parent.childCount);
            Engine.Run(0.1f);
            Assert.Equal(full, parent.childCount);
        }

        [Fact]
        public void ChoppedTreeFallsAndTurnsIntoLogs()
        {
            Host.Load();
            GameObject tree = Host.Find("Tree");
            // A hit of 9 plays no sound, while each of the next ten hits of 20 plays both the
            // sound and the particles.
            Host.Hit(tree, 9);
            Assert.Equal(0, tree.GetComponent<AudioSource>().playCount);
            for (int i = 0; i < 10; i++) Host.Hit(tree, 20);
            Assert.Equal(10, tree.GetComponent<AudioSource>().playCount);
            Assert.Equal(10, tree.GetComponent<ParticleSystem>().playCount);
            // Once felled, the body is no longer kinematic and has a torque of 3 on x.
            Assert.False(tree.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(3f, tree.GetComponent<Rigidbody>().torque.x, 3);
            // A tilt of -5 on z leaves the tree standing after a step. A tilt of 58 removes it and
            // leaves logs at the same position and angle.
            tree.transform.rotation = Quaternion.Euler(0, 0, -5);
            Engine.Step();
            Assert.True(tree);

            tree.transform.rotation = Quaternion.Euler(0, 0, 58);
            Vector3 at = tree.transform.position;
            Engine.Step();
            Assert.False(tree);
            GameObject logs = Host.Named("TreeLogs(Clone)").Single();
            Assert.Equal(at, logs.transform.position);
            Assert.Equal(58f, logs.transform.eulerAngles.z, 3);
        }

        [Fact]
        public void TreeSpawnerFillsTreeParentOnTheGround()
        {
            Host.Load();
            Transform trees = Host.Find("TreeParent").transform;
            // At 0.9 s only the template is there. At 1.0 s another 44 copies appear, for a total
            // of 45.
            Engine.Run(0.9f);
            Assert.Equal(1, trees.childCount);
            Engine.Run(0.1f);
            Assert.Equal(45, trees.childCount);
            // Copies lie within 60 on x and z, with y from 200 to 200.25.
            SpreadAndRefilled(trees, 45, 60f, 200f, 200.25f);
        }

        [Fact]
        public void BrokenBushLeavesSticksAndBushesAndSticksStayCapped()
        {
            Host.Load();
            Transform bushes = Host.Find("BushParent").transform, sticks = Host.Find("StickParent").transform;
            Engine.Run(1f);
            Assert.Equal(40, bushes.childCount);
            // Adds 52 sticks by hand, two more than the cap of 50.
            for (int i = 0; i < 52; i++) Object.Instantiate(Host.Find("BushSticks"), Vector3.zero, Quaternion.identity, sticks);
            GameObject oldest = sticks.GetChild(0).gameObject, bush = bushes.GetChild(5).gameObject;

            // A hit of 12 adds no sticks. A further hit of 8 breaks the bush.
            Host.Hit(bush, 12);
            Assert.Equal(52, sticks.childCount);
            Host.Hit(bush, 8);
            Engine.Step();
            Assert.False(bush);
            // The 52 sticks plus the new one make 53. Trimming back to 50 removes the oldest, and
            // the newest sits last at index 49, where the bush stood.
            Assert.False(oldest);
            Assert.Equal(50, sticks.childCount);
            Assert.Equal(bush.transform.position, sticks.GetChild(49).position);
            Assert.Equal(39, bushes.childCount);
        }

        [Fact]
        public void MinedVeinDropsOreAndSpawnerTopsUpVeinsOnTerrain()
        {
            Host.Load();
            Object.Destroy(Host.Find("rockParent"));
            // Child 0 is taken before the spawner runs, so the count drops from 10 to 9 when it is
            // mined.
            GameObject vein = Host.Find("OreVeinParent").transform.GetChild(0).gameObject;
            Engine.Run(2f);
            // The parent is fetched again after two seconds of running.
            Transform veins = Host.Find("OreVeinParent").transform;
            Assert.Equal(10, veins.childCount);
            for (int i = 1; i < 10; i++)
            {
                Assert.Equal(200f, veins.GetChild(i).position.y, 3);
                Assert.Equal(270f, veins.GetChild(i).eulerAngles.x, 3);
            }

            Host.Hit(vein, 100);
            Host.Hit(vein, 100);
            Assert.Equal(2, vein.GetComponent<AudioSource>().playCount);
            Assert.Equal(2, vein.GetComponent<ParticleSystem>().playCount);
            GameObject ores = Host.Named("OreVeinOres(Clone)").Single();
            // The ores appear 3 units above the vein and get a flat push with x and z between -2
            // and 1.
            Assert.Equal(vein.transform.position + new Vector3(0, 3, 0), ores.transform.position);
            Vector3 push = ores.transform.GetChild(0).GetComponent<Rigidbody>().force;
            Assert.InRange(push.x, -2f, 1f);
            Assert.Equal(0f, push.y);
            Assert.InRange(push.z, -2f, 1f);
            Engine.Step();
            Assert.False(vein);
            Assert.Equal(9, veins.childCount);
        }

        [Fact]
        public void VeinSpawnSkipsRaysThatMissTerrain()
        {
            Host.Load();
            GameObject roof = new GameObject("Roof");
            roof.AddComponent<Collider>();
            // A collider at y 230 stops any vein copies from being added. Moving the parent to x
            // 1000 also adds none over 60 s.
            roof.transform.position = new Vector3(0, 230, 0);
            roof.transform.localScale = new Vector3(200, 1, 200);
            Engine.Run(2f);
            Assert.Equal(1, Host.Find("OreVeinParent").transform.childCount);

            Object.Destroy(roof);
            Host.Find("OreVeinParent").transform.position = new Vector3(1000, 260, 0);
            Engine.Run(60f);
            Assert.Equal(1, Host.Find("OreVeinParent").transform.childCount);
        }

        [Fact]
        public void RockSpawnerFillsRockParentBelowIt()
        {
            Host.Load();
            Transform rocks = Host.Find("rockParent").transform;
            // Rocks are already at 50 right after load, without waiting. Their y must be exactly
            // 200, within 30 on x and z.
            Assert.Equal(50, rocks.childCount);
            SpreadAndRefilled(rocks, 50, 30f, 200f, 200f);
        }
    }
}
