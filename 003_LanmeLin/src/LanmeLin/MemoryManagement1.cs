using System.Collections.Generic;
using System.Linq;


namespace LanmeLin
{
    class MemoryManagement1
    {
        public MemoryManagement1()
        {
        }
    }

    #region garbage free   
    /// Helper that contains a dynamically linked list of T's.
    /// Use this class as a more memory efficient way to handle managing objects, it dispenses
    /// objects when needed, and allows you to put it back.
    /// This class only consumes memory when we retrieve items from the dispenser.
    /// No memory will be lost in garbage.
    /// Only down side is that we don't put items in any order.
    class ItemDispenser<T>
    {
        public delegate T CreateInstanceOfItem();
        LinkedList<T> available;
        LinkedList<T> blankLinkedListNodes;
        CreateInstanceOfItem createInstanceOfT;

        public ItemDispenser(CreateInstanceOfItem createItem)
        {
            createInstanceOfT = createItem;
            available = new LinkedList<T>();
            blankLinkedListNodes = new LinkedList<T>();
        }

        public ItemDispenser(CreateInstanceOfItem createItem, int numItems) :
            this(createItem)
        {
            AddItems(numItems);
        }

        public void AddItems(int numItems)
        {
            if (numItems <= 0)
                return;
            for (int i = 0; i < numItems; i++)
                available.AddLast(createInstanceOfT());
        }

        public T GetItem()
        {
            if (available.Count > 0)
            {
                LinkedListNode<T> firstNode = available.Last;
                available.RemoveLast();
                T item = firstNode.Value;
                firstNode.Value = default(T); //clear value to blank
                blankLinkedListNodes.AddLast(firstNode);
                return item;
            }
            return default(T);
        }

        public void ReturnItem(T item)
        {
            if (blankLinkedListNodes.Count > 0)
            {
                LinkedListNode<T> firstNode = blankLinkedListNodes.Last;
                blankLinkedListNodes.RemoveLast();
                firstNode.Value = item;
                available.AddLast(firstNode);
            }
        }
    }
    #endregion


    #region static version
    /// Helper that uses static references to items to do memory management.
    /// Call InitiliseItemDispenser once at start of program, and then 
    /// static useage.
    /// Only down side is that we don't put items in any order.
    public static class ItemDispenser2<T>
    {
        public delegate T CreateInstanceOfItem();

        static LinkedList<T> available;
        static LinkedList<T> blankLinkedListNodes;
        static CreateInstanceOfItem createInstanceOfT = null;

        public static void InitiliseItemDispenser(CreateInstanceOfItem createItem)
        {
            InitiliseItemDispenser(createItem, 0);
        }

        public static void InitiliseItemDispenser(CreateInstanceOfItem createItem, int numItemsToStartWith)
        {
            if (blankLinkedListNodes != null)
            {
                ExpandDispenserReserves(numItemsToStartWith);
                return;
            }

            createInstanceOfT = createItem;
            available = new LinkedList<T>();
            blankLinkedListNodes = new LinkedList<T>();
            ExpandDispenserReserves(numItemsToStartWith);
        }

        public static void ExpandDispenserReserves(int numItems)
        {
            if (numItems <= 0)
                return;
            for (int i = 0; i < numItems; i++)
                available.AddLast(createInstanceOfT());
        }

        public static void ExpandDispenserReservesIfNecessary(int minimumNumberFree)
        {
            minimumNumberFree -= ReservesLeft;
            ExpandDispenserReserves(minimumNumberFree);
        }

        public static int ReservesLeft
        {
            get
            {
                if (available != null)
                    return available.Count;
                return 0;
            }
        }

        private static int maximumUsedSoFar = 0;
        public static int MaximumUsedSoFar { get { return maximumUsedSoFar; } }

        public static T DispenseItem()
        {
            if (available.Count == 0)
            {
                ExpandDispenserReserves(100);
            }

            LinkedListNode<T> firstNode = available.Last;
            available.RemoveLast();
            T item = firstNode.Value;
            firstNode.Value = default(T); //clear value to blank
            blankLinkedListNodes.AddLast(firstNode);

            if (blankLinkedListNodes.Count > maximumUsedSoFar)
                maximumUsedSoFar = blankLinkedListNodes.Count;

            return item;
        }

        public static void ReturnItem(T item)
        {
            if (blankLinkedListNodes.Count > 0)
            {
                LinkedListNode<T> firstNode = blankLinkedListNodes.Last;
                blankLinkedListNodes.RemoveLast();
                firstNode.Value = item;
                available.AddLast(firstNode);
            }
        }
    }
    #endregion

}
