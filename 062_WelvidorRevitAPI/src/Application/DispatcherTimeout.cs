using System;
using System.Windows.Threading;

namespace Welvidor.RevitAPI.Application
{
  /// <summary>
  /// Runs an action on the current dispatcher once a time has passed.
  /// </summary>
  public class DispatcherTimeout
  {
    private readonly DispatcherTimer timer;

    private DispatcherTimeout(DispatcherPriority priority, TimeSpan timeout, Action<DispatcherTimeout> action)
    {
      timer = new DispatcherTimer(priority) { Interval = timeout };
      timer.Tick += (s, e) =>
      {
        timer.Stop();
        action(this);
      };
      timer.Start();
    }

    /// <summary>Starts the wait; the action gets the timeout that ran it.</summary>
    public static DispatcherTimeout Timeout(DispatcherPriority priority, TimeSpan timeout, Action<DispatcherTimeout> action)
    {
      return new DispatcherTimeout(priority, timeout, action);
    }
  }
}
