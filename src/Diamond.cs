/*
 * Diamond holdable that can go only into its own slots. Putting it into wingsSlot locks it so it
 * can no longer be used and tells the wings panel. Restart puts it back under the parent recorded
 * on reveal.
 */
using UnityEngine;

public class Diamond : Holdable
{
    public SlotForHoldable wingsSlot;

    private Transform originalParent;

    private bool lockedIn = false;

    /// <summary>
    /// Left empty, which replaces the base Start behaviour.
    /// </summary>
    protected override void Start()
    {

    }

    protected override void OnReveal()
    {
        originalParent = transform.parent;
    }

    protected override void OnRestart()
    {
        transform.SetParent(originalParent);
        // Puts it back at the parent's origin under the parent recorded in OnReveal.
        transform.localPosition = Vector3.zero;
        lockedIn = false;
    }

    public override bool CanBeUsedOnTarget(UseContext useContext)
    {
        return IsMySlot(useContext.target);
    }

    public override void UseOnTarget(UseContext context)
    {
        PutDown(context);
        if (context.target == wingsSlot)
        {
            lockedIn = true;
            Game.instance.wingsPanelWidget.InsertDiamond();
        }
    }

    public override bool CanUse(UseContext context)
    {
        return !lockedIn;
    }
}
