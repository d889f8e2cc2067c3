/*
 * Every 30 seconds, after a 1 second delay, it tops up the trees under this object to 45. It does
 * this by cloning its first child wherever a downward raycast from a random point within 60 units
 * horizontally hits anything.
 */
using System;
using UnhollowerRuntimeLib;
using UnityEngine;
namespace SurvivalMod
{
    class treeSpawner : MonoBehaviour
    {
        public treeSpawner(IntPtr intPtr) : base(intPtr)
        {

        }
        private GameObject defaultTree;
        private int maxTrees = 45;
        private float randomBufferDist = 60;
        void Start()
        {
            defaultTree = transform.GetChild(0).gameObject;
            InvokeRepeating("SpawnTrees", 1, 30);
        }

        // Update is called once per frame
        void Update()
        {

        }
        void SpawnTrees()
        {
            // The template counts toward the cap of 45, and at or above it the loop does not run.
            int amtTreesToSpawn = maxTrees - transform.childCount;
            for (int i = 0; i < amtTreesToSpawn; i++)
            {
                RaycastHit hit;
                Physics.Raycast(new Vector3(transform.position.x + UnityEngine.Random.Range(-randomBufferDist, randomBufferDist), transform.position.y, transform.position.z + UnityEngine.Random.Range(-randomBufferDist, randomBufferDist)), Vector3.down, out hit, 10000);
                // A missed cast skips that attempt, as with ore veins.
                if (hit.transform != null)
                {
                    // Any collider is accepted here, unlike ore veins, which need a hit named
                    // Terrain, and every clone stands upright.
                    Instantiate(defaultTree, hit.point, Quaternion.identity, transform);
                }
            }
        }
    }
}
