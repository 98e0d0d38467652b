/*
 * Builds cooking visuals for the pizzeria from Unity primitives, a procedural crust mesh and
 * painted sprites, and rebuilds a kiln model into an oven shell. Add picks a layout from the key
 * and stacks Shape, Crust and Toppings calls under one container. Every piece clones the donor
 * material and shares one greyscale noise texture from Grain, which is built on first use and then
 * cached in a static field. Icon paints a flat 128-pixel sprite with the same colours and spiral.
 * RefitKiln copies the kiln's top-detail meshes through MeshRead.Copy, fits them into a fixed box
 * above a hidden collider hearth, then switches off the oven's other renderers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HearthfirePizzeria
{ internal static class Art
  { static readonly Color Dough = new(0.82f,.69f,.44f), Sauce = new(.55f,.18f,.065f), Wood = new(.29f,.15f,.07f);
    /// <summary>
    /// Keys are tested in order: exactly "Dough", exactly "Sauce", any key containing "Topping",
    /// and anything else becomes a pizza. All pieces hang under one "attach_cook" object with local
    /// offsets, and that object is returned.
    /// </summary>
    internal static GameObject Add(GameObject parent, Material donor, int kind, string key)
    { var a = new GameObject("attach_cook"); a.transform.SetParent(parent.transform,false);
      if (key=="Dough")
      { Shape(a,donor,PrimitiveType.Sphere,new Vector3(0,.055f,0),new Vector3(.31f,.11f,.27f),Dough);
        // Flour and comb marks give the dough a readable working surface rather than a smooth lathe shape.
        for (int i=0;i<3;i++) Shape(a,donor,PrimitiveType.Cube,new Vector3((i-1)*.045f,.107f,0),new Vector3(.012f,.002f,.13f),new Color(.95f,.87f,.68f));
      }
      else if (key=="Sauce")
      { Shape(a,donor,PrimitiveType.Cylinder,new Vector3(0,.035f,0),new Vector3(.27f,.035f,.27f),Wood);
        Shape(a,donor,PrimitiveType.Cylinder,new Vector3(0,.071f,0),new Vector3(.235f,.006f,.235f),Sauce);
        // Five garden-coloured pieces float just above the sauce disc (y .083 against .071) inside
        // a radius of .10.
        Toppings(a,donor,"Garden",.10f,.083f,5);
      }
      else if (key.Contains("Topping"))
      { Shape(a,donor,PrimitiveType.Cube,new Vector3(0,.015f,0),new Vector3(.38f,.025f,.27f),Wood);
        Toppings(a,donor,key,.13f,.050f,12);
      }
      else
      { bool baked=kind==3;
        Shape(a,donor,PrimitiveType.Cylinder,new Vector3(0,.014f,0),new Vector3(.48f,.014f,.48f),baked?new Color(.65f,.36f,.12f):Dough);
        Shape(a,donor,PrimitiveType.Cylinder,new Vector3(0,.031f,0),new Vector3(.405f,.008f,.405f),Sauce);
        // A raised ruffled crust is much easier to read than a second shallow disc.
        Crust(a,donor,baked);
        Toppings(a,donor,key,.17f,.043f,23);
        // Char spots along the baked crust.
        if (baked) for (int i=0;i<7;i++) { float r=i*2.4f; Shape(a,donor,PrimitiveType.Sphere,new Vector3(Mathf.Cos(r)*.209f,.055f,Mathf.Sin(r)*.209f),new Vector3(.018f,.006f,.013f),new Color(.22f,.11f,.045f)); }
      }
      return a;
    }
    /// <summary>
    /// Cache for Grain. The bool check uses Unity's object test, so a destroyed texture is rebuilt
    /// on the next call.
    /// </summary>
    static Texture2D grain;
    static Texture2D Grain()
    { if (grain) return grain;
      grain=new Texture2D(64,64,TextureFormat.RGBA32,true); var p=new Color[64*64];
      for (int y=0;y<64;y++) for (int x=0;x<64;x++)
      { float n=.72f+.2f*Mathf.PerlinNoise(x*.19f,y*.19f)+.08f*Mathf.PerlinNoise(x*.8f,y*.8f); p[y*64+x]=new Color(n,n,n,1); }
      grain.SetPixels(p); grain.Apply(); grain.wrapMode=TextureWrapMode.Repeat; return grain;
    }
    static void Crust(GameObject root, Material donor, bool baked)
    { const int seg=40,ring=6; var v=new Vector3[seg*ring]; var u=new Vector2[v.Length]; var t=new int[seg*ring*6];
      for (int s=0;s<seg;s++) for (int r=0;r<ring;r++)
      { float ang=s*Mathf.PI*2/seg, along=r*Mathf.PI*2/ring;
        // rim changes the tube size by up to 7% per segment, which gives the ruffles. The tube is
        // .023 wide around radius .216 and rises .018 around height .032.
        float rim=1+.07f*Mathf.Sin(s*2.13f), outer=.216f+.023f*Mathf.Cos(along)*rim;
        int i=s*ring+r; v[i]=new Vector3(Mathf.Cos(ang)*outer,.032f+.018f*Mathf.Sin(along)*rim,Mathf.Sin(ang)*outer);
        // The grain texture repeats four times around the ring.
        u[i]=new Vector2(s/(float)seg*4,r/(float)ring);
        // n is the first vertex of the next segment; the modulo joins segment 39 back to 0, and
        // (r+1)%ring closes the tube.
        int q=i*6,n=((s+1)%seg)*ring;
        t[q]=i;t[q+1]=n+(r+1)%ring;t[q+2]=n+r;t[q+3]=i;t[q+4]=s*ring+(r+1)%ring;t[q+5]=n+(r+1)%ring;
      }
      var m=new Mesh(); m.name="Handformed pizza crust"; m.vertices=v; m.uv=u; m.triangles=t; m.RecalculateNormals(); m.RecalculateBounds();
      var g=new GameObject("HandformedCrust"); g.transform.SetParent(root.transform,false); g.AddComponent<MeshFilter>().sharedMesh=m;
      // Glossiness is set only when the donor's shader has that property.
      var mat=new Material(donor); mat.mainTexture=Grain(); mat.color=baked?new Color(.57f,.34f,.15f):Dough; if(mat.HasProperty("_Glossiness"))mat.SetFloat("_Glossiness",0);
      g.AddComponent<MeshRenderer>().sharedMaterial=mat;
    }
    static void Toppings(GameObject root, Material donor, string key, float radius, float y, int n)
    { for (int i=0;i<n;i++) { float r=i*2.39996f; float rad=radius*Mathf.Sqrt((i+.5f)/n); Color c; PrimitiveType shape;
        // Pieces cycle by i%3. Garden is checked before Wolf, and any other key takes the third
        // colour.
        if (i%3==0){c=new Color(.79f,.72f,.53f);shape=PrimitiveType.Sphere;} // sliced onion
        else if (i%3==1){c=key.Contains("Garden")?new Color(.61f,.30f,.09f):key.Contains("Wolf")?new Color(.43f,.24f,.14f):new Color(.54f,.22f,.12f);shape=PrimitiveType.Cube;} // carrot, wolf or lox
        else { c=new Color(.30f,.36f,.13f);shape=PrimitiveType.Cube; } // mushroom spiral
        // Each piece is turned a further 53 degrees about Y, so the cubes don't line up.
        Shape(root,donor,shape,new Vector3(Mathf.Cos(r)*rad,y,Mathf.Sin(r)*rad),new Vector3(.04f,.018f,.025f),c).transform.localRotation=Quaternion.Euler(0,i*53,0);
      }
    }
    static GameObject Shape(GameObject root, Material donor, PrimitiveType type, Vector3 pos, Vector3 scale, Color color)
    { var g=GameObject.CreatePrimitive(type); g.name="Hearthfire_"+type; g.transform.SetParent(root.transform,false); g.transform.localPosition=pos; g.transform.localScale=scale;
      // The primitive's collider is removed at once, so display pieces never block anything. Each
      // call makes its own material copy.
      UnityEngine.Object.DestroyImmediate(g.GetComponent<Collider>()); var mat=new Material(donor); mat.mainTexture=Grain(); mat.color=color; if(mat.HasProperty("_Glossiness"))mat.SetFloat("_Glossiness",0);
      g.GetComponent<Renderer>().sharedMaterial=mat; return g;
    }
    internal static Sprite Icon(string key, int kind)
    { var t=new Texture2D(128,128,TextureFormat.RGBA32,false); var p=new Color[128*128]; bool top=key.Contains("Topping"), dough=key=="Dough", sauce=key=="Sauce";
      for (int y=0;y<128;y++) for (int x=0;x<128;x++)
      { float nx=(x-63.5f)/52, ny=(y-63.5f)/43, d=Mathf.Sqrt(nx*nx+ny*ny); Color c=Color.clear;
        // Topping boards are a rectangle about 104 by 69 pixels; every other key uses the ellipse.
        if (top ? Mathf.Abs(nx)<1 && Mathf.Abs(ny)<.8f : d<1)
        { c=top?Wood:dough?Dough:sauce?Wood:kind==3?new Color(.68f,.38f,.13f):Dough;
          // Sauce covers pizzas within d<.84 and sauce pots entirely.
          if (!dough && !top && d<.84f) c=Sauce; // crust remains readable outside the sauce
          // The spiral always divides by 17, so the sauce pot's five dots stay near the middle and
          // are drawn only where d<.7. A dot hits within a squared distance of .009, about 5
          // pixels across and 4 down, and later dots overwrite earlier ones.
          if (!dough) { if (!sauce || d<.7f) for (int i=0;i<(sauce?5:17);i++) { float r=i*2.39996f, rad=.7f*Mathf.Sqrt((i+.5f)/17), dx=nx-Mathf.Cos(r)*rad, dy=ny-Mathf.Sin(r)*rad; if (dx*dx+dy*dy<.009f) c=i%3==0?new Color(.87f,.80f,.61f):i%3==1?key.Contains("Garden")?new Color(.90f,.42f,.10f):key.Contains("Wolf")?new Color(.43f,.24f,.14f):new Color(.60f,.26f,.14f):new Color(.43f,.57f,.16f); } }
          // Texture row 0 is the bottom, so shade runs from 1.0 at ny=-1 down to .86 at ny=1.
          // Alpha is forced to 1 inside the shape.
          float shade=.86f+.14f*(1-ny)*.5f; c=new Color(c.r*shade,c.g*shade,c.b*shade,1);
        }
        p[y*128+x]=c; }
      // 128 pixels per unit makes the sprite one unit across, with a centred pivot.
      t.SetPixels(p); t.Apply(); t.name=key+"_icon"; return Sprite.Create(t,new Rect(0,0,128,128),new Vector2(.5f,.5f),128);
    }

    /// <summary>
    /// Checks activeSelf on t and its parents, stopping before root; root's own flag is not tested.
    /// </summary>
    static bool Visible(Transform t, Transform root)
    { for (; t && t != root; t=t.parent) if (!t.gameObject.activeSelf) return false; return true; }

    // The kiln's stone body is spread over LOD groups; copy only the visible
    // highest-detail meshes so lower LODs don't draw a detached ring or roof.
    internal static void RefitKiln(GameObject oven, GameObject kiln)
    { var shell=new GameObject("HearthfireKilnShell"); shell.transform.SetParent(oven.transform,false);
      shell.transform.localRotation=Quaternion.Euler(0,90,0);
      var lodGroups=kiln.GetComponentsInChildren<LODGroup>(true);
      // Every renderer listed in LOD 1 or lower is excluded, even one that also appears in LOD 0.
      var excluded=new HashSet<Renderer>(lodGroups.SelectMany(l=>l.GetLODs().Skip(1)).SelectMany(l=>l.renderers));
      // Only mesh objects named "default" that are active under the kiln and have an enabled
      // MeshRenderer are kept.
      var filters=kiln.GetComponentsInChildren<MeshFilter>(true).Where(f=>Visible(f.transform,kiln.transform)&&f.GetComponent<MeshRenderer>()&&f.GetComponent<MeshRenderer>().enabled&&!excluded.Contains(f.GetComponent<MeshRenderer>())&&f.sharedMesh&&f.name=="default").ToArray();
      // Each mesh is copied through MeshRead.Copy, and the vertices then set one bounding box in
      // kiln-local space.
      Bounds box=default; bool first=true; var readable=filters.ToDictionary(f=>f,f=>MeshRead.Copy(f.sharedMesh));
      foreach (var filter in filters) if (filter.sharedMesh&&filter.GetComponent<MeshRenderer>())
        foreach (var v0 in readable[filter].vertices) { var v=kiln.transform.InverseTransformPoint(filter.transform.TransformPoint(v0));
          if (first) {box=new Bounds(v,Vector3.zero);first=false;} else box.Encapsulate(v); }
      if (first) throw new InvalidOperationException("Kiln has no readable static mesh");
      // A near-zero axis would make the division below blow up.
      if (box.size.x<.001f||box.size.y<.001f||box.size.z<.001f) throw new InvalidOperationException("Degenerate kiln mesh bounds");
      foreach (var filter in filters) { var renderer=filter.GetComponent<MeshRenderer>(); if (!filter.sharedMesh||!renderer) continue;
        var m=readable[filter]; var vertices=m.vertices;
        // Preserve whole fire-bank meshes. Mesh-level clipping fabricated side
        // faces, puncturing the side wall where a chopped mesh crossed the doorway.
        for (int i=0;i<vertices.Length;i++)
        { var l=kiln.transform.InverseTransformPoint(filter.transform.TransformPoint(vertices[i])); l-=box.center;
          // X is fitted to a width of 2.8 and z to 2.7, both centred. Y maps bottom to .65 and top
          // to 2.65, so a vertex at the box bottom (l.y = -size.y/2) lands on the hearth top.
          vertices[i]=new Vector3(l.x/box.size.x*2.8f,(l.y/box.size.y+.5f)*2+.65f,l.z/box.size.z*2.7f);
        }
        m.vertices=vertices;
        m.RecalculateBounds();m.RecalculateNormals();m.RecalculateTangents();
        var go=new GameObject("KilnStoneShell"); go.transform.SetParent(shell.transform,false);
        // Materials are shared, not cloned. The layer comes from the oven's first collider, and
        // First throws if the oven has none.
        go.AddComponent<MeshFilter>().sharedMesh=m;go.AddComponent<MeshRenderer>().sharedMaterials=renderer.sharedMaterials;go.layer=oven.GetComponentsInChildren<Collider>(true).First().gameObject.layer; go.AddComponent<MeshCollider>().sharedMesh=m;
      }
      // filters has at least one entry here, because an empty set threw above.
      var mat=filters[0].GetComponent<MeshRenderer>().sharedMaterial;
      // Invisible raised baking hearth that carries the collider.
      var hearth=Shape(shell,mat,PrimitiveType.Cube,new Vector3(0,.325f,0),new Vector3(2.8f,.65f,2.7f),new Color(.44f,.43f,.40f));hearth.name="Raised baking hearth";hearth.GetComponent<Renderer>().enabled=false;
      // Hearth blocks vary in charcoal tone instead of repeating one cube colour.
      for (int ring=-1;ring<=1;ring++) for (int side=-1;side<=1;side++) for (int level=0;level<2;level++)
      { float tone=.32f+.025f*((ring-side+level+6)%3);
      Shape(shell,mat,PrimitiveType.Cube,new Vector3(ring*.933f,.1625f+level*.325f,side*.9f),new Vector3(.923f,.315f,.89f),new Color(tone,tone*.98f,tone*.91f)); }
      // Shape removed the primitive collider. A unit BoxCollider scaled by the cube then fills the
      // full 2.8 by .65 by 2.7 hearth.
      hearth.AddComponent<BoxCollider>().size=Vector3.one;hearth.layer=oven.GetComponentsInChildren<Collider>(true).First().gameObject.layer;
      // Only renderers are disabled, so the oven's original colliders stay active.
      foreach (var renderer in oven.GetComponentsInChildren<MeshRenderer>(true)) if (!renderer.transform.IsChildOf(shell.transform)) renderer.enabled=false;
    }
  }
}
