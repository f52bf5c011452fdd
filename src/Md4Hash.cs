internal class Md4Hash {
    private long count;

    private uint[] state = new uint[4];

    private byte[] buffer = new byte[64];

    private uint[] block = new uint[16];

    internal Md4Hash() {
        Reset();
    }

    private void Reset() {
        state[0] = 1732584193u;
        state[1] = 4023233417u;
        state[2] = 2562383102u;
        state[3] = 271733878u;
        count = 0L;
        for (int i = 0; i < 64; i++) {
            buffer[i] = 0;
        }
    }

    private void Update(byte[] input, int offset, int length) {
        // Rejects a negative offset or length and any range running past the end of input; the sum
        // is widened to long so a large offset plus length cannot wrap negative and slip past the
        // check.
        if (offset < 0 || length < 0 || (long)offset + (long)length > input.Length) {
            throw new System.ArgumentOutOfRangeException();
        }
        // Bytes already waiting in the 64-byte buffer, taken from the running total before this
        // call's length is added.
        int index = (int)(count % 64);
        count += length;
        // Bytes still needed to fill the pending block; for example with 10 bytes buffered, 54
        // more complete it.
        int partLength = 64 - index;
        int num = 0;
        if (length >= partLength) {
            // Fills the pending block first so that blocks are always processed in input order.
            ArrayUtil.Copy(input, offset + num, buffer, index, partLength);
            Transform(ref buffer, 0);
            num = partLength;
            // Whole 64-byte blocks are then transformed straight from input without copying; the
            // condition stops before any partial tail block.
            for (; num + 63 < length; num += 64) {
                Transform(ref input, offset + num);
            }
            // After a full block the buffer is empty, so any leftover tail lands at the start of
            // it.
            index = 0;
        }
        // Whatever is left (fewer than 64 bytes) waits in the buffer for the next Update or for
        // Finish.
        if (num < length) {
            ArrayUtil.Copy(input, offset + num, buffer, index, length - num);
        }
    }

    private byte[] Finish() {
        int index = (int)(count % 64);
        // Padding length brings the total to 56 mod 64, leaving room for the 8-byte bit count; it
        // is never zero. For 10 buffered bytes that is 46 bytes; for 60 it is 60, which spills
        // into a second block.
        int num = ((index >= 56) ? (120 - index) : (56 - index));
        byte[] array = new byte[num + 8];
        // The first padding byte carries the single set bit 0x80; the rest stay zero from
        // allocation.
        array[0] = 128;
        byte[] array3;
        for (int i = 0; i < 8; i++) {
            // The message length in bits is appended little-endian. The multiply happens before
            // the shift, so 3 bytes give 24 and the bytes 0x18, 0, 0, ...
            array[num + i] = (byte)((count * 8) >> 8 * i);
        }
        // This Update also adds the padding to count. That is harmless because the length bytes
        // were already written and Reset follows.
        Update(array, 0, array.Length);
        array3 = new byte[16];
        for (int j = 0; j < 4; j++) {
            for (int k = 0; k < 4; k++) {
                // The digest is the four state words written little-endian, 16 bytes in all.
                array3[j * 4 + k] = (byte)(state[j] >> 8 * k);
            }
        }
        // Clears state so the instance could start a new message.
        Reset();
        return array3;
    }

    /// <summary>
    /// Hashes the whole array in a fresh instance, so the fields of this instance are not touched.
    /// A null input throws when Length is read.
    /// </summary>
    internal byte[] ComputeHash(byte[] input) {
        // A separate instance keeps calls independent of any buffered data in this one.
        Md4Hash hasher = new Md4Hash();
        hasher.Update(input, 0, input.Length);
        return hasher.Finish();
    }

    private void Transform(ref byte[] input, int offset) {
        for (int i = 0; i < 16; i++) {
            // Packs four bytes little-endian into each of the 16 words; offset is advanced in the
            // expression itself, so the operands must stay in this order.
            block[i] = ((uint)((input[offset++] & 0xFF) | ((input[offset++] & 0xFF) << 8) | ((input[offset++] & 0xFF) << 16)) | ((uint)(input[offset++] & 0xFF) << 24));
        }
        // Works on copies of the state and adds them back at the end, so the earlier state feeds
        // into every block.
        uint num = state[0];
        uint num2 = state[1];
        uint num3 = state[2];
        uint num4 = state[3];

        // First round: all 16 words in order, with shifts cycling through 3, 7, 11, 19. The
        // rotation of which variable is updated must match the standard sequence exactly.
        num = RoundF(num, num2, num3, num4, block[0], 3);
        num4 = RoundF(num4, num, num2, num3, block[1], 7);
        num3 = RoundF(num3, num4, num, num2, block[2], 11);
        num2 = RoundF(num2, num3, num4, num, block[3], 19);
        num = RoundF(num, num2, num3, num4, block[4], 3);
        num4 = RoundF(num4, num, num2, num3, block[5], 7);
        num3 = RoundF(num3, num4, num, num2, block[6], 11);
        num2 = RoundF(num2, num3, num4, num, block[7], 19);
        num = RoundF(num, num2, num3, num4, block[8], 3);
        num4 = RoundF(num4, num, num2, num3, block[9], 7);
        num3 = RoundF(num3, num4, num, num2, block[10], 11);
        num2 = RoundF(num2, num3, num4, num, block[11], 19);
        num = RoundF(num, num2, num3, num4, block[12], 3);
        num4 = RoundF(num4, num, num2, num3, block[13], 7);
        num3 = RoundF(num3, num4, num, num2, block[14], 11);
        num2 = RoundF(num2, num3, num4, num, block[15], 19);
        // Second round: the words are taken in column order (0, 4, 8, 12, 1, ...), with shifts 3,
        // 5, 9, 13.
        num = RoundG(num, num2, num3, num4, block[0], 3);
        num4 = RoundG(num4, num, num2, num3, block[4], 5);
        num3 = RoundG(num3, num4, num, num2, block[8], 9);
        num2 = RoundG(num2, num3, num4, num, block[12], 13);
        num = RoundG(num, num2, num3, num4, block[1], 3);
        num4 = RoundG(num4, num, num2, num3, block[5], 5);
        num3 = RoundG(num3, num4, num, num2, block[9], 9);
        num2 = RoundG(num2, num3, num4, num, block[13], 13);
        num = RoundG(num, num2, num3, num4, block[2], 3);
        num4 = RoundG(num4, num, num2, num3, block[6], 5);
        num3 = RoundG(num3, num4, num, num2, block[10], 9);
        num2 = RoundG(num2, num3, num4, num, block[14], 13);
        num = RoundG(num, num2, num3, num4, block[3], 3);
        num4 = RoundG(num4, num, num2, num3, block[7], 5);
        num3 = RoundG(num3, num4, num, num2, block[11], 9);
        num2 = RoundG(num2, num3, num4, num, block[15], 13);
        // Third round: the word order is 0, 8, 4, 12, 2, 10, ..., with shifts 3, 9, 11, 15.
        num = RoundH(num, num2, num3, num4, block[0], 3);
        num4 = RoundH(num4, num, num2, num3, block[8], 9);
        num3 = RoundH(num3, num4, num, num2, block[4], 11);
        num2 = RoundH(num2, num3, num4, num, block[12], 15);
        num = RoundH(num, num2, num3, num4, block[2], 3);
        num4 = RoundH(num4, num, num2, num3, block[10], 9);
        num3 = RoundH(num3, num4, num, num2, block[6], 11);
        num2 = RoundH(num2, num3, num4, num, block[14], 15);
        num = RoundH(num, num2, num3, num4, block[1], 3);
        num4 = RoundH(num4, num, num2, num3, block[9], 9);
        num3 = RoundH(num3, num4, num, num2, block[5], 11);
        num2 = RoundH(num2, num3, num4, num, block[13], 15);
        num = RoundH(num, num2, num3, num4, block[3], 3);
        num4 = RoundH(num4, num, num2, num3, block[11], 9);
        num3 = RoundH(num3, num4, num, num2, block[7], 11);
        num2 = RoundH(num2, num3, num4, num, block[15], 15);
        state[0] += num;
        state[1] += num2;
        state[2] += num3;
        state[3] += num4;
    }

    private uint RoundF(uint a, uint b, uint c, uint d, uint x, int shift) {
        // The selection function picks bits of c where b is set and bits of d elsewhere; the sum
        // wraps modulo 2^32.
        uint num = unchecked (a + ((b & c) | (~b & d)) + x);
        // Left rotation by shift; shift is always between 3 and 19 here, so neither shift amount
        // is 0 or 32.
        return unchecked((num << shift) | (num >> 32 - shift));
    }

    private uint RoundG(uint a, uint b, uint c, uint d, uint x, int shift) {
        // Majority function plus the second-round additive constant.
        uint num = unchecked (a + ((b & (c | d)) | (c & d)) + x + 1518500249u);
        return unchecked((num << shift) | (num >> 32 - shift));
    }

    private uint RoundH(uint a, uint b, uint c, uint d, uint x, int shift) {
        // Parity function plus the third-round additive constant.
        uint num = unchecked((a + (b ^ c ^ d) + x + 1859775393u));
        return unchecked((num << shift) | (num >> 32 - shift));
    }
}
