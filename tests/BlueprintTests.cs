/*
 * Drives the mod's blueprint system through Host: resources fed into a blueprint's trigger build
 * its structure, and the held Blueprint Gun cycles, turns, places and removes blueprints from
 * controller input. Built structures are saved and then restored on the next map load. Each test
 * begins with Host.Load, which deletes the save file and clears structureParser.structures, so no
 * record carries over from one test to the next. Engine.Step and Engine.Run advance the scene
 * between inputs, and several checks depend on where those steps fall.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using StressLevelZero.Interaction;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SurvivalMod.Tests
{
    public class BlueprintTests
    {
        /// <summary>
        /// Copies the named scene object to the blueprint's own position and passes the copy's
        /// Collider to the blueprint's OnTriggerEnter, once per count, as if each piece had been
        /// dropped in.
        /// </summary>
        static void Feed(GameObject blueprint, string resource, int count)
        {
            for (int i = 0; i < count; i++) Host.Touch(blueprint, Host.Copy(resource, blueprint.transform.position));
        }

        /// <summary>
        /// The flag is true for exactly one Engine.Step and cleared afterwards, so the mod sees a
        /// one-frame press; taking it by ref lets callers pass any controller field.
        /// </summary>
        static void Hold(ref bool button)
        {
            button = true;
            Engine.Step();
            button = false;
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.Equal(expected.x, actual.x, 3);
            Assert.Equal(expected.y, actual.y, 3);
            Assert.Equal(expected.z, actual.z, 3);
        }

        [Fact]
        public void BlueprintBuildsItsStructureFromFiveOfItsResource()
        {
            Host.Load();
            GameObject other = Host.Copy("cabinBlueprint", Vector3.zero);
            // With buildMode off, the gun removes a blueprint it touches; the copy tests false
            // after the next step because a destroyed UnityEngine.Object converts to false.
            Host.Find("Blueprint Gun").GetComponent<BlueprintGun>().buildMode = false;
            Host.Touch(other, Host.Find("Blueprint Gun"));
            Engine.Step();
            Assert.False(other);

            GameObject cabin = Host.Find("cabinBlueprint");
            cabin.transform.rotation = Quaternion.Euler(0, 45, 0);
            // Each of the first four logs plays the blueprint's sound once and builds nothing; the
            // fifth reaches the count of five.
            Feed(cabin, "TreeLogs", 4);
            Assert.Equal(4, cabin.GetComponent<AudioSource>().playCount);
            Assert.Empty(Host.Named("cabinStructure(Clone)"));
            Feed(cabin, "TreeLogs", 1);
            GameObject built = Host.Named("cabinStructure(Clone)").Single();
            // The structure takes the blueprint's position and its 45 degree turn about y, and the
            // same values go into one saved record.
            Assert.Equal(cabin.transform.position, built.transform.position);
            Near(new Vector3(0, 45, 0), built.transform.eulerAngles);
            saveStructure saved = structureParser.load().Single();
            Assert.Equal("cabinStructure", saved.Name);
            Assert.Equal(cabin.transform.position.z, saved.positionZ);
            Assert.Equal(45f, saved.rotationY, 3);
            // The blueprint is gone only after a further step, and every log fed to it has been
            // consumed.
            Engine.Step();
            Assert.False(cabin);
            Assert.Empty(Host.Named("TreeLogs(Clone)"));

            GameObject grill = Host.Find("stickGrillBlueprint");
            // Sticks are the grill's resource: the log fed to it is left as the one TreeLogs copy,
            // while the five sticks build the grill.
            Feed(grill, "TreeLogs", 1);
            Feed(grill, "BushSticks", 5);
            Assert.Single(Host.Named("TreeLogs(Clone)"));
            Assert.Single(Host.Named("stickGrillStructure(Clone)"));

        }

        [Fact]
        public void HeldGunPreviewsSelectsTurnsTogglesAndPlacesBlueprints()
        {
            Host.Load();
            GameObject gun = Host.Find("Blueprint Gun"), target = Host.Find("blueprintTarget");
            Hand hand = Host.Find("Hand (left)").GetComponent<Hand>();
            Controller input = hand.controller;
            hand.AttachObject(gun);
            Text text = gun.GetComponentInChildren<Text>();
            Assert.Equal("cabinBlueprint", text.text);
            Assert.Same(Host.Find("cabinBlueprint").GetComponent<MeshFilter>().mesh, target.GetComponent<MeshFilter>().mesh);
            Assert.Equal(Host.Find("cabinBlueprint").transform.localScale, target.transform.localScale);
            Engine.Step();
            Near(new Vector3(100, 200, 30), target.transform.position);

            // Thumbstick down moves to the next blueprint and touchpad down moves back.
            Hold(ref input.thumbStickDown);
            Assert.Equal("stickGrillBlueprint", text.text);
            Assert.Same(Host.Find("stickGrillBlueprint").GetComponent<MeshFilter>().mesh, target.GetComponent<MeshFilter>().mesh);
            Hold(ref input.touchpadDown);
            Assert.Equal("cabinBlueprint", text.text);

            // Each frame of the A button turns the preview 1 degree about z.
            Hold(ref input.aButton);
            Assert.Equal(1f, target.transform.eulerAngles.z, 3);
            // B switches to DESTROY mode, which shows no preview mesh.
            Hold(ref input.bButtonDown);
            Assert.Equal("DESTROY", text.text);
            Assert.Null(target.GetComponent<MeshFilter>().mesh);
            // Holding the touchpad up at 0.9 for two steps brings the selection back to
            // cabinBlueprint.
            input.touchpadAxis = new Vector2(0, 0.9f);
            Engine.Step();
            Engine.Step();
            input.touchpadAxis = new Vector2(0, 0);
            Assert.Equal("cabinBlueprint", text.text);

            // Placing depends on the time since the last placement: after 0.5 s a press places a
            // copy at the preview's position and turn, a press 0.4 s later is ignored, and one 0.1
            // s after that (0.5 s in all) places a second copy.
            Engine.Run(0.5f);
            Hold(ref input.primaryInteractionButtonDown);
            GameObject placed = Host.Named("cabinBlueprint(Clone)").Single();
            Near(new Vector3(100, 200, 30), placed.transform.position);
            Assert.Equal(1f, placed.transform.eulerAngles.z, 3);
            Engine.Run(0.4f);
            Hold(ref input.primaryInteractionButtonDown);
            Assert.Single(Host.Named("cabinBlueprint(Clone)"));
            Engine.Run(0.1f);
            Hold(ref input.primaryInteractionButtonDown);
            Assert.Equal(2, Host.Named("cabinBlueprint(Clone)").Length);
            // In DESTROY mode the trigger removes one placed copy, which is gone after the step,
            // and B then leaves the mode.
            Hold(ref input.bButtonDown);
            Hold(ref input.primaryInteractionButtonDown);
            Engine.Step();
            placed = Host.Named("cabinBlueprint(Clone)").Single();
            Hold(ref input.bButtonDown);

            // A placed copy builds like the scene blueprint; detaching the gun clears the preview
            // mesh after one step.
            Feed(placed, "TreeLogs", 5);
            Assert.Single(Host.Named("cabinStructure(Clone)"));
            hand.DetachObject(gun);
            Engine.Step();
            Assert.Null(target.GetComponent<MeshFilter>().mesh);
        }

        [Fact]
        public void SavedStructuresAreRestoredOnTheNextLoad()
        {
            Host.Load();
            Engine.Run(10f);
            GameObject cabin = Host.Find("cabinBlueprint");
            cabin.transform.rotation = Quaternion.Euler(0, 45, 0);
            Feed(cabin, "TreeLogs", 5);
            // A record whose name matches no structure in the scene; the reload must produce no
            // clone for it.
            structureParser.addObject(new saveStructure(cabin.transform, "ghostStructure"));

            // Reloading keeps every blueprint alive, leaves huntParent empty and rebuilds the
            // saved cabin at its position, with its Euler angles read back as (270, 45, 0).
            CustomMaps.CustomMaps.LoadMap("TheFordest");
            Assert.All(BlueprintGun.allBlueprints, b => Assert.True(b));
            Assert.Empty(DayNightCycle.huntParent);
            GameObject restored = Host.Named("cabinStructure(Clone)").Single();
            Assert.Equal(cabin.transform.position, restored.transform.position);
            Near(new Vector3(270, 45, 0), restored.transform.eulerAngles);
            Assert.Empty(Host.Named("ghostStructure(Clone)"));
        }

        [Fact]
        public void MissingOrForeignSaveFileRestoresNothing()
        {
            // Console output is captured only around the load and put back in finally, so a
            // failing load cannot leave the console redirected.
            var log = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(log);
            try { Host.Load(); }
            finally { Console.SetOut(console); }
            Assert.Contains("Sandbox Save File Not Found", log.ToString());

            // A save file that holds a list of strings instead of structure records makes the map
            // load throw SerializationException, and no structure is restored.
            using (var file = File.Create(Host.SaveFile)) new BinaryFormatter().Serialize(file, new List<string> { "cabinStructure" });
            Assert.Throws<SerializationException>(() => CustomMaps.CustomMaps.LoadMap("TheFordest"));
            Assert.Empty(Host.Named("cabinStructure(Clone)"));
        }
    }
}
