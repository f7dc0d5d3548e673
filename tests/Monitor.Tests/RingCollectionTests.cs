/*
 * xUnit tests for RingCollection covering first-in-first-out order across wrap and growth,
 * exceptions for empty reads, bad indexes and bad capacities, and Clear on a wrapped ring.
 */
using System;
using Monitor.Collections;
using Xunit;

namespace Monitor.Tests {
    public class RingCollectionTests {

        [Fact]
        public void KeepsFirstInFirstOutOrderWhileItWrapsAndGrows() {
            var ring = new RingCollection<int>(4);
            for (int i = 1; i <= 4; i++) ring.Append(i);
            Assert.Equal(4, ring.Last);

            Assert.Equal(1, ring.Remove());
            Assert.Equal(2, ring.Remove());
            // After 1 and 2 are removed the ring holds 3 and 4, so adding 5 and 6 fills capacity 4
            // again, and enumeration and the indexer still start from 3.
            ring.Append(5);
            ring.Append(6);
            Assert.Equal(new[] { 3, 4, 5, 6 }, ring);
            Assert.Equal(5, ring[2]);

            // A fifth item in a full capacity-4 ring grows it to 12, and order and indexes are
            // kept.
            ring.Append(7);
            Assert.Equal(12, ring.Capacity);
            Assert.Equal(5, ring.Count);
            Assert.Equal(3, ring.First);
            Assert.Equal(7, ring.Last);
            Assert.Equal(6, ring[3]);
            Assert.Equal(3, ring.Remove());
            Assert.Equal(new[] { 4, 5, 6, 7 }, ring);
        }

        [Fact]
        public void RejectsEmptyReadsBadIndexesAndCapacities() {
            var ring = new RingCollection<string>();
            Assert.Throws<InvalidOperationException>(() => ring.Remove());
            Assert.Throws<InvalidOperationException>(() => ring.First);
            Assert.Throws<InvalidOperationException>(() => ring.Last);

            ring.Append("a");
            ring.Append("b");
            // With two items, only indexes 0 and 1 are valid.
            Assert.Throws<IndexOutOfRangeException>(() => ring[2]);
            Assert.Throws<IndexOutOfRangeException>(() => ring[-1]);
            // A capacity of 1 is below the count of 2, so setting it throws and the items stay as
            // they were.
            Assert.Throws<ArgumentException>(() => ring.Capacity = 1);
            Assert.Equal(new[] { "a", "b" }, ring);

            Assert.Throws<ArgumentOutOfRangeException>(() => new RingCollection<string>(-1));
        }

        [Fact]
        public void ClearEmptiesAWrappedRingAndKeepsItsCapacity() {
            var ring = new RingCollection<int>(4);
            for (int i = 1; i <= 4; i++) ring.Append(i);
            ring.Remove();
            ring.Append(5);

            // Here the ring holds 2, 3, 4 and 5 after a wrap.
            ring.Clear();
            Assert.Empty(ring);
            Assert.Equal(4, ring.Capacity);
            ring.Append(9);
            Assert.Equal(9, ring.First);
            Assert.Equal(9, ring.Last);
        }
    }
}
