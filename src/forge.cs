/*
 * Smelts ore into ingots at a forge when its child button is pressed. Every collider within 1 unit
 * of the first child whose name contains "Metal Ore" (case-sensitive) is destroyed and replaced by
 * a copy of the scene's "MetalIngot" at the sphere centre. The count is per collider, so an ore
 * object with two colliders yields two ingots.
 */
using System;
using UnityEngine;
using StressLevelZero.Interaction;
using MelonLoader;

namespace SurvivalMod
{
    [RegisterTypeInIl2Cpp]
    class forge : MonoBehaviour
    {
        public forge(IntPtr intPtr) : base(intPtr) { }

        Transform sphereChecker;
        GameObject objToSpawn;
        UnityEngine.Events.UnityEvent e;
        void Start()
        {
            sphereChecker = transform.GetChild(0);
            objToSpawn = GameObject.Find("MetalIngot");
        }

        void Awake()
        {
            GetComponentInChildren<ButtonToggle>().onPress.AddListener(new Action(checkForMetal));
        }

        void Update()
        {

        }

        void checkForMetal()
        {
            if (Physics.OverlapSphere(sphereChecker.position, 1f) != null)
            {

                Collider[] items = Physics.OverlapSphere(sphereChecker.position, 1f);
                if (items.Length != 0)
                {
                    foreach (Collider i in items)
                    {
                        if (i.gameObject.name.Contains("Metal Ore"))
                        {
                            // A fresh lookup is made for each ingot instead of using objToSpawn.
                            Instantiate(GameObject.Find("MetalIngot"), sphereChecker.position, Quaternion.identity);
                            Destroy(i.gameObject);

                        }
                    }

                }
            }
        }


    }
}
