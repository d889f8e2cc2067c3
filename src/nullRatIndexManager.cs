/*
 * Stores a rat's current position in DayNightCycle.huntParent so that cooker can remove it with
 * RemoveAt.
 */
using System;
using UnityEngine;
using MelonLoader;

namespace SurvivalMod
{
    [RegisterTypeInIl2Cpp]
    class nullRatIndexManager : MonoBehaviour
    {

        public nullRatIndexManager(IntPtr intPtr) : base(intPtr) { }
        public int index;
    }
}
