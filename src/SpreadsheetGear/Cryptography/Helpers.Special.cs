/*
 * Computes an HMAC-style keyed hash over a named HashDigest algorithm, either from chunks of bytes
 * or from a stream's remaining bytes. The constructor builds both pads from the key. Update starts
 * the inner hash with the inner pad on its first call, and Finish wraps the inner digest in the
 * outer hash, then rearms the instance for a new message. Hash drives Update and Finish over a
 * stream.
 */
using System;

#nullable disable
namespace SpreadsheetGear.Cryptography
{
  internal class StreamHasher : IDisposable
  {
    private readonly int blockSize;
    private readonly HashDigest innerHash;
    private readonly HashDigest outerHash;
    private readonly byte[] innerPad;
    private readonly byte[] outerPad;
    private bool innerStarted;

    internal StreamHasher(byte[] key, string algorithmName)
    {
      this.innerHash = HashDigest.Create(algorithmName);
      this.outerHash = HashDigest.Create(algorithmName);
      this.blockSize = this.innerHash.BlockSize;
      this.innerPad = new byte[this.blockSize];
      this.outerPad = new byte[this.blockSize];
      // A key longer than one block is hashed first. A shorter key leaves the pad bytes past its
      // end at their plain values, which is what XOR with zero would give.
      if (key.Length > this.blockSize)
        key = this.innerHash.ComputeHash(key);
      for (int index = 0; index < this.blockSize; ++index)
      {
        this.innerPad[index] = (byte) 54;
        this.outerPad[index] = (byte) 92;
        if (index < key.Length)
        {
          this.innerPad[index] = (byte) ((uint) key[index] ^ 54U);
          this.outerPad[index] = (byte) ((uint) key[index] ^ 92U);
        }
      }
    }

    internal void Update(byte[] data, int count)
    {
      if (!this.innerStarted)
      {
        this.innerHash.Reset();
        this.innerHash.Update(this.innerPad, this.blockSize);
        this.innerStarted = true;
      }
      this.innerHash.Update(data, count);
    }

    internal byte[] Finish()
    {
      if (!this.innerStarted)
      {
        this.innerHash.Reset();
        this.innerHash.Update(this.innerPad, this.blockSize);
        this.innerStarted = true;
      }
      byte[] innerDigest = this.innerHash.Finish();
      this.outerHash.Reset();
      this.outerHash.Update(this.outerPad, this.blockSize);
      this.outerHash.Update(innerDigest, innerDigest.Length);
      byte[] numArray = this.outerHash.Finish();
      // Cleared so the next Update or Finish starts a fresh message from the inner pad.
      this.innerStarted = false;
      return numArray;
    }

    internal byte[] Hash(System.IO.Stream stream)
    {
      long num = stream.Length - stream.Position;
      // Reads in chunks of at most 16384 bytes: a 40000-byte remainder is read as 16384, 16384 and
      // 7232, and an empty remainder gives no reads.
      byte[] numArray = new byte[Math.Min(num, 16384L)];
      while (num != 0L)
      {
        int count = stream.Read(numArray, 0, (int) Math.Min(num, (long) numArray.Length));
        this.Update(numArray, count);
        num -= (long) count;
      }
      return this.Finish();
    }

    public void Dispose()
    {
      this.innerHash.Dispose();
      this.outerHash.Dispose();
      Array.Clear((Array) this.innerPad, 0, this.innerPad.Length);
      Array.Clear((Array) this.outerPad, 0, this.outerPad.Length);
    }
  }
}
