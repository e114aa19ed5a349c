using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Prism.Tests
{
    public class EventAggregatorTests
    {
        public class NumberEvent : CompositePresentationEvent<int>
        {
        }

        private class RecordingContext : SynchronizationContext
        {
            public readonly List<SendOrPostCallback> Posted = new List<SendOrPostCallback>();
            public readonly List<object> States = new List<object>();

            public override void Post(SendOrPostCallback d, object state)
            {
                Posted.Add(d);
                States.Add(state);
            }
        }

        private class Subscriber
        {
            public readonly List<int> Received = new List<int>();

            public void OnNumber(int n)
            {
                Received.Add(n);
            }
        }

        [Fact]
        public void PublishReachesSubscribersThatPassTheirFilterAndNotUnsubscribed()
        {
            var aggregator = new EventAggregator();
            var all = new List<int>();
            var even = new List<int>();
            Action<int> allAction = all.Add;
            aggregator.GetEvent<NumberEvent>().Subscribe(allAction, ThreadOption.PublisherThread, true);
            aggregator.GetEvent<NumberEvent>().Subscribe(even.Add, ThreadOption.PublisherThread, true, n => n % 2 == 0);

            aggregator.GetEvent<NumberEvent>().Publish(1);
            aggregator.GetEvent<NumberEvent>().Publish(2);
            aggregator.GetEvent<NumberEvent>().Unsubscribe(allAction);
            aggregator.GetEvent<NumberEvent>().Publish(4);

            Assert.Equal(new[] { 1, 2 }, all);
            Assert.Equal(new[] { 2, 4 }, even);
        }

        [Fact]
        public void UIThreadSubscriberIsPostedToTheContextTheAggregatorWasMadeOn()
        {
            var context = new RecordingContext();
            var previous = SynchronizationContext.Current;
            EventAggregator aggregator;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                aggregator = new EventAggregator();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            var received = new List<int>();
            aggregator.GetEvent<NumberEvent>().Subscribe(received.Add, ThreadOption.UIThread, true);

            aggregator.GetEvent<NumberEvent>().Publish(7);

            Assert.Empty(received);
            Assert.Single(context.Posted);
            context.Posted[0](context.States[0]);
            Assert.Equal(new[] { 7 }, received);
        }

        [Fact]
        public void BackgroundThreadSubscriberRunsOffThePublisherThread()
        {
            var aggregator = new EventAggregator();
            int publisherThread = Thread.CurrentThread.ManagedThreadId;
            int subscriberThread = publisherThread;
            using (var done = new ManualResetEventSlim())
            {
                aggregator.GetEvent<NumberEvent>().Subscribe(n => { subscriberThread = Thread.CurrentThread.ManagedThreadId; done.Set(); }, ThreadOption.BackgroundThread, true);
                aggregator.GetEvent<NumberEvent>().Publish(1);
                Assert.True(done.Wait(5000));
            }
            Assert.NotEqual(publisherThread, subscriberThread);
        }

        [Fact]
        public void WeaklyHeldSubscriberIsDroppedOnceCollected()
        {
            var aggregator = new EventAggregator();
            var token = SubscribeTemporary(aggregator);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            aggregator.GetEvent<NumberEvent>().Publish(3);

            Assert.False(aggregator.GetEvent<NumberEvent>().Contains(token));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static SubscriptionToken SubscribeTemporary(EventAggregator aggregator)
        {
            return aggregator.GetEvent<NumberEvent>().Subscribe(new Subscriber().OnNumber);
        }
    }
}
