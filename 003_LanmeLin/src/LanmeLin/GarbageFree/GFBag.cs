using System.Collections.Generic;
using System.Linq;

namespace LanmeLin.GarbageFree
{
    /// <summary>
    /// Used for garbage-free collection of integer values.
    /// A higher capacity increases memeory usage, so keep the capacity as low as you can.
    /// </summary>
    class GFBag
    {
        private int[] list;                       // List     : The actual storage place for all the values being held.
        private int iNextFree;                    // iNextListSlot  : The index used to reference the next "free" slot.
        public int Count { get { return iNextFree; } }
        public int this[int i] { get { return list[i]; } }
        public bool IsEmpty { get { return iNextFree == 0; } }
        public GFBag(int maxCapacity)
        {
            iNextFree = 0;
            list = new int[maxCapacity];
        }
        /// <summary>
        /// Clears the list, without deallocating memory.
        /// </summary>
        public void Clear()
        {
            iNextFree = 0;
            for (int i = 0; i < list.Length; i++) 
            {
                list[i] = 0;
            }
        }
        /// <summary>
        /// Adds an item to the next available free slot on the internal storage list.
        /// </summary>
        /// <param name="valueToAdd">The value to add to the internal storage list.</param>
        public void AddItem(int valueToAdd)
        {
            if (iNextFree >= list.Length) { return; }
            list[iNextFree] = valueToAdd;
            iNextFree++;
        }
        /// <summary>
        /// Used to remove an item from the list at a given index, copying it to the 'rItem' variable.
        /// </summary>
        /// <param name="index">The index to remove.</param>
        /// <param name="rItem">The container the removed item is to be copied to.</param>
        /// <returns>Returns False if the item couldn't be removed, on account of bad 'index' value.</returns>
        public bool RemoveItem(int index, out int rItem)
        {
            // If index out of bounds, exit.
            if (index < 0 || index >= iNextFree) { rItem = 0; return false; }
            // Copy item to reference parameter 'rItem'.
            rItem = list[index];
            // Remove.
            if (index == iNextFree - 1) { iNextFree--; return true; }       // if last valid item: just decrement, nothing needs to be shifted.
            list[index] = list[iNextFree - 1];                              // otherwise, copy last valid item here...
            iNextFree--;                                                    // ...and decrement.
            return true;
        }
        /// <summary>
        /// Update method.
        /// </summary>
        public void ProcessAll()
        {

        }
    }
}
