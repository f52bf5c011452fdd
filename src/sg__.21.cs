/*
 * Stores text in a char array whose slot 0 holds the current length as a char and whose characters
 * start at index 1, so every member maps a 0-based position p to buffer index p + 1 and a length
 * can never exceed 65535. Growth goes through 뺲 and Reallocate, which keep the old content, while
 * 뺆 replaces the array without copying, so the members that call it rewrite the whole content
 * afterwards. On top of append, insert, replace, trim, search, compare and hash, the struct
 * escapes and unescapes characters in the _xHHHH_ form for XmlWriter output and appends integers
 * and doubles through FormatNumber, which picks a plain, decimal or E-notation layout. Being a
 * struct around one array, an assigned copy shares that array with its source until either side
 * reallocates. A nested run list pairs 16-bit positions with sg_쓸 items.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using RENNOTIA;

internal struct sg_잗 {
    /// <summary>
    /// Equals ushort.MaxValue, the largest count the char length slot can represent.
    /// </summary>
    internal const int dzm = 65535;
    /// <summary>
    /// Shared empty instance built in the static constructor; 뺑 copies it, and the copy carries
    /// EmptyBuffer, whose capacity of zero characters makes the first append reallocate.
    /// </summary>
    internal static sg_잗 dzn;
    /// <summary>
    /// Index 0 is the length, indexes 1..length are the characters; slots beyond the length keep
    /// whatever was written there before.
    /// </summary>
    private char[] buffer;
    /// <summary>
    /// A single-element array used for every empty value; its length slot is 0, and any nonzero
    /// length set on it reallocates because it has no room for a character.
    /// </summary>
    private static readonly char[] EmptyBuffer;
    /// <summary>
    /// Returned by 뺜 for empty content so that no new array is allocated.
    /// </summary>
    private static readonly byte[] EmptyBytes;
    /// <summary>
    /// Returned by 뺆 for empty content so that no new array is allocated.
    /// </summary>
    private static readonly char[] EmptyChars;

    /// <summary>
    /// Inequality is the negation of the ordinal content comparison, so two values differing only
    /// in capacity compare equal.
    /// </summary>
    [SpecialName]
    public static bool 비(sg_잗 left, sg_잗 right) {
        return !left.븹(right);
    }

    /// <summary>
    /// Equality compares length and characters ordinally through the instance 븹(sg_잗).
    /// </summary>
    [SpecialName]
    public static bool 븹(sg_잗 left, sg_잗 right) {
        return left.븹(right);
    }

    /// <summary>
    /// A byte[] matches when its length is the same and each byte equals the char at that position;
    /// a char[] or another sg_잗 is compared ordinally, and any other object gives false.
    /// </summary>
    public override bool Equals(object obj) {
        byte[] array = obj as byte[];
        if (array != null)
            return this.븹(array);
        char[] chArray = obj as char[];
        if (chArray != null)
            return this.븹(chArray);
        if (obj is sg_잗)
            return ((sg_잗) obj).븹(ref this);
        return false;
    }

    /// <summary>
    /// Hashes only indexes 1..length, so the capacity and stale slots past the length never change
    /// the result.
    /// </summary>
    public override int GetHashCode() {
        return sg_앱.븹(this.buffer, 1, this.뻿());
    }

    /// <summary>
    /// Empty content returns the literal empty string without touching the array beyond the length
    /// slot.
    /// </summary>
    public override string ToString() {
        int length = this.뻿();
        if (length <= 0)
            return "";
        return new string(this.buffer, 1, length);
    }

    /// <summary>
    /// Allocates a rounded buffer first, so the 뺆 call inside 빏(byte[]) finds enough room and keeps
    /// it; empty input shares EmptyBuffer.
    /// </summary>
    internal sg_잗(byte[] bytes) {
        int length = bytes.Length;
        if (length != 0) {
            this.buffer = sg_잗.뻓(length);
            this.빏(bytes);
        }
        else
            this.buffer = sg_잗.EmptyBuffer;
    }

    /// <summary>
    /// Same pattern as the byte[] constructor, copying the chars unchanged.
    /// </summary>
    internal sg_잗(char[] chars) {
        int length = chars.Length;
        if (length != 0) {
            this.buffer = sg_잗.뻓(length);
            this.빏(chars);
        }
        else
            this.buffer = sg_잗.EmptyBuffer;
    }

    /// <summary>
    /// Takes count chars from chars starting at offset; a zero count shares EmptyBuffer and reads
    /// nothing from chars.
    /// </summary>
    internal sg_잗(char[] chars, int offset, int count) {
        if (count != 0) {
            this.buffer = sg_잗.뻓(count);
            this.븹(chars, offset, count);
        }
        else
            this.buffer = sg_잗.EmptyBuffer;
    }

    /// <summary>
    /// Starts from EmptyBuffer so that 븹(object) has a non-null array to measure before it replaces
    /// it.
    /// </summary>
    internal sg_잗(object value) {
        this.buffer = sg_잗.EmptyBuffer;
        this.븹(value);
    }

    /// <summary>
    /// Copies length + 1 slots starting at index 0, so the length slot travels with the characters
    /// in one call.
    /// </summary>
    internal sg_잗(ref sg_잗 source) {
        int length = source.뻿();
        if (length != 0) {
            char[] chArray = sg_잗.뻓(length);
            sg_잗.븹(source.buffer, chArray, length + 1);
            this.buffer = chArray;
        }
        else
            this.buffer = sg_잗.EmptyBuffer;
    }

    /// <summary>
    /// Allocates for the given length and copies length + 1 slots from index 0 of source, so slot 0
    /// is taken from source as well.
    /// </summary>
    internal sg_잗(ref sg_잗 source, int length) {
        if (length != 0) {
            char[] chArray = sg_잗.뻓(length);
            sg_잗.븹(source.buffer, chArray, length + 1);
            this.buffer = chArray;
        }
        else
            this.buffer = sg_잗.EmptyBuffer;
    }

    /// <summary>
    /// Writes the length slot, then copies the string into indexes 1..length.
    /// </summary>
    internal sg_잗(string text) {
        int length = text.Length;
        if (length > 0) {
            this.buffer = sg_잗.뻓(length);
            this.buffer[0] = (char) length;
            text.CopyTo(0, this.buffer, 1, length);
        }
        else
            this.buffer = sg_잗.EmptyBuffer;
    }

    /// <summary>
    /// Produces an empty value with room for capacity characters; zero capacity shares EmptyBuffer.
    /// </summary>
    internal sg_잗(int capacity) {
        this.buffer = capacity != 0 ? sg_잗.뻓(capacity) : sg_잗.EmptyBuffer;
    }

    /// <summary>
    /// Index is 0-based and shifted by one to skip the length slot; only the array bounds are
    /// checked, not the current length.
    /// </summary>
    internal char this[int index] {
        get {
            return this.buffer[index + 1];
        }
        set {
            this.buffer[index + 1] = value;
        }
    }

    /// <summary>
    /// Allocates an array sized by 뻈, which always has at least one slot more than length for the
    /// length char.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static char[] 뻓(int length) {
        return new char[sg_잗.뻈(length)];
    }

    /// <summary>
    /// Rounds length + 1 upward to a multiple of 4 on 64-bit processes and of 2 on 32-bit ones:
    /// length 5 gives 8 slots on 64-bit and 6 on 32-bit, both holding the length slot plus at least
    /// 5 characters.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static int 뻈(int length) {
        if (IntPtr.Size != 4)
            return length + 4 & -4;
        return length + 2 & -2;
    }

    /// <summary>
    /// True for characters that must be written as _xHHHH_: codes 0 to 31 except tab (9) and line
    /// feed (10), the surrogate range 55296 to 57343, and 65534 and 65535; carriage return 13 is
    /// therefore escaped.
    /// </summary>
    internal static bool 빰(char ch) {
        if ((int) ch <= 31) {
            if ((int) ch == 9 || (int) ch == 10)
                return false;
            return true;
        }
        if ((int) ch < 55296)
            return false;
        if ((int) ch > 57343 && (int) ch < 65534)
            return false;
        return true;
    }

    /// <summary>
    /// True when text holds at index the seven-character pattern underscore, x, four hex digits,
    /// underscore; the index + 7 bound check runs before the later characters are read.
    /// </summary>
    internal static bool 븹(string text, int index) {
        if ((int) text[index] == 95 && index + 7 <= text.Length && ((int) text[index + 1] == 120 && (int) text[index + 6] == 95) && (sg_잗.빥(text[index + 2]) && sg_잗.빥(text[index + 3]) && (sg_잗.빥(text[index + 4]) && sg_잗.빥(text[index + 5]))))
            return true;
        return false;
    }

    /// <summary>
    /// Writes count characters from the 0-based offset; if any of them needs escaping or already
    /// looks like _xHHHH_, the escaped form from 뽁 is written, otherwise the raw characters go
    /// straight to WriteChars.
    /// </summary>
    internal void 비(XmlWriter writer, int offset, int count) {
        int end = count + offset;
        for (int index = offset + 1; index <= end; index++) {
            char ch = this.buffer[index];
            if (sg_잗.빰(ch) || ch == '_' && index + 6 <= end && this.buffer[index + 1] == 'x' && this.buffer[index + 6] == '_' && sg_잗.빥(this.buffer[index + 2]) && sg_잗.빥(this.buffer[index + 3]) && sg_잗.빥(this.buffer[index + 4]) && sg_잗.빥(this.buffer[index + 5])) {
                // When the range covers the whole value, 뽁 is run on this instance; otherwise a
                // temporary sg_잗 is built from the range so that 뽁 sees only those characters.
                if (offset == 0 && end == this.뻿()) {
                    writer.WriteString(this.뽁());
                    return;
                }
                writer.WriteString(new sg_잗(this.buffer, offset + 1, end - offset).뽁());
                return;
            }
        }
        // A zero count writes nothing because WriteChars is skipped.
        if (end <= offset)
            return;
        writer.WriteChars(this.buffer, offset + 1, end - offset);
    }

    /// <summary>
    /// Writes the raw characters with no escaping; empty content makes no writer call.
    /// </summary>
    internal void 븹(XmlWriter writer) {
        int length = this.뻿();
        if (length == 0)
            return;
        writer.WriteChars(this.buffer, 1, length);
    }

    /// <summary>
    /// Writes count raw characters from the 0-based offset; zero count makes no writer call.
    /// </summary>
    internal void 븹(XmlWriter writer, int offset, int count) {
        if (count == 0)
            return;
        writer.WriteChars(this.buffer, offset + 1, count);
    }

    /// <summary>
    /// Returns the same string instance when nothing needs escaping, and builds a temporary sg_잗
    /// only when 뺆 finds work.
    /// </summary>
    internal static string 뺜(string text) {
        if (!sg_잗.뺆(text))
            return text;
        return new sg_잗(text).뽁();
    }

    /// <summary>
    /// Decodes _xHHHH_ sequences; a string without "_x" is returned unchanged, with no allocation.
    /// </summary>
    internal static string 뺑(string text) {
        if (text.IndexOf("_x") < 0)
            return text;
        // A copy of the shared empty instance; its first append reallocates, so the shared
        // EmptyBuffer keeps length 0.
        sg_잗 decoded = sg_잗.dzn;
        decoded.빻(text);
        return decoded.ToString();
    }

    /// <summary>
    /// Accepts 0-9, A-F and a-f by range tests; characters between the ranges, such as ':' or 'G',
    /// fall through to false.
    /// </summary>
    internal static bool 빥(char ch) {
        if ((int) ch >= 97)
            return (int) ch <= 102;
        if ((int) ch >= 65)
            return (int) ch <= 70;
        if ((int) ch <= 57)
            return (int) ch >= 48;
        return false;
    }

    /// <summary>
    /// True when the first or the last character is whitespace; empty content gives false.
    /// </summary>
    internal bool 뽌() {
        int length = this.뻿();
        if (length != 0) {
            if (char.IsWhiteSpace(this.buffer[1]))
                return true;
            if (char.IsWhiteSpace(this.buffer[length]))
                return true;
        }
        return false;
    }

    /// <summary>
    /// True when any character needs escaping or any position starts an _xHHHH_ pattern, which 뽁
    /// would rewrite.
    /// </summary>
    internal static bool 뺆(string text) {
        for (int index = 0; index < text.Length; ++index) {
            if (sg_잗.빰(text[index]) || sg_잗.븹(text, index))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns ToString unchanged until the first character that needs escaping; from there it
    /// builds the result in a StringBuilder, copying the untouched prefix first.
    /// </summary>
    internal string 뽁() {
        int length = this.뻿();
        for (int index = 1; index <= length; index++) {
            char ch = this.buffer[index];
            // The pattern test uses buffer indexes, so index + 6 <= length means the closing
            // underscore still lies inside the content.
            if (sg_잗.빰(ch) || ch == '_' && index + 6 <= length && this.buffer[index + 1] == 'x' && this.buffer[index + 6] == '_' && sg_잗.빥(this.buffer[index + 2]) && sg_잗.빥(this.buffer[index + 3]) && sg_잗.빥(this.buffer[index + 4]) && sg_잗.빥(this.buffer[index + 5])) {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(this.buffer, 1, index - 1);
                while (true) {
                    // A flagged character becomes _x plus four lowercase hex digits plus an
                    // underscore, most significant nibble first: code 1 becomes _x0001_. An
                    // existing _xHHHH_ has only its underscore replaced by _x005f_, so "_x0041_"
                    // becomes "_x005f_x0041_" and decoding restores the literal text.
                    if (sg_잗.빰(ch)) {
                        stringBuilder.Append("_x");
                        stringBuilder.Append(sg_잗.뺽(ch >> 12));
                        stringBuilder.Append(sg_잗.뺽(ch >> 8 & 15));
                        stringBuilder.Append(sg_잗.뺽(ch >> 4 & 15));
                        stringBuilder.Append(sg_잗.뺽(ch & 15));
                        stringBuilder.Append('_');
                    } else if (ch == '_' && index + 6 <= length && this.buffer[index + 1] == 'x' && this.buffer[index + 6] == '_' && sg_잗.빥(this.buffer[index + 2]) && sg_잗.빥(this.buffer[index + 3]) && sg_잗.빥(this.buffer[index + 4]) && sg_잗.빥(this.buffer[index + 5]))
                        stringBuilder.Append("_x005f_");
                    else
                        stringBuilder.Append(ch);
                    // The loop continues through every remaining character, escaping each one as
                    // needed, until the index passes the length.
                    if (++index > length)
                        break;
                    ch = this.buffer[index];
                }
                return stringBuilder.ToString();
            }
        }
        return this.ToString();
    }

    /// <summary>
    /// Maps 0-9 to '0'-'9' and 10-15 to lowercase 'a'-'f' (87 + 10 is 97).
    /// </summary>
    internal static char 뺽(int digit) {
        if (digit >= 10)
            return (char) (87 + digit);
        return (char) (48 + digit);
    }

    /// <summary>
    /// Returns the value of a hex digit in either case, or -1 for anything else.
    /// </summary>
    internal static int 빚(char ch) {
        if ((int) ch >= 48) {
            if ((int) ch <= 57)
                return (int) ch - 48;
            if ((int) ch <= 70) {
                if ((int) ch >= 65)
                    return 10 + ((int) ch - 65);
            }
            else if ((int) ch <= 102 && (int) ch >= 97)
                return 10 + ((int) ch - 97);
        }
        return -1;
    }

    /// <summary>
    /// Decodes _xHHHH_ sequences in place, shrinking the content; the text can only get shorter, so
    /// no reallocation happens.
    /// </summary>
    internal void 뼶() {
        char[] chArray = this.buffer;
        int length = (int) chArray[0];
        int index = 1;
        while (index + 6 <= length) {
            // Only underscore, x and closing underscore are checked here; the hex digits are
            // validated inside the compaction loop, which copies invalid sequences unchanged.
            if ((int) chArray[index] == 95 && (int) chArray[index + 1] == 120 && (int) chArray[index + 6] == 95) {
                // target is the write position; from the first match on, every character is moved
                // left over the space freed by decoded sequences.
                int target = index;
                do {
                    if (index + 6 <= length && (int) chArray[index] == 95 && (int) chArray[index + 1] == 120 && (int) chArray[index + 6] == 95) {
                        int code = 0;
                        // Once any digit gives -1 the accumulated code stays negative, because the
                        // sign bit survives the shift and OR, so only four valid digits produce
                        // code >= 0.
                        for (int digit = 2; digit < 6; ++digit)
                            code = code << 4 | sg_잗.빚(chArray[index + digit]);
                        if (code >= 0) {
                            chArray[target++] = (char) code;
                            index += 7;
                            continue;
                        }
                    }
                    chArray[target++] = chArray[index++];
                }
                while (index <= length);
                // New length: with "a_x0041_b" (length 9) the match at 2 writes 'A' at 2, 'b'
                // moves to 3, target ends at 4 and the length becomes 3, giving "aAb". The outer
                // loop then ends because index already passed the old length.
                chArray[0] = (char) (target - 1);
            }
            ++index;
        }
    }

    /// <summary>
    /// Appends count characters of text from start, decoding each valid _xHHHH_ into one character;
    /// an "_x" not followed by a valid sequence is copied as the two literal characters and the
    /// scan resumes after them.
    /// </summary>
    internal void 빏(string text, int start, int count) {
        int length = this.뻿();
        while (count != 0) {
            int found = -1;
            // Fewer than 7 remaining characters cannot hold a sequence, so the search is skipped
            // and the rest is copied.
            if (count >= 7)
                found = text.IndexOf("_x", start);
            // IndexOf searches to the end of text, so a match whose seven characters would pass
            // start + count is treated as not found.
            if (found < 0 || found - start + 7 > count) {
                this.뺲(length + count);
                text.CopyTo(start, this.buffer, length + 1, count);
                return;
            }
            // Characters before the match are copied first; length is tracked locally so later
            // writes land after them.
            int plain = found - start;
            if (plain != 0) {
                this.뺲(length + plain);
                text.CopyTo(start, this.buffer, length + 1, plain);
                start += plain;
                count -= plain;
                length += plain;
            }
            // Example: "ab_x0020_c" appends "ab", then one space decoded from 0020, then "c".
            if ((int) text[found + 6] == 95) {
                int code = 0;
                for (int digit = 2; digit < 6; ++digit)
                    code = code << 4 | sg_잗.빚(text[found + digit]);
                if (code >= 0) {
                    this.빏((char) code);
                    ++length;
                    start += 7;
                    count -= 7;
                    continue;
                }
            }
            // Falls back to literal "_x" when the closing underscore is missing or a digit is not
            // hex; advancing by 2 lets a sequence starting inside the rejected text still be
            // found.
            this.빰("_x");
            start += 2;
            count -= 2;
            length += 2;
        }
    }

    internal void 빻(string text) {
        this.빏(text, 0, text.Length);
    }

    /// <summary>
    /// Exposes the raw array, including the length slot and stale slots past the length.
    /// </summary>
    [SpecialName]
    internal char[] 뼫() {
        return this.buffer;
    }

    /// <summary>
    /// Replaces the array as given; the caller must supply one whose slot 0 is a valid length.
    /// </summary>
    [SpecialName]
    internal void 빚(char[] chars) {
        this.buffer = chars;
    }

    /// <summary>
    /// True when every character in the 0-based range fits in a byte; the characters are ORed four
    /// at a time and the OR is compared with 255.
    /// </summary>
    internal bool 빻(int start, int count) {
        int bits = 0;
        int index = start + 1;
        int end = count + start;
        for (; index + 3 <= end; index += 4)
            bits |= (int) this.buffer[index] | (int) this.buffer[index + 1] | (int) this.buffer[index + 2] | (int) this.buffer[index + 3];
        // After the loop 0 to 3 characters remain and end - index is one less than that: -1 means
        // none (default), 0 means one, 1 two, 2 three. With start 0 and count 6 the loop covers
        // 1..4 and case 1 checks 5 and 6.
        switch (end - index) {
            case 0:
                return (bits | (int) this.buffer[index]) <= (int) byte.MaxValue;
            case 1:
                return (bits | (int) this.buffer[index] | (int) this.buffer[index + 1]) <= (int) byte.MaxValue;
            case 2:
                return (bits | (int) this.buffer[index] | (int) this.buffer[index + 1] | (int) this.buffer[index + 2]) <= (int) byte.MaxValue;
            default:
                return bits <= (int) byte.MaxValue;
        }
    }

    /// <summary>
    /// Tests the whole content; 뺑 uses this to choose between a byte[] and a char[] result.
    /// </summary>
    [SpecialName]
    internal bool 뼠() {
        return this.빻(0, this.뻿());
    }

    /// <summary>
    /// Reads the length slot, so a default struct with a null array throws here.
    /// </summary>
    [SpecialName]
    internal bool 뼕() {
        return (int) this.buffer[0] == 0;
    }

    /// <summary>
    /// A default struct has a null array; 뺲() and 빚(ref sg_잗) replace it before use.
    /// </summary>
    [SpecialName]
    internal bool 뼊() {
        return this.buffer != null;
    }

    /// <summary>
    /// The length lives in the first char of the array.
    /// </summary>
    [SpecialName]
    internal int 뻿() {
        return (int) this.buffer[0];
    }

    /// <summary>
    /// A length that fits the current array only rewrites slot 0, leaving the new positions with
    /// old contents for the caller to fill; a larger length reallocates to the rounded size and
    /// keeps the old characters.
    /// </summary>
    [SpecialName]
    internal void 뺲(int length) {
        if (length < this.buffer.Length)
            this.buffer[0] = (char) length;
        else
            this.ResizeTo(length);
    }

    internal void 뻴() {
        this.buffer[0] = char.MinValue;
    }

    /// <summary>
    /// Appends one character, writing it at the new last index after the length update or the
    /// reallocation.
    /// </summary>
    internal void 빏(char ch) {
        char[] chArray = this.buffer;
        int length = (int) chArray[0] + 1;
        if (length < chArray.Length) {
            chArray[0] = (char) length;
            chArray[length] = ch;
        }
        else {
            this.ResizeTo(length);
            this.buffer[length] = ch;
        }
    }

    /// <summary>
    /// Appends two characters with one capacity check.
    /// </summary>
    internal void 비(char first, char second) {
        char[] chArray = this.buffer;
        int length = (int) chArray[0] + 2;
        if (length < chArray.Length) {
            chArray[0] = (char) length;
            chArray[length - 1] = first;
            chArray[length] = second;
        }
        else {
            this.ResizeTo(length);
            this.buffer[length - 1] = first;
            this.buffer[length] = second;
        }
    }

    /// <summary>
    /// Appends count copies of ch; a zero count changes nothing.
    /// </summary>
    internal void 비(char ch, int count) {
        int length = this.뻿();
        int newLength = length + count;
        this.뺲(newLength);
        while (length < newLength)
            this.buffer[++length] = ch;
    }

    /// <summary>
    /// Extends the length, then copies count characters from chars starting at offset behind the
    /// old content.
    /// </summary>
    internal void 비(char[] chars, int offset, int count) {
        int length = this.뻿();
        this.뺲(length + count);
        sg_잗.븹(chars, offset, this.buffer, length + 1, count);
    }

    /// <summary>
    /// True when there is at least one character and the first one is not '0'.
    /// </summary>
    [SpecialName]
    internal bool 뻩() {
        if (this.뻿() >= 1)
            return (int) this.buffer[1] != 48;
        return false;
    }

    /// <summary>
    /// True when sg_웜.뺽 accepts every character; empty content gives true.
    /// </summary>
    [SpecialName]
    internal bool 뻞() {
        char[] chArray = this.buffer;
        char length = chArray[0];
        for (int index = 1; index <= (int) length; index++) {
            if (!sg_웜.뺽(chArray[index]))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Appends digits of number.뾙() using the count from sg_뻈.븹, then 뾎() '0' characters after
    /// them.
    /// </summary>
    internal void 븹(sg_빥<ulong> number, sg_웜 culture, int digits) {
        number.빰(digits);
        number.븹(sg_뻈.l.빥);
        int digitCount = sg_뻈.븹(number.뾙());
        int length = this.뻿();
        this.뺲(length + digitCount + number.뾎());
        char[] chArray = this.buffer;
        sg_잗.WriteDigits(chArray, length, digitCount, number.뾙());
        for (int index = 1; index <= number.뾎(); index++)
            chArray[length + digitCount + index] = '0';
    }

    /// <summary>
    /// Formats with at most 15 significant digits, plain layout up to 21 integer digits, and at
    /// most 20 fraction digits before switching to E notation.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 빏(double value, sg_웜 culture) {
        this.븹(value, culture, 15, 21, 20);
    }

    /// <summary>
    /// Same limits as the 15-digit variant but keeps up to 17 significant digits.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 비(double value, sg_웜 culture) {
        this.븹(value, culture, 17, 21, 20);
    }

    /// <summary>
    /// 15 significant digits with lower plain-layout limits of 20 integer digits and 19 fraction
    /// digits.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 븹(double value, sg_웜 culture) {
        this.븹(value, culture, 15, 20, 19);
    }

    /// <summary>
    /// Converts value to a decimal mantissa and exponent and hands them to FormatNumber with the
    /// given limits.
    /// </summary>
    internal void 븹(double value, sg_웜 culture, int digits = 15, int maxIntegerDigits = 21, int maxLeadingZeros = 20) {
        // -0.0 compares equal to 0.0, so negative zero also produces "0".
        if (value == 0.0) {
            this.빏('0');
        } else {
            sg_빥<ulong> sgUlong;
            int digitCount;
            // At 15 digits or fewer the value is converted and then rounded down to the requested
            // digit count, recounting digits because rounding can carry into a new digit; larger
            // requests use the conversion with the extra flag and no rounding here.
            if (digits <= 15) {
                sg_빥<ulong>.븹(value, out sgUlong);
                sgUlong.븹(true);
                digitCount = sg_뻈.비(sgUlong.뾙()) + 1;
                if (digitCount > digits) {
                    sgUlong.븹(digitCount - digits, sg_뻈.l.빥, true);
                    digitCount = sg_뻈.비(sgUlong.뾙()) + 1;
                }
            } else {
                sg_빥<ulong>.븹(value, out sgUlong, true);
                digitCount = sg_뻈.비(sgUlong.뾙()) + 1;
            }
            this.FormatNumber<ulong>(ref sgUlong, culture, digits, maxIntegerDigits, maxLeadingZeros, digitCount);
        }
    }

    /// <summary>
    /// Appends NaN, infinities and negative zero through the special-value writer with the short
    /// infinity symbols, zero as "0", and other values with up to 17 digits before E notation.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 비(double value) {
        sg_빥<ulong> sgUlong;
        sg_빥<ulong>.븹(value, out sgUlong, true);
        NumberState numberState = sgUlong.뽌();
        // NumberState is compared through its sbyte value: 0 is zero, 1 is an ordinary number,
        // anything above 1 is a special value.
        if ((sbyte) numberState > 1) {
            this.븹(numberState, true);
        } else {
            if ((sbyte) numberState == 0) {
                this.빏('0');
            } else {
                int digitCount = sg_뻈.비(sgUlong.뾙()) + 1;
                this.FormatNumber<ulong>(ref sgUlong, sg_웜.솩, 17, 17, 4 + digitCount, digitCount);
            }
        }
    }

    /// <summary>
    /// Rounds sgBigInt to at most minDigits significant digits, then formats it; special values use
    /// the word forms because showInf is false.
    /// </summary>
    internal void 븹<T>(sg_빥<T> sgBigInt, sg_웜 number, int minDigits, int maxDigits = 21, int maxMinDigitsForExp = 20) where T : struct, IComparable<T> {
        NumberState numberState = sgBigInt.뽌();
        if ((sbyte) numberState > 1) {
            this.븹(numberState, false);
        } else if ((sbyte) numberState == 0) {
            this.빏('0');
        } else {
            sgBigInt.븹(true);
            int digitCount = sgBigInt.뽸() + 1;
            if (digitCount > minDigits) {
                sgBigInt.븹(digitCount - minDigits, sg_뻈.l.빥, true);
                digitCount = sgBigInt.뽸() + 1;
            }
            this.FormatNumber<T>(ref sgBigInt, number, minDigits, maxDigits, maxMinDigitsForExp, digitCount);
        }
    }

    /// <summary>
    /// Lays out sign, digits and exponent in one of three forms and appends them. digitCount is the
    /// number of mantissa digits, exponent the power of ten applied to them, and pointPosition the
    /// count of digits before the decimal separator.
    /// </summary>
    private void FormatNumber<T>(ref sg_빥<T> bi, sg_웜 num, int digits, int maxIntegerDigits, int maxLeadingZeros, int digitCount) where T : struct, IComparable<T> {
        int negative = bi.뼶() ? 1 : 0;
        int exponent = bi.뾎();
        int pointPosition = digitCount + exponent;
        int length = this.뻿();
        // Plain integer form: digits then exponent zeros, so digits 12 with exponent 3 give
        // "12000", as long as the 5 integer digits stay within maxIntegerDigits.
        if (exponent >= 0 && pointPosition <= maxIntegerDigits) {
            this.뺲(length + negative + digitCount + exponent);
            char[] chArray = this.buffer;
            if (negative != 0)
                chArray[++length] = '-';
            sg_잗.WriteMantissa<T>(chArray, bi.뾙(), digitCount, length);
            // Fills the trailing zeros from the right end back toward the digits.
            while (exponent != 0)
                chArray[length + digitCount + exponent--] = '0';
            return;
        }
        // Decimal form is used while the fraction digit count, -pointPosition + digitCount, stays
        // below maxLeadingZeros.
        if (exponent < 0 && -pointPosition + digitCount < maxLeadingZeros) {
            // Digits are written one slot to the right, the integer part is moved left by one and
            // the culture separator from num.뺑() fills the gap: digits 12345 with exponent -2 give
            // "123" separator "45".
            if (pointPosition > 0) {
                this.뺲(length + negative + digitCount + 1);
                char[] chArray = this.buffer;
                if (negative != 0)
                    chArray[++length] = '-';
                sg_잗.WriteMantissa<T>(chArray, bi.뾙(), digitCount, length + 1);
                // Shifts exactly pointPosition digits left into the slot freed at the front.
                for (int index = 1; index <= pointPosition; ++index)
                    chArray[length + index] = chArray[length + index + 1];
                chArray[length + pointPosition + 1] = num.뺑();
                return;
            }
            // Value below one: "0", separator, -pointPosition zeros, then the digits; digits 5
            // with exponent -3 give pointPosition -2 and "0" separator "005".
            this.뺲(length + negative + 2 + -pointPosition + digitCount);
            char[] zeroArray = this.buffer;
            if (negative != 0)
                zeroArray[++length] = '-';
            zeroArray[++length] = '0';
            zeroArray[++length] = num.뺑();
            while (pointPosition++ < 0)
                zeroArray[++length] = '0';
            sg_잗.WriteMantissa<T>(zeroArray, bi.뾙(), digitCount, length);
            return;
        }
        // E notation: exponent becomes the power of ten of the leading digit, so digits 12345 with
        // exponent 20 become exponent 24 and print "1" separator "2345E+24".
        exponent += digitCount - 1;
        char exponentSign = '+';
        if (exponent < 0) {
            exponent = -exponent;
            exponentSign = '-';
        }
        // The separator is written only when more than one digit follows, so a single digit prints
        // as "1E+05".
        int hasPoint = digitCount > 1 ? 1 : 0;
        int mantissaEnd = length + negative + digitCount + hasPoint + 2;
        // The exponent always has at least two digits and gets a third from 100 on.
        int exponentDigits = exponent >= 100 ? 3 : 2;
        this.뺲(mantissaEnd + exponentDigits);
        char[] expArray = this.buffer;
        if (negative != 0)
            expArray[++length] = '-';
        // Mantissa is written one slot right when a separator is needed; the first digit is then
        // moved left and the separator placed after it.
        sg_잗.WriteMantissa<T>(expArray, bi.뾙(), digitCount, length + hasPoint);
        if (hasPoint != 0) {
            expArray[length + 1] = expArray[length + 2];
            expArray[length + 2] = num.뺑();
        }
        length += digitCount + hasPoint;
        expArray[++length] = 'E';
        expArray[++length] = exponentSign;
        // Each exponent digit is converted by adding 48, the code of '0'.
        if (exponent >= 100)
            expArray[++length] = (char) (exponent / 100 + 48);
        expArray[++length] = (char) (exponent / 10 % 10 + 48);
        expArray[++length] = (char) (exponent % 10 + 48);
    }

    /// <summary>
    /// Uses the default minimum digit count from sg_빥&lt;T&gt;.뻈() with limits 21 and 20.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 비<T>(sg_빥<T> number, sg_웜 culture) where T : struct, IComparable<T> {
        this.븹<T>(number, culture, sg_빥<T>.뻈(), 21, 20);
    }

    /// <summary>
    /// Shortest-style path: special values use the symbols, zero prints "0", other values keep at
    /// least sg_뺑&lt;T&gt;.비() digits.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 븹<T>(sg_빥<T> number, sg_웜 culture) where T : struct, IComparable<T> {
        NumberState numberState = number.뽌();
        if ((sbyte) numberState > 1) {
            this.븹(numberState, true);
        } else {
            if ((sbyte) numberState == 0) {
                this.빏('0');
            } else {
                number.븹(true);
                int digitCount = number.뽸() + 1;
                // E notation starts once the integer part exceeds 17 digits or the fraction needs
                // 4 + digitCount or more digits, the latter capped at 21.
                this.FormatNumber<T>(ref number, culture, Math.Max(sg_뺑<T>.비(), digitCount), 17, Math.Min(4 + digitCount, 21), digitCount);
            }
        }
    }

    /// <summary>
    /// NegativeZero prints "-0"; infinities print "∞" or "-∞" when showInf is true and the
    /// spelled-out words otherwise; every other state prints "NaN".
    /// </summary>
    internal void 븹(NumberState numberState, bool showInf) {
        switch (numberState) {
            case NumberState.NegativeZero:
                this.빰("-0");
                break;
            case NumberState.NegativeInfinity:
                if (showInf) {
                    this.비('-', '∞');
                    break;
                } else {
                    this.빰("-Infinity");
                    break;
                }
            case NumberState.PositiveInfinity:
                if (showInf) {
                    this.빏('∞');
                    break;
                } else {
                    this.빰("Infinity");
                    break;
                }
            default:
                this.빰("NaN");
                break;
        }
    }

    /// <summary>
    /// Shortcut that formats with the shared sg_웜.솩 culture.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 비<T>(sg_빥<T> number) where T : struct, IComparable<T> {
        this.븹<T>(number, sg_웜.솩);
    }

    /// <summary>
    /// Shortcut that rounds to the default digit count with the shared sg_웜.솩 culture.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 븹<T>(sg_빥<T> number) where T : struct, IComparable<T> {
        this.비<T>(number, sg_웜.솩);
    }

    /// <summary>
    /// Appends value as an integer: when 14 - number.뽗() is negative, the number is adjusted by
    /// that amount and as many '0' characters are appended after the digits; otherwise no zeros are
    /// added.
    /// </summary>
    internal void 븹(double value) {
        sg_빥<ulong> number = new sg_빥<ulong>(value, false);
        int shift = 14 - number.뽗();
        if (shift < 0) {
            number.빰(shift);
        } else {
            shift = 0;
        }
        number.뺲();
        if (number.뽁()) {
            this.빏('0');
        } else {
            int signLength = number.뼶() ? 1 : 0;
            int digitCount = number.뽸() + 1;
            int length = this.뻿();
            this.뺲(length + signLength + digitCount + -shift);
            char[] chArray = this.buffer;
            if (signLength != 0)
                chArray[++length] = '-';
            sg_잗.WriteDigits(chArray, length, digitCount, sg_빥<ulong>.뺲(number));
            // shift counts up to zero, writing one zero per step from the right end back toward
            // the digits.
            while (shift < 0)
                chArray[length + digitCount + -shift++] = '0';
        }
    }

    /// <summary>
    /// Formats format.dte to fit a width of format.뺆() characters, choosing decimal or E notation
    /// and rounding until the digits fit, then reports the result through format.빰.
    /// </summary>
    internal void 븹(sg_웜 culture, ref sg_씃.sy format) {
        sg_빥<ulong> number = format.dte;
        int scientificDigits;
        int digitCount;
        int exponent;
        bool scientific = false;
        // Each pass recomputes digits and exponent, because rounding can carry and add a digit or
        // raise the exponent.
        while (true) {
            digitCount = number.뽸() + 1;
            exponent = digitCount - 1 + number.뾎();
            // Digits that E notation leaves room for: the width minus 4 for 'E', the sign and two
            // exponent digits, minus one when sg_뻈.빥(exponent) reaches 100.
            scientificDigits = format.뺆() - (4 + (sg_뻈.빥(exponent) >= 100 ? 1 : 0));
            // One more character goes to the separator when more than one digit is kept.
            if (scientificDigits > 1)
                --scientificDigits;
            int available = format.뺆();
            if (exponent >= 0) {
                // An integer part wider than the field cannot be shown in decimal form.
                if (exponent >= format.뺆()) {
                    scientific = true;
                    break;
                }
                // A fraction needs a separator, which costs one character of the width.
                if (number.뾎() < 0 && available > digitCount + number.뾎())
                    --available;
            } else {
                // "0", the separator and -exponent - 1 leading zeros cost 1 - exponent characters:
                // width 8 with exponent -3 leaves 4 digits, as in "0.001234".
                available += exponent - 1;
                if (available < digitCount) {
                    // E notation wins when it keeps more digits than the decimal form would.
                    if (available < scientificDigits && scientificDigits > 0) {
                        scientific = true;
                        break;
                    }
                    // With no room for any digit the value is rounded at the last visible place; a
                    // nonzero result is retried, otherwise "0" is written and 1 is passed to
                    // format.빰.
                    if (available <= 0) {
                        if (available == 0) {
                            number.비(-exponent - 1, sg_뻈.l.빥);
                            if (!number.뽁())
                                continue;
                        }
                        this.빏('0');
                        format.빰(1);
                        return;
                    }
                }
            }
            if (available >= digitCount)
                break;
            // Drops the digits that do not fit, rounding, and retries the layout.
            number.븹(digitCount - available, sg_뻈.l.빥, true);
        }
        if (!scientific) {
            // int.MaxValue limits keep FormatNumber out of E notation, which this method has
            // already ruled out.
            this.FormatNumber<ulong>(ref number, culture, digitCount + Math.Max(number.뾎(), 0), int.MaxValue, int.MaxValue, digitCount);
            format.빰(this.뻿() - format.빻());
            return;
        }
        // With no room for even one E-notation digit nothing is appended and 0 is reported.
        if (scientificDigits < 1) {
            format.빰(0);
            return;
        }
        if (digitCount > scientificDigits) {
            number.븹(digitCount - scientificDigits, sg_뻈.l.빥, true);
            digitCount = number.뽸() + 1;
            // With one digit left, a carry that lifts an exponent of 99 to 100 would need a third
            // exponent digit that was not counted, so 0 is reported instead.
            if (scientificDigits == 1 && sg_뻈.빥(number.뾎()) == 100 && sg_뻈.빥(exponent) == 99) {
                format.빰(0);
                return;
            }
        }
        // int.MinValue limits make both plain-layout tests in FormatNumber fail, forcing E
        // notation.
        this.FormatNumber<ulong>(ref number, culture, digitCount, int.MinValue, int.MinValue, digitCount);
        format.빰(this.뻿() - format.빻());
    }

    /// <summary>
    /// Appends the decimal digits of uintValue; Math.Max keeps at least one digit so zero prints
    /// "0".
    /// </summary>
    internal void 븹(uint uintValue) {
        int digitCount = Math.Max(1, sg_뻈.븹(uintValue) + 1);
        int length = this.뻿();
        this.뺲(length + digitCount);
        sg_잗.WriteDigits(this.buffer, length, digitCount, uintValue);
    }

    /// <summary>
    /// Appends the decimal form of intValue with a leading '-' for negatives.
    /// </summary>
    internal void 뺧(int intValue) {
        int signLength = 0;
        if (intValue < 0) {
            // int.MinValue has no positive int counterpart, so its text is appended directly.
            if (intValue == int.MinValue) {
                this.빰("-2147483648");
                return;
            } else {
                signLength = 1;
                intValue = -intValue;
            }
        }
        int digitCount = Math.Max(1, sg_뻈.븹((uint) intValue) + 1);
        int length = this.뻿();
        this.뺲(length + signLength + digitCount);
        if (signLength != 0)
            this.buffer[++length] = '-';
        sg_잗.WriteDigits(this.buffer, length, digitCount, (uint) intValue);
    }

    /// <summary>
    /// Writes digits right to left ending at chars[offset + digitCount], then pads the left with
    /// '0' until digitCount reaches zero: 7 with digitCount 3 gives "007". digitCount must be at
    /// least the value's digit count.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void WriteDigits(char[] chars, int offset, int digitCount, uint value) {
        while (value >= 10U) {
            uint num = value;
            value /= 10U;
            chars[offset + digitCount--] = (char) (num - value * 10U + 48U);
        }
        // The last digit is written even for zero, so 0 with digitCount 1 gives "0".
        chars[offset + digitCount--] = (char) (value + 48U);
        while (digitCount != 0)
            chars[offset + digitCount--] = '0';
    }

    /// <summary>
    /// Appends '-' before negating, then formats the magnitude with the ulong overload.
    /// </summary>
    internal void 븹(long longValue) {
        if (longValue < 0L) {
            this.빏('-');
            longValue = -longValue;
        }
        this.븹((ulong) longValue);
    }

    /// <summary>
    /// Uses the digit count from sg_뺑&lt;ulong&gt;.빰.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 븹(ulong longValue) {
        this.븹(longValue, sg_뺑<ulong>.빰(longValue));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 븹(ulong longValue, int digitCount) {
        int length = this.뻿();
        this.뺲(length + digitCount);
        sg_잗.WriteDigits(this.buffer, length, digitCount, longValue);
    }

    /// <summary>
    /// Writes a mantissa of type T into chars; ulong, sg_뻓 and sg_뻞 are handled, and any other type
    /// writes nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void WriteMantissa<T>(char[] chars, T value, int digitCount, int offset) where T : struct, IComparable<T> {
        if (typeof (T) == typeof (ulong)) {
            sg_잗.WriteDigits(chars, offset, digitCount, (ulong) (object) value);
        } else if (typeof (T) == typeof (sg_뻓)) {
            sg_뻓 sgLongLong = (sg_뻓) (object) value;
            // Wide values are divided by 10^19, the largest power of ten a ulong holds; each
            // remainder fills a 19-digit zero-padded block at the right end.
            while (sgLongLong.asr != 0UL) {
                ulong remainder;
                sgLongLong.븹(10000000000000000000UL, out remainder);
                digitCount -= 19;
                sg_잗.WriteDigits(chars, offset + digitCount, 19, remainder);
            }
            sg_잗.WriteDigits(chars, offset, digitCount, sgLongLong.ass);
        } else {
            // For sg_뻞 the loop continues while 뼫() is above 1, then the rest is written from 뽢().
            if (!(typeof (T) == typeof (sg_뻞)))
                return;
            sg_뻞 sgLongLong = (sg_뻞) (object) value;
            while (sgLongLong.뼫() > 1U) {
                ulong remainder;
                sgLongLong.븹(10000000000000000000UL, out remainder, true);
                digitCount -= 19;
                sg_잗.WriteDigits(chars, offset + digitCount, 19, remainder);
            }
            sg_잗.WriteDigits(chars, offset, digitCount, sgLongLong.뽢());
        }
    }

    /// <summary>
    /// Same right-to-left layout as the uint version; on 64-bit processes it divides the ulong
    /// directly.
    /// </summary>
    private static void WriteDigits(char[] chars, int offset, int digitCount, ulong value) {
        if (IntPtr.Size == 8) {
            while (value >= 10UL) {
                ulong num = value;
                value /= 10UL;
                chars[offset + digitCount--] = (char) (num - value * 10UL + 48UL);
            }
            chars[offset + digitCount--] = (char) (value + 48UL);
            while (digitCount != 0)
                chars[offset + digitCount--] = '0';
        } else {
            // On 32-bit processes the value is cut into 9-digit blocks with one ulong division
            // each, so the remaining digits use uint arithmetic: digitCount 20 writes blocks at
            // offsets 11..20 and 2..10 and the top digits at 1.
            if (digitCount > 18) {
                ulong num = value;
                value /= 1000000000UL;
                digitCount -= 9;
                sg_잗.WriteDigits(chars, offset + digitCount, 9, (uint) (num - value * 1000000000UL));
            }
            uint high;
            // After peeling at most 9 more digits the high part fits a uint.
            if (digitCount > 9) {
                high = (uint) (value / 1000000000UL);
                digitCount -= 9;
                sg_잗.WriteDigits(chars, offset + digitCount, 9, (uint) (value - high * 1000000000UL));
            } else
                high = (uint) value;
            sg_잗.WriteDigits(chars, offset, digitCount, high);
        }
    }

    /// <summary>
    /// Appends source wrapped in double quotes, doubling each quote inside it.
    /// </summary>
    internal void 빻(ref sg_잗 source) {
        int length1 = source.뻿();
        char[] chArray1 = source.buffer;
        // Reserves room for the content and two quotes; doubled quotes grow the array through
        // 빏(char) as they appear.
        this.비(this.뻿() + length1 + 2);
        this.빏('"');
        for (int index = 1; index <= length1; ++index) {
            char ch = chArray1[index];
            this.빏(ch);
            if ((int) ch == 34)
                this.빏('"');
        }
        this.빏('"');
    }

    /// <summary>
    /// Appends the content of source; reading source's array before any write keeps this correct
    /// when source shares this array.
    /// </summary>
    internal void 빰(ref sg_잗 source) {
        int length1 = source.뻿();
        int length2 = this.뻿();
        this.뺲(length2 + length1);
        sg_잗.븹(source.buffer, 1, this.buffer, length2 + 1, length1);
    }

    /// <summary>
    /// True when the content is longer than six characters and its first six match the fixed prefix
    /// tested here.
    /// </summary>
    internal bool 뻓() {
        if ((int) this.buffer[0] > 6 && (int) this.buffer[1] == 95 && ((int) this.buffer[2] == 120 && (int) this.buffer[3] == 108) && ((int) this.buffer[4] == 102 && (int) this.buffer[5] == 110))
            return (int) this.buffer[6] == 46;
        return false;
    }

    /// <summary>
    /// Appends source, leaving out that six-character prefix when 뻓 finds it: a 10-character source
    /// with the prefix appends 4 characters starting at its index 7.
    /// </summary>
    internal void 빥(ref sg_잗 source) {
        int start = 1;
        int count = source.뻿();
        if (source.뻓()) {
            count -= 6;
            start = 7;
        }
        int length = this.뻿();
        this.뺲(length + count);
        sg_잗.븹(source.buffer, start, this.buffer, length + 1, count);
    }

    /// <summary>
    /// Appends count characters of source starting at its 0-based offset.
    /// </summary>
    internal void 빏(ref sg_잗 source, int offset, int count) {
        int length = this.뻿();
        this.뺲(length + count);
        sg_잗.븹(source.buffer, offset + 1, this.buffer, length + 1, count);
    }

    /// <summary>
    /// Inserts ',' every three characters counting from the end, covering the characters after the
    /// 0-based start.
    /// </summary>
    internal void 뺜(int start) {
        // The first group has (length - start) mod 3 characters, or 3 when that is 0: "1234567"
        // from 0 puts commas at 1 and 5 and gives "1,234,567".
        int position = (this.뻿() - start) % 3;
        if (position == 0)
            position += 3;

        // Each step moves past three characters and the comma just inserted; the length is reread
        // because every insertion grows it.
        while (start + position < this.뻿()) {
            this.븹(start + position, ',');
            position += 4;
        }
    }

    /// <summary>
    /// Appends the whole string.
    /// </summary>
    internal void 빰(string text) {
        int num = this.뻿();
        int length = text.Length;
        this.뺲(num + length);
        text.CopyTo(0, this.buffer, num + 1, length);
    }

    internal void 비(string text, int offset, int count) {
        int length = this.뻿();
        this.뺲(length + count);
        text.CopyTo(offset, this.buffer, length + 1, count);
    }

    /// <summary>
    /// Appends count chars built from 2 * count bytes taken in little-endian pairs, low byte first.
    /// </summary>
    internal void 빚(byte[] bytes, int offset, int count) {
        int length = this.뻿();
        this.뺲(length + count);
        for (int index = 1; index <= count; ++index) {
            this.buffer[length + index] = (char) ((uint) bytes[offset] | (uint) bytes[offset + 1] << 8);
            offset += 2;
        }
    }

    /// <summary>
    /// Appends count bytes, each widened to a char of the same value.
    /// </summary>
    internal void 빏(byte[] bytes, int offset, int count) {
        int length = this.뻿();
        this.뺲(length + count);
        // Lowering offset by one lets the 1-based loop index address bytes[offset] through
        // bytes[offset + count - 1].
        --offset;
        for (int index = 1; index <= count; ++index)
            this.buffer[length + index] = (char) bytes[offset + index];
    }

    /// <summary>
    /// Appends value as uppercase hex with no leading zeros; negative values are printed as their
    /// uint bit pattern.
    /// </summary>
    internal void 뺑(int value) {
        uint remaining = (uint) value;
        // The +3 >> 2 rounds the count from sg_뻈.비 up to whole four-bit digits, at least one.
        int digitCount = Math.Max(1, sg_뻈.비(remaining) + 1) + 3 >> 2;
        int length = this.뻿();
        this.뺲(length + digitCount);
        char[] chArray = this.뼫();
        do {
            uint digit = remaining & 15U;
            remaining >>= 4;
            // Digits 10-15 become 'A'-'F' because 65 is added after subtracting 10.
            chArray[length + digitCount--] = (char) (digit < 10U ? digit + 48U : digit - 10U + 65U);
        } while (digitCount != 0);
    }

    /// <summary>
    /// Appends the characters to builder; empty content makes no call.
    /// </summary>
    internal void 빚(StringBuilder builder) {
        int length = this.뻿();
        if (length == 0)
            return;
        builder.Append(this.buffer, 1, length);
    }

    /// <summary>
    /// Packs up to four characters into a uint, the first in the lowest 8 bits; this reverses
    /// 븹(uint, int) for byte-sized characters, so chars 1, 2, 3 give 0x030201. Characters beyond
    /// the fourth are ignored.
    /// </summary>
    internal uint 뻈() {
        switch (this.뻿()) {
            case 0:
                return 0;
            case 1:
                return (uint) this.buffer[1];
            case 2:
                return (uint) this.buffer[1] | (uint) this.buffer[2] << 8;
            case 3:
                return (uint) this.buffer[1] | (uint) this.buffer[2] << 8 | (uint) this.buffer[3] << 16;
            default:
                return (uint) this.buffer[1] | (uint) this.buffer[2] << 8 | (uint) this.buffer[3] << 16 | (uint) this.buffer[4] << 24;
        }
    }

    /// <summary>
    /// Capacity in characters, not counting the length slot.
    /// </summary>
    [SpecialName]
    internal int 뺽() {
        return this.buffer.Length - 1;
    }

    /// <summary>
    /// Ensures room for length characters by replacing the array without copying; the old content
    /// is lost and the new length slot is 0, so callers set the length next.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void 뺆(int length) {
        if (length < this.buffer.Length)
            return;
        this.buffer = sg_잗.뻓(length);
    }

    /// <summary>
    /// Copies source into this value, reusing the current array when it has length + 1 slots; it
    /// also works on a default struct with a null array.
    /// </summary>
    internal void 빚(ref sg_잗 source) {
        int length = source.뻿();
        if (length != 0) {
            if (this.buffer == null || this.buffer.Length < length + 1)
                this.buffer = sg_잗.뻓(length);
            sg_잗.븹(source.buffer, this.buffer, length + 1);
        } else if (this.buffer != null)
            this.buffer[0] = char.MinValue;
        else
            this.buffer = sg_잗.EmptyBuffer;
    }

    /// <summary>
    /// Gives a default struct a usable empty array; an existing array is kept.
    /// </summary>
    internal void 뺲() {
        if (this.buffer != null)
            return;
        this.buffer = sg_잗.EmptyBuffer;
    }

    /// <summary>
    /// Removes characters in place: codes 32 to 127 are kept, and any other character is kept only
    /// when its category from sg_웜.뻩 is listed below; of the UnicodeCategory members only Control
    /// is missing from the list.
    /// </summary>
    internal void 뺧() {
        int length = this.뻿();
        int kept = 0;
        int index = 1;
        char ch;
        // Leading characters that stay are already in place, so this loop only counts them;
        // content that is all in range returns without writing.
        while (true) {
            if (index > length)
                return;
            ch = this.buffer[index];
            if ((int) ch < 32 || (int) ch > (int) sbyte.MaxValue)
                break;
            ++kept;
            ++index;
        }
        // From the first out-of-range character on, every kept character is copied down to
        // position kept + 1.
        while (true) {
            if ((int) ch >= 32 && (int) ch <= (int) sbyte.MaxValue) {
                this.buffer[++kept] = ch;
            } else {
                switch (sg_웜.뻩(ch)) {
                    case UnicodeCategory.UppercaseLetter:
                    case UnicodeCategory.LowercaseLetter:
                    case UnicodeCategory.TitlecaseLetter:
                    case UnicodeCategory.ModifierLetter:
                    case UnicodeCategory.OtherLetter:
                    case UnicodeCategory.NonSpacingMark:
                    case UnicodeCategory.SpacingCombiningMark:
                    case UnicodeCategory.EnclosingMark:
                    case UnicodeCategory.DecimalDigitNumber:
                    case UnicodeCategory.LetterNumber:
                    case UnicodeCategory.OtherNumber:
                    case UnicodeCategory.SpaceSeparator:
                    case UnicodeCategory.LineSeparator:
                    case UnicodeCategory.ParagraphSeparator:
                    case UnicodeCategory.Format:
                    case UnicodeCategory.Surrogate:
                    case UnicodeCategory.PrivateUse:
                    case UnicodeCategory.ConnectorPunctuation:
                    case UnicodeCategory.DashPunctuation:
                    case UnicodeCategory.OpenPunctuation:
                    case UnicodeCategory.ClosePunctuation:
                    case UnicodeCategory.InitialQuotePunctuation:
                    case UnicodeCategory.FinalQuotePunctuation:
                    case UnicodeCategory.OtherPunctuation:
                    case UnicodeCategory.MathSymbol:
                    case UnicodeCategory.CurrencySymbol:
                    case UnicodeCategory.ModifierSymbol:
                    case UnicodeCategory.OtherSymbol:
                    case UnicodeCategory.OtherNotAssigned:
                        this.buffer[++kept] = ch;
                        break;
                    default:
                        break;
                }
            }
            // Stops after the last character; the final count becomes the new length.
            if (index == length)
                break;
            ++index;
            ch = this.buffer[index];
        }
        this.buffer[0] = (char) kept;
    }

    /// <summary>
    /// Ordinal comparison returning -1, 0 or 1: the first differing character decides, otherwise
    /// the shorter value sorts first.
    /// </summary>
    internal int 빏(ref sg_잗 other) {
        int length1 = this.뻿();
        int length2 = other.뻿();
        int num = Math.Min(length1, length2);
        for (int index = 1; index <= num; ++index) {
            char ch1 = this.buffer[index];
            char ch2 = other.buffer[index];
            if ((int) ch1 != (int) ch2) {
                if ((int) ch1 <= (int) ch2)
                    return -1;
                return 1;
            }
        }
        if (length1 <= length2) {
            if (length1 >= length2)
                return 0;
            return -1;
        }
        return 1;
    }

    /// <summary>
    /// Culture-aware comparison delegated to the culture object with both character ranges.
    /// </summary>
    internal static int 븹(ref sg_잗 left, ref sg_잗 right, sg_웜 culture) {
        return culture.븹(left.buffer, 1, left.뻿(), right.buffer, 1, right.뻿());
    }

    /// <summary>
    /// Replaces the content with a single character.
    /// </summary>
    internal void 비(char ch) {
        this.뺆(1);
        this.buffer[0] = '\x0001';
        this.buffer[1] = ch;
    }

    /// <summary>
    /// Replaces the content with the bytes widened to chars, four per iteration and then the
    /// remainder.
    /// </summary>
    internal void 빏(byte[] bytes) {
        int length = bytes.Length;
        this.뺆(length);
        int index1 = 0;
        this.buffer[0] = (char) length;
        while (index1 + 4 <= length) {
            this.buffer[index1 + 1] = (char) bytes[index1];
            this.buffer[index1 + 2] = (char) bytes[index1 + 1];
            this.buffer[index1 + 3] = (char) bytes[index1 + 2];
            this.buffer[index1 + 4] = (char) bytes[index1 + 3];
            index1 += 4;
        }
        for (; index1 < length; ++index1)
            this.buffer[index1 + 1] = (char) bytes[index1];
    }

    /// <summary>
    /// Replaces the content with a copy of chars, unrolled by four like the byte version.
    /// </summary>
    internal void 빏(char[] chars) {
        int length = chars.Length;
        this.뺆(length);
        int index1 = 0;
        this.buffer[0] = (char) length;
        while (index1 + 4 <= length) {
            this.buffer[index1 + 1] = chars[index1];
            this.buffer[index1 + 2] = chars[index1 + 1];
            this.buffer[index1 + 3] = chars[index1 + 2];
            this.buffer[index1 + 4] = chars[index1 + 3];
            index1 += 4;
        }
        for (; index1 < length; ++index1)
            this.buffer[index1 + 1] = chars[index1];
    }

    /// <summary>
    /// Replaces the content with count chars from chars starting at offset.
    /// </summary>
    internal void 븹(char[] chars, int offset, int count) {
        this.뺆(count);
        this.buffer[0] = (char) count;
        sg_쇠.븹(chars, offset, this.buffer, 1, count);
    }

    /// <summary>
    /// Passes count slots from index 0 of both arrays, which callers use to include the length
    /// slot.
    /// </summary>
    internal static void 븹(char[] source, char[] destination, int count) {
        sg_쇠.븹(source, destination, count);
    }

    internal static void 븹(char[] source, int sourceIndex, char[] destination, int destinationIndex, int count) {
        sg_쇠.븹(source, sourceIndex, destination, destinationIndex, count);
    }

    /// <summary>
    /// A byte[] is stored widened, a char[] is copied, and anything else is stored as its ToString
    /// text.
    /// </summary>
    internal void 븹(object value) {
        byte[] numArray = value as byte[];
        if (numArray != null) {
            this.빏(numArray);
        } else {
            char[] chars = value as char[];
            if (chars != null) {
                this.빏(chars);
            } else {
                this.빥(value.ToString());
            }
        }
    }

    /// <summary>
    /// Replaces the content with source's, copying the length slot with the characters; empty
    /// source only clears the length.
    /// </summary>
    internal void 비(ref sg_잗 source) {
        int length = source.뻿();
        if (length != 0) {
            this.뺆(length);
            sg_잗.븹(source.buffer, this.buffer, length + 1);
        }
        else
            this.buffer[0] = char.MinValue;
    }

    /// <summary>
    /// Replaces the content with count characters of source from its 0-based offset.
    /// </summary>
    internal void 비(ref sg_잗 source, int offset, int count) {
        this.븹(source.buffer, offset + 1, count);
    }

    internal void 비(sg_잗 source) {
        this.비(ref source);
    }

    /// <summary>
    /// Replaces the content with the string; the caller must keep it within 65535 characters since
    /// the length is cast to char.
    /// </summary>
    internal void 빥(string text) {
        int length = text.Length;
        this.뺆(length);
        this.buffer[0] = (char) length;
        text.CopyTo(0, this.buffer, 1, length);
    }

    /// <summary>
    /// Sets hasDigit for '0'-'9' and hasNewLine for line feed; both flags are only ever set, never
    /// cleared.
    /// </summary>
    internal static void 븹(char ch, ref bool hasNewLine, ref bool hasDigit) {
        if ((int) ch <= 57) {
            if ((int) ch >= 48) {
                hasDigit = true;
                return;
            }
            if ((int) ch == 10)
                hasNewLine = true;
        }
    }

    /// <summary>
    /// Replaces the content with text up to its first NUL character, which cuts the length there,
    /// and updates the two flags for each copied character.
    /// </summary>
    internal void 븹(string text, ref bool hasNewLine, ref bool hasDigit) {
        int length = text.Length;
        this.뺆(length);
        int index = 0;
        while (index < length) {
            char ch = text[index];
            // ++index both counts the copied characters and gives the 1-based slot for the current
            // one.
            if ((int) ch != 0) {
                this.buffer[++index] = ch;
                sg_잗.븹(ch, ref hasNewLine, ref hasDigit);
            } else {
                length = index;
                break;
            }
        }
        this.buffer[0] = (char) length;
    }

    /// <summary>
    /// Replaces the content with text, or empties it when text is null; an existing array is
    /// required in the null case.
    /// </summary>
    internal void 빚(string text) {
        if (text != null) {
            int length = text.Length;
            // The length must survive the cast to ushort, because it is stored in a char slot.
            if ((int) (ushort) length != length)
                throw new ArgumentException("String is too long.");
            this.뺆(length);
            this.buffer[0] = (char) length;
            text.CopyTo(0, this.buffer, 1, length);
        }
        else
            this.buffer[0] = char.MinValue;
    }

    /// <summary>
    /// Replaces the content with the builder's characters.
    /// </summary>
    internal void 빏(StringBuilder builder) {
        int length = builder.Length;
        this.뺆(length);
        this.buffer[0] = (char) length;
        builder.CopyTo(0, this.buffer, 1, length);
    }

    /// <summary>
    /// Replaces the content with count characters of text starting at offset.
    /// </summary>
    internal void 븹(string text, int offset, int count) {
        this.뺆(count);
        this.buffer[0] = (char) count;
        text.CopyTo(offset, this.buffer, 1, count);
    }

    /// <summary>
    /// Replaces the content with count chars decoded from little-endian byte pairs, like the
    /// appending 빚 overload.
    /// </summary>
    internal void 비(byte[] bytes, int offset, int count) {
        this.뺆(count);
        this.buffer[0] = (char) count;
        for (int index = 1; index <= count; ++index) {
            this.buffer[index] = (char) ((uint) bytes[offset] | (uint) bytes[offset + 1] << 8);
            offset += 2;
        }
    }

    /// <summary>
    /// Replaces the content with count bytes widened to chars.
    /// </summary>
    internal void 븹(byte[] bytes, int offset, int count) {
        this.뺆(count);
        this.buffer[0] = (char) count;
        --offset;
        for (int index = 1; index <= count; ++index)
            this.buffer[index] = (char) bytes[offset + index];
    }

    /// <summary>
    /// Stores the low count bytes of value as count characters, lowest byte first; the highest one
    /// takes all remaining bits. Other counts set the length without writing characters.
    /// </summary>
    internal void 븹(uint value, int count) {
        this.뺆(count);
        this.buffer[0] = (char) count;
        switch (count) {
            case 1:
                this.buffer[1] = (char) value;
                break;
            case 2:
                this.buffer[1] = (char) (byte) value;
                this.buffer[2] = (char) (value >> 8);
                break;
            case 3:
                this.buffer[1] = (char) (byte) value;
                this.buffer[2] = (char) (byte) (value >> 8);
                this.buffer[3] = (char) (value >> 16);
                break;
            case 4:
                this.buffer[1] = (char) (byte) value;
                this.buffer[2] = (char) (byte) (value >> 8);
                this.buffer[3] = (char) (byte) (value >> 16);
                this.buffer[4] = (char) (value >> 24);
                break;
        }
    }

    /// <summary>
    /// Copies the characters into bytes, keeping only the low 8 bits of each; bytes must hold at
    /// least the content length.
    /// </summary>
    internal void 비(byte[] bytes) {
        int index1 = 0;
        int length = this.뻿();
        while (index1 + 4 <= length) {
            bytes[index1] = (byte) this.buffer[index1 + 1];
            bytes[index1 + 1] = (byte) this.buffer[index1 + 2];
            bytes[index1 + 2] = (byte) this.buffer[index1 + 3];
            bytes[index1 + 3] = (byte) this.buffer[index1 + 4];
            index1 += 4;
        }
        for (; index1 < length; ++index1)
            bytes[index1] = (byte) this.buffer[index1 + 1];
    }

    /// <summary>
    /// Copies the characters into chars, which must hold at least the content length.
    /// </summary>
    internal void 비(char[] chars) {
        int index1 = 0;
        int length = this.뻿();
        while (index1 + 4 <= length) {
            chars[index1] = this.buffer[index1 + 1];
            chars[index1 + 1] = this.buffer[index1 + 2];
            chars[index1 + 2] = this.buffer[index1 + 3];
            chars[index1 + 3] = this.buffer[index1 + 4];
            index1 += 4;
        }
        for (; index1 < length; ++index1)
            chars[index1] = this.buffer[index1 + 1];
    }

    /// <summary>
    /// Copies count characters from the 0-based start into destination.
    /// </summary>
    internal void 븹(int start, char[] destination, int destinationIndex, int count) {
        sg_잗.븹(this.buffer, start + 1, destination, destinationIndex, count);
    }

    /// <summary>
    /// Replaces the builder's content with this value's characters.
    /// </summary>
    internal void 비(StringBuilder builder) {
        builder.Length = 0;
        int length = this.뻿();
        if (length == 0)
            return;
        builder.Append(this.buffer, 1, length);
    }

    /// <summary>
    /// Removes the character at 0-based index by moving the following characters one slot left:
    /// "abcd" with index 1 becomes "acd".
    /// </summary>
    internal void 빻(int index) {
        int num = this.뻿() - 1;
        this.뺲(num);
        sg_잗.븹(this.buffer, index + 2, this.buffer, index + 1, num - index);
    }

    /// <summary>
    /// Removes count characters at the 0-based index by moving the tail left.
    /// </summary>
    internal void 빰(int index, int count) {
        int num = this.뻿() - count;
        this.뺲(num);
        sg_잗.븹(this.buffer, index + count + 1, this.buffer, index + 1, num - index);
    }

    /// <summary>
    /// Equality with a byte array: same length and each byte equal to the char in the same
    /// position.
    /// </summary>
    internal bool 븹(byte[] bytes) {
        int length = this.뻿();
        if (length != bytes.Length)
            return false;
        int index1 = 0;
        while (index1 + 4 <= length) {
            if ((int) bytes[index1] != (int) this.buffer[index1 + 1] || (int) bytes[index1 + 1] != (int) this.buffer[index1 + 2] || ((int) bytes[index1 + 2] != (int) this.buffer[index1 + 3] || (int) bytes[index1 + 3] != (int) this.buffer[index1 + 4]))
                return false;
            index1 += 4;
        }
        for (; index1 < length; ++index1) {
            if ((int) bytes[index1] != (int) this.buffer[index1 + 1])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Ordinal equality with a char array.
    /// </summary>
    internal bool 븹(char[] chars) {
        int length = this.뻿();
        if (length != chars.Length)
            return false;
        for (int index = 0; index < length; ++index) {
            if ((int) chars[index] != (int) this.buffer[index + 1])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Ordinal equality with another value; capacity and stale slots are not compared.
    /// </summary>
    internal bool 븹(ref sg_잗 other) {
        int length = this.뻿();
        if (length != other.뻿())
            return false;
        for (int index = 1; index <= length; ++index) {
            if ((int) this.buffer[index] != (int) other.buffer[index])
                return false;
        }
        return true;
    }

    internal bool 븹(sg_잗 other) {
        return this.븹(ref other);
    }

    /// <summary>
    /// Ordinal equality with a string.
    /// </summary>
    internal bool 빏(string text) {
        int length = this.뻿();
        if (length != text.Length)
            return false;
        for (int index = 1; index <= length; ++index) {
            if ((int) this.buffer[index] != (int) text[index - 1])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Ordinal equality with the builder's current characters.
    /// </summary>
    internal bool 븹(StringBuilder builder) {
        int length = this.뻿();
        if (length != builder.Length)
            return false;
        for (int index = 1; index <= length; ++index) {
            if ((int) this.buffer[index] != (int) builder[index - 1])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Prefix test in which each character of this value is mapped by culture.비 before comparison
    /// and the prefix is compared as given.
    /// </summary>
    internal bool 븹(sg_웜 culture, string prefix) {
        int length = prefix.Length;
        if (length > this.뻿())
            return false;
        for (int index = 1; index <= length; ++index) {
            if ((int) culture.비(this.buffer[index]) != (int) prefix[index - 1])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Ordinal prefix test; an empty prefix always matches.
    /// </summary>
    internal bool 비(string prefix) {
        int length = prefix.Length;
        if (length > this.뻿())
            return false;
        for (int index = 1; index <= length; ++index) {
            if ((int) this.buffer[index] != (int) prefix[index - 1])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Equality that ignores leading spaces on both sides but keeps trailing ones: "  ab" equals "
    /// ab", while "ab " does not equal "ab".
    /// </summary>
    internal bool 븹(string text) {
        int length1 = this.뻿();
        int num1 = 0;
        while (num1 < length1 && (int) this.buffer[num1 + 1] == 32)
            ++num1;
        int length2 = text.Length;
        int index1 = 0;
        while (index1 < length2 && (int) text[index1] == 32)
            ++index1;
        if (length1 - num1 != length2 - index1)
            return false;
        for (int index2 = 1; index2 + num1 <= length1; ++index2) {
            if ((int) this.buffer[index2 + num1] != (int) text[index2 + index1 - 1])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the 0-based index of the first ch at or after start, or -1.
    /// </summary>
    internal int 븹(char ch, int start) {
        for (int length = this.뻿(); start < length; ++start) {
            if ((int) this.buffer[start + 1] == (int) ch)
                return start;
        }
        return -1;
    }

    /// <summary>
    /// Returns the 0-based position of the first occurrence of other at or after start, or -1, by
    /// comparing at each position; an empty other matches at start while start is within the
    /// length.
    /// </summary>
    internal int 븹(ref sg_잗 other, int start) {
        int length1 = this.뻿();
        int length2 = other.뻿();
        for (; start + length2 <= length1; ++start) {
            int index1 = 1;
            while (true) {
                if (index1 > length2)
                    return start;
                if ((int) this.buffer[start + index1] != (int) other.buffer[index1])
                    break;
                ++index1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Copies the content into a new byte array, keeping the low 8 bits of each char.
    /// </summary>
    internal byte[] 뺜() {
        int length = this.뻿();
        if (length == 0)
            return sg_잗.EmptyBytes;
        byte[] numArray = new byte[length];
        this.비(numArray);
        return numArray;
    }

    /// <summary>
    /// Returns a byte[] when every character fits in a byte and a char[] otherwise.
    /// </summary>
    internal object 뺑() {
        if (this.뼠())
            return (object) this.뺜();
        return (object) this.뺆();
    }

    /// <summary>
    /// Copies the content into a new char array.
    /// </summary>
    internal char[] 뺆() {
        int length = this.뻿();
        if (length == 0)
            return sg_잗.EmptyChars;
        char[] chars = new char[length];
        this.비(chars);
        return chars;
    }

    /// <summary>
    /// Hashes count characters from the 0-based index through sg_앱.븹.
    /// </summary>
    internal int 빥(int index, int count) {
        return sg_앱.븹(this.buffer, index + 1, count);
    }

    internal int 빚(int index, int count) {
        return sg_앱.비(this.buffer, index + 1, count);
    }

    internal int 빻() {
        return sg_앱.비(this.buffer, 1, this.뻿());
    }

    /// <summary>
    /// Counts trailing space characters (code 32 only).
    /// </summary>
    internal int 빰() {
        int num1 = 0;
        int num2 = this.뻿();
        while (num1 < num2 && (int) this.buffer[num2 - num1] == 32)
            ++num1;
        return num1;
    }

    /// <summary>
    /// Counts leading space characters (code 32 only).
    /// </summary>
    internal int 빥() {
        int length = this.뻿();
        int num = 0;
        while (num < length && (int) this.buffer[num + 1] == 32)
            ++num;
        return num;
    }

    /// <summary>
    /// Grows while keeping the content; when exact is false the capacity at least doubles but stays
    /// within 65535.
    /// </summary>
    internal void 븹(int capacity, bool exact) {
        if (capacity < this.buffer.Length)
            return;
        if (!exact)
            capacity = Math.Min(Math.Max(capacity, this.buffer.Length * 2), (int) ushort.MaxValue);
        this.Reallocate(capacity);
    }

    /// <summary>
    /// Inserts ch at the 0-based index; the length grows first because that may replace the array,
    /// and the tail is then moved one slot right.
    /// </summary>
    internal void 븹(int index, char ch) {
        int length = this.뻿();
        this.뺲(length + 1);
        if (index < length)
            sg_쇠.븹(this.buffer, index + 1, this.buffer, index + 2, length - index);
        this.buffer[index + 1] = ch;
    }

    /// <summary>
    /// Inserts count copies of ch at the 0-based index after opening a gap of that width.
    /// </summary>
    internal void 븹(int index, char ch, int count) {
        int length = this.뻿();
        this.뺲(length + count);
        if (index < length)
            sg_쇠.븹(this.buffer, index + 1, this.buffer, index + count + 1, length - index);
        while (count != 0) {
            this.buffer[++index] = ch;
            --count;
        }
    }

    /// <summary>
    /// Inserts the whole content of source at the 0-based index.
    /// </summary>
    internal void 븹(int index, ref sg_잗 source) {
        this.븹(index, ref source, source.뻿());
    }

    /// <summary>
    /// Inserts the first count characters of source at the 0-based index.
    /// </summary>
    internal void 븹(int index, ref sg_잗 source, int count) {
        int length = this.뻿();
        this.뺲(length + count);
        if (index < length)
            sg_쇠.븹(this.buffer, index + 1, this.buffer, index + count + 1, length - index);
        sg_잗.븹(source.buffer, 1, this.buffer, index + 1, count);
    }

    internal void 븹(int index, string text) {
        this.븹(index, text, text.Length);
    }

    /// <summary>
    /// Inserts the first count characters of text at the 0-based index.
    /// </summary>
    internal void 븹(int index, string text, int count) {
        int length = this.뻿();
        this.뺲(length + count);
        if (index < length)
            sg_쇠.븹(this.buffer, index + 1, this.buffer, index + count + 1, length - index);
        text.CopyTo(0, this.buffer, index + 1, count);
    }

    /// <summary>
    /// Opens a gap of count characters at the 0-based index; the gap keeps old contents until the
    /// caller fills it.
    /// </summary>
    internal void 빏(int index, int count) {
        int length = this.뻿();
        this.뺲(length + count);
        if (index >= length)
            return;
        sg_쇠.븹(this.buffer, index + 1, this.buffer, index + count + 1, length - index);
    }

    /// <summary>
    /// Sets the length through 뺲, growing the array when needed.
    /// </summary>
    internal void 빰(int length) {
        this.뺲(length);
    }

    /// <summary>
    /// Maps every character through culture.븹.
    /// </summary>
    internal void 빏(sg_웜 culture) {
        int num = this.뻿();
        for (int index = 1; index <= num; ++index)
            this.buffer[index] = culture.븹(this.buffer[index]);
    }

    /// <summary>
    /// Walks the text tracking whether a word is in progress: a lowercase letter that starts a word
    /// goes through culture.비, while an uppercase or titlecase letter inside a word goes through
    /// culture.븹.
    /// </summary>
    internal void 비(sg_웜 culture) {
        int num = this.뻿();
        bool flag = false;
        for (int index = 1; index <= num; ++index) {
            char ch1 = this.buffer[index];
            // Letters keep a word going; most other characters end it, except the symbol and
            // punctuation cases below that leave the state unchanged.
            switch (sg_웜.뻩(ch1)) {
                case UnicodeCategory.UppercaseLetter:
                case UnicodeCategory.TitlecaseLetter:
                    if (flag) {
                        this.buffer[index] = culture.븹(ch1);
                        break;
                    } else {
                        flag = true;
                        break;
                    }
                case UnicodeCategory.LowercaseLetter:
                    if (flag)
                        break;
                    this.buffer[index] = culture.비(ch1);
                    flag = true;
                    break;
                case UnicodeCategory.ModifierLetter:
                case UnicodeCategory.OtherLetter:
                    flag = true;
                    break;
                // ModifierSymbol at 128 or above, OtherSymbol and CurrencySymbol at 256 or above,
                // and the OtherPunctuation character with code 183 leave the word state unchanged.
                case UnicodeCategory.ModifierSymbol:
                    if ((int) ch1 >= 128)
                        break;
                    flag = false;
                    break;
                case UnicodeCategory.OtherSymbol:
                    if ((int) ch1 >= 256)
                        break;
                    flag = false;
                    break;
                case UnicodeCategory.CurrencySymbol:
                    if ((int) ch1 >= 256)
                        break;
                    flag = false;
                    break;
                case UnicodeCategory.OtherPunctuation:
                    if ((int) ch1 == 183)
                        break;
                    flag = false;
                    break;
                default:
                    flag = false;
                    break;
            }
        }
    }

    /// <summary>
    /// Wraps the whole content in quote characters, doubling the ones inside.
    /// </summary>
    internal void 븹(char quote) {
        this.븹(0, this.뻿(), quote);
    }

    /// <summary>
    /// Inserts the opening quote at start, then scans the shifted range, inserting a second quote
    /// before each quote found; a"b becomes "a""b".
    /// </summary>
    internal void 븹(int start, int count, char quote) {
        this.븹(start++, quote);
        for (int index = start; index < start + count; ++index) {
            // Skipping the inserted quote and widening count by one keep the scan aligned with the
            // grown text.
            if ((int) this[index] == (int) quote) {
                this.븹(index, quote);
                ++index;
                ++count;
            }
        }
        // The closing quote goes after the range, whose end moved with every insertion.
        this.븹(start + count, quote);
    }

    /// <summary>
    /// Replaces count characters at the 0-based start with replacement, shifting the tail when the
    /// widths differ: "abcdef" with start 1, count 2 and "XYZ" becomes "aXYZdef".
    /// </summary>
    internal void 븹(int start, int count, ref sg_잗 replacement) {
        int length1 = this.뻿();
        int length2 = replacement.뻿();
        // 비 keeps the content while ensuring room for the new length.
        this.비(length1 - count + length2);
        ++start;
        // The tail runs from the first character after the removed range to the end, length1 -
        // (start + count) + 1 characters with start already 1-based.
        if (count != length2) {
            sg_쇠.븹(this.buffer, start + count, this.buffer, start + length2, length1 - (start + count) + 1);
            this.buffer[0] = (char) (length1 - count + length2);
        }
        sg_잗.븹(replacement.buffer, 1, this.buffer, start, length2);
    }

    /// <summary>
    /// Same replacement as the sg_잗 overload, taking the new characters from a string.
    /// </summary>
    internal void 븹(int start, int count, string replacement) {
        int length1 = this.뻿();
        int length2 = replacement.Length;
        this.비(length1 - count + length2);
        ++start;
        if (count != length2) {
            sg_쇠.븹(this.buffer, start + count, this.buffer, start + length2, length1 - (start + count) + 1);
            this.buffer[0] = (char) (length1 - count + length2);
        }
        replacement.CopyTo(0, this.buffer, start, length2);
    }

    /// <summary>
    /// Replaces every occurrence of oldChar with newChar in place.
    /// </summary>
    internal void 븹(char oldChar, char newChar) {
        int num = this.뻿();
        for (int index = 1; index <= num; ++index) {
            if ((int) this.buffer[index] == (int) oldChar)
                this.buffer[index] = newChar;
        }
    }

    /// <summary>
    /// Keeps only the last count characters.
    /// </summary>
    internal void 빥(int count) {
        this.비(this.뻿() - count, count);
    }

    /// <summary>
    /// Keeps count characters starting at the 0-based start, moving them to the front; start 0 only
    /// shortens the length.
    /// </summary>
    internal void 비(int start, int count) {
        this.buffer[0] = (char) count;
        if (start <= 0)
            return;
        sg_쇠.븹(this.buffer, start + 1, this.buffer, 1, count);
    }

    /// <summary>
    /// Builds a new value from count characters at the 0-based start.
    /// </summary>
    internal void 븹(out sg_잗 result, int start, int count) {
        result = new sg_잗(this.buffer, start + 1, count);
    }

    /// <summary>
    /// Returns a string from the 0-based index to the end.
    /// </summary>
    internal string 빚(int index) {
        return new string(this.buffer, index + 1, this.뻿() - index);
    }

    internal string 븹(int index, int count) {
        return new string(this.buffer, index + 1, count);
    }

    /// <summary>
    /// Strips trailing '0' characters but keeps at least one character: "1.500" becomes "1.5" and
    /// "000" becomes "0".
    /// </summary>
    internal void 빚() {
        while ((int) this.buffer[0] > 1 && (int) this.buffer[(int) this.buffer[0]] == 48)
            --this.buffer[0];
    }

    /// <summary>
    /// Trims spaces (code 32) at both ends and collapses each inner run of spaces to one,
    /// compacting in place.
    /// </summary>
    internal void 빏() {
        int num1 = this.뻿();
        while (num1 > 0 && (int) this.buffer[num1] == 32)
            --num1;
        int num2 = 1;
        while (num2 <= num1 && (int) this.buffer[num2] == 32)
            ++num2;
        int num3 = 0;
        while (num2 <= num1) {
            char ch = this.buffer[num2++];
            this.buffer[++num3] = ch;
            // After copying one space, the rest of the run is skipped.
            if ((int) ch == 32) {
                while (num2 <= num1 && (int) this.buffer[num2] == 32)
                    ++num2;
            }
        }
        this.buffer[0] = (char) num3;
    }

    /// <summary>
    /// Trims spaces (code 32) at both ends, moving the remaining text to the front.
    /// </summary>
    internal void 비() {
        int num1 = this.뻿();
        while (num1 > 0 && (int) this.buffer[num1] == 32)
            --num1;
        int num2 = 1;
        while (num2 <= num1 && (int) this.buffer[num2] == 32)
            ++num2;
        int num3 = 0;
        while (num2 <= num1) {
            char ch = this.buffer[num2++];
            this.buffer[++num3] = ch;
        }
        this.buffer[0] = (char) num3;
    }

    /// <summary>
    /// Trims every char.IsWhiteSpace character at both ends, tabs and line breaks included.
    /// </summary>
    internal void 븹() {
        int num1 = this.뻿();
        while (num1 > 0 && char.IsWhiteSpace(this.buffer[num1]))
            --num1;
        int num2 = 1;
        while (num2 <= num1 && char.IsWhiteSpace(this.buffer[num2]))
            ++num2;
        int num3 = 0;
        while (num2 <= num1) {
            char ch = this.buffer[num2++];
            this.buffer[++num3] = ch;
        }
        this.buffer[0] = (char) num3;
    }

    /// <summary>
    /// Maps every character through culture.비.
    /// </summary>
    internal void 븹(sg_웜 culture) {
        int num = this.뻿();
        for (int index = 1; index <= num; ++index)
            this.buffer[index] = culture.비(this.buffer[index]);
    }

    /// <summary>
    /// EmptyBuffer is assigned before dzn, since the capacity constructor reads it for a zero
    /// capacity.
    /// </summary>
    static sg_잗() {
        sg_잗.EmptyBuffer = new char[1];
        sg_잗.EmptyBytes = new byte[0];
        sg_잗.EmptyChars = new char[0];
        sg_잗.dzn = new sg_잗(0);
    }

    /// <summary>
    /// Allocates a rounded array for capacity and copies the old length slot and characters into
    /// it.
    /// </summary>
    private void Reallocate(int capacity) {
        char[] previous = this.buffer;
        this.buffer = sg_잗.뻓(capacity);
        sg_쇠.븹(previous, this.buffer, previous[0] + 1);
    }

    /// <summary>
    /// Grows while keeping the content, but only when capacity does not fit the current array.
    /// </summary>
    internal void 비(int capacity) {
        if (capacity < this.buffer.Length)
            return;
        this.Reallocate(capacity);
    }

    /// <summary>
    /// Reallocation copies the old length, so the new one is written afterwards.
    /// </summary>
    private void ResizeTo(int length) {
        this.Reallocate(length);
        this.buffer[0] = (char) length;
    }

    /// <summary>
    /// Pairs a 16-bit position with an sg_쓸 item; positions above 65535 are truncated by the ushort
    /// cast.
    /// </summary>
    internal struct ug {
        private sg_쓸 item;
        private ushort position;

        internal ug(int position, sg_쓸 item) {
            this.position = (ushort) position;
            this.item = item;
        }

        [SpecialName]
        internal sg_쓸 비() {
            return this.item;
        }

        [SpecialName]
        internal void 븹(sg_쓸 value) {
            this.item = value;
        }

        [SpecialName]
        internal int 븹() {
            return (int) this.position;
        }

        [SpecialName]
        internal void 븹(int value) {
            this.position = (ushort) value;
        }

        /// <summary>
        /// Equal when the positions match and the items match by item.비.
        /// </summary>
        internal bool 븹(ref sg_잗.ug other) {
            if ((int) this.position == (int) other.position)
                return this.item.비(other.item);
            return false;
        }

        internal void 븹(int position, sg_쓸 item) {
            this.position = (ushort) position;
            this.item = item;
        }

        /// <summary>
        /// Wraps an array of position and item pairs so it can be hashed, compared and copied as
        /// one value.
        /// </summary>
        internal struct uh {
            private sg_잗.ug[] entries;

            /// <summary>
            /// Starts from the array length and folds in each position and each item's hash through
            /// sg_앱.븹.
            /// </summary>
            internal static int 븹(sg_잗.ug[] runs) {
                int hash = runs.Length;
                for (int index = 0; index < runs.Length; ++index)
                    hash = sg_앱.븹(hash, (int) runs[index].position, runs[index].비().GetHashCode());
                return hash;
            }

            public override int GetHashCode() {
                return sg_잗.ug.uh.븹(this.entries);
            }

            /// <summary>
            /// Equal when both arrays have the same length and every pair matches in order.
            /// </summary>
            internal static bool 븹(sg_잗.ug[] left, sg_잗.ug[] right) {
                if (left.Length != right.Length)
                    return false;
                for (int index = 0; index < left.Length; ++index) {
                    if (!left[index].븹(ref right[index]))
                        return false;
                }
                return true;
            }

            internal bool 븹(ref sg_잗.ug.uh other) {
                return sg_잗.ug.uh.븹(this.entries, other.entries);
            }

            internal uh(sg_잗.ug[] runs) {
                this.entries = runs;
            }

            /// <summary>
            /// Creates a new array of the same length and passes it with the source entries to
            /// sg_쇠.븹.
            /// </summary>
            internal uh(ref sg_잗.ug.uh source) {
                this.entries = new sg_잗.ug[source.빏()];
                sg_쇠.븹((Array) source.entries, (Array) this.entries, source.빏());
            }

            internal sg_잗.ug this[int index] {
                get {
                    return this.entries[index];
                }
            }

            [SpecialName]
            internal int 빏() {
                return this.entries.Length;
            }

            [SpecialName]
            internal sg_잗.ug[] 비() {
                return this.entries;
            }

            /// <summary>
            /// Drops the array reference; 빏() then throws until a new array is supplied.
            /// </summary>
            internal void 븹() {
                this.entries = (sg_잗.ug[]) null;
            }

            /// <summary>
            /// Adds a pair at position and returns the array to use from then on: an unchanged
            /// array when the last item is the same instance, the same array with its last entry
            /// overwritten when the last position is equal, or a new array one entry longer.
            /// </summary>
            internal static sg_잗.ug[] 븹(sg_잗.ug[] runs, int position, sg_쓸 item) {
                int length = runs != null ? runs.Length : 0;
                // Compares object references, so an equal but distinct item is still stored.
                if (length == 0 || (object) runs[length - 1].비() != (object) item) {
                    sg_쓸 replaced = null;
                    // Overwriting mutates the passed array, so anyone else holding it sees the new
                    // entry.
                    if (length != 0 && (int) runs[length - 1].position == position) {
                        --length;
                        replaced = runs[length].item;
                    } else {
                        // Growing allocates a fresh array; callers must keep the returned array
                        // rather than the one passed in.
                        sg_잗.ug[] grown = new sg_잗.ug[length + 1];
                        if (runs != null)
                            sg_쇠.븹((Array) runs, (Array) grown, length);
                        runs = grown;
                    }
                    // 빻() is called on the new item before 빏() on the item it displaced, if any.
                    runs[length] = new sg_잗.ug(position, item);
                    ((sg_옡<sg_쓸, sg_쓸.sj>) item).빻();
                    if (replaced != null)
                        ((sg_옡<sg_쓸, sg_쓸.sj>) replaced).빏();
                }
                return runs;
            }
        }
    }
}
