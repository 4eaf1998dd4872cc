/*
 * Covers event-related helpers: the fluent rate builder, a message broker that routes messages by
 * their type, a weak-event manager for PropertyChanged, and two raise helpers that treat throwing
 * and cancelling handlers differently. Source and Listener are small fakes: one records each
 * delivered property name, and the other shows whether the source still has a subscriber.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PELMEDEX.Extensions;
using PELMEDEX.Messaging;
using PELMEDEX.WeakEvents;
using PELMEDEX.Throttling;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public class EventsTests
    {
        [Fact]
        public void RateBuilderGivesCountPerPeriod()
        {
            // ThrottleTo sets the count and Every sets the period. The closing Milliseconds call
            // still leaves Period at the two seconds given.
            Rate rate = RateBuilder.ThrottleTo(5).Every(TimeSpan.FromSeconds(2)).Milliseconds();

            Assert.Equal(5, rate.Count);
            Assert.Equal(TimeSpan.FromSeconds(2), rate.Period);
        }

        [Fact]
        public void BrokerDeliversByMessageTypeUntilUnsubscribed()
        {
            var broker = new MessageBroker();
            var texts = new List<string>();
            // Subscribe returns the handle that Unsubscribe takes. Only the string subscription is
            // dropped, so the int handler still gets the later 1, making 41 + 1 = 42, while texts
            // stays at "one".
            IDisposable subscription = broker.Subscribe<string>(texts.Add);
            int numbers = 0;
            broker.Subscribe<int>(n => numbers += n);

            broker.Send("one");
            broker.Send(41);
            broker.Unsubscribe(subscription);
            broker.Send("two");
            broker.Send(1);

            Assert.Equal(new[] { "one" }, texts);
            Assert.Equal(42, numbers);
        }

        private class Source : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Raise is an extension called on the event delegate itself.
            /// </summary>
            public void Change(string name) { PropertyChanged.Raise(this, new PropertyChangedEventArgs(name)); }
            public bool HasSubscribers { get { return PropertyChanged != null; } }
        }

        private class Listener : IWeakEventListener
        {
            public readonly List<string> Names = new List<string>();
            public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
            {
                Names.Add(((PropertyChangedEventArgs)e).PropertyName);
                return true;
            }
        }

        [Fact]
        public void WeakListenerReceivesUntilRemovedAndTheSourceIsThenDetached()
        {
            var source = new Source();
            var listener = new Listener();

            PropertyChangedWeakEventManager.AddListener(source, listener);
            Assert.True(PropertyChangedWeakEventManager.IsListening(source, listener));
            source.Change("A");
            PropertyChangedWeakEventManager.RemoveListener(source, listener);
            // This change runs after the only listener is removed, so Raise is called while
            // PropertyChanged is null.
            source.Change("B");

            Assert.Equal(new[] { "A" }, listener.Names);
            // Removing the last listener also unhooks the manager's own handler from the source,
            // which leaves PropertyChanged null.
            Assert.False(source.HasSubscribers);
        }

        [Fact]
        public void RaiseRunsEveryHandlerEvenWhenOneThrows()
        {
            var calls = new List<string>();
            EventHandler<EventArgs> handler = (s, e) => calls.Add("first");
            handler += (s, e) => { throw new InvalidOperationException(); };
            handler += (s, e) => calls.Add("third");

            // Each handler in the invocation list is called separately, so the exception from the
            // second handler neither stops the third nor reaches the caller.
            EventsHelper.Raise(handler, this, EventArgs.Empty);

            Assert.Equal(new[] { "first", "third" }, calls);
        }

        [Fact]
        public void RaiseWasCanceledStopsAtTheFirstHandlerThatCancels()
        {
            var calls = new List<int>();
            EventHandler<CancelEventArgs> handler = (s, e) => calls.Add(1);
            handler += (s, e) => { calls.Add(2); e.Cancel = true; };
            handler += (s, e) => calls.Add(3);

            // Handlers stop running as soon as one sets Cancel, and the call then returns true;
            // handler 3 never runs.
            Assert.True(handler.RaiseWasCanceled(this, new CancelEventArgs()));
            Assert.Equal(new[] { 1, 2 }, calls);
        }
    }
}
