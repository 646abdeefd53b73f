/*
 * Marks a spot that only a held hammer can act on; using it once disables the component until the
 * scene restart re-enables it.
 */
using UnityEngine;

public class TopDrawerHammerTarget : TargetForHoldable
{
    public override bool OnRestartScene()
    {
        enabled = true;
        return false;
    }

    public override void Use(UseContext context)
    {
        enabled = false;
    }

    public override bool CanUse(UseContext context)
    {
        return false;
    }
    public override bool CanBeUsedByHeld(UseContext useContext)
    {
        if (useContext.held is Hammer)
            return true;

        return false;
    }
}
