/*
 * Makes a tree take damage from hard collisions and fall once its health runs out. When it has
 * tipped far enough, it replaces itself with a copy of the scene's log object. Collisions lower
 * health and start the fall, and after that Update checks the tilt every frame.
 */
using System;
using UnityEngine;
using UnhollowerRuntimeLib;

namespace SurvivalMod
{
    class treeHandler : MonoBehaviour
    {
        public treeHandler(IntPtr intPtr) : base(intPtr)
        {

        }
        AudioSource audioSrc;
        ParticleSystem ps;
        Transform logs;
        bool isFalling;

        float health = 200f;

        void Start()
        {
            audioSrc = GetComponent<AudioSource>();
            audioSrc.playOnAwake = false;
            ps = GetComponent<ParticleSystem>();
        }

        void Update()
        {
            if (isFalling)
            {
                // Euler angles read 0 to 360, so each is taken as a tilt either way from upright.
                if (Mathf.Abs(Mathf.DeltaAngle(0f, transform.eulerAngles.z)) >= 58f || Mathf.Abs(Mathf.DeltaAngle(0f, transform.eulerAngles.x)) >= 58)
                {
                    Instantiate(logs.gameObject, transform.position, transform.rotation);
                    Destroy(gameObject);
                }
            }
        }
        private void OnCollisionEnter(Collision collision)
        {
            // Impacts below 10 are ignored. For example, hits of 120 and then 90 take health from
            // 200 to 80 and then to -10, so the second hit starts the fall.
            if (collision.impactForceSum.magnitude >= 10f)
            {
                // Once health is at or below zero, later hits do nothing, so the fall starts only
                // once.
                if (health > 0f)
                {
                    ps.Play();
                    audioSrc.Play();
                    health -= collision.impactForceSum.magnitude;
                    if (health <= 0f)
                    {
                        // The log template is looked up only at this point, and Update needs it
                        // set before isFalling becomes true.
                        logs = GameObject.Find("TreeLogs").transform;
                        GetComponent<Rigidbody>().isKinematic = false;
                        // The torque follows the direction of the impact but is capped at a
                        // magnitude of 3.
                        GetComponent<Rigidbody>().AddTorque(Vector3.ClampMagnitude(collision.impactForceSum, 3f));
                        isFalling = true;
                    }
                }
            }
        }

        private void hasBeenCutDown()
        {
            MelonLoader.MelonLogger.Msg("X : " + transform.rotation.x + "---------- Z : " + transform.rotation.z);
        }
    }
}
