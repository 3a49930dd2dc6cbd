using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Communication
{
  /// <summary>
  /// Queues tasks and runs them, in order, when Revit next calls its external event.
  /// </summary>
  public class ExternalTaskManager : IExternalEventHandler, IDisposable
  {
    private readonly string name;
    private readonly Queue<ExternalTask> tasks = new Queue<ExternalTask>();
    private readonly ExternalEvent externalEvent;

    public ExternalTaskManager(string name)
    {
      this.name = name;
      externalEvent = ExternalEvent.Create(this);
    }

    /// <summary>Queues the task and asks Revit to run the queue.</summary>
    public void ExecuteTask(ExternalTask task)
    {
      lock (tasks)
      {
        tasks.Enqueue(task);
      }
      externalEvent.Raise();
    }

    public void Execute(UIApplication app)
    {
      while (true)
      {
        ExternalTask task;
        lock (tasks)
        {
          if (tasks.Count == 0)
          {
            return;
          }
          task = tasks.Dequeue();
        }
        task.Execute(app);
      }
    }

    public string GetName()
    {
      return name;
    }

    public void Dispose()
    {
      externalEvent.Dispose();
    }
  }
}
