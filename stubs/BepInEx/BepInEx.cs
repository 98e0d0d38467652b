// Stand-in for BepInEx (BepInEx.dll): the plug-in base class, its attribute, and the loader's part that starts
// plug-ins at game start.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{ [AttributeUsage(AttributeTargets.Class)]
  public sealed class BepInPlugin : Attribute
  { public string GUID, Name, Version; public BepInPlugin(string GUID, string Name, string Version) { this.GUID=GUID; this.Name=Name; this.Version=Version; } }
  public abstract class BaseUnityPlugin : MonoBehaviour { }
}

namespace BepInEx.Bootstrap
{ public static class Chainloader
  { /// <summary>
    /// Each [BepInPlugin] class of the assembly is added to one active manager object, so its Awake runs.
    /// </summary>
    public static BaseUnityPlugin[] LoadPlugins(Assembly assembly)
    { var manager=new GameObject("BepInEx_Manager");
      return assembly.GetTypes().Where(t=>t.IsSubclassOf(typeof(BaseUnityPlugin))&&t.GetCustomAttribute<BepInPlugin>()!=null).Select(t=>(BaseUnityPlugin)manager.AddComponent(t)).ToArray();
    }
  }
}
