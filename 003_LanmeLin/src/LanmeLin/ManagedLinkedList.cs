/*
 * Declares ManagedLinkedList<T>, holding only a private static int, and an empty
 * ManagedLinkedListNode<T>.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanmeLin
{
  class ManagedLinkedList<T>
  {
    private static int unusedNodesList;
  }

  class ManagedLinkedListNode<T>
  {
  }
}
