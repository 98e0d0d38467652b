/*
 * Checks the items, icons, recipes and oven that the plug-in registers against Menu. The
 * world-based tests share one lazily built world, so the menu is registered once for the whole
 * class and no test may rely on running first. The icon, mesh-copy and kiln-refit tests call Art
 * and MeshRead directly on objects they build, with no world. Expected sequences follow the order
 * of Ids and of the registries.
 */
using System;
using System.Linq;
using BepInEx.Bootstrap;
using HearthfirePizzeria;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class PizzeriaTests
{ /// <summary>
  /// One world for all tests, started as a player's game starts: BepInEx loads the plug-in, then a world loads.
  /// </summary>
  static readonly Lazy<ZNetScene> World=new(()=>{ Chainloader.LoadPlugins(typeof(Plugin).Assembly); GameStart.LoadWorld(); return ZNetScene.instance; });
  /// <summary>
  /// Components come first, then each pizza's uncooked and baked ids, which is the order every
  /// sequence assertion below expects.
  /// </summary>
  static readonly string[] Ids=Menu.Components.Select(c=>c.Id).Concat(Menu.Pizzas.SelectMany(p=>new[]{p.Id+"Uncooked",p.Id})).ToArray();
  static ItemDrop.ItemData.SharedData Shared(GameObject item) => item.GetComponent<ItemDrop>().m_itemData.m_shared;
  static Transform[] Parts(GameObject g, string name) => g.GetComponentsInChildren<Transform>(true).Where(t=>t.name==name).ToArray();

  [Fact] public void IconDrawsCrustSauceAndBoard()
  { var baked=Art.Icon("GardenPizza",3).texture; var raw=Art.Icon("GardenPizzaUncooked",2).texture; var board=Art.Icon("GardenTopping",1).texture;
    Assert.Equal((128,128),(baked.width,baked.height)); Assert.Equal(0,baked.GetPixel(0,0).a); Assert.Equal(0,baked.GetPixel(127,127).a);
    // Only the red-to-green ratio is compared, to three decimals, so .68/.38 passes for any pixel
    // with r/g near 1.789, however bright it is.
    void Tint(Color c, float r, float g) => Assert.Equal(r/g,c.r/c.g,3);
    Tint(baked.GetPixel(13,63),.68f,.38f); Tint(raw.GetPixel(13,63),.82f,.69f); Tint(baked.GetPixel(63,63),.55f,.18f);
    // Counts the opaque pixels along the middle row and the middle column of the board icon.
    Assert.Equal(104,Enumerable.Range(0,128).Count(x=>board.GetPixel(x,63).a>0)); Assert.Equal(68,Enumerable.Range(0,128).Count(y=>board.GetPixel(63,y).a>0));
    // In every column, the alphas on rows 29 and 98 must add up to zero.
    Assert.All(Enumerable.Range(0,128),x=>Assert.Equal(0,board.GetPixel(x,29).a+board.GetPixel(x,98).a));
  }

  [Fact] public void WorldHoldsTheMenuItems()
  { var scene=World.Value; var db=ObjectDB.instance;
    // Components and uncooked pizzas expect zero health and stamina; only baked pizzas carry the
    // menu's values.
    var expected=Menu.Components.Select(c=>(c.Name,0f,0f)).Concat(Menu.Pizzas.SelectMany(p=>new[]{("Uncooked "+p.Name.ToLower(),0f,0f),(p.Name,p.Health,p.Stamina)}));
    Assert.Equal(expected,Ids.Select(id=>{ var s=Shared(db.GetItemPrefab(id)); return (s.m_name,s.m_food,s.m_foodStamina); }));
    Assert.Equal(Menu.Components.Select(c=>c.Description),Menu.Components.Select(c=>Shared(db.GetItemPrefab(c.Id)).m_description));
    foreach (var id in Ids)
    { var item=db.GetItemPrefab(id); Assert.Same(item,scene.GetPrefab(id)); Assert.Equal(id+"_icon",Assert.Single(Shared(item).m_icons).texture.name);
      // The donor's own renderers stay hidden on every new item, while everything under its single
      // attach_cook part is enabled.
      Assert.False(item.GetComponent<Renderer>().enabled); Assert.All(Assert.Single(Parts(item,"attach_cook")).gameObject.GetComponentsInChildren<Renderer>(true),r=>Assert.True(r.enabled)); }
    // Dough, sauce, three boards, then each pizza uncooked and baked (with seven char spots).
    Assert.Equal(new[]{4,7,13,13,13,26,33,26,33,26,33},Ids.Select(id=>Parts(db.GetItemPrefab(id),"attach_cook")[0].gameObject.GetComponentsInChildren<Renderer>(true).Length));
    // The donor itself is left as the game had it, since AddItem works on an Instantiate copy.
    var donor=db.GetItemPrefab("LoxPie"); Assert.Equal("$item_loxpie",Shared(donor).m_name); Assert.True(donor.GetComponent<Renderer>().enabled); Assert.Empty(Parts(donor,"attach_cook"));
  }

  [Fact] public void RecipesFollowTheMenu()
  { _=World.Value;
    Assert.Equal(new[]{ "Dough 2 piece_preptable 1: 4 BarleyFlour, 1 Honey", "Sauce 2 piece_cauldron 4: 2 Carrot, 2 Mushroom, 1 Onion",
      "GardenTopping 2 piece_preptable 1: 4 Mushroom, 2 Onion, 2 Carrot", "LoxTopping 2 piece_preptable 1: 2 CookedLoxMeat, 2 Mushroom, 2 Onion",
      "WolfTopping 2 piece_preptable 1: 2 CookedWolfMeat, 2 Mushroom, 2 Onion", "GardenPizzaUncooked 1 piece_preptable 1: 1 Dough, 1 Sauce, 1 GardenTopping",
      "LoxPizzaUncooked 1 piece_preptable 1: 1 Dough, 1 Sauce, 1 LoxTopping", "WolfPizzaUncooked 1 piece_preptable 1: 1 Dough, 1 Sauce, 1 WolfTopping" },
      ObjectDB.instance.m_recipes.Select(r=>$"{r.m_item.name} {r.m_amount} {r.m_craftingStation.name} {r.m_minStationLevel}: {string.Join(", ",r.m_resources.Select(q=>$"{q.m_amount} {q.m_resItem.name}"))}"));
  }

  [Fact] public void OvenBakesPizzasInTheKilnBody()
  { var scene=World.Value; var oven=scene.GetPrefab("piece_oven");
    // The game's lox pie conversion stays first, and each pizza copies its cook time of 60.
    Assert.Equal(new[]{"LoxPieUncooked>LoxPie 60","GardenPizzaUncooked>GardenPizza 60","LoxPizzaUncooked>LoxPizza 60","WolfPizzaUncooked>WolfPizza 60"},
      oven.GetComponent<CookingStation>().m_conversion.Select(c=>$"{c.m_from.name}>{c.m_to.name} {c.m_cookTime}"));
    Assert.Single(Parts(oven,"HearthfireKilnShell")); var stones=Parts(oven,"KilnStoneShell"); Assert.Equal(2,stones.Length);
    var v=stones.SelectMany(s=>s.GetComponent<MeshFilter>().sharedMesh.vertices).ToArray();
    // Min and max of x, y and z over both stones' vertices together, rounded to three decimals.
    Assert.Equal(new[]{-1.4,1.4,.65,2.65,-1.35,1.35},new[]{v.Min(p=>p.x),v.Max(p=>p.x),v.Min(p=>p.y),v.Max(p=>p.y),v.Min(p=>p.z),v.Max(p=>p.z)}.Select(f=>Math.Round(f,3)));
    // Each stone collides with exactly the mesh it renders.
    Assert.All(stones,s=>Assert.Same(s.GetComponent<MeshFilter>().sharedMesh,s.GetComponent<MeshCollider>().sharedMesh));
    var hearth=Assert.Single(Parts(oven,"Raised baking hearth")); Assert.False(hearth.GetComponent<Renderer>().enabled); Assert.NotNull(hearth.GetComponent<BoxCollider>());
    Assert.Equal(18,Parts(oven,"Hearthfire_Cube").Count(t=>t.GetComponent<Renderer>().enabled)); Assert.False(oven.GetComponent<Renderer>().enabled);
    var kiln=scene.GetPrefab("charcoal_kiln").GetComponentsInChildren<MeshFilter>(true).Select(f=>f.sharedMesh).ToArray();
    // The kiln prefab's meshes are unchanged: the first still matches a fresh cylinder and the
    // second is still unreadable.
    Assert.Equal(GameObject.CreatePrimitive(PrimitiveType.Cylinder).GetComponent<MeshFilter>().sharedMesh.vertices,kiln[0].vertices); Assert.False(kiln[1].isReadable);
  }

  [Fact] public void MeshReadCopiesUnreadableLayouts()
  { var source=GameObject.CreatePrimitive(PrimitiveType.Cylinder).GetComponent<MeshFilter>().sharedMesh;
    // UploadMeshData(true) marks the mesh as no longer readable, so MeshRead.Copy is exercised on
    // unreadable meshes of each layout.
    Mesh Copy(Action<Mesh> layout) { var m=UnityEngine.Object.Instantiate(source); layout(m); m.UploadMeshData(true); return MeshRead.Copy(m); }
    var plain=Copy(m=>{}); Assert.Equal(source.vertices,plain.vertices); Assert.Equal(source.uv,plain.uv); Assert.Equal(source.GetTriangles(0),plain.GetTriangles(0));
    // Float16 positions, UV0 in a second stream and 32-bit indices.
    var half=Copy(m=>{ m.indexFormat=IndexFormat.UInt32; m.SetVertexBufferParams(m.vertexCount,new VertexAttributeDescriptor(VertexAttribute.Position,VertexAttributeFormat.Float16),new(VertexAttribute.TexCoord0,VertexAttributeFormat.Float32,2,1)); });
    // Half-precision positions are compared per axis within 1e-3 rather than exactly.
    Assert.All(source.vertices.Zip(half.vertices),p=>{ for (int c=0;c<3;c++) Assert.Equal(p.First[c],p.Second[c],1e-3); });
    Assert.Equal(source.uv,half.uv); Assert.Equal(source.GetTriangles(0),half.GetTriangles(0));
  }

  [Fact] public void RefitKeepsVisibleLod0DefaultMeshesOnly()
  { var kiln=new GameObject("kiln"); kiln.SetActive(false);
    Renderer Part(string name, bool active) { var g=GameObject.CreatePrimitive(PrimitiveType.Cube); g.name=name; g.transform.SetParent(kiln.transform,false); g.SetActive(active); return g.GetComponent<Renderer>(); }
    // Of the five parts, only kept and low are active, enabled, named default and listed in LOD 0,
    // yet exactly one KilnStoneShell is expected.
    var kept=Part("default",true); var low=Part("default",true); Part("default",false); Part("stone",true); Part("default",true).enabled=false;
    kiln.AddComponent<LODGroup>().SetLODs(new[]{new LOD(.5f,new[]{kept,low}),new LOD(.1f,new[]{low})});
    var oven=GameObject.CreatePrimitive(PrimitiveType.Cube); Art.RefitKiln(oven,kiln); Assert.Single(Parts(oven,"KilnStoneShell"));
    // Renaming kept leaves only low, which also appears in LOD 1, and the refit then throws.
    kept.name="stone"; var error=Assert.Throws<InvalidOperationException>(()=>Art.RefitKiln(GameObject.CreatePrimitive(PrimitiveType.Cube),kiln));
    Assert.Equal("Kiln has no readable static mesh",error.Message);
  }
}
