using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests {
    static tile[] Tiles() => (tile[])UnityEngine.Object.FindObjectsOfType(typeof(tile));

    static game Scene1() {
        Program.Load(1);
        Program.Frame();
        return GameObject.Find("game").GetComponent<game>();
    }

    [Fact]
    public void PlayOnTheTitleLoadsTheBoard() {
        Program.Load(0);
        Program.Frame();
        Assert.True(Program.Command("tap 400 190"));
        Assert.Equal(1, Program.level);
        Assert.Equal(144, Tiles().Length);
    }

    [Fact]
    public void DealGivesEachFaceItsCount() {
        game gs = Scene1();
        foreach (var face in Tiles().GroupBy(t => t.type)) Assert.Equal(face.Key < 34 ? 4 : 1, face.Count());
        Assert.Equal(42, Tiles().Select(t => t.type).Distinct().Count());
        Assert.All(Tiles(), t => Assert.Same(gs.tiles[t.type], t.renderer.material.mainTexture));
    }
}
