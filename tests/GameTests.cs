/*
 * Drives the game scene through Program's host and checks the results. Scene1 reloads the board,
 * resets the quit flag, runs two frames so the scripts have started, and empties the sound log.
 * Tests then rewrite tile faces directly, tap a tile at the screen pixel of its top face or a GUI
 * spot by raw coordinates, and assert on tints, tile counts, played sounds and the names the GUI
 * drew. All of this state lives in statics of the host, so each test relies on Load wiping the
 * scene left by the one before.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests {
    /// <summary>
    /// The exact tints the game gives free, selected and hinted tiles; blocked tiles stay white.
    /// </summary>
    static readonly Color Green = new Color(0.8f, 1, 0.8f), Red = new Color(1, 0.8f, 0.8f), Blue = new Color(0.8f, 0.8f, 1);

    static tile[] Tiles() => (tile[])UnityEngine.Object.FindObjectsOfType(typeof(tile));

    static game Scene1() {
        Application.quit = false;
        Program.Load(1);
        Program.Frame();
        Program.Frame();
        AudioSource.played.Clear();
        return GameObject.Find("game").GetComponent<game>();
    }

    static void Tap(tile t) {
        Vector3 s = Program.Screen(t);
        Program.Command($"tap {s.x} {s.y}");
    }

    // Row j of the bottom layer, from front to back, ordered left to right.
    static tile[] Row(int j) => Tiles().Where(t => t.transform.position.y == 0 && Math.Round(t.transform.position.z / (Program.D + Program.Gap) + 3.5) == j).OrderBy(t => t.transform.position.x).ToArray();

    static Color Tint(tile t) => t.renderer.material.color;

    // Gives the 36 free tiles faces that make no pair: 0 to 34 and one season.
    static void Stick() {
        int k = 0;
        foreach (tile t in Tiles().Where(t => t.free)) t.type = k < 35 ? k++ : 38;
        // Two frames let the game act on the new faces before anything is asserted.
        Program.Frame();
        Program.Frame();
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
        // Faces 0 to 33 come four times and faces 34 to 41 once each: 34 × 4 + 8 = 144.
        foreach (var face in Tiles().GroupBy(t => t.type)) Assert.Equal(face.Key < 34 ? 4 : 1, face.Count());
        Assert.Equal(42, Tiles().Select(t => t.type).Distinct().Count());
        Assert.All(Tiles(), t => Assert.Same(gs.tiles[t.type], t.renderer.material.mainTexture));
    }

    [Fact]
    public void TilesWithATileOnTopOrNeighboursOnBothSidesAreBlocked() {
        Scene1();
        tile[] front = Row(0), covered = Row(1);
        Assert.Equal(Green, Tint(front[0]));
        Assert.Equal(Green, Tint(front[9]));
        // front[1] has a neighbour on each side and so is blocked.
        Assert.Equal(Color.white, Tint(front[1]));
        UnityEngine.Object.Destroy(front[0].gameObject);
        UnityEngine.Object.Destroy(covered[0].gameObject);
        // Destroy takes effect only at the end of the frame, so the second frame is the first to
        // run without these tiles.
        Program.Frame();
        Program.Frame();
        // front[1] is free now, but covered[1] stays white because column 0 of the 8-wide layer
        // lies right above it.
        Assert.Equal(Green, Tint(front[1]));
        Assert.Equal(Color.white, Tint(covered[1]));
    }

    [Fact]
    public void TapSelectsAndDeselectsOnlyFreeTilesOnShortTouches() {
        game gs = Scene1();
        tile t = Row(0)[0];
        Tap(t);
        Assert.True(gs.selected == t.gameObject);
        Assert.Equal(Red, Tint(t));
        // A second tap on the selected tile deselects it, and a tap on its blocked neighbour does
        // nothing.
        Tap(t);
        Tap(Row(0)[1]);
        Vector3 s = Program.Screen(t);
        // A drag of zero length still sends four Moved frames, and it must not select.
        Program.Command($"drag {s.x} {s.y} 0 0");
        Assert.True(gs.selected == null);
        Assert.Equal(Green, Tint(t));
        Assert.Equal(new[] { "selection", "selection" }, AudioSource.played);
    }

    [Fact]
    public void SameFacesFlowersAndSeasonsMatch() {
        game gs = Scene1();
        tile[] edge = Enumerable.Range(0, 8).Select(j => Row(j)[0]).ToArray();
        // 5 matches 5, 34 matches 37 and 38 matches 41, but 37 does not match 38. Three pairs go,
        // leaving 138 tiles with the last tile selected.
        int[] faces = { 5, 5, 34, 37, 38, 41, 37, 38 };
        for (int i = 0; i < 8; i++) {
            edge[i].type = faces[i];
            Tap(edge[i]);
        }
        Assert.Equal(138, Tiles().Length);
        Assert.True(gs.selected == edge[7].gameObject);
        Assert.Equal("selection,clearTile,selection,clearTile,selection,clearTile,selection,selection", string.Join(",", AudioSource.played));
    }

    [Fact]
    public void HintShowsAPairUntilNoneAreLeft() {
        game gs = Scene1();
        // This tap is near the bottom-right corner; the GUI sees it at (754, 453).
        Program.Command("tap 754 27");
        tile hinted = gs.hintObject.GetComponent<tile>();
        Assert.Equal(Red, Tint(gs.selected.GetComponent<tile>()));
        Assert.Equal(Blue, Tint(hinted));
        Assert.Equal(2, gs.hints);
        // The shuffle button is not drawn while a pair remains.
        Assert.DoesNotContain("shuffle", GUI.drawn);
        Tap(hinted);
        Assert.Equal(142, Tiles().Length);
        Program.Command("tap 754 27");
        Program.Command("tap 754 27");
        Assert.Equal(0, gs.hints);
        // With no hints left, the Hint button is no longer drawn.
        Assert.DoesNotContain("Hint", GUI.drawn);
    }

    [Fact]
    public void ShuffleDealsTheSameFacesWhenStuck() {
        game gs = Scene1();
        Stick();
        Assert.Contains("shuffle", GUI.drawn);
        int[] faces = Tiles().Select(t => t.type).OrderBy(f => f).ToArray();
        // This tap is at the bottom-left corner; the GUI sees it at (70, 453).
        Program.Command("tap 70 27");
        Assert.Equal(2, gs.shuffles);
        Assert.Equal(faces, Tiles().Select(t => t.type).OrderBy(f => f));
        Assert.All(Tiles(), t => Assert.Same(gs.tiles[t.type], t.renderer.material.mainTexture));
    }

    [Fact]
    public void ClearAndGameOverOfferPlayAgainAndQuit() {
        Scene1();
        foreach (tile t in Tiles()) UnityEngine.Object.Destroy(t.gameObject);
        Program.Frame();
        Program.Frame();
        Assert.Equal(new[] { "clear", "playagain", "quit" }, GUI.drawn);
        // The GUI sees this tap at (400, 321), and the tap restarts the board with 144 tiles.
        Program.Command("tap 400 159");
        Assert.Equal(144, Tiles().Length);
        // With no shuffles left, being stuck ends the game.
        GameObject.Find("game").GetComponent<game>().shuffles = 0;
        Stick();
        Assert.Equal(new[] { "gameover", "playagain", "quit" }, GUI.drawn);
        // The GUI sees this tap at (400, 398).
        Program.Command("tap 400 82");
        Assert.True(Application.quit);
    }

    [Fact]
    public void BackKeyQuits() {
        Scene1();
        Program.Command("back");
        Assert.True(Application.quit);
    }

    [Fact]
    public void OneFingerOrbitsTheCamera() {
        game gs = Scene1();
        Transform cam = Camera.main.transform;
        // Forty pixels across turn the camera 25 degrees of yaw.
        Program.Command("drag 400 240 40 0");
        Assert.Equal(25, cam.eulerAngles.y, 3);
        // However far the drag goes, pitch stops at 50 degrees.
        Program.Command("drag 400 240 0 1000");
        Assert.Equal(50, cam.eulerAngles.x, 3);
        // Tapping the highest free tile with the camera tilted checks that picking works along a
        // slanted ray.
        tile t = Tiles().Where(t => t.free).OrderBy(t => t.transform.position.y).Last();
        Tap(t);
        Assert.True(gs.selected == t.gameObject);
        // Dragging back the other way, pitch stops at 89 degrees.
        Program.Command("drag 400 240 0 -1000");
        Assert.Equal(89, cam.eulerAngles.x, 3);
        Vector3 before = cam.position;
        // Two fingers moving at once leave the camera where it is.
        Program.Frame(Program.Touch(TouchPhase.Moved, 400, 240, 50, 50), Program.Touch(TouchPhase.Moved, 300, 240, 50, 50));
        Assert.Equal(before, cam.position);
    }
}
