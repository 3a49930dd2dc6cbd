namespace Welvidor.BelviLix
{
	internal partial class CDisableTagTool
	{
		/// <summary>The tool holds no managed resource of its own; nothing to give back.</summary>
		private void DisposeManaged()
		{
		}
	}
}
