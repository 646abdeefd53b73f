/*
 * Lid drawer that the player cannot use directly; only a held Diamond can use it. Open runs once,
 * plays the lid animation and sound, and reveals the diamond widget.
 */
using UnityEngine;

public class D4Drawer : Widget
{
    public bool IsOpened { get; private set; }

    [SerializeField]
    private AudioClip openClip;

    public override bool CanUse(UseContext context)
    {
        return false;
    }

    public override bool CanBeUsedByHeld(UseContext useContext)
    {
        return useContext.held is Diamond;
    }

    protected override void OnRestartBegin()
    {
        IsOpened = false;
    }

    public override string GetRestartState()
    {
        // The restart animation state depends on whether the lid was opened.
        return IsOpened ? "Reset_Lid" : "Reset";
    }

    public void Open()
    {
        if (IsOpened) return;
        TriggerAnimation("Open", "Lid_Open");
        IsOpened = true;

        audioSource.clip = openClip;
        audioSource.Play();

        Game.instance.diamondWidget.Reveal();
    }
}
