/*
 * Keeps objects in a LinkedList in insertion order, while a Dictionary maps an int reference
 * number to each object's node so that lookups and removals by number need no list scan. The two
 * collections change together, so each node in the list has one key in the dictionary.
 * GFMappedList is an empty class with only a constructor.
 */
using System.Collections.Generic;

namespace LanmeLin.GarbageFree
{
    class GFMappedList
    {
        public GFMappedList()
        {
        }
    }


    public class MappedLinkedList<T> where T : class  // where we know the type
    {
        public Dictionary<int, LinkedListNode<T>> worldItemsDictionary;
        public LinkedList<T> worldItemsList;

        public int Count { get { return worldItemsList.Count; } }

        public MappedLinkedList()
        {
            worldItemsDictionary = new Dictionary<int, LinkedListNode<T>>();
            worldItemsList = new LinkedList<T>();
        }

        public void AddItem(T item, int referenceNumber)
        {
            LinkedListNode<T> linkedNode = null;
            // An existing number has its node's value replaced in place, so the item keeps its
            // list position and no new node is made.
            if (worldItemsDictionary.ContainsKey(referenceNumber))
            {
                worldItemsDictionary.TryGetValue(referenceNumber, out linkedNode);
                linkedNode.Value = item;
            }
            else
            {
                linkedNode = new LinkedListNode<T>(item);
                worldItemsDictionary.Add(referenceNumber, linkedNode);
                worldItemsList.AddLast(linkedNode);
            }
        }

        public void RemoveItem(int referenceNumber)
        {
            LinkedListNode<T> linkedNode;
            if (worldItemsDictionary.TryGetValue(referenceNumber, out linkedNode))
            {
                worldItemsList.Remove(linkedNode);
                worldItemsDictionary.Remove(referenceNumber);
            }
        }

        public void RemoveItem(T item)
        {
            if (item == null)
                return;
            // A linear scan that compares by reference, since T is a class. Only the first node
            // holding the item is removed.
            foreach (KeyValuePair<int, LinkedListNode<T>> kvp in worldItemsDictionary)
            {
                if (kvp.Value != null && kvp.Value.Value == item)
                {
                    worldItemsList.Remove(kvp.Value);
                    worldItemsDictionary.Remove(kvp.Key);
                    // The loop must stop right after the removal, because continuing to enumerate
                    // a Dictionary after it has changed throws.
                    break;
                }
            }

        }

        public T GetItem(int referenceNumber)
        {
            T item = default(T); //returns null or 0
            LinkedListNode<T> linkedNode;
            if (worldItemsDictionary.TryGetValue(referenceNumber, out linkedNode))
            {
                item = linkedNode.Value;
            }
            return item;
        }
    }
}
