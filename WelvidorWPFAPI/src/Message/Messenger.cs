using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.WPFAPI.Message
{
    /// <summary>
    /// Hands messages from senders to the recipients registered for the message's type.
    /// </summary>
    public class Messenger
    {
        private readonly List<Tuple<object, Type, Delegate>> registrations = new List<Tuple<object, Type, Delegate>>();

        public static Messenger Default { get; } = new Messenger();

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            lock (registrations)
            {
                registrations.Add(Tuple.Create(recipient, typeof(TMessage), (Delegate)action));
            }
        }

        public void UnRegister(object recipient)
        {
            lock (registrations)
            {
                registrations.RemoveAll(r => ReferenceEquals(r.Item1, recipient));
            }
        }

        public void UnRegister<TMessage>(object recipient)
        {
            lock (registrations)
            {
                registrations.RemoveAll(r => ReferenceEquals(r.Item1, recipient) && r.Item2 == typeof(TMessage));
            }
        }

        public void Send<TMessage>(TMessage message)
        {
            List<Delegate> actions;
            lock (registrations)
            {
                actions = registrations.Where(r => r.Item2 == typeof(TMessage)).Select(r => r.Item3).ToList();
            }
            foreach (Action<TMessage> action in actions)
            {
                action(message);
            }
        }
    }
}
