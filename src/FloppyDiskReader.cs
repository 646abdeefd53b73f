/// <summary>
/// A widget type that declares no members of its own.
/// </summary>
public class FloppyDiskReader : Widget
{
}
