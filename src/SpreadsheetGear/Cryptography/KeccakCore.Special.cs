/*
 * Implements SHA-512 through overrides of MdDigest members. ProcessBlock compresses one 128-byte
 * block into eight 64-bit state words, and WriteDigest emits those words big-endian. Reset loads
 * the fixed starting state. A second path, reached through Iterate, repeatedly hashes a 4-byte
 * counter followed by the previous 64-byte digest entirely inside HashIterations, building each
 * one-block message in registers. Dispose zeroes the state before the base cleans up.
 */
#nullable disable
namespace SpreadsheetGear.Cryptography
{
  /// <summary>
  /// Keeps its whole state in eight ulong fields, so ProcessBlock and HashIterations copy them into
  /// locals, work on the locals and write back once at the end.
  /// </summary>
  internal class Sha512Digest : MdDigest
  {
    /// <summary>
    /// The eight 64-bit chaining words. They hold the running hash between blocks, and the finished
    /// digest that WriteDigest reads.
    /// </summary>
    private ulong state0;
    private ulong state1;
    private ulong state2;
    private ulong state3;
    private ulong state4;
    private ulong state5;
    private ulong state6;
    private ulong state7;
    /// <summary>
    /// Eighty per-round constants, one per compression round. Both compression loops read them in
    /// five passes of sixteen, at index through index + 15.
    /// </summary>
    private static readonly ulong[] RoundConstants = new ulong[80]
    {
      4794697086780616226UL,
      8158064640168781261UL,
      13096744586834688815UL,
      16840607885511220156UL,
      4131703408338449720UL,
      6480981068601479193UL,
      10538285296894168987UL,
      12329834152419229976UL,
      15566598209576043074UL,
      1334009975649890238UL,
      2608012711638119052UL,
      6128411473006802146UL,
      8268148722764581231UL,
      9286055187155687089UL,
      11230858885718282805UL,
      13951009754708518548UL,
      16472876342353939154UL,
      17275323862435702243UL,
      1135362057144423861UL,
      2597628984639134821UL,
      3308224258029322869UL,
      5365058923640841347UL,
      6679025012923562964UL,
      8573033837759648693UL,
      10970295158949994411UL,
      12119686244451234320UL,
      12683024718118986047UL,
      13788192230050041572UL,
      14330467153632333762UL,
      15395433587784984357UL,
      489312712824947311UL,
      1452737877330783856UL,
      2861767655752347644UL,
      3322285676063803686UL,
      5560940570517711597UL,
      5996557281743188959UL,
      7280758554555802590UL,
      8532644243296465576UL,
      9350256976987008742UL,
      10552545826968843579UL,
      11727347734174303076UL,
      12113106623233404929UL,
      14000437183269869457UL,
      14369950271660146224UL,
      15101387698204529176UL,
      15463397548674623760UL,
      17586052441742319658UL,
      1182934255886127544UL,
      1847814050463011016UL,
      2177327727835720531UL,
      2830643537854262169UL,
      3796741975233480872UL,
      4115178125766777443UL,
      5681478168544905931UL,
      6601373596472566643UL,
      7507060721942968483UL,
      8399075790359081724UL,
      8693463985226723168UL,
      9568029438360202098UL,
      10144078919501101548UL,
      10430055236837252648UL,
      11840083180663258601UL,
      13761210420658862357UL,
      14299343276471374635UL,
      14566680578165727644UL,
      15097957966210449927UL,
      16922976911328602910UL,
      17689382322260857208UL,
      500013540394364858UL,
      748580250866718886UL,
      1242879168328830382UL,
      1977374033974150939UL,
      2944078676154940804UL,
      3659926193048069267UL,
      4368137639120453308UL,
      4836135668995329356UL,
      5532061633213252278UL,
      6448918945643986474UL,
      6902733635092675308UL,
      7801388544844847127UL
    };

    /// <summary>
    /// Block size 128 bytes and digest size 64 bytes, as SHA-512 defines them. StreamHasher reads the
    /// block size back to size its pads.
    /// </summary>
    internal Sha512Digest()
      : base(128, 64)
    {
    }

    /// <summary>
    /// Loads the fixed starting state and clears the base's ByteCount so a new message begins.
    /// HashIterations uses the same eight constants as the starting point of every one-block hash
    /// it performs, so a change here must be mirrored there.
    /// </summary>
    internal override void Reset()
    {
      this.state0 = 7640891576956012808UL;
      this.state1 = 13503953896175478587UL;
      this.state2 = 4354685564936845355UL;
      this.state3 = 11912009170470909681UL;
      this.state4 = 5840696475078001361UL;
      this.state5 = 11170449401992604703UL;
      this.state6 = 2270897969802886507UL;
      this.state7 = 6620516959819538809UL;
      this.ByteCount = 0L;
    }

