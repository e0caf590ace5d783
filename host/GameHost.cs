// Stand-in for the Unity player (not part of the game): builds the scene, runs the frames (60 a game second)
// and turns typed commands into the input a player gives: clicks, keys, mouse moves, drags, the wheel,
// text typed into fields. Exceptions thrown out of a frame are printed and the frames go on, as in Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class GameHost
{
    // Where command echoes, `screen` output and exception reports go (the engine prints Debug.Log itself).
    public static TextWriter Out = Console.Out;

    // True once `quit`, the end of the input or Application.Quit ended the session.
    public static bool Ended { get; private set; }

    public const string Commands =
        "wait N | click NAME | key KEY [N] | hold KEY | release KEY | mouse X Y [B] | drag X1 Y1 X2 Y2 [B] | scroll D | type NAME TEXT | screen | quit";

    // A new session: forget everything, then create the scene (its Awake and OnEnable run at its end).
    public static void Boot()
    {
        Engine.Reset();
        Ended = false;
        Engine.BeginScene();
        try
        {
            GameScene.Build();
        }
        finally
        {
            Guard(Engine.EndScene);
        }
    }

    // Runs one command line; prints it first, prefixed with "> ".
    public static void Run(string commandLine)
    {
        if (commandLine == null) return;
        string line = commandLine.Trim();
        if (line.Length == 0) return;
        Out.WriteLine("> " + line);
        if (Ended) { Out.WriteLine("the game has ended"); return; }
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (a[0].ToLowerInvariant())
            {
                case "wait": Frames(Int(a, 1)); break;
                case "click": Click(Rest(line, 1)); break;
                case "key": Key(a); break;
                case "hold": Hold(a, true); break;
                case "release": Hold(a, false); break;
                case "mouse": Mouse(a); break;
                case "drag": Drag(Float(a, 1), Float(a, 2), Float(a, 3), Float(a, 4), a.Length > 5 ? Button(a, 5) : 0); break;
                case "scroll": Input.SetScrollWheel(Float(a, 1)); Frames(1); break;
                case "type": Type(a.Length > 1 ? a[1] : "", Rest(line, 2)); break;
                case "screen": Out.Write(Screen()); break;
                case "quit": Quit(); break;
                default: Out.WriteLine("unknown command; commands: " + Commands); break;
            }
        }
        catch (FormatException e)
        {
            Out.WriteLine(e.Message + "; commands: " + Commands);
        }
    }

    // OnApplicationQuit on every active behaviour, then the session is over.
    public static void Quit()
    {
        if (Ended) return;
        Guard(Engine.Quit);
        Ended = true;
    }

    // ---- input ----

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Ended; i++)
        {
            Guard(Engine.Frame);
            if (Engine.quitRequested)
            {
                Out.WriteLine("Application.Quit was called");
                Quit();
            }
        }
    }

    static void Press(int button, Vector3 at)
    {
        Input.mousePosition = at;
        Input.SetMouseButton(button, true);
        Frames(1);
        Input.SetMouseButton(button, false);
        Frames(1);
    }

    static void Click(string name)
    {
        GameObject target = null;
        foreach (GameObject go in ActiveObjects())
        {
            Selectable b = (Selectable)go.GetComponent<Button>() ?? (Selectable)go.GetComponent<Toggle>() ?? go.GetComponent<Slider>();
            if (b == null || !b.enabled) continue;
            if (go.name == name) { target = go; break; }
            if (target == null && LabelOf(go) == name) target = go; // a button without its own name: by its label
        }
        if (target == null)
        {
            Out.WriteLine("no active button named " + name);
            return;
        }
        Rect r = ScreenRect(target);
        Press(0, new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0));
    }

    static KeyCode KeyArg(string[] a)
    {
        if (a.Length < 2 || !Enum.TryParse(a[1], true, out KeyCode key))
            throw new FormatException(a[0] + ": a KeyCode name is needed (e.g. Escape, Space, W, F5)");
        return key;
    }

    static void Key(string[] a)
    {
        KeyCode key = KeyArg(a);
        int n = a.Length > 2 ? Int(a, 2) : 1;
        Input.SetKey(key, true);
        Frames(n);
        Input.SetKey(key, false);
        Frames(1);
    }

    // Press a key and keep it held (a modifier for the next commands), or let it go; one frame runs.
    static void Hold(string[] a, bool held)
    {
        Input.SetKey(KeyArg(a), held);
        Frames(1);
    }

    static void Mouse(string[] a)
    {
        Vector3 at = new Vector3(Float(a, 1), Float(a, 2), 0);
        if (a.Length > 3)
        {
            Press(Button(a, 3), at);
            return;
        }
        Input.mousePosition = at;
        Frames(1);
    }

    static int Button(string[] a, int i)
    {
        int button = Int(a, i);
        if (button < 0 || button > 2) throw new FormatException(a[0] + ": the button is 0 (left), 1 (right) or 2 (middle)");
        return button;
    }

    static void Drag(float x1, float y1, float x2, float y2, int button)
    {
        const int steps = 10;
        Input.mousePosition = new Vector3(x1, y1, 0);
        Frames(1);
        Input.SetMouseButton(button, true);
        Frames(1);
        for (int i = 1; i <= steps; i++)
        {
            float t = (float)i / steps;
            Input.mousePosition = new Vector3(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t, 0);
            Frames(1);
        }
        Input.SetMouseButton(button, false);
        Frames(1);
    }

    static void Type(string name, string text)
    {
        foreach (GameObject go in ActiveObjects())
        {
            InputField field = go.GetComponent<InputField>();
            if (go.name == name && field != null)
            {
                field.text = text;
                return;
            }
        }
        Out.WriteLine("no active input field named " + name);
    }

    // ---- what the screen shows ----

    // Active buttons (name, label, screen rect; disabled ones marked; their image's colour when not white), the
    // other non-empty texts, the world sprites on screen, the circles and things on screen (also those whose
    // art is missing), the cursor and the sounds playing.
    public static string Screen()
    {
        var buttons = new StringBuilder();
        var texts = new StringBuilder();
        var sprites = new StringBuilder();
        var playing = new StringBuilder();
        var world = new List<string>();
        var worldAt = new Dictionary<string, List<string>>();
        var inButtons = new HashSet<GameObject>();
        List<GameObject> all = ActiveObjects();
        foreach (GameObject go in all)
        {
            Button b = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            Slider slider = go.GetComponent<Slider>();
            if (b == null && (toggle != null && toggle.enabled || slider != null && slider.enabled))
            {
                // Toggles and sliders with their state: what the settings menu shows.
                Rect sr = ScreenRect(go);
                buttons.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} at {1:0},{2:0} size {3:0}x{4:0}: {5}",
                    go.name, sr.x + sr.width / 2, sr.y + sr.height / 2, sr.width, sr.height,
                    toggle != null ? (toggle.isOn ? "on" : "off") : string.Format(CultureInfo.InvariantCulture,
                        "{0:0.##} of {1:0.##}..{2:0.##}", slider.value, slider.minValue, slider.maxValue)));
            }
            if (b == null) continue;
            foreach (Text t in go.GetComponentsInChildren<Text>()) inButtons.Add(t.gameObject);
            Rect r = ScreenRect(go);
            Image image = go.GetComponent<Image>();
            buttons.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} \"{1}\" at {2:0},{3:0} size {4:0}x{5:0}{6}{7}",
                go.name, OneLine(LabelOf(go) ?? ""), r.x + r.width / 2, r.y + r.height / 2, r.width, r.height,
                !b.enabled ? " (disabled)" : b.interactable ? "" : " (not interactable)",
                image != null && image.color != Color.white ? " " + image.color : ""));
        }
        Camera cam = Camera.main;
        foreach (GameObject go in all)
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && !inButtons.Contains(go) && text.color.a > 0 && !string.IsNullOrWhiteSpace(text.text))
                texts.AppendLine("  " + TextName(go) + ": " + OneLine(text.text));
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            if (sr != null && sr.enabled && sr.sprite != null && cam != null)
            {
                Vector3 p = cam.WorldToScreenPoint(go.transform.position);
                if (OnScreen(p))
                    sprites.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} [{1}] at {2:0},{3:0}", TextName(go), SpriteName(sr.sprite), p.x, p.y));
            }
            if (cam != null && (go.CompareTag("Circle") || go.CompareTag("Thing")))
                World(go, cam, world, worldAt);
            foreach (AudioSource a in go.GetComponents<AudioSource>())
                if (a.enabled && a.isPlaying)
                    playing.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} volume {1:0.##} {2}", a.clip.name, a.volume, a.loop ? "looping" : "once"));
        }
        var s = new StringBuilder();
        s.Append("buttons:\n").Append(buttons);
        s.Append("texts:\n").Append(texts);
        s.Append("sprites:\n").Append(sprites);
        s.Append("world:\n");
        foreach (string what in world)
        {
            List<string> at = worldAt[what];
            s.Append("  ").Append(what).Append(at.Count > 1 ? " x" + at.Count : "").Append(" at ").Append(string.Join(" ", at)).Append('\n');
        }
        s.Append("cursor: ").Append(Cursor.texture?.name).Append('\n');
        s.Append("playing:\n").Append(playing);
        return s.ToString().Replace("\r\n", "\n");
    }

    // A circle or thing on screen whose visual is shown: what it is (a discovered circle by its place in
    // General.circles), its owner, its first shown sprite ("-" when its art is missing) and its screen
    // position; alike ones share a line.
    static void World(GameObject go, Camera cam, List<string> world, Dictionary<string, List<string>> worldAt)
    {
        SpriteRenderer shown = null;
        foreach (SpriteRenderer r in go.GetComponentsInChildren<SpriteRenderer>())
            if (r.enabled) { shown = r; break; }
        if (shown == null) return;
        Vector3 p = cam.WorldToScreenPoint(go.transform.position);
        if (!OnScreen(p)) return;
        string what;
        Circle circle = go.GetComponent<Circle>();
        Thing thing = go.GetComponent<Thing>();
        if (circle != null)
            what = circle.isVisible <= 0 ? "undiscovered circle"
                : "circle " + circle.general.circles.IndexOf(circle) + (circle.owner != null ? " of " + circle.owner.playerType.name : "");
        else if (thing != null && thing.thingType != null)
            what = thing.thingType.name + (thing.player != null ? " of " + thing.player.playerType.name : "");
        else
            what = go.name;
        what += " [" + (shown.sprite == null ? "-" : SpriteName(shown.sprite)) + "]";
        if (!worldAt.ContainsKey(what))
        {
            world.Add(what);
            worldAt[what] = new List<string>();
        }
        worldAt[what].Add(string.Format(CultureInfo.InvariantCulture, "{0:0},{1:0}", p.x, p.y));
    }

    static bool OnScreen(Vector3 p) =>
        p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height;

    // A sprite's own name, else its texture's.
    static string SpriteName(Sprite s) => s.name != "" || s.texture == null ? s.name : s.texture.name;

    // An object's name, after its parent's when the name alone says little ("Text", "Visual", ...).
    static string TextName(GameObject go)
    {
        string n = go.name;
        Transform parent = go.transform.parent;
        bool generic = n.StartsWith("Text") || n == "Label" || n == "Title" || n == "Visual" || n.EndsWith("(Clone)");
        return generic && parent != null ? parent.name + "/" + n : n;
    }

    // ---- helpers ----

    // Scene objects active in the hierarchy, depth first from the root objects (the order they are drawn).
    static List<GameObject> ActiveObjects()
    {
        var result = new List<GameObject>();
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if (go.transform.parent == null) Walk(go.transform, result);
        return result;
    }

    static void Walk(Transform t, List<GameObject> result)
    {
        if (!t.gameObject.activeSelf) return;
        result.Add(t.gameObject);
        foreach (Transform child in t) Walk(child, result);
    }

    static string LabelOf(GameObject go)
    {
        Transform t = go.transform.Find("Text");
        Text label = t != null ? t.GetComponent<Text>() : null;
        return label != null ? label.text : null;
    }

    // A UI object's rect in screen pixels: its position is the centre, its size sizeDelta times its scale.
    static Rect ScreenRect(GameObject go)
    {
        RectTransform rt = go.GetComponent<RectTransform>();
        Vector2 size = rt != null ? rt.sizeDelta : Vector2.zero;
        Vector3 scale = go.transform.lossyScale;
        Vector3 c = go.transform.position;
        float w = size.x * scale.x, h = size.y * scale.y;
        return new Rect(c.x - w / 2, c.y - h / 2, w, h);
    }

    static string OneLine(string s) => s.Replace("\r", "").Replace("\n", "\\n");

    static string Rest(string line, int skipWords)
    {
        string s = line;
        for (int i = 0; i < skipWords; i++)
        {
            s = s.TrimStart();
            int space = s.IndexOfAny(new[] { ' ', '\t' });
            s = space < 0 ? "" : s.Substring(space);
        }
        return s.Trim();
    }

    static int Int(string[] a, int i)
    {
        if (a.Length <= i || !int.TryParse(a[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
            throw new FormatException(a[0] + ": a whole number is needed as argument " + i);
        return v;
    }

    static float Float(string[] a, int i)
    {
        if (a.Length <= i || !float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
            throw new FormatException(a[0] + ": a number is needed as argument " + i);
        return v;
    }

    // Runs engine work. An exception that comes out of it is printed (type, message, first stack lines), as
    // Unity's console shows it; those the engine catches itself (thrown by an Awake, Update, ...) it logs.
    static void Guard(Action work)
    {
        try
        {
            work();
        }
        catch (Exception e)
        {
            Exception inner = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            Out.WriteLine("Exception: " + inner.GetType().Name + ": " + inner.Message);
            Stack(inner);
        }
    }

    static void Stack(Exception e)
    {
        string[] stack = (e.StackTrace ?? "").Split('\n');
        for (int i = 0, shown = 0; i < stack.Length && shown < 5; i++)
        {
            string line = stack[i].Trim();
            if (line.Length == 0 || line.StartsWith("at System.")) continue;
            Out.WriteLine("    " + line);
            shown++;
        }
    }
}
