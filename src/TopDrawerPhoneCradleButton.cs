/*
 * A cradle button that, while the drawer is revealed and the receiver sits on the coupler, brings
 * the dial tone back.
 */
using UnityEngine;

public class TopDrawerPhoneCradleButton : NukeObject
{
    [SerializeField]
    private TopDrawer drawer;

    public override bool OnRestartScene()
    {
        return false;
    }

    public override void Use(UseContext context)
    {
        drawer.ResetDialTone();
    }

    public override bool CanUse(UseContext context)
    {
        return (drawer.IsRevealed && drawer.IsReceiverOnCoupler);
    }
}
