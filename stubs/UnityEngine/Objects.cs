// Stand-in for the Unity engine (UnityEngine.dll): objects, components and the transform hierarchy, only the
// members that the plug-in and the other stand-ins call. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{ public class Object
  { bool dead; public virtual string name { get; set; }
    public static implicit operator bool(Object o) => (object)o!=null && !o.dead;
    /// <summary>
    /// Only a flag is set and a component is unlinked from its object. Unlike Unity, a destroyed
    /// GameObject keeps its components and children and stays in its parent's list.
    /// </summary>
    public static void DestroyImmediate(Object o)
    { o.dead=true; if (o is Component c) c.gameObject.parts.Remove(c); }
    /// <summary>
    /// Copies a mesh's data, or a GameObject's hierarchy with its components.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object { var c=(T)original.Copy(); c.name=original.name+"(Clone)"; return c; }
    /// <summary>
    /// Neither this nor Instantiate runs Awake on the copy, whereas Unity's Instantiate wakes the
    /// active behaviours of a cloned GameObject.
    /// </summary>
    internal virtual Object Copy() => (Object)MemberwiseClone();
    const BindingFlags All=BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.DeclaredOnly;
    static IEnumerable<FieldInfo> Fields(Type t) => t==null ? Enumerable.Empty<FieldInfo>() : t.GetFields(All).Concat(Fields(t.BaseType));
    /// <summary>
    /// Engine objects stay shared; lists, arrays and [Serializable] classes are copied through, as the serializer does.
    /// </summary>
    internal static object Deep(object o)
    { var t=o?.GetType(); if (o==null || o is Object || t.IsValueType || o is string || !t.IsSerializable) return o;
      if (o is IList l) { var n=o is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(t); for (int i=0;i<l.Count;i++) if (o is Array) n[i]=Deep(l[i]); else n.Add(Deep(l[i])); return n; }
      return Clone(o);
    }
    internal static object Clone(object o) { var c=typeof(object).GetMethod("MemberwiseClone",All).Invoke(o,null); foreach (var f in Fields(o.GetType())) f.SetValue(c,Deep(f.GetValue(o))); return c; }
  }

  public sealed class GameObject : Object
  { internal List<Component> parts=new(); bool active=true; public int layer;
    public GameObject(string name) { this.name=name; Attach(new Transform()); }
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
    public Transform transform => (Transform)parts[0];
    Component Attach(Component c) { c.go=this; parts.Add(c); return c; }
    /// <summary>
    /// A behaviour wakes when it is added to an active object, or when its object becomes active.
    /// </summary>
    public void SetActive(bool value) { active=value; if (activeInHierarchy) Wake(); }
    internal void Wake() { foreach (var m in GetComponentsInChildren<MonoBehaviour>(false)) m.Wake(); }
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    { var c=Attach((Component)Activator.CreateInstance(type,true)); if (c is MonoBehaviour m && activeInHierarchy) m.Wake(); return c; }
    public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive) =>
      (includeInactive || activeInHierarchy ? parts.OfType<T>() : Enumerable.Empty<T>()).Concat(transform.kids.SelectMany(k=>k.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
    internal override Object Copy()
    { var g=(GameObject)MemberwiseClone(); g.parts=new();
      foreach (var p in parts) g.Attach((Component)Clone(p));
      g.transform.parent=null; g.transform.kids=new(); foreach (var k in transform.kids) ((GameObject)k.gameObject.Copy()).transform.SetParent(g.transform,false);
      return g;
    }
    /// <summary>
    /// A prism mesh and a box collider stand in for each primitive's own shape.
    /// </summary>
    public static GameObject CreatePrimitive(PrimitiveType type)
    { var g=new GameObject(type.ToString()); g.AddComponent<MeshFilter>().sharedMesh=Mesh.Prism(type==PrimitiveType.Cube?4:12,type==PrimitiveType.Cylinder?1:.5f);
      g.AddComponent<MeshRenderer>().sharedMaterial=new Material(); g.AddComponent<BoxCollider>(); return g;
    }
  }

  public class Component : Object
  { internal GameObject go; public GameObject gameObject => go; public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name=value; }
    public T GetComponent<T>() => go.GetComponent<T>();
  }

  public sealed class Transform : Component
  { public Vector3 localPosition, localScale=Vector3.one; public Quaternion localRotation=Quaternion.identity;
    internal List<Transform> kids=new(); public Transform parent { get; internal set; }
    /// <summary>
    /// Local values are kept whatever worldPositionStays says.
    /// </summary>
    public void SetParent(Transform p, bool worldPositionStays) { parent?.kids.Remove(this); parent=p; p?.kids.Add(this); }
    public bool IsChildOf(Transform p) { for (var t=this;t;t=t.parent) if (t==p) return true; return false; }
    /// <summary>
    /// Scale, then rotation, then position, from this transform up to the root.
    /// </summary>
    public Vector3 TransformPoint(Vector3 v) { for (var t=this;t;t=t.parent) v=t.localRotation*Vector3.Scale(t.localScale,v)+t.localPosition; return v; }
    public Vector3 InverseTransformPoint(Vector3 v)
    { if (parent) v=parent.InverseTransformPoint(v); v=Quaternion.Inverse(localRotation)*(v-localPosition); return new Vector3(v.x/localScale.x,v.y/localScale.y,v.z/localScale.z); }
  }

  public class MonoBehaviour : Component
  { bool awake;
    internal void Wake() { if (awake) return; awake=true; GetType().GetMethod("Awake",BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic)?.Invoke(this,null); }
  }
  public class ScriptableObject : Object { public static T CreateInstance<T>() where T : ScriptableObject, new() => new T(); }
  public class Renderer : Component
  { public bool enabled=true; public Material[] sharedMaterials=new Material[0];
    public Material sharedMaterial { get => sharedMaterials.FirstOrDefault(); set => sharedMaterials=new[]{value}; }
  }
  public class MeshRenderer : Renderer { }
  public class MeshFilter : Component { public Mesh sharedMesh; }
  public class Collider : Component { }
  public class BoxCollider : Collider { public Vector3 size=Vector3.one; }
  public class MeshCollider : Collider { public Mesh sharedMesh; }
  public struct LOD { public Renderer[] renderers; public LOD(float screenRelativeTransitionHeight, Renderer[] renderers) { this.renderers=renderers; } }
  public class LODGroup : Component { LOD[] lods=new LOD[0]; public LOD[] GetLODs() => lods; public void SetLODs(LOD[] value) => lods=value; }

  public class Material : Object
  { readonly Dictionary<string,float> floats; public Texture2D mainTexture; public Color color=new(1,1,1);
    internal Material() { floats=new(){["_Glossiness"]=.5f}; }
    public Material(Material source) { mainTexture=source.mainTexture; color=source.color; floats=new(source.floats); }
    public bool HasProperty(string name) => floats.ContainsKey(name);
    public void SetFloat(string name, float value) => floats[name]=value;
  }
  public class Texture2D : Object
  { Color[] pixels; public int width { get; } public int height { get; } public TextureWrapMode wrapMode;
    public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width=width; this.height=height; pixels=new Color[width*height]; }
    public void SetPixels(Color[] colors) => pixels=(Color[])colors.Clone();
    /// <summary>
    /// Coordinates are used as a raw array index, while Unity clamps or repeats out-of-range
    /// coordinates according to the wrap mode.
    /// </summary>
    public Color GetPixel(int x, int y) => pixels[y*width+x];
    public void Apply() { }
  }
  public class Sprite : Object
  { public Texture2D texture { get; private set; }
    /// <summary>
    /// Only the texture is kept; rect, pivot and pixels per unit are ignored, unlike Unity's
    /// Sprite.Create.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new(){texture=texture};
  }
  public enum PrimitiveType { Sphere, Cylinder=2, Cube }
  public enum TextureFormat { RGBA32=4 }
  public enum TextureWrapMode { Repeat }
}
