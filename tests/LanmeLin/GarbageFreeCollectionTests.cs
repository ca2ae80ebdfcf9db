namespace ZombieDeathQuota.Tests.LanmeLin
{
    using System;
    using System.Linq;
    using System.Reflection;
    using global::LanmeLin;
    using global::LanmeLin.GarbageFree;
    using Xunit;

    /// <summary>
    /// The linked list and queue share one static node pool per item type (ItemDispenser2), so every
    /// test here uses an item type of its own to start from an empty pool.
    /// </summary>
    public class GarbageFreeCollectionTests
    {
        sealed class OrderItem { public string Name; }
        sealed class PoolItem { }
        sealed class QueueItem { }

        [Fact]
        public void LinkedListKeepsOrderAndPopsFromTheFront()
        {
            var list = new GFLinkedList<OrderItem>();
            OrderItem a = new() { Name = "a" }, b = new() { Name = "b" }, c = new() { Name = "c" };
            list.AddLast(b);
            list.AddFirst(a);
            list.AddLast(c);
            Assert.Equal("abc", string.Concat(list.linkedList.Select(i => i.Name)));

            list.Remove(list.First.Next);
            Assert.Equal("ac", string.Concat(list.linkedList.Select(i => i.Name)));

            Assert.True(list.TryGetFirstThenReturnLinkedListNode(out OrderItem first));
            Assert.Same(a, first);
            Assert.True(list.TryGetFirstThenReturnLinkedListNode(out first));
            Assert.Same(c, first);
            Assert.False(list.TryGetFirstThenReturnLinkedListNode(out first));
            Assert.Null(first);
            Assert.Equal(0, list.Count);
        }

        [Fact]
        public void LinkedListNodesComeFromAPoolThatGrowsByAHundredAndTakesNodesBack()
        {
            var list = new GFLinkedList<PoolItem>();
            Assert.Equal(0, GFLinkedList<PoolItem>.NumberFreeInDispenser());

            list.AddLast(new PoolItem());
            list.AddLast(new PoolItem());
            Assert.Equal(98, GFLinkedList<PoolItem>.NumberFreeInDispenser());
            Assert.Equal(2, list.MaxUsedSoFar());

            var node = list.Last;
            list.Remove(node);
            Assert.Null(node.Value);                                   // no reference kept in the pool
            Assert.Equal(99, GFLinkedList<PoolItem>.NumberFreeInDispenser());

            var again = new PoolItem();
            list.AddLast(again);
            Assert.Same(node, list.Last);                              // the returned node is handed out next
            Assert.Same(again, list.Last.Value);
            Assert.Equal(2, list.MaxUsedSoFar());                      // high-water mark, not current use

            list.ExpandLinkedListNodeReserves(150);
            Assert.Equal(150, GFLinkedList<PoolItem>.NumberFreeInDispenser());
            list.ExpandLinkedListNodeReserves(10);                     // already enough: no growth
            Assert.Equal(150, GFLinkedList<PoolItem>.NumberFreeInDispenser());
        }

        [Fact]
        public void QueueKeepsArrivalOrderAndClearAllReturnsEveryNodeToTheSharedPool()
        {
            var queue = new GFQueue<QueueItem>();
            QueueItem[] items = { new(), new(), new() };
            foreach (var item in items) queue.Enqueue(item);

            Assert.Equal(items, queue.linkedList.ToArray());
            Assert.Equal(97, GFLinkedList<QueueItem>.NumberFreeInDispenser());

            queue.ClearAll();
            Assert.Empty(queue.linkedList);
            Assert.Equal(100, GFLinkedList<QueueItem>.NumberFreeInDispenser());
            queue.Enqueue(items[0]);
            Assert.Equal(3, queue.MaxUsedSoFar());
        }

        [Fact]
        public void FixedListsIgnoreItemsPastCapacityAndOnlySeeTheirCount()
        {
            var ints = new GFIntegerList(3);
            Assert.False(ints.IsValueInList(0));                       // empty slots are not values
            foreach (int v in new[] { 5, 6, 7, 8 }) ints.AddItem(v);
            Assert.Equal(3, ints.Count);
            Assert.Equal(7, ints[2]);
            Assert.True(ints.IsValueInList(5));
            Assert.False(ints.IsValueInList(8));
            ints.Clear();
            Assert.Equal(0, ints.Count);
            Assert.False(ints.IsValueInList(5));
            ints.AddItem(9);
            Assert.Equal(9, ints[0]);

            var items = new GFItemList<string>(2);
            items.AddItem("a");
            items.AddItem("b");
            items.AddItem("c");
            Assert.Equal(2, items.Count);
            Assert.Equal("b", items[1]);
            items.Clear();
            Assert.Equal(0, items.Count);
            Assert.Null(items[0]);                                     // references dropped
        }

        [Fact]
        public void CircularListCountsBackFromTheLastItemAndWraps()
        {
            var ring = new GFCircularList(3);
            foreach (float v in new[] { 1f, 2f, 3f, 4f }) ring.AddItem(v);   // 4 overwrites 1

            Assert.Equal(4f, ring.GetItem(0));
            Assert.Equal(3f, ring.GetItem(1));
            Assert.Equal(2f, ring.GetItem(2));
            Assert.Equal(2f, ring.GetItem(7));                         // clamps to the oldest
            Assert.Equal(4f, ring.GetItem(-1));                        // clamps to the newest
            Assert.Equal(2f, ring.GetEndItem());                       // the next one to be overwritten

            ring.Clear();
            ring.AddItem(5f);
            Assert.Equal(5f, ring.GetItem(0));
            Assert.Equal(0f, ring.GetItem(1));

            var single = new GFCircularList(0);                        // capacity raised to 1
            single.AddItem(1f);
            single.AddItem(2f);
            Assert.Equal(2f, single.GetItem(0));
        }

        [Fact]
        public void BagRemovesByMovingTheLastItemIntoTheHole()
        {
            var bag = new Bag(4);
            foreach (int v in new[] { 10, 20, 30, 40, 50 }) bag.Add(v);
            Assert.Equal(4, bag.Count);

            Assert.True(bag.Remove(1, out int removed));
            Assert.Equal(20, removed);
            Assert.Equal(new[] { 10, 40, 30 }, bag.Items());

            Assert.True(bag.Remove(2, out removed));                   // the last one: nothing moves
            Assert.Equal(30, removed);
            Assert.Equal(new[] { 10, 40 }, bag.Items());

            Assert.False(bag.Remove(-1, out removed));
            Assert.False(bag.Remove(4, out removed));
            Assert.False(bag.Remove(2, out removed));                  // past the items, within the capacity
            Assert.Equal(0, removed);
            Assert.Equal(new[] { 10, 40 }, bag.Items());
        }

        [Fact]
        public void MappedLinkedListReplacesInPlaceByReferenceNumber()
        {
            var map = new MappedLinkedList<string>();
            map.AddItem("a", 7);
            map.AddItem("b", 3);
            map.AddItem("c", 9);
            map.AddItem("B", 3);                                       // same number: replace, keep place
            Assert.Equal(new[] { "a", "B", "c" }, map.worldItemsList.ToArray());
            Assert.Equal("B", map.GetItem(3));

            map.RemoveItem(7);
            map.RemoveItem(42);                                        // unknown: ignored
            map.RemoveItem((string)null);
            Assert.Equal(new[] { "B", "c" }, map.worldItemsList.ToArray());
            Assert.Null(map.GetItem(7));

            map.RemoveItem("c");
            Assert.Equal(1, map.Count);
            Assert.Null(map.GetItem(9));
            map.AddItem("d", 9);                                       // a freed number can be used again
            Assert.Equal(new[] { "B", "d" }, map.worldItemsList.ToArray());
        }

        /// <summary>GFBag is internal to LanmeLin: reach it through reflection.</summary>
        sealed class Bag
        {
            static readonly Type type = typeof(GFIntegerList).Assembly.GetType("LanmeLin.GarbageFree.GFBag", true);
            readonly object bag;

            public Bag(int capacity) => bag = Activator.CreateInstance(type, capacity);
            public int Count => (int)type.GetProperty("Count").GetValue(bag);
            public void Add(int value) => type.GetMethod("AddItem").Invoke(bag, new object[] { value });
            public int[] Items() => Enumerable.Range(0, Count)
                .Select(i => (int)type.GetProperty("Item").GetValue(bag, new object[] { i })).ToArray();

            public bool Remove(int index, out int item)
            {
                var args = new object[] { index, null };
                bool ok = (bool)type.GetMethod("RemoveItem").Invoke(bag, args);
                item = (int)args[1];
                return ok;
            }
        }
    }
}
