/// <summary>
/// A matrix keypad button type that adds no members.
/// </summary>
public class SevenBySevenKeypadButton : MatrixKeypadButton
{
}
