/*
 * Generic fixed-capacity list over one preallocated array; AddItem ignores items once it is full,
 * and Clear resets Count to 0.
 */
namespace LanmeLin.GarbageFree
{
    public class GFItemList<T>
    {
        T[] list;
        int iNextFree;

        public int Count { get { return iNextFree; } }

        public T this[int i]
        {
            get
            {
                return list[i];
            }
        }

        public GFItemList(int maxCapacity)
        {
            iNextFree = 0;
            list = new T[maxCapacity];
        }

        public void Clear()
        {
            iNextFree = 0;
            for (int i = 0; i < list.Length; i++)
            {
                // Resetting every slot to default(T) drops the references to old objects, which
                // resetting the count alone would keep.
                list[i] = default(T);
            }
        }

        public void AddItem(T valueToAdd)
        {
            if (iNextFree >= list.Length) return;
            list[iNextFree] = valueToAdd;
            iNextFree++;
        }
    }
}
