// Builds each scene's objects when SceneManager loads it, as Unity would load the scene file:
// "Load" (the start-up), "Main" (the lobby) and "SampleScene" (the match on the island).
using System;
using System.Linq;
using GPUInstancer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of each scene by name when SceneManager asks for it. Build makes the scene's
/// root objects inside Engine.Build and then passes each root to Engine.Adopt. Load, Lobby and
/// Match put the objects together from small helpers: Ui for RectTransform objects, Obj for plain
/// transforms, and Label, Button and Tap on top of them. They also fill in the fields of the
/// components the game scripts read. The static platform field has to be set before "Load" is
/// built, because Load copies it into LoadView at that point.
/// </summary>
static class Scenes
{
    /// <summary>
    /// Holds the first PlatformType member when Host starts without --platform, because default of
    /// an enum is 0. A change made after "Load" is built does not reach the LoadView that is
    /// already made.
    /// </summary>
    public static PlatformType platform;

    /// <summary>
    /// Any scene name other than the three cases throws, so the load fails instead of giving an
    /// empty scene.
    /// </summary>
    public static void Build(string scene)
    {
        var roots = Engine.Build(() =>
        {
            switch (scene)
            {
                case "Load": return new[] { Load() };
                // The Main roots are the camera, AudioManager, EventGlobal and the two roots from
                // Lobby: its Canvas and the separate roleNode.
                case "Main": return new[] { Camera(new Vector3(0, 1.2f, -4), 10), Audio(), Native() }.Concat(Lobby()).ToArray();
                case "SampleScene": return Match();
                default: throw new Exception("no scene " + scene);
            }
        });
        // Only the objects in the returned array are adopted here, so a new top-level object must
        // also be added to a scene's root list.
        foreach (var r in roots) Engine.Adopt(r);
    }

