/*
 * Turns a placed blueprint into a finished structure as resources are fed into it. On Start the
 * resource it accepts is picked from its own name: "stick", then "rock" for names with rock or
 * forge, and otherwise the default "log". Each trigger entry by an object whose lowercase name
 * contains that resource destroys the object and counts it. At resourceNeeded (5), the code clones
 * the matching structure template at the blueprint's pose, records it with structureParser and
 * removes the blueprint. A BlueprintGun in destroy mode that touches it also removes it.
 */
using System;
using UnityEngine;
using MelonLoader;

namespace SurvivalMod
{
    [RegisterTypeInIl2Cpp]
    class blueprintHandler : MonoBehaviour
    {
        public blueprintHandler(IntPtr intPtr) : base(intPtr) { }

        public string resource = "log";
        public int resourcePut;
        public string outputStructure = "cabinStructure";
        public int resourceNeeded = 5;

        AudioSource audioSrc;

        void Start()
        {
            audioSrc = GetComponent<AudioSource>();
            if (gameObject.name.ToLower().Contains("stick"))
            {
                resource = "stick";
            }
            else if(gameObject.name.ToLower().Contains("rock") || gameObject.name.ToLower().Contains("forge"))
            {
                resource = "rock";
            }
        }

        void Update()
        {

        }

        private void OnTriggerEnter(Collider other)
        {
            // This is a substring match, so any name containing the resource word counts, for
            // example "logPile".
            if(other.gameObject.name.ToLower().Contains(resource))
            {
                //Destroy resource
                Destroy(other.gameObject);
                //add to resources put
                resourcePut++;
                if (audioSrc != null && audioSrc.clip != null)
                    audioSrc.Play();

                if (resourcePut >= resourceNeeded)
                {
                    // The prefix before "Blueprint" names the template, so "cabinBlueprint(Clone)"
                    // gives "cabinStructure"; a name without "Blueprint" makes IndexOf return -1
                    // and Substring throw.
                    outputStructure = gameObject.name.Substring(0, gameObject.name.IndexOf("Blueprint")) + "Structure";
                    // The template must be an active scene object, because GameObject.Find only
                    // returns active objects.
                    GameObject prefab = GameObject.Find(outputStructure);
                    // The clone is placed beside the template under that template's parent.
                    GameObject structure = Instantiate(prefab, transform.position, transform.rotation, prefab.transform.parent);
                    structure.transform.rotation = transform.rotation;
                    structureParser.addObject(new saveStructure(transform,outputStructure));

                    //Destroy blueprint
                    Destroy(gameObject);

                }
            }
            if(other.gameObject.GetComponent<BlueprintGun>())
            {
                if(other.gameObject.GetComponent<BlueprintGun>().buildMode == false)
                {
                    Destroy(gameObject);
                }
                
            }

        }

        

    }
}
