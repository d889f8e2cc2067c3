/*
 * Every 60 seconds, after a 2 second delay, it tops up the ore veins under OreVeinParent to ten.
 * It does this by cloning this object's first child wherever a downward raycast from a random
 * point within 60 units horizontally hits terrain.
 */
using System;
using System.Linq;
using UnityEngine;

namespace SurvivalMod
{
    class oreVeinSpawner : MonoBehaviour
    {
        public oreVeinSpawner(IntPtr intPtr) : base(intPtr)
        {

        }
        public GameObject defaultOreVein;
        private int maxOreVeins = 10;
        private float randomBufferDist = 60;
        void Start()
        {
            defaultOreVein = transform.GetChild(0).gameObject;
            InvokeRepeating("SpawnMetal", 2, 60);
        }

         void SpawnMetal()
        {
            // The count includes the template child, and a count at or above ten gives zero or
            // less, so nothing spawns.
            int amtMetalToSpawn = maxOreVeins - GameObject.Find("OreVeinParent").transform.childCount;
            for (int i = 0; i < amtMetalToSpawn; i++)
            {
                RaycastHit hit;
                Physics.Raycast(new Vector3(transform.position.x + UnityEngine.Random.Range(-randomBufferDist, randomBufferDist), transform.position.y, transform.position.z + UnityEngine.Random.Range(-randomBufferDist, randomBufferDist)), Vector3.down, out hit, 10000);
                // Misses and non-terrain hits are not retried, so one pass can stay below the cap.
                if (hit.transform != null)
                    if (hit.transform.name.Contains("Terrain"))
                    {
                        // Each clone gets a random spin around its local Z axis.
                        Instantiate(defaultOreVein, hit.point, Quaternion.Euler(new Vector3(-90, 0, UnityEngine.Random.Range(0, 360))), GameObject.Find("OreVeinParent").transform);
                    }
            }
        }
    }
}
