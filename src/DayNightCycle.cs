/*
 * Runs a day/night cycle on a rotating light and spawns creatures according to the time of day.
 * Update reads the light's x euler angle: from 0 to 180 it is day, with full intensity and a slow
 * turn, and from 180 to 360 it is night, with the light off and a faster turn. At night enemies
 * are spawned on a repeating timer, and that timer is cancelled at day. Awake schedules clean-up
 * of dead enemies and topping-up of huntable rats. The static huntParent list holds the rats, and
 * each rat stores its own list position in a nullRatIndexManager, which UpdateIndexes rewrites
 * whenever the list changes.
 */
using StressLevelZero.AI;
using StressLevelZero.Pool;
using System;
using UnityEngine;
using System.Collections.Generic;
using BoneworksModdingToolkit;
using MelonLoader;

namespace SurvivalMod
{
    [RegisterTypeInIl2Cpp]
    class DayNightCycle : MonoBehaviour
    {
        /// <summary>
        /// Static list of spawned rats; cooker removes entries from it by the index stored on each
        /// rat.
        /// </summary>
        public static List<GameObject> huntParent = new List<GameObject>();

        /// <summary>
        /// Must be assigned before the night spawns and checkForDead run; its child count caps how
        /// many enemies are alive.
        /// </summary>
        public Transform enemyParent;

        public bool isDayTime = true;
        public bool isNightTime;

        bool EndOfDay;
        bool nextDay;

        int maxEnemies = 5;
        int maxFoods = 7;

        /// <summary>
        /// Degrees per second of x rotation during day; at 0.3, ten seconds turns the light 3
        /// degrees.
        /// </summary>
        public float DayTimeLength = 0.3f;
        public float NightTimeLength = 1.0f;

        public DayNightCycle(IntPtr intPtr) : base(intPtr) { }
        void Awake()
        {
            // Both timers start after 10 seconds; dead enemies are checked every 30 s and rats
            // every 10 s.
            InvokeRepeating("checkForDead", 10, 30);
            InvokeRepeating("spawnHunted", 10, 10);
        }

        void Update()
        {
            // Angles of exactly 0 or 180 match neither branch, so the previous day/night state is
            // kept.
            if (transform.eulerAngles.x > 0 && transform.eulerAngles.x < 180)
            {
                isNightTime = false;
                isDayTime = true;
            }
            else if (transform.eulerAngles.x > 180 && transform.eulerAngles.x < 360)
            {
                isDayTime = false;
                isNightTime = true;

            }

            if (isDayTime == true)
            {
                GetComponent<Light>().intensity = 1;
                transform.Rotate(((1f * DayTimeLength) * Time.deltaTime), 0, 0);
                if (IsInvoking("spawnBadGuys"))
                {
                    CancelInvoke("spawnBadGuys");
                }

            }
            if (isNightTime == true)
            {
                GetComponent<Light>().intensity = 0;
                transform.Rotate(((1f * NightTimeLength) * Time.deltaTime), 0, 0);
                // The IsInvoking guard stops the repeating timer from being restarted every frame
                // of the night.
                if (!IsInvoking("spawnBadGuys"))
                {
                    InvokeRepeating("spawnBadGuys", 5, 20);
                }

            }

            toNextDay();

        }

        void spawnBadGuys()
        {

            Transform playerTransform = Player.FindPlayer().transform;

            // Fills up to maxEnemies living children; with 2 children, 3 are spawned, and with
            // more than 5 the loop does not run.
            int enemiesToSpawn = maxEnemies - enemyParent.childCount;
            for (int i = 0; i < enemiesToSpawn; i++)
            {

                // Each enemy appears within 15 units of the player on x and z, at the player's
                // height, as a child of enemyParent.
                GameObject enemy = Instantiate(PoolManager.GetPool("Ford EarlyExit").Prefab, new Vector3(playerTransform.position.x + UnityEngine.Random.Range(-15f, 15f), playerTransform.position.y, playerTransform.position.z + UnityEngine.Random.Range(-15f, 15f)), Quaternion.identity, enemyParent);
                // Sets the enemy's aggro on the player and turns off its throw attack.
                enemy.GetComponent<AIBrain>().behaviour.SetAgro(Player.FindPlayer().GetComponentInChildren<TriggerRefProxy>());
                enemy.GetComponent<AIBrain>().behaviour.enableThrowAttack = false;
            }
        }

        void spawnHunted()
        {
            Vector3 WorldPos = new Vector3(0, 204, 0);

            // With 4 rats in the list, 3 more are spawned, scattered within 25 units of (0, 204,
            // 0) and given no parent.
            int ratsToSpawn = maxFoods - huntParent.Count;
            for (int i = 0; i < ratsToSpawn; i++)
            {
                GameObject rat = Instantiate(PoolManager.GetPool("Null Rat").Prefab, new Vector3(WorldPos.x + UnityEngine.Random.Range(-25f, 25f), WorldPos.y, WorldPos.z + UnityEngine.Random.Range(-25f, 25f)), Quaternion.identity);
                nullRatIndexManager ratIndex = rat.AddComponent<nullRatIndexManager>();
                huntParent.Add(rat);
                // Records the rat's list position so that it can later be removed with RemoveAt.
                ratIndex.index = huntParent.IndexOf(rat);
            }

        }

        void checkForDead()
        {
            for (int i = 0; i < enemyParent.childCount; i++)
            {
                if (enemyParent.GetChild(i).GetComponent<AIBrain>())
                {
                    if (enemyParent.GetChild(i).GetComponent<AIBrain>().puppetMaster.isDead)
                    {
                        // Destroy is deferred to the end of the frame, so childCount and the child
                        // indices stay stable while the loop runs.
                        Destroy(enemyParent.GetChild(i).gameObject);
                    }
                }

            }
        }



        void toNextDay()
        {
            // EndOfDay holds while x is between 270 and 280, and nextDay latches true once per
            // pass through that band; leaving the band clears both.
            if (transform.eulerAngles.x > 270 && transform.eulerAngles.x < 280)
            {
                EndOfDay = true;
            }
            else
            {
                nextDay = false;
                EndOfDay = false;
            }

            if (EndOfDay == true && nextDay == false)
            {
                //EndOfDay
                nextDay = true;
            }

        }




        /// <summary>
        /// Renumbers each rat to its current list position; every entry must carry a
        /// nullRatIndexManager.
        /// </summary>
        public static void UpdateIndexes()
        {
            int i = 0;
            foreach (GameObject g in huntParent)
            {
                g.GetComponent<nullRatIndexManager>().index = i;
                i++;
            }
        }

    }
}
