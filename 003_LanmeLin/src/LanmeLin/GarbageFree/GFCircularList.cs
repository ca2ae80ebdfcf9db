namespace LanmeLin.GarbageFree
{
    public class GFCircularList
    {
        float[] list;
        int iNextFree;

        public GFCircularList(int maxCapacity)
        {
            if (maxCapacity <= 0)
                maxCapacity = 1;
            iNextFree = 0;
            list = new float[maxCapacity];
        }

        public void Clear()
        {
            iNextFree = 0;
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = 0;
            }
        }

        public void AddItem(float valueToAdd)
        {
            list[iNextFree] = valueToAdd;
            iNextFree++;
            if (iNextFree >= list.Length)
                iNextFree = 0;
        }

        public float GetEndItem()
        {
            int i = iNextFree < list.Length ? iNextFree : 0;
            return list[i];
        }

        /// <summary>
        /// Returns you a previous item, counting down from the last added item.
        /// When you get to the start of the list, it will wrap back around, so you could
        /// half way through ask for 200th previous item
        /// The item returned will be offset from the total number in the list;
        /// if your list had 200 entries, asking for the 200th would return the
        /// item you added as the last thing.
        /// Asking for 0 will always return the last thing you added.
        /// ****THEY CLAMP**** - asking for 203 will not wrap around, it will just return
        /// the 200th item in the list (which is probably not what you want)
        /// </summary>
        /// <param name="number_previous_to_get">
        /// The number of items back to look; 
        /// Clamped to >= 0, and less than length of the array</param>
        public float GetItem(int number_previous_to_get)
        {
            if (number_previous_to_get < 0)
                number_previous_to_get = 0;
            else if (number_previous_to_get >= list.Length)
                number_previous_to_get = list.Length - 1;

            int index = iNextFree - number_previous_to_get - 1;
            if (index < 0)
            {
                index = list.Length + index;
            }
            return list[index];
        }
    }
}
