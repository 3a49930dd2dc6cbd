namespace Welvidor.BelviLix.Developer
{
	/// <summary>The outcome of an instance tool installation, kept by CRevInstanceTool.</summary>
	public enum InstallResult
	{
	}
}
