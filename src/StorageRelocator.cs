/// <summary>
/// Moves a free-list array's items into a new buffer when the array grows or is compacted; the
/// owner of the items can move its own parallel data with them.
/// </summary>
internal interface IStorageRelocator
{
	void MoveItems<T, TLimits>(ref FreeListArray<T, TLimits> source, T[] target, int targetIndex, int movedStart, ref int movedTarget, int count, int newUsed) where TLimits : struct, IFreeListLimits;
}