    /// <summary>
    /// When there is no parent, the object becomes a root canvas centred on the screen and sized to
    /// the whole screen, and w and h are ignored. A child keeps its local values through
    /// SetParent(parent, false) and gets a w×h rect at (x, y). Host's cover test reads this rect as
    /// position ± size/2.
    /// </summary>
    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var g = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)g.transform;
        if (parent == null) rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f);
        else rt.SetParent(parent, false);
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = parent == null ? new Vector2(Screen.width, Screen.height) : new Vector2(w, h);
        return g;
    }

    /// <summary>
    /// For a root object the local position is the world position.
    /// </summary>
    static GameObject Obj(string name, Transform parent, Vector3 pos)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = pos;
        return g;
    }

    /// <summary>
    /// Labels are 200×50, so a label on top of a button can block presses on it if its Text is a
    /// raycast target.
    /// </summary>
    static Text Label(string name, Transform parent, float x, float y, string text = "")
    {
        var t = Ui(name, parent, x, y, 200, 50).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Every button is 160×80 and carries an Image (a Graphic) and a ButtonCom. For example,
    /// btnSignin at (-300, 400) takes presses within 80 px horizontally and 40 px vertically of
    /// that point.
    /// </summary>
    static GameObject Button(string name, Transform parent, float x, float y, Component target, string method)
    {
        var g = Ui(name, parent, x, y, 160, 80);
        g.AddComponent<Image>();
        Tap(g, target, method);
        return g;
    }

    // The project's ButtonCom, its OnTap naming the handler as the scene file would.
    static void Tap(GameObject g, Component target, string method)
    {
        // Each call appends one persistent call. The method string must match the handler's name
        // on the target exactly; nothing here checks it.
        g.AddComponent<ButtonCom>().OnTap.calls.Add(new UnityEngine.Events.PersistentCall { target = target, method = method });
    }

    /// <summary>
    /// Pitch is the rotation in degrees about X. The MainCamera tag lets code that looks up the
    /// camera by tag find it.
    /// </summary>
    static GameObject Camera(Vector3 pos, float pitch)
    {
        var g = Obj("MainCamera", null, pos);
        g.tag = "MainCamera";
        g.transform.rotation = Quaternion.Euler(pitch, 0, 0);
        g.AddComponent<Camera>();
        return g;
    }

    /// <summary>
    /// Each scene builds its own AudioManager, and only the music source loops.
    /// </summary>
    static GameObject Audio()
    {
        var g = Obj("AudioManager", null, Vector3.zero);
        var am = g.AddComponent<AudioManager>();
        am.MusicPlayer = Obj("music", g.transform, Vector3.zero).AddComponent<AudioSource>();
        am.SoundPlayer = Obj("sound", g.transform, Vector3.zero).AddComponent<AudioSource>();
        am.MusicPlayer.loop = true;
        return g;
    }

    // The receiver of the native answers (UnitySendMessage).
    static GameObject Native()
    {
        // Host.Send finds its receiver by object name, so native answers reach EventGlobal only
        // while the name stays as it is.
        var g = Obj("EventGlobal", null, Vector3.zero);
        g.AddComponent<EventGlobal>();
        return g;
    }

    /// <summary>
    /// The loading screen is a single canvas with a 600×30 slider 500 px below its centre.
    /// </summary>
    static GameObject Load()
    {
        var canvas = Ui("Canvas", null);
        var view = canvas.AddComponent<LoadView>();
        view.platform = platform;
        view.slider = Ui("slider", canvas.transform, 0, -500, 600, 30).AddComponent<Slider>();
        return canvas;
    }

    /// <summary>
    /// The lobby canvas holds the buttons, the panels and the coin display. roleNode is made as a
    /// separate root outside the canvas.
    /// </summary>
    static GameObject[] Lobby()
    {
        var canvas = Ui("Canvas", null);
        var t = canvas.transform;
        var main = canvas.AddComponent<UIMainCtrl>();
        main.btnSignin = Button("btnSignin", t, -300, 400, main, "onSigninClick");
        // The red dots are children of their buttons. Covered skips objects inside the pressed
        // object, so a dot never blocks its own button.
        main.signinRed = Ui("signinRed", main.btnSignin.transform, 60, 30, 20, 20);
        main.btnSkin = Button("btnSkin", t, -300, 250, main, "onSkinClick");
        main.skinRed = Ui("skinRed", main.btnSkin.transform, 60, 30, 20, 20);
        main.btnStart = Button("btnStart", t, 0, -450, main, "onStartClick");
        // btnSetting and btnFree are not stored on UIMainCtrl; they are reached only through their
        // tap calls.
        Button("btnSetting", t, 300, 550, main, "onSettingClick");
        Button("btnFree", t, 300, 400, main, "onFreeClick");

        main.PropertyPanel = Ui("PropertyPanel", t, 0, -300, 700, 160);
        main.propertyItems = new PropertyItem[3];
        string[] names = { "propAttack", "propHp", "propSpeed" };
        GrowType[] types = { GrowType.Attack, GrowType.Hp, GrowType.Speed };
        for (int i = 0; i < 3; i++)
        {
            // The x position -220 + 220*i places the three items at -220, 0 and 220 across the
            // 700-wide panel.
            var item = Ui(names[i], main.PropertyPanel.transform, -220 + 220 * i, 0, 200, 150);
            var p = main.propertyItems[i] = item.AddComponent<PropertyItem>();
            p.growType = types[i];
            p.desLabel = Label("des", item.transform, 0, 40);
            p.coinLabel = Label("cost", item.transform, 0, -40);
            p.coinSp = Ui("coinIcon", item.transform, -60, -40, 30, 30);
            // The coin icon and the ad icon share the same spot.
            p.adSp = Ui("adIcon", item.transform, -60, -40, 30, 30);
            p.red = Ui("red", item.transform, 90, 65, 20, 20);
            item.AddComponent<Image>();
            // The item itself gets the Image and the tap, so a press on the item runs
            // PropertyItem's handler, which is named "onCllick" as written.
            Tap(item, p, "onCllick");
        }

        // This button is built by hand rather than through Button so its Image can be kept as
        // trial.iconSp and its tap can target BtnWeaponStart.
        main.btnWeapon = Ui("btnWeapon", t, -300, 100, 160, 80);
        var trial = main.btnWeapon.AddComponent<BtnWeaponStart>();
        trial.iconSp = main.btnWeapon.AddComponent<Image>();
        Tap(main.btnWeapon, trial, "OnClick");
        // btnSkip lies inside btnWeapon, so it is skipped when deciding whether btnWeapon is
        // covered. Its top edge is at y=70 relative to the canvas, below btnWeapon's centre at
        // 100.
        Button("btnSkip", main.btnWeapon.transform, 0, -70, trial, "OnSkipAdClick");

        main.roleNode = Obj("roleNode", null, Vector3.zero);
        var ro = Ui("roleRotation", t, 0, 100, 400, 500);
        main.roleRo = ro.AddComponent<UIModelRotation>();

        main.coinPlane = Ui("CoinPlane", t, 200, 580, 200, 60);
        main.coinPlane.AddComponent<CoinPlane>().coinText = Label("coin", main.coinPlane.transform, 0, 0);
        // The 100×100 "bottom" object has no Graphic, so Host's cover test never picks it.
        Ui("bottom", t);
        return new[] { canvas, main.roleNode };
    }

    /// <summary>
    /// The match scene holds a camera rig, the HUD, the game and stage controllers, the dinosaur
    /// zones and the speed props. Every top-level object is returned so that Build adopts it.
    /// </summary>
    static GameObject[] Match()
    {
        // The camera rig: CameraFollow on the ground with the role, the camera above and behind it.
        var rig = Obj("CameraRig", null, Vector3.zero);
        rig.AddComponent<CameraFollow>();
        // The camera sits 12 up and 8 behind the rig, pitched down 55°, and moves with whatever
        // moves the rig.
        Camera(new Vector3(0, 12, -8), 55).transform.SetParent(rig.transform, false);

        // The HUD canvas named "Canvas" with GameView.
        var canvas = Ui("Canvas", null);
        var t = canvas.transform;
        var view = canvas.AddComponent<GameView>();
        view.countDown = Label("countDown", t, 0, 600);
        view.killNum = Label("killNum", t, 300, 600);
        view.gameRankList = Ui("rankList", t, -220, 450, 300, 200);
        // The prefab is loaded from Resources at build time, and the result is stored as it is.
        view.gameRankItemFab = Resources.Load<GameObject>("Prefab/GameRankItem");
        view.keyNode = Ui("keys", t, 250, 500, 150, 50);
        // This makes key1 to key3 at x = -50, 0 and 50 under keyNode, each with an "on" child.
        // Only keyNode is handed to GameView.
        for (int i = 0; i < 3; i++) Ui("on", Ui("key" + (i + 1), view.keyNode.transform, -50 + 50 * i, 0, 40, 40).transform, 0, 0, 40, 40);
        var buff = Ui("buff", t, -300, 300, 80, 80);
        view.buffUI = buff.AddComponent<BuffUI>();
        view.buffUI.cdBg = Ui("buffBg", buff.transform).AddComponent<Image>();
        view.buffUI.slider = Ui("buffSlider", buff.transform).AddComponent<Image>();
        view.buffUI.label = Label("buffTime", buff.transform, 0, 0);
        view.gameTipNode = Ui("moveTip", t, 0, -200, 400, 60);
        view.newTip = Ui("newTip", t, 0, -300, 400, 60);
        var arrow = Ui("centerArrow", t, 0, 0, 60, 60);
        view.endDir = arrow.AddComponent<CArrowLockAt>();
        // The cast holds because Ui always creates a RectTransform.
        view.endDir.dir = (RectTransform)Ui("dir", arrow.transform, 0, 0, 40, 40).transform;
        view.endDir.bg = Ui("arrowBg", arrow.transform, 0, 0, 60, 60);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<FPSCounter>().FPS = Label("fps", t, -300, 600);

        var overlay = Ui("overlay", t);
        var windows = overlay.AddComponent<GameOverlayWindowCtrl>();
        var stick = Ui("joystick", overlay.transform, -200, -450, 200, 200);
        windows.NavigatorJoystickComponent = stick.AddComponent<JoystickComponentCtrl>();
        // The joystick's own 200×200 rect is its background, so its input reaches full length 100
        // px from the centre.
        windows.NavigatorJoystickComponent.background = (RectTransform)stick.transform;
        windows.NavigatorJoystickComponent.handle = (RectTransform)Ui("handle", stick.transform, 0, 0, 80, 80).transform;
        Ui("bottom", t);

        var game = Obj("GameController", null, Vector3.zero);
        var gc = game.AddComponent<GameController>();
        gc.gameView = view;
        gc.aircraft = Obj("aircraft", null, new Vector3(0, 20, 80)).AddComponent<TimeMove>();
        gc.protection = Obj("protection", null, Vector3.zero).transform;
        // The scale uses gc.protectionRange as it is at build time, right after AddComponent.
        gc.protection.localScale = new Vector3(gc.protectionRange, 1, gc.protectionRange);
        gc.mask = Obj("mask", null, Vector3.zero).AddComponent<MeshRenderer>();

        var stage = Obj("StageCtrl", null, Vector3.zero);
        var sc = stage.AddComponent<StageCtrl>();
        sc.prefabManager = Obj("GPUInstancerManager", null, Vector3.zero).AddComponent<GPUInstancerPrefabManager>();
        // This gives 12 waypoints 30° apart. Even indices sit at radius 45 and odd ones at radius
        // 12.
        sc.pathsObj = Ring("paths", 12, 45, 0, 12);
        // This gives 10 build points at radius 30, 36° apart, starting at angle 0.
        sc.buildPointObj = Ring("buildPoints", 10, 30, 0);
        // This gives 8 prop points at radius 15, 45° apart, starting at 20°.
        sc.propPointObj = Ring("propPoints", 8, 15, 20);
        sc.treeNode = Obj("trees", null, Vector3.zero);
        sc.centerPoint = Obj("center", null, Vector3.zero);
        sc.tree_rs = new[] { Tree("tree_r_1"), Tree("tree_r_2") };
        sc.tree_ys = new[] { Tree("tree_y_1"), Tree("tree_y_2") };
        sc.tree_gs = new[] { Tree("tree_g_1"), Tree("tree_g_2") };

        // The big dinosaurs' zones: no trees grow in them, and the player entering one wakes it.
        sc.bigDinosaurNode = Obj("bigDinosaurs", null, Vector3.zero);
        // There are two zones, at (50,0,40) and (-45,0,-45).
        foreach (var c in new[] { new Vector3(50, 0, 40), new Vector3(-45, 0, -45) })
        {
            var zone = Obj("dinosaurZone", sc.bigDinosaurNode.transform, c);
            var col = zone.AddComponent<SphereCollider>();
            col.radius = 12;
            // The collider is a 12-unit trigger sphere. DinosaurTrigger on the same object, set to
            // DinosaurType.Max, handles the player entering it.
            col.isTrigger = true;
            zone.AddComponent<DinosaurTrigger>().dinosaurType = DinosaurType.Max;
            // The four patrol points lie 8 units from the zone centre, rotated 0°, 90°, 180° and
            // 270° about Y: (0,0,8), (8,0,0), (0,0,-8) and (-8,0,0).
            for (int i = 0; i < 4; i++) Obj("patrol", zone.transform, Quaternion.Euler(0, 90 * i, 0) * new Vector3(0, 0, 8));
        }

        // Speed props inside the centre disc (no trees there), within the rings of prop points and waypoints.
        var props = Obj("speedProps", null, Vector3.zero);
        for (int i = 0; i < 4; i++)
        {
            // The props sit at radius 8, inside the 15-unit prop ring and the 30-unit build ring.
            var prop = Obj("speedProp", props.transform, Quaternion.Euler(0, 90 * i, 0) * new Vector3(0, 0, 8));
            prop.AddComponent<SphereCollider>().isTrigger = true;
            prop.AddComponent<Prop>();
        }

        // Children such as the props, zones and ring points come in through their roots. treeNode
        // is returned empty.
        return new[] { rig, Audio(), Native(), props, canvas, game, gc.aircraft.gameObject, gc.protection.gameObject, gc.mask.gameObject, stage, sc.prefabManager.gameObject, sc.pathsObj, sc.buildPointObj, sc.propPointObj, sc.treeNode, sc.centerPoint, sc.bigDinosaurNode };
    }

    static GameObject Tree(string name) => Resources.Load<GameObject>("Prefab/" + name);

    // Points around the island's centre, every other one on the inner circle if one is given.
    static GameObject Ring(string name, int count, float radius, float angle0, float inner = 0)
    {
        var g = Obj(name, null, Vector3.zero);
        for (int i = 0; i < count; i++)
            Obj(name + i, g.transform, Quaternion.Euler(0, angle0 + 360f * i / count, 0) * new Vector3(0, 0, i % 2 == 1 && inner > 0 ? inner : radius));
        return g;
    }
}
