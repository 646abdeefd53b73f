public enum EasingType
{
	/// <summary>
	/// Curve used when easing a value from start to end.
	/// </summary>
	Step,
	Linear,
	Sine,
	Quadratic,
	Cubic,
	Quartic,
	Quintic
}
