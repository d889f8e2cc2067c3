// Stand-in for the game's and the modding toolkit's types that the mod uses (StressLevelZero's
// interaction, pool and AI types, Player_Health, the toolkit's Player and PlayerHooks). They hold
// plain state; the host presses buttons, sets controller input and makes hands grab objects.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// The mod names these namespaces but uses none of their types; a namespace exists only with a type.
namespace StressLevelZero.Props.Weapons { class Placeholder { } }
namespace StressLevelZero.Data { class Placeholder { } }

namespace StressLevelZero.Interaction
{
    // A press is onPress.Invoke().
    public class ButtonToggle : Component
    {
        public UnityEvent onPress = new UnityEvent();

        // Listeners added at run time are not copied, as in Unity.
        internal override Component Clone()
        {
            var copy = (ButtonToggle)base.Clone();
            copy.onPress = new UnityEvent();
            return copy;
        }
    }

    // Button and touchpad reads; the host sets what is pressed.
    public class Controller
    {
        public bool thumbStickDown, touchpadDown, aButton, bButtonDown, primaryInteractionButtonDown;
        public Vector2 touchpadAxis;

        public bool GetThumbStickDown() { return thumbStickDown; }
        public bool GetTouchpadDown() { return touchpadDown; }
        public bool GetAButton() { return aButton; }
        public bool GetBButtonDown() { return bButtonDown; }
        public bool GetPrimaryInteractionButtonDown() { return primaryInteractionButtonDown; }
        public Vector2 GetTouchpadAxis() { return touchpadAxis; }
    }

    public class Hand : Component
    {
        public Controller controller = new Controller();

        // Host side: attaches this hand to the object's grip and raises the grab hook.
        public void AttachObject(GameObject obj)
        {
            obj.GetComponent<InteractableHost>().GetGrip().attachedHand = this;
            BoneworksModdingToolkit.BoneHook.PlayerHooks.OnPlayerGrabObject?.Invoke(obj);
        }

        public void DetachObject(GameObject obj) { obj.GetComponent<InteractableHost>().GetGrip().attachedHand = null; }
    }

    public class Grip : Component
    {
        internal Hand attachedHand;

        public bool HasAttachedHands() { return attachedHand != null; }
        public Hand GetHand() { return attachedHand; }
    }

    public class InteractableHost : Component
    {
        public Grip GetGrip() { return GetComponentInChildren<Grip>(); }
    }
}

namespace StressLevelZero.Pool
{
    public class Pool
    {
        public GameObject Prefab;
    }

    // Pools are filled by the map; their prefabs are not scene objects.
    public static class PoolManager
    {
        internal static readonly Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

        public static Pool GetPool(string name) { return pools[name]; }
    }
}

namespace StressLevelZero.AI
{
    public class TriggerRefProxy : Component { }

    public class BehaviourBaseNav
    {
        public TriggerRefProxy agroTarget;
        public bool enableThrowAttack = true;

        public void SetAgro(TriggerRefProxy target) { agroTarget = target; }
    }

    public class PuppetMaster
    {
        public bool isDead;
    }

    public class AIBrain : Component
    {
        public BehaviourBaseNav behaviour = new BehaviourBaseNav();
        public PuppetMaster puppetMaster = new PuppetMaster();

        // Each copy gets its own behaviour and body.
        internal override Component Clone()
        {
            var copy = (AIBrain)base.Clone();
            copy.behaviour = new BehaviourBaseNav { agroTarget = behaviour.agroTarget, enableThrowAttack = behaviour.enableThrowAttack };
            copy.puppetMaster = new PuppetMaster { isDead = puppetMaster.isDead };
            return copy;
        }
    }
}

public class Player_Health : Component
{
    public enum HealthMode { Mortal, Invincible }

    public HealthMode healthMode;
    public float health = 100f;

    public void TAKEDAMAGE(float damage)
    {
        if (healthMode != HealthMode.Invincible) health -= damage;
    }
}

namespace BoneworksModdingToolkit
{
    public static class Player
    {
        public static GameObject FindRigManager() { return GameObject.Find("RigManager"); }
        public static GameObject FindPlayer() { return GameObject.Find("Player"); }
    }
}

namespace BoneworksModdingToolkit.BoneHook
{
    public static class PlayerHooks
    {
        public static Action<GameObject> OnPlayerGrabObject;
    }
}