    /// <summary>
    /// Runs chained one-block hashes without touching the input buffer. Iteration i hashes a
    /// 68-byte message: i as four bytes with its least significant byte first, then the 64-byte
    /// digest from the previous iteration. Because 68 bytes plus padding fit in one 128-byte block,
    /// the message schedule is written straight into locals and each hash starts from the fixed
    /// initial values. With iterations 0 the loop is skipped and the state is stored back
    /// unchanged.
    /// </summary>
    private void HashIterations(uint iterations)
    {
      // The starting digest comes from the state words, so they must already hold the digest that
      // iteration 0 should consume.
      ulong num0 = this.state0;
      ulong num1 = this.state1;
      ulong num2 = this.state2;
      ulong num3 = this.state3;
      ulong num4 = this.state4;
      ulong num5 = this.state5;
      ulong num6 = this.state6;
      ulong num7 = this.state7;
      // index1 runs from 0 to iterations - 1 and is the counter placed at the front of each
      // message.
      for (uint index1 = 0; index1 < iterations; ++index1)
      {
        // First message word: the counter's bytes reversed into the high half, then the first four
        // digest bytes. For index1 = 0x00000102 the top bytes become 02 01 00 00, so the block
        // starts with the counter in little-endian order, followed by the high 32 bits of num0.
        ulong num8 = (ulong) (index1 & byte.MaxValue) << 56 | (ulong) (index1 & 65280U) << 40 | (ulong) (index1 & 16711680U) << 24 | (ulong) (index1 & 4278190080U) << 8 | num0 >> 32;
        // Words 1 to 7 shift the 64-byte digest four bytes to the right across word boundaries,
        // because the counter takes the first four bytes of the block.
        ulong num9 = num0 << 32 | num1 >> 32;
        ulong num10 = num1 << 32 | num2 >> 32;
        ulong num11 = num2 << 32 | num3 >> 32;
        ulong num12 = num3 << 32 | num4 >> 32;
        ulong num13 = num4 << 32 | num5 >> 32;
        ulong num14 = num5 << 32 | num6 >> 32;
        ulong num15 = num6 << 32 | num7 >> 32;
        // Word 8 ends the digest with num7's low half and then places the single 0x80 padding byte
        // at block offset 68, right after the 68 message bytes.
        ulong num16 = num7 << 32 | 2147483648UL /*0x80000000*/;
        // Each iteration's hash starts from the same constants that Reset loads, since every
        // message is a fresh one-block hash.
        ulong num17 = 7640891576956012808UL;
        ulong num18 = 13503953896175478587UL;
        ulong num19 = 4354685564936845355UL;
        ulong num20 = 11912009170470909681UL;
        ulong num21 = 5840696475078001361UL;
        ulong num22 = 11170449401992604703UL;
        ulong num23 = 2270897969802886507UL;
        ulong num24 = 6620516959819538809UL;
        // Words 9 to 14 are zero padding. Word 14 (num30) is also the high half of the 128-bit
        // length field.
        ulong num25 = 0;
        ulong num26 = 0;
        ulong num27 = 0;
        ulong num28 = 0;
        ulong num29 = 0;
        ulong num30 = 0;
        // Low half of the length field: 544 bits, which is 68 bytes times 8.
        ulong num31 = 544;
        int index2 = 0;
        // Eighty rounds in five passes of sixteen. The working words change roles from round to
        // round instead of being moved, so each pair of lines computes the two temporaries of one
        // round.
        while (true)
        {
          // First temporary: h + Σ1(e) + Ch(e, f, g) + round constant + message word, with the
          // rotations by 14, 18 and 41 written as shift pairs. The next line is Σ0(a) + Maj(a, b,
          // c), with rotations by 28, 34 and 39.
          ulong num32 = num24 + ((num21 >> 14 | num21 << 50) ^ (num21 >> 18 | num21 << 46) ^ (num21 >> 41 | num21 << 23)) + (num21 & num22 ^ ~num21 & num23) + RoundConstants[index2] + num8;
          ulong num33 = ((num17 >> 28 | num17 << 36) ^ (num17 >> 34 | num17 << 30) ^ (num17 >> 39 | num17 << 25)) + (num17 & num18 ^ num17 & num19 ^ num18 & num19);
          // The word acting as d absorbs the first temporary and becomes the next round's e. The
          // word acting as h takes the sum of both temporaries and becomes the next round's a.
          num20 += num32;
          num24 = num32 + num33;
          // In round 2, num24 plays a and num20 plays e, so each role moves one word along. After
          // eight rounds the names are back in their original places.
          ulong num34 = num23 + ((num20 >> 14 | num20 << 50) ^ (num20 >> 18 | num20 << 46) ^ (num20 >> 41 | num20 << 23)) + (num20 & num21 ^ ~num20 & num22) + RoundConstants[index2 + 1] + num9;
          ulong num35 = ((num24 >> 28 | num24 << 36) ^ (num24 >> 34 | num24 << 30) ^ (num24 >> 39 | num24 << 25)) + (num24 & num17 ^ num24 & num18 ^ num17 & num18);
          num19 += num34;
          num23 = num34 + num35;
          ulong num36 = num22 + ((num19 >> 14 | num19 << 50) ^ (num19 >> 18 | num19 << 46) ^ (num19 >> 41 | num19 << 23)) + (num19 & num20 ^ ~num19 & num21) + RoundConstants[index2 + 2] + num10;
          ulong num37 = ((num23 >> 28 | num23 << 36) ^ (num23 >> 34 | num23 << 30) ^ (num23 >> 39 | num23 << 25)) + (num23 & num24 ^ num23 & num17 ^ num24 & num17);
          num18 += num36;
          num22 = num36 + num37;
          ulong num38 = num21 + ((num18 >> 14 | num18 << 50) ^ (num18 >> 18 | num18 << 46) ^ (num18 >> 41 | num18 << 23)) + (num18 & num19 ^ ~num18 & num20) + RoundConstants[index2 + 3] + num11;
          ulong num39 = ((num22 >> 28 | num22 << 36) ^ (num22 >> 34 | num22 << 30) ^ (num22 >> 39 | num22 << 25)) + (num22 & num23 ^ num22 & num24 ^ num23 & num24);
          num17 += num38;
          num21 = num38 + num39;
          ulong num40 = num20 + ((num17 >> 14 | num17 << 50) ^ (num17 >> 18 | num17 << 46) ^ (num17 >> 41 | num17 << 23)) + (num17 & num18 ^ ~num17 & num19) + RoundConstants[index2 + 4] + num12;
          ulong num41 = ((num21 >> 28 | num21 << 36) ^ (num21 >> 34 | num21 << 30) ^ (num21 >> 39 | num21 << 25)) + (num21 & num22 ^ num21 & num23 ^ num22 & num23);
          num24 += num40;
          num20 = num40 + num41;
          ulong num42 = num19 + ((num24 >> 14 | num24 << 50) ^ (num24 >> 18 | num24 << 46) ^ (num24 >> 41 | num24 << 23)) + (num24 & num17 ^ ~num24 & num18) + RoundConstants[index2 + 5] + num13;
          ulong num43 = ((num20 >> 28 | num20 << 36) ^ (num20 >> 34 | num20 << 30) ^ (num20 >> 39 | num20 << 25)) + (num20 & num21 ^ num20 & num22 ^ num21 & num22);
          num23 += num42;
          num19 = num42 + num43;
          ulong num44 = num18 + ((num23 >> 14 | num23 << 50) ^ (num23 >> 18 | num23 << 46) ^ (num23 >> 41 | num23 << 23)) + (num23 & num24 ^ ~num23 & num17) + RoundConstants[index2 + 6] + num14;
          ulong num45 = ((num19 >> 28 | num19 << 36) ^ (num19 >> 34 | num19 << 30) ^ (num19 >> 39 | num19 << 25)) + (num19 & num20 ^ num19 & num21 ^ num20 & num21);
          num22 += num44;
          num18 = num44 + num45;
          ulong num46 = num17 + ((num22 >> 14 | num22 << 50) ^ (num22 >> 18 | num22 << 46) ^ (num22 >> 41 | num22 << 23)) + (num22 & num23 ^ ~num22 & num24) + RoundConstants[index2 + 7] + num15;
          ulong num47 = ((num18 >> 28 | num18 << 36) ^ (num18 >> 34 | num18 << 30) ^ (num18 >> 39 | num18 << 25)) + (num18 & num19 ^ num18 & num20 ^ num19 & num20);
          num21 += num46;
          num17 = num46 + num47;
          // Round 9 reuses round 1's roles, which is why each pass of sixteen rounds is written as
          // two identical groups of eight that differ only in the message word.
          ulong num48 = num24 + ((num21 >> 14 | num21 << 50) ^ (num21 >> 18 | num21 << 46) ^ (num21 >> 41 | num21 << 23)) + (num21 & num22 ^ ~num21 & num23) + RoundConstants[index2 + 8] + num16;
          ulong num49 = ((num17 >> 28 | num17 << 36) ^ (num17 >> 34 | num17 << 30) ^ (num17 >> 39 | num17 << 25)) + (num17 & num18 ^ num17 & num19 ^ num18 & num19);
          num20 += num48;
          num24 = num48 + num49;
          ulong num50 = num23 + ((num20 >> 14 | num20 << 50) ^ (num20 >> 18 | num20 << 46) ^ (num20 >> 41 | num20 << 23)) + (num20 & num21 ^ ~num20 & num22) + RoundConstants[index2 + 9] + num25;
          ulong num51 = ((num24 >> 28 | num24 << 36) ^ (num24 >> 34 | num24 << 30) ^ (num24 >> 39 | num24 << 25)) + (num24 & num17 ^ num24 & num18 ^ num17 & num18);
          num19 += num50;
          num23 = num50 + num51;
          ulong num52 = num22 + ((num19 >> 14 | num19 << 50) ^ (num19 >> 18 | num19 << 46) ^ (num19 >> 41 | num19 << 23)) + (num19 & num20 ^ ~num19 & num21) + RoundConstants[index2 + 10] + num26;
          ulong num53 = ((num23 >> 28 | num23 << 36) ^ (num23 >> 34 | num23 << 30) ^ (num23 >> 39 | num23 << 25)) + (num23 & num24 ^ num23 & num17 ^ num24 & num17);
          num18 += num52;
          num22 = num52 + num53;
          ulong num54 = num21 + ((num18 >> 14 | num18 << 50) ^ (num18 >> 18 | num18 << 46) ^ (num18 >> 41 | num18 << 23)) + (num18 & num19 ^ ~num18 & num20) + RoundConstants[index2 + 11] + num27;
          ulong num55 = ((num22 >> 28 | num22 << 36) ^ (num22 >> 34 | num22 << 30) ^ (num22 >> 39 | num22 << 25)) + (num22 & num23 ^ num22 & num24 ^ num23 & num24);
          num17 += num54;
          num21 = num54 + num55;
          ulong num56 = num20 + ((num17 >> 14 | num17 << 50) ^ (num17 >> 18 | num17 << 46) ^ (num17 >> 41 | num17 << 23)) + (num17 & num18 ^ ~num17 & num19) + RoundConstants[index2 + 12] + num28;
          ulong num57 = ((num21 >> 28 | num21 << 36) ^ (num21 >> 34 | num21 << 30) ^ (num21 >> 39 | num21 << 25)) + (num21 & num22 ^ num21 & num23 ^ num22 & num23);
          num24 += num56;
          num20 = num56 + num57;
          ulong num58 = num19 + ((num24 >> 14 | num24 << 50) ^ (num24 >> 18 | num24 << 46) ^ (num24 >> 41 | num24 << 23)) + (num24 & num17 ^ ~num24 & num18) + RoundConstants[index2 + 13] + num29;
          ulong num59 = ((num20 >> 28 | num20 << 36) ^ (num20 >> 34 | num20 << 30) ^ (num20 >> 39 | num20 << 25)) + (num20 & num21 ^ num20 & num22 ^ num21 & num22);
          num23 += num58;
          num19 = num58 + num59;
          ulong num60 = num18 + ((num23 >> 14 | num23 << 50) ^ (num23 >> 18 | num23 << 46) ^ (num23 >> 41 | num23 << 23)) + (num23 & num24 ^ ~num23 & num17) + RoundConstants[index2 + 14] + num30;
          ulong num61 = ((num19 >> 28 | num19 << 36) ^ (num19 >> 34 | num19 << 30) ^ (num19 >> 39 | num19 << 25)) + (num19 & num20 ^ num19 & num21 ^ num20 & num21);
          num22 += num60;
          num18 = num60 + num61;
          // During the first pass, round 16 takes num31, the length word, as its message input.
          ulong num62 = num17 + ((num22 >> 14 | num22 << 50) ^ (num22 >> 18 | num22 << 46) ^ (num22 >> 41 | num22 << 23)) + (num22 & num23 ^ ~num22 & num24) + RoundConstants[index2 + 15] + num31;
          ulong num63 = ((num18 >> 28 | num18 << 36) ^ (num18 >> 34 | num18 << 30) ^ (num18 >> 39 | num18 << 25)) + (num18 & num19 ^ num18 & num20 ^ num19 & num20);
          num21 += num62;
          num17 = num62 + num63;
          // After each pass the index advances by 16. Reaching 80 ends the loop before a schedule
          // update that would go unused.
          index2 += 16;
          if (index2 != 80)
          {
            // Extends the message schedule in place over the 16-word window. Each word gains σ1 of
            // the word two places back (rotations by 19 and 61, shift by 6), the word seven back,
            // and σ0 of the word fifteen back (rotations by 1 and 8, shift by 7). For num8 these
            // are num30, num25 and num9.
            num8 += (num30 >> 19 ^ num30 << 45 ^ num30 >> 61 ^ num30 << 3 ^ num30 >> 6) + num25 + (num9 >> 1 ^ num9 << 63 ^ num9 >> 8 ^ num9 << 56 ^ num9 >> 7);
            num9 += (num31 >> 19 ^ num31 << 45 ^ num31 >> 61 ^ num31 << 3 ^ num31 >> 6) + num26 + (num10 >> 1 ^ num10 << 63 ^ num10 >> 8 ^ num10 << 56 ^ num10 >> 7);
            // Order matters: from here on the window reads words already replaced in this pass, so
            // num10 uses the new num8 as its two-back word.
            num10 += (num8 >> 19 ^ num8 << 45 ^ num8 >> 61 ^ num8 << 3 ^ num8 >> 6) + num27 + (num11 >> 1 ^ num11 << 63 ^ num11 >> 8 ^ num11 << 56 ^ num11 >> 7);
            num11 += (num9 >> 19 ^ num9 << 45 ^ num9 >> 61 ^ num9 << 3 ^ num9 >> 6) + num28 + (num12 >> 1 ^ num12 << 63 ^ num12 >> 8 ^ num12 << 56 ^ num12 >> 7);
            num12 += (num10 >> 19 ^ num10 << 45 ^ num10 >> 61 ^ num10 << 3 ^ num10 >> 6) + num29 + (num13 >> 1 ^ num13 << 63 ^ num13 >> 8 ^ num13 << 56 ^ num13 >> 7);
            num13 += (num11 >> 19 ^ num11 << 45 ^ num11 >> 61 ^ num11 << 3 ^ num11 >> 6) + num30 + (num14 >> 1 ^ num14 << 63 ^ num14 >> 8 ^ num14 << 56 ^ num14 >> 7);
            num14 += (num12 >> 19 ^ num12 << 45 ^ num12 >> 61 ^ num12 << 3 ^ num12 >> 6) + num31 + (num15 >> 1 ^ num15 << 63 ^ num15 >> 8 ^ num15 << 56 ^ num15 >> 7);
            // num15 adds the freshly updated num8 as its seven-back term, another reason these
            // lines cannot be reordered.
            num15 += (num13 >> 19 ^ num13 << 45 ^ num13 >> 61 ^ num13 << 3 ^ num13 >> 6) + num8 + (num16 >> 1 ^ num16 << 63 ^ num16 >> 8 ^ num16 << 56 ^ num16 >> 7);
            num16 += (num14 >> 19 ^ num14 << 45 ^ num14 >> 61 ^ num14 << 3 ^ num14 >> 6) + num9 + (num25 >> 1 ^ num25 << 63 ^ num25 >> 8 ^ num25 << 56 ^ num25 >> 7);
            num25 += (num15 >> 19 ^ num15 << 45 ^ num15 >> 61 ^ num15 << 3 ^ num15 >> 6) + num10 + (num26 >> 1 ^ num26 << 63 ^ num26 >> 8 ^ num26 << 56 ^ num26 >> 7);
            num26 += (num16 >> 19 ^ num16 << 45 ^ num16 >> 61 ^ num16 << 3 ^ num16 >> 6) + num11 + (num27 >> 1 ^ num27 << 63 ^ num27 >> 8 ^ num27 << 56 ^ num27 >> 7);
            num27 += (num25 >> 19 ^ num25 << 45 ^ num25 >> 61 ^ num25 << 3 ^ num25 >> 6) + num12 + (num28 >> 1 ^ num28 << 63 ^ num28 >> 8 ^ num28 << 56 ^ num28 >> 7);
            num28 += (num26 >> 19 ^ num26 << 45 ^ num26 >> 61 ^ num26 << 3 ^ num26 >> 6) + num13 + (num29 >> 1 ^ num29 << 63 ^ num29 >> 8 ^ num29 << 56 ^ num29 >> 7);
            num29 += (num27 >> 19 ^ num27 << 45 ^ num27 >> 61 ^ num27 << 3 ^ num27 >> 6) + num14 + (num30 >> 1 ^ num30 << 63 ^ num30 >> 8 ^ num30 << 56 ^ num30 >> 7);
            num30 += (num28 >> 19 ^ num28 << 45 ^ num28 >> 61 ^ num28 << 3 ^ num28 >> 6) + num15 + (num31 >> 1 ^ num31 << 63 ^ num31 >> 8 ^ num31 << 56 ^ num31 >> 7);
            // The last word wraps around the window: its fifteen-back term is the new num8.
            num31 += (num29 >> 19 ^ num29 << 45 ^ num29 >> 61 ^ num29 << 3 ^ num29 >> 6) + num16 + (num8 >> 1 ^ num8 << 63 ^ num8 >> 8 ^ num8 << 56 ^ num8 >> 7);
          }
          else
            break;
        }
        // Adding the fixed starting values gives this iteration's digest, which supplies the
        // message words of the next iteration.
        num0 = num17 + 7640891576956012808UL;
        num1 = num18 + 13503953896175478587UL;
        num2 = num19 + 4354685564936845355UL;
        num3 = num20 + 11912009170470909681UL;
        num4 = num21 + 5840696475078001361UL;
        num5 = num22 + 11170449401992604703UL;
        num6 = num23 + 2270897969802886507UL;
        num7 = num24 + 6620516959819538809UL;
      }
      // The final digest is stored in the state so that WriteDigest can emit it. ByteCount is not
      // touched.
      this.state0 = num0;
      this.state1 = num1;
      this.state2 = num2;
      this.state3 = num3;
      this.state4 = num4;
      this.state5 = num5;
      this.state6 = num6;
      this.state7 = num7;
    }

