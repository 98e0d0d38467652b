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
