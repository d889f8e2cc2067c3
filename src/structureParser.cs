/*
 * Keeps a list of placed structures, each holding a position, Euler rotation and object name, and
 * writes it to a binary file in the mod loader's user data folder. addObject appends to the list
 * in memory and rewrites the whole file. load reads the file back through a binder that accepts
 * only the record type, an array of it or a List of it, and replaces the list in memory.
 */
using System;
using System.Collections.Generic;
using MelonLoader;
using UnhollowerRuntimeLib;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace SurvivalMod
{
    [Serializable]
    class saveStructure
    {
        public float positionX;
        public float positionY;
        public float positionZ;
        public float rotationX;
        public float rotationY;
        public float rotationZ;
        public string Name;
        /// <summary>
        /// Rotation is kept as Euler angles in degrees, each from 0 to 360.
        /// </summary>
        public saveStructure(Transform transform, string name)
        {
            this.positionX = transform.position.x;
            this.positionY = transform.position.y;
            this.positionZ = transform.position.z;
            this.rotationX = transform.rotation.eulerAngles.x;
            this.rotationY = transform.rotation.eulerAngles.y;
            this.rotationZ = transform.rotation.eulerAngles.z;
            this.Name = name;
        }

    }
    sealed class saveStructureBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            string structureName = typeof(saveStructure).FullName;
            // Types are matched by full type name alone, and the assembly name is ignored.
            if (typeName == structureName)
                return typeof(saveStructure);
            if (typeName == structureName + "[]")
                return typeof(saveStructure[]);
            if (typeName.StartsWith("System.Collections.Generic.List`1[[" + structureName + ","))
                return typeof(List<saveStructure>);
            // Any other type named in the file makes Deserialize throw, and load passes the
            // exception on to its caller.
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
    class structureParser
    {
        public static List<saveStructure> structures = new List<saveStructure>();

        public static void addObject(saveStructure s)
        {
            structures.Add(s);
            // The whole list is written on each add, so load must run before the first add, or
            // entries already in the file are lost.
            save(structures);
        }

        public static void save(List<saveStructure> strs)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // FileMode.Create truncates an existing file before writing.
            FileStream stream = new FileStream(MelonLoaderBase.UserDataPath + "/SurvivalModSaveData.poop", FileMode.Create);

            formatter.Serialize(stream, strs);
            stream.Close();
            MelonLogger.Log("Structure succesfully saved");
        }
        public static List<saveStructure> load()
        {
            string path = MelonLoaderBase.UserDataPath + "/SurvivalModSaveData.poop";
            if (File.Exists(path))
            {
                MelonLogger.Log("Found Sandbox Save File! Loading Now...");
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new saveStructureBinder();
                using FileStream stream = new FileStream(path, FileMode.Open);
                List<saveStructure> data = formatter.Deserialize(stream) as List<saveStructure>;
                stream.Close();
                structures = data;
                return data;
            }
            else
            {
                MelonLogger.Log("Sandbox Save File Not Found ========= Creating One Now...");
                // Null, rather than an empty list, tells callers that no save exists.
                return null;
            }
        }
    }
}
