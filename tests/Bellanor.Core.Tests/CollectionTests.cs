using System;
using System.Collections.Generic;
using System.Linq;
using Bellanor.Core;
using Xunit;

namespace Bellanor.Core.Tests
{
    /// <summary>
    /// Tests the collection helpers with small worked inputs. It covers dictionary and hash
    /// conversion, filtering by IRestriction lists, disposal through SafeDispose, removal from and
    /// ordering of KoPriorityQueue, and HashedString values and comparisons.
    /// </summary>
    public class CollectionTests
    {
        private class Disposable : IDisposable
        {
            public bool disposed;

            public void Dispose()
            {
                disposed = true;
            }
        }

        /// <summary>
        /// Two restrictions used to contrast inclusive filtering, where any restriction may pass an
        /// item, with exclusive filtering, where all must.
        /// </summary>
        private class Even : IRestriction<int>
        {
            public bool CanUseItem(int value) { return value % 2 == 0; }
        }

        private class Above : IRestriction<int>
        {
            public int limit;
            public bool CanUseItem(int value) { return value > limit; }
        }

        [Fact]
        public void ExtensionsConvertFilterAndDispose()
        {
            IList<string> names = new List<string> { "ab", "c" };
            // Keys by length: "ab" becomes 2 and "c" becomes 1. Two one-letter names would
            // collide, which throws.
            Dictionary<int, string> byLength = names.ToDictionary(name => name.Length);
            int[] numbers = { 1, 2, 3, 4, 6 };
            var item = new Disposable();
            List<Disposable> list = new List<Disposable> { item };
            var set = new HashSet<Disposable> { new Disposable() };
            Disposable inSet = set.First();
            var byName = new Dictionary<string, Disposable> { { "d", new Disposable() } };
            Disposable inDictionary = byName["d"];

            // Each element is expected to be disposed, and the list and set references set to
            // null.
            CollectionExtensions.SafeDispose(ref list);
            CollectionExtensions.SafeDispose(ref set);
            CollectionExtensions.SafeDispose(ref byName);

            Assert.Equal("ab", byLength[2]);
            Assert.Throws<ArgumentException>(() => new List<string> { "a", "b" }.ToDictionary(name => name.Length));
            Assert.Equal(new HashedString[] { "ab", "c" }, names.ToHash());
            Assert.Equal(new[] { 2, 4, 6 }, numbers.FilterInclusively(new Even()));
            // 1 passes neither restriction, 2 passes Even only, 3 passes neither, while 4 and 6
            // pass both; accepting any gives 2, 4, 6.
            Assert.Equal(new[] { 2, 4, 6 }, numbers.FilterInclusively(new Even(), new Above { limit = 3 }));
            // Requiring both restrictions leaves 4 and 6.
            Assert.Equal(new[] { 4, 6 }, numbers.FilterExclusively(new Even(), new Above { limit = 3 }));
            // With no restrictions, inclusive filtering keeps nothing and exclusive filtering
            // keeps everything.
            Assert.Empty(numbers.FilterInclusively());
            Assert.Equal(numbers, numbers.FilterExclusively());
            Assert.True(item.disposed && inSet.disposed && inDictionary.disposed);
            Assert.Null(list);
            Assert.Null(set);
        }

        [Fact]
        public void PriorityQueueDequeuesSmallestFirst()
        {
            // Smallest first: 0, enqueued after construction, comes out before the initial items.
            var queue = new KoPriorityQueue<int>(new[] { 5, 1, 8, 3, 9, 2 });
            queue.Enqueue(0);

            var order = new List<int>();
            Assert.Equal(0, queue.Peek());
            while (queue.Count() > 0)
            {
                order.Add(queue.Dequeue());
            }

            Assert.Equal(new[] { 0, 1, 2, 3, 5, 8, 9 }, order);
            // Dequeue on an empty queue throws rather than returning a default.
            Assert.Throws<ArgumentOutOfRangeException>(() => queue.Dequeue());

            queue = new KoPriorityQueue<int>(new[] { 5, 3, 8, 1, 9, 2, 5 });
            // Removes the single 1 and leaves both 5s in place; removing an absent 4 returns
            // false.
            Assert.True(queue.Remove(1));
            Assert.False(queue.Remove(4));
            order.Clear();
            while (queue.Count() > 0)
            {
                order.Add(queue.Dequeue());
            }
            Assert.Equal(new[] { 2, 3, 5, 5, 8, 9 }, order);
        }

        [Fact]
        public void HashedStringComparesByDjb2()
        {
            HashedString a = "a";

            // 5381 * 33 + 97 for 'a' gives 177670.
            Assert.Equal(177670u, a.AsUInt);
            Assert.True(a == new HashedString("a"));
            Assert.False(a == null);
            // A default HashedString and one built from null are expected to be equal.
            Assert.Equal(new HashedString(), new HashedString(null));
            Assert.Equal(0u, new HashedString("").AsUInt);
            Assert.True(a.CompareTo(new HashedString("b")) < 0);
            Assert.Equal("a", a.ToString());
        }
    }
}
