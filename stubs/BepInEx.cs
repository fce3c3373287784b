// Stand-in for BepInEx: the plugin attribute and base, and the loader that creates and enables plugins.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin(string GUID, string Name, string Version) : Attribute
    {
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
    }

    public static class Chainloader
    {
        /// <summary>Creates every [BepInPlugin] class of the folder's assemblies and enables it, as Unity sends OnEnable.</summary>
        public static void Start(string pluginDir)
        {
            foreach (string dll in Directory.GetFiles(pluginDir, "*.dll"))
            {
                foreach (Type type in Assembly.LoadFrom(dll).GetTypes())
                {
                    if (type.GetCustomAttribute<BepInPlugin>() == null) continue;
                    object plugin = Activator.CreateInstance(type);
                    type.GetMethod("OnEnable")?.Invoke(plugin, null);
                }
            }
        }
    }
}
