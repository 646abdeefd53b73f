/// <summary>
/// When its reveal ends, reveals every ScreenInputButton among its children.
/// </summary>
public class KeypadWidget : Widget
{
    protected override void OnRevealEnd()
    {
        foreach (var button in GetComponentsInChildren<ScreenInputButton>()) button.Reveal();
    }
}
