namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// No access modifier, so internal; ResetPick is 0, the default.
	/// </summary>
	enum RevitViewRefreshType
	{
		ResetPick,
		Zoom,
		HighLight,
		// The names the group managers read for a plain refresh (the pick is reset).
		Undefined = ResetPick,
		None = ResetPick
	}
}
