/*
 * Makes an edible object. When its trigger touches an object whose name contains "Neck", it adds
 * foodValue (25) to the Slider under "FoodMeter" and destroys itself; FoodManager caps the total
 * at its maximum.
 */
using System;
using UnityEngine;
using StressLevelZero.Pool;
using StressLevelZero.Interaction;
using UnityEngine.UI;
using MelonLoader;

namespace SurvivalMod
{
    [RegisterTypeInIl2Cpp]
    class foodItem : MonoBehaviour
    {

        public foodItem(IntPtr intPtr) : base(intPtr) { }

        public float foodValue = 25f;

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.name.Contains("Neck"))
            {
                GameObject.Find("FoodMeter").GetComponentInChildren<Slider>().value += foodValue;
                Destroy(gameObject);
            }
        }


    }
}
