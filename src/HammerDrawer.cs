/// <summary>
/// A widget type that declares nothing of its own.
/// </summary>
public class HammerDrawer : Widget
{
}
