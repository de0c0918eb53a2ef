// A plain stand-in for the Unity engine, which cannot run here: only the members that src/ and
// example/ call. Engine holds the scene's objects and runs the frame loop for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 660, 661
namespace UnityEngine;

public static class Engine {
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<(MonoBehaviour b, IEnumerator e)> routines = new List<(MonoBehaviour, IEnumerator)>();
    internal static List<GameObject> doomed = new List<GameObject>();

    internal static void Call(object o, string method) {
        // GetMethod with a bare name finds only public methods, so a private Start or Update is
        // never called in this stub, whereas Unity calls them whatever their access.
        o.GetType().GetMethod(method)?.Invoke(o, null);
    }
    static void Each(List<MonoBehaviour> bs, string method) {
        foreach (MonoBehaviour b in bs) if (b) Call(b, method);
    }
    public static void Frame(float dt) {
        Time.deltaTime = dt;
        List<MonoBehaviour> bs = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        foreach (MonoBehaviour b in bs) {
            if (!b.started) {
                b.started = true;
                Call(b, "Start");
            }
        }
        Each(bs, "Update");
        foreach (var r in routines.ToList()) {
            // The value a coroutine yields is ignored here, so every yield waits exactly one
            // frame, even WaitForSeconds, which in Unity waits for that much time.
            if (!r.b || !r.e.MoveNext()) routines.Remove(r);
        }
        Each(bs, "LateUpdate");
        GUI.drawn.Clear();
        // OnGUI runs once per frame in this stub; Unity calls it once or more each frame, for
        // layout and again for each input event.
        Each(bs, "OnGUI");
        foreach (GameObject g in doomed) g.Kill();
        doomed.Clear();
    }
    public static void Clear() {
        foreach (GameObject g in objects.ToList()) g.Kill();
        routines.Clear();
        doomed.Clear();
    }
}

public class Object {
    public string name;
    internal bool dead;

    static bool Alive(Object o) => o is { dead: false };
    public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => Alive(o);

    public static void Destroy(GameObject g) {
        Engine.doomed.Add(g);
    }
    public static Object[] FindObjectsOfType(Type type) {
        Component[] found = Engine.objects.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        Object[] typed = (Object[])Array.CreateInstance(type, found.Length);
        Array.Copy(found, typed, found.Length);
        return typed;
    }
}

public class GameObject : Object {
    public Transform transform = new Transform();
    internal List<Component> components = new List<Component>();

    public GameObject(string name) {
        this.name = name;
        transform.gameObject = this;
        components.Add(transform);
        Engine.objects.Add(this);
    }
    public Renderer renderer => GetComponent<Renderer>();
    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new() {
        T c = new T { gameObject = this };
        components.Add(c);
        if (c is BoxCollider box) Physics.boxes.Add(box);
        Engine.Call(c, "Awake");
        return c;
    }
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name);
    internal void Kill() {
        dead = true;
        foreach (Component c in components) c.dead = true;
        Engine.objects.Remove(this);
        Physics.boxes.RemoveAll(b => b.dead);
    }
}

public class Component : Object {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public Renderer renderer => GetComponent<Renderer>();
    public AudioSource audio => GetComponent<AudioSource>();
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component {
    internal bool started;

    public void StartCoroutine(IEnumerator routine) {
        if (routine.MoveNext()) Engine.routines.Add((this, routine));
    }
}

public class Transform : Component {
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 eulerAngles => rotation.eulerAngles;
    public Vector3 up => rotation * new Vector3(0, 1, 0);
    public Vector3 right => rotation * new Vector3(1, 0, 0);
}

public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) {
        this.x = x;
        this.y = y;
    }
}

public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    /// <summary>
    /// A zero vector gives NaN components here, whereas Unity's normalized returns the zero vector.
    /// </summary>
    public Vector3 normalized => this * (1 / MathF.Sqrt(Dot(this, this)));
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

// Kept as Unity's Euler angles in degrees: turned about z, then x, then y.
public struct Quaternion {
    Vector3 angles;

    public static Quaternion Euler(float x, float y, float z) => new Quaternion { angles = new Vector3(x, y, z) };
    /// <summary>
    /// The angles come back as they were given, only wrapped to 0 to 360. Unity rebuilds them from
    /// the rotation, so Euler(100, 0, 0) reads back there as (80, 180, 180).
    /// </summary>
    public Vector3 eulerAngles => new Vector3(Wrap(angles.x), Wrap(angles.y), Wrap(angles.z));
    static float Wrap(float a) => (a % 360 + 360) % 360;
    public static Vector3 operator *(Quaternion q, Vector3 v) {
        float r = MathF.PI / 180, cx = MathF.Cos(q.angles.x * r), sx = MathF.Sin(q.angles.x * r);
        float cy = MathF.Cos(q.angles.y * r), sy = MathF.Sin(q.angles.y * r);
        float cz = MathF.Cos(q.angles.z * r), sz = MathF.Sin(q.angles.z * r);
        v = new Vector3(v.x * cz - v.y * sz, v.x * sz + v.y * cz, v.z);
        v = new Vector3(v.x, v.y * cx - v.z * sx, v.y * sx + v.z * cx);
        return new Vector3(v.x * cy + v.z * sy, v.y, v.z * cy - v.x * sy);
    }
}

