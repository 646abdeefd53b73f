/// <summary>
/// Keypad widget that finds its child buttons of type T at Start, sends each button's use to
/// OnButtonUsed and builds a ButtonMatrix from them; on restart all values return to zero without
/// the buttons being told.
/// </summary>
public class MatrixKeypad<T> : Widget where T : MatrixKeypadButton
{
    protected ButtonMatrix buttons;

    protected override void Start()
    {
        base.Start();
        T[] found = GetComponentsInChildren<T>();
        foreach (T button in found) button.onUsed = OnButtonUsed;
        buttons = new ButtonMatrix(found);
    }

    internal virtual void OnButtonUsed(MatrixKeypadButton button) { }

    protected override void OnRestartEnd()
    {
        base.OnRestartEnd();
        buttons.values = new sbyte[buttons.values.Length];
    }
}
