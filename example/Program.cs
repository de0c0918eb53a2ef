// Plays Unity's part for the game's scripts: builds the two scenes as the editor would hold them,
// runs the frames and turns typed commands into touches, GUI clicks and the back key.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program {
    // Tile width, height and depth, and the gap between neighbours.
    public const float W = 0.1f, H = 0.04f, D = 0.13f, Gap = 0.004f;
    /// <summary>
    /// Index of the scene now built: 0 is the title, any other number the board. Load sets it and
    /// Print shows it.
    /// </summary>
    public static int level;

    public static void Main() {
        Load(0);
        Frame();
        Print();
        // Reads until end of input. A good command prints the new state unless it asked to quit;
        // then the loop ends and the line after it reports the quit.
        for (string line; (line = Console.ReadLine()) != null;) {
            if (!Command(line)) Console.WriteLine("usage: tap X Y | drag X Y DX DY | back");
            else if (Application.quit) break;
            else Print();
        }
        if (Application.quit) Console.WriteLine("quit");
    }

    public static bool Command(string line) {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A word that is not a number becomes NaN, which empties the shape on the next line and so
        // gives the usage text.
        float[] n = w.Skip(1).Select(s => float.TryParse(s, out float f) ? f : float.NaN).ToArray();
        // The shape joins the verb to its count of numbers, so "tap 10 20" gives "tap2", while
        // "tap 10" gives "tap1" and matches nothing.
        string shape = w.Length == 0 || n.Any(float.IsNaN) ? "" : w[0] + n.Length;
        if (shape == "tap2") {
            Frame(Touch(TouchPhase.Began, n[0], n[1], 0, 0));
            // Set after the Began frame, the click lives only through the Ended frame. Its y is
            // flipped from the touch origin at the bottom to the GUI origin at the top: tap 400
            // 190 clicks at (400, 290).
            GUI.click = new Vector2(n[0], 480 - n[1]);
            Frame(Touch(TouchPhase.Ended, n[0], n[1], 0, 0));
        } else if (shape == "drag4") {
            Frame(Touch(TouchPhase.Began, n[0], n[1], 0, 0));
            // Four Moved frames each cover a quarter of the drag: "drag 400 240 40 0" passes
            // through x 410, 420, 430 and 440, each with a delta of 10.
            for (int i = 1; i <= 4; i++) Frame(Touch(TouchPhase.Moved, n[0] + n[2] * i / 4, n[1] + n[3] * i / 4, n[2] / 4, n[3] / 4));
            Frame(Touch(TouchPhase.Ended, n[0] + n[2], n[1] + n[3], 0, 0));
        } else if (shape == "back0") {
            Input.keyUp = KeyCode.Escape;
            Frame();
            // Returns at once, without the settling frames that follow a tap or drag.
            return true;
        } else return false;
        // Four empty frames let work that the scripts spread over frames, such as coroutines,
        // which step once a frame, advance before the state is printed.
        for (int i = 0; i < 4; i++) Frame();
        return true;
    }

    public static Touch Touch(TouchPhase phase, float x, float y, float dx, float dy) {
        return new Touch { phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy) };
    }

    // One frame of 0.05 s with these touches; then the level that was asked for is loaded.
    public static void Frame(params Touch[] touches) {
        // Once quit has been asked for, no further frame runs.
        if (Application.quit) return;
        Input.touches = touches;
        Engine.Frame(0.05f);
        // The key and the click each last for one frame only.
        Input.keyUp = null;
        GUI.click = null;
        // A requested level loads only after the whole frame has run on the old scene.
        if (Application.levelToLoad is int l) Load(l);
    }

    public static void Load(int l) {
        // Every object of the old scene is killed first, so nothing carries across levels.
        Engine.Clear();
        level = l;
        Application.levelToLoad = null;
        if (l == 0) {
            title t = new GameObject("title").AddComponent<title>();
            t.titleTexture = new Texture2D { name = "title" };
            t.mjSkin = new GUISkin();
            return;
        }
        GameObject g = new GameObject("game");
        g.AddComponent<AudioSource>();
        game gs = g.AddComponent<game>();
        gs.tiles = Enumerable.Range(0, 42).Select(i => new Texture2D { name = i.ToString() }).ToArray();
        gs.selection = new AudioClip { name = "selection" };
        gs.clearTile = new AudioClip { name = "clearTile" };
        gs.shuffles = 3;
        gs.hints = 3;
        // Three centred layers of 10x8, 8x6 and 4x4 tiles: 144 in all.
        for (int layer = 0; layer < 3; layer++) {
            // The column and row counts differ by even numbers, so each upper tile sits straight
            // above a lower one: column 0 of the 8-wide layer is 3.5 steps left of centre, the
            // same x as column 1 of the 10-wide layer.
            int cols = new[] { 10, 8, 4 }[layer], rows = new[] { 8, 6, 4 }[layer];
            for (int i = 0; i < cols; i++) for (int j = 0; j < rows; j++) {
                Vector3 p = new Vector3((i - (cols - 1) / 2f) * (W + Gap), layer * H, (j - (rows - 1) / 2f) * (D + Gap));
                GameObject o = new GameObject("tile");
                o.transform.position = p;
                o.AddComponent<BoxCollider>().size = new Vector3(W, H, D);
                o.AddComponent<Renderer>();
                // Points just inside the top face: 0 and 1 at its left edge, 2 and 3 at its right.
                o.AddComponent<tile>().topTrans = Enumerable.Range(0, 4).Select(k => new Transform {
                    position = p + new Vector3((k / 2 * 2 - 1) * (W / 2 - 0.005f), H / 2 - 0.005f, (k % 2 * 2 - 1) * D / 4)
                }).ToArray();
            }
        }
        GameObject cam = new GameObject("camera");
        // Turned 89 degrees about x, the camera's forward axis points almost straight down.
        cam.transform.rotation = Quaternion.Euler(89, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<touchcontroll>();
        // The orbit target is the board's centre at the middle layer's height.
        cam.AddComponent<MouseOrbit>().target = new Transform { position = new Vector3(0, H, 0) };
    }

    // The screen pixel of the centre of a tile's top face.
    public static Vector3 Screen(tile t) {
        return Camera.main.WorldToScreenPoint(t.transform.position + new Vector3(0, H / 2, 0));
    }

    public static void Print() {
        // The cast works because FindObjectsOfType builds an array of the type it is asked for.
        tile[] ts = (tile[])UnityEngine.Object.FindObjectsOfType(typeof(tile));
        Camera c = Camera.main;
        string angles = c ? $"{c.transform.eulerAngles.y:0.#} {c.transform.eulerAngles.x:0.#}" : "- -";
        Console.WriteLine($"level {level} tiles {ts.Length} camera {angles} gui {Names(GUI.drawn)} sound {Names(AudioSource.played)}");
        // Sounds are cleared after each print, so each status line lists only the sounds played
        // since the one before.
        AudioSource.played.Clear();
        foreach (tile t in ts) {
            Color k = t.renderer.material.color;
            // Plain white tiles are left out; only tinted tiles are listed, with face, pixel and
            // tint.
            if (k.r == 1 && k.g == 1 && k.b == 1) continue;
            Vector3 s = Screen(t);
            Console.WriteLine($"{t.renderer.material.mainTexture.name} {s.x:0} {s.y:0} {k.r} {k.g} {k.b}");
        }
    }

    static string Names(List<string> names) => names.Count == 0 ? "-" : string.Join(",", names);
}