public struct Color {
    public float r, g, b;
    public Color(float r, float g, float b) {
        this.r = r;
        this.g = g;
        this.b = b;
    }
    public static Color white => new Color(1, 1, 1);
}

public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }
    public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
}

public static class Mathf {
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
}

public static class Random {
    static System.Random rng = new System.Random();
    public static int Range(int min, int max) => rng.Next(min, max);
}

public static class Time {
    public static float deltaTime;
}

public enum TouchPhase { Began, Moved, Ended, Canceled }
public enum KeyCode { Escape }

public struct Touch {
    public TouchPhase phase;
    public Vector2 position, deltaPosition;
}

public static class Input {
    public static Touch[] touches = new Touch[0];
    public static KeyCode? keyUp;
    public static bool GetKeyUp(KeyCode key) => keyUp == key;
}

public struct Ray {
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) {
        this.origin = origin;
        this.direction = direction;
    }
}

public struct RaycastHit {
    public BoxCollider collider;
}

// An axis-aligned box of the given size around its object's position.
public class BoxCollider : Component {
    public Vector3 size;
}

public static class Physics {
    internal static List<BoxCollider> boxes = new List<BoxCollider>();

    public static bool Raycast(Vector3 origin, Vector3 direction, float distance) {
        return Raycast(new Ray(origin, direction), out RaycastHit hit, distance);
    }
    // Nearest box the ray enters within distance; a box that holds the origin is not hit.
    public static bool Raycast(Ray ray, out RaycastHit hit, float distance) {
        hit = new RaycastHit();
        foreach (BoxCollider box in boxes) {
            Vector3 lo = box.transform.position - box.size * 0.5f, hi = box.transform.position + box.size * 0.5f;
            float near = 0, far = distance;
            bool inside = true;
            for (int i = 0; i < 3 && near <= far; i++) {
                float o = ray.origin[i], d = ray.direction[i];
                inside &= o > lo[i] && o < hi[i];
                if (d == 0) {
                    if (o < lo[i] || o > hi[i]) near = float.MaxValue;
                    continue;
                }
                float a = (lo[i] - o) / d, b = (hi[i] - o) / d;
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            if (near <= far && !inside) {
                distance = near;
                hit.collider = box;
            }
        }
        return hit.collider != null;
    }
}

// Perspective, 60 degrees of vertical view on the 800x480 screen, origin bottom-left.
public class Camera : Component {
    static readonly float tan = MathF.Tan(MathF.PI / 6), aspect = 800f / 480f;

    /// <summary>
    /// The first object holding any Camera counts as main here; Unity picks the enabled camera
    /// tagged MainCamera.
    /// </summary>
    public static Camera main => Engine.objects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    public Ray ScreenPointToRay(Vector3 p) {
        Vector3 d = transform.rotation * new Vector3((p.x / 400 - 1) * tan * aspect, (p.y / 240 - 1) * tan, 1);
        return new Ray(transform.position, d.normalized);
    }
    public Vector3 WorldToScreenPoint(Vector3 p) {
        Vector3 v = p - transform.position;
        float z = Vector3.Dot(v, transform.rotation * new Vector3(0, 0, 1));
        return new Vector3((Vector3.Dot(v, transform.right) / (z * tan * aspect) + 1) * 400, (Vector3.Dot(v, transform.up) / (z * tan) + 1) * 240, z);
    }
}

public class Texture2D : Object { }
public class GUISkin : Object { }
public class AudioClip : Object { }

public class Material {
    public Color color = Color.white;
    public Texture2D mainTexture;
}

public class Renderer : Component {
    public Material material = new Material();
}

public class AudioSource : Component {
    public static List<string> played = new List<string>();
    public void PlayOneShot(AudioClip clip) {
        played.Add(clip.name);
    }
}

public enum ScaleMode { StretchToFill }

// Each call notes what it drew this frame; a Button is pressed when this frame's click, origin
// top-left, falls in its rect.
public static class GUI {
    public static GUISkin skin;
    public static Vector2? click;
    public static List<string> drawn = new List<string>();

    public static bool Button(Rect r, string text, string style) {
        drawn.Add(style);
        return click is Vector2 p && r.Contains(p);
    }
    public static void Label(Rect r, string text, string style) {
        drawn.Add(style);
    }
    public static void DrawTexture(Rect r, Texture2D texture, ScaleMode mode, bool alphaBlend, float aspect) {
        drawn.Add(texture.name);
    }
}

public static class Application {
    public static int? levelToLoad;
    public static bool quit;
    public static void LoadLevel(int level) {
        levelToLoad = level;
    }
    public static void Quit() {
        quit = true;
    }
}
