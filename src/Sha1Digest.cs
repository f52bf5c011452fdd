/// <summary>
/// SHA-1 on top of MdDigest. ProcessBlock compresses 64-byte blocks into the five state words and
/// WriteDigest outputs them. 븹 runs a fixed 24-byte chain without calling ProcessBlock.
/// </summary>
internal class Sha1Digest : MdDigest {
    /// <summary>
    /// The five fields hold the running digest as big-endian words, and hash_0 supplies the first
    /// four output bytes. ProcessBlock adds onto whatever they hold. Before a block they must
    /// therefore hold the initial values from Reset or the result of the previous block.
    /// </summary>
    private uint hash_0;//state
    private uint hash_1;
    private uint hash_2;
    private uint hash_3;
    private uint hash_4;
    /// <summary>
    /// The block size is 64 bytes and the digest size is 20 bytes. The compression and output
    /// methods above assume exactly these sizes.
    /// </summary>
    internal Sha1Digest() : base(64, 20) {
    }//~constructor~

    /// <summary>
    /// Runs iterationCount chained SHA-1 computations in place. Each pass hashes a single 24-byte
    /// message: the four-byte little-endian counter, then the 20-byte digest held in the five state
    /// words. The resulting digest becomes the input for the next pass. The counter starts at 0,
    /// and the first pass uses whatever the hash fields hold on entry, so the caller must already
    /// have stored the starting digest there. With iterationCount 0 the loop never runs and the
    /// fields are written back unchanged.
    /// </summary>
    internal void 븹(uint iterationCount) {
        // These five locals hold message words W1..W5, the previous digest, in big-endian word
        // order. From round 17 on they are reused as rolling schedule slots, so after that point
        // they no longer hold the digest. Lines 577-581 reload them with the new digest before the
        // next pass.
        uint var_state_0 = hash_0;
        uint var_state_1 = hash_1;
        uint var_state_2 = hash_2;
        uint var_state_3 = hash_3;
        uint var_state_4 = hash_4;
        // The hash fields already hold big-endian words in the byte order WriteDigest emits, so
        // the digest enters the message without a swap, unlike the counter. Pass k hashes counter
        // k; with iterationCount 3 the counters are 0, 1 and 2.
        uint var_idx_0 = 0U;
        // Each pass needs the digest of the one before, so passes run strictly in order. The
        // counter never wraps, because the loop stops when it reaches iterationCount, which is at
        // most uint.MaxValue. The 24 message bytes, the 0x80 marker byte and the 8-byte length
        // need 24 + 1 + 8 = 33 bytes, so one 64-byte block always holds the whole padded message.
        while (var_idx_0 < iterationCount) {
            // The counter is placed in the message as four little-endian bytes, but SHA-1 reads
            // words big-endian, so the bytes are swapped here. For example, counter 1 gives the
            // word 0x01000000 and counter 0x00000102 gives 0x02010000. Removing the swap changes
            // every derived digest.
            uint var_w_0 = (var_idx_0 & 255U) << 24 |
                (var_idx_0 & 65280U) << 8 |
                (var_idx_0 & 16711680U) >> 8 |
                (var_idx_0 & 4278190080U) >> 24;
            // Every pass is a fresh one-block hash, so the working variables start from the SHA-1
            // initial values, not from the previous digest. The previous digest enters only as
            // message words.
            uint var_tmp_0 = 1732584193U;//0x67452301
            uint var_tmp_1 = 4023233417U;//0xefcdab89
            uint var_tmp_2 = 2562383102U;//0x98badcfe
            uint var_tmp_3 = 271733878U; //0x10325476
            uint var_tmp_4 = 3285377520U;//0xc3d2e1f0
            // Rounds 0-19 use the choose function, written as (b & (c ^ d)) ^ d. This equals (b &
            // c) | (~b & d) with one fewer operation. The five working variables rotate roles each
            // round instead of being shuffled, so the statement pattern repeats every five rounds.
            // Reordering any statement changes the result.
            var_tmp_4 +=
                ((var_tmp_1 & (var_tmp_2 ^ var_tmp_3)) ^ var_tmp_3) +
                    var_w_0 +
                    0x5a827999U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            // Rotating left by 30 is written as << 30 | >> 2, so 0x00000004 becomes 0x00000001.
            // This turns b into the next round's c in place; no value is copied between locals.
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            // The rotate-left-5 term is << 5 | >> 27, and the two shift counts must add up to 32.
            // For 0x80000001 it gives 0x00000030.
            var_tmp_3 +=
                ((var_tmp_0 & (var_tmp_1 ^ var_tmp_2)) ^ var_tmp_2) +
                    var_state_0 +
                    0x5a827999U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_tmp_2 +=
                ((var_tmp_4 & (var_tmp_0 ^ var_tmp_1)) ^ var_tmp_1) +
                    var_state_1 +
                    0x5a827999U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_tmp_1 +=
                ((var_tmp_3 & (var_tmp_4 ^ var_tmp_0)) ^ var_tmp_0) +
                    var_state_2 +
                    0x5a827999U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_tmp_0 +=
                ((var_tmp_2 & (var_tmp_3 ^ var_tmp_4)) ^ var_tmp_4) +
                    var_state_3 +
                    0x5a827999U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            var_tmp_4 +=
                ((var_tmp_1 & (var_tmp_2 ^ var_tmp_3)) ^ var_tmp_3) +
                    var_state_4 +
                    0x5a827999U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            // Message word W6 is the padding marker: a 1 bit straight after the 24 message bytes.
            // That gives the constant 0x80000000 as a big-endian word.
            var_tmp_3 +=
                ((var_tmp_0 & (var_tmp_1 ^ var_tmp_2)) ^ var_tmp_2) +
                    2147483648U + //0x80000000
                    0x5a827999U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            // Words W7 through W14 are zero for a 24-byte message, so only the constant and the
            // rotated term are added in these rounds.
            var_tmp_2 +=
                ((var_tmp_4 & (var_tmp_0 ^ var_tmp_1)) ^ var_tmp_1) +
                    0x5a827999U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_tmp_1 +=
                ((var_tmp_3 & (var_tmp_4 ^ var_tmp_0)) ^ var_tmp_0) +
                    0x5a827999U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_tmp_0 +=
                ((var_tmp_2 & (var_tmp_3 ^ var_tmp_4)) ^ var_tmp_4) +
                    0x5a827999U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            var_tmp_4 +=
                ((var_tmp_1 & (var_tmp_2 ^ var_tmp_3)) ^ var_tmp_3) +
                    0x5a827999U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            var_tmp_3 +=
                ((var_tmp_0 & (var_tmp_1 ^ var_tmp_2)) ^ var_tmp_2) +
                    0x5a827999U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_tmp_2 +=
                ((var_tmp_4 & (var_tmp_0 ^ var_tmp_1)) ^ var_tmp_1) +
                    0x5a827999U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_tmp_1 +=
                ((var_tmp_3 & (var_tmp_4 ^ var_tmp_0)) ^ var_tmp_0) +
                    0x5a827999U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_tmp_0 +=
                ((var_tmp_2 & (var_tmp_3 ^ var_tmp_4)) ^ var_tmp_4) +
                    0x5a827999U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            // Word W15 is the message length in bits: 24 bytes × 8 = 192. The 64-bit length field
            // fits entirely in the low word, so W14 stays zero.
            var_tmp_4 +=
                ((var_tmp_1 & (var_tmp_2 ^ var_tmp_3)) ^ var_tmp_3) +
                    192U +
                    0x5a827999U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            // From round 16 on, the schedule is W[t] = rotl1(W[t-3] ^ W[t-8] ^ W[t-14] ^ W[t-16]).
            // Here that is W13 ^ W8 ^ W2 ^ W0, with W13 = W8 = 0 and W2 held in var_state_1. The
            // zero terms are kept in place so each line still matches the general formula.
            uint var_temp_0 = 0U ^ var_state_1 ^ var_w_0;
            var_tmp_3 +=
                ((var_tmp_0 & (var_tmp_1 ^ var_tmp_2)) ^ var_tmp_2) +
                    (var_w_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    0x5a827999U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            // W17 = W14 ^ W9 ^ W3 ^ W1, which reduces to var_state_2 ^ var_state_0. The result
            // goes into var_state_0, the slot of W1, whose last read is this line.
            var_temp_0 = 0U ^ var_state_2 ^ var_state_0;
            var_tmp_2 +=
                ((var_tmp_4 & (var_tmp_0 ^ var_tmp_1)) ^ var_tmp_1) +
                    (var_state_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    0x5a827999U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            // W18 = W15 ^ W10 ^ W4 ^ W2, which is 192 ^ 0 ^ var_state_3 ^ var_state_1. Constant
            // padding words are substituted directly.
            var_temp_0 = 192U ^ var_state_3 ^ var_state_1;
            var_tmp_1 +=
                ((var_tmp_3 & (var_tmp_4 ^ var_tmp_0)) ^ var_tmp_0) +
                    (var_state_1 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    0x5a827999U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            // W19 = W16 ^ W11 ^ W5 ^ W3. W16 is in var_w_0, W5 in var_state_4 and W3 in
            // var_state_2, and W3's slot then receives W19.
            var_temp_0 = var_w_0 ^ 0U ^ var_state_4 ^ var_state_2;
            var_tmp_0 +=
                ((var_tmp_2 & (var_tmp_3 ^ var_tmp_4)) ^ var_tmp_4) +
                    (var_state_2 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    0x5a827999U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            // Round 20 begins the parity rounds with the next round constant. W19 = W16 ^ W11 ^ W5
            // ^ W3, where W11 is zero, W16 is held in var_state_0 and W5 in var_state_3, and W3's
            // padding value is 0x80000000.
            var_temp_0 = var_state_0 ^ 0U ^ 2147483648U ^ var_state_3;
            var_tmp_4 +=
                (var_tmp_1 ^ var_tmp_2 ^ var_tmp_3) +
                    (var_state_3 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U + //0x6ed9eba1
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            // W21 = W18 ^ W13 ^ W7 ^ W5. W13 and W7 are zero, and the result replaces W5 in
            // var_state_4.
            var_temp_0 = var_state_1 ^ 0U ^ 0U ^ var_state_4;
            var_tmp_3 +=
                (var_tmp_0 ^ var_tmp_1 ^ var_tmp_2) +
                    (var_state_4 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            // This is the first schedule word with no free slot left, so new locals var_w_6 onward
            // take the later words. Each slot is overwritten only after its last read in the
            // 16-word window.
            var_temp_0 = var_state_2 ^ 0U ^ 0U ^ 2147483648U;
            // Declared without a value. C# accepts this because the assignment inside the next
            // expression happens before any read.
            uint var_w_6;
            var_tmp_2 +=
                (var_tmp_4 ^ var_tmp_0 ^ var_tmp_1) +
                    (var_w_6 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            // W23 = W20 ^ W15 ^ W9 ^ W7. W15 is the length word 192, and W9 and W7 are zero.
            var_temp_0 = var_state_3 ^ 192U ^ 0U ^ 0U;
            uint var_w_7;
            var_tmp_1 +=
                (var_tmp_3 ^ var_tmp_4 ^ var_tmp_0) +
                    (var_w_7 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            // W24 = W21 ^ W16 ^ W10 ^ W8, taken from var_state_4 and var_w_0. The two zero words
            // drop out.
            var_temp_0 = var_state_4 ^ var_w_0 ^ 0U ^ 0U;
            uint var_w_8;
            var_tmp_0 +=
                (var_tmp_2 ^ var_tmp_3 ^ var_tmp_4) +
                    (var_w_8 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            var_temp_0 = var_w_6 ^ var_state_0 ^ 0U ^ 0U;
            uint var_w_9;
            var_tmp_4 +=
                (var_tmp_1 ^ var_tmp_2 ^ var_tmp_3) +
                    (var_w_9 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            var_temp_0 = var_w_7 ^ var_state_1 ^ 0U ^ 0U;
            uint var_w_10;
            var_tmp_3 +=
                (var_tmp_0 ^ var_tmp_1 ^ var_tmp_2) +
                    (var_w_10 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_temp_0 = var_w_8 ^ var_state_2 ^ 0U ^ 0U;
            uint var_w_11;
            var_tmp_2 +=
                (var_tmp_4 ^ var_tmp_0 ^ var_tmp_1) +
                    (var_w_11 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_temp_0 = var_w_9 ^ var_state_3 ^ 0U ^ 0U;
            uint var_w_12;
            var_tmp_1 +=
                (var_tmp_3 ^ var_tmp_4 ^ var_tmp_0) +
                    (var_w_12 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            // W29 = W26 ^ W21 ^ W15 ^ W13. The length word 192 appears here as W[t-14].
            var_temp_0 = var_w_10 ^ var_state_4 ^ 192U ^ 0U;
            uint var_w_13;
            var_tmp_0 +=
                (var_tmp_2 ^ var_tmp_3 ^ var_tmp_4) +
                    (var_w_13 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            // W30 = W27 ^ W22 ^ W16 ^ W14. W14 is the last zero word still read.
            var_temp_0 = var_w_11 ^ var_w_6 ^ var_w_0 ^ 0U;
            uint var_w_14;
            var_tmp_4 +=
                (var_tmp_1 ^ var_tmp_2 ^ var_tmp_3) +
                    (var_w_14 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            // W31 = W28 ^ W23 ^ W17 ^ W15. This is the last use of a constant message word; the
            // length word 192 appears as W[t-16].
            var_temp_0 = var_w_12 ^ var_w_7 ^ var_state_0 ^ 192U;
            uint var_w_15;
            var_tmp_3 +=
                (var_tmp_0 ^ var_tmp_1 ^ var_tmp_2) +
                    (var_w_15 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            // W32 = W29 ^ W24 ^ W18 ^ W16. From this round on, all four inputs are computed words,
            // and W32 goes back into var_w_0.
            var_temp_0 = var_w_13 ^ var_w_8 ^ var_state_1 ^ var_w_0;
            var_tmp_2 +=
                (var_tmp_4 ^ var_tmp_0 ^ var_tmp_1) +
                    (var_w_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            // From here the pattern is fixed: W[t] goes to slot t mod 16. Slots 1 to 5 are
            // var_state_0 to var_state_4, slot 0 is var_w_0, and slots 6 to 15 are the var_w_
            // locals of the same number. This round therefore writes W33 into var_state_0.
            var_temp_0 = var_w_14 ^ var_w_9 ^ var_state_2 ^ var_state_0;
            var_tmp_1 +=
                (var_tmp_3 ^ var_tmp_4 ^ var_tmp_0) +
                    (var_state_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_temp_0 = var_w_15 ^ var_w_10 ^ var_state_3 ^ var_state_1;
            var_tmp_0 +=
                (var_tmp_2 ^ var_tmp_3 ^ var_tmp_4) +
                    (var_state_1 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            var_temp_0 = var_w_0 ^ var_w_11 ^ var_state_4 ^ var_state_2;
            var_tmp_4 +=
                (var_tmp_1 ^ var_tmp_2 ^ var_tmp_3) +
                    (var_state_2 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            var_temp_0 = var_state_0 ^ var_w_12 ^ var_w_6 ^ var_state_3;
            var_tmp_3 +=
                (var_tmp_0 ^ var_tmp_1 ^ var_tmp_2) +
                    (var_state_3 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_temp_0 = var_state_1 ^ var_w_13 ^ var_w_7 ^ var_state_4;
            var_tmp_2 +=
                (var_tmp_4 ^ var_tmp_0 ^ var_tmp_1) +
                    (var_state_4 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_temp_0 = var_state_2 ^ var_w_14 ^ var_w_8 ^ var_w_6;
            var_tmp_1 +=
                (var_tmp_3 ^ var_tmp_4 ^ var_tmp_0) +
                    (var_w_6 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_temp_0 = var_state_3 ^ var_w_15 ^ var_w_9 ^ var_w_7;
            var_tmp_0 +=
                (var_tmp_2 ^ var_tmp_3 ^ var_tmp_4) +
                    (var_w_7 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    1859775393U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            var_temp_0 = var_state_4 ^ var_w_0 ^ var_w_10 ^ var_w_8;
            // Rounds 40-59 use the majority function, written as ((b | c) & d) | (b & c), together
            // with the third round constant.
            var_tmp_4 +=
                ((var_tmp_1 | var_tmp_2) & var_tmp_3 | var_tmp_1 & var_tmp_2) +
                    (var_w_8 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U + //0x8f1bbcdc
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            var_temp_0 = var_w_6 ^ var_state_0 ^ var_w_11 ^ var_w_9;
            var_tmp_3 +=
                ((var_tmp_0 | var_tmp_1) & var_tmp_2 | var_tmp_0 & var_tmp_1) +
                    (var_w_9 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_temp_0 = var_w_7 ^ var_state_1 ^ var_w_12 ^ var_w_10;
            var_tmp_2 +=
                ((var_tmp_4 | var_tmp_0) & var_tmp_1 | var_tmp_4 & var_tmp_0) +
                    (var_w_10 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_temp_0 = var_w_8 ^ var_state_2 ^ var_w_13 ^ var_w_11;
            var_tmp_1 +=
                ((var_tmp_3 | var_tmp_4) & var_tmp_0 | var_tmp_3 & var_tmp_4) +
                    (var_w_11 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_temp_0 = var_w_9 ^ var_state_3 ^ var_w_14 ^ var_w_12;
            var_tmp_0 +=
                ((var_tmp_2 | var_tmp_3) & var_tmp_4 | var_tmp_2 & var_tmp_3) +
                    (var_w_12 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            var_temp_0 = var_w_10 ^ var_state_4 ^ var_w_15 ^ var_w_13;
            var_tmp_4 +=
                ((var_tmp_1 | var_tmp_2) & var_tmp_3 | var_tmp_1 & var_tmp_2) +
                    (var_w_13 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            var_temp_0 = var_w_11 ^ var_w_6 ^ var_w_0 ^ var_w_14;
            var_tmp_3 +=
                ((var_tmp_0 | var_tmp_1) & var_tmp_2 | var_tmp_0 & var_tmp_1) +
                    (var_w_14 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_temp_0 = var_w_12 ^ var_w_7 ^ var_state_0 ^ var_w_15;
            var_tmp_2 +=
                ((var_tmp_4 | var_tmp_0) & var_tmp_1 | var_tmp_4 & var_tmp_0) +
                    (var_w_15 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_temp_0 = var_w_13 ^ var_w_8 ^ var_state_1 ^ var_w_0;
            var_tmp_1 +=
                ((var_tmp_3 | var_tmp_4) & var_tmp_0 | var_tmp_3 & var_tmp_4) +
                    (var_w_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_temp_0 = var_w_14 ^ var_w_9 ^ var_state_2 ^ var_state_0;
            var_tmp_0 +=
                ((var_tmp_2 | var_tmp_3) & var_tmp_4 | var_tmp_2 & var_tmp_3) +
                    (var_state_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            var_temp_0 = var_w_15 ^ var_w_10 ^ var_state_3 ^ var_state_1;
            var_tmp_4 +=
                ((var_tmp_1 | var_tmp_2) & var_tmp_3 | var_tmp_1 & var_tmp_2) +
                    (var_state_1 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            var_temp_0 = var_w_0 ^ var_w_11 ^ var_state_4 ^ var_state_2;
            var_tmp_3 +=
                ((var_tmp_0 | var_tmp_1) & var_tmp_2 | var_tmp_0 & var_tmp_1) +
                    (var_state_2 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_temp_0 = var_state_0 ^ var_w_12 ^ var_w_6 ^ var_state_3;
            var_tmp_2 +=
                ((var_tmp_4 | var_tmp_0) & var_tmp_1 | var_tmp_4 & var_tmp_0) +
                    (var_state_3 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_temp_0 = var_state_1 ^ var_w_13 ^ var_w_7 ^ var_state_4;
            var_tmp_1 +=
                ((var_tmp_3 | var_tmp_4) & var_tmp_0 | var_tmp_3 & var_tmp_4) +
                    (var_state_4 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_temp_0 = var_state_2 ^ var_w_14 ^ var_w_8 ^ var_w_6;
            var_tmp_0 +=
                ((var_tmp_2 | var_tmp_3) & var_tmp_4 | var_tmp_2 & var_tmp_3) +
                    (var_w_6 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            var_temp_0 = var_state_3 ^ var_w_15 ^ var_w_9 ^ var_w_7;
            var_tmp_4 +=
                ((var_tmp_1 | var_tmp_2) & var_tmp_3 | var_tmp_1 & var_tmp_2) +
                    (var_w_7 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            var_temp_0 = var_state_4 ^ var_w_0 ^ var_w_10 ^ var_w_8;
            var_tmp_3 +=
                ((var_tmp_0 | var_tmp_1) & var_tmp_2 | var_tmp_0 & var_tmp_1) +
                    (var_w_8 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_temp_0 = var_w_6 ^ var_state_0 ^ var_w_11 ^ var_w_9;
            var_tmp_2 +=
                ((var_tmp_4 | var_tmp_0) & var_tmp_1 | var_tmp_4 & var_tmp_0) +
                    (var_w_9 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_temp_0 = var_w_7 ^ var_state_1 ^ var_w_12 ^ var_w_10;
            var_tmp_1 +=
                ((var_tmp_3 | var_tmp_4) & var_tmp_0 | var_tmp_3 & var_tmp_4) +
                    (var_w_10 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_temp_0 = var_w_8 ^ var_state_2 ^ var_w_13 ^ var_w_11;
            var_tmp_0 +=
                ((var_tmp_2 | var_tmp_3) & var_tmp_4 | var_tmp_2 & var_tmp_3) +
                    (var_w_11 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    2400959708U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            // Rounds 60-79 return to the parity function with the fourth round constant.
            var_temp_0 = var_w_9 ^ var_state_3 ^ var_w_14 ^ var_w_12;
            var_tmp_4 +=
                (var_tmp_1 ^ var_tmp_2 ^ var_tmp_3) +
                    (var_w_12 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U + //0xca62c1d6
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            var_temp_0 = var_w_10 ^ var_state_4 ^ var_w_15 ^ var_w_13;
            var_tmp_3 +=
                (var_tmp_0 ^ var_tmp_1 ^ var_tmp_2) +
                    (var_w_13 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_temp_0 = var_w_11 ^ var_w_6 ^ var_w_0 ^ var_w_14;
            var_tmp_2 +=
                (var_tmp_4 ^ var_tmp_0 ^ var_tmp_1) +
                    (var_w_14 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_temp_0 = var_w_12 ^ var_w_7 ^ var_state_0 ^ var_w_15;
            var_tmp_1 +=
                (var_tmp_3 ^ var_tmp_4 ^ var_tmp_0) +
                    (var_w_15 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_temp_0 = var_w_13 ^ var_w_8 ^ var_state_1 ^ var_w_0;
            var_tmp_0 +=
                (var_tmp_2 ^ var_tmp_3 ^ var_tmp_4) +
                    (var_w_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            var_temp_0 = var_w_14 ^ var_w_9 ^ var_state_2 ^ var_state_0;
            var_tmp_4 +=
                (var_tmp_1 ^ var_tmp_2 ^ var_tmp_3) +
                    (var_state_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            var_temp_0 = var_w_15 ^ var_w_10 ^ var_state_3 ^ var_state_1;
            var_tmp_3 +=
                (var_tmp_0 ^ var_tmp_1 ^ var_tmp_2) +
                    (var_state_1 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_temp_0 = var_w_0 ^ var_w_11 ^ var_state_4 ^ var_state_2;
            var_tmp_2 +=
                (var_tmp_4 ^ var_tmp_0 ^ var_tmp_1) +
                    (var_state_2 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_temp_0 = var_state_0 ^ var_w_12 ^ var_w_6 ^ var_state_3;
            var_tmp_1 +=
                (var_tmp_3 ^ var_tmp_4 ^ var_tmp_0) +
                    (var_state_3 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_temp_0 = var_state_1 ^ var_w_13 ^ var_w_7 ^ var_state_4;
            var_tmp_0 +=
                (var_tmp_2 ^ var_tmp_3 ^ var_tmp_4) +
                    (var_state_4 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            var_temp_0 = var_state_2 ^ var_w_14 ^ var_w_8 ^ var_w_6;
            var_tmp_4 +=
                (var_tmp_1 ^ var_tmp_2 ^ var_tmp_3) +
                    (var_w_6 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            var_temp_0 = var_state_3 ^ var_w_15 ^ var_w_9 ^ var_w_7;
            var_tmp_3 +=
                (var_tmp_0 ^ var_tmp_1 ^ var_tmp_2) +
                    (var_w_7 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_temp_0 = var_state_4 ^ var_w_0 ^ var_w_10 ^ var_w_8;
            var_tmp_2 +=
                (var_tmp_4 ^ var_tmp_0 ^ var_tmp_1) +
                    (var_w_8 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_temp_0 = var_w_6 ^ var_state_0 ^ var_w_11 ^ var_w_9;
            var_tmp_1 +=
                (var_tmp_3 ^ var_tmp_4 ^ var_tmp_0) +
                    (var_w_9 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_temp_0 = var_w_7 ^ var_state_1 ^ var_w_12 ^ var_w_10;
            var_tmp_0 +=
                (var_tmp_2 ^ var_tmp_3 ^ var_tmp_4) +
                    (var_w_10 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            var_temp_0 = var_w_8 ^ var_state_2 ^ var_w_13 ^ var_w_11;
            var_tmp_4 +=
                (var_tmp_1 ^ var_tmp_2 ^ var_tmp_3) +
                    (var_w_11 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_0 << 5 | var_tmp_0 >> 27);
            var_tmp_1 = var_tmp_1 << 30 | var_tmp_1 >> 2;
            var_temp_0 = var_w_9 ^ var_state_3 ^ var_w_14 ^ var_w_12;
            var_tmp_3 +=
                (var_tmp_0 ^ var_tmp_1 ^ var_tmp_2) +
                    (var_w_12 = var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_4 << 5 | var_tmp_4 >> 27);
            var_tmp_0 = var_tmp_0 << 30 | var_tmp_0 >> 2;
            var_temp_0 = var_w_10 ^ var_state_4 ^ var_w_15 ^ var_w_13;
            // The last three schedule words are computed but not stored, because no later round
            // reads them.
            var_tmp_2 +=
                (var_tmp_4 ^ var_tmp_0 ^ var_tmp_1) +
                    (var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_3 << 5 | var_tmp_3 >> 27);
            var_tmp_4 = var_tmp_4 << 30 | var_tmp_4 >> 2;
            var_temp_0 = var_w_11 ^ var_w_6 ^ var_w_0 ^ var_w_14;
            var_tmp_1 +=
                (var_tmp_3 ^ var_tmp_4 ^ var_tmp_0) +
                    (var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_2 << 5 | var_tmp_2 >> 27);
            var_tmp_3 = var_tmp_3 << 30 | var_tmp_3 >> 2;
            var_temp_0 = var_w_12 ^ var_w_7 ^ var_state_0 ^ var_w_15;
            var_tmp_0 +=
                (var_tmp_2 ^ var_tmp_3 ^ var_tmp_4) +
                    (var_temp_0 << 1 | var_temp_0 >> 31) +
                    3395469782U +
                    (var_tmp_1 << 5 | var_tmp_1 >> 27);
            // This last rotate gives c its final value. Because 80 is a multiple of five,
            // var_tmp_0 to var_tmp_4 are now back in the a to e roles, and the feed-forward below
            // depends on that alignment.
            var_tmp_2 = var_tmp_2 << 30 | var_tmp_2 >> 2;
            // The feed-forward adds the initial constants, not the previous digest, because each
            // pass is a separate single-block hash. The sum is both this pass's digest and the
            // message words W1..W5 for the next pass. All additions rely on unchecked uint
            // wraparound modulo 2^32; in a checked context they would throw OverflowException.
            var_state_0 = var_tmp_0 + 1732584193U;
            var_state_1 = var_tmp_1 + 4023233417U;
            var_state_2 = var_tmp_2 + 2562383102U;
            var_state_3 = var_tmp_3 + 271733878U;
            var_state_4 = var_tmp_4 + 3285377520U;
            var_idx_0++;
        }
        // The final digest is stored back in the hash fields, so WriteDigest can output it and a later call
        // continues from it.
        hash_0 = var_state_0;
        hash_1 = var_state_1;
        hash_2 = var_state_2;
        hash_3 = var_state_3;
        hash_4 = var_state_4;
    }

    /// <summary>
    /// Compresses one 64-byte block at offset into the running state. Bytes offset through offset +
    /// 63 must exist in block, otherwise an IndexOutOfRangeException is thrown part way through,
    /// before any hash field is changed. Unlike 븹, the result is added onto the existing hash
    /// fields, which chains the blocks of a longer message.
    /// </summary>
    protected override void ProcessBlock(byte[] block, int offset) {//map_sha1
        // Working copies are used so the fields keep their pre-block values for the feed-forward
        // at the end.
        uint var_state_0 = hash_0;
        uint var_state_1 = hash_1;
        uint var_state_2 = hash_2;
        uint var_state_3 = hash_3;
        uint var_state_4 = hash_4;

        // Message words are read big-endian, so bytes 00 01 02 03 become the word 0x00010203.
        uint var_w_0 = (uint)block[offset] << 24 | (uint)block[offset + 1] << 16 | (uint)block[offset + 2] << 8 | (uint)block[offset + 3];
        uint var_w_1 = (uint)block[offset + 4] << 24 | (uint)block[offset + 5] << 16 | (uint)block[offset + 6] << 8 | (uint)block[offset + 7];
        uint var_w_2 = (uint)block[offset + 8] << 24 | (uint)block[offset + 9] << 16 | (uint)block[offset + 10] << 8 | (uint)block[offset + 11];
        uint var_w_3 = (uint)block[offset + 12] << 24 | (uint)block[offset + 13] << 16 | (uint)block[offset + 14] << 8 | (uint)block[offset + 15];
        uint var_w_4 = (uint)block[offset + 16] << 24 | (uint)block[offset + 17] << 16 | (uint)block[offset + 18] << 8 | (uint)block[offset + 19];
        uint var_w_5 = (uint)block[offset + 20] << 24 | (uint)block[offset + 21] << 16 | (uint)block[offset + 22] << 8 | (uint)block[offset + 23];
        uint var_w_6 = (uint)block[offset + 24] << 24 | (uint)block[offset + 25] << 16 | (uint)block[offset + 26] << 8 | (uint)block[offset + 27];
        uint var_w_7 = (uint)block[offset + 28] << 24 | (uint)block[offset + 29] << 16 | (uint)block[offset + 30] << 8 | (uint)block[offset + 31];
        uint var_w_8 = (uint)block[offset + 32] << 24 | (uint)block[offset + 33] << 16 | (uint)block[offset + 34] << 8 | (uint)block[offset + 35];
        uint var_w_9 = (uint)block[offset + 36] << 24 | (uint)block[offset + 37] << 16 | (uint)block[offset + 38] << 8 | (uint)block[offset + 39];
        uint var_w_10 = (uint)block[offset + 40] << 24 | (uint)block[offset + 41] << 16 | (uint)block[offset + 42] << 8 | (uint)block[offset + 43];
        uint var_w_11 = (uint)block[offset + 44] << 24 | (uint)block[offset + 45] << 16 | (uint)block[offset + 46] << 8 | (uint)block[offset + 47];
        uint var_w_12 = (uint)block[offset + 48] << 24 | (uint)block[offset + 49] << 16 | (uint)block[offset + 50] << 8 | (uint)block[offset + 51];
        uint var_w_13 = (uint)block[offset + 52] << 24 | (uint)block[offset + 53] << 16 | (uint)block[offset + 54] << 8 | (uint)block[offset + 55];
        uint var_w_14 = (uint)block[offset + 56] << 24 | (uint)block[offset + 57] << 16 | (uint)block[offset + 58] << 8 | (uint)block[offset + 59];
        uint var_w_15 = (uint)block[offset + 60] << 24 | (uint)block[offset + 61] << 16 | (uint)block[offset + 62] << 8 | (uint)block[offset + 63];
        // The same five-variable role rotation as in 븹: each round adds into one variable and
        // rotates another left by 30. The round functions and constants change at rounds 20, 40
        // and 60.
        var_state_4 +=
            ((var_state_1 & (var_state_2 ^ var_state_3)) ^ var_state_3) +
                var_w_0 +
                0x5a827999U +
                (var_state_0 << 5 | var_state_0 >> 27);
        // Rounds address the same five locals in shifted roles, so a round moved out of sequence
        // would read the wrong inputs.
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_state_3 +=
            ((var_state_0 & (var_state_1 ^ var_state_2)) ^ var_state_2) +
                var_w_1 +
                0x5a827999U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_state_2 +=
            ((var_state_4 & (var_state_0 ^ var_state_1)) ^ var_state_1) +
                var_w_2 +
                0x5a827999U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_state_1 +=
            ((var_state_3 & (var_state_4 ^ var_state_0)) ^ var_state_0) +
                var_w_3 +
                0x5a827999U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_state_0 +=
            ((var_state_2 & (var_state_3 ^ var_state_4)) ^ var_state_4) +
                var_w_4 +
                0x5a827999U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_state_4 +=
            ((var_state_1 & (var_state_2 ^ var_state_3)) ^ var_state_3) +
                var_w_5 +
                0x5a827999U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_state_3 +=
            ((var_state_0 & (var_state_1 ^ var_state_2)) ^ var_state_2) +
                var_w_6 +
                0x5a827999U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_state_2 +=
            ((var_state_4 & (var_state_0 ^ var_state_1)) ^ var_state_1) +
                var_w_7 +
                0x5a827999U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_state_1 +=
            ((var_state_3 & (var_state_4 ^ var_state_0)) ^ var_state_0) +
                var_w_8 +
                0x5a827999U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_state_0 +=
            ((var_state_2 & (var_state_3 ^ var_state_4)) ^ var_state_4) +
                var_w_9 +
                0x5a827999U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_state_4 +=
            ((var_state_1 & (var_state_2 ^ var_state_3)) ^ var_state_3) +
                var_w_10 +
                0x5a827999U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_state_3 +=
            ((var_state_0 & (var_state_1 ^ var_state_2)) ^ var_state_2) +
                var_w_11 +
                0x5a827999U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_state_2 +=
            ((var_state_4 & (var_state_0 ^ var_state_1)) ^ var_state_1) +
                var_w_12 +
                0x5a827999U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_state_1 +=
            ((var_state_3 & (var_state_4 ^ var_state_0)) ^ var_state_0) +
                var_w_13 +
                0x5a827999U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_state_0 +=
            ((var_state_2 & (var_state_3 ^ var_state_4)) ^ var_state_4) +
                var_w_14 +
                0x5a827999U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_state_4 +=
            ((var_state_1 & (var_state_2 ^ var_state_3)) ^ var_state_3) +
                var_w_15 +
                0x5a827999U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        // The schedule is kept in a rolling 16-word window. The slot for W[t-16] is overwritten
        // with W[t] once its last use, in this very expression, has been read.
        uint var_temp_0 = var_w_13 ^ var_w_8 ^ var_w_2 ^ var_w_0;
        var_state_3 +=
            ((var_state_0 & (var_state_1 ^ var_state_2)) ^ var_state_2) +
                (var_w_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                0x5a827999U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        // Slot index is t mod 16. W17 overwrites var_w_1, which held W1, read here for the last
        // time.
        var_temp_0 = var_w_14 ^ var_w_9 ^ var_w_3 ^ var_w_1;
        var_state_2 +=
            ((var_state_4 & (var_state_0 ^ var_state_1)) ^ var_state_1) +
                (var_w_1 = var_temp_0 << 1 | var_temp_0 >> 31) +
                0x5a827999U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_15 ^ var_w_10 ^ var_w_4 ^ var_w_2;
        var_state_1 +=
            ((var_state_3 & (var_state_4 ^ var_state_0)) ^ var_state_0) +
                (var_w_2 = var_temp_0 << 1 | var_temp_0 >> 31) +
                0x5a827999U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_0 ^ var_w_11 ^ var_w_5 ^ var_w_3;
        var_state_0 +=
            ((var_state_2 & (var_state_3 ^ var_state_4)) ^ var_state_4) +
                (var_w_3 = var_temp_0 << 1 | var_temp_0 >> 31) +
                0x5a827999U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        // Round 20 switches to the parity function b ^ c ^ d and the constant 0x6ed9eba1. The
        // schedule continues across the switch unchanged.
        var_temp_0 = var_w_1 ^ var_w_12 ^ var_w_6 ^ var_w_4;
        var_state_4 +=
            (var_state_1 ^ var_state_2 ^ var_state_3) +
                (var_w_4 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U + //0x6ed9eba1
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_2 ^ var_w_13 ^ var_w_7 ^ var_w_5;
        var_state_3 +=
            (var_state_0 ^ var_state_1 ^ var_state_2) +
                (var_w_5 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_temp_0 = var_w_3 ^ var_w_14 ^ var_w_8 ^ var_w_6;
        var_state_2 +=
            (var_state_4 ^ var_state_0 ^ var_state_1) +
                (var_w_6 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_4 ^ var_w_15 ^ var_w_9 ^ var_w_7;
        var_state_1 +=
            (var_state_3 ^ var_state_4 ^ var_state_0) +
                (var_w_7 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_5 ^ var_w_0 ^ var_w_10 ^ var_w_8;
        var_state_0 +=
            (var_state_2 ^ var_state_3 ^ var_state_4) +
                (var_w_8 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_temp_0 = var_w_6 ^ var_w_1 ^ var_w_11 ^ var_w_9;
        var_state_4 +=
            (var_state_1 ^ var_state_2 ^ var_state_3) +
                (var_w_9 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_7 ^ var_w_2 ^ var_w_12 ^ var_w_10;
        var_state_3 +=
            (var_state_0 ^ var_state_1 ^ var_state_2) +
                (var_w_10 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_temp_0 = var_w_8 ^ var_w_3 ^ var_w_13 ^ var_w_11;
        var_state_2 +=
            (var_state_4 ^ var_state_0 ^ var_state_1) +
                (var_w_11 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_9 ^ var_w_4 ^ var_w_14 ^ var_w_12;
        var_state_1 +=
            (var_state_3 ^ var_state_4 ^ var_state_0) +
                (var_w_12 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_10 ^ var_w_5 ^ var_w_15 ^ var_w_13;
        var_state_0 +=
            (var_state_2 ^ var_state_3 ^ var_state_4) +
                (var_w_13 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_temp_0 = var_w_11 ^ var_w_6 ^ var_w_0 ^ var_w_14;
        var_state_4 +=
            (var_state_1 ^ var_state_2 ^ var_state_3) +
                (var_w_14 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_12 ^ var_w_7 ^ var_w_1 ^ var_w_15;
        var_state_3 +=
            (var_state_0 ^ var_state_1 ^ var_state_2) +
                (var_w_15 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        // The window wraps a second time: W32 goes into var_w_0, replacing W16.
        var_temp_0 = var_w_13 ^ var_w_8 ^ var_w_2 ^ var_w_0;
        var_state_2 +=
            (var_state_4 ^ var_state_0 ^ var_state_1) +
                (var_w_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_14 ^ var_w_9 ^ var_w_3 ^ var_w_1;
        var_state_1 +=
            (var_state_3 ^ var_state_4 ^ var_state_0) +
                (var_w_1 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_15 ^ var_w_10 ^ var_w_4 ^ var_w_2;
        var_state_0 +=
            (var_state_2 ^ var_state_3 ^ var_state_4) +
                (var_w_2 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_temp_0 = var_w_0 ^ var_w_11 ^ var_w_5 ^ var_w_3;
        var_state_4 +=
            (var_state_1 ^ var_state_2 ^ var_state_3) +
                (var_w_3 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_1 ^ var_w_12 ^ var_w_6 ^ var_w_4;
        var_state_3 +=
            (var_state_0 ^ var_state_1 ^ var_state_2) +
                (var_w_4 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_temp_0 = var_w_2 ^ var_w_13 ^ var_w_7 ^ var_w_5;
        var_state_2 +=
            (var_state_4 ^ var_state_0 ^ var_state_1) +
                (var_w_5 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_3 ^ var_w_14 ^ var_w_8 ^ var_w_6;
        var_state_1 +=
            (var_state_3 ^ var_state_4 ^ var_state_0) +
                (var_w_6 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_4 ^ var_w_15 ^ var_w_9 ^ var_w_7;
        var_state_0 +=
            (var_state_2 ^ var_state_3 ^ var_state_4) +
                (var_w_7 = var_temp_0 << 1 | var_temp_0 >> 31) +
                1859775393U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        // Round 40 switches to the majority function and the constant 0x8f1bbcdc. ((b | c) & d) |
        // (b & c) sets a bit when at least two of b, c and d have it; for bits b = 1, c = 0, d = 1
        // it gives 1.
        var_temp_0 = var_w_5 ^ var_w_0 ^ var_w_10 ^ var_w_8;
        var_state_4 +=
            ((var_state_1 | var_state_2) & var_state_3 | var_state_1 & var_state_2) +
                (var_w_8 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U + //0x8f1bbcdc
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_6 ^ var_w_1 ^ var_w_11 ^ var_w_9;
        var_state_3 +=
            ((var_state_0 | var_state_1) & var_state_2 | var_state_0 & var_state_1) +
                (var_w_9 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_temp_0 = var_w_7 ^ var_w_2 ^ var_w_12 ^ var_w_10;
        var_state_2 +=
            ((var_state_4 | var_state_0) & var_state_1 | var_state_4 & var_state_0) +
                (var_w_10 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_8 ^ var_w_3 ^ var_w_13 ^ var_w_11;
        var_state_1 +=
            ((var_state_3 | var_state_4) & var_state_0 | var_state_3 & var_state_4) +
                (var_w_11 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_9 ^ var_w_4 ^ var_w_14 ^ var_w_12;
        var_state_0 +=
            ((var_state_2 | var_state_3) & var_state_4 | var_state_2 & var_state_3) +
                (var_w_12 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_temp_0 = var_w_10 ^ var_w_5 ^ var_w_15 ^ var_w_13;
        var_state_4 +=
            ((var_state_1 | var_state_2) & var_state_3 | var_state_1 & var_state_2) +
                (var_w_13 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_11 ^ var_w_6 ^ var_w_0 ^ var_w_14;
        var_state_3 +=
            ((var_state_0 | var_state_1) & var_state_2 | var_state_0 & var_state_1) +
                (var_w_14 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_temp_0 = var_w_12 ^ var_w_7 ^ var_w_1 ^ var_w_15;
        var_state_2 +=
            ((var_state_4 | var_state_0) & var_state_1 | var_state_4 & var_state_0) +
                (var_w_15 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_13 ^ var_w_8 ^ var_w_2 ^ var_w_0;
        var_state_1 +=
            ((var_state_3 | var_state_4) & var_state_0 | var_state_3 & var_state_4) +
                (var_w_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_14 ^ var_w_9 ^ var_w_3 ^ var_w_1;
        var_state_0 +=
            ((var_state_2 | var_state_3) & var_state_4 | var_state_2 & var_state_3) +
                (var_w_1 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_temp_0 = var_w_15 ^ var_w_10 ^ var_w_4 ^ var_w_2;
        var_state_4 +=
            ((var_state_1 | var_state_2) & var_state_3 | var_state_1 & var_state_2) +
                (var_w_2 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_0 ^ var_w_11 ^ var_w_5 ^ var_w_3;
        var_state_3 +=
            ((var_state_0 | var_state_1) & var_state_2 | var_state_0 & var_state_1) +
                (var_w_3 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_temp_0 = var_w_1 ^ var_w_12 ^ var_w_6 ^ var_w_4;
        var_state_2 +=
            ((var_state_4 | var_state_0) & var_state_1 | var_state_4 & var_state_0) +
                (var_w_4 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_2 ^ var_w_13 ^ var_w_7 ^ var_w_5;
        var_state_1 +=
            ((var_state_3 | var_state_4) & var_state_0 | var_state_3 & var_state_4) +
                (var_w_5 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_3 ^ var_w_14 ^ var_w_8 ^ var_w_6;
        var_state_0 +=
            ((var_state_2 | var_state_3) & var_state_4 | var_state_2 & var_state_3) +
                (var_w_6 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_temp_0 = var_w_4 ^ var_w_15 ^ var_w_9 ^ var_w_7;
        var_state_4 +=
            ((var_state_1 | var_state_2) & var_state_3 | var_state_1 & var_state_2) +
                (var_w_7 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_5 ^ var_w_0 ^ var_w_10 ^ var_w_8;
        var_state_3 +=
            ((var_state_0 | var_state_1) & var_state_2 | var_state_0 & var_state_1) +
                (var_w_8 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_temp_0 = var_w_6 ^ var_w_1 ^ var_w_11 ^ var_w_9;
        var_state_2 +=
            ((var_state_4 | var_state_0) & var_state_1 | var_state_4 & var_state_0) +
                (var_w_9 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_7 ^ var_w_2 ^ var_w_12 ^ var_w_10;
        var_state_1 +=
            ((var_state_3 | var_state_4) & var_state_0 | var_state_3 & var_state_4) +
                (var_w_10 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_8 ^ var_w_3 ^ var_w_13 ^ var_w_11;
        var_state_0 +=
            ((var_state_2 | var_state_3) & var_state_4 | var_state_2 & var_state_3) +
                (var_w_11 = var_temp_0 << 1 | var_temp_0 >> 31) +
                2400959708U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        // Round 60 goes back to parity, with the constant 0xca62c1d6, for the last twenty rounds.
        var_temp_0 = var_w_9 ^ var_w_4 ^ var_w_14 ^ var_w_12;
        var_state_4 +=
            (var_state_1 ^ var_state_2 ^ var_state_3) +
                (var_w_12 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U + //0xca62c1d6
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_10 ^ var_w_5 ^ var_w_15 ^ var_w_13;
        var_state_3 +=
            (var_state_0 ^ var_state_1 ^ var_state_2) +
                (var_w_13 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_temp_0 = var_w_11 ^ var_w_6 ^ var_w_0 ^ var_w_14;
        var_state_2 +=
            (var_state_4 ^ var_state_0 ^ var_state_1) +
                (var_w_14 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_12 ^ var_w_7 ^ var_w_1 ^ var_w_15;
        var_state_1 +=
            (var_state_3 ^ var_state_4 ^ var_state_0) +
                (var_w_15 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_13 ^ var_w_8 ^ var_w_2 ^ var_w_0;
        var_state_0 +=
            (var_state_2 ^ var_state_3 ^ var_state_4) +
                (var_w_0 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_temp_0 = var_w_14 ^ var_w_9 ^ var_w_3 ^ var_w_1;
        var_state_4 +=
            (var_state_1 ^ var_state_2 ^ var_state_3) +
                (var_w_1 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_15 ^ var_w_10 ^ var_w_4 ^ var_w_2;
        var_state_3 +=
            (var_state_0 ^ var_state_1 ^ var_state_2) +
                (var_w_2 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_temp_0 = var_w_0 ^ var_w_11 ^ var_w_5 ^ var_w_3;
        var_state_2 +=
            (var_state_4 ^ var_state_0 ^ var_state_1) +
                (var_w_3 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_1 ^ var_w_12 ^ var_w_6 ^ var_w_4;
        var_state_1 +=
            (var_state_3 ^ var_state_4 ^ var_state_0) +
                (var_w_4 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_2 ^ var_w_13 ^ var_w_7 ^ var_w_5;
        var_state_0 +=
            (var_state_2 ^ var_state_3 ^ var_state_4) +
                (var_w_5 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_temp_0 = var_w_3 ^ var_w_14 ^ var_w_8 ^ var_w_6;
        var_state_4 +=
            (var_state_1 ^ var_state_2 ^ var_state_3) +
                (var_w_6 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_4 ^ var_w_15 ^ var_w_9 ^ var_w_7;
        var_state_3 +=
            (var_state_0 ^ var_state_1 ^ var_state_2) +
                (var_w_7 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_temp_0 = var_w_5 ^ var_w_0 ^ var_w_10 ^ var_w_8;
        var_state_2 +=
            (var_state_4 ^ var_state_0 ^ var_state_1) +
                (var_w_8 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_6 ^ var_w_1 ^ var_w_11 ^ var_w_9;
        var_state_1 +=
            (var_state_3 ^ var_state_4 ^ var_state_0) +
                (var_w_9 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_7 ^ var_w_2 ^ var_w_12 ^ var_w_10;
        var_state_0 +=
            (var_state_2 ^ var_state_3 ^ var_state_4) +
                (var_w_10 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_1 << 5 | var_state_1 >> 27);
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        var_temp_0 = var_w_8 ^ var_w_3 ^ var_w_13 ^ var_w_11;
        var_state_4 +=
            (var_state_1 ^ var_state_2 ^ var_state_3) +
                (var_w_11 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_0 << 5 | var_state_0 >> 27);
        var_state_1 = var_state_1 << 30 | var_state_1 >> 2;
        var_temp_0 = var_w_9 ^ var_w_4 ^ var_w_14 ^ var_w_12;
        var_state_3 +=
            (var_state_0 ^ var_state_1 ^ var_state_2) +
                (var_w_12 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_4 << 5 | var_state_4 >> 27);
        var_state_0 = var_state_0 << 30 | var_state_0 >> 2;
        var_temp_0 = var_w_10 ^ var_w_5 ^ var_w_15 ^ var_w_13;
        var_state_2 +=
            (var_state_4 ^ var_state_0 ^ var_state_1) +
                (var_w_13 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_3 << 5 | var_state_3 >> 27);
        var_state_4 = var_state_4 << 30 | var_state_4 >> 2;
        var_temp_0 = var_w_11 ^ var_w_6 ^ var_w_0 ^ var_w_14;
        var_state_1 +=
            (var_state_3 ^ var_state_4 ^ var_state_0) +
                (var_w_14 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_2 << 5 | var_state_2 >> 27);
        var_state_3 = var_state_3 << 30 | var_state_3 >> 2;
        var_temp_0 = var_w_12 ^ var_w_7 ^ var_w_1 ^ var_w_15;
        var_state_0 +=
            (var_state_2 ^ var_state_3 ^ var_state_4) +
                (var_w_15 = var_temp_0 << 1 | var_temp_0 >> 31) +
                3395469782U +
                (var_state_1 << 5 | var_state_1 >> 27);
        // After this last rotate, 80 rounds have brought the five locals back to the a to e roles,
        // so each is added to the field with its own number. The sums wrap modulo 2^32; 0xFFFFFFFF
        // + 2 leaves 1.
        var_state_2 = var_state_2 << 30 | var_state_2 >> 2;
        // Feed-forward: adding the pre-block state makes the compression chainable across blocks.
        hash_0 += var_state_0;
        hash_1 += var_state_1;
        hash_2 += var_state_2;
        hash_3 += var_state_3;
        hash_4 += var_state_4;
    }//~map_sha1~

    /// <summary>
    /// Resets the state to the SHA-1 initial values and clears ByteCount, so the instance can hash a new
    /// message. Any partial state from an earlier message is discarded.
    /// </summary>
    internal override void Reset() {
        // These are the standard SHA-1 starting words, the same five constants 븹 uses at the start
        // of every pass.
        hash_0 = 1732584193U;//0x67452301
        hash_1 = 4023233417U; //0xefcdab89
        hash_2 = 2562383102U; //0x98badcfe
        hash_3 = 271733878U;  //0x10325476
        hash_4 = 3285377520U; //0xc3d2e1f0
        // The count is cleared with the state, so a new message starts with both at their initial
        // values.
        ByteCount = 0L;
    }//~Reset~

    /// <summary>
    /// Writes the 20-byte digest big-endian, most significant byte of hash_0 first. output must
    /// have at least offset + 20 bytes. The state is only read here, not changed.
    /// </summary>
    protected override void WriteDigest(byte[] output, int offset) {
        // Each word is written most significant byte first, so hash_0 = 0x67452301 gives the bytes
        // 67 45 23 01. The byte cast keeps only the low eight bits of each shift.
        output[offset + 0] = (byte)(hash_0 >> 24);
        output[offset + 1] = (byte)(hash_0 >> 16);
        output[offset + 2] = (byte)(hash_0 >> 8);
        output[offset + 3] = (byte)(hash_0 >> 0);

        output[offset + 4] = (byte)(hash_1 >> 24);
        output[offset + 5] = (byte)(hash_1 >> 16);
        output[offset + 6] = (byte)(hash_1 >> 8);
        output[offset + 7] = (byte)(hash_1 >> 0);

        output[offset + 8] = (byte)(hash_2 >> 24);
        output[offset + 9] = (byte)(hash_2 >> 16);
        output[offset + 10] = (byte)(hash_2 >> 8);
        output[offset + 11] = (byte)(hash_2 >> 0);

        output[offset + 12] = (byte)(hash_3 >> 24);
        output[offset + 13] = (byte)(hash_3 >> 16);
        output[offset + 14] = (byte)(hash_3 >> 8);
        output[offset + 15] = (byte)(hash_3 >> 0);

        output[offset + 16] = (byte)(hash_4 >> 24);
        output[offset + 17] = (byte)(hash_4 >> 16);
        output[offset + 18] = (byte)(hash_4 >> 8);
        output[offset + 19] = (byte)(hash_4 >> 0);
    }//~publish_sha1_hash~

    /// <summary>
    /// Uses the unrolled chain in 븹 only when useShortcut is set and output is exactly 20 bytes;
    /// output.Length + 4 == 24 is that length test. Every other case goes to the base class. Both
    /// conditions are evaluated, because &amp; is used, not &amp;&amp;. output must not be null,
    /// since .Length is read first.
    /// </summary>
    internal override void Iterate(uint iterationCount, byte[] output, bool useShortcut) {
        if ((output.Length + 4 == 24) & useShortcut) {
            // 븹 changes only the five hash fields, not ByteCount.
            븹(iterationCount);
            // The digest from the final pass is written at offset 0, filling the whole 20-byte
            // output.
            WriteDigest(output, 0);
        } else {
            base.Iterate(iterationCount, output, useShortcut);
        }
    }

    public override void Dispose() {
        // The state words are cleared before base disposal, so the key-derived digest does not
        // stay in this object's fields.
        hash_0 = hash_1 = hash_2 = hash_3 = hash_4 = 0U;
        // The fields now hold zeros, not the initial values, so hashing again without Reset would
        // not produce SHA-1 results.
        base.Dispose();
    }//~dispose~
}//class~
