/// <summary>
/// Three clock modes; with no explicit values, Run is 0, Manual 1, TimeTravel 2.
/// </summary>
public enum ClockMode
{
	Run,
	Manual,
	TimeTravel
}
