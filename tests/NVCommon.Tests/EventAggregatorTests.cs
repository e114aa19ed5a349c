/*
 * Checks a filtered subscription to an event from EventAggregator: only even numbers pass,
 * delivery stops after Unsubscribe, and the handler is no longer listed.
 */
using System;
using System.Collections.Generic;
using SelleVan.Common;
using Xunit;

namespace NVCommon.Tests
{
    public class EventAggregatorTests
    {
        public class NumberEvent : CompositeWpfEvent<int>
        {
        }

        [Fact]
        public void FilteredSubscriberGetsOnlyMatchingPayloadsUntilUnsubscribed()
        {
            var aggregator = new EventAggregator();
            var received = new List<int>();
            Action<int> handler = n => received.Add(n);

            // PublisherThread runs the handler during Publish, so received can be checked straight
            // after each call.
            aggregator.GetEvent<NumberEvent>().Subscribe(handler, ThreadOption.PublisherThread, true, n => n % 2 == 0);
            aggregator.GetEvent<NumberEvent>().Publish(1);
            aggregator.GetEvent<NumberEvent>().Publish(2);
            aggregator.GetEvent<NumberEvent>().Unsubscribe(handler);
            aggregator.GetEvent<NumberEvent>().Publish(4);

            // 1 is odd and filtered out, 2 passes, and 4 arrives after Unsubscribe, which leaves
            // only 2.
            Assert.Equal(new[] { 2 }, received);
            Assert.False(aggregator.GetEvent<NumberEvent>().Contains(handler));
        }
    }
}
