using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;


namespace NorroVan.Utils
{
    /// <summary>
    /// Runs actions on the host's thread: Invoke queues the action and raises one external event, and the host runs
    /// the queued actions, in order, when it is idle.
    /// </summary>
    public class ExternalEventHelper : IExternalEventHandler
    {
        private readonly Queue<Action<UIApplication>> m_actions = new Queue<Action<UIApplication>>();
        private readonly ExternalEvent m_externalEvent;

        public ExternalEventHelper(UIApplication app)
        {
            m_externalEvent = ExternalEvent.Create(this);
        }

        public void Invoke(Action<UIApplication> action, string name)
        {
            lock (m_actions)
            {
                m_actions.Enqueue(action);
            }
            m_externalEvent.Raise();
        }

        public void Execute(UIApplication app)
        {
            while (true)
            {
                Action<UIApplication> item;
                lock (m_actions)
                {
                    if (m_actions.Count == 0)
                    {
                        return;
                    }
                    item = m_actions.Dequeue();
                }
                item(app);
            }
        }

        public string GetName()
        {
            return nameof(ExternalEventHelper);
        }
    }
}
