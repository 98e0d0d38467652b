/*
 * Extends the game's item database with a pizza menu: a Harmony postfix on ObjectDB.Awake clones
 * donor items into one item per component and into an uncooked and a baked item per pizza. It
 * registers them in ObjectDB and ZNetScene, then adds recipes and one oven conversion per pizza.
 * Recipes and conversions resolve items through Drop, so all items are registered first.
 */
using System.Linq;
using BepInEx;
using HarmonyLib;
using UnityEngine;

namespace HearthfirePizzeria
{ [BepInPlugin(Guid,"Hearthfire Pizzeria","1.0.0")]
  public sealed class Plugin : BaseUnityPlugin
  { const string Guid="hearthfire.pizzeria";
    void Awake() => new Harmony(Guid).PatchAll(typeof(Plugin).Assembly);

    /// <summary>
    /// Runs once ObjectDB wakes, after ZNetScene, when a world loads. Items come first, because the recipes and
    /// the oven's conversions look them up.
    /// </summary>
    [HarmonyPatch(typeof(ObjectDB),nameof(ObjectDB.Awake))]
    static class RegisterMenu
    { static void Postfix(ObjectDB __instance)
      { var db=__instance; var scene=ZNetScene.instance;
        foreach (var c in Menu.Components) AddItem(db,scene,"BreadDough",c.Id,c.Kind,c.Name,c.Description);
        // First throws if a topping id matches no component, which aborts the postfix with some
        // items already added.
        foreach (var p in Menu.Pizzas)
        { var topping=Menu.Components.First(c=>c.Id==p.Topping).Name.ToLower();
          // Only the baked item takes the pizza's health and stamina. A pizza with id WolfPizza,
          // for instance, yields WolfPizzaUncooked and WolfPizza.
          AddItem(db,scene,"LoxPieUncooked",p.Id+"Uncooked",2,"Uncooked "+p.Name.ToLower(),$"Dough, sauce and {topping}, ready for the oven.");
          var baked=AddItem(db,scene,"LoxPie",p.Id,3,p.Name,$"Baked with {topping}."); baked.m_food=p.Health; baked.m_foodStamina=p.Stamina;
        }
        // Rebuilds ObjectDB's lookups from m_items so that GetItemPrefab, which Drop uses, finds
        // the new items.
        db.UpdateRegisters();
        foreach (var c in Menu.Components) AddRecipe(db,scene,c.Id,c.Yield,c.Station,c.Level,c.Costs);
        foreach (var p in Menu.Pizzas) AddRecipe(db,scene,p.Id+"Uncooked",1,"piece_preptable",1,new[]{new Cost("Dough",1),new Cost("Sauce",1),new Cost(p.Topping,1)});
        var oven=scene.GetPrefab("piece_oven"); Art.RefitKiln(oven,scene.GetPrefab("charcoal_kiln"));
        // Pizzas copy the cook time of the oven's LoxPieUncooked conversion, and First throws if
        // there is none.
        var station=oven.GetComponent<CookingStation>(); var time=station.m_conversion.First(x=>x.m_from.name=="LoxPieUncooked").m_cookTime;
        foreach (var p in Menu.Pizzas) station.m_conversion.Add(new CookingStation.ItemConversion{m_from=Drop(db,p.Id+"Uncooked"),m_to=Drop(db,p.Id),m_cookTime=time});
      }
    }

    /// <summary>
    /// A copy of the donor item, so every setting the menu doesn't name stays the game's. The donor's renderers
    /// are hidden before the model is built with its material.
    /// </summary>
    static ItemDrop.ItemData.SharedData AddItem(ObjectDB db, ZNetScene scene, string donor, string id, int kind, string name, string description)
    { var item=Object.Instantiate(db.GetItemPrefab(donor)); item.name=id; var renderers=item.GetComponentsInChildren<Renderer>(true);
      // All donor renderers are hidden, inactive ones too, yet the first one's material still
      // feeds Art.Add; an item with no renderer fails here.
      foreach (var r in renderers) r.enabled=false; Art.Add(item,renderers[0].sharedMaterial,kind,id);
      var shared=item.GetComponent<ItemDrop>().m_itemData.m_shared; shared.m_name=name; shared.m_description=description; shared.m_icons=new[]{Art.Icon(id,kind)};
      // Assigning by stable hash lets ZNetScene.GetPrefab(id) find the item, and it replaces any
      // entry with the same hash instead of throwing.
      db.m_items.Add(item); scene.m_prefabs.Add(item); scene.m_namedPrefabs[id.GetStableHashCode()]=item; return shared;
    }
    static void AddRecipe(ObjectDB db, ZNetScene scene, string id, int yield, string station, int level, Cost[] costs)
    { var r=ScriptableObject.CreateInstance<Recipe>(); r.name="Recipe_"+id; r.m_item=Drop(db,id); r.m_amount=yield; r.m_minStationLevel=level;
      r.m_craftingStation=scene.GetPrefab(station).GetComponent<CraftingStation>();
      r.m_resources=costs.Select(c=>new Piece.Requirement{m_resItem=Drop(db,c.Id),m_amount=c.Amount}).ToArray(); db.m_recipes.Add(r);
    }
    static ItemDrop Drop(ObjectDB db, string id) => db.GetItemPrefab(id).GetComponent<ItemDrop>();
  }
}
