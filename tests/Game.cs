// Test helper: starts the game through the host as a player would, each test from a clean state.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    // The game's static state as it is before the first start.
    static readonly (FieldInfo, object)[] Statics = typeof(MyConfig).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null))).ToArray();

    protected GameTest()
    {
        Engine.Reset();
        foreach (var (f, v) in Statics)
            f.SetValue(null, v == null || v is string || v.GetType().IsValueType ? v : Activator.CreateInstance(v.GetType(), true));
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        PlayerPrefs.Reload();
        UnityEngine.Random.InitState(7);
    }

    // Saved progress before the start, e.g. ("GameCount", 5).
    protected static void Saved(params (string key, object value)[] prefs)
    {
        foreach (var (k, v) in prefs)
            if (v is int i) PlayerPrefs.SetInt(k, i); else PlayerPrefs.SetString(k, v.ToString());
    }

    // A player past the novice games, signed in today and past the sign-in hint.
    protected static void PastGuides() => Saved(("GameCount", 5), ("SigninShowNovice", 1), ("lastSiginTimer", Utils.DateTimeToStamp(DateTime.Now)));

    // What the game prints to the console while the action runs.
    protected static string Log(Action a)
    {
        var old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { a(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    // A bridge whose ads are cached or not and succeed or fail at once; it counts vibrations.
    protected class TestJsb : JsbBase
    {
        public bool cached = true, fail;
        public int vibrations;
        public override bool getIsCachedVideo() => cached;
        public override void openVibrateShort() => vibrations++;
        public override void openAdvert(AdvertType type) =>
            EventDispatcher.GameEvent.DispatchEvent(Event.advertComplate, (int)type + "," + (fail ? 0 : 1));
    }

    protected static void Start(string platform = null) => Host.Start(platform);
    protected static void Do(params string[] commands) { foreach (var c in commands) Host.Run(c); }
    protected static GameObject Obj(string name) => Host.Find(name);
    protected static bool Shown(string name) => Engine.Objects.Any(g => g.name == name && g.activeInHierarchy);
    protected static string Text(string name) => Obj(name).GetComponent<UnityEngine.UI.Text>().text;
}
