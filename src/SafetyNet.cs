/*
 * Teleports the whole root of any object entering this trigger whose root name contains "rat", in
 * any letter case, to a fixed world position.
 */
using System;
using System.Linq;
using UnityEngine;

namespace SurvivalMod
{
    class SafetyNet : MonoBehaviour
    {
        public SafetyNet(IntPtr intPtr) : base(intPtr)
        {

        }
        void OnTriggerEnter(Collider other)
        {
            string name = other.transform.root.name.ToLower();
            if (name.Contains("rat"))
            {
                other.transform.root.position = new Vector3(0, 202, 0);
            }
        }
    }
}
