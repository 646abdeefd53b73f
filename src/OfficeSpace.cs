using UnityEngine;

public class OfficeSpace : BaseEnding
{
    private int hits;

    // the hammer may go on hitting the printer
    public override bool AllowUse(UseContext context)
    {
        return context.held is Hammer && context.target is Printer;
    }

    public void UpdateScreen()
    {
        var screen = FindObjectOfType<ScreenController>();
        screen.IsDisplayingInput = true;
        screen.SetInputDisplay((++hits).ToString());
    }
}
