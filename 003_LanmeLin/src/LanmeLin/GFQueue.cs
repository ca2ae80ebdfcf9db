/*
 * A queue-like wrapper that appends items at the tail using nodes from the same per-type
 * ItemDispenser2 as GFLinkedList<T>; ClearAll walks from the tail and hands every node back.
 */
using System.Collections.Generic;
using System.Linq;

namespace LanmeLin
{
  public class GFQueue<T>
  {
    public LinkedList<T> linkedList;

    static GFQueue()
    {
      ItemDispenser2<LinkedListNode<T>>.InitiliseItemDispenser(GetLinkedListNode);
    }

    public GFQueue()
    {
      linkedList = new LinkedList<T>();
    }

    private static LinkedListNode<T> GetLinkedListNode()
    {
      LinkedListNode<T> ret = new LinkedListNode<T>(default(T));
      return ret;
    }

    public void Enqueue(T item)
    {
      LinkedListNode<T> node = ItemDispenser2<LinkedListNode<T>>.DispenseItem();
      node.Value = item;

      linkedList.AddLast(node);
    }

    public void ClearAll()
    {
      while (linkedList.Count > 0)
      {
        // Remove it from the linked list, and return it straight to the dispenser
        LinkedListNode<T> node = linkedList.Last;
        linkedList.RemoveLast();

        // Unlike GFLinkedList, this leaves the node's Value as it is when the node goes back.
        ItemDispenser2<LinkedListNode<T>>.ReturnItem(node);
      }
    }

    public int MaxUsedSoFar()
    {
      return ItemDispenser2<LinkedListNode<T>>.MaximumUsedSoFar;
    }
  }
}