    /// <summary>
    /// Compresses one 128-byte block starting at offset into the state, so the buffer must hold
    /// offset + 128 bytes. The rounds match those in HashIterations, except that the working words
    /// start from the current state and the message words come from the block.
    /// </summary>
    protected override void ProcessBlock(byte[] buffer, int offset)
    {
      ulong num0 = this.state0;
      ulong num1 = this.state1;
      ulong num2 = this.state2;
      ulong num3 = this.state3;
      ulong num4 = this.state4;
      ulong num5 = this.state5;
      ulong num6 = this.state6;
      ulong num7 = this.state7;
      // Sixteen big-endian 64-bit message words, from num8 for bytes 0 to 7 through num23 for
      // bytes 120 to 127.
      ulong num8 = ArrayUtil.ReadUInt64BigEndian(buffer, offset);
      ulong num9 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 8);
      ulong num10 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 16);
      ulong num11 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 24);
      ulong num12 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 32);
      ulong num13 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 40);
      ulong num14 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 48);
      ulong num15 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 56);
      ulong num16 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 64);
      ulong num17 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 72);
      ulong num18 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 80);
      ulong num19 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 88);
      ulong num20 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 96);
      ulong num21 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 104);
      ulong num22 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 112);
      ulong num23 = ArrayUtil.ReadUInt64BigEndian(buffer, offset + 120);
      int index = 0;
      while (true)
      {
        // Round 1 has a to h in num0 to num7. As in HashIterations, the roles shift by one word
        // each round and return to their places after eight rounds.
        ulong num24 = num7 + ((num4 >> 14 | num4 << 50) ^ (num4 >> 18 | num4 << 46) ^ (num4 >> 41 | num4 << 23)) + (num4 & num5 ^ ~num4 & num6) + RoundConstants[index] + num8;
        ulong num25 = ((num0 >> 28 | num0 << 36) ^ (num0 >> 34 | num0 << 30) ^ (num0 >> 39 | num0 << 25)) + (num0 & num1 ^ num0 & num2 ^ num1 & num2);
        num3 += num24;
        num7 = num24 + num25;
        // In round 2 the old d (num3) is now e and the old h (num7) is now a.
        ulong num26 = num6 + ((num3 >> 14 | num3 << 50) ^ (num3 >> 18 | num3 << 46) ^ (num3 >> 41 | num3 << 23)) + (num3 & num4 ^ ~num3 & num5) + RoundConstants[index + 1] + num9;
        ulong num27 = ((num7 >> 28 | num7 << 36) ^ (num7 >> 34 | num7 << 30) ^ (num7 >> 39 | num7 << 25)) + (num7 & num0 ^ num7 & num1 ^ num0 & num1);
        num2 += num26;
        num6 = num26 + num27;
        ulong num28 = num5 + ((num2 >> 14 | num2 << 50) ^ (num2 >> 18 | num2 << 46) ^ (num2 >> 41 | num2 << 23)) + (num2 & num3 ^ ~num2 & num4) + RoundConstants[index + 2] + num10;
        ulong num29 = ((num6 >> 28 | num6 << 36) ^ (num6 >> 34 | num6 << 30) ^ (num6 >> 39 | num6 << 25)) + (num6 & num7 ^ num6 & num0 ^ num7 & num0);
        num1 += num28;
        num5 = num28 + num29;
        ulong num30 = num4 + ((num1 >> 14 | num1 << 50) ^ (num1 >> 18 | num1 << 46) ^ (num1 >> 41 | num1 << 23)) + (num1 & num2 ^ ~num1 & num3) + RoundConstants[index + 3] + num11;
        ulong num31 = ((num5 >> 28 | num5 << 36) ^ (num5 >> 34 | num5 << 30) ^ (num5 >> 39 | num5 << 25)) + (num5 & num6 ^ num5 & num7 ^ num6 & num7);
        num0 += num30;
        num4 = num30 + num31;
        ulong num32 = num3 + ((num0 >> 14 | num0 << 50) ^ (num0 >> 18 | num0 << 46) ^ (num0 >> 41 | num0 << 23)) + (num0 & num1 ^ ~num0 & num2) + RoundConstants[index + 4] + num12;
        ulong num33 = ((num4 >> 28 | num4 << 36) ^ (num4 >> 34 | num4 << 30) ^ (num4 >> 39 | num4 << 25)) + (num4 & num5 ^ num4 & num6 ^ num5 & num6);
        num7 += num32;
        num3 = num32 + num33;
        ulong num34 = num2 + ((num7 >> 14 | num7 << 50) ^ (num7 >> 18 | num7 << 46) ^ (num7 >> 41 | num7 << 23)) + (num7 & num0 ^ ~num7 & num1) + RoundConstants[index + 5] + num13;
        ulong num35 = ((num3 >> 28 | num3 << 36) ^ (num3 >> 34 | num3 << 30) ^ (num3 >> 39 | num3 << 25)) + (num3 & num4 ^ num3 & num5 ^ num4 & num5);
        num6 += num34;
        num2 = num34 + num35;
        ulong num36 = num1 + ((num6 >> 14 | num6 << 50) ^ (num6 >> 18 | num6 << 46) ^ (num6 >> 41 | num6 << 23)) + (num6 & num7 ^ ~num6 & num0) + RoundConstants[index + 6] + num14;
        ulong num37 = ((num2 >> 28 | num2 << 36) ^ (num2 >> 34 | num2 << 30) ^ (num2 >> 39 | num2 << 25)) + (num2 & num3 ^ num2 & num4 ^ num3 & num4);
        num5 += num36;
        num1 = num36 + num37;
        ulong num38 = num0 + ((num5 >> 14 | num5 << 50) ^ (num5 >> 18 | num5 << 46) ^ (num5 >> 41 | num5 << 23)) + (num5 & num6 ^ ~num5 & num7) + RoundConstants[index + 7] + num15;
        ulong num39 = ((num1 >> 28 | num1 << 36) ^ (num1 >> 34 | num1 << 30) ^ (num1 >> 39 | num1 << 25)) + (num1 & num2 ^ num1 & num3 ^ num2 & num3);
        num4 += num38;
        num0 = num38 + num39;
        // Rounds 9 to 16 repeat the role pattern of rounds 1 to 8, with message words num16 to
        // num23.
        ulong num40 = num7 + ((num4 >> 14 | num4 << 50) ^ (num4 >> 18 | num4 << 46) ^ (num4 >> 41 | num4 << 23)) + (num4 & num5 ^ ~num4 & num6) + RoundConstants[index + 8] + num16;
        ulong num41 = ((num0 >> 28 | num0 << 36) ^ (num0 >> 34 | num0 << 30) ^ (num0 >> 39 | num0 << 25)) + (num0 & num1 ^ num0 & num2 ^ num1 & num2);
        num3 += num40;
        num7 = num40 + num41;
        ulong num42 = num6 + ((num3 >> 14 | num3 << 50) ^ (num3 >> 18 | num3 << 46) ^ (num3 >> 41 | num3 << 23)) + (num3 & num4 ^ ~num3 & num5) + RoundConstants[index + 9] + num17;
        ulong num43 = ((num7 >> 28 | num7 << 36) ^ (num7 >> 34 | num7 << 30) ^ (num7 >> 39 | num7 << 25)) + (num7 & num0 ^ num7 & num1 ^ num0 & num1);
        num2 += num42;
        num6 = num42 + num43;
        ulong num44 = num5 + ((num2 >> 14 | num2 << 50) ^ (num2 >> 18 | num2 << 46) ^ (num2 >> 41 | num2 << 23)) + (num2 & num3 ^ ~num2 & num4) + RoundConstants[index + 10] + num18;
        ulong num45 = ((num6 >> 28 | num6 << 36) ^ (num6 >> 34 | num6 << 30) ^ (num6 >> 39 | num6 << 25)) + (num6 & num7 ^ num6 & num0 ^ num7 & num0);
        num1 += num44;
        num5 = num44 + num45;
        ulong num46 = num4 + ((num1 >> 14 | num1 << 50) ^ (num1 >> 18 | num1 << 46) ^ (num1 >> 41 | num1 << 23)) + (num1 & num2 ^ ~num1 & num3) + RoundConstants[index + 11] + num19;
        ulong num47 = ((num5 >> 28 | num5 << 36) ^ (num5 >> 34 | num5 << 30) ^ (num5 >> 39 | num5 << 25)) + (num5 & num6 ^ num5 & num7 ^ num6 & num7);
        num0 += num46;
        num4 = num46 + num47;
        ulong num48 = num3 + ((num0 >> 14 | num0 << 50) ^ (num0 >> 18 | num0 << 46) ^ (num0 >> 41 | num0 << 23)) + (num0 & num1 ^ ~num0 & num2) + RoundConstants[index + 12] + num20;
        ulong num49 = ((num4 >> 28 | num4 << 36) ^ (num4 >> 34 | num4 << 30) ^ (num4 >> 39 | num4 << 25)) + (num4 & num5 ^ num4 & num6 ^ num5 & num6);
        num7 += num48;
        num3 = num48 + num49;
        ulong num50 = num2 + ((num7 >> 14 | num7 << 50) ^ (num7 >> 18 | num7 << 46) ^ (num7 >> 41 | num7 << 23)) + (num7 & num0 ^ ~num7 & num1) + RoundConstants[index + 13] + num21;
        ulong num51 = ((num3 >> 28 | num3 << 36) ^ (num3 >> 34 | num3 << 30) ^ (num3 >> 39 | num3 << 25)) + (num3 & num4 ^ num3 & num5 ^ num4 & num5);
        num6 += num50;
        num2 = num50 + num51;
        ulong num52 = num1 + ((num6 >> 14 | num6 << 50) ^ (num6 >> 18 | num6 << 46) ^ (num6 >> 41 | num6 << 23)) + (num6 & num7 ^ ~num6 & num0) + RoundConstants[index + 14] + num22;
        ulong num53 = ((num2 >> 28 | num2 << 36) ^ (num2 >> 34 | num2 << 30) ^ (num2 >> 39 | num2 << 25)) + (num2 & num3 ^ num2 & num4 ^ num3 & num4);
        num5 += num52;
        num1 = num52 + num53;
        ulong num54 = num0 + ((num5 >> 14 | num5 << 50) ^ (num5 >> 18 | num5 << 46) ^ (num5 >> 41 | num5 << 23)) + (num5 & num6 ^ ~num5 & num7) + RoundConstants[index + 15] + num23;
        ulong num55 = ((num1 >> 28 | num1 << 36) ^ (num1 >> 34 | num1 << 30) ^ (num1 >> 39 | num1 << 25)) + (num1 & num2 ^ num1 & num3 ^ num2 & num3);
        num4 += num54;
        num0 = num54 + num55;
        // index reaches 16, 32, 48, 64 and then 80, where the loop exits without expanding the
        // schedule.
        index += 16;
        if (index != 80)
        {
          // In-place schedule expansion over the window num8 to num23: num8 gains σ1(num22), num17
          // and σ0(num9). Later lines read words already updated above, so their order is fixed.
          num8 += (num22 >> 19 ^ num22 << 45 ^ num22 >> 61 ^ num22 << 3 ^ num22 >> 6) + num17 + (num9 >> 1 ^ num9 << 63 ^ num9 >> 8 ^ num9 << 56 ^ num9 >> 7);
          num9 += (num23 >> 19 ^ num23 << 45 ^ num23 >> 61 ^ num23 << 3 ^ num23 >> 6) + num18 + (num10 >> 1 ^ num10 << 63 ^ num10 >> 8 ^ num10 << 56 ^ num10 >> 7);
          num10 += (num8 >> 19 ^ num8 << 45 ^ num8 >> 61 ^ num8 << 3 ^ num8 >> 6) + num19 + (num11 >> 1 ^ num11 << 63 ^ num11 >> 8 ^ num11 << 56 ^ num11 >> 7);
          num11 += (num9 >> 19 ^ num9 << 45 ^ num9 >> 61 ^ num9 << 3 ^ num9 >> 6) + num20 + (num12 >> 1 ^ num12 << 63 ^ num12 >> 8 ^ num12 << 56 ^ num12 >> 7);
          num12 += (num10 >> 19 ^ num10 << 45 ^ num10 >> 61 ^ num10 << 3 ^ num10 >> 6) + num21 + (num13 >> 1 ^ num13 << 63 ^ num13 >> 8 ^ num13 << 56 ^ num13 >> 7);
          num13 += (num11 >> 19 ^ num11 << 45 ^ num11 >> 61 ^ num11 << 3 ^ num11 >> 6) + num22 + (num14 >> 1 ^ num14 << 63 ^ num14 >> 8 ^ num14 << 56 ^ num14 >> 7);
          num14 += (num12 >> 19 ^ num12 << 45 ^ num12 >> 61 ^ num12 << 3 ^ num12 >> 6) + num23 + (num15 >> 1 ^ num15 << 63 ^ num15 >> 8 ^ num15 << 56 ^ num15 >> 7);
          num15 += (num13 >> 19 ^ num13 << 45 ^ num13 >> 61 ^ num13 << 3 ^ num13 >> 6) + num8 + (num16 >> 1 ^ num16 << 63 ^ num16 >> 8 ^ num16 << 56 ^ num16 >> 7);
          num16 += (num14 >> 19 ^ num14 << 45 ^ num14 >> 61 ^ num14 << 3 ^ num14 >> 6) + num9 + (num17 >> 1 ^ num17 << 63 ^ num17 >> 8 ^ num17 << 56 ^ num17 >> 7);
          num17 += (num15 >> 19 ^ num15 << 45 ^ num15 >> 61 ^ num15 << 3 ^ num15 >> 6) + num10 + (num18 >> 1 ^ num18 << 63 ^ num18 >> 8 ^ num18 << 56 ^ num18 >> 7);
          num18 += (num16 >> 19 ^ num16 << 45 ^ num16 >> 61 ^ num16 << 3 ^ num16 >> 6) + num11 + (num19 >> 1 ^ num19 << 63 ^ num19 >> 8 ^ num19 << 56 ^ num19 >> 7);
          num19 += (num17 >> 19 ^ num17 << 45 ^ num17 >> 61 ^ num17 << 3 ^ num17 >> 6) + num12 + (num20 >> 1 ^ num20 << 63 ^ num20 >> 8 ^ num20 << 56 ^ num20 >> 7);
          num20 += (num18 >> 19 ^ num18 << 45 ^ num18 >> 61 ^ num18 << 3 ^ num18 >> 6) + num13 + (num21 >> 1 ^ num21 << 63 ^ num21 >> 8 ^ num21 << 56 ^ num21 >> 7);
          num21 += (num19 >> 19 ^ num19 << 45 ^ num19 >> 61 ^ num19 << 3 ^ num19 >> 6) + num14 + (num22 >> 1 ^ num22 << 63 ^ num22 >> 8 ^ num22 << 56 ^ num22 >> 7);
          num22 += (num20 >> 19 ^ num20 << 45 ^ num20 >> 61 ^ num20 << 3 ^ num20 >> 6) + num15 + (num23 >> 1 ^ num23 << 63 ^ num23 >> 8 ^ num23 << 56 ^ num23 >> 7);
          // Last window word: its fifteen-back term is the num8 just updated, wrapping the window
          // around.
          num23 += (num21 >> 19 ^ num21 << 45 ^ num21 >> 61 ^ num21 << 3 ^ num21 >> 6) + num16 + (num8 >> 1 ^ num8 << 63 ^ num8 >> 8 ^ num8 << 56 ^ num8 >> 7);
        }
        else
          break;
      }
      // The block's result is added to the chaining state rather than replacing it, so each block
      // builds on all earlier ones.
      this.state0 += num0;
      this.state1 += num1;
      this.state2 += num2;
      this.state3 += num3;
      this.state4 += num4;
      this.state5 += num5;
      this.state6 += num6;
      this.state7 += num7;
    }

    /// <summary>
    /// Writes the eight state words as 64 big-endian bytes, state0 first, starting at offset, so
    /// output needs offset + 64 bytes. After HashIterations the state is the final iterated digest,
    /// so this emits it directly.
    /// </summary>
    protected override void WriteDigest(byte[] output, int offset)
    {
      ArrayUtil.WriteBigEndian(output, offset, this.state0);
      ArrayUtil.WriteBigEndian(output, offset + 8, this.state1);
      ArrayUtil.WriteBigEndian(output, offset + 16, this.state2);
      ArrayUtil.WriteBigEndian(output, offset + 24, this.state3);
      ArrayUtil.WriteBigEndian(output, offset + 32, this.state4);
      ArrayUtil.WriteBigEndian(output, offset + 40, this.state5);
      ArrayUtil.WriteBigEndian(output, offset + 48, this.state6);
      ArrayUtil.WriteBigEndian(output, offset + 56, this.state7);
    }

    /// <summary>
    /// Takes the fast path only when hash is 64 bytes (hash.Length + 4 == 68 matches the 68-byte
    /// counter-plus-digest message) and the counter comes first. Any other length or order goes to
    /// the base implementation. The fast path reads its starting digest from the state words, not
    /// from the contents of hash, and then overwrites hash with the result.
    /// </summary>
    internal override void Iterate(uint iterations, byte[] hash, bool iteratorFirst)
    {
      if (hash.Length + 4 == 68 & iteratorFirst)
      {
        // HashIterations leaves the last digest in the state, and WriteDigest then copies it into
        // hash from index 0, overwriting all 64 bytes.
        this.HashIterations(iterations);
        this.WriteDigest(hash, 0);
      }
      else
        base.Iterate(iterations, hash, iteratorFirst);
    }

    /// <summary>
    /// Zeroes the eight chaining words before the base disposes its own resources, so the last
    /// digest or intermediate state does not stay in this object.
    /// </summary>
    public override void Dispose()
    {
      long num = 0;
      this.state0 = this.state1 = this.state2 = this.state3 = this.state4 = this.state5 = this.state6 = this.state7 = (ulong) num;
      base.Dispose();
    }
  }
}
