public enum WidgetMode
{
	/// <summary>
	/// Zero, so widgets start unrevealed by default.
	/// </summary>
	Unrevealed = 0,
	Revealing,
	Revealed,
	Locked,			// Widget is played out. Either things are destroyed, or a result is achieved.
	HeldIdle,		// Widget is held. No use state entered yet.
	HeldUseOnPoint,	// Widget is held and in active use.
	HeldCombining	// Widget is held and being combined.
}
