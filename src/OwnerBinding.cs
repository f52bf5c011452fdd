/*
 * Stores the owner passed to its constructor and has no other behavior.
 */
using sg;

internal class OwnerBinding
{
  private sg_ꀊ owner;

  internal OwnerBinding(sg_ꀊ A_0)
  {
    this.owner = A_0;
  }
}
