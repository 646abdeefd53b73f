/*
 * Lays a keypad's buttons out in a grid sized by their largest coordinates, with one 0 or 1 value
 * per cell that Toggle flips and reports to the button.
 */
using System;

public class ButtonMatrix
{
    public sbyte[] values;
    private readonly MatrixKeypadButton[] buttons;
    private readonly int width, height;

    public ButtonMatrix(MatrixKeypadButton[] list)
    {
        foreach (var button in list)
        {
            width = Math.Max(width, button.coordinates.x + 1);
            height = Math.Max(height, button.coordinates.y + 1);
        }
        buttons = new MatrixKeypadButton[width * height];
        // Row-major layout: buttons at (0,0) and (2,1) give width 3 and height 2, and (2,1) lands
        // at index 1 * 3 + 2 = 5.
        foreach (var button in list) buttons[button.coordinates.y * width + button.coordinates.x] = button;
        values = new sbyte[buttons.Length];
    }

    /// <summary>
    /// Joins the rows, drops spaces and turns each character into its digit, so "1 0" and "01" give
    /// 1, 0, 0, 1.
    /// </summary>
    public sbyte[] ParsePattern(string[] rows) => Array.ConvertAll(string.Concat(rows).Replace(" ", "").ToCharArray(), c => (sbyte)(c - '0'));

    public void Reveal() { foreach (var button in buttons) button.Reveal(); }

    public void Toggle(MatrixKeypadButton button) => Toggle(button.coordinates);

    public void Toggle(IntVector2 p)
    {
        // Positions off the grid do nothing.
        if (p.x < 0 || p.y < 0 || p.x >= width || p.y >= height) return;
        int i = p.y * width + p.x;
        // 1 - v turns 0 into 1 and 1 into 0 before the button hears the new value.
        values[i] = (sbyte)(1 - values[i]);
        buttons[i].OnValueChanged(values[i]);
    }
}
