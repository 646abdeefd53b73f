using UnityEngine;

public class OfficeSpace : BaseEnding
{
    private int hits;

    // the hammer may go on hitting the printer, or go back into its slot
    public override bool AllowUse(UseContext context)
    {
        return context.held is Hammer && (context.target is Printer || context.held.IsMySlot(context.target));
    }

    public void UpdateScreen()
    {
        var screen = FindObjectOfType<ScreenController>();
        screen.IsDisplayingInput = true;
        screen.SetInputDisplay((++hits).ToString());
    }
}
