/// <summary>
/// Integer grid coordinate with unit direction constants and addition.
/// </summary>
[System.Serializable]
public struct IntVector2
{
    public int x, y;

    public IntVector2(int x, int y) { this.x = x; this.y = y; }

    /// <summary>
    /// Unit steps, so for example (2,1) + NegX gives (1,1).
    /// </summary>
    public static readonly IntVector2 NegX = new IntVector2(-1, 0), PosX = new IntVector2(1, 0),
        NegY = new IntVector2(0, -1), PosY = new IntVector2(0, 1);

    public static IntVector2 operator +(IntVector2 a, IntVector2 b) => new IntVector2(a.x + b.x, a.y + b.y);
}
