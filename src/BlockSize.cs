/*
 * Caches, for each element type T, a byte size used to route array copies. The static constructor
 * sets Size for a fixed set of primitive value types and leaves it 0 for every other type. Copy
 * sends sized types through ArrayUtil.CopyBlocks and all others through Array.Copy.
 */
using System;

internal static class BlockSize<T>
{
	internal static bool HasSize
	{
		get
		{
			return BlockSize<T>.Size != 0;
		}
	}

	internal static bool HasNoSize
	{
		get
		{
			return BlockSize<T>.Size == 0;
		}
	}

	internal static bool IsValueType
	{
		get
		{
			// default(T) is null for reference types and for Nullable<T>, so both count as not
			// being value types.
			return default(T) != null;
		}
	}

	/// <summary>
	/// Clears only when Size is 0; for sized types this call does nothing.
	/// </summary>
	internal static void Clear(T[] array, int index, int length)
	{
		if (BlockSize<T>.HasNoSize)
		{
			ArrayUtil.Clear(array, index, length);
		}
	}

	internal static void Copy(T[] source, T[] destination, int length)
	{
		if (BlockSize<T>.HasSize)
		{
			ArrayUtil.CopyBlocks<T>(source, 0, destination, 0, length, BlockSize<T>.Size);
			return;
		}
		ArrayUtil.Copy(source, destination, length);
	}

	internal static void Copy(T[] source, int sourceIndex, T[] destination, int destinationIndex, int length)
	{
		if (BlockSize<T>.HasSize)
		{
			ArrayUtil.CopyBlocks<T>(source, sourceIndex, destination, destinationIndex, length, BlockSize<T>.Size);
			return;
		}
		ArrayUtil.Copy(source, sourceIndex, destination, destinationIndex, length);
	}

	static BlockSize()
	{
		if (BlockSize<T>.IsValueType)
		{
			Type type = typeof(T);
			if (type.Equals(typeof(byte)))
			{
				BlockSize<T>.Size = 1;
			}
			else if (type.Equals(typeof(char)))
			{
				BlockSize<T>.Size = 2;
			}
			else if (type.Equals(typeof(int)))
			{
				BlockSize<T>.Size = 4;
			}
			else if (type.Equals(typeof(long)))
			{
				BlockSize<T>.Size = 8;
			}
			else if (type.Equals(typeof(ulong)))
			{
				BlockSize<T>.Size = 8;
			}
			else if (type.Equals(typeof(double)))
			{
				BlockSize<T>.Size = 8;
			}
			else if (type.Equals(typeof(uint)))
			{
				BlockSize<T>.Size = 4;
			}
			// When this flag is set, Size is checked against the runtime size of the type.
			// Primitive types are measured with TypeSize.SizeOf, other value types are expected to
			// be 0, and a mismatch throws InvalidOperationException.
			if (꼖.isClassIntact)
			{
				int desiredSize = default(int);
				if (type.IsPrimitive)
				{
					desiredSize = TypeSize.SizeOf(type);
				}
				if (desiredSize != BlockSize<T>.Size)
				{
					throw new InvalidOperationException(string.Format("Invalid BlockSize<{0}>.Size desiredSize={1} Size={2}", type.Name, desiredSize, BlockSize<T>.Size));
				}
			}
		}
	}

	internal static readonly int Size;
}
