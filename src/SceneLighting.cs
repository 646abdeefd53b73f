/*
 * Drives scene lighting through one static instance that Awake registers. It controls a
 * LightmapInterpolationManager that blends two theme slots (ThemeA, ThemeB) by ThemeCrossfade and
 * layers blacklight, emissive, colour and diffuse overrides on top. Most public entry points are
 * static and start DOTween tweens or a coroutine against that instance. SetThemeToAvailableSlot
 * decides which slot a theme goes into and which crossfade value shows it. FadeOutPause snapshots
 * fog, LUT and blacklight state into prevLightSettings, and FadeInPause restores it, so the two
 * must be called in that order.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using System.Collections.Generic;

public class SceneLighting : MonoBehaviour {

    [SerializeField] LightingTheme OverheadLighting;
    [SerializeField] LightingTheme DarkRoom;
    [SerializeField] LightingTheme RedAlert;
    [SerializeField] LightingTheme CampFire;
    [SerializeField] LightingTheme ScreenLighting;
    [SerializeField] Ease PauseFadeInEase = Ease.InExpo;
    [SerializeField] Shader blacklightShader;
    [SerializeField] Shader blacklightShaderNoStencil;

    /// <summary>
    /// Assigned in Awake; if several instances wake, the last one wins. Every static method except
    /// TweenFog dereferences it.
    /// </summary>
    static SceneLighting _instance;
    LightmapInterpolationManager lightmapInterpolation;
    /// <summary>
    /// Cached once in Awake because the decals are deactivated right after, and tag lookups only
    /// return active objects.
    /// </summary>
    GameObject[] blacklightDecals;
    /// <summary>
    /// Mirrors the last ToggleBlacklight request so the pause snapshot can record and restore it.
    /// </summary>
    bool blacklightOn = false;
    LightSettings prevLightSettings;

    void Awake(){
        _instance = this;
        lightmapInterpolation = FindObjectOfType<LightmapInterpolationManager>();
        blacklightDecals = GameObject.FindGameObjectsWithTag("BlacklightDecal");

        // Fog starts invisible until TweenFog or the pause fade raises it.
        RenderSettings.fogDensity = 0f;

        List<Renderer> renderers = new List<Renderer>();
        for (int i = 0; i < blacklightDecals.Length; i++) {
            renderers.AddRange(blacklightDecals[i].GetComponentsInChildren<Renderer>());
        }

        // Re-enables any renderers that ToggleEditorDecals switched off and swaps the no-stencil
        // shader for the stencil one. Reading r.material gives each renderer its own material
        // instance.
        foreach(Renderer r in renderers){
            r.enabled = true;
            if(r.material.shader == blacklightShaderNoStencil){
                r.material.shader = blacklightShader;
            }
        }

        // Decals stay hidden until ToggleBlacklight(true) activates them.
        ToggleBlacklightDecals(false);
    }

    void ToggleBlacklightDecals(bool show){
        for (int i = 0; i < blacklightDecals.Length; i++) {
            blacklightDecals[i].SetActive(show);
        }
    }

    public static void CancelCallbacks(){
        // Passing false kills every tween in the scene without firing completion callbacks, not
        // only this component's tweens.
        DOTween.KillAll(false);
        _instance.StopAllCoroutines();
    }

    public static void ResetLighting(){
        DOTween.KillAll(false);
        _instance.StopAllCoroutines();
        ColorCorrection.ResetLUT(0f, 0f, Ease.Linear);
        // SetThemeToAvailableSlot returns 0 or 1, so the crossfade snaps straight to
        // OverheadLighting with no tween.
        _instance.lightmapInterpolation.ThemeCrossfade = _instance.SetThemeToAvailableSlot(_instance.OverheadLighting);
        _instance.lightmapInterpolation.DiffuseOverrideAmount = 0f;
        _instance.lightmapInterpolation.EmissiveIntensity = 1f;
        _instance.lightmapInterpolation.EmissiveOverbrightAmount = 0f;
        _instance.lightmapInterpolation.EmissiveTheme = _instance.ScreenLighting;
        RenderSettings.fogDensity = 0f;
    }

    public static void ToggleBlacklight(bool blacklightOn){
        _instance.blacklightOn = blacklightOn;
        // Stopping red alert first keeps its looping crossfade from fighting the blacklight
        // change.
        StopRedAlert();
        float blacklightTarget = 0f;
        _instance.ToggleBlacklightDecals(blacklightOn);
        if(blacklightOn){
            blacklightTarget = 1f;
        }
        // Decals switch instantly, but the lightmap blacklight term eases to 0 or 1 over half a
        // second.
        DOTween.To(() => _instance.lightmapInterpolation.BlacklightOverride, x => _instance.lightmapInterpolation.BlacklightOverride = x, blacklightTarget, .5f);
    }

    internal static void StartCampfire() {
        _instance.lightmapInterpolation.EmissiveTheme = _instance.CampFire;
        var campFireTarget = _instance.SetThemeToAvailableSlot(_instance.CampFire);
        _instance.lightmapInterpolation.ThemeCrossfade = campFireTarget;
        // Campfire is applied instantly as both the diffuse slot and the emissive theme.
        _instance.lightmapInterpolation.EmissiveOverbrightAmount = 3f;
    }

    public static void StartStrobe(float strobeSpeed = .1f, float accelerationRate = 0f, float startSpeed = .1f){
        _instance.StartCoroutine(StrobeLighting(strobeSpeed, accelerationRate, startSpeed));
    }

    static IEnumerator StrobeLighting(float strobeSpeed, float accelerationRate, float startSpeed) {
        _instance.lightmapInterpolation.ThemeA = _instance.OverheadLighting;
        _instance.lightmapInterpolation.ThemeB = _instance.DarkRoom;
        _instance.lightmapInterpolation.ThemeCrossfade = 0f;
        // Without acceleration the interval is fixed at strobeSpeed. With acceleration it starts
        // from startSpeed and shrinks.
        float nextFlicker = strobeSpeed;
        if(accelerationRate > 0f){
            nextFlicker = startSpeed;
        }
        while(true){
            if(accelerationRate > 0f){
                // The interval is multiplied before each wait. For example, startSpeed 1, rate 0.5
                // and strobeSpeed 0.1 give waits of 0.5, 0.25 and 0.125. Then 0.0625 drops below
                // 0.1, so acceleration stops and every later wait is 0.1.
                nextFlicker *= accelerationRate;
                if(nextFlicker < strobeSpeed){
                    accelerationRate = 0f;
                    nextFlicker = strobeSpeed;
                }
            }
            yield return new WaitForSeconds(nextFlicker);
            // Flips between 0 (OverheadLighting) and 1 (DarkRoom). The loop only ends when
            // coroutines are stopped.
            _instance.lightmapInterpolation.ThemeCrossfade = 1f - _instance.lightmapInterpolation.ThemeCrossfade;
        }
    }

    public static void StopStrobe(){
        // Stops every coroutine on this component, not just the strobe, then leaves the room on
        // DarkRoom with emissives off.
        _instance.StopAllCoroutines();
        _instance.lightmapInterpolation.ThemeA = _instance.OverheadLighting;
        _instance.lightmapInterpolation.ThemeB = _instance.DarkRoom;
        _instance.lightmapInterpolation.ThemeCrossfade = 1f;
        _instance.lightmapInterpolation.EmissiveIntensity = 0f;
    }

    /// <summary>
    /// Kept so StopRedAlert can kill just the loop. Killing it leaves the crossfade wherever it
    /// was.
    /// </summary>
    Tween redAlertTween;
    public static void StartRedAlert(float strobeTime = 1f){
        float initialToRedAlertTime = .25f;
        var initialTarget = _instance.SetThemeToAvailableSlot(_instance.DarkRoom);
        // First tween: move into DarkRoom over 0.25 s. The looping tween below is delayed by the
        // same time so it begins once this one ends.
        DOTween.To(() => _instance.lightmapInterpolation.ThemeCrossfade, x => _instance.lightmapInterpolation.ThemeCrossfade = x, initialTarget, initialToRedAlertTime);
        var redAlertTarget = 1f - initialTarget;
        // Yoyos forever between the DarkRoom slot and the opposite slot. When the loop starts,
        // OnStart loads RedAlert into that opposite slot, which is at zero weight by then, so the
        // swap does not pop. Example: DarkRoom lands in B (target 1), so RedAlert goes into A and
        // the loop swings toward 0.
        _instance.redAlertTween = DOTween.To(() => _instance.lightmapInterpolation.ThemeCrossfade, x => _instance.lightmapInterpolation.ThemeCrossfade = x, redAlertTarget, strobeTime).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(initialToRedAlertTime).OnStart(delegate {
            if(redAlertTarget == 1){
                _instance.lightmapInterpolation.ThemeB = _instance.RedAlert;
            } else {
                _instance.lightmapInterpolation.ThemeA = _instance.RedAlert;
            }
        });
    }

    public static void StopRedAlert(){
        if(_instance.redAlertTween != null){
            _instance.redAlertTween.Kill();
        }
    }

    public static void StartDarkRoom(float time = .5f, float delay = 0f){
        // Kills only tweens whose target is this instance: the dark room, overhead and flicker
        // tweens. Red alert and fades are left running.
        _instance.DOKill();
        var target = _instance.SetThemeToAvailableSlot(_instance.DarkRoom);
        DOTween.To(() => _instance.lightmapInterpolation.ThemeCrossfade, x => _instance.lightmapInterpolation.ThemeCrossfade = x, target, time).SetDelay(delay).SetTarget(_instance);
    }

    public static void StartOverheadLighting(float time = .5f, float delay = 0f){
        _instance.DOKill();
        var target = _instance.SetThemeToAvailableSlot(_instance.OverheadLighting);
        DOTween.To(() => _instance.lightmapInterpolation.ThemeCrossfade, x => _instance.lightmapInterpolation.ThemeCrossfade = x, target, time).SetDelay(delay).SetTarget(_instance);
    }

    public static void FlickerLights(float time){
        _instance.DOKill();
        var target = _instance.SetThemeToAvailableSlot(_instance.DarkRoom);
        // OutBounce makes the crossfade overshoot like a flicker. On completion it snaps to the
        // opposite value, for example ending at 0 when target was 1, so the lights end back on the
        // other slot.
        DOTween.To(() => _instance.lightmapInterpolation.ThemeCrossfade, x => _instance.lightmapInterpolation.ThemeCrossfade = x, target, time).SetEase(Ease.OutBounce).SetTarget(_instance).OnComplete(delegate {
            _instance.lightmapInterpolation.ThemeCrossfade = 1f - target;
        });
    }

    public static void PrepareDarkRoom(){
        var target = _instance.SetThemeToAvailableSlot(_instance.DarkRoom);
        // Loads DarkRoom into a slot but points the crossfade at the other slot, so a later
        // StartDarkRoom has a full fade to run.
        _instance.lightmapInterpolation.ThemeCrossfade = 1f - target;
    }

    public static void FlashWhite(){
        _instance.lightmapInterpolation.ColorOverride = Color.white;
        _instance.lightmapInterpolation.ColorOverrideAmount = 1f;
        // The override jumps to full white, holds for 0.25 s, then fades away over 0.8 s.
        DOTween.To(()=> _instance.lightmapInterpolation.ColorOverrideAmount, x => _instance.lightmapInterpolation.ColorOverrideAmount = x, 0f, .8f).SetDelay(.25f);
    }

    // Sets the new theme to be in the unused slot ie either slot A or slot B and returns the target diffusion blend.
    float SetThemeToAvailableSlot(LightingTheme theme){
        // Rounding picks the dominant slot. For example, 0.3 rounds to 0, meaning A is mostly
        // visible, so a new theme goes into B and the method returns 1. Mathf.RoundToInt rounds
        // 0.5 to even, giving 0.
        var availableSlot = Mathf.RoundToInt(lightmapInterpolation.ThemeCrossfade);
        // A theme already in either slot keeps its slot and returns that slot's value, even if
        // that slot is the visible one.
        if(lightmapInterpolation.ThemeA == theme){
            return 0f;
        }
        if(lightmapInterpolation.ThemeB == theme){
            return 1f;
        }
        // If returning 0 this means we are in theme b, if returning 1 we are in theme a.
        if(availableSlot == 0){
            lightmapInterpolation.ThemeB = theme;
        } else {
            lightmapInterpolation.ThemeA = theme;
        }
        return 1 - availableSlot;
    }

    public void ToggleEditorDecals(){
        // Searches again on each call, so decals that Awake deactivated are not found.
        GameObject[] blacklightDecals = GameObject.FindGameObjectsWithTag("BlacklightDecal");

        var renderers = new List<Renderer>();
        for (int i = 0; i < blacklightDecals.Length; i++) {
            renderers.AddRange(blacklightDecals[i].GetComponentsInChildren<Renderer>());
        }
        foreach(Renderer r in renderers){
            r.enabled = !r.enabled;
        }
    }

    /// <summary>
    /// Snapshot taken by FadeOutPause. prevLutTexture stays null when the LUT was neutral, and
    /// FadeInPause uses that to skip restoring it.
    /// </summary>
    struct LightSettings{
        public bool FogEnabled;
        public Color FogColor;
        public FogMode FogMode;
        public float FogDensity;
        public float FogStart;
        public float FogEnd;

        public Texture3D prevLutTexture;
        public bool blacklightOn;
    }

    internal static void TweenDiffuseOverride(float time, Color color, float overrideAmount, float delay = 0f, Action callback = null) {
        // The colour changes instantly; only the amount is tweened. The callback runs once the
        // tween completes.
        _instance.lightmapInterpolation.DiffuseOverride = color;
        DOTween.To(()=> _instance.lightmapInterpolation.DiffuseOverrideAmount, x => _instance.lightmapInterpolation.DiffuseOverrideAmount = x, overrideAmount, time).SetDelay(delay).OnComplete(delegate {
            if(callback != null){
                callback();
            }
        });
    }

    internal static void FadeOut(float time, Color color, float delay = 0f, Action callback = null, bool ignoreTimescale = false) {
        // Always restarts from no override, then tweens to full colour. With ignoreTimescale the
        // tween advances while Time.timeScale is 0.
        _instance.lightmapInterpolation.ColorOverrideAmount = 0f;
        _instance.lightmapInterpolation.ColorOverride = color;
        DOTween.To(()=> _instance.lightmapInterpolation.ColorOverrideAmount, x => _instance.lightmapInterpolation.ColorOverrideAmount = x, 1f, time).SetDelay(delay).SetUpdate(ignoreTimescale).OnComplete(delegate {
            if(callback != null){
                callback();
            }
        });
    }

    internal static void FadeIn(float time, float delay = 0f, Action callback = null, bool ignoreTimescale = false) {
        // Tweens from the current amount down to 0 and leaves ColorOverride as it is.
        DOTween.To(()=> _instance.lightmapInterpolation.ColorOverrideAmount, x => _instance.lightmapInterpolation.ColorOverrideAmount = x, 0f, time).SetDelay(delay).SetUpdate(ignoreTimescale).OnComplete(delegate {
            if(callback != null){
                callback();
            }
        });
    }

    internal static void TweenFog(float time, Color color, float density, float delay = 0f) {
        RenderSettings.fog = true;
        RenderSettings.fogMode = FogMode.ExponentialSquared;
        // ExponentialSquared fog uses density, not start/end distances, so density is reset to 0
        // and tweened up to the requested value.
        RenderSettings.fogDensity = 0f;
        RenderSettings.fogColor = color;
        DOTween.To(()=> RenderSettings.fogDensity, x => RenderSettings.fogDensity = x, density, time).SetDelay(delay);
    }

    internal static void FadeOutPause(float duration, Action onComplete) {
        // Captured before ToggleBlacklight(false) below changes blacklightOn, so the snapshot
        // keeps the pre-pause value.
        _instance.prevLightSettings = new LightSettings() {FogEnabled = RenderSettings.fog, FogColor = RenderSettings.fogColor,
            FogMode = RenderSettings.fogMode, FogDensity = RenderSettings.fogDensity, FogStart = RenderSettings.fogStartDistance,
            FogEnd = RenderSettings.fogEndDistance, blacklightOn = _instance.blacklightOn};

        ColorCorrection colorCorrection = ColorCorrection._instance;
        if(colorCorrection.CurrentLUT != colorCorrection.NeutralLUT){
            _instance.prevLightSettings.prevLutTexture = colorCorrection.CurrentLUT;
            ColorCorrection.ResetLUT(duration, 0f, Ease.Linear);
        }

        if(_instance.blacklightOn){
            ToggleBlacklight(false);
        }

        // Pauses this instance's targeted tweens and ColorCorrection's. The fog tweens created
        // after this have no target and keep running.
        _instance.DOPause();
        ColorCorrection._instance.DOPause();
        RenderSettings.fog = true;
        // Linear fog with start and end both tweened to 0 buries the whole view in the pause
        // colour. SetUpdate(true) lets it run while time is paused.
        RenderSettings.fogMode = FogMode.Linear;
        DOTween.To(()=> RenderSettings.fogColor, c => RenderSettings.fogColor = c, PauseMenu.PauseMenuColor, duration).SetUpdate(true);
        DOTween.To(()=> RenderSettings.fogStartDistance, c => RenderSettings.fogStartDistance = c, 0f, duration).SetUpdate(true);
        DOTween.To(()=> RenderSettings.fogEndDistance, c => RenderSettings.fogEndDistance = c, 0f, duration).SetUpdate(true).OnComplete(delegate {
            if(onComplete != null){
                onComplete();
            }
        });
    }

    internal static void FadeInPause(float duration, Action onComplete) {
        var prevFogSettings = _instance.prevLightSettings;
        DOTween.To(()=> RenderSettings.fogColor, c => RenderSettings.fogColor = c, prevFogSettings.FogColor, duration).SetUpdate(true).SetEase(_instance.PauseFadeInEase);
        DOTween.To(()=> RenderSettings.fogStartDistance, c => RenderSettings.fogStartDistance = c, prevFogSettings.FogStart, duration).SetUpdate(true).SetEase(_instance.PauseFadeInEase);
        // The LUT is restored only if FadeOutPause recorded a non-neutral one.
        if(prevFogSettings.prevLutTexture != null){
            ColorCorrection.SetLUT(prevFogSettings.prevLutTexture, duration, 0f, Ease.Linear);
        }
        if(prevFogSettings.blacklightOn != _instance.blacklightOn){
            ToggleBlacklight(prevFogSettings.blacklightOn);
        }
        // The end-distance tween carries the completion work. Fog mode and the enabled flag return
        // only here, so linear fog stays active for the whole fade back. The paused lighting
        // tweens resume at the same point.
        DOTween.To(()=> RenderSettings.fogEndDistance, c => RenderSettings.fogEndDistance = c, prevFogSettings.FogEnd, duration).SetUpdate(true).SetEase(_instance.PauseFadeInEase).OnComplete(delegate {
            _instance.DOPlay();
            ColorCorrection._instance.DOPlay();
            RenderSettings.fogMode = prevFogSettings.FogMode;
            RenderSettings.fog = prevFogSettings.FogEnabled;
            if(onComplete != null){
                onComplete();
            }
        });
    }

}
