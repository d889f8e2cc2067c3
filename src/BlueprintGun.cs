/*
 * Drives a hand-held tool that previews, places and removes blueprint objects. StartThisShit has
 * to run first, because it finds the preview target, the label and the ray emitter that the rest
 * of the class uses without null checks. Each physics step, while the grip has a hand attached,
 * the code aims a 20-unit ray from the emitter and reads controller input. That input moves and
 * turns the preview, steps through the shared blueprint list, switches between build and destroy
 * mode, and then spawns the selected blueprint or deletes a struck blueprint. When no hand holds
 * the grip, the preview mesh is cleared.
 */
using MelonLoader;
using System.Collections.Generic;
using System.Linq;
using StressLevelZero.Interaction;
using StressLevelZero.Props.Weapons;
using BoneworksModdingToolkit;
using System;
using UnityEngine;
using UnityEngine.UI;
using StressLevelZero.Pool;
using CustomMaps;

namespace SurvivalMod
{
    class BlueprintGun : MonoBehaviour
    {
        /// <summary>
        /// Static, so every gun shares one selection list; refreshUI and firing index it with
        /// index, so it needs at least one entry before they run.
        /// </summary>
        public static List<GameObject> allBlueprints = new List<GameObject>();

        public Transform target;
        /// <summary>
        /// Seconds since the last placement, accumulated in Update; a placement needs it to reach
        /// fireRate (0.5 s).
        /// </summary>
        float fireTick;
        float fireRate = 0.5f;
        Text uiText;
        Transform emitter;
        /// <summary>
        /// Position in allBlueprints of the selected blueprint, kept in range by moveUp and
        /// moveDown wrapping.
        /// </summary>
        int index;

        public Grip grip;

        public Hand hand;

        public bool buildMode = true;

        /// <summary>
        /// Touchpad pushed-up state from the previous physics step, used to detect the start of a
        /// push.
        /// </summary>
        bool touchpadUp;

        /// <summary>
        /// Il2Cpp interop constructor that hands the native object pointer to the base class.
        /// </summary>
        public BlueprintGun(IntPtr intPtr) : base(intPtr) { }

        void Start()
        {

        }

        void Update()
        {
            fireTick += Time.deltaTime;
        }

        void debugRotation()
        {
            if (grip != null)
            {
                grip.HasAttachedHands();
            }
        }

        void FixedUpdate()
        {
            // Only grip attachment is checked here; hand must already be assigned for input to be
            // read.
            if (grip != null && grip.HasAttachedHands())
            {
                if (hand != null)
                {
                    RaycastHit shotHit;
                    if (buildMode)
                    {
                        if (target != null)
                        {
                            RaycastHit hit;
                            // The hit result is ignored; when nothing lies within 20 units
                            // hit.transform stays null and the preview keeps its last position.
                            Physics.Raycast(emitter.position, emitter.transform.forward, out hit, 20f);
                            if (hit.transform != null)
                            {
                                target.transform.position = hit.point;
                            }
                        }
                    }

                    // A stick click or touchpad click advances the selection and reloads the
                    // preview mesh, scale and label to match.
                    if (hand.controller.GetThumbStickDown() || hand.controller.GetTouchpadDown())
                    {
                        moveUp();
                        refreshUI();
                    }
                    // While A is held or the touchpad is pulled down (y <= -0.8), the preview
                    // turns 1 degree about its local z axis every physics step.
                    if (hand.controller.GetAButton() || hand.controller.GetTouchpadAxis().y <= -0.8f)
                    {
                        target.transform.Rotate(Vector3.forward);
                        if (target.transform.rotation.y * 100f >= 360)
                        {
                            target.transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.x, (transform.rotation.y * 100f) - 360f, transform.rotation.z));
                        }
                    }
                    // B or touchpad pushed up toggles between build and destroy mode, once per
                    // press.
                    if (hand.controller.GetBButtonDown() || (hand.controller.GetTouchpadAxis().y >= 0.8f && !touchpadUp))
                    {
                        buildMode = !buildMode;
                        refreshUI();
                    }
                    // Stored after the toggle check so that the next step compares against this
                    // step's state.
                    touchpadUp = hand.controller.GetTouchpadAxis().y >= 0.8f;
                    // Placement requires a trigger press on this step, a ray hit within 20 units,
                    // an elapsed cooldown and build mode.
                    if (hand.controller.GetPrimaryInteractionButtonDown() && Physics.Raycast(emitter.position, emitter.transform.forward, 20f) && fireTick >= fireRate && buildMode)
                    {
                        // A second cast fetches the hit point, because the check above only
                        // returns a bool.
                        Physics.Raycast(emitter.position, emitter.transform.forward, out shotHit, 20f);
                        // The clone takes the preview's rotation, so it lands turned the way the
                        // player lined it up.
                        Instantiate(allBlueprints[index], shotHit.point, target.rotation);
                        fireTick = 0f;
                    }
                    if (!buildMode)
                    {
                        if (hand.controller.GetPrimaryInteractionButtonDown())
                        {
                            Physics.Raycast(emitter.position, emitter.transform.forward, out shotHit, 20f);
                            // Only an object with a blueprintHandler on the struck collider's own
                            // GameObject is removed; other hits are ignored.
                            if (shotHit.transform != null && shotHit.transform.GetComponent<blueprintHandler>())
                            {
                                Destroy(shotHit.transform.gameObject);
                            }
                            // Destroy mode resets the cooldown but does not wait for it.
                            fireTick = 0f;
                        }
                    }
                }
            }
            else
            {
                if (target != null)
                {
                    // Clearing the mesh hides the preview while the gun is not held.
                    if (target.GetComponent<MeshFilter>().sharedMesh != null)
                    {
                        target.GetComponent<MeshFilter>().mesh = null;
                    }

                }

            }
        }

        /// <summary>
        /// Looks up the scene object "blueprintTarget", the child Text and the first child as the
        /// emitter, then shows the current selection.
        /// </summary>
        public void StartThisShit()
        {
            target = GameObject.Find("blueprintTarget").transform;
            uiText = GetComponentInChildren<Text>();
            emitter = transform.GetChild(0);
            refreshUI();
        }

        public void refreshUI()
        {
            // The label is looked up again on every call.
            uiText = GetComponentInChildren<Text>();
            if (buildMode)
            {
                uiText.text = allBlueprints[index].name;
                // Copies the selected prefab's mesh and scale onto the preview so that it matches
                // what will be placed.
                target.GetComponent<MeshFilter>().mesh = allBlueprints[index].GetComponent<MeshFilter>().mesh;
                target.transform.localScale = (allBlueprints[index].transform.localScale);

            }
            else
            {
                uiText.text = "DESTROY";
                // Destroy mode shows no preview mesh.
                target.GetComponent<MeshFilter>().mesh = null;
            }
            
        }

        /// <summary>
        /// Wraps forward, so with 3 blueprints index 2 becomes 3 and then resets to 0.
        /// </summary>
        public void moveUp()
        {
            index++;
            if (index >= allBlueprints.Count)
            {
                index = 0;
            }
        }


        /// <summary>
        /// Wraps backward, so index 0 becomes the last entry, Count - 1.
        /// </summary>
        public void moveDown()
        {
            index--;
            if (index < 0)
            {
                index = allBlueprints.Count - 1;
            }
        }


    }
}
