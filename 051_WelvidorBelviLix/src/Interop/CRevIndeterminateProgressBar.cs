// BelviLix element and calculation layer (Welvidor.BelviLix): the progress of a task of unknown length: only its title and message.
namespace Welvidor.BelviLix
{
    public class CRevIndeterminateProgressBar : CRevThreadedProgressBar
    {
        public void start(string title, string message, bool cancel) => begin(0, 0, 1, title, message, cancel);
    }
}
