/*
 * Wraps a LinkedList<T> whose nodes are taken from, and given back to,
 * ItemDispenser2<LinkedListNode<T>>, so adding and removing reuse nodes instead of creating them.
 * That dispenser is static per T, so every GFLinkedList<T> and GFQueue<T> with the same T draws on
 * one shared set of nodes, and its counts cover all of them.
 */
using System.Collections.Generic;

namespace LanmeLin
{
  public class GFLinkedList<T>
  {
    public LinkedList<T> linkedList;

    public LinkedListNode<T> First
    {
      get
      {
        return linkedList.First;
      }
    }

    public LinkedListNode<T> Last
    {
      get
      {
        return linkedList.Last;
      }
    }

    public int Count
    {
      get
      {
        return linkedList.Count;
      }
    }

    static GFLinkedList()
    {
      // Registers the factory the dispenser uses when it needs fresh nodes; GFQueue<T> registers
      // an equal one.
      ItemDispenser2<LinkedListNode<T>>.InitiliseItemDispenser(GetLinkedListNode);
    }

    public GFLinkedList(int reserveNodesFree)
    {
      linkedList = new LinkedList<T>();
      ItemDispenser2<LinkedListNode<T>>.ExpandDispenserReservesIfNecessary(reserveNodesFree);
    }

    public GFLinkedList()
      : this(0)
    {
    }

    public void ExpandLinkedListNodeReserves(int minimumFree)
    {
      ItemDispenser2<LinkedListNode<T>>.ExpandDispenserReservesIfNecessary(minimumFree);
    }

    public static int NumberFreeInDispenser()
    {
      return ItemDispenser2<LinkedListNode<T>>.ReservesLeft;
    }

    private static LinkedListNode<T> GetLinkedListNode()
    {
      LinkedListNode<T> ret = new LinkedListNode<T>(default(T));
      return ret;
    }

    public void AddLast(T item)
    {
      LinkedListNode<T> node = ItemDispenser2<LinkedListNode<T>>.DispenseItem();
      node.Value = item;

      linkedList.AddLast(node);
    }

    public void AddFirst(T item)
    {
      LinkedListNode<T> node = ItemDispenser2<LinkedListNode<T>>.DispenseItem();
      node.Value = item;

      linkedList.AddFirst(node);
    }

    public void Remove(LinkedListNode<T> node)
    {
      ReturnLinkedListNode(node);
    }

    public void ReturnLinkedListNode(LinkedListNode<T> node)
    {
      linkedList.Remove(node);
      // Clears the value so a node waiting in the dispenser keeps no reference to the old item.
      node.Value = default(T);
      ItemDispenser2<LinkedListNode<T>>.ReturnItem(node);
    }

    public int MaxUsedSoFar()
    {
      return ItemDispenser2<LinkedListNode<T>>.MaximumUsedSoFar;
    }

    public bool TryGetFirstThenReturnLinkedListNode(out T retT)
    {
      if (linkedList.Count > 0)
      {
        // Read before the node is returned, because returning it clears Value.
        retT = linkedList.First.Value;
        ReturnLinkedListNode(linkedList.First);
        return true;
      }

      retT = default(T);
      return false;
    }
  }
}
