/*
 * Grid button whose uses go to the onUsed callback set by its keypad; it cannot be used until that
 * callback is set.
 */
using System;

public class MatrixKeypadButton : Widget
{
    public IntVector2 coordinates;
    internal Action<MatrixKeypadButton> onUsed;

    public override bool CanUse(UseContext context) => onUsed != null;

    public override void Use(UseContext context) => onUsed(this);

    internal virtual void OnValueChanged(sbyte value) { }
}
