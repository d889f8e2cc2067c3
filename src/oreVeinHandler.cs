/*
 * Implements a breakable ore vein. Each hit with an impact force of 7 or more plays a sound and
 * particles and subtracts that force from 200 health. At zero, a copy of the "OreVeinOres" group
 * appears 3 units above the vein, its first child gets a small random sideways push, and the vein
 * is destroyed.
 */
using System;
using UnityEngine;
using MelonLoader;
using StressLevelZero.Pool;

namespace SurvivalMod
{
    [RegisterTypeInIl2Cpp]
    class oreVeinHandler : MonoBehaviour
    {
        public oreVeinHandler(IntPtr intPtr) : base(intPtr) { }

        float health = 200f;

        private AudioSource audioSrc;

        Transform ores;

        ParticleSystem ps;

        void Start()
        {
            ps = GetComponent<ParticleSystem>();
            audioSrc = GetComponent<AudioSource>();
        }

        private void OnCollisionEnter(Collision collision)
        {


            // Weaker hits do nothing; four hits of magnitude 50 break the vein.
            if (collision.impactForceSum.magnitude >= 7 && health > 0)
            {
                audioSrc.Play();
                ps.Play();
                health -= collision.impactForceSum.magnitude;
                if (health <= 0)
                {
                    ores = GameObject.Find("OreVeinOres").transform;
                    GameObject g = Instantiate(ores.gameObject, new Vector3(transform.position.x, transform.position.y + 3.0f, transform.position.z), Quaternion.identity);
                    GameObject firstOre = g.transform.GetChild(0).gameObject;
                    // The integer overload of Random.Range excludes its maximum, so each
                    // horizontal component is one of -2, -1, 0 or 1.
                    firstOre.GetComponent<Rigidbody>().AddForce(new Vector3(UnityEngine.Random.Range(-2, 2), 0.0f, UnityEngine.Random.Range(-2, 2)));

                    Destroy(transform.gameObject);
                }
            }
        }








    }
}
