/// <summary>
/// Locks itself when it is put down into a trash can slot.
/// </summary>
public class Paperball : Holdable
{
    protected override void OnPutDown(SlotForHoldable slot)
    {
        if (slot is TrashCan)
        {
            Lock();
        }
    }
}
