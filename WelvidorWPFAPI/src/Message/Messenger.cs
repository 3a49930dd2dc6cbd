/*
 * Keeps one list of registrations, each a recipient, a key type and a delegate, used in two ways:
 * message handlers keyed by the message type, and providers keyed by their IProvider interface
 * type with a null delegate. Send calls every handler whose key matches; TryRequest asks the
 * newest matching provider. Every list access holds a lock on the list, and handlers and providers
 * run after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.WPFAPI.Message
{
    /// <summary>
    /// Hands messages from senders to the recipients registered for the message's type.
    /// </summary>
    public partial class Messenger
    {
        /// <summary>
        /// Keys match by exact Type equality, so a handler registered for a base class or interface
        /// never receives a derived message.
        /// </summary>
        private readonly List<Tuple<object, Type, Delegate>> registrations = new List<Tuple<object, Type, Delegate>>();

        public static Messenger Default { get; } = new Messenger();

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            lock (registrations)
            {
                // Duplicates are kept: registering the same action twice makes Send call it twice.
                registrations.Add(Tuple.Create(recipient, typeof(TMessage), (Delegate)action));
            }
        }

        public void UnRegister(object recipient)
        {
            lock (registrations)
            {
                // Removes handlers and providers alike, matched by reference rather than Equals.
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

        /// <summary>
        /// Registers the provider that answers requests of this kind.
        /// </summary>
        /// <param name="replace">true to drop the providers registered before for the same kind.</param>
        public void Register<TResult, TRequest>(IProvider<TResult, TRequest> provider, bool replace)
        {
            lock (registrations)
            {
                // Without replace the older providers stay listed, but TryRequest still picks the
                // newest, since it takes the last match.
                if (replace)
                    registrations.RemoveAll(r => r.Item2 == typeof(IProvider<TResult, TRequest>));
                registrations.Add(Tuple.Create((object)provider, typeof(IProvider<TResult, TRequest>), (Delegate)null));
            }
        }

        public void UnRegister<TResult, TRequest>(object provider)
        {
            // Works because providers are stored with their IProvider type as the key.
            UnRegister<IProvider<TResult, TRequest>>(provider);
        }

        /// <summary>
        /// Asks the last registered provider of this kind; false where none is registered.
        /// </summary>
        public bool TryRequest<TRequest, TResult>(TRequest request, out TResult result)
        {
            IProvider<TResult, TRequest> provider;
            lock (registrations)
            {
                provider = registrations.Where(r => r.Item2 == typeof(IProvider<TResult, TRequest>))
                    .Select(r => (IProvider<TResult, TRequest>)r.Item1).LastOrDefault();
            }
            result = provider != null ? provider.Provide(request) : default(TResult);
            return provider != null;
        }

        public void Send<TMessage>(TMessage message)
        {
            List<Delegate> actions;
            lock (registrations)
            {
                // The null-delegate check skips providers, so sending an IProvider value never
                // reaches them. The handlers are copied before the lock ends, so a handler may
                // register or unregister during Send; that affects the next Send, not this one.
                actions = registrations.Where(r => r.Item2 == typeof(TMessage) && r.Item3 != null).Select(r => r.Item3).ToList();
            }
            // The cast to Action<TMessage> holds because Register stored each action under
            // typeof(TMessage).
            foreach (Action<TMessage> action in actions)
            {
                action(message);
            }
        }
    }
}
