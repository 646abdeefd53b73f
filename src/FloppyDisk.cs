/// <summary>
/// A holdable item that adds nothing to the base Holdable.
/// </summary>
public class FloppyDisk : Holdable
{
}
