/*
 * Keeps the owner it was built with and starts an empty linked list of items.
 */
using sg;
using System.Collections.Generic;

internal class LinkedItemStore
{
  private sg_ꀊ owner;

  private LinkedList<sg_麤> items;

  internal LinkedItemStore(sg_ꀊ A_0)
  {
    this.owner = A_0;
    this.items = new LinkedList<sg_麤>();
  }
}
