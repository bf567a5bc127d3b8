/*
 * Unit tests for three collection helpers: merging two sorted sequences, a dictionary that indexes
 * each item by two keys, and splitting a sequence into chunks of a fixed size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.MVVM.Extensions;
using Xunit;

namespace Sydalin4.Tests.Infrastructure
{
    public class CollectionsTests
    {
        [Fact]
        public void MergingOrderedArraysKeepsTheOrderWhenOneRunsOutFirst()
        {
            // Here the right input [2] ends after 1 and 2 are taken, so 3 must still come from the
            // left; the next line swaps the inputs so the left ends first.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { 1, 3 }.MergeOrderedCollections(new[] { 2 }, Comparer<int>.Default));
            Assert.Equal(new[] { 1, 2, 3 }, new[] { 2 }.MergeOrderedCollections(new[] { 1, 3 }, Comparer<int>.Default));
            Assert.Empty(new int[0].MergeOrderedCollections(new int[0], Comparer<int>.Default));
        }

        [Fact]
        public void RemovingByOneKeyReturnsTheItemAndDropsItFromBothIndexes()
        {
            var dictionary = new DoubleKeyLazyConcurrentDictionary<int, string, Item>(false);
            var item = new Item(1, "one");
            dictionary.TryAdd(item);

            // Removing by one key must also clear the other index, so the lookup by the other key
            // fails afterwards.
            Assert.True(dictionary.TryRemoveByFirstKey(1, out var removed));
            Assert.Same(item, removed);
            Assert.False(dictionary.TryGetValueBySecondKey("one", out _));

            dictionary.TryAdd(item);
            Assert.True(dictionary.TryRemoveBySecondKey("one", out removed));
            Assert.Same(item, removed);
            Assert.False(dictionary.TryGetValueByFirstKey(1, out _));
        }

        [Fact]
        public void ChunksSplitTheSequence()
        {
            // Range 1..5 in chunks of 2 gives {1,2}, {3,4} and a short last chunk {5}; each chunk
            // is copied to an array for the comparison.
            var chunks = Enumerable.Range(1, 5).ChunkBy(2).Select(c => c.ToArray()).ToArray();

            Assert.Equal(new[] { new[] { 1, 2 }, new[] { 3, 4 }, new[] { 5 } }, chunks);
        }

        /// <summary>
        /// Minimal item whose Key tuple gives the first key (the int id) and the second key (the
        /// string name).
        /// </summary>
        private class Item : IDoubleKey<int, string>
        {
            public Item(int id, string name)
            {
                Key = (id, name);
            }

            public ValueTuple<int, string> Key { get; }
        }
    }
}
