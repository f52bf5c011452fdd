/*
 * Keeps a reference to the owner given at construction.
 */
using sg;

internal class OwnerHolder
{
  private sg_ꀊ owner;

  internal OwnerHolder(sg_ꀊ A_0)
  {
    this.owner = A_0;
  }
}
