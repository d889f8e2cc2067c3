/*
 * Implements breakable bushes and keeps the stick and bush counts in bounds. Each hit with an
 * impact force of 6 or more is subtracted from 20 health; at zero, a copy of the "BushSticks"
 * template drops where the bush stood, the counts are checked and the bush is destroyed.
 * checkForMax also runs one second after every bush wakes, including bushes it spawned itself. It
 * trims StickParent to 50 children and refills BushParent to 40 bushes at random spots.
 */
using System;
using UnityEngine;
using MelonLoader;
using StressLevelZero.Pool;

namespace SurvivalMod
{
    [RegisterTypeInIl2Cpp]
    class bushHandler : MonoBehaviour
    {
        public bushHandler(IntPtr intPtr) : base(intPtr) { }

        /// <summary>
        /// Static, so the parent found by any bush's checkForMax is shared by all bushes.
        /// </summary>
        static Transform stickParent;
        Transform sticks;

        float health = 20f;

        static int maxSticks = 50;
        static int maxBushes = 40;
        static float randomBufferDist = 30f;



        void Start()
        {

        }

        void Awake()
        {
            Invoke("checkForMax", 1f);
        }

        private void OnCollisionEnter(Collision collision)
        {

            // Weaker hits are ignored entirely; for example, two hits of magnitude 10 break a
            // bush.
            if (collision.impactForceSum.magnitude >= 6 && health > 0)
            {
                health -= collision.impactForceSum.magnitude;
                if (health <= 0)
                {
                    sticks = GameObject.Find("BushSticks").transform;
                    Instantiate(sticks.gameObject, transform.position, Quaternion.identity, stickParent);
                    // This runs before Destroy takes effect, so the breaking bush is still counted
                    // under BushParent at this point.
                    checkForMax();
                    Destroy(transform.gameObject);
                }
            }
        }


        void checkForMax()
        {
            stickParent = GameObject.Find("StickParent").transform;

            

            if (stickParent.childCount > maxSticks)
            {
                int excessSticks = stickParent.childCount - maxSticks;
                for (int i = 0; i < excessSticks; i++)
                {
                    // Destroy is deferred, so the loop removes the first excessSticks children,
                    // the oldest ones; for example, 53 children loses indices 0 to 2.
                    Destroy(stickParent.GetChild(i).gameObject);
                }
            }
            if (GameObject.Find("BushParent").transform.childCount < maxBushes)
            {
                int bushesToSpawn = maxBushes - GameObject.Find("BushParent").transform.childCount;
                for (int i = 0; i < bushesToSpawn; i++)
                {
                    Transform p = GameObject.Find("BushParent").transform;
                    // The first child acts as the template, so BushParent must keep at least one
                    // bush.
                    GameObject bushPrefab = p.GetChild(0).gameObject;

                    // New bushes land within 30 units of the parent on x and z, 0.9 above it.
                    Vector3 pos = new Vector3(p.position.x + UnityEngine.Random.Range(-randomBufferDist, randomBufferDist), p.position.y + 0.9f, p.position.z + UnityEngine.Random.Range(-randomBufferDist, randomBufferDist));
                    Instantiate(bushPrefab, pos, Quaternion.identity, p);
                }

            }
            
        }

    }
}
