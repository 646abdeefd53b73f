/*
 * Acceptance tests that drive scenes through text command scripts and then check scene objects,
 * player prefs, audio and the current ending. Each test starts a scene with Play and continues
 * with Do. Do splits a script on newlines, trims each line, skips blank ones and passes the rest
 * one at a time to Host.Exec. Timing is set by the "wait" lines, so the asserted state depends on
 * how much scripted time has passed. Every test gets its own prefs file from the base class, so
 * saved keys such as achievements or dialed numbers start out unset unless the test writes them
 * first.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ControlsAndWidgetJobTests : GameTest
{
    /// <summary>
    /// Reveals the drawer and hammer, waits for the reveal, then taps the hammer so it ends up held
    /// before the script goes on.
    /// </summary>
    const string HammerInHand = "call HammerDrawer Reveal\ncall Hammer Reveal\nwait 1\ntap Hammer\nwait 0.3";
    /// <summary>
    /// Continues from a held hammer: uses it on the drawer's pry point, waits for that action, then
    /// taps HammerSlot to put the hammer back so the hand is empty afterwards.
    /// </summary>
    const string DrawerPried = HammerInHand + "\ntap DrawerHammerTarget\nwait 1.5\ntap HammerSlot\nwait 0.5";

    /// <summary>
    /// These helpers look objects up by name through Host, so a renamed scene object makes the
    /// lookup fail rather than the assertion.
    /// </summary>
    static string Txt(string name) => Get<Text>(name).text;
    static bool On(string name) => Find(name).activeInHierarchy;
    /// <summary>
    /// Turns the active ending into an enum by its position in the game's endings list, so this
    /// only works while that list's order matches the Ending enum. With no active ending, IndexOf
    /// gives -1, which matches no named value the tests compare against.
    /// </summary>
    static Ending EndingNow => (Ending)Game.instance.endings.IndexOf(Game.instance.activeEndingInfo);
    static AudioSource Audio(string name) => Get<AudioSource>(name);
    static Crosshair3D Pointer => Get<Crosshair3D>("Crosshair");
    static int Pref(string key) => PlayerPrefs.GetInt(key);
    /// <summary>
    /// Passes only when the two points are strictly closer than d. The default d is 1 mm in world
    /// units.
    /// </summary>
    static void Near(Vector3 a, Vector3 b, float d = 0.001f) => Assert.True(Vector3.Distance(a, b) < d);
    static string Scene => SceneManager.GetActiveScene().name;
    static Vector3 Pos(string name) => Find(name).transform.position;
    /// <summary>
    /// Builds a single tap command with the prefix put in front of every key. Passing a string
    /// gives one key per character, so Taps("PhoneKey", "675309") becomes "tap PhoneKey6 PhoneKey7
    /// PhoneKey5 PhoneKey3 PhoneKey0 PhoneKey9".
    /// </summary>
    static string Taps(string prefix, System.Collections.IEnumerable keys) => "tap " + string.Join(" ", keys.Cast<object>().Select(k => prefix + k));

    [Fact]
    public void Job01_TitleScreen_LogoCrawlContinueThenMain()
    {
        // Timeline from scene start: the logo is up at 1.5 s with the fade nearly clear, the title
        // text replaces it by 3.5 s, and the crawl is still partway through at 5.5 s.
        Play("title", "wait 1.5");
        Assert.True(On("Logo"));
        Assert.True(Get<Image>("FadeImage").color.a < 0.1f);
        Do("wait 2");
        Assert.False(On("Logo"));
        Assert.True(On("TitleText"));
        Do("wait 2");
        // "Please stay seated." is 19 characters, so the upper bound of 18 shows the crawl has
        // started but not finished.
        Assert.InRange(Txt("StaySeatedText").Length, 1, 18);
        Assert.StartsWith("Loading", Txt("LoadingText"));
        // A tap during the crawl has to finish it right away, which is why the full sentence is
        // expected only 0.2 s later.
        Do("tap\nwait 0.2");
        Assert.Equal("Please stay seated.", Txt("StaySeatedText"));
        Do("wait 2");
        Assert.Equal("Tap to continue", Txt("TapContinueText"));
        Assert.Equal("Version 1.0", Txt("Version"));
        // Calls the crawl directly with its own text and duration to check that CrawlText works
        // apart from the intro sequence.
        Do("call StaySeated CrawlText Hello 0.5\nwait 1.5");
        Assert.Equal("Hello", Txt("StaySeatedText"));
        Assert.Equal("title", Scene);
        // After the touch UI appears, the scene is still "title" 4 s later and "main" 3 s after
        // that. The second check pins down that the scene load happens automatically within that
        // window.
        Do("tap\nwait 2.5");
        Assert.True(On("TouchUI"));
        Assert.False(On("LoadingUI"));
        Do("wait 4");
        Assert.Equal("title", Scene);
        Do("wait 3");
        Assert.Equal("main", Scene);
    }

    [Fact]
    public void Job01_TitleScreen_TapOnTouchControlsGoesOnAtOnce()
    {
        // Total scripted time here is 5.5+2+2.5+2.2 = 12.2 s. That is shorter than the time after
        // which the first test still expects "title", so tapping on the touch controls must skip
        // the automatic wait.
        Play("title", "wait 5.5\ntap\nwait 2\ntap\nwait 2.5\ntap\nwait 2.2");
        Assert.Equal("main", Scene);
    }

    [Fact]
    public void Job02_LookAndZoom_DragTurnsPinchZooms()
    {
        // A fresh prefs file is used, so the -1 default below can only be 0 if the game itself
        // wrote the InvertControls key.
        Play("main", "drag 0 400");
        var cam = Find("MainCamera").transform;
        Assert.Equal(45f, cam.eulerAngles.x, 2); // inverted by default: swipe up looks down, clamped
        Assert.Equal(0, PlayerPrefs.GetInt("InvertControls", -1));
        Do("drag 2000 0");
        // Reads the private yaw field by reflection, so renaming that field in TouchControls
        // breaks this test at runtime, not at compile time.
        var yaw = (float)typeof(TouchControls).GetField("yaw", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Get<TouchControls>("MainCamera"));
        // A 2000-pixel horizontal drag is expected to give 176.25 degrees, both in the stored yaw
        // and in the camera's actual rotation.
        Assert.Equal(176.25f, yaw, 1);
        Assert.Equal(176.25f, cam.eulerAngles.y, 1);
        Do("pinch 2000");
        // Large pinches in each direction should end exactly on 10 and 60, so these checks fix the
        // two ends of the field-of-view range.
        Assert.Equal(10f, Camera.main.fieldOfView);
        Do("pinch -600\npinch -600\npinch -600");
        Assert.Equal(60f, Camera.main.fieldOfView);

        // The pref is written before Play so the new scene's TouchControls reads the inverted
        // setting when it starts. The same small upward drag then has to tilt the pitch into the
        // 300 to 359 range instead.
        PlayerPrefs.SetInt("InvertControls", 1);
        Play("main", "drag 0 100");
        Assert.InRange(Find("MainCamera").transform.eulerAngles.x, 300f, 359f);

        Play("title"); // a scene with no crosshair
        // Removes the crosshair and replaces TouchControls with a fresh component. The 0.1 s wait
        // lets the new component run its startup before the drag, which checks that turning the
        // view still works without a crosshair.
        Object.DestroyImmediate(Find("Crosshair"));
        Object.DestroyImmediate(Get<TouchControls>("MainCamera"));
        Find("MainCamera").AddComponent<TouchControls>();
        Do("wait 0.1\ndrag 100 0");
        // eulerAngles.y is absolute, so the expected value includes wherever the title camera was
        // already facing.
        Assert.Equal(242.8f, Find("MainCamera").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void Job03_AimAndUse_RayCrosshairUseAndFailedToolUse()
    {
        Play("main", "tap RedButton");
        var hit = Pointer.RaycastHit;
        Assert.Equal("RedButton", hit.collider.name);
        // The tap aims the crosshair at the button, and the hit point must lie 0.09 to 0.13 from
        // the crosshair's own position.
        Assert.InRange(Vector3.Distance(Pointer.transform.position, hit.point), 0.09f, 0.13f);
        Assert.True(On("RedLight"));
        // A bare tap with the hammer held and no named target swings it. The hammer must be in the
        // use state, playing Activate and moved forward in z, and then go back to idle once 0.6 s
        // has passed.
        Do(HammerInHand + "\ntap");
        var hammer = Get<Hammer>("Hammer");
        Assert.Equal(WidgetMode.HeldUseOnPoint, hammer.mode);
        Assert.True(hammer.animator.GetCurrentAnimatorStateInfo(0).IsName("Activate"));
        Assert.InRange(hammer.transform.position.z, 2.5f, 3f);
        Do("wait 0.6");
        Assert.Equal(WidgetMode.HeldIdle, hammer.mode);
    }

    [Fact]
    public void Job03_UseContext_UnrevealedAndRunningEndingBlockUse()
    {
        // Tapping before Counter is revealed must not count.
        Play("main", "tap CounterGrey");
        Assert.Equal(0, Get<Counter>("Counter").count);
        // Five grey taps followed by red start an ending. The presses after that check that a
        // running ending ignores both the light button and the restart switch.
        Do("call Counter Reveal\nwait 1\n" + Taps("Counter", "Grey Grey Grey Grey Grey Red".Split()) + "\nwait 1");
        Assert.Equal(Game.Mode.Ending, Mode);
        Do("tap RedButton ResetSwitch\nwait 0.5");
        Assert.False(On("RedLight"));
        Assert.Equal(Game.Mode.Ending, Mode);
    }

    [Fact]
    public void Job04_CarryThings_PickUpFollowSlotRestart()
    {
        Play("main");
        var mask = Get<Gasmask>("Gasmask");
        // The original parent and position are saved so the restart at the end can be checked
        // against them.
        var (home, start) = (mask.transform.parent, mask.transform.position);
        Do("tap Gasmask\nwait 0.5");
        Assert.Same(mask, Pointer.AttachedHoldable);
        Assert.Equal(WidgetMode.HeldIdle, mask.mode);
        Near(mask.transform.position, Pointer.HoldableTargetPosition, 0.01f);
        var before = mask.transform.position;
        // Dragging turns the view; the held mask has to move noticeably and stay on the
        // crosshair's hold target.
        Do("drag 20 0\nwait 0.5");
        Assert.True(Vector3.Distance(mask.transform.position, before) > 0.05f);
        Near(mask.transform.position, Pointer.HoldableTargetPosition, 0.01f);
        Do("tap GasmaskSlot\nwait 0.5");
        Assert.Null(Pointer.AttachedHoldable);
        Assert.Equal("GasmaskSlot", mask.transform.parent.name);
        Near(mask.transform.position, Pos("GasmaskSlot"));
        // Picks the mask back up from its slot and then restarts. The restart must empty the hand
        // and return the mask to its first parent and position.
        Do("tap Gasmask\nwait 0.3\ntap ResetSwitch\nwait 1");
        Assert.Null(Pointer.AttachedHoldable);
        Assert.Same(home, mask.transform.parent);
        Near(mask.transform.position, start);
    }

    [Fact]
    public void Job05_RedButton_PressTogglesLight()
    {
        Play("main", "wait 0.6\ntap RedButton");
        var button = Get<RedButton>("RedButton");
        Assert.True(On("RedLight"));
        Assert.True(button.audioSource.isPlaying);
        Assert.True(button.animator.GetCurrentAnimatorStateInfo(0).IsName("Activate"));
        // The second press, once 0.6 s has passed, turns the same light off again.
        Do("wait 0.6\ntap RedButton");
        Assert.False(On("RedLight"));
    }

    /// <summary>
    /// The local z rotation in degrees of a named digit wheel.
    /// </summary>
    static float Wheel(string name) => Find(name).transform.localEulerAngles.z;

    [Fact]
    public void Job06_Counter_HoldCountsFasterWrongResetsFiveIsNuke()
    {
        Play("main", "call Counter Reveal\nwait 1\nhold CounterGrey 5\nwait 0.3");
        var counter = Get<Counter>("Counter");
        int n = counter.count;
        Assert.InRange(n, 16, 60); // 2 a second alone gives at most 11
        // Each digit step is 36 degrees. For example, count 23 puts the ones wheel at 3*36 = 108
        // and the tens wheel at 2*36 = 72.
        Assert.Equal(n % 10 * 36, Wheel("CounterOnes"), 1);
        Assert.Equal(n / 10 % 10 * 36, Wheel("CounterTens"), 1);
        // Red on a wrong count resets the count and both wheels, and play goes on.
        Do("tap CounterRed\nwait 1");
        Assert.Equal(Game.Mode.Playing, Mode);
        Assert.Equal(0, counter.count);
        Assert.Equal(0, Wheel("CounterOnes"), 1);
        Assert.Equal(0, Wheel("CounterTens"), 1);
        // Five taps put the ones wheel at 5*36 = 180. Red then gives the Nuke ending and sets the
        // count back to 0.
        Do(Taps("Counter", Enumerable.Repeat("Grey", 5)) + "\nwait 0.3");
        Assert.Equal(180, Wheel("CounterOnes"), 1);
        Do("tap CounterRed\nwait 1");
        Assert.Equal(Ending.Nuke, EndingNow);
        Assert.Equal(0, counter.count);
    }

    [Fact]
    public void Job06_Counter_AchievementsAt276And277Presses()
    {
        // After 275 grey presses neither achievement is set. Press 276 sets the first one and
        // press 277 the second.
        Play("main", "call Counter Reveal\nwait 1\n" + Taps("Counter", Enumerable.Repeat("Grey", 275)));
        Assert.Equal(0, Pref("ACH_FASTEST_IN_THE_WEST"));
        Do("tap CounterGrey");
        Assert.Equal(1, Pref("ACH_FASTEST_IN_THE_WEST"));
        Assert.Equal(0, Pref("ACH_DONT_BE_DISTRACTED"));
        Do("tap CounterGrey");
        Assert.Equal(1, Pref("ACH_DONT_BE_DISTRACTED"));
    }

    [Fact]
    public void Job07_PrinterAndHammer_HitsBreakItThenOfficeSpace()
    {
        // Once the printer button is used it locks, and a second tap then gives no sound.
        Play("main", "tap PrinterButton\nwait 0.6");
        Assert.Equal(WidgetMode.Locked, Get<PrinterButton>("PrinterButton").mode);
        Do("tap PrinterButton");
        Assert.False(Audio("PrinterButton").isPlaying);
        Do(HammerInHand + "\ntap Printer");
        // A hammer hit plays at least one of the two impact effects. The printer then goes from
        // normal to damaged on the first hit and to broken on the second.
        Assert.Contains(new[] { "ImpactLeft", "ImpactRight" }, n => Get<ParticleSystem>(n).isPlaying);
        Assert.True(On("PrinterDamaged"));
        Assert.False(On("PrinterNormal"));
        Do("wait 0.6\ntap Printer\nwait 0.6");
        Assert.True(On("PrinterBroken"));
        Assert.False(On("PrinterDamaged"));
        // The third hit starts the OfficeSpace ending. From then on each hit adds one to the
        // number on the screen.
        Do("tap Printer\nwait 0.6");
        Assert.Equal(Ending.OfficeSpace, EndingNow);
        Assert.Equal("1", Txt("ScreenText"));
        Do("tap Printer\nwait 0.6");
        Assert.Equal("2", Txt("ScreenText"));
        // Each Escape press toggles the debris renderer, so pressing it twice restores it.
        Do("key Escape");
        Assert.False(Get<Renderer>("ImpactLeftDebris").enabled);
        Do("key Escape");
        Assert.True(Get<Renderer>("ImpactLeftDebris").enabled);
        // Waits out the ending, returns the hammer and throws the restart switch, which must put
        // the game into Restarting.
        Do("wait 8\ntap\nwait 1.5\ntap HammerSlot\nwait 0.5\ntap ResetSwitch");
        Assert.Equal(Game.Mode.Restarting, Mode);
    }

    [Fact]
    public void Job07_Printer_ButtonDeadOnceDamaged_37HitsAchievement()
    {
        // The printer is hit once before its button is tapped, so the button must stay Revealed
        // instead of locking as it does in the previous test.
        Play("main", HammerInHand + "\ntap Printer\nwait 0.6\ntap HammerSlot\nwait 0.5\ntap PrinterButton\nwait 0.6");
        Assert.Equal(WidgetMode.Revealed, Get<PrinterButton>("PrinterButton").mode);
        Do("tap Hammer\nwait 0.3");
        // hit 3 starts the ending and shows 1 on the screen, so hit 37 shows 35
        for (int i = 0; i < 60 && Txt("ScreenText") != "34"; i++) Do("tap Printer\nwait 0.6");
        Assert.Equal(0, Pref("ACH_PC_LOAD_LETTER"));
        Do("tap Printer\nwait 0.6");
        Assert.Equal("35", Txt("ScreenText"));
        Assert.Equal(1, Pref("ACH_PC_LOAD_LETTER"));
    }

    [Fact]
    public void Job08_SmashScreen_FlashBrokenMonitorRestartMends()
    {
        // Hitting the screen flashes a global white colour override at full strength, plays the
        // smash clip, shows the broken monitor and hides the normal sprite and text. The override
        // has faded back to 0 by 1.2 s.
        Play("main", HammerInHand + "\ntap Screen\nwait 0.1");
        Assert.Equal(1f, Shader.GetGlobalFloat("_ColorOverrideTransition"));
        Assert.Equal(Color.white, Shader.GetGlobalColor("_ColorOverride"));
        Assert.Equal("Smash", Audio("Screen").clip.name);
        Assert.True(Audio("Screen").isPlaying);
        Assert.True(On("BrokenMonitor"));
        Assert.False(Get<SpriteRenderer>("ScreenSprite").enabled);
        Assert.False(Get<Text>("ScreenText").enabled);
        Do("wait 1.2");
        Assert.Equal(0f, Shader.GetGlobalFloat("_ColorOverrideTransition"));
        // The restart must hide the broken monitor and show the screen sprite again.
        Do("tap HammerSlot\nwait 0.5\ntap ResetSwitch\nwait 1");
        Assert.False(On("BrokenMonitor"));
        Assert.True(Get<SpriteRenderer>("ScreenSprite").enabled);
    }

    [Fact]
    public void Job09_Phone_PryDrawerDialJenny()
    {
        Play("main", DrawerPried);
        // Prying the drawer reveals the drawer itself and the three items it holds.
        Assert.All(new[] { "TopDrawer", "Receiver", "MorseCodeBook", "FloppyDisk" }, n => Assert.True(Get<Widget>(n).IsRevealed));
        Do("tap Receiver");
        Assert.Equal("DialTone", Audio("Receiver").clip.name);
        Do("tap PhoneKey8");
        // Key 8 plays two tones at once, named after the 852 and 1336 Hz DTMF row and column pair
        // for that key.
        var tones = Find("Dtmf").GetComponents<AudioSource>();
        Assert.Equal(new[] { "Dtmf852", "Dtmf1336" }, tones.Select(s => s.clip.name));
        Assert.All(tones, s => Assert.True(s.isPlaying));
        // Together with the 8 already pressed, these keys finish a seven-digit number. Once 6.2 s
        // have passed, the call's clip and subtitle play, the number is saved and the achievement
        // is set; 5 s later the receiver switches to the goodbye clip.
        Do(Taps("PhoneKey", "675309") + "\nwait 6.2");
        Assert.Equal("Jenny? Jenny, is that you?", Txt("Subtitles"));
        Assert.Equal("Call8675309", Audio("Receiver").clip.name);
        Assert.Equal("8675309", PlayerPrefs.GetString("DialedNumbers"));
        Assert.Equal(1, Pref("ACH_CALL_JENNY"));
        Do("wait 5");
        Assert.Equal("Goodbye", Audio("Receiver").clip.name);
    }

    [Fact]
    public void Job09_Phone_TenUnknownDigitsInvalid_ThreeDigitNumberRepeats_Wardialing()
    {
        // Nine numbers are stored ahead of time so that adding one more to the list can be
        // checked.
        PlayerPrefs.SetString("DialedNumbers", "5550100,5550101,5550102,5550103,5550104,5550105,8675309,6529770,911");
        Play("main", DrawerPried + "\ntap Receiver\n" + Taps("PhoneKey", Enumerable.Repeat("2", 10)) + "\nwait 2.2");
        Assert.Equal("The number you have dialed is not in service.", Txt("Subtitles"));
        // Tapping Cradle hangs up before the second call; 411 is then dialed on a fresh line.
        Do("tap Cradle\nwait 0.5\ntap Receiver\n" + Taps("PhoneKey", "411") + "\nwait 2.2");
        Assert.Equal("Directory assistance, what city please?", Txt("Subtitles"));
        Do("wait 2");
        Assert.True(Audio("Receiver").isPlaying); // its one repeat
        // The list ends with 911 and then 411, so the ten-digit number that was not in service was
        // not saved. Adding 411 makes ten entries, and the achievement is set.
        Assert.EndsWith(",911,411", PlayerPrefs.GetString("DialedNumbers"));
        Assert.Equal(1, Pref("ACH_WARDIALING"));
    }

    [Fact]
    public void Job09_Phone_OffhookThenCradleButtonDialToneThenWargamesOnCoupler()
    {
        // With the receiver on the coupler, the dial tone keeps playing for about 7.5 s and then
        // turns into a looping off-hook clip.
        Play("main", DrawerPried + "\ntap Receiver\ntap Coupler\nwait 7.5");
        Assert.True(Get<TopDrawer>("TopDrawer").IsReceiverOnCoupler);
        Assert.Equal("DialTone", Audio("Receiver").clip.name);
        Do("wait 0.7");
        Assert.Equal("Calloffhook", Audio("Receiver").clip.name);
        Assert.True(Audio("Receiver").loop);
        // The cradle button gives a fresh dial tone without lifting the receiver off the coupler.
        Do("tap CradleButton");
        Assert.Equal("DialTone", Audio("Receiver").clip.name);
        // This number first plays a subtitle while play goes on. The Wargames ending comes 3 s
        // later, and the receiver locks.
        Do(Taps("PhoneKey", "3115552368") + "\nwait 4.2");
        Assert.Equal("Shall we play a game?", Txt("Subtitles"));
        Assert.Equal(Game.Mode.Playing, Mode);
        Do("wait 3");
        Assert.Equal(Ending.Wargames, EndingNow);
        Assert.Equal(WidgetMode.Locked, Get<Receiver>("Receiver").mode);
    }

    [Fact]
    public void Job10_TrashCan_BallsFillSpotsLastIsLitterBug()
    {
        // Each "tap Paperball TrashCan" line picks up a ball and drops it into the can. The balls
        // take spots 0, 1 and 2 in order, and the third one starts LitterBug.
        Play("main", "tap Paperball1 TrashCan\nwait 0.3\ntap Paperball2 TrashCan\nwait 0.3");
        Near(Pos("Paperball1"), Pos("TrashSpot0"));
        Near(Pos("Paperball2"), Pos("TrashSpot1"));
        Assert.Equal(Game.Mode.Playing, Mode);
        Do("tap Paperball3 TrashCan\nwait 0.3");
        Near(Pos("Paperball3"), Pos("TrashSpot2"));
        Assert.Equal(Ending.LitterBug, EndingNow);
    }

    [Fact]
    public void Job10_TrashCan_BallInCanStaysThere()
    {
        // Tapping a ball that is already in the can must not pick it up again.
        Play("main", "tap Paperball1 TrashCan\nwait 0.3\ntap Paperball1");
        Assert.Null(Pointer.AttachedHoldable);
        Assert.Equal("TrashSpot0", Find("Paperball1").transform.parent.name);
    }

    /// <summary>
    /// Returns the shared material name of the key mesh at column x, row y, named as "BtnMesh"
    /// followed by x then y.
    /// </summary>
    static string Lit(int x, int y) => Get<Renderer>($"BtnMesh{x}{y}").sharedMaterial.name;

    [Fact]
    public void Job11_ThreeByFive_RevealEdgesThenSixPressesEarthquake()
    {
        Play("main", "call ThreeByFiveKeypad Reveal");
        // The edge buttons show during the reveal and are hidden again by 1.2 s.
        Assert.True(On("EdgeBtn0") && On("EdgeBtn1"));
        Do("wait 1.2");
        Assert.False(On("EdgeBtn0") || On("EdgeBtn1"));
        Do("tap Btn00 Btn30 Btn40 Btn31 Btn41 Btn12");
        Assert.Equal(Ending.Earthquake, EndingNow);
        Assert.Equal(1, Pref("ACH_3x5x6"));
    }

    [Fact]
    public void Job11_ThreeByFive_EdgeNeighboursOnlyAndNoAchievementPastSix()
    {
        // The grid is 5 columns by 3 rows. Pressing the corner (4,0) lights it along with (3,0)
        // and (4,1); every other key stays off.
        Play("main", "call ThreeByFiveKeypad Reveal\nwait 1.2\ntap Btn40");
        for (int y = 0; y < 3; y++)
            for (int x = 0; x < 5; x++)
                Assert.Equal((x, y) is (4, 0) or (3, 0) or (4, 1) ? "KeyLit" : "KeyOff", Lit(x, y));
        Do("tap Btn40");
        Assert.Equal("KeyOff", Lit(4, 0));
        // These ten presses plus the earlier two make twelve. The ending still comes, but the
        // achievement is not set.
        Do("tap Btn00 Btn10 Btn20 Btn30 Btn01 Btn31 Btn02 Btn12 Btn22 Btn32");
        Assert.Equal(Ending.Earthquake, EndingNow);
        Assert.Equal(0, Pref("ACH_3x5x6"));
    }

    [Fact]
    public void Job12_Keypads_PunchcardCodeOnRomanPanel()
    {
        // Revealing the Roman panel does not reveal its keys; they only appear after the printed
        // punchcard is tapped.
        Play("main", "call Punchcard Reveal\nwait 3.1\ncall RomanPanel Reveal");
        Assert.False(Get<Widget>("Roman1").IsRevealed);
        Do("wait 0.6\ntap Punchcard\nwait 0.3");
        Assert.True(Get<Widget>("Roman1").IsRevealed);
        var code = Get<Punchcard>("Punchcard").PunchcardCode;
        // Roman keys are named by the code's digit characters. The first press alone must show
        // that digit on the screen and switch the screen text on.
        Do("tap Roman" + code[0]);
        Assert.Equal(code[..1], Txt("ScreenText"));
        Assert.True(Get<Text>("ScreenText").enabled);
        Do(Taps("Roman", code[1..]));
        Assert.Equal(Ending.Bender, EndingNow);
    }

    [Fact]
    public void Job12_Keypads_EntryClearsOnceNoCodeCanMatch()
    {
        // After "CED", pressing C leaves only "C". The entry was cleared before the new press was
        // added.
        Play("main", "call PianoKeypad Reveal\nwait 0.6\ntap PianoC PianoE PianoD");
        Assert.Equal("CED", Txt("ScreenText"));
        Do("tap PianoC");
        Assert.Equal("C", Txt("ScreenText"));
        Do("tap PianoE PianoG PianoC");
        Assert.Equal(Ending.Pentagram, EndingNow);
    }

    /// <summary>
    /// Checks that the code is six digits from 1 to 3 and is not the blocked sequence. Row r must
    /// also have that many lit holes: for code "123321", row 0 has 1 lit renderer and row 2 has 3.
    /// </summary>
    static void AssertPunchcardRows(string code)
    {
        Assert.Matches("^[1-3]{6}$", code);
        Assert.NotEqual("312213", code);
        for (int r = 0; r < 6; r++)
            Assert.Equal(code[r] - '0', Find("PunchRow" + r).GetComponentsInChildren<Renderer>().Count(x => x.sharedMaterial.name == "PunchLit"));
    }

    [Fact]
    public void Job13_Punchcard_PrintsCodeRestartTakesBack()
    {
        Play("main", "wait 0.6");
        var card = Get<Punchcard>("Punchcard");
        var (start, target) = (card.transform.position, Pos("PunchcardTarget"));
        Do("call Punchcard Reveal");
        Assert.True(Audio("Punchcard").isPlaying);
        Do("wait 1.5");
        Assert.Equal(WidgetMode.Revealing, card.mode);
        // The 0.1 margin at each end makes sure the card is truly partway along its path at 1.5 s.
        Assert.InRange(Vector3.Distance(card.transform.position, start), 0.1f, Vector3.Distance(start, target) - 0.1f);
        Do("wait 1.6");
        Assert.Equal(WidgetMode.Revealed, card.mode);
        Near(card.transform.position, target);
        AssertPunchcardRows(card.PunchcardCode);
        // Restart returns the card, clears its code to empty and makes it unrevealed again.
        Do("tap ResetSwitch\nwait 1");
        Near(card.transform.position, start);
        Assert.Equal("", card.PunchcardCode);
        Assert.False(card.IsRevealed);
        // Here the card is picked up and then the coffee ending is forced, which must also send it
        // back to its start.
        Do("call Punchcard Reveal\nwait 3.1\ntap Punchcard\nwait 0.3\ncall EndingMenu DoEndingCoffee 0\nwait 1.1");
        Near(card.transform.position, start);
    }

    [Fact]
    public void Job13_Punchcard_NeverPrints312213()
    {
        Play("main");
        // The seed is set after Play, so the scene's startup draws cannot shift which value the
        // reveal gets.
        UnityEngine.Random.InitState(155); // this seed draws 312213 first
        Do("call Punchcard Reveal");
        AssertPunchcardRows(Get<Punchcard>("Punchcard").PunchcardCode);
    }

    [Fact]
    public void Job14_WordWheels_158OnKeypadRevealsKeyAndLocks()
    {
        Play("main", "call TenDigitKeypad Reveal\nwait 0.6\ncall TenDigitKeypad RevealSpinners\nwait 0.6\ntap WordWheel1\nwait 0.3");
        var wheels = Enumerable.Range(1, 3).Select(i => Get<WordWheelWidget>("WordWheel" + i)).ToArray();
        Assert.Equal(1, wheels[0].index);
        // One tap moves the first wheel to index 1, which is 36 degrees about x.
        Assert.True(Quaternion.Angle(Quaternion.Euler(36, 0, 0), wheels[0].transform.localRotation) < 0.1f);
        // Five taps on wheel 2 and eight on wheel 3 give 1, 5, 8. The keypad tap then checks that
        // combination, reveals Key and locks the keypad.
        Do(Taps("WordWheel", Enumerable.Repeat("2", 5).Concat(Enumerable.Repeat("3", 8))) + "\ntap TenDigitKeypad\nwait 0.6");
        Assert.Equal(new[] { 1, 5, 8 }, wheels.Select(w => w.index));
        Assert.True(Get<Widget>("Key").IsRevealed);
        Assert.Equal(WidgetMode.Locked, Get<TenDigitKeypad>("TenDigitKeypad").mode);
        // Once the keypad is locked, wheel taps and keypad taps change nothing.
        Do("tap WordWheel1");
        Assert.Equal(1, wheels[0].index);
        Do("tap TenDigitKeypad");
        Assert.Equal(WidgetMode.Revealed, Get<Widget>("Key").mode);
    }

    [Fact]
    public void Job15_TimeMachine_PushedLeftIsPast()
    {
        Play("main", "drag -85 0 ThrowSwitch");
        Assert.Equal(ThrowSwitch.State.Left, Get<ThrowSwitch>("ThrowSwitch").state);
        Assert.Equal(0f, Find("MainCamera").transform.eulerAngles.y); // the view does not turn while scrubbing
        Do("wait 1");
        // Ten seconds later the time display must read the scene's starting date again after
        // restart.
        Assert.Equal("-99: 99: 9999", Txt("TimeText"));
        Assert.Equal(Ending.Past, EndingNow);
        Do("wait 12\ntap\nwait 1.5\ntap ResetSwitch\nwait 2");
        Assert.Equal(" 08: 12: 1984", Txt("TimeText"));
    }

    [Fact]
    public void Job15_ThrowSwitch_SpringsBackWhenLetGoEarly_RightIsFuture()
    {
        // A short drag lets go before the switch's middle, so its animation is springing back at a
        // normalized time below 0.5.
        Play("main", "drag -30 0 ThrowSwitch");
        var sw = Get<ThrowSwitch>("ThrowSwitch");
        Assert.InRange(sw.animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.3f, 0.499f); // let go left of the middle: springing back
        // An untargeted drag and a wait must leave the switch back at Center, usable, with no
        // ending started.
        Do("drag -300 0\nwait 0.5");
        Assert.Equal(WidgetMode.Revealed, sw.mode);
        Assert.Equal(ThrowSwitch.State.Center, sw.state);
        Assert.Equal(Game.Mode.Playing, Mode);
        Do("drag 85 0 ThrowSwitch\nwait 0.3");
        Assert.Equal(ThrowSwitch.State.Right, sw.state);
        Do("wait 0.8");
        Assert.Equal(" 24: 10: 2077", Txt("TimeText"));
        Assert.Equal(Ending.Future, EndingNow);
    }

    [Fact]
    public void Job16_Diamond_D4OpensWingsPanelLocksItIn()
    {
        Play("main", "call D4Drawer Open");
        Assert.Equal("D4Open", Audio("D4Drawer").clip.name);
        Do("wait 0.6\ntap Diamond");
        var diamond = Get<Diamond>("Diamond");
        Assert.Same(diamond, Pointer.AttachedHoldable);
        // Putting the diamond into the wings slot locks the wings panel, and after that tapping
        // the diamond does not pick it up.
        Do("tap WingsSlot\nwait 0.5");
        Assert.Equal("WingsSlot", diamond.transform.parent.name);
        Assert.Equal(WidgetMode.Locked, Get<WingsPanelWidget>("WingsPanel").mode);
        Do("tap Diamond");
        Assert.Null(Pointer.AttachedHoldable);
        // After restart and reopening the drawer, the diamond has to be revealed again.
        Do("tap ResetSwitch\nwait 2\ncall D4Drawer Open\nwait 0.6");
        Assert.True(diamond.IsRevealed);
    }
}
