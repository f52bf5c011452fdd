/*
 * Defines the abstract digest contract plus a key-stretching helper. DeriveKey picks a digest
 * through Create, hashes the salt joined to data a DataFeed hands over, then calls Iterate to
 * rehash that result with a 4-byte round counter. Iterate uses a one-block shortcut when a
 * subclass supplies PreparePaddedBlock and HashPaddedBlock, and otherwise computes a full hash
 * each round.
 */
using SpreadsheetGear.Cryptography;

internal abstract class HashDigest : global::System.IDisposable
{
	internal abstract int BlockSize { get; }

	internal abstract void Reset();

	internal abstract void Update(byte[] data, int length);

	internal abstract byte[] Finish();

	internal abstract byte[] ComputeHash(byte[] data);

	internal static byte[] HashStream(global::System.IO.Stream stream, byte[] key, string algorithm)
	{
		using (StreamHasher hasher = new StreamHasher(key, algorithm))
		{
			return hasher.Hash(stream);
		}
	}

	internal virtual byte[] PreparePaddedBlock(int length)
	{
		return null;
	}

	internal virtual void HashPaddedBlock(int length, byte[] block, int outputOffset)
	{
	}

	/// <summary>
	/// Each round hashes the current hash joined with a little-endian round counter, counter first
	/// by default, and the result ends up in the caller's hash array; zero iterations leave it
	/// unchanged.
	/// </summary>
	internal virtual void Iterate(uint iterations, byte[] hash, bool counterFirst = true)
	{
		int length = hash.Length + 4;
		byte[] block = PreparePaddedBlock(length);
		int hashOffset = 4;
		int counterOffset = 0;
		if (!counterFirst)
		{
			hashOffset = 0;
			counterOffset = hash.Length;
		}
		uint counter;
		// A non-null block means hash plus counter fit one block. Each round's digest is written
		// straight over the hash bytes inside it; for a 20-byte hash, length is 24.
		if (block != null)
		{
			global::System.Array.Copy(hash, 0, block, hashOffset, hash.Length);
			counter = 0u;
			while (counter < iterations)
			{
				ArrayUtil.WriteLittleEndian(block, counterOffset, counter);
				HashPaddedBlock(length, block, hashOffset);
				counter++;
			}
			ArrayUtil.Copy(block, hashOffset, hash, 0, hash.Length);
		}
		else
		{
			block = new byte[length];
			byte[] original = hash;
			counter = 0u;
			while (counter < iterations)
			{
				ArrayUtil.WriteLittleEndian(block, counterOffset, counter);
				ArrayUtil.Copy(hash, 0, block, hashOffset, hash.Length);
				// ComputeHash returns a new array each round, so the final value is copied back
				// into original below.
				hash = ComputeHash(block);
				counter++;
			}
			ArrayUtil.Copy(hash, original, hash.Length);
		}
	}

	internal static byte[] DeriveKey(DataFeed feed, string algorithm, byte[] salt, uint iterations)
	{
		HashDigest.DerivationState state = new HashDigest.DerivationState();
		state.InputData = salt;
		state.Result = null;
		state.Digest = HashDigest.Create(algorithm);
		// Each chunk replaces Result with the hash of the salt joined to that chunk.
		feed.Read(new DataFeed.ChunkCallback(state.OnChunk));
		state.Digest.Iterate(iterations, state.Result, false);
		return state.Result;
	}

	internal static HashDigest Create(string algorithm)
	{
		HashDigest result;
		switch (algorithm)
		{
		default:
			HashErrors.ThrowUnsupportedAlgorithm();
			result = null;
			break;
		case "SHA1":
		case "SHA-1":
			result = new Sha1Digest();
			break;
		case "SHA512":
		case "SHA-512":
			result = new Sha512Digest();
			break;
		}
		return result;
	}

	public virtual void Dispose()
	{
	}

	private sealed class DerivationState
	{
		public byte[] InputData;

		public byte[] Result;

		public HashDigest Digest;

		internal void OnChunk(byte[] chunk)
		{
			byte[] combined = ArrayUtil.Concat(InputData, chunk);
			Result = Digest.ComputeHash(combined);
			// Cleared so the joined input does not stay in memory.
			global::System.Array.Clear(combined, 0, combined.Length);
		}
	}
}

internal static class HashErrors
{
	internal static void ThrowUnsupportedAlgorithm()
	{
		throw new global::System.NotSupportedException("The hash algorithm is not supported.");
	}
}

/// <summary>
/// Hands its data to a callback in chunks, so the caller never holds the whole of it.
/// </summary>
internal abstract class DataFeed
{
	internal delegate void ChunkCallback(byte[] chunk);

	internal abstract void Read(ChunkCallback callback);
}
