/*
 * System domains: Ventilation is 0 and Piping is 1.
 */
namespace Welvidor.BelviLix.ViewModels
{
	public enum SystemDomain
	{
		Ventilation,
		Piping,
	}
}
