/*
 * Crafts items from materials placed on a workbench when its child button is pressed. The code
 * collects the colliders within 0.6 of the first child and sorts them by name into rocks, sticks
 * and metal ingots. Sidearm parts are tracked separately. The counts are then tested against a
 * fixed chain of recipes, and the first exact match spawns its product and flags which groups it
 * uses up. After the chain, only the flagged groups are destroyed, and a sound plays for each
 * group. Counts are per collider, so items outside the recipe are left alone unless they fall in a
 * flagged group.
 */
using System;
using UnityEngine;
using StressLevelZero.Pool;
using System.Collections.Generic;
using StressLevelZero.Interaction;
using MelonLoader;

namespace SurvivalMod
{
    [RegisterTypeInIl2Cpp]
    class craftingStation : MonoBehaviour
    {
        public craftingStation(IntPtr intPtr) : base(intPtr) { }

        Transform sphereChecker;
        AudioSource audioSrc;
        void Start()
        {
            sphereChecker = transform.GetChild(0);
            audioSrc = GetComponent<AudioSource>();
        }

        void Update()
        {

        }


        void Awake()
        {
            // The button listener is added in Awake, while sphereChecker and audioSrc are set in
            // Start.
            GetComponentInChildren<ButtonToggle>().onPress.AddListener(new Action(checkForCrafting));
        }

