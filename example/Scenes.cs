// Scene builders of the example host: the game's classes with their serialized fields set, blank art and sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Puzzles;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Roots built with no parent. They start inactive, Finish activates them, and Host.AllObjects
    /// also searches them.
    /// </summary>
    public static List<GameObject> made = new List<GameObject>();
    /// <summary>
    /// Assets by name, filled by Reg; Host.Conv looks a token up here before searching the scene.
    /// Registering a name again replaces the earlier asset.
    /// </summary>
    public static Dictionary<string, Object> assets = new Dictionary<string, Object>();
    /// <summary>
    /// Roots marked by Off, which Finish leaves inactive.
    /// </summary>
    static readonly List<GameObject> off = new List<GameObject>();
    /// <summary>
    /// DeclaredOnly means each lookup sees only one type, so Set and Fill walk up the base types
    /// themselves.
    /// </summary>
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
    /// <summary>
    /// Console grid cell: x = -1.2 + 0.16c, y = 0.64 - 0.16r, z = 1.5. For example, G(4, 0) =
    /// (-0.56, 0.64, 1.5) and G(15, 8) = (1.2, -0.64, 1.5).
    /// </summary>
    static Vector3 G(int c, int r) => V(-1.2f + .16f * c, .64f - .16f * r, 1.5f);

    public static GameObject O(string name, Transform parent, Vector3 pos, params Type[] cs)
    {
        var go = new GameObject(name);
        // With no parent, the object is deactivated and added to made before any component is
        // attached, so every component is added to an inactive object.
        if (parent) go.transform.SetParent(parent, false);
        else { go.SetActive(false); made.Add(go); }
        // Always a world position, including for children.
        go.transform.position = pos;
        foreach (var c in cs) go.AddComponent(c);
        var b = go.GetComponent<BoxCollider>();
        // A BoxCollider requested in cs is sized to a 0.06 cube.
        if (b) b.size = Vector3.one * .06f;
        return go;
    }

    static GameObject Off(GameObject go) { off.Add(go); return go; }
    static C Add<C>(GameObject go) where C : Component => go.AddComponent<C>();

    /// <summary>
    /// Takes name/value pairs and assigns each one to the first type, starting from the runtime
    /// type, that declares a field or property of that name, with the field tried first. For
    /// example, Set(c, "text", "Hi", "letterDisplayDuration", 1f). Values are assigned as given, so
    /// each must already have the member's type.
    /// </summary>
    public static T Set<T>(T o, params object[] kv)
    {
        for (int i = 0; i < kv.Length; i += 2)
            for (var t = o.GetType(); ; t = t.BaseType)
            {
                var n = (string)kv[i];
                var f = t.GetField(n, All);
                var p = t.GetProperty(n, All);
                if (f != null) f.SetValue(o, kv[i + 1]);
                else if (p != null) p.SetValue(o, kv[i + 1]);
                else continue;
                break;
            }
        return o;
    }

    /// <summary>
    /// Gives the asset its name and records it in assets under that name.
    /// </summary>
    static T Reg<T>(T o, string name) where T : Object { o.name = name; assets[name] = o; return o; }
    /// <summary>
    /// Mono at 1000 samples per second, so len seconds becomes len * 1000 samples; 0.5 gives 500.
    /// </summary>
    static AudioClip Clip(string name, float len = 1f) => Reg(AudioClip.Create(name, (int)(len * 1000), 1, 1000, false), name);
    static Material Mat(string name, string shader = "Standard") => Reg(new Material(Shader.Find(shader)), name);
    /// <summary>
    /// A 16x16x16 RGBA32 texture without mipmaps.
    /// </summary>
    static Texture3D Lut(string name) => Reg(new Texture3D(16, 16, 16, TextureFormat.RGBA32, false), name);

    static GameObject Vis(string name, Transform parent, Vector3 pos, Material mat = null, params Type[] cs)
    {
        // MeshFilter and MeshRenderer are added before the extra types in cs.
        var go = O(name, parent, pos, cs.Prepend(typeof(MeshRenderer)).Prepend(typeof(MeshFilter)).ToArray());
        go.GetComponent<MeshFilter>().sharedMesh = Reg(new Mesh(), name + "Mesh");
        // Without a given material, each object gets its own material, registered as name plus
        // "Mat".
        go.GetComponent<MeshRenderer>().sharedMaterial = mat ?? Mat(name + "Mat");
        return go;
    }

    static Text Tx(string name, Transform parent, string text = "")
    {
        // The text sits at its parent's position, or at the origin when there is no parent.
        var t = Add<Text>(O(name, parent, parent ? parent.position : Vector3.zero));
        t.text = text;
        return t;
    }

    /// <summary>
    /// Builds a widget object with an Animator and AudioSource. Its half-second clip, registered as
    /// name plus "Sound", does not play on awake. The widget component is added last and given
    /// those two components. When box is false, no collider is added at all.
    /// </summary>
    static T W<T>(string name, Transform parent, Vector3 pos, bool revealed = false, bool box = true) where T : Widget
    {
        var go = O(name, parent, pos, typeof(Animator), typeof(AudioSource));
        if (box) Add<BoxCollider>(go).size = Vector3.one * .06f;
        var sound = go.GetComponent<AudioSource>();
        sound.clip = Clip(name + "Sound", .5f);
        sound.playOnAwake = false;
        var w = Add<T>(go);
        w.animator = go.GetComponent<Animator>();
        w.audioSource = go.GetComponent<AudioSource>();
        if (revealed) w.mode = WidgetMode.Revealed;
        // Every Holdable also gets a ToolWidgetParams holding these held-pose values.
        if (w is Holdable h)
            h.toolParams = Set(Add<ToolWidgetParams>(go), "held", new ToolWidgetParams.Held { distFromEye = .3f, distUp = -.35f, distRight = .45f, tweenPercentagePerFrame = 50 });
        return w;
    }

    static SlotForHoldable Slot(string name, Transform parent, Vector3 pos, Holdable h)
    {
        var s = Add<SlotForHoldable>(O(name, parent, pos, typeof(BoxCollider)));
        // The slot's collider centre is moved 0.04 along local z.
        s.GetComponent<BoxCollider>().center = V(0, 0, .04f);
        s.holdable = h;
        return s;
    }

    /// <summary>
    /// Only clears the lists; objects from an earlier build are not destroyed here.
    /// </summary>
    static void Begin() { made.Clear(); off.Clear(); }

    /// <summary>
    /// Classes Fill may create: [Serializable], neither a Unity object nor a delegate, and having a
    /// parameterless constructor.
    /// </summary>
    static bool Ser(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

    // what a scene file gives that code does not: empty arrays and strings, serializable classes made
    static void Fill(object o, int depth)
    {
        // Stops at MonoBehaviour, so engine base-class fields are left alone; for nested objects,
        // the walk runs up to object.
        for (var t = o.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(All))
            {
                // Only serialized fields are touched: public or [SerializeField], and not
                // [NonSerialized].
                if (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                var v = f.GetValue(o);
                var ft = f.FieldType;
                if (v == null)
                    f.SetValue(o, v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Ser(ft) ? Activator.CreateInstance(ft) : null);
                // Recursion stops at depth 5, which bounds types that contain themselves.
                if (depth < 5 && v != null && Ser(ft)) Fill(v, depth + 1);
                // Elements of arrays and lists are filled too when their runtime type passes Ser;
                // null elements are skipped.
                if (depth < 5 && v is IList l) foreach (var e in l) if (e != null && Ser(e.GetType())) Fill(e, depth + 1);
            }
    }

    static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));

    static void Finish()
    {
        // Only components whose types are in the game's assembly are filled, across every object
        // under every made root.
        foreach (var c in made.SelectMany(Tree).SelectMany(g => g.GetComponents<MonoBehaviour>()))
            if (c.GetType().Assembly == typeof(Game).Assembly) Fill(c, 0);
        // Runs after Fill, so fields are already filled when the roots become active. It iterates
        // a copy, so roots added to made during activation cannot break the loop.
        foreach (var g in made.ToArray()) if (!off.Contains(g)) g.SetActive(true);
    }

    static GameObject Cam()
    {
        var cam = O("MainCamera", null, Vector3.zero, typeof(Camera), typeof(AudioListener), typeof(TouchControls));
        // The tag is what Camera.main finds, and Host.Point projects through it.
        cam.tag = "MainCamera";
        return cam;
    }

    public static void TitleRoom()
    {
        Begin();
        Cam();
        O("InputManager", null, Vector3.zero, typeof(InputManager));
        Vis("Crosshair", null, V(0, 0, 1), null, typeof(Crosshair3D));
        // The fade image, loading UI, touch UI and title texts all sit at the position of this
        // root.
        var ui = O("TitleUI", null, V(0, 0, 1)).transform;
        var fade = Add<Image>(O("FadeImage", ui, ui.position));
        fade.color = Color.black;
        var load = O("LoadingUI", ui, ui.position).transform;
        // Each continue prompt starts disabled and owns one child text.
        ContinueText Cont(string name, string text)
        {
            var c = Add<ContinueText>(O(name, load, ui.position, typeof(AudioSource)));
            c.enabled = false;
            return Set(c, "text", text, "letterDisplayDuration", 1f, "textObjects", new[] { Tx(name + "Text", c.transform) });
        }
        var stay = Add<TextCrawler>(O("StaySeated", load, ui.position, typeof(AudioSource)));
        stay.GetComponent<AudioSource>().clip = Clip("TextLoop", 1);
        Set(stay, "startDelay", .5f, "endDelay", 1f, "text", "Please stay seated.", "letterDisplayDuration", 2f,
            "variancePercentage", .2f, "textObjects", new[] { Tx("StaySeatedText", stay.transform) });
        var touch = O("TouchUI", ui, ui.position);
        Tx("TouchHelp", touch.transform, "Drag to look around, pinch to zoom, tap to use things.");
        // The touch help stays hidden when Finish runs, because only roots are activated there.
        touch.SetActive(false);
        var ts = Add<TitleScene>(O("Title", null, V(0, 0, 1)));
        // The fade image goes to the ScreenFader found on the Title object.
        Set(ts.GetComponent<ScreenFader>(), "fadeImage", fade);
        Set(ts, "fqLogo", O("Logo", ui, ui.position), "staySeatedText", stay, "versionNumberTexts", new[] { Tx("Version", ui) },
            "riftContinueText", Cont("RiftContinue", "Press A to continue"), "gearVrContinueText", Cont("GearVrContinue", "Tap the touchpad to continue"),
            "mouseContinueText", Cont("MouseContinue", "Click to continue"), "tapContinueText", Cont("TapContinue", "Tap to continue"),
            "loadingTexts", new[] { Tx("LoadingText", load) }, "renderedTitleText", Tx("TitleText", ui, "Please Don't Touch Anything").gameObject,
            "loadingUI", load.gameObject, "touchUI", touch);
        Finish();
    }

    public static void MainRoom()
    {
        Begin();
        var cam = Cam();
        // The material uses the named color-correction shader.
        Add<ColorCorrectionEffect>(cam).material = Mat("ColorCorrectionMat", "hidden/brinovia/ColorCorrection");
        O("EffectsPlatform", null, Vector3.zero, typeof(EffectsPlatform));
        var lighting = O("Lighting", null, Vector3.zero).transform;
        // Each theme is a light at (0, 3, 0), angled (50, 30, 0), that the LightingTheme lists
        // with a single maximum intensity. It also gets a 4x4 lightmap and no lumigons.
        LightingTheme Theme(string name, float intensity)
        {
            var go = O(name, lighting, V(0, 3, 0), typeof(Light));
            go.transform.eulerAngles = V(50, 30, 0);
            var l = go.GetComponent<Light>();
            return Set(Add<LightingTheme>(go), "Lights", new[] { l }, "maxLightIntensity", new[] { intensity }, "DynamicDirectional", l,
                "Lightmap", Reg(new Texture2D(4, 4), name + "Lightmap"), "Lumigons", new Renderer[0]);
        }
        LightingTheme over = Theme("Overhead", 1), dark = Theme("DarkRoom", .1f), red = Theme("RedAlert", .6f), camp = Theme("CampFire", .8f), scr = Theme("ScreenLighting", .3f);
        // The manager starts between Overhead and DarkRoom, with ScreenLighting as its emissive
        // theme at intensity 1.
        Set(Add<LightmapInterpolationManager>(lighting.gameObject), "_themeA", over, "_themeB", dark, "_emissiveTheme", scr, "_emissiveIntensity", 1f);
        var decals = O("BlacklightDecals", null, V(0, -.3f, 1.6f));
        decals.tag = "BlacklightDecal";
        Vis("Decal", decals.transform, decals.transform.position, Mat("DecalMat", "BlacklightNoStencil"));
        Set(Add<SceneLighting>(O("SceneLighting", null, Vector3.zero)), "OverheadLighting", over, "DarkRoom", dark, "RedAlert", red,
            "CampFire", camp, "ScreenLighting", scr, "blacklightShader", Shader.Find("Blacklight"), "blacklightShaderNoStencil", Shader.Find("BlacklightNoStencil"));
        Add<ColorCorrection>(O("ColorCorrection", null, Vector3.zero)).NeutralLUT = Lut("NeutralLUT");
        // These two are only registered, so commands can pass them by name through assets.
        Lut("SepiaLUT"); Lut("NightLUT");
        var input = Add<InputManager>(O("InputManager", null, Vector3.zero));
        Vis("Crosshair", null, V(0, 0, 1), null, typeof(Crosshair3D));
        var game = Add<Game>(O("Game", null, Vector3.zero));

        var room = O("Room", null, Vector3.zero).transform;
        // A thin 20 x 20 collider placed behind the console.
        O("BackWall", room, V(0, 0, 3), typeof(BoxCollider)).GetComponent<BoxCollider>().size = V(20, 20, .1f);
        var con = O("Console", null, V(0, -.2f, 1.5f)).transform;
        con.tag = "MainConsole";
        Vis("ConsoleTop", con, con.position);

        var redButton = W<RedButton>("RedButton", con, G(0, 0), true);
        var redLight = Vis("RedLight", con, G(0, 8));
        // Starts hidden; the Toggler on the red button lists it.
        redLight.SetActive(false);
        redButton.toggler = Set(Add<Toggler>(redButton.gameObject), "objects", new[] { redLight });
        W<ResetSwitch>("ResetSwitch", con, G(1, 0), true);
        // No collider of its own; its grey and red button colliders are separate children.
        var counter = W<Counter>("Counter", con, G(2, 7), false, false);
        Transform Wheel(string n) => Vis(n, counter.transform, G(3, 7)).transform;
        // All three wheels share one position. The three speed entries step from 2 to 6 to 20
        // numbers per second.
        Set(counter, "greyButtonCollider", O("CounterGrey", counter.transform, G(2, 0), typeof(BoxCollider)).GetComponent<Collider>(),
            "redButtonCollider", O("CounterRed", counter.transform, G(3, 0), typeof(BoxCollider)).GetComponent<Collider>(),
            "wheelXforms", new[] { Wheel("CounterOnes"), Wheel("CounterTens"), Wheel("CounterHundreds") },
            "greyAudioClip", Clip("CounterClick", .1f), "redAudioClip", Clip("CounterSubmit", .5f), "speedDefinitions", new[] {
                new Counter.CounterSpeedInfo { NumbersPerSecond = 2, SpeedSettingDuration = 2 },
                new Counter.CounterSpeedInfo { NumbersPerSecond = 6, AnimatorSpeed = 2, SpeedSettingDuration = 2 },
                new Counter.CounterSpeedInfo { NumbersPerSecond = 20, AnimatorSpeed = 4, SpeedSettingDuration = 2 } });

        var printer = W<Printer>("Printer", con, G(4, 0), true);
        Transform Impact(string n, float x)
        {
            var t = O(n, printer.transform, G(4, 0) + V(x, 0, .1f), typeof(ParticleSystem)).transform;
            Vis(n + "Debris", t, t.position);
            return t;
        }
        // Five objects share the printer's cell. Damaged and Broken are hidden below, and the hit
        // counts are 1 to damage and 2 to destroy.
        Set(printer, "startingMesh", Vis("PrinterNormal", printer.transform, G(4, 0)), "damagedMesh", Vis("PrinterDamaged", printer.transform, G(4, 0)),
            "brokenMesh", Vis("PrinterBroken", printer.transform, G(4, 0)), "hammerImpactPoints", new[] { Impact("ImpactLeft", -.03f), Impact("ImpactRight", .03f) },
            "hitsToDamage", 1, "hitsToDestroy", 2);
        printer.transform.Find("PrinterDamaged").gameObject.SetActive(false);
        printer.transform.Find("PrinterBroken").gameObject.SetActive(false);
        W<PrinterButton>("PrinterButton", con, G(5, 0), true).printer = printer;
        var hammer = W<Hammer>("Hammer", con, G(7, 0));
        // The slot holding the hammer is a child of the collider-less drawer.
        Slot("HammerSlot", W<HammerDrawer>("HammerDrawer", con, G(6, 0), false, false).transform, G(6, 0), hammer);

        var screen = W<ScreenController>("Screen", con, G(8, 0), true);
        var broken = Vis("BrokenMonitor", screen.transform, G(8, 0));
        // Starts hidden.
        broken.SetActive(false);
        Add<ScreenInputText>(Tx("ScreenText", screen.transform).gameObject);
        Set(screen, "brokenMonitor", broken, "staticAudio", Add<AudioSource>(O("Static", screen.transform, G(8, 0))), "shutdownSound", Clip("Shutdown", 1),
            "smashClip", Clip("Smash", 1), "spriteRenderer", Add<SpriteRenderer>(O("ScreenSprite", screen.transform, G(8, 0))));

        var paper = W<DontDoItPaper>("DontDoItPaper", con, G(9, 0), true);
        Set(paper, "tapeObject", Vis("Tape", paper.transform, G(9, 0)), "blackLightClues",
            new[] { Vis("Clue1", paper.transform, G(9, 0)).GetComponent<MeshRenderer>(), Vis("Clue2", paper.transform, G(9, 0)).GetComponent<MeshRenderer>() });
        Slot("ScrewdriverSlot", con, G(14, 0), W<Screwdriver>("Screwdriver", con, G(10, 0), true));
        Slot("StampSlot", con, G(15, 0), W<Stamp>("Stamp", con, G(11, 0), true));
        Slot("GasmaskSlot", con, G(13, 3), W<Gasmask>("Gasmask", con, G(12, 0), true));
        // A plain object named as given, whose two children start hidden.
        var passport = O("Widget - Passport", con, G(13, 0));
        Vis("PassportPage", passport.transform, G(13, 0)).SetActive(false);
        Vis("PassportStampArea", passport.transform, G(13, 0)).SetActive(false);
        W<DebugMenuOpener>("DebugMenuOpener", con, G(15, 2), true);

        var drawer = W<TopDrawer>("TopDrawer", con, G(0, 8), false, false);
        var dt = drawer.transform;
        Add<TopDrawerHammerTarget>(O("DrawerHammerTarget", dt, G(0, 1), typeof(BoxCollider)));
        var pad = O("PhoneKeypad", dt, G(0, 1)).transform;
        // Keys are children of a pad scaled by 0.05, so their 1.2 collider size becomes 0.06 in
        // world units, matching the other widgets.
        pad.localScale = Vector3.one * .05f;
        // Twelve keys in the order "123456789*0#", in columns 1 to 12 of row 1.
        var keys = "123456789*0#".Select((d, i) => O("PhoneKey" + d, pad, G(1 + i, 1), typeof(BoxCollider))).ToArray();
        foreach (var k in keys) k.GetComponent<BoxCollider>().size = Vector3.one * 1.2f;
        var receiver = W<Receiver>("Receiver", con, G(15, 1));
        var dtmf = Add<DtmfPlayer>(O("Dtmf", receiver.transform, G(15, 1)));
        // Sets one field per listed number, named "clip" plus that number, each to its own 0.3
        // second clip.
        foreach (var f in new[] { 697, 770, 852, 941, 1209, 1336, 1477, 1633 }) Set(dtmf, "clip" + f, Clip("Dtmf" + f, .3f));
        var coupler = Slot("Coupler", dt, G(14, 1), receiver);
        // The receiver has two slots: the coupler and the cradle.
        Slot("Cradle", dt, G(2, 2), receiver);
        Set(Add<TopDrawerPhoneCradleButton>(O("CradleButton", dt, G(13, 1), typeof(BoxCollider))), "drawer", drawer);
        Slot("MorseSlot", dt, G(14, 3), W<MorseCodeBook>("MorseCodeBook", dt, G(0, 2)));
        var floppy = W<FloppyDisk>("FloppyDisk", dt, G(1, 2));
        // The response clip is registered as "Call" plus the number. An end-of-call clip exists
        // only when bye is given; defaults are 3 seconds, 2 rings and no repeats.
        TopDrawer.PhoneNumberInfo Num(string n, string sub, float len = 3, int rings = 2, int repeats = 0, string bye = null) => new TopDrawer.PhoneNumberInfo
        { number = n, subtitle = sub, responeClip = Clip("Call" + n, len), numberOfRings = rings, numberOfResponseRepeats = repeats, callEndedClip = bye == null ? null : Clip(bye, 1) };
        var wargames = Num("3115552368", "Shall we play a game?", 3, 2, 2);
        wargames.isWargameEnding = true;
        // Zero rings and a looping response.
        var offhook = Num("offhook", "", 2, 0);
        offhook.isLoopingResponse = true;
        Set(drawer, "dialToneSound", Clip("DialTone", 8), "hangUpSound", Clip("HangUp", .5f), "ringingSound", Clip("Ringing", 2), "modemHandshakeSound", Clip("Handshake", 2),
            "phoneKeys", keys, "couplerSlot", coupler, "hammerPryPos", O("PryPos", dt, G(0, 1) + V(0, .1f, -.2f)).transform,
            "hiddenDrawer", Vis("HiddenDrawer", dt, G(0, 8)), "phoneNumbers", new[] { offhook, wargames,
                Num("invalid", "The number you have dialed is not in service.", 3, 1),
                Num("411", "Directory assistance, what city please?", 2, 1, 1, "Goodbye"),
                Num("911", "911, what is your emergency?", 2, 1),
                Num("8675309", "Jenny? Jenny, is that you?", 3, 3, 0, "Goodbye"),
                Num("6529770", "Abe Froman's office, the Sausage King of Chicago.", 3),
                Num("5550100", "Pizza Palace, can I take your order?"), Num("5550101", "Hello? Who is this?"),
                Num("5550102", "Time at the tone is twelve o'clock."), Num("5550103", "You have reached the weather line."),
                Num("5550104", "Please leave a message after the beep."), Num("5550105", "Wrong number!") });

        // Three spots step back from the can at z offsets 0.2, 0.25 and 0.3.
        var trash = Add<TrashCan>(O("TrashCan", con, G(3, 2), typeof(BoxCollider)));
        Set(trash, "thrownAwayLocations", new[] { 0, 1, 2 }.Select(i => O("TrashSpot" + i, trash.transform, G(3, 2) + V(0, 0, .2f + .05f * i)).transform).ToArray());
        for (int i = 1; i <= 3; i++) W<Paperball>("Paperball" + i, con, G(3 + i, 2), true);

        var d4 = W<D4Drawer>("D4Drawer", con, G(8, 2), false, false);
        Set(d4, "openClip", Clip("D4Open", 1));
        var diamond = W<Diamond>("Diamond", d4.transform, G(8, 2));
        var wings = W<WingsPanelWidget>("WingsPanel", con, G(2, 7), true, false);
        // The diamond's slot lives on the wings panel, and the same link is stored on the diamond.
        diamond.wingsSlot = Slot("WingsSlot", wings.transform, G(9, 2), diamond);

        var tm = W<TimeMachineKeypad>("TimeMachineKeypad", con, G(4, 7), false, false);
        var timeText = Tx("TimeText", tm.transform, " 08: 12: 1984");
        Set(tm, "timeText", timeText);
        var reader = W<FloppyDiskReader>("FloppyDiskReader", tm.transform, G(5, 7), false, false);
        // The floppy disk's slot is on the reader, which is a child of the time machine keypad.
        Slot("FloppySlot", reader.transform, G(10, 2), floppy);
        var sw = W<ThrowSwitch>("ThrowSwitch", con, G(11, 2), true);
        // Both sides use the switch's own collider, and it starts at 0.5.
        Set(sw, "startingScrubValue", .5f, "leftCollider", sw.GetComponent<Collider>(), "rightCollider", sw.GetComponent<Collider>());

        // Scaling the whole cell vector gives (-0.933, 1.067, 2.5).
        var card = W<Punchcard>("Punchcard", con, G(4, 0) * (5f / 3));
        Set(card, "targetPosition", O("PunchcardTarget", con, G(12, 2)).transform, "litMaterial", Mat("PunchLit"), "dimMaterial", Mat("PunchDim"),
            "punchcardRows", Enumerable.Range(0, 6).Select(r => {
                var row = O("PunchRow" + r, card.transform, card.transform.position);
                for (int s = 0; s < 4; s++) Vis("PunchSeg" + r + s, row.transform, row.transform.position);
                return row; }).ToArray());
        Slot("PunchcardSlot", con, G(15, 3), card);

        var ten = W<TenDigitKeypad>("TenDigitKeypad", con, G(13, 2));
        var key = W<Widget>("Key", con, G(14, 2));
        Set(ten, "revealWheelsClip", Clip("WheelsReveal", 1), "wheelWidgets",
            Enumerable.Range(1, 3).Select(i => Set(W<WordWheelWidget>("WordWheel" + i, ten.transform, G(i - 1, 6)), "key", key)).ToArray());

        // Adds one ScreenInputButton per character, placed from column c onward in row r, each
        // sending that character in mode m. For example, "CDEFGAB" from column 6 puts PianoC at
        // G(6, 3) and PianoB at G(12, 3).
        void Keys(Widget k, string name, Game.ScreenInputMode m, int c, int r, string ins)
        {
            for (int i = 0; i < ins.Length; i++)
                Set(W<ScreenInputButton>(name + ins[i], k.transform, G(c + i, r)), "input", ins[i].ToString(), "inputMode", m);
        }
        Keys(W<PianoKeypad>("PianoKeypad", con, G(6, 8), false, false), "Piano", Game.ScreenInputMode.PianoKeypad, 6, 3, "CDEFGAB");
        var rgby = W<RGBYPanel>("RGBYPanel", con, G(7, 8), false, false);
        Keys(rgby, "RGBY", Game.ScreenInputMode.RGBYPanel, 6, 4, "RGBY");
        Add<RGBYPanelScrewdriverTarget>(O("ScrewTarget", rgby.transform, G(10, 4), typeof(BoxCollider)));
        Keys(W<RomanNumeralsPanel>("RomanPanel", con, G(8, 8), false, false), "Roman", Game.ScreenInputMode.RomanNumeral, 11, 4, "123");
        Keys(ten, "Num", Game.ScreenInputMode.TenDigitKeypad, 6, 5, "0123456789");
        Keys(tm, "Year", Game.ScreenInputMode.TimeMachineKeypad, 4, 6, "1984");

        var k35 = W<ThreeByFiveKeypad>("ThreeByFiveKeypad", con, G(6, 7), false, false);
        var lit = Mat("KeyLit");
        // Fifteen buttons named Btn plus x and y, each with a coordinate. All share the KeyLit
        // material, while each mesh gets a new KeyOff material; assets keeps the last KeyOff.
        for (int y = 0; y < 3; y++)
            for (int x = 0; x < 5; x++)
            {
                var b = W<ThreeByFiveKeypadButton>("Btn" + x + y, k35.transform, G(x, 3 + y));
                Vis("BtnMesh" + x + y, b.transform, b.transform.position, Mat("KeyOff"));
                b.coordinates = new IntVector2(x, y);
                b.ActivatedMaterial = lit;
            }
        // Two more buttons at coordinates (0, 0) and (6, 0).
        for (int i = 0; i < 2; i++) W<SevenBySevenKeypadButton>("EdgeBtn" + i, k35.transform, G(9 + i, 6)).coordinates = new IntVector2(i * 6, 0);

        var showcase = O("PosterShowcase", null, V(0, 0, 1), typeof(PosterShowcase), typeof(DisableOnAwake));
        Vis("ShowcaseMesh", showcase.transform, V(0, 0, 1));
        showcase.GetComponent<PosterShowcase>().distFromFace = .6f;
        // An inactive root that holds the ending prefabs and the pause menu.
        var prefabs = Off(O("Prefabs", null, Vector3.zero)).transform;
        var baseEnding = Add<BaseEnding>(O("Ending", prefabs, Vector3.zero));
        baseEnding.duration = 5;
        var office = Add<OfficeSpace>(O("OfficeSpaceEnding", prefabs, Vector3.zero));
        office.duration = 8;
        var future = Add<BaseEnding>(O("FutureEnding", prefabs, Vector3.zero));
        Vis("FutureSky", future.transform, V(0, 2, 2), null, typeof(FutureFX));
        var endings = new List<EndingInfo>();
        var posterMat = Mat("PosterMat", "Poster");
        Material ghost = Mat("GhostMat"), outline = Mat("OutlineMat"), lightOn = Mat("LightOn"), lightOff = Mat("LightOff");
        // One EndingInfo per Ending value in Enum.GetValues order. OfficeSpace and Future use
        // their own prefabs, LitterBug and Coffee get none, and the rest share baseEnding.
        foreach (Ending e in Enum.GetValues(typeof(Ending)))
        {
            int i = (int)e;
            endings.Add(new EndingInfo { music = Clip("Music" + e, 20), posterMesh = Reg(new Mesh(), e + "PosterMesh"),
                prefab = e == Ending.OfficeSpace ? office : e == Ending.Future ? future : e == Ending.LitterBug || e == Ending.Coffee ? null : baseEnding });
            // None gets an entry but no poster or light.
            if (e == Ending.None) continue;
            // Ten posters per row on the back wall. For example, i = 12 gives x = 1.4 - 0.6 = 0.8
            // and y = 0.6 - 0.5 = 0.1.
            var pos = V(1.4f - .3f * (i % 10), .6f - .5f * (i / 10), -2);
            Set(Add<EndingPoster>(Vis("Poster" + e, room, pos, posterMat, typeof(BoxCollider))), "ending", e, "ghostMaterial", ghost, "outlineMaterial", outline);
            // Each light sits 0.2 above and 0.1 in front of its poster and starts with the off
            // material.
            Add<EndingLight>(Vis("Light" + e, room, pos + V(0, .2f, .1f), lightOff)).ending = e;
        }
        var pause = O("PauseMenu", prefabs, V(0, 0, 1)).transform;
        // Each prompt is an object with one child text.
        GameObject Prompt(string n) { var p = O(n, pause, pause.position); Tx(n + "Text", p.transform); return p; }
        var fill = Add<Image>(O("FillBar", pause, pause.position));
        fill.enabled = false;
        Set(Add<PauseMenu>(pause.gameObject), "fillBar", fill, "fillTime", 2f, "resumePrompt", Prompt("ResumePrompt"), "deletePrompt", Prompt("DeletePrompt"),
            "invertPrompt", Prompt("InvertPrompt"), "subtitlesPrompt", Prompt("SubtitlesPrompt"), "exitButton", Prompt("ExitButton"), "versionTexts", new[] { Tx("PauseVersion", pause) });

        var door = Add<Door>(O("Door", room, V(1.5f, 0, 2.5f), typeof(Animator)));
        O("Cntrl_Door_Main", door.transform, V(1.5f, 0, 2.4f));
        Set(door, "OpenSound", Clip("DoorOpen", 1), "CloseSound", Clip("DoorClose", 1));
        // The counter codes and keypad codes are built from tuples: value with ending, and mode,
        // code with ending.
        Set(game, "endings", endings, "peaceTime", 120f, "Input", input, "posterShowcase", showcase.GetComponent<PosterShowcase>(), "diamondWidget", diamond,
            "wingsPanelWidget", wings, "topDrawerWidget", drawer, "topDrawerReceiverWidget", receiver, "door", door, "endingLightOnMaterial", lightOn,
            "endingLightOffMaterial", lightOff, "subtitleText", Tx("Subtitles", null), "pauseMenuPrefab", pause.gameObject, "punchcardEnding", Ending.Bender,
            "counterCodes", new[] { (5, Ending.Nuke), (23, Ending.Illuminati), (276, Ending.YinYang), (666, Ending.HappyDemon) }
                .Select(c => new Game.CounterCode { value = c.Item1, ending = c.Item2 }).ToArray(),
            "keypadCodes", new[] { (Game.ScreenInputMode.PianoKeypad, "CEGC", Ending.Pentagram), (Game.ScreenInputMode.PianoKeypad, "EDCDEEE", Ending.Panda),
                (Game.ScreenInputMode.RGBYPanel, "RGBY", Ending.Rocket), (Game.ScreenInputMode.RomanNumeral, "312213", Ending.DeathStar),
                (Game.ScreenInputMode.TenDigitKeypad, "427", Ending.StanleyParable), (Game.ScreenInputMode.TenDigitKeypad, "1138", Ending.BlackHole),
                (Game.ScreenInputMode.TimeMachineKeypad, "1984", Ending.Poltergeist) }
                .Select(c => new Game.KeypadCode { mode = c.Item1, code = c.Item2, ending = c.Item3 }).ToArray());

        var menu = Add<EndingMenu>(O("EndingMenu", null, V(0, 0, 1)));
        var menuRoot = O("EndingMenuRoot", menu.transform, V(0, 0, 1)).transform;
        // Each menu entry is a text labelled with its own name.
        foreach (var n in new[] { "EndingButtons", "ClearSaveButton", "CrosshairButton", "FPSButton", "LookModeButton" }) Tx(n, menuRoot, n);
        Set(menu, "menuRoot", menuRoot);
        // The FPS text starts disabled.
        O("FPS", null, V(0, .5f, 1), typeof(UnityStandardAssets.Utility.FPSCounter)).GetComponent<Text>().enabled = false;

        var hamster = O("Hamster", room, V(-1, -.5f, 2.5f), typeof(Hamster)).GetComponent<Hamster>();
        O("HamsterModel", hamster.transform, hamster.transform.position, typeof(Animator), typeof(AudioSource));
        Set(hamster, "squeaks", new[] { Clip("Squeak1", .3f), Clip("Squeak2", .4f) });
        // The eyes are parented to the ghost, found under the room by name.
        Set(Add<NecroGhost>(O("NecroGhost", room, V(-1.5f, .5f, 2.5f))), "eyes", Vis("GhostEyes", room.Find("NecroGhost"), V(-1.5f, .6f, 2.5f)));
        // An inactive root holding a two-step dialog.
        var dialog = Off(O("Dialog", null, V(1.5f, 0, 2.4f), typeof(AudioSource), typeof(DialogPlayer)));
        O("Arm", dialog.transform, dialog.transform.position, typeof(Animator), typeof(ArmController));
        Set(dialog.GetComponent<DialogPlayer>(), "initialDelay", 1f, "stepData", new[] {
            new DialogPlayer.DialogStepData { audioSequence = Clip("Knock", 1.5f), animationTrigger = "Knock", postClipDelay = .5f, subtitle = "*knock knock*" },
            new DialogPlayer.DialogStepData { audioSequence = Clip("Delivery", 3), animationTrigger = "Wave", subtitle = "Delivery for the button room!" } });
        Add<SceneObjectToggler>(O("SceneObjectToggler", null, Vector3.zero));
        var swap = O("HappyDemonSwap", room, V(0, 1, 2.5f));
        swap.tag = "HappyDemonSwap";
        Vis("DemonPainting", swap.transform, V(0, 1, 2.5f));

        var credits = Off(O("Credits", null, V(0, 0, 2), typeof(CreditsScreen)));
        var ct = credits.transform;
        var crawl = O("CrawlRoot", ct, V(0, 0, 2)).transform;
        Set(credits.GetComponent<CreditsScreen>(), "NameField", Tx("CreditName", ct), "NameFieldShadow", Tx("CreditNameShadow", ct),
            "TitleField", Tx("CreditTitle", ct), "TitleFieldShadow", Tx("CreditTitleShadow", ct),
            "backgroundSprite", Add<SpriteRenderer>(O("CreditsBackground", ct, V(0, 0, 2.1f))), "CrawlRoot", crawl,
            "CreditsFooterObject", O("CreditsFooter", crawl, V(0, 5, 2)).transform, "credits", new List<Credits> {
                new Credits { Name = "Ada Example", Title = "Design", Icon = Add<SpriteRenderer>(O("IconDesign", ct, V(-.5f, 0, 2))) },
                new Credits { Name = "Bob Sample", Title = "Code", Icon = Add<SpriteRenderer>(O("IconCode", ct, V(.5f, 0, 2))), StayTimeOverride = 1 } });

        var hum = O("AmbientHum", null, V(0, 2, 0), typeof(AudioSource));
        hum.GetComponent<AudioSource>().clip = Clip("Hum", 3);
        // The hum's start is delayed by 1 second plus up to 0.5 of randomness, then it loops with
        // 1 to 2 of randomness.
        Set(Add<DelayAudioStart>(hum), "Delay", 1f, "Randomness", .5f);
        Set(Add<RandomLoopingAudioSource>(hum), "minRandomness", 1f, "maxRandomness", 2f);
        var birds = O("Birds", null, V(0, 1, 4), typeof(AudioSource));
        Set(Add<RandomSoundFXEmitter>(birds), "frequencyMin", 2f, "frequencyMax", 4f, "radius", 1f, "pitchMin", .9f, "pitchMax", 1.1f,
            "audioClips", new[] { Clip("Chirp1", .5f), Clip("Chirp2", .7f) });
        Set(Add<SpinObject>(Vis("CeilingFan", room, V(0, 2.5f, 1))), "Speed", 90f);
        Set(Add<RandomBlink>(Vis("BlinkLight", con, G(15, 8))), "RandomMin", .5f, "RandomMax", 1.5f);
        Add<ConstrainChairRotation>(Vis("Chair", room, V(0, -.6f, .2f)));
        // An inactive root holding the glow sphere.
        var fire = Off(O("Campfire", null, V(0, -.5f, 2)));
        Set(Add<FlickerCampfire>(fire), "glowSphereRoot", Vis("GlowSphere", fire.transform, V(0, -.4f, 2)).transform);
        Set(Add<DestroyObjectDelayed>(Vis("Smoke", room, V(.5f, 1, 2))), "delay", 3f);
        Add<DestroyOnLoad>(O("EditorOnlyMarker", null, Vector3.zero));
        Add<DisableOnPause>(Vis("HintArrow", room, V(0, .8f, 1.5f)));
        Add<TouchIndicator>(Vis("TouchIndicator", null, V(0, 0, 1)));
        // The mask values and the Equals comparison are passed as given.
        Set(Add<PlatformTargetedObject>(Vis("HighEndOnly", room, V(-.5f, 2, 2))), "TargetedPlatformMask", 8);
        Set(Add<PlatformTargetedObject>(Vis("LowEndOnly", room, V(.5f, 2, 2))), "TargetedPlatformMask", 2, "ComparisonType", EffectsPlatform.PlatformComparison.Equals);
        // Must run last, so that every root built above is filled and activated.
        Finish();
    }
}
