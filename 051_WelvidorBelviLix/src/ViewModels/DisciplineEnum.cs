namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>The disciplines the update parameters dialog offers, each mapped to a native discipline id.</summary>
	public enum DisciplineEnum
	{
	}
}
