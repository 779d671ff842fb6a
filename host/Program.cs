// The start: does Unity's part for the game scripts. It loads the first scene ("Load"), runs frames
// at a fixed step and reads the player's commands from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    static readonly HashSet<GameObject> held = new HashSet<GameObject>();

    public static void Main(string[] args)
    {
        Start(args.Length > 1 && args[0] == "--platform" ? args[1] : null);
        string line;
        while ((line = Console.ReadLine()) != null && Run(line)) { }
    }

    public static void Start(string platform)
    {
        Scenes.platform = platform == null ? default : Enum.Parse<PlatformType>(platform, true);
        SceneManager.builder = Scenes.Build;
        SceneManager.LoadScene("Load");
        Wait(1);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Engine.FrameStep); i++) Engine.Frame();
    }

    // Runs one command; false when the player quits.
    public static bool Run(string line)
    {
        line = line.Trim();
        if (line == "" || line.StartsWith("#")) return true;
        Console.WriteLine("> " + line);
        var p = line.Split(' ', 2);
        string rest = p.Length > 1 ? p[1] : "";
        Engine.Guard(() =>
        {
            switch (p[0])
            {
                case "quit": break;
                case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "show": Show(rest); break;
                case "click": Click(Find(rest)); break;
                case "drag": Drag(rest); break;
                case "release": Release(Find(rest)); break;
                case "send": Send(rest); break;
                case "add": Add(rest); break;
                case "type": Type(rest); break;
                default: Console.WriteLine("commands: click NAME[#N], drag NAME DX DY, release NAME, wait SECONDS, show [NAME], send NAME METHOD [ARG], add NAME COMPONENT [FIELD=VALUE ...], type digit|phone TEXT, quit"); break;
            }
        });
        return p[0] != "quit";
    }

    // The active object of that name; NAME#2 is the second of several.
    public static GameObject Find(string name)
    {
        int n = 1, i = name.LastIndexOf('#');
        if (i > 0 && int.TryParse(name.Substring(i + 1), out n)) name = name.Substring(0, i); else n = 1;
        var all = Engine.Objects.Where(g => g.name == name && g.activeInHierarchy).ToList();
        if (all.Count < n) throw new Exception("no active object " + name);
        return all[n - 1];
    }

    static PointerEventData At(GameObject g, float dx = 0, float dy = 0) => new PointerEventData { position = (Vector2)g.transform.position + new Vector2(dx, dy) };

    // True when the press at the pointer is taken by what lies on top of the object, as Unity's
    // EventSystem finds it: an active Graphic with raycastTarget on, drawn later in the hierarchy
    // (parents before children, later siblings on top) and not inside the object, whose rect (its
    // world position with its size around it) holds the point.
    static bool Covered(GameObject g, PointerEventData e)
    {
        var order = new List<Transform>();
        foreach (var r in Engine.Objects.Where(o => o.transform.parent == null && o.activeInHierarchy).ToList()) Walk(r.transform, order);
        var cover = order.Skip(order.IndexOf(g.transform) + 1)
            .Where(t => t is RectTransform rt && !Inside(t, g.transform)
                && Mathf.Abs(e.position.x - rt.position.x) <= rt.sizeDelta.x / 2 && Mathf.Abs(e.position.y - rt.position.y) <= rt.sizeDelta.y / 2)
            .Select(t => t.GetComponent<Graphic>())
            .LastOrDefault(c => c != null && c.enabled && c.raycastTarget);
        if (cover != null) Console.WriteLine(g.name + " is covered by " + cover.name);
        return cover != null;
    }

    static void Walk(Transform t, List<Transform> order)
    {
        if (!t.gameObject.activeSelf) return;
        order.Add(t);
        for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), order);
    }

    static bool Inside(Transform t, Transform g)
    {
        for (; t != null; t = t.parent) if (t == g) return true;
        return false;
    }

    // Pointer down and up on the object, as Unity's EventSystem sends them, with the mouse button
    // down for that frame.
    public static void Click(GameObject g)
    {
        Input.mouseDown[0] = true;
        var e = At(g);
        if (!Covered(g, e))
        {
            foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
            foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
        }
        Engine.Frame();
    }

    // Holds a pointer on the object at an offset (pixels) from its centre.
    static void Drag(string rest)
    {
        var p = rest.Split(' ');
        var g = Find(string.Join(" ", p.Take(p.Length - 2)));
        var e = At(g, float.Parse(p[p.Length - 2], CultureInfo.InvariantCulture), float.Parse(p[p.Length - 1], CultureInfo.InvariantCulture));
        if (!held.Contains(g))
        {
            Input.mouseDown[0] = true;
            if (Covered(g, e)) { Engine.Frame(); return; }
            held.Add(g);
            foreach (var h in g.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
        }
        Input.touchCount = held.Count;
        foreach (var h in g.GetComponents<IDragHandler>()) h.OnDrag(e);
        Engine.Frame();
    }

    // Lets go of the pointer held on the object; a press that was covered holds nothing.
    static void Release(GameObject g)
    {
        if (held.Remove(g))
            foreach (var h in g.GetComponents<IPointerUpHandler>()) h.OnPointerUp(At(g));
        Input.touchCount = held.Count;
        Engine.Frame();
    }

    // A native message to a GameObject, as UnitySendMessage does.
    static void Send(string rest)
    {
        var p = rest.Split(' ', 3);
        if (p.Length > 2) Engine.SendMessage(Find(p[0]), p[1], p[2]); else Engine.SendMessage(Find(p[0]), p[1]);
        Engine.Frame();
    }

    // Adds a component with field values, as the editor would (the object is made if missing).
    static void Add(string rest)
    {
        var p = rest.Split(' ');
        var g = Engine.Objects.FirstOrDefault(o => o.name == p[0] && o.activeInHierarchy) ?? new GameObject(p[0]);
        var type = Prefab.TypeByName(p[1]);
        var c = Engine.Build(() => g.AddComponent(type));
        foreach (var f in p.Skip(2)) { var kv = f.Split('=', 2); Prefab.SetField(c, kv[0], kv[1]); }
        Engine.Adopt(g);
        Console.WriteLine("added " + p[1] + " to " + g.name);
        Engine.Frame();
    }

    // Feeds characters to an input field's validator one by one, as the input field does.
    static void Type(string rest)
    {
        var p = rest.Split(' ', 2);
        TMP_InputValidator v = p[0] == "phone" ? new TMP_PhoneNumberValidator() : new TMP_DigitValidator();
        string text = "";
        int pos = 0;
        foreach (char ch in p.Length > 1 ? p[1] : "") v.Validate(ref text, ref pos, ch);
        Console.WriteLine("text: \"" + text + "\" caret: " + pos);
    }

    // Prints the active UI with its texts, or the subtree of the named object.
    public static void Show(string name)
    {
        if (name != "") Print(Find(name).transform, 0, true);
        else foreach (var g in Engine.Objects.Where(o => o.transform.parent == null && o.transform is RectTransform && o.activeInHierarchy).ToList())
            Print(g.transform, 0, false);
    }

    static void Print(Transform t, int depth, bool world)
    {
        if (!t.gameObject.activeSelf) return;
        var g = t.gameObject;
        string s = new string(' ', depth * 2) + g.name;
        if (g.GetComponent<UnityEngine.UI.Text>() is UnityEngine.UI.Text text && text.text != "") s += " \"" + text.text + "\"";
        if (g.GetComponent<TextMeshPro>() is TextMeshPro tmp && tmp.text != "") s += " \"" + tmp.text + "\"";
        if (g.GetComponent<UnityEngine.UI.Image>() is UnityEngine.UI.Image img && img.sprite != null) s += " <" + img.sprite.name + ">";
        if (g.GetComponents<IPointerUpHandler>().Length > 0) s += " [button]";
        if (world && !(t is RectTransform)) s += " at " + t.position;
        Console.WriteLine(s);
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1, world);
    }
}
