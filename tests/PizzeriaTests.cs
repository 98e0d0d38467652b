using System.Linq;
using HearthfirePizzeria;
using UnityEngine;
using Xunit;

public class PizzeriaTests
{ [Fact] public void IconDrawsCrustSauceAndBoard()
  { var baked=Art.Icon("GardenPizza",3).texture; var raw=Art.Icon("GardenPizzaUncooked",2).texture; var board=Art.Icon("GardenTopping",1).texture;
    Assert.Equal((128,128),(baked.width,baked.height)); Assert.Equal(0,baked.GetPixel(0,0).a); Assert.Equal(0,baked.GetPixel(127,127).a);
    void Tint(Color c, float r, float g) => Assert.Equal(r/g,c.r/c.g,3);
    Tint(baked.GetPixel(13,63),.68f,.38f); Tint(raw.GetPixel(13,63),.82f,.69f); Tint(baked.GetPixel(63,63),.55f,.18f);
    Assert.Equal(104,Enumerable.Range(0,128).Count(x=>board.GetPixel(x,63).a>0)); Assert.Equal(68,Enumerable.Range(0,128).Count(y=>board.GetPixel(63,y).a>0));
    Assert.All(Enumerable.Range(0,128),x=>Assert.Equal(0,board.GetPixel(x,29).a+board.GetPixel(x,98).a));
  }
}
