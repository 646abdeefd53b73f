/*
 * Secret toggle: every fifth Use call toggles the first EndingMenu found, then the count starts
 * again.
 */
using UnityEngine;

public class DebugMenuOpener : Widget
{
    private int count = 0;

    public override bool CanUse(UseContext context)
    {
        return false;
    }

    public override void Use(UseContext context)
    {
        ++count;
        if (count >= 5)
        {
            FindObjectOfType<EndingMenu>().Toggle();
            count = 0;
        }
    }

    public override bool CanBeUsedByHeld(UseContext useContext)
    {
        return false;
    }
}
