/*
 * Fixed-capacity int list held in one array allocated in the constructor, which never grows.
 * AddItem drops values once the array is full, and IsValueInList scans only the first Count
 * entries.
 */
namespace LanmeLin.GarbageFree
{
    public class GFIntegerList
    {
        int[] list;
        int iNextFree;

        public int Count { get { return iNextFree; } }

        public int this[int i]
        {
            // Reads the raw array, so indices from Count up to the capacity return 0 rather than
            // throwing, since those slots only ever hold 0.
            get
            {
                return list[i];
            }
        }

        public GFIntegerList(int maxCapacity)
        {
            iNextFree = 0;
            list = new int[maxCapacity];
        }

        public void Clear()
        {
            iNextFree = 0;
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = 0;
            }
        }

        public void AddItem(int valueToAdd)
        {
            if (iNextFree >= list.Length) return;
            list[iNextFree] = valueToAdd;
            iNextFree++;
        }

        public bool IsValueInList(int valueToCheckFor)
        {
            int max = list.Length < iNextFree ? list.Length : iNextFree;
            for (int i = 0; i < max; i++)
            {
                if (list[i] == valueToCheckFor)
                    return true;
            }
            return false;
        }
    }
}
