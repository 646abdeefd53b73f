/// <summary>
/// Something a held item may aim at; it refuses held use unless a subclass overrides that.
/// </summary>
public class TargetForHoldable : NukeObject
{
    public virtual bool CanBeUsedByHeld(UseContext useContext) => false;
}
