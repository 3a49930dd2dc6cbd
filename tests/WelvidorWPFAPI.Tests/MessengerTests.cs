/*
 * Tests the Messenger's two channels: messages delivered by type to the callbacks of registered
 * recipients, and requests answered by a provider registered for a result type and a request type.
 */
using System.Collections.Generic;
using Welvidor.WPFAPI.Message;
using Xunit;

namespace WelvidorWPFAPI.Tests
{
    public class MessengerTests
    {
        /// <summary>
        /// Answers request n with a one-item list holding "doc" + n, so a request of 3 gives
        /// "doc3".
        /// </summary>
        private class Names : IProvider<List<string>, int>
        {
            public List<string> Provide(int request) => new List<string> { "doc" + request };
        }

        [Fact]
        public void MessagesReachRecipientsUntilTheyUnregister()
        {
            var messenger = new Messenger();
            var recipient = new object();
            var received = new List<string>();
            messenger.Register<GenericMessage<string>>(recipient, m => received.Add(m.Content));

            // Only the string message matches the registration, and the int message has another
            // type and is not delivered. After UnRegister the second string is dropped, so
            // received holds only "first".
            messenger.Send(new GenericMessage<string>(this, "first"));
            messenger.Send(new GenericMessage<int>(this, 2));
            messenger.UnRegister(recipient);
            messenger.Send(new GenericMessage<string>(this, "second"));

            Assert.Equal(new[] { "first" }, received);
        }

        [Fact]
        public void RequestsAreAnsweredByTheRegisteredProvider()
        {
            var messenger = new Messenger();
            // With no provider registered, TryRequest returns false.
            Assert.False(messenger.TryRequest(1, out List<string> none));

            var provider = new Names();
            messenger.Register<List<string>, int>(provider, true);
            Assert.True(messenger.TryRequest(3, out List<string> names));
            Assert.Equal(new[] { "doc3" }, names);

            // Once the provider is unregistered, the same request fails again.
            messenger.UnRegister<List<string>, int>(provider);
            Assert.False(messenger.TryRequest(3, out names));
        }
    }
}
