/*
 * Static recipe tables for the pizza chain. Components are intermediate foods with a crafting
 * station, a required level, a yield, a kind and a list of id-and-amount costs. Pizzas name the
 * topping component they use and the health and stamina they give. The ids match the keys Art.Add
 * and Icon test: "Dough", "Sauce", and names containing "Topping", "Garden" or "Wolf".
 */
namespace HearthfirePizzeria
{ public sealed class Cost { public readonly string Id; public readonly int Amount; public Cost(string id,int amount){Id=id;Amount=amount;} }
  /// <summary>
  /// Kind is 0 for dough and 1 for the others here. Art draws baked colours only for kind 3.
  /// </summary>
  public sealed class Component { public string Id,Name,Description,Station; public int Yield,Level,Kind; public Cost[] Costs; }
  public sealed class Pizza { public string Id,Name,Topping; public float Health,Stamina; }
  public static class Menu
  { public static readonly Component[] Components=
    { new(){Id="Dough",Name="Pizza dough",Description="Barley dough ready for sauce and prepared toppings.",Station="piece_preptable",Level=1,Yield=2,Kind=0,Costs=new[]{new Cost("BarleyFlour",4),new Cost("Honey",1)}},
      new(){Id="Sauce",Name="Hearthfire sauce",Description="A savory carrot, mushroom and onion sauce. No new tomato crop required.",Station="piece_cauldron",Level=4,Yield=2,Kind=1,Costs=new[]{new Cost("Carrot",2),new Cost("Mushroom",2),new Cost("Onion",1)}},
      new(){Id="GardenTopping",Name="Prepared garden toppings",Description="Sliced mushrooms, onions and carrots for pizza.",Station="piece_preptable",Level=1,Yield=2,Kind=1,Costs=new[]{new Cost("Mushroom",4),new Cost("Onion",2),new Cost("Carrot",2)}},
      new(){Id="LoxTopping",Name="Prepared lox toppings",Description="Roasted lox with sliced mushrooms and onions.",Station="piece_preptable",Level=1,Yield=2,Kind=1,Costs=new[]{new Cost("CookedLoxMeat",2),new Cost("Mushroom",2),new Cost("Onion",2)}},
      new(){Id="WolfTopping",Name="Prepared wolf toppings",Description="Cooked wolf with sliced mushrooms and onions.",Station="piece_preptable",Level=1,Yield=2,Kind=1,Costs=new[]{new Cost("CookedWolfMeat",2),new Cost("Mushroom",2),new Cost("Onion",2)}} };
    /// <summary>
    /// Each pizza totals 110 between health and stamina, split 30/80, 80/30 or 55/55, and its
    /// Topping holds a component Id.
    /// </summary>
    public static readonly Pizza[] Pizzas=
    { new(){Id="GardenPizza",Name="Garden hearth pizza",Topping="GardenTopping",Health=30,Stamina=80},
      new(){Id="LoxPizza",Name="Lox feast pizza",Topping="LoxTopping",Health=80,Stamina=30},
      new(){Id="WolfPizza",Name="Wolf hunter pizza",Topping="WolfTopping",Health=55,Stamina=55} };
  }
}
