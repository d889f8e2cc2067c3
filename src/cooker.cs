/*
 * Cooks rats at a station when its child button is pressed. The code takes the colliders within 1
 * unit of the first child and groups them by root object. Each root whose name contains "rat" is
 * replaced by a copy of the scene's "nullSteak", is taken out of DayNightCycle.huntParent if it is
 * a tracked rat, and is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using StressLevelZero.Interaction;
using MelonLoader;

namespace SurvivalMod
{
    [RegisterTypeInIl2Cpp]
    class cooker : MonoBehaviour
    {
        public cooker(IntPtr intPtr) : base(intPtr) { }

        public Transform sphereChecker;

        void Start()
        {

        }

        void Awake()
        {
            // Set in Awake, before the button listener that uses it is added.
            sphereChecker = transform.GetChild(0);

            GetComponentInChildren<ButtonToggle>().onPress.AddListener(new Action(buttonPressed));
        }

        void Update()
        {

        }

        void buttonPressed()
        {
            MelonLogger.Log("Cooker Button Clicked");
            Collider[] items = Physics.OverlapSphere(sphereChecker.position, 1f);
            List<GameObject> cooked = new List<GameObject>();
            foreach (Collider i in items)
            {
                if (i != null)
                {
                    // Matched by the root object's name; a rat with several colliders is cooked
                    // once.
                    if (i.transform.root.gameObject.name.ToLower().Contains("rat") && !cooked.Contains(i.transform.root.gameObject))
                    {
                        cooked.Add(i.transform.root.gameObject);
                        Instantiate(GameObject.Find("nullSteak"), sphereChecker.position, Quaternion.identity);
                        GameObject parent = i.transform.root.gameObject;

                        if (parent.GetComponent<nullRatIndexManager>())
                        {
                            MelonLogger.Log("Removed a nullrat from the list");
                            // Renumbering before RemoveAt makes the stored index match the current
                            // list; renumbering after shifts the later rats down, so [A,B,C] minus
                            // B leaves C at index 1.
                            DayNightCycle.UpdateIndexes();
                            DayNightCycle.huntParent.RemoveAt(parent.GetComponent<nullRatIndexManager>().index);
                            DayNightCycle.UpdateIndexes();
                        }
                        Destroy(i.transform.root.gameObject);

                    }
                }
            }
        }


    }
}
