// The host's part for a run here: BepInEx loads the plug-in as at game start, the game loads a world, and this
// prints what the game then holds of the pizzeria.
using System;
using System.Linq;
using BepInEx.Bootstrap;
using HearthfirePizzeria;
using UnityEngine;

Chainloader.LoadPlugins(typeof(Plugin).Assembly);
GameStart.LoadWorld();
var db=ObjectDB.instance; var scene=ZNetScene.instance;
Console.WriteLine("Items:");
foreach (var id in Menu.Components.Select(c=>c.Id).Concat(Menu.Pizzas.SelectMany(p=>new[]{p.Id+"Uncooked",p.Id})))
{ var item=db.GetItemPrefab(id); var s=item.GetComponent<ItemDrop>().m_itemData.m_shared;
  Console.WriteLine($"  {id}: {s.m_name}, food {s.m_food}/{s.m_foodStamina}, model of {item.GetComponentsInChildren<Renderer>(true).Count(r=>r.enabled)} parts"); }
Console.WriteLine("Recipes:");
foreach (var r in db.m_recipes)
  Console.WriteLine($"  {r.m_item.name} x{r.m_amount} at {r.m_craftingStation.name} level {r.m_minStationLevel}: {string.Join(", ",r.m_resources.Select(q=>$"{q.m_amount} {q.m_resItem.name}"))}");
var oven=scene.GetPrefab("piece_oven"); var parts=oven.GetComponentsInChildren<Transform>(true); var shell=parts.First(t=>t.name=="HearthfireKilnShell");
Console.WriteLine("Oven conversions:");
foreach (var c in oven.GetComponent<CookingStation>().m_conversion) Console.WriteLine($"  {c.m_from.name} -> {c.m_to.name} in {c.m_cookTime}s");
Console.WriteLine($"Oven refit: {parts.Count(t=>t.name=="KilnStoneShell")} kiln meshes copied, {parts.Count(t=>t.name=="Hearthfire_Cube")} hearth blocks, {oven.GetComponentsInChildren<Renderer>(true).Count(r=>!r.enabled&&!r.transform.IsChildOf(shell))} oven renderers hidden");