        void checkForCrafting()
        {
            if (Physics.OverlapSphere(sphereChecker.position, 0.6f) != null)
            {
                bool didcraft = false;

                Collider[] items = Physics.OverlapSphere(sphereChecker.position, 0.6f);

                List<GameObject> stickitems = new List<GameObject>();
                List<GameObject> rockitems = new List<GameObject>();
                List<GameObject> metalitems = new List<GameObject>();
                List<GameObject> eder22items = new List<GameObject>();

                bool eder22barrel = false;
                bool eder22grip = false;
                bool eder22slide = false;

                bool removeStick = false;
                bool removeRock = false;
                bool removeMetal = false;
                bool removeEder22 = false;

                // An empty array means nothing is in range, so no recipe is tried and nothing is
                // destroyed.
                if (items.Length != 0)
                {
                    foreach (Collider i in items)
                    {


                        // The else-if order means a name containing both "rock" and "stick" counts
                        // only as a rock; matching ignores case.
                        if (i.gameObject.name.ToLower().Contains("rock"))
                        {
                            rockitems.Add(i.gameObject);
                        }
                        else if (i.gameObject.name.ToLower().Contains("stick"))
                        {
                            stickitems.Add(i.gameObject);
                        }
                        else if (i.gameObject.name.ToLower().Contains("metalingot"))
                        {
                            metalitems.Add(i.gameObject);
                        }
                        // The sidearm part checks are case-sensitive and separate from the
                        // material chain, so a part can also be counted as a material if its name
                        // contains one of those words.
                        if (i.gameObject.name.Contains("Eder22Barrel"))
                        {
                            eder22barrel = true;
                            eder22items.Add(i.gameObject);
                        }
                        if (i.gameObject.name.Contains("Eder22Grip"))
                        {
                            eder22grip = true;
                            eder22items.Add(i.gameObject);
                        }
                        if (i.gameObject.name.Contains("Eder22Slide"))
                        {
                            eder22slide = true;
                            eder22items.Add(i.gameObject);
                        }

                    }

                    // Only sticks and rocks are logged; ingots and parts are not reported.
                    MelonLogger.Log(stickitems.Count.ToString() + " Sticks and " + rockitems.Count.ToString() + " Rocks are in the crafting area");
                    // Each recipe needs exact counts and the first match wins, so 3 sticks and 1
                    // rock match nothing, and 2 sticks and 1 rock make a spear.
                    if (stickitems.Count == 2 && rockitems.Count == 1 && metalitems.Count == 0)
                    {
                        Instantiate(PoolManager.GetPool("Polearm Spear A").Prefab, this.transform.GetChild(0).transform.position, Quaternion.identity);
                        didcraft = true;
                        removeStick = true;
                        removeRock = true;
                    }
                    else if (stickitems.Count == 2 && rockitems.Count == 2 && metalitems.Count == 0)
                    {
                        Instantiate(PoolManager.GetPool("Pickaxe").Prefab, this.transform.GetChild(0).transform.position, Quaternion.identity);

                        didcraft = true;

                        removeStick = true;
                        removeRock = true;



                    }
                    else if (stickitems.Count == 1 && rockitems.Count == 1 && metalitems.Count == 0)
                    {
                        Instantiate(PoolManager.GetPool("Horror Axe").Prefab, this.transform.GetChild(0).transform.position, Quaternion.identity);

                        didcraft = true;
                        removeStick = true;
                        removeRock = true;

                    }
                    else if (stickitems.Count == 2 && rockitems.Count == 0 && metalitems.Count == 2)
                    {
                        Instantiate(PoolManager.GetPool("Double Axe").Prefab, this.transform.GetChild(0).transform.position, Quaternion.identity);
                        didcraft = true;
                        removeStick = true;
                        removeMetal = true;
                    }
                    else if (stickitems.Count == 1 && rockitems.Count == 0 && metalitems.Count == 2)
                    {
                        Instantiate(PoolManager.GetPool("Machete Knife").Prefab, this.transform.GetChild(0).transform.position, Quaternion.identity);

                        didcraft = true;
                        removeStick = true;
                        removeMetal = true;
                    }
                    else if (stickitems.Count == 0 && rockitems.Count == 0 && metalitems.Count == 3)
                    {
                        Instantiate(PoolManager.GetPool("Crown").Prefab, this.transform.GetChild(0).transform.position, Quaternion.identity);
                        didcraft = true;

                        removeMetal = true;
                    }
                    else if (stickitems.Count == 0 && rockitems.Count == 0 && metalitems.Count == 0 && eder22slide && eder22grip && eder22barrel && eder22items.Count == 3)
                    {
                        Instantiate(PoolManager.GetPool("Sidearm Eder22").Prefab, this.transform.GetChild(0).transform.position, Quaternion.identity);
                        didcraft = true;
                        removeEder22 = true;
                    }
                    else if (stickitems.Count == 0 && rockitems.Count == 0 && metalitems.Count == 2)
                    {
                        Instantiate(GameObject.Find("AmmoBoxLight"), sphereChecker.position, Quaternion.identity);
                        didcraft = true;
                        removeMetal = true;

                    }
                    else if (stickitems.Count == 0 && rockitems.Count == 0 && metalitems.Count == 5)
                    {
                        Instantiate(GameObject.Find("Eder22Slide"), sphereChecker.position, Quaternion.identity);
                        didcraft = true;
                        removeMetal = true;
                    }
                    else if (stickitems.Count == 0 && rockitems.Count == 0 && metalitems.Count == 4)
                    {
                        Instantiate(GameObject.Find("Eder22Barrel"), sphereChecker.position, Quaternion.identity);
                        didcraft = true;
                        removeMetal = true;
                    }
                    else if (stickitems.Count == 0 && rockitems.Count == 0 && metalitems.Count == 6)
                    {
                        Instantiate(GameObject.Find("Eder22Grip"), sphereChecker.position, Quaternion.identity);
                        didcraft = true;
                        removeMetal = true;
                    }
                    else if (stickitems.Count == 1 && rockitems.Count == 0 && metalitems.Count == 4)
                    {
                        Instantiate(PoolManager.GetPool("Katana").Prefab, sphereChecker.position, Quaternion.identity);
                        didcraft = true;
                        removeMetal = true;
                        removeStick = true;
                    }
                    else if (stickitems.Count == 0 && rockitems.Count == 0 && metalitems.Count == 1)
                    {
                        Instantiate(PoolManager.GetPool("Flashlight").Prefab, sphereChecker.position, Quaternion.identity);
                        didcraft = true;
                        removeMetal = true;
                    }

                }


                // Only the flagged groups are destroyed; other objects in the sphere remain.
                if (didcraft)
                {
                    if (removeStick)
                    {
                        destroyWorkbenchItems(stickitems);
                    }
                    if (removeRock)
                    {
                        destroyWorkbenchItems(rockitems);
                    }
                    if (removeMetal)
                    {
                        destroyWorkbenchItems(metalitems);
                    }

                    // Parts are removed only when the sidearm was crafted from them.
                    if (removeEder22)
                    {
                        destroyWorkbenchItems(eder22items);
                    }





                }

            }
        }

        /// <summary>
        /// This plays once per destroyed group, so a recipe that uses two groups calls Play twice
        /// in the same frame and the clip restarts.
        /// </summary>
        void destroyWorkbenchItems(List<GameObject> items)
        {
            foreach (GameObject i in items)
            {
                Destroy(i);
            }
            audioSrc.Play();
        }


        /// <summary>
        /// Destroys every collider object in the array whose name contains one of the
        /// case-sensitive material or part words, then plays the sound once.
        /// </summary>
        void destroyList(Collider[] items)
        {
            foreach (Collider item in items)
            {
                if (item.gameObject.name.Contains("Stick") || item.gameObject.name.Contains("Rock") || item.gameObject.name.Contains("MetalIngot") || item.gameObject.name.Contains("Eder"))
                {
                    Destroy(item.gameObject);
                }
            }
            audioSrc.Play();
        }



    }
}
