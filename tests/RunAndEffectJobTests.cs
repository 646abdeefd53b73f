/*
 * Plays the main scene through command scripts of taps, waits, keys, drags and calls, then checks
 * the game mode, saved prefs, recorded analytics, shader globals and scene objects. Each test
 * starts with Play, which loads the scene and runs the first script, and goes on with Do, so later
 * waits add up from that load. The small helpers read shader globals, loaded assets, the active
 * ending, the subtitle text and whether an object is present. PlayPeace sets the peace time while
 * the scene loads. Static state such as recorded events, Application.quitRequested and the VR and
 * hardware settings is cleared or put back inside the tests that touch it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VR;
using Xunit;
using Recorder = UnityEngine.Analytics.Analytics;

public class RunAndEffectJobTests : GameTest
{
    /// <summary>
    /// an ending whose AllowUse lets every use through, so while it runs the reset switch works
    /// whatever the hand holds.
    /// </summary>
    class AllowAllEnding : BaseEnding
    {
        public override bool AllowUse(UseContext context) => true;
    }

    /// <summary>
    /// G and Tex read global shader values, where the lightmap, LUT and override tweens leave their
    /// state.
    /// </summary>
    static float G(string name) => Shader.GetGlobalFloat(name);
    static Texture Tex(string name) => Shader.GetGlobalTexture(name);
    /// <summary>
    /// loaded assets by name, compared with Assert.Same so the check is on the exact object the
    /// scene assigned.
    /// </summary>
    static object Asset(string name) => Scenes.assets[name];
    /// <summary>
    /// the active ending as the enum, taken from its index in Game.instance.endings; if
    /// activeEndingInfo is not in the list, IndexOf gives -1 and the cast yields an Ending of -1
    /// rather than throwing.
    /// </summary>
    static Ending Active => (Ending)Game.instance.endings.IndexOf(Game.instance.activeEndingInfo);
    static string Sub => Get<Text>("Subtitles").text;
    /// <summary>
    /// true for a missing or destroyed object as well as one inactive through itself or a parent,
    /// since Unity's bool conversion treats a destroyed object as null.
    /// </summary>
    static bool Gone(string name) => !Find(name) || !Find(name).activeInHierarchy;

    // the peace time is the scene's data, read at Start: set it as the scene loads
    static void PlayPeace(float seconds, string commands)
    {
        // the handler runs on every scene load while subscribed, so it overwrites the peace time
        // before Start reads it.
        UnityAction<Scene, LoadSceneMode> set = (s, m) => Game.instance.peaceTime = seconds;
        SceneManager.sceneLoaded += set;
        // unsubscribing in finally keeps later loads from being forced to this peace time, even
        // when Play throws.
        try { Play("main", commands); }
        finally { SceneManager.sceneLoaded -= set; }
    }

    [Fact]
    public void Job17_DontDoItPaper_TapeThenCluesRemoved_RestartPutsBack()
    {
        // one tap on the paper puts the tape up and a second takes it down again.
        Play("main", "tap DontDoItPaper");
        Assert.True(Find("Tape").activeSelf);
        Do("tap DontDoItPaper");
        Assert.False(Find("Tape").activeSelf);
        // the restart needs the 1 second wait to finish, after which the tape is back.
        Do("tap ResetSwitch\nwait 1");
        Assert.True(Find("Tape").activeSelf);
        // three more taps from the fresh state go past the tape and hide both clue renderers; the
        // restart must re-enable them along with the tape.
        Do("tap DontDoItPaper DontDoItPaper DontDoItPaper");
        Assert.False(Get<MeshRenderer>("Clue1").enabled || Get<MeshRenderer>("Clue2").enabled);
        Do("tap ResetSwitch\nwait 1");
        Assert.True(Find("Tape").activeSelf && Get<MeshRenderer>("Clue1").enabled && Get<MeshRenderer>("Clue2").enabled);
    }

    [Fact]
    public void Job18_Endings_ShowcaseUnlockSaveAnalyticsLightThenFinished()
    {
        // recorded events are static and outlive a test, so the list is cleared first for
        // Assert.Single to count only this ending's event.
        Recorder.recorded.Clear();
        // ending 3 is the Nuke ending here, as the Nuke music, pref key and analytics value below
        // show.
        Play("main", "call EndingMenu DoEnding 3");
        Assert.Equal(Game.Mode.Ending, Mode);
        Assert.True(Find("Ending(Clone)").activeInHierarchy);
        var music = Get<AudioSource>("Game");
        Assert.True(music.isPlaying && music.clip.name == "MusicNuke");
        Assert.Equal(3, Get<Animator>("Screen").GetInteger("ending_state"));
        Assert.False(Find("PosterNuke").activeSelf);
        // 5.1 seconds is just past the ending's run into the reward stage; the unlock is saved and
        // logged once at that step.
        Do("wait 5.1");
        Assert.Equal(Game.Mode.EndingReward, Mode);
        Assert.Equal(1, PlayerPrefs.GetInt("Ending Nuke"));
        var e = Assert.Single(Recorder.recorded);
        Assert.Equal("EndingReward", e.Key);
        Assert.Equal("Nuke", e.Value["ending"]);
        // the reward showcases the Nuke poster mesh, with a ghost poster in its place on the wall.
        Assert.True(Find("PosterShowcase").activeSelf && Find("PosterNuke_GHOST").activeSelf);
        Assert.Same(Asset("NukePosterMesh"), Get<MeshFilter>("ShowcaseMesh").sharedMesh);
        // a plain tap with no target dismisses the reward; 1.5 seconds lets the showcase go and
        // the real poster and the ending light come on.
        Do("tap\nwait 1.5");
        Assert.Equal(Game.Mode.EndingFinished, Mode);
        Assert.False(Find("PosterShowcase").activeSelf || Find("PosterNuke_GHOST").activeSelf);
        Assert.True(Find("PosterNuke").activeSelf);
        Assert.Same(Asset("LightOn"), Get<MeshRenderer>("LightNuke").sharedMaterial);
        // material returns the renderer's own instance, so reading its alpha twice 0.3 seconds
        // apart shows whether the ghost still fades: after the finish it must stay fixed.
        var ghost = Get<MeshRenderer>("PosterNuke_GHOST").material;
        float alpha = ghost.color.a;
        Do("wait 0.3");
        Assert.Equal(alpha, ghost.color.a);
    }

    [Fact]
    public void Endings_SavedUnlockShownAtStart_SkipsShowcase_NoPrefabEndsAtOnce()
    {
        Recorder.recorded.Clear();
        // a saved unlock before load makes the poster and light show at once, with no ending
        // played.
        PlayerPrefs.SetInt("Ending Nuke", 1);
        Play("main");
        Assert.True(Find("PosterNuke").activeSelf);
        Assert.Same(Asset("LightOn"), Get<MeshRenderer>("LightNuke").sharedMaterial);
        // replaying an unlocked ending skips the showcase and logs nothing, going straight to
        // EndingFinished after the same 5.1 seconds.
        Do("call EndingMenu DoEnding 3\nwait 5.1");
        Assert.Equal(Game.Mode.EndingFinished, Mode);
        Assert.False(Find("PosterShowcase").activeSelf);
        Assert.Empty(Recorder.recorded);
        // ending 28 reaches EndingReward in the same step as the call, with no wait, and still
        // saves its own unlock.
        Do("tap ResetSwitch\nwait 1\ncall EndingMenu DoEnding 28");
        Assert.Equal(Game.Mode.EndingReward, Mode);
        Assert.Equal(1, PlayerPrefs.GetInt("Ending LitterBug"));
    }

    [Fact]
    public void Job19_Restart_ResetsWidgetsLightingScreenAndPlaysAgain()
    {
        // a duration of 0 takes the dark room straight to transition 1; with the red light on and
        // the Nuke ending finished, the restart has widgets, lighting, screen and music to undo.
        Play("main", "tap RedButton\ncall SceneLighting StartDarkRoom 0\ncall EndingMenu DoEnding 3\nwait 5.1\ntap\nwait 1.5");
        Assert.True(Find("RedLight").activeSelf);
        Assert.Equal(1f, G("_LightmapTransition"));
        // the switch enters Restarting at once and Playing only after the 1 second wait.
        Do("tap ResetSwitch");
        Assert.Equal(Game.Mode.Restarting, Mode);
        Do("wait 1");
        Assert.Equal(Game.Mode.Playing, Mode);
        Assert.False(Find("RedLight").activeSelf);
        Assert.Equal(0f, G("_LightmapTransition"));
        // the overhead lightmap is back in slot A with the transition at 0, so slot A is what
        // shows.
        Assert.Same(Asset("OverheadLightmap"), Tex("_LightmapA"));
        Assert.Equal(0, Get<Animator>("Screen").GetInteger("ending_state"));
        Assert.True(Gone("Ending(Clone)"));
        Assert.False(Get<AudioSource>("Game").isPlaying);
    }

    [Fact]
    public void Restart_RefusedDuringEndingUnlessAllowed_OnlyEmptyHandOrGasmask()
    {
        // during ending 3 the switch is refused and the mode stays Ending.
        Play("main", "call EndingMenu DoEnding 3\ntap ResetSwitch");
        Assert.Equal(Game.Mode.Ending, Mode);
        // a prefab of an ending that lets any use through
        var holder = new GameObject("Held");
        holder.SetActive(false);
        var allow = new GameObject("AllowAll");
        allow.transform.SetParent(holder.transform);
        // this changes the shared Game.instance ending list.
        Game.instance.endings[4].prefab = allow.AddComponent<AllowAllEnding>();
        // with ending 4's prefab allowing every use, the same tap now starts the restart.
        Do("call EndingMenu DoEnding 4\ntap ResetSwitch");
        Assert.Equal(Game.Mode.Restarting, Mode);
        // after the restart, holding the gasmask still lets the switch restart.
        Do("wait 1\ntap Gasmask ResetSwitch");
        Assert.Equal(Game.Mode.Restarting, Mode);
        // holding the screwdriver blocks it, so the mode stays Playing.
        Do("wait 1\ntap Screwdriver ResetSwitch");
        Assert.Equal(Game.Mode.Playing, Mode);
    }

    [Fact]
    public void Job20_Peace_IdleForPeaceTimeStartsPeaceEnding()
    {
        // the untargeted tap does not cancel the peace: at 2.9 of the 3 seconds the game still
        // plays, and 0.2 more, 3.1 in all, starts the Peace ending.
        PlayPeace(3, "tap\nwait 2.9");
        Assert.Equal(Game.Mode.Playing, Mode);
        Do("wait 0.2");
        Assert.Equal(Game.Mode.Ending, Mode);
        Assert.Equal(Ending.Peace, Active);
    }

    [Fact]
    public void Peace_CancelledByUse_ArmedAgainByRestart()
    {
        // tapping the red button at 1 second cancels the peace, so the game is still playing at 4
        // seconds, past the 3 second peace time.
        PlayPeace(3, "wait 1\ntap RedButton\nwait 3");
        Assert.Equal(Game.Mode.Playing, Mode);
        // 4.2 seconds covers the 1 second restart and a fresh 3 seconds of idle, with 0.2 to
        // spare.
        Do("tap ResetSwitch\nwait 4.2");
        Assert.Equal(Ending.Peace, Active);
    }

    [Fact]
    public void Job21_PauseMenu_PauseFogTogglesDeleteUrlExitResume()
    {
        // quitRequested is static, so it is cleared before and after the exit check.
        Application.quitRequested = false;
        // pausing stops time scale and audio, and sets fog with an end distance of 0 and the pause
        // color as camera background.
        Play("main", "key Escape\nwait 0.6");
        Assert.True(Game.instance.IsPaused && AudioListener.pause);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Version " + Application.version, Get<Text>("PauseVersion").text);
        Assert.True(RenderSettings.fog);
        Assert.Equal(0f, RenderSettings.fogEndDistance);
        Assert.Equal(PauseMenu.PauseMenuColor, Camera.main.backgroundColor);
        // each toggle flips its setting, rewrites its prompt and saves it; ShowSubtitles is read
        // with a default of 1 so a missing key cannot pass as 0.
        Do("call PauseMenu OnInvertPress\ncall PauseMenu OnSubtitlesPress");
        Assert.Equal("Swipe Up Looks Up", Get<Text>("InvertPromptText").text);
        Assert.Equal(1, PlayerPrefs.GetInt("InvertControls"));
        Assert.Equal("Subtitles Off", Get<Text>("SubtitlesPromptText").text);
        Assert.Equal(0, PlayerPrefs.GetInt("ShowSubtitles", 1));
        // holding delete for 1 second and releasing keeps the prefs even 1.5 seconds later, so the
        // release cancels it; holding for 2.1 seconds clears the settings.
        Do("call PauseMenu OnDeleteDown\nwait 1\ncall PauseMenu OnDeleteUp\nwait 1.5");
        Assert.True(PlayerPrefs.HasKey("ShowSubtitles"));
        Do("call PauseMenu OnDeleteDown\nwait 2.1");
        Assert.False(PlayerPrefs.HasKey("ShowSubtitles") || PlayerPrefs.HasKey("InvertControls"));
        // both the opened link and the exit request are read back from Application afterwards.
        Do("call PauseMenu OpenURL https://example.com/\ncall PauseMenu OnExitGamePress");
        Assert.Equal("https://example.com/", Application.lastOpenedURL);
        Assert.True(Application.quitRequested);
        Application.quitRequested = false;
        // resuming undoes each pause change and removes the menu instance, with fog back off at an
        // end distance of 300.
        Do("call PauseMenu OnResumePress\nwait 0.6");
        Assert.False(Game.instance.IsPaused || AudioListener.pause);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Gone("PauseMenu(Clone)"));
        Assert.False(RenderSettings.fog);
        Assert.Equal(300f, RenderSettings.fogEndDistance);
    }

    [Fact]
    public void Job22_Subtitles_DialogLineShownForItsLength_NoneWhenOff()
    {
        // the dialog's first line shows by 1.2 seconds and is cleared by 2.9.
        Play("main", "call Dialog SetActive True\nwait 1.2");
        Assert.Equal("*knock knock*", Sub);
        Do("wait 1.7");
        Assert.Equal("", Sub);
        // subtitles are turned off through the pause menu before the next line.
        Do("key Escape\ncall PauseMenu OnSubtitlesPress\ncall PauseMenu OnResumePress\nwait 1");
        Assert.Equal("Delivery", Get<AudioSource>("Dialog").clip.name); // the next line played, unshown
        Assert.Equal("", Sub);
    }

    [Fact]
    public void Job23_DebugEndingMenu_ToggleButtonsAndSettings()
    {
        // the debug menu opens within 0.3 seconds and is at full scale by then.
        Play("main", "call EndingMenu Toggle\nwait 0.3");
        Assert.True(Find("EndingMenuRoot").activeSelf);
        Assert.Equal(Vector3.one, Find("EndingMenuRoot").transform.localScale);
        Do("call EndingMenu Toggle\nwait 0.3\ncall EndingMenu ToggleCrosshair\ncall EndingMenu ToggleFPSCounter\ncall EndingMenu ToggleLookMode");
        Assert.False(Find("EndingMenuRoot").activeSelf);
        Assert.True(Get<MeshRenderer>("Crosshair").enabled && Get<Text>("FPS").enabled && TouchControls.Instance.useGyroLook);
        // the second Play reloads the scene; the crosshair staying on shows the setting outlives
        // the load. The blood ending hands the player a hammer.
        Play("main", "call EndingMenu DoEndingBloodyBaby 16\nwait 1");
        Assert.True(Get<MeshRenderer>("Crosshair").enabled);
        Assert.IsType<Hammer>(Game.instance.pointer.AttachedHoldable);
        // the papers ending shows the passport page and stamp area and swaps the held item for the
        // stamp.
        Do("call EndingMenu DoEndingPapersPlease");
        Assert.True(Find("PassportPage").activeSelf && Find("PassportStampArea").activeSelf);
        Assert.IsType<Stamp>(Game.instance.pointer.AttachedHoldable);
        Do("call EndingMenu DoEnding 5");
        Assert.Equal(Ending.Illuminati, Active);
        // the coffee ending reaches its reward within 1.5 seconds and leaves the hand empty.
        Do("call EndingMenu DoEndingCoffee 30\nwait 1.5");
        Assert.Equal(Game.Mode.EndingReward, Mode);
        Assert.Equal(Ending.Coffee, Active);
        Assert.Null(Game.instance.pointer.AttachedHoldable);
        // ClearSave wipes ending unlocks and settings such as ShowCrosshair alike.
        Do("call EndingMenu ClearSave");
        Assert.False(PlayerPrefs.HasKey("Ending Coffee") || PlayerPrefs.HasKey("ShowCrosshair"));
    }

    [Fact]
    public void Job24_ColorCorrection_FadesToLut_ResetToNeutral_EffectBlits()
    {
        // a 1 second fade puts sepia in slot B; halfway through the interpolation lies between .3
        // and .7, and at 1.1 seconds it has reached 1.
        Play("main", "call ColorCorrection SetLUT SepiaLUT 1\nwait 0.5");
        Assert.Same(Asset("SepiaLUT"), Tex("_LutB"));
        Assert.InRange(G("_LutInterpolation"), .3f, .7f);
        Do("wait 0.6");
        Assert.Equal(1f, G("_LutInterpolation"));
        bool called = false;
        // ResetLUT called with only a callback runs it before returning, so the check needs no
        // wait; neutral is in slot A at interpolation 0.
        ColorCorrection.ResetLUT(callback: () => called = true);
        Assert.True(called);
        Assert.Equal(0f, G("_LutInterpolation"));
        Assert.Same(Asset("NeutralLUT"), Tex("_LutA"));
        // a reset halfway through a 2 second fade overrides it: 2 seconds later the interpolation
        // is still 0.
        Do("call ColorCorrection SetLUT SepiaLUT 2\nwait 0.5\ncall ColorCorrection ResetLUT\nwait 2");
        Assert.Equal(0f, G("_LutInterpolation"));
        // one more frame lets the camera effect blit, and the last material Graphics used must be
        // the effect's own.
        Do("wait 0.1");
        var effect = Get<ColorCorrectionEffect>("MainCamera");
        Assert.NotNull(effect.material);
        Assert.Same(effect.material, Graphics.lastMaterial);
    }

    [Fact]
    public void ColorCorrection_SlotsAlternateAndReuse_OffWithoutNeutralLutOrInVR()
    {
        // with duration 0 the change is immediate: sepia lands in slot B at interpolation 1.
        Play("main", "call ColorCorrection SetLUT SepiaLUT 0");
        Assert.Equal(1f, G("_LutInterpolation"));
        Assert.Same(Asset("SepiaLUT"), Tex("_LutB"));
        // asking for the LUT already shown changes nothing: still slot B at 1, with neutral kept
        // in A.
        Do("call ColorCorrection SetLUT SepiaLUT 0");
        Assert.Equal(1f, G("_LutInterpolation"));
        Assert.Same(Asset("NeutralLUT"), Tex("_LutA"));
        // a new LUT goes to the slot not shown, here A, and the interpolation swings to 0.
        Do("call ColorCorrection SetLUT NightLUT 0");
        Assert.Equal(0f, G("_LutInterpolation"));
        Assert.Same(Asset("NightLUT"), Tex("_LutA"));
        // a ColorCorrection added without a neutral LUT logs an error, and after that the sepia
        // request leaves the interpolation at 0.
        new GameObject("NoNeutral").AddComponent<ColorCorrection>();
        Assert.Contains("missing neutral LUT", log.ToString());
        Do("call ColorCorrection SetLUT SepiaLUT 0");
        Assert.Equal(0f, G("_LutInterpolation"));
        VRSettings.enabled = true;
        // VRSettings.enabled and the hardware type are static, so finally puts back a non-VR
        // LowEnd setup for later tests even when an assert fails; with VR on, the reload adds no
        // correction effect to the camera.
        try
        {
            Play("main", "call ColorCorrection SetLUT SepiaLUT 0\nwait 0.1");
            Assert.Equal(0f, G("_LutInterpolation"));
            Assert.Null(Get<ColorCorrectionEffect>("MainCamera"));
        }
        finally { VRSettings.enabled = false; EffectsPlatform.HardwareType = EffectsPlatform.PlatformHardware.LowEnd; }
    }

    [Fact]
    public void Job25_SceneLighting_ThemesEffectsFogAndDynamicLight()
    {
        Play("main");
        Assert.False(Find("BlacklightDecals").activeSelf);
        // the dark room tween is done by 0.6 seconds: slot B holds its lightmap at full transition
        // and the dynamic light is dimmed to 0.1.
        Do("call SceneLighting StartDarkRoom\nwait 0.6");
        var light = Find("Dynamic Directional Light");
        Assert.Equal(1f, G("_LightmapTransition"));
        Assert.Same(Asset("DarkRoomLightmap"), Tex("_LightmapB"));
        Assert.Equal(.1f, light.GetComponent<Light>().intensity, 3);
        // after a horizontal drag of 100 turns the camera, the dynamic light's yaw matches the
        // camera's.
        Do("drag 100 0\nwait 0.1");
        Assert.Equal(Camera.main.transform.eulerAngles.y, light.transform.eulerAngles.y, 1);
        Do("call SceneLighting StartOverheadLighting\nwait 0.6");
        Assert.Equal(0f, G("_LightmapTransition"));
        // a 2 second dark room fade cut off after 0.5 by a 0.2 second overhead one ends at
        // transition 0 and full intensity, so the later call wins.
        Do("call SceneLighting StartDarkRoom 2\nwait 0.5\ncall SceneLighting StartOverheadLighting 0.2\nwait 2");
        Assert.Equal(0f, G("_LightmapTransition"));
        Assert.Equal(1f, light.GetComponent<Light>().intensity, 3);
        Do("call SceneLighting StartRedAlert\nwait 0.8");
        Assert.Same(Asset("RedAlertLightmap"), Tex("_LightmapA"));
        // the transition taken here shows that the fog tween below leaves it alone.
        Do("call SceneLighting ToggleBlacklight True\nwait 0.6");
        var t = G("_LightmapTransition");
        Assert.True(Find("BlacklightDecals").activeSelf);
        Assert.Equal(1f, G("_BlackLightOverride"));
        // a white flash sets the color override at full strength at once; 1.1 seconds later it has
        // faded to 0.
        Do("call SceneLighting FlashWhite");
        Assert.Equal(1f, G("_ColorOverrideTransition"));
        Assert.Equal(Color.white, Shader.GetGlobalColor("_ColorOverride"));
        Do("call SceneLighting TweenFog 1 red 0.05\nwait 1.1");
        Assert.Equal(t, G("_LightmapTransition"));
        Assert.Equal(0f, G("_ColorOverrideTransition"));
        Assert.True(RenderSettings.fog);
        Assert.Equal(.05f, RenderSettings.fogDensity, 3);
        // the strobe drives the transition to 1 within 0.15 seconds.
        Do("call SceneLighting StartStrobe\nwait 0.15");
        Assert.Equal(1f, G("_LightmapTransition"));
        // the campfire lightmap goes into slot C with overbright 3 and an intensity held between
        // .85 and .999.
        Do("call SceneLighting StopStrobe\ncall Campfire SetActive True\ncall SceneLighting StartCampfire\nwait 0.5");
        Assert.Same(Asset("CampFireLightmap"), Tex("_LightmapC"));
        Assert.Equal(3f, G("_ExtraLightOverbrightAmount"));
        Assert.InRange(G("_ExtraLightIntensity"), .85f, .999f);
    }

    [Fact]
    public void Job26_Platform_LowEndTouch_RemovesObjectsForOtherHardware()
    {
        // a plain load runs as LowEnd and non-VR; the high end object is destroyed and the low end
        // one kept.
        Play("main");
        Assert.Equal(EffectsPlatform.PlatformHardware.LowEnd, EffectsPlatform.HardwareType);
        Assert.False(EffectsPlatform.IsVR());
        Assert.Null(Find("HighEndOnly"));
        Assert.NotNull(Find("LowEndOnly"));
    }

    [Fact]
    public void Platform_MatchComparisons()
    {
        Play("main");
        // each comparison is against the current LowEnd: it is better than LowEndVR but not
        // HighEnd, worse than HighEnd but not itself, and Not matches only other hardware.
        Assert.True(EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.LowEndVR, EffectsPlatform.PlatformComparison.BetterThan));
        Assert.False(EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.HighEnd, EffectsPlatform.PlatformComparison.BetterThan));
        Assert.True(EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.HighEnd, EffectsPlatform.PlatformComparison.WorseThan));
        Assert.False(EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.LowEnd, EffectsPlatform.PlatformComparison.WorseThan));
        Assert.False(EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.LowEnd, EffectsPlatform.PlatformComparison.BetterThan));
        Assert.False(EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.LowEnd, EffectsPlatform.PlatformComparison.Not));
        Assert.True(EffectsPlatform.PlatformMatch(EffectsPlatform.PlatformHardware.HighEnd, EffectsPlatform.PlatformComparison.Not));
        // the int overload takes a bit mask: 2|8 matches the current hardware and 1|4|8 does not.
        Assert.True(EffectsPlatform.PlatformMatch(2 | 8));
        Assert.False(EffectsPlatform.PlatformMatch(1 | 4 | 8));
    }

    [Fact]
    public void Job27_AmbientSound_DelayedRandomLoop_OneShotsAroundSpot()
    {
        // the hum is still silent at 0.5 and 4 seconds and plays by 6.6, once rather than looping.
        Play("main", "wait 0.5");
        var hum = Get<AudioSource>("AmbientHum");
        Assert.False(hum.isPlaying);
        Do("wait 3.5");
        Assert.False(hum.isPlaying);
        Do("wait 2.6");
        Assert.True(hum.isPlaying && !hum.loop);
        // two to four chirp one-shots play from a spot moved off (0, 1, 4) by up to 1 unit, at a
        // pitch off 1 by up to 0.1; the lower bounds check that both were actually changed.
        var birds = Get<AudioSource>("Birds");
        Assert.InRange(birds.oneShots.Count, 2, 4);
        Assert.All(birds.oneShots, c => Assert.StartsWith("Chirp", c.name));
        Assert.InRange(Vector3.Distance(birds.transform.position, new Vector3(0, 1, 4)), .001f, 1f);
        Assert.InRange(Mathf.Abs(birds.pitch - 1), 1e-4f, .1f);
    }

    [Fact]
    public void Job28_AmbientMotion_SpinRampBlinkChairFutureFade()
    {
        // after 1 second the fan has turned about 90 degrees, so it spins at 90 degrees per
        // second.
        Play("main", "wait 1");
        var fan = Find("CeilingFan").transform;
        Assert.InRange(fan.eulerAngles.y, 85f, 95f);
        // ramping from 90 to 0 degrees per second over 1 second turns the fan half of 90, about 45
        // degrees, and then it stays still.
        Do("call CeilingFan SetNewSpeed 0 1");
        float a = fan.eulerAngles.y;
        Do("wait 1");
        float b = fan.eulerAngles.y;
        Assert.InRange(Mathf.DeltaAngle(a, b), 40f, 50f);
        Do("wait 0.5");
        Assert.Equal(b, fan.eulerAngles.y);
        // a ramp time of 0 sets 90 degrees per second at once, so 0.5 seconds turns it 45 degrees.
        Do("call CeilingFan SetNewSpeed 90 0\nwait 0.5");
        Assert.Equal(45f, Mathf.DeltaAngle(b, fan.eulerAngles.y), 1);
        var blink = Get<MeshRenderer>("BlinkLight");
        int flips = 0;
        // 60 samples 0.1 seconds apart must see 3 to 12 changes in 6 seconds, so the blink neither
        // sticks nor flips at every sample.
        for (int i = 0; i < 60; i++) { bool was = blink.enabled; Do("wait 0.1"); if (blink.enabled != was) flips++; }
        Assert.InRange(flips, 3, 12);
        var chair = Find("Chair").transform;
        // near its start the chair turns to face the camera's yaw after a drag.
        Do("drag 30 0\nwait 0.5");
        Assert.Equal(0f, Mathf.DeltaAngle(chair.eulerAngles.y, Camera.main.transform.eulerAngles.y), 1);
        // moved away, the chair keeps its yaw when the camera turns.
        chair.position = new Vector3(2, -.6f, 2);
        float c = chair.eulerAngles.y;
        Do("drag 30 0\nwait 0.5");
        Assert.Equal(c, chair.eulerAngles.y);
        // in ending 7 the future sky's red falls from .55 at 2.2 seconds to .25 three seconds
        // later.
        Do("call EndingMenu DoEnding 7\nwait 2.2");
        var sky = Get<MeshRenderer>("FutureSky").sharedMaterial;
        Assert.Equal(.55f, sky.color.r, 2);
        Do("wait 3");
        Assert.Equal(.25f, sky.color.r, 2);
    }

    [Fact]
    public void Job29_Credits_NamesFadeWithIcons_ThenCrawl_RestartRemoves()
    {
        // 1.6 seconds in, the first credit is fully opaque with its title, and only the icon for
        // that title shows.
        Play("main", "call Credits SetActive True\nwait 1.6");
        Assert.Equal("Ada Example", Get<Text>("CreditName").text);
        Assert.Equal("Design", Get<Text>("CreditTitleShadow").text);
        Assert.Equal(1f, Get<Text>("CreditName").color.a, 2);
        Assert.True(Get<SpriteRenderer>("IconDesign").enabled);
        Assert.False(Get<SpriteRenderer>("IconCode").enabled);
        // 3 seconds later the next name replaces it and the design icon goes off.
        Do("wait 3");
        Assert.Equal("Bob Sample", Get<Text>("CreditName").text);
        Assert.False(Get<SpriteRenderer>("IconDesign").enabled);
        // 2.5 more seconds fade the title out and start the crawl just above 0.
        Do("wait 2.5");
        Assert.Equal(0f, Get<Text>("CreditTitle").color.a, 2);
        Assert.InRange(Find("CrawlRoot").transform.position.y, .01f, 1f);
        // 8 seconds later the crawl has stopped at a height of 2.
        Do("wait 8");
        Assert.Equal(2f, Find("CrawlRoot").transform.position.y, 2);
        Do("tap ResetSwitch\nwait 1");
        Assert.Null(Find("Credits"));
    }

    [Fact]
    public void Job30_EndingProps_DoorHamsterGhostDialogSceneToggler()
    {
        // opening plays the open animation and the DoorOpen clip through a one shot audio object.
        Play("main", "call Door Open");
        var door = Get<Animator>("Door");
        Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Assert.Contains(Host.AllObjects(), g => g.name == "One shot audio" && g.GetComponent<AudioSource>().clip.name == "DoorOpen");
        // OpenWithDelay after a close waits about 5 seconds: still closed at 4.9 and open at 5.1.
        Do("call Door Close\ncall Door OpenWithDelay\nwait 4.9");
        Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("Close"));
        Do("wait 0.2");
        Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        var hamster = Get<Animator>("HamsterModel");
        Assert.True(hamster.GetCurrentAnimatorStateInfo(0).IsName("Run"));
        // the escape plays its animation and a squeak by 1.6 seconds and hides the hamster by 3.6;
        // Restart brings it back running.
        Do("call Hamster Escape\nwait 1.6");
        Assert.True(hamster.GetCurrentAnimatorStateInfo(0).IsName("Escape"));
        var squeak = Get<AudioSource>("HamsterModel");
        Assert.True(squeak.isPlaying && squeak.clip.name.StartsWith("Squeak"));
        Do("wait 2");
        Assert.False(Find("Hamster").activeSelf);
        Do("call Hamster Restart");
        Assert.True(Find("Hamster").activeSelf && hamster.GetCurrentAnimatorStateInfo(0).IsName("Run"));
        Assert.False(Find("GhostEyes").activeSelf);
        Do("call NecroGhost ShowEyes");
        Assert.True(Find("GhostEyes").activeSelf);
        // moving the dialog to the origin first shows that activating it places it at the main
        // door control.
        Find("Dialog").transform.position = Vector3.zero;
        Do("call Dialog SetActive True\nwait 1.1");
        Assert.Equal(Find("Cntrl_Door_Main").transform.position, Find("Dialog").transform.position);
        Assert.True(Get<Animator>("Arm").GetCurrentAnimatorStateInfo(0).IsName("Knock"));
        Do("wait 2");
        Assert.True(Get<Animator>("Arm").GetCurrentAnimatorStateInfo(0).IsName("Wave"));
        // HideScene disables some renderers, such as the fan, leaves others such as the console
        // top, and deactivates the blink light; RestoreScene undoes it.
        Do("call SceneObjectToggler HideScene");
        Assert.False(Get<MeshRenderer>("CeilingFan").enabled);
        Assert.True(Get<MeshRenderer>("ConsoleTop").enabled);
        Assert.False(Find("BlinkLight").activeSelf);
        Do("call SceneObjectToggler RestoreScene\ncall SceneObjectToggler HideHappyDemonRenderers");
        Assert.True(Get<MeshRenderer>("CeilingFan").enabled && Find("BlinkLight").activeSelf);
        Assert.False(Get<MeshRenderer>("DemonPainting").enabled);
        Do("call SceneObjectToggler RestoreHappyDemonRenderers");
        Assert.True(Get<MeshRenderer>("DemonPainting").enabled);
        // RestoreScene does not undo the demon hide, so the painting stays hidden after the scene
        // is hidden and restored.
        Do("call SceneObjectToggler HideHappyDemonRenderers\ncall SceneObjectToggler HideScene\ncall SceneObjectToggler RestoreScene");
        Assert.False(Get<MeshRenderer>("DemonPainting").enabled);
    }

    [Fact]
    public void Job31_ObjectHelpers_DestroyDelayedOnLoadDisableOnAwakeAndPause()
    {
        // by 2.9 seconds the editor-only marker is destroyed and the showcase poster is off; the
        // smoke goes between 2.9 and 3.1 seconds.
        Play("main", "wait 2.9");
        Assert.Null(Find("EditorOnlyMarker"));
        Assert.False(Find("PosterShowcase").activeSelf);
        Assert.NotNull(Find("Smoke"));
        Do("wait 0.2");
        Assert.Null(Find("Smoke"));
        // pausing hides the hint arrow and destroys the touch indicator, and resuming shows the
        // arrow again.
        Do("key Escape");
        Assert.False(Find("HintArrow").activeSelf);
        Assert.Null(Find("TouchIndicator"));
        Do("call PauseMenu OnResumePress");
        Assert.True(Find("HintArrow").activeSelf);
    }

    [Fact]
    public void Job32_Analytics_SendsPairs_RefusesUnevenData()
    {
        Recorder.recorded.Clear();
        // arguments after the event name are key and value pairs, kept in order, with values sent
        // as strings.
        Play("main", "call Analytics LogEvent EndingReward ending Nuke time 12");
        var e = Assert.Single(Recorder.recorded);
        Assert.Equal("EndingReward", e.Key);
        Assert.Equal(new[] { "ending", "time" }, e.Value.Keys.ToArray());
        Assert.Equal("12", e.Value["time"]);
        // an odd count is refused: nothing more is recorded and an error is logged.
        Do("call Analytics LogEvent EndingReward ending");
        Assert.Single(Recorder.recorded);
        Assert.Contains("Error: Analytics: tried to log event EndingReward with uneven event Data", log.ToString());
    }
}
