/*
 * Buffers validated telemetry events in memory and sends them to the server in batches. A
 * 10-second timer, started in the constructor, and the Stop method both drain the buffer through
 * SendEventsToServer. That method swaps out the current bag, posts it in chunks of up to 1000, and
 * on the first failed chunk returns the unsent events to the buffer for a later attempt. Events
 * can also be saved to and restored from the file service.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using RestSharp;
using Timer = System.Timers.Timer;

namespace ZalroRex.Lib.Services
{
    internal class EventService : IEventService
    {
        protected ITelemetryServer Server { get; set; }
        public IEventFileService EventFileService { get; }
        public IEventValidator Validator { get; set; }
        /// <summary>
        /// Replaced atomically during a send, so events added meanwhile land in a fresh bag rather
        /// than in the batch being sent.
        /// </summary>
        private ConcurrentBag<TelemetryEvent> _events = new ConcurrentBag<TelemetryEvent>();
        internal Timer Timer { get; } = new Timer(10000); // 10 seconds
        /// <summary>
        /// Serializes sends so that the timer callback and Stop never drain the buffer at the same
        /// time.
        /// </summary>
        private object timerLock = new object();

        public EventService(ITelemetryServer server, IEventFileService eventFileService, IEventValidator validator)
        {
            this.Server = server;
            this.EventFileService = eventFileService;
            this.Validator = validator;
            this.Timer.Elapsed += TimerOnElapsed; ;
            this.Timer.Start();
        }

        public bool AddEvent(TelemetryEvent telemetryEvent)
        {
            // Invalid events are dropped and false is returned; a validator that throws propagates
            // the exception to the caller.
            var valid = this.Validator.ValidateEvent(telemetryEvent);
            if (valid)
            {
                this._events.Add(telemetryEvent);
            }

            return valid;
        }

        public bool Stop()
        {
            // The flush comes first because the send restarts the timer in its finally block;
            // stopping the timer afterwards leaves it stopped.
            var success = SendEventsToServer();
            this.Timer.Stop();

            return success;
        }

        public List<TelemetryEvent> DequeueAllEvents()
        {
            return DequeueAllEvents(this._events);
        }

        public void TryRestorePersistedEvents()
        {
            // Restored events go into the live bag, so the next tick sends them.
            this.EventFileService.LoadEvents().ToList().ForEach(this._events.Add);
        }

        public void TryPersistEvents()
        {
            // Empties the bag before saving, so the saved events are no longer sent from memory.
            this.EventFileService.SaveEvents(DequeueAllEvents());
        }

        private void SendEventsToServer(List<TelemetryEvent> eventsToSend)
        {
            var result = Server.SendRequest(eventsToSend);

            // Throws on a transport failure or any non-200 status so that the caller can restore
            // the chunk.
            if (result.ResponseStatus != ResponseStatus.Completed || result.StatusCode != System.Net.HttpStatusCode.OK)
            {
                throw new Exception($"Failed to send events: {result.Content}");
            }
        }

        private bool SendEventsToServer()
        {
            try
            {
                // Pausing the timer keeps ticks from queueing behind the lock; finally restarts it
                // even on the early return.
                Timer.Stop();
                lock (timerLock)
                {
                    // Repeats because events added during a send collect in the new bag.
                    while (_events.Count > 0)
                    {
                        // Swap the bag
                        ConcurrentBag<TelemetryEvent> tmpBag = new ConcurrentBag<TelemetryEvent>();
                        // Installs the empty bag and returns the old one as the batch to send.
                        tmpBag = Interlocked.Exchange(ref _events, tmpBag);


                        while (tmpBag.Count > 0)
                        {
                            // For example, 2500 events go out as chunks of 1000, 1000 and 500.
                            var eventsToSend = DequeueAllEvents(tmpBag, 1000);
                            try
                            {
                                SendEventsToServer(eventsToSend);
                            }
                            catch (Exception)
                            {
                                // Events failed to send - restore
                                var allEvents = DequeueAllEvents(tmpBag);
                                // The rest of the batch plus the failed chunk go back into the
                                // live bag; chunks already sent are not resent.
                                allEvents.AddRange(eventsToSend);

                                allEvents.ForEach((e) => { this._events.Add(e); });

                                // Try again later
                                return false;
                            }
                        }
                    }

                    return true;
                }
            }
            finally
            {
                Timer.Start();
            }
        }


        /// <summary>
        /// Takes items until the bag is empty or max is reached; an exception ends the loop and
        /// returns what was taken. ConcurrentBag gives no order, so events may leave out of order.
        /// </summary>
        private List<TelemetryEvent> DequeueAllEvents(ConcurrentBag<TelemetryEvent> bag, long max = long.MaxValue)
        {
            var allEvents = new List<TelemetryEvent>();
            try
            {
                var done = false;

                while (!done && allEvents.Count < max)
                {
                    if (bag.TryTake(out TelemetryEvent evt))
                    {
                        allEvents.Add(evt);
                    }
                    else
                    {
                        done = true;
                    }
                }
            }
            catch (Exception)
            {
                //Ignored
            }

            return allEvents;
        }

        private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            try
            {
                // Swallowing exceptions keeps a failing send from escaping the timer callback.
                SendEventsToServer();
            }
            catch (Exception)
            {
                //Ignored
            }
        }
    }
}
