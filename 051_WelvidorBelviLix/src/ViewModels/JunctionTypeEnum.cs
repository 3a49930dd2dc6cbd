namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Junction type for branch tool.
	/// </summary>
	public enum JunctionTypeEnum
	{
		/// <summary>
		/// tap becomes 2; an unset value 0 is neither tee nor tap.
		/// </summary>
		tee = 1,
		tap
	}
}
