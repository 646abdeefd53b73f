/// <summary>
/// Easing curve kinds, from Step and Linear through Sine up to Quintic.
/// </summary>
public enum EasingType
{
	Step,
	Linear,
	Sine,
	Quadratic,
	Cubic,
	Quartic,
	Quintic
}
