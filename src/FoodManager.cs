/*
 * Runs a hunger meter on a UI Slider. On Start the slider's range is set to -1 through maxFood and
 * filled, and after one second the slider's parent is moved onto the left hand. Each frame the
 * value drains, a hunger sound repeats while the meter is low, and the value is capped at maxFood,
 * which food items push it towards. When the meter empties, the player takes fatal damage.
 */
using System;
using UnityEngine;
using MelonLoader;
using StressLevelZero.Interaction;
using StressLevelZero.Props.Weapons;
using BoneworksModdingToolkit;
using StressLevelZero.Pool;
using StressLevelZero.Data;

using UnityEngine.UI;



namespace SurvivalMod
{
    [RegisterTypeInIl2Cpp]
    class FoodManager : MonoBehaviour
    {

        public FoodManager(IntPtr intPtr) : base(intPtr) { }

        public Slider foodBar;

        public float maxFood = 100f;
        public float food = 100f;
        public float foodDepletionSpeed = 0.3f;
        AudioSource audioSrc;


        void Start()
        {
            foodBar = GetComponent<Slider>();
            audioSrc = GetComponent<AudioSource>();
            SetupStuff();
        }

        void Update()
        {
            if (foodBar != null)
            {
                // At 0.3 per second, a full 100 drains in about 333 seconds.
                foodBar.value -= Time.deltaTime * foodDepletionSpeed;
                if (foodBar.value <= 0)
                {

                    // Resetting to half (50 with maxFood 100) keeps the zero check from firing
                    // again on the following frames.
                    foodBar.value = maxFood / 2;

                    FindObjectOfType<Player_Health>().TAKEDAMAGE(int.MaxValue);


                }
                // The sound starts at a quarter of maxFood (25) and repeats every 5 seconds until
                // the value rises above that.
                if (!IsInvoking("playHungrySound") && foodBar.value <= maxFood / 4)
                {
                    InvokeRepeating("playHungrySound", 0f, 5f);
                }
                if (foodBar.value > maxFood / 4 && IsInvoking("playHungrySound"))
                {
                    CancelInvoke("playHungrySound");
                }
                if (foodBar.value >= maxFood)
                {
                    foodBar.value = maxFood;
                }
            }

        }

        public void SetupStuff()
        {

            foodBar.maxValue = maxFood;
            foodBar.minValue = -1;
            foodBar.value = maxFood;

            // Delayed one second, so the "Hand (left)" object it looks up has time to exist.
            Invoke("gotoHand", 1f);
        }

        void gotoHand()
        {
            // Moves the slider's parent, not the slider itself, and places it 0.1 above the hand
            // with the hand's rotation.
            transform.parent.parent = GameObject.Find("Hand (left)").transform;

            transform.parent.position = new Vector3(transform.parent.parent.position.x, transform.parent.parent.position.y + 0.1f, transform.parent.parent.position.z);
            transform.parent.rotation = transform.parent.parent.rotation;
        }

        void playHungrySound()
        {
            audioSrc.Play();
        }


    }
}
