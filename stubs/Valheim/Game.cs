// Stand-in for the game's own assembly (assembly_valheim): only the types and members that the plug-in uses, with
// the game's names, public as in a publicized build, and GameStart, the game's start for a run here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectDB : MonoBehaviour
{ public static ObjectDB instance; public List<GameObject> m_items=new(); public List<Recipe> m_recipes=new(); readonly Dictionary<int,GameObject> m_itemByHash=new();
  public void Awake() { instance=this; UpdateRegisters(); }
  public void UpdateRegisters() { m_itemByHash.Clear(); foreach (var item in m_items) m_itemByHash[item.name.GetStableHashCode()]=item; }
  public GameObject GetItemPrefab(string name) => m_itemByHash.TryGetValue(name.GetStableHashCode(),out var item) ? item : null;
}
public class ZNetScene : MonoBehaviour
{ public static ZNetScene instance; public List<GameObject> m_prefabs=new(); public Dictionary<int,GameObject> m_namedPrefabs=new();
  public void Awake() { instance=this; foreach (var prefab in m_prefabs) m_namedPrefabs[prefab.name.GetStableHashCode()]=prefab; }
  public GameObject GetPrefab(string name) => m_namedPrefabs.TryGetValue(name.GetStableHashCode(),out var prefab) ? prefab : null;
}
public static class StringExtensionMethods
{ /// <summary>
  /// The same on every run and machine (FNV-1a), unlike string.GetHashCode.
  /// </summary>
  public static int GetStableHashCode(this string s) { uint h=2166136261; foreach (var c in s) h=unchecked((h^c)*16777619); return (int)h; }
}
public class ItemDrop : MonoBehaviour
{ public ItemData m_itemData=new();
  [Serializable] public class ItemData
  { public SharedData m_shared=new();
    [Serializable] public class SharedData { public string m_name="", m_description=""; public Sprite[] m_icons=new Sprite[0]; public float m_food, m_foodStamina; }
  }
}
public class Recipe : ScriptableObject
{ public ItemDrop m_item; public int m_amount=1; public CraftingStation m_craftingStation; public int m_minStationLevel=1; public Piece.Requirement[] m_resources=new Piece.Requirement[0]; }
public class Piece : MonoBehaviour { [Serializable] public class Requirement { public ItemDrop m_resItem; public int m_amount=1; } }
public class CraftingStation : MonoBehaviour { public string m_name=""; }
public class CookingStation : MonoBehaviour
{ public List<ItemConversion> m_conversion=new();
  [Serializable] public class ItemConversion { public ItemDrop m_from, m_to; public float m_cookTime=10; }
}

/// <summary>
/// Loads a world: the vanilla prefabs the plug-in looks up, as plain placeholders, then ZNetScene and ObjectDB wake
/// in that order.
/// </summary>
public static class GameStart
{ static GameObject Prefab(string name, PrimitiveType shape=PrimitiveType.Cube) { var g=GameObject.CreatePrimitive(shape); g.name=name; return g; }
  static ItemDrop Item(string name) { var drop=Prefab(name,PrimitiveType.Sphere).AddComponent<ItemDrop>(); drop.m_itemData.m_shared.m_name="$item_"+name.ToLower(); return drop; }
  static GameObject Station(string name) { var g=Prefab(name); g.AddComponent<CraftingStation>().m_name="$"+name; return g; }
  /// <summary>
  /// LOD0 renders two "default" meshes, the upper one unreadable; LOD1 a lower-detail "default".
  /// </summary>
  static GameObject Kiln()
  { var kiln=new GameObject("charcoal_kiln");
    Renderer Part(PrimitiveType shape, float y)
    { var g=Prefab("default",shape); g.transform.SetParent(kiln.transform,false); g.transform.localPosition=new Vector3(0,y,0); return g.GetComponent<Renderer>(); }
    var body=Part(PrimitiveType.Cylinder,1); var roof=Part(PrimitiveType.Cube,2.5f); var low=Part(PrimitiveType.Cube,1.5f);
    roof.GetComponent<MeshFilter>().sharedMesh.UploadMeshData(true);
    kiln.AddComponent<LODGroup>().SetLODs(new[]{new LOD(.5f,new[]{body,roof}),new LOD(.1f,new[]{low})});
    return kiln;
  }
  public static void LoadWorld()
  { var items=new[]{"BarleyFlour","Honey","Carrot","Mushroom","Onion","CookedLoxMeat","CookedWolfMeat","BreadDough","LoxPieUncooked","LoxPie"}.Select(Item).ToList();
    var oven=Prefab("piece_oven"); oven.AddComponent<CookingStation>().m_conversion.Add(new CookingStation.ItemConversion{m_from=items[8],m_to=items[9],m_cookTime=60});
    var main=new GameObject("_GameMain"); main.SetActive(false);
    main.AddComponent<ZNetScene>().m_prefabs.AddRange(items.Select(i=>i.gameObject).Concat(new[]{Station("piece_preptable"),Station("piece_cauldron"),oven,Kiln()}));
    main.AddComponent<ObjectDB>().m_items.AddRange(items.Select(i=>i.gameObject));
    main.SetActive(true);
  }
}
