/// <summary>
/// A holdable item with no behaviour beyond Holdable.
/// </summary>
public class Gasmask : Holdable
{
}
