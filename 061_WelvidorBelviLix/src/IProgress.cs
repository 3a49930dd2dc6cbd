/*
 * Declares a progress contract with calls to start, advance by a count, and close.
 */
namespace Welvidor.BelviLix
{
	public interface IProgress
	{
		void Start();
		void Increment(int count);
		void Close();
	}
}
