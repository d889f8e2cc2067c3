/*
 * Checks the hunger meter, the night enemy waves, rat spawning and the safety net through the
 * scene objects the mod drives. The meter is the Slider under FoodMeter. Tests set its value
 * directly and let Engine.Step or Engine.Run apply the mod's response.
 */
using System.Linq;
using BoneworksModdingToolkit;
using StressLevelZero.AI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SurvivalMod.Tests
{
    public class SurvivalTests
    {
        static Slider Meter { get { return Host.Find("FoodMeter").GetComponentInChildren<Slider>(); } }

        [Fact]
        public void HungerDrainsMeterInHandAndSteakFillsIt()
        {
            Host.Load();
            Engine.Run(1f);
            // One second drains 1.02 × 0.3, leaving 99.694.
            Assert.Equal(100f - 1.02f * 0.3f, Meter.value, 3);
            Transform hand = Host.Find("Hand (left)").transform;
            Assert.Same(hand, Host.Find("FoodMeter").transform.parent);
            // The meter is carried by the left hand, 0.1 above it.
            Assert.Equal(hand.position + new Vector3(0, 0.1f, 0), Host.Find("FoodMeter").transform.position);

            Meter.value = 60f;
            GameObject steak = Host.Copy("nullSteak", hand.position);
            // Touching the Neck eats a steak: 60 + 25 = 85, and a second steak from 85 is capped
            // at 100 rather than reaching 110.
            Host.Touch(steak, Host.Find("Neck"));
            Assert.Equal(85f, Meter.value);
            Host.Touch(Host.Find("nullSteak"), Host.Find("Neck"));
            Assert.Equal(100f, Meter.value);
            // Both steaks are gone only after the next step.
            Engine.Step();
            Assert.False(steak);
            Assert.Null(Host.Find("nullSteak"));
        }

        [Fact]
        public void EmptyMeterHurtsTheMortalPlayerAndResetsToHalf()
        {
            Host.Load();
            var health = Player.FindRigManager().GetComponent<Player_Health>();
            Meter.value = 0.001f;
            Engine.Step();
            // A near-empty meter resets to about 50 in one step, and the invincible player keeps
            // 100 health.
            Assert.Equal(50f, Meter.value, 1);
            Assert.Equal(100f, health.health);

            health.healthMode = Player_Health.HealthMode.Mortal;
            Meter.value = 0.001f;
            Engine.Step();
            Assert.Equal(50f, Meter.value, 1);
            // Once the player is mortal, they lose int.MaxValue, as a float, in one go.
            Assert.Equal(100f - 2147483647f, health.health);
        }

        [Fact]
        public void HungrySoundRepeatsAtAQuarterAndStopsAbove()
        {
            Host.Load();
            AudioSource sound = Meter.GetComponent<AudioSource>();
            Meter.value = 25.01f;
            Engine.Step();
            // 25.01 is still above a quarter and plays nothing; 25 plays the sound once, it plays
            // again after 5 s, and it plays no more once the meter is back at 80.
            Assert.Equal(0, sound.playCount);
            Meter.value = 25f;
            Engine.Step();
            Assert.Equal(1, sound.playCount);
            Engine.Run(5f);
            Assert.Equal(2, sound.playCount);
            Meter.value = 80f;
            Engine.Run(10f);
            Assert.Equal(2, sound.playCount);
        }

        [Fact]
        public void NightBringsEnemyWavesAndRatsAreKeptUp()
        {
            Host.Load();
            GameObject sun = Host.Find("Sun");
            Transform enemies = Host.Find("enemyParent").transform;
            Engine.Run(1f);
            // The sun turns at the same 1.02 × 0.3 per second, reaching 30.306 degrees, and the
            // daylight intensity is 1.
            Assert.Equal(30f + 1.02f * 0.3f, sun.transform.eulerAngles.x, 2);
            Assert.Equal(1f, sun.GetComponent<Light>().intensity);

            // −10 degrees reads back as 350. The light goes to 0, and the first wave comes only
            // after the extra 0.1 s, not at 4.9 s.
            sun.transform.rotation = Quaternion.Euler(-10, 0, 0);
            Engine.Step();
            Engine.Run(4.9f);
            Assert.Equal(0f, sun.GetComponent<Light>().intensity);
            Assert.Equal(354.92f, sun.transform.eulerAngles.x, 2);
            Assert.Equal(0, enemies.childCount);
            Engine.Run(0.1f);
            Assert.Equal(5, enemies.childCount);
            Vector3 player = Player.FindPlayer().transform.position;
            var target = Player.FindPlayer().GetComponentInChildren<TriggerRefProxy>();
            // Each of the five enemies lands within 15 of the player on x and z, targets the
            // player's TriggerRefProxy and cannot throw.
            for (int i = 0; i < 5; i++)
            {
                Vector3 p = enemies.GetChild(i).position;
                Assert.InRange(p.x - player.x, -15f, 15f);
                Assert.InRange(p.z - player.z, -15f, 15f);
                Assert.Same(target, enemies.GetChild(i).GetComponent<AIBrain>().behaviour.agroTarget);
                Assert.False(enemies.GetChild(i).GetComponent<AIBrain>().behaviour.enableThrowAttack);
            }

            Engine.Run(4f);
            Assert.Equal(7, DayNightCycle.huntParent.Count);
            // Seven rats spawn at height 204, within 25 of the origin on x, each indexed by its
            // place in the list.
            for (int i = 0; i < 7; i++)
            {
                Vector3 p = DayNightCycle.huntParent[i].transform.position;
                Assert.InRange(p.x, -25f, 25f);
                Assert.Equal(204f, p.y);
                Assert.Equal(i, DayNightCycle.huntParent[i].GetComponent<nullRatIndexManager>().index);
            }

            // With one enemy dead and the sun at 10 degrees, 40 s remove the dead enemy and bring
            // no new wave, leaving four.
            enemies.GetChild(0).GetComponent<AIBrain>().puppetMaster.isDead = true;
            sun.transform.rotation = Quaternion.Euler(10, 0, 0);
            Engine.Run(40f);
            Assert.Equal(4, enemies.childCount);
        }

        [Fact]
        public void SafetyNetReturnsRatsOnly()
        {
            Host.Load();
            GameObject rat = Host.Rat(new Vector3(5, 150, 5));
            new GameObject("Leg").transform.parent = rat.transform;
            GameObject rock = Host.Copy("Rock", new Vector3(5, 150, 5));
            // The net receives the collider of the rat's child, yet the whole rat is moved to (0,
            // 202, 0); a rock touching the net stays where it is.
            Host.Touch(Host.Find("SafetyNet"), rat.transform.GetChild(0).gameObject.AddComponent<Collider>().gameObject);
            Host.Touch(Host.Find("SafetyNet"), rock);
            Assert.Equal(new Vector3(0, 202, 0), rat.transform.position);
            Assert.Equal(new Vector3(5, 150, 5), rock.transform.position);
        }
    }
}
