namespace BelviLix.Plugins.Application.ProgressBar
{
    public class ProgressbarView
    {
    }
}
