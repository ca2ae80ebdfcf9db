using System;
using System.Collections.Generic;


using Microsoft.Xna.Framework;


namespace LanmeLin
{
  public class ActiveAndInactiveLists<T> where T : class
  {
    #region Define the Delegate we need to create a new item
    public delegate T CreateInstanceOfItem();
    #endregion


    #region Member declarations
    public LinkedList<T> active;     // LinkedListNodes for easy activating and deactivating
    private LinkedList<T> inActive;  // LinkedListNodes for easy activating and deactivating
    private CreateInstanceOfItem createInstanceOfT;
    private int maxmimumNumberUsedSoFar;
    #endregion

    public int NumberAvailable { get { return inActive.Count; } }
    public int MaxUsedSoFar { get { return maxmimumNumberUsedSoFar; } }


    public ActiveAndInactiveLists(CreateInstanceOfItem createNewInstance, int startingAmount)
    {
      createInstanceOfT = createNewInstance;

      active = new LinkedList<T>();
      inActive = new LinkedList<T>();
      maxmimumNumberUsedSoFar = 0;

      // preload the pool
      for (int i = 0; i < startingAmount; i++)
      {
        ExpandAvailableNumberOfItem();
      }
    }

    public T DispenseNextFree()
    {
      if (NumberAvailable == 0)
      {
        ExpandAvailableNumberOfItem();
      }

      // Remove it from the linked list of in active and put it in the linked list of active
      LinkedListNode<T> newNode = inActive.Last;
      inActive.RemoveLast();
      active.AddLast(newNode);

      if (active.Count > maxmimumNumberUsedSoFar)
      {
        maxmimumNumberUsedSoFar = active.Count;
      }

      return newNode.Value;
    }

    public void ClearAll()
    {
      while (active.Count > 0)
      {
        // Remove it from the linked list of active and put it in the linked list of in active
        LinkedListNode<T> newNode = active.Last;
        active.RemoveLast();

        inActive.AddLast(newNode);
      }
    }


    #region Helper methods

    private void ExpandAvailableNumberOfItem()
    {
      inActive.AddLast(new LinkedListNode<T>(createInstanceOfT()));
    }

    #endregion
  }
}
