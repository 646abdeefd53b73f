/*
 * A place any held item may be used on, which puts holdables at its own transform.
 */
using System;
using UnityEngine;

public class SlotForHoldable : TargetForHoldable
{
    public Holdable holdable;

    public override bool CanBeUsedByHeld(UseContext useContext) => true;

    /// <summary>
    /// Null keeps the slot for its assigned holdable only.
    /// </summary>
    public virtual Type GetOverrideType() => null;

    public virtual Transform GetSlotPosition(Holdable holdable) => transform;
}
