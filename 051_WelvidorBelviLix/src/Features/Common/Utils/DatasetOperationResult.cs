/*
 * Dataset operation result where Unknown is -1, which leaves Success at 0 as the default.
 */
namespace Welvidor.BelviLix.Features.Common.Utils
{
	public enum DatasetOperationResult
	{
		Unknown = -1,
		Success = 0,
		Cancel = 1,
		Fail = 2
	}
}
