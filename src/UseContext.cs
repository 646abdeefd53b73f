/*
 * Captures one use attempt: the constructor snapshots the pointer's raycast target, held item,
 * game mode and active ending, and Apply decides what happens and records it in result. Apply runs
 * a fixed order of checks: empty space, the reset switch, mode gating, empty-handed use,
 * held-on-target combination, and finally a failed-combine fallback for idle tools. UseTarget and
 * CanCombine hold the per-target checks, and both require revealed widgets.
 */
using UnityEngine;

public class UseContext
{
    public readonly IPointer pointer;
    public readonly NukeObject target;
    public readonly Holdable held;
    public readonly Game.Mode gameMode;
    public readonly EndingInfo activeEndingInfo;
    public readonly Collider hitCollider;
    public UseResult result;

    public UseContext(IPointer pointer)
    {
        this.pointer = pointer;
        // The target is the nearest enabled NukeObject on the hit collider or its parents; no hit
        // leaves it null.
        target = pointer.RaycastHit.collider ? pointer.RaycastHit.collider.transform.GetEnabledComponentInParent<NukeObject>() : null;
        hitCollider = pointer.RaycastHit.collider;
        held = pointer.AttachedHoldable;
        gameMode = Game.instance.state.Mode;
        activeEndingInfo = Game.instance.activeEndingInfo;
    }

    public bool IsEndingActive(Ending ending)
    {
        // True only in Ending mode with that ending active.
        return gameMode == Game.Mode.Ending && activeEndingInfo.ending == ending;
    }

    public void Apply()
    {
        // Stays None unless a path below actually uses something.
        result = UseResult.None;

        if (!target)
        {
            // With nothing targeted, an idle held tool still gets a failed-combine reaction at the
            // focus point, except when its own target is tagged Drawer or has a Screwdriver
            // parent.
            if (!target && held)
            {
                Tool tool = held as Tool;

                if (!tool || !tool.IsIdle)
                    return;

                if (tool.Target.gameObject.tag == "Drawer" || tool.Target.transform.parent.gameObject.GetComponent<Screwdriver>() != null)
                    return;

                // not pointing at anything
                tool.UseOnFocusPoint(null, false);
                tool.OnFailedCombine();
                result = UseResult.Used;
            }

            return;
        }

        // The reset switch is handled before mode checks and works empty-handed or with the
        // gasmask, either when a restart is allowed or when the active ending allows it outside
        // the reward mode.
        if (target is ResetSwitch && (!held || held is Gasmask))
        {
            if (Game.CanRestart || (Game.instance.activeEnding && Game.instance.activeEnding.AllowUse(this) && Game.instance.state.Mode != Game.Mode.EndingReward))
            {
                target.Use(this);
                result = UseResult.Used;
            }
            return;
        }

        // During an ending, or after the OfficeSpace ending finishes, the ending decides through
        // AllowUse; any other mode except Playing blocks use.
        if (gameMode == Game.Mode.Ending || ((Game.instance.activeEndingInfo != null) && Game.instance.activeEndingInfo.ending == Ending.OfficeSpace && gameMode == Game.Mode.EndingFinished))
        {
            BaseEnding ending = Game.instance.activeEnding;
            if (!ending || !ending.AllowUse(this))
                return;
        }
        else if (gameMode != Game.Mode.Playing)
        {
            return;
        }

        if (!held)
        {
            UseTarget();
            return;
        }

        // With a held item on a target, the two combine if both sides agree; otherwise an idle
        // tool falls back to a failed combine, with PosterSlot targets also excluded.
        if (CanCombine())
        {
            held.UseOnTarget(this);
            result = UseResult.Used;
        }
        else
        {
            if (!target)
            {
                if (pointer.RaycastHit.distance > 3 || Mathf.Approximately(Mathf.Abs(pointer.RaycastHit.normal.y), 1))
                {
                    return;
                }
            }

            Tool tool = held as Tool;

            if (!tool || !tool.IsIdle)
                return;

            if( tool.Target.gameObject.tag == "PosterSlot" ||
                tool.Target.gameObject.tag == "Drawer" ||
                tool.Target.transform.parent.gameObject.GetComponent<Screwdriver>() != null)
                return;

            // not pointing at anything
            tool.UseOnFocusPoint(null, false);
            tool.OnFailedCombine();
            result = UseResult.Used;
        }
    }

    private void UseTarget()
    {
        if (!target)
            return;

        var widget = target as Widget;
        // Unrevealed widgets and holdables ignore direct use.
        if (widget && !widget.IsRevealed)
            return;
        var holdable = target as Holdable;
        if (holdable && !holdable.IsRevealed)
            return;

        if (target.CanUse(this))
        {
            target.Use(this);
            result = UseResult.Used;
        }
    }

    /// <summary>
    /// Both sides must accept, the held item through CanBeUsedOnTarget and the target through
    /// CanBeUsedByHeld, and only targets that are TargetForHoldable can combine at all.
    /// </summary>
    bool CanCombine()
    {
        var targetHoldable = target as TargetForHoldable;
        var targetWidget = target as Widget;
        var heldTool = held as Tool;

        if (!held)
            return false;
        if (!targetHoldable)
            return false;
        if (heldTool && !heldTool.IsIdle)
            return false;
        // If the widget isn't revealed yet (and we're targeting it) do not let it be used until we make
        // a choice between revealing the widget and not.
        if (targetWidget && !targetWidget.IsRevealed)
            return false;

        if (!held.CanBeUsedOnTarget(this))
            return false;
        if (!targetHoldable.CanBeUsedByHeld(this))
            return false;

        return true;
    }
}
