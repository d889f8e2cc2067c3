/*
 * Keeps up to 50 rocks under this object by cloning its first child every 30 seconds, starting at
 * once. Clones land at random points within 30 units horizontally and 7 units below this object.
 */
using System;
using UnhollowerRuntimeLib;
using UnityEngine;

namespace SurvivalMod
{
    class rockSpawner : MonoBehaviour
    {
        public rockSpawner(IntPtr intPtr) : base(intPtr)
        {

        }
        private GameObject defaultRock;
        private int maxRocks = 50;
        private float randomBufferDist = 30;
        void Start()
        {
            defaultRock = transform.GetChild(0).gameObject;
            InvokeRepeating("spawnRocks", 0, 30);
        }

        // Update is called once per frame
        void Update()
        {

        }
        void spawnRocks()
        {
            // The template counts as a child, so with the template alone present 49 clones are
            // made.
            int amtRocksToSpawn = maxRocks - transform.childCount;
            for (int i = 0; i < amtRocksToSpawn; i++)
            {
                // No raycast is used, unlike trees and ore veins, so every rock spawns at the same
                // height.
                Vector3 spawnPos = new Vector3(transform.position.x + UnityEngine.Random.Range(-randomBufferDist, randomBufferDist), transform.position.y - 7, transform.position.z + UnityEngine.Random.Range(-randomBufferDist, randomBufferDist));
                Instantiate(defaultRock, spawnPos, Quaternion.identity, transform);
            }
        }
    }
}
