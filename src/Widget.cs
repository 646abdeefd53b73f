/*
 * Base for puzzle objects that are revealed, used and reset through Animator triggers. Each
 * animation runs through Util.SetAnimatorTriggerWithCallbacks, and the mode change and the End
 * hook happen only in that animation's completion callback. Reveal holds Revealing until the
 * animation ends. OnRestartScene holds IsRestarting until the reset animation ends, then restores
 * the mode recorded in Start. Subclasses adjust behaviour through the hooks and the trigger and
 * state names.
 */
using System;
using UnityEngine;
using Puzzles;

public class Widget : TargetForHoldable, IManipulatable
{
    public WidgetMode mode;
    public Animator animator;
    public AudioSource audioSource;
    public Toggler toggler;
    protected WidgetMode startMode;

    /// <summary>
    /// Relies on WidgetMode's declared order: a mode counts as revealed when it sorts after
    /// Revealing and is not Locked.
    /// </summary>
    public bool IsRevealed => mode > WidgetMode.Revealing && mode != WidgetMode.Locked;
    public bool IsRestarting { get; private set; }

    protected virtual void Start()
    {
        if (!animator) animator = GetComponent<Animator>();
        if (!audioSource) audioSource = GetComponent<AudioSource>();
        startMode = mode;
    }

    public virtual void Reveal()
    {
        mode = WidgetMode.Revealing;
        OnRevealBegin();
        TriggerAnimation(GetRevealTrigger(), GetRevealState(), null, () => { mode = WidgetMode.Revealed; OnRevealEnd(); });
    }

    /// <summary>
    /// Sets Revealed immediately, with no animation and no hooks.
    /// </summary>
    public void SimpleReveal() => mode = WidgetMode.Revealed;

    public void Lock() => mode = WidgetMode.Locked;

    public override bool OnRestartScene()
    {
        IsRestarting = true;
        OnRestartBegin();
        TriggerAnimation(GetRestartTrigger(), GetRestartState(), null, () => { mode = startMode; OnRestartEnd(); IsRestarting = false; });
        return true;
    }

    protected virtual void OnRevealBegin() { }
    protected virtual void OnRevealEnd() { }
    protected virtual void OnRestartBegin() { }
    /// <summary>
    /// An override that skips base leaves the toggler without its restart reset.
    /// </summary>
    protected virtual void OnRestartEnd() { if (toggler) toggler.OnRestartEnd(); }

    protected virtual string GetRevealState() => "Reveal";
    protected virtual string GetRevealTrigger() => "Reveal";
    public virtual string GetRestartState() => "Reset";
    protected virtual string GetRestartTrigger() => "Reset";

    public void TriggerAnimation(string trigger, string state, float? customAnimTimer = null, Action callback = null)
    {
        Util.SetAnimatorTriggerWithCallbacks(this, animator, trigger, state, customAnimTimer, callback);
    }

    public void DefaultUseEffects()
    {
        PlayActivateSound();
        TriggerAnimation("Activate", "Activate");
        if (toggler) toggler.Toggle();
    }

    public void PlayActivateSound() { if (audioSource) audioSource.Play(); }

    public void OnManipulateBegin() => FindObjectOfType<Crosshair3D>().SetCrosshairGrabbed(true);

    public void OnManipulateEnd() => FindObjectOfType<Crosshair3D>().SetCrosshairGrabbed(false);
}
