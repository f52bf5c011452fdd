/*
 * Holds nested types of the sheet class for cell text and cell values. CellStorage describes one
 * string entry kept in a shared byte buffer: a packed flags word plus an offset to a header
 * holding a reference count and a character length, followed by characters stored either one byte
 * each (compressed) or as two bytes each, low byte first. It reads, compares, hashes, copies and
 * frees these entries, and moves an entry to a larger header once its count passes 255.
 * TextCellValue exposes one stored string through the IValue interface, and CellKey and its
 * subclasses give row/column keys for hashed lookup. CellValue2 holds a cell's state, number and
 * index, recalculates before each read, and splits or replaces formula slots shared across rows.
 */
using System;
using System.Text;
using SpreadsheetGear;
using Adv = SpreadsheetGear.Advanced;

internal partial class sg_呝
    : sg_悀
    , IWorksheet
    , ISheet
    , IPrintable
    , Adv.Cells.IValues
    , IWorksheetWindowInfos
    , sg_誃
    , ITab
    , sg_粂<sg_呝>
{
    /// <summary>
    /// Reports a stored string as a text value: each non-text member returns a fixed answer (no
    /// error, no formula, false, NaN), and the text is decoded from the buffer on every read rather
    /// than kept, so it shows whatever entry is at that index when read.
    /// </summary>
    internal sealed class TextCellValue : Adv.Cells.IValue
    {
        private sg_徑.SearchMatch context;

        /// <summary>
        /// The string table and index are kept in the search context; Text and GetText later fetch
        /// the buffer from it and look up the entry at that index.
        /// </summary>
        internal TextCellValue(sg_ꥒ strings,int index){context.鳮(strings,index);}
        ValueError Adv.Cells.IValue.Error {get{return ValueError.None;}}
        string Adv.Cells.IValue.Formula {get{return null;}}
        bool Adv.Cells.IValue.HasFormula {get{return false;}}
        bool Adv.Cells.IValue.Logical {get{return false;}}
        double Adv.Cells.IValue.Number {get{return Double.NaN;}}
        string Adv.Cells.IValue.Text {get{sg_ꥒ.acb buffer = context.鷝(); return buffer.黌()[context.龻()].GetText(buffer);}}
        Adv.Cells.ValueType Adv.Cells.IValue.Type {get{return Adv.Cells.ValueType.Text;}}
        /// <summary>
        /// Clearing the builder is the whole result, because a text value carries no formula.
        /// </summary>
        void Adv.Cells.IValue.GetFormula(StringBuilder formula){formula.Length=0;}
        void Adv.Cells.IValue.GetText(StringBuilder text){sg_ꥒ.acb buffer = context.鷝(); buffer.黌()[context.龻()].GetText(buffer,text);}
    }

    /// <summary>
    /// Key by row and column for hashed lookup; equality through 甊 compares both parts.
    /// </summary>
    internal class CellKey : sg_箓, sg_粂<CellKey>
    {
        private int Row2;
        private short column;
        
        internal CellKey(){}
        internal CellKey(int row,int col){Set(row,col);}
        /// <summary>
        /// The column is shifted into the upper bits and the row added, e.g. row 5, column 3 gives
        /// 3 * 1048576 + 5 = 3145733; equality still checks row and column separately.
        /// </summary>
        public override int GetHashCode(){return (column << 20) + Row2;}
        public bool 甊(CellKey other){return Row2==other.Row2 && column==other.column;}
        /// <summary>
        /// The column is narrowed to a short, so only values that fit in 16 bits keep their
        /// identity.
        /// </summary>
        internal void Set(int row,int col){Row2=row;column=(short)col;}

        /// <summary>
        /// Passes 7 to its base element; Lookup searches with one reusable key, so no key object is
        /// allocated per query.
        /// </summary>
        internal class CacheLock : sg_統<CellKey>.ElementBase
        {
            private CellKey scratchKey = new CellKey();
            internal CacheLock() : base(7) {}

            internal CellKey Lookup(int row,int col)
            {
                // The scratch key is overwritten on every call.
                scratchKey.Set(row,col);
                return ꍷ(scratchKey);
            }
        }
    }

    /// <summary>
    /// Cell key that also carries two chains; items are added only when the book's ⰸ flag is set.
    /// </summary>
    internal class CellsCache : CellKey
    {
        private sg_᩻ primaryChain;
        private sg_᩻ secondaryChain;

        internal CellsCache(int row,int col): base(row,col){}

        internal void AddToChain(sg_뎗 book,sg_᩻ item,bool primary)
        {
            // When ⰸ is false the item is dropped without error.
            if (book.ⰸ)
            {
                if (primary)
                    primaryChain.鳮(item);
                else
                    secondaryChain.鳮(item);
            }
        }
    }

    /// <summary>
    /// Describes one string entry in a byte buffer. flags packs compression, rich-text, layout and
    /// lock bits above a 27-bit count, and offset points at the entry's header, with 0 meaning no
    /// entry. Short layout: byte 0 holds the reference count, byte 1 the length, characters from
    /// byte 2. Long layout: bytes 0-3 hold the count, bytes 4-5 the length, characters from byte 6.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    internal struct CellStorage
    {
        #region Instance Variables

        /// <summary>
        /// Packed bits, see the constants below. The low 27 bits are a separate count used by
        /// GetCount and SetCount, not the reference count, which lives in the buffer.
        /// </summary>
        internal uint flags;
        /// <summary>
        /// Start of the header in the buffer; 0 means empty to IsEmpty and is what ReleaseReference
        /// and Reset set.
        /// </summary>
        internal int offset;

        #endregion

        #region Constants

        private const uint CompressedFlag = 1u << 31;
        private const uint RichTextFlag = (uint)(1 << 30);
        private const uint RefTypeMask = CompressedFlag | RichTextFlag;
        /// <summary>
        /// While this bit is clear the two-byte short header is used; Allocate and
        /// SetReferenceCount set it to select the six-byte header.
        /// </summary>
        private const uint ShortFormFlag = (uint)(1 << 29);
        /// <summary>
        /// Set once the entry is referenced; AddReference uses it to tell a first reference from
        /// later ones.
        /// </summary>
        private const uint LockedFlag = (uint)(1 << 28);
        /// <summary>
        /// Low 27 bits; ReleaseReference keeps only these, dropping every flag bit when the entry
        /// is freed.
        /// </summary>
        private const uint CountMask = (1<<27)-1;

        private const int KindNone = 0;
        private const int KindRef = 1;
        private const int ShortHeaderSize = 2;

        private const int LongCountOffset = 0;
        private const int LongOffset = 4;
        private const int LongHeaderSize = (2+2+2);

        /// <summary>
        /// Longest length the one-byte length field of the short header can hold.
        /// </summary>
        private const int MaxShortLength = 255;

        /// <summary>
        /// Highest reference count the one-byte short header can hold; a larger count forces the
        /// long header.
        /// </summary>
        private const int ByteMask = byte.MaxValue;

        #endregion

        #region Flags

        [System.Runtime.CompilerServices.SpecialName] internal bool IsCompressed(){return (flags & CompressedFlag) != 0;}
        [System.Runtime.CompilerServices.SpecialName] internal bool HasRichText(){return (flags & RichTextFlag) != 0;}
        [System.Runtime.CompilerServices.SpecialName] private bool IsShortForm(){return (flags & ShortFormFlag)==0;}
        [System.Runtime.CompilerServices.SpecialName] internal bool IsLocked(){return (flags & LockedFlag) != 0;}

        #endregion

        #region Other information

        /// <summary>
        /// Returns the absolute position of the first character, not just the header size, e.g.
        /// offset 40 in short form gives 42.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName] internal int GetHeaderSize(){return offset+(IsShortForm()? ShortHeaderSize : LongHeaderSize);}
        /// <summary>
        /// Compression and rich-text bits together; EqualsStorage requires both to match.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName] internal uint GetRefType(){return flags & RefTypeMask;}
        [System.Runtime.CompilerServices.SpecialName] internal bool IsEmpty(){return offset==0;}
        internal bool FitsShortForm(int length){return length<=MaxShortLength;}
        [System.Runtime.CompilerServices.SpecialName] internal int GetCount(){return (int)(flags & CountMask);}
        [System.Runtime.CompilerServices.SpecialName] internal void SetCount(int count){flags = (flags & ~CountMask) | (uint)count;}

        #endregion

        #region Length/StringBuffer

        /// <summary>
        /// Total bytes used by the entry, header included: 5 two-byte characters take 5 * 2 + 2 =
        /// 12 bytes in short form and 5 * 2 + 6 = 16 in long form.
        /// </summary>
        internal int GetByteLength(sg_ꥒ.acb buffer)
        {
            if (IsShortForm())
            {
                // Reads the length from byte 1 directly, since the short layout is already known
                // here.
                int length = buffer.龻()[offset+1];
                if (!IsCompressed())
                    length *= 2;
                return length+2;
            }
            else
            {
                int length = GetLength(buffer);
                if (!IsCompressed())
                    length *= 2;
                return length+6;
            }
        }

        /// <summary>
        /// Sets flags to the given bits and drops the offset, leaving the entry empty without
        /// returning buffer space.
        /// </summary>
        internal void Reset(int value){flags = (uint)value; offset = 0;}
        /// <summary>
        /// Adds one reference. On the first call the lock bit is set, the stored count is taken as
        /// 0 whatever the header holds, and each format run of a rich-text entry gets 㷵 once; later
        /// calls just add one to the stored count. One reference therefore leaves a count of 1.
        /// </summary>
        internal void AddReference(sg_ꥒ.acb buffer,int index)
        {
            uint count = 0;
            if (!IsLocked())
            {
                flags |= LockedFlag;
                if (HasRichText())
                {
                    sg_ꝴ.FormatRun[] runs = buffer.enh.ꜳ(index);
                    for (int i=0; i<runs.Length; i++)
                        runs[i].鳮().㷵();
                }
            }
            else
                count = GetReferenceCount(buffer);
            SetReferenceCount(buffer,count+1);
        }

        /// <summary>
        /// Unlike AddReference, reads the stored count even on first use and touches no format
        /// runs; the lock bit is set only when that count is 0.
        /// </summary>
        internal void IncrementReference(sg_ꥒ.acb buffer)
        {
            uint count = GetReferenceCount(buffer);
            if (count==0)
                flags |= LockedFlag;
            SetReferenceCount(buffer,count+1);
        }

        /// <summary>
        /// Drops one reference. At a count of 1 the entry is freed: its index released through ꊈ,
        /// rich-text runs detached with ꠢ and each given 䃂, its bytes returned to the buffer,
        /// offset set to 0 and all flag bits cleared. Otherwise the count is only reduced by one.
        /// </summary>
        internal void ReleaseReference(sg_ꥒ.acb buffer,int index)
        {
            uint count = GetReferenceCount(buffer);
            if (count==1)
            {
                buffer.ꊈ(index);
                if (HasRichText())
                {
                    // Runs are fetched before ꠢ removes them, so the loop can still reach them.
                    sg_ꝴ.FormatRun[] runs = buffer.enh.ꜳ(index);
                    buffer.enh.ꠢ(index);
                    for (int i=0; i<runs.Length; i++)
                        runs[i].鳮().䃂();
                }
                // GetByteLength reads the length from the header at offset, so it has to run
                // before offset is cleared.
                buffer.鳮(offset,GetByteLength(buffer));
                offset = 0;
                flags &= CountMask;
            }
            else
                SetReferenceCount(buffer,count-1);
        }

        #endregion

        #region Text

        /// <summary>
        /// Character at a 0-based index; compressed entries widen a single byte, others join two
        /// bytes low byte first, e.g. 0x41, 0x00 gives 'A'.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName] internal char GetChar(sg_ꥒ.acb buffer,int index)
        {
            int ofs = GetHeaderSize();
            if (IsCompressed())
                return (char)(buffer.龻()[ofs+index]);
            else
                return (char)(buffer.龻()[ofs+index*2] + (buffer.龻()[ofs+index*2+1]<<8));
        }

        /// <summary>
        /// Short form: one byte at offset+1, so at most 255. Long form: two bytes, low first, at
        /// offset+4, so at most 65535.
        /// </summary>
        internal int GetLength(sg_ꥒ.acb buffer)
        {
            if (!IsShortForm())
                return buffer.龻()[offset+LongOffset]+(buffer.龻()[offset+LongOffset+1]<<8);
            else
                return buffer.龻()[offset+1];
        }

        /// <summary>
        /// Writes into the field of the current layout, so the layout bit must already be set;
        /// SetReferenceCount sets it before rewriting the length.
        /// </summary>
        internal void SetLength(sg_ꥒ.acb buffer,int length)
        {
            if (!IsShortForm())
            {
                buffer.龻()[offset+LongOffset]=(byte)length;
                buffer.龻()[offset+LongOffset+1]=(byte)(length>>8);
            }
            else
            {
                buffer.龻()[offset+1]=(byte)length;
            }
        }

        /// <summary>
        /// Short form keeps the count in one byte, long form in four bytes, low byte first.
        /// </summary>
        internal uint GetReferenceCount(sg_ꥒ.acb buffer)
        {
            if (IsShortForm())
                return buffer.龻()[offset];

            return buffer.龻()[offset] + ((uint)buffer.龻()[offset+1]<<8) + ((uint)buffer.龻()[offset+2]<<16) + ((uint)buffer.龻()[offset+3]<<24);
        }

        /// <summary>
        /// Stores a reference count. A short-form entry whose count would exceed 255 is first moved
        /// to a new long-form block, then the four-byte count is written.
        /// </summary>
        internal void SetReferenceCount(sg_ꥒ.acb buffer,uint count)
        {
            if (IsShortForm())
            {
                if (count<=ByteMask)
                {
                    buffer.龻()[offset]=(byte)count;
                    return;
                }
                else
                {
                    // Length, byte size and the old character position are all read while offset
                    // still points at the short header.
                    int length = GetLength(buffer);
                    int byteLength = GetByteLength(buffer);
                    // byteLength already includes the 2-byte short header, so adding 4 gives the
                    // 6-byte long header plus the characters, e.g. 3 compressed characters: 5 + 4
                    // = 9 = 6 + 3.
                    int newOffset = buffer.龻(byteLength+LongOffset);
                    // Copies only the character bytes (byteLength minus the short header) to just
                    // after the new long header.
                    ArrayUtil.鳮(buffer.龻(),GetHeaderSize(),buffer.龻(),newOffset+LongHeaderSize,byteLength-ShortHeaderSize);
                    buffer.鳮(offset,byteLength);
                    offset = newOffset;
                    // The layout switches to long before SetLength, so the length lands at
                    // offset+4 of the new block; execution then falls through to write the count
                    // in four bytes.
                    flags |= ShortFormFlag;
                    SetLength(buffer,length);
                }
            }
            buffer.龻()[offset]=(byte)count;
            buffer.龻()[offset+1]=(byte)(count>>8);
            buffer.龻()[offset+2]=(byte)(count>>16);
            buffer.龻()[offset+3]=(byte)(count>>24);
        }

        /// <summary>
        /// A stored string ranks above blank unless its length is 0, in which case it compares
        /// equal.
        /// </summary>
        internal int CompareBlank(sg_ꥒ.acb buffer,ref sg_煎.EvalState state){return GetLength(buffer)!=0? 1 : 0;}

        /// <summary>
        /// Decodes into the state's shared text ecz; the comparer takes the other text first, so
        /// the result is negated to give this entry's order.
        /// </summary>
        internal int CompareText(sg_ꥒ.acb buffer,ref sg_煎.EvalState state,ref sg_ꝴ text)
        {
            ReadInto(buffer,ref state.ecz);
            return -state.맟().黌(ref text,ref state.ecz);
        }

        /// <summary>
        /// state.ힿ() and state.퐃() bracket the use of the scratch value from state.ꨀ(); the result
        /// is saved before the closing call, and its sign is flipped because the argument is
        /// compared against this text.
        /// </summary>
        internal int CompareArgument(sg_ꥒ.acb buffer,ref sg_煎.EvalState state,sg_啌.ArgumentInfo argument)
        {
            state.ힿ();
            sg_啌.蟷 scratch = state.ꨀ();
            ReadInto(buffer,ref scratch.dif);
            int result = -argument.殴(ref state,ref scratch.dif);
            state.퐃();
            return result;
        }

        /// <summary>
        /// Fixed cross-type order without reading the text: text sorts below logicals (-1) and
        /// above numbers and errors (1).
        /// </summary>
        internal int CompareLogical(ref sg_煎.EvalState state,bool value){return -1;}
        internal int CompareNumber(ref sg_煎.EvalState state,ref double value){return 1;}
        internal int CompareError(ref sg_煎.EvalState state){return 1;}

        /// <summary>
        /// Same bracketing and sign flip as CompareArgument, with a computed value as the other
        /// operand.
        /// </summary>
        internal int CompareResult(sg_ꥒ.acb buffer,ref sg_煎.EvalState state,sg_啌.蟷 value)
        {
            state.ힿ();
            sg_啌.蟷 scratch = state.ꨀ();
            ReadInto(buffer,ref scratch.dif);
            int result = -value.鳮(ref state,ref scratch.dif);
            state.퐃();
            return result;
        }

        /// <summary>
        /// The pattern's characters start at index 1, so the range 1 to length+1 covers them;
        /// stored bytes are matched in place using the compression bit instead of being decoded
        /// first.
        /// </summary>
        internal bool Matches(ref sg_煎.EvalState state,sg_ꥒ.acb buffer,ref sg_ꝴ pattern,sg_饳.TextMatcher matcher)
        {
            return state.맟().鳮(pattern.龻(),1,pattern.ꍷ()+1,buffer.龻(),GetHeaderSize(),0,GetLength(buffer),matcher,IsCompressed());
        }

        /// <summary>
        /// A length mismatch returns false without reading characters; otherwise the raw bytes are
        /// compared according to their encoding.
        /// </summary>
        internal bool EqualsText(ref sg_煎.EvalState state,sg_ꥒ.acb buffer,ref sg_ꝴ text)
        {
            if (text.ꍷ()!=GetLength(buffer))
                return false;
            if (IsCompressed())
                return state.맟().鳮(ref text,buffer.龻(),GetHeaderSize());
            else
                return state.맟().鷝(ref text,buffer.龻(),GetHeaderSize());
        }

        /// <summary>
        /// Decodes into the state's ecz and lets the state convert it, so ecz is overwritten;
        /// ToNumber works the same way.
        /// </summary>
        internal bool ToBoolean(sg_ꥒ.acb buffer,ref sg_煎.EvalState state)
        {
            ReadInto(buffer,ref state.ecz);
            return state.鷝(ref state.ecz);
        }

        internal double ToNumber(sg_ꥒ.acb buffer,ref sg_煎.EvalState state)
        {
            ReadInto(buffer,ref state.ecz);
            return state.黌(ref state.ecz);
        }

        internal void CopyTo(sg_ꥒ.acb buffer,ref sg_ꝴ text)
        {
            ReadInto(buffer,ref text);
        }

        /// <summary>
        /// Decodes into ecz and hands it, with the state's 궼(), to the target value.
        /// </summary>
        internal void CopyToValue(sg_ꥒ.acb buffer,ref sg_煎.EvalState state,ref sg_呝.CellValue2 value)
        {
            ReadInto(buffer,ref state.ecz);
            value.鳮(state.궼(),ref state.ecz);
        }

        /// <summary>
        /// The result is cleared with 죏() before the text goes into its TextValue; WriteToResult
        /// does the same.
        /// </summary>
        internal void CopyToResult(sg_ꥒ.acb buffer,sg_啌.NumberResult result)
        {
            result.죏();
            ReadInto(buffer,ref result.TextValue);
        }

        /// <summary>
        /// Always 黌, without reading the stored text.
        /// </summary>
        internal sg_啌.觕 GetValueKind(ref sg_煎.EvalState state)
        {
            return sg_啌.觕.黌;
        }

        /// <summary>
        /// Yields 0; ValueError.Value is recorded only when the state's ecr flag is set.
        /// </summary>
        internal void ToNumberOrError(ref sg_煎.EvalState state,ref double number)
        {
            number = 0.0;
            if (state.ecr)
                state.鳮(ValueError.Value);
        }

        /// <summary>
        /// Decodes into the buffer's esb text, whose characters are 1-based, then converts it with
        /// ToString; esb is overwritten by each call.
        /// </summary>
        internal string GetText(sg_ꥒ.acb buffer)
        {
            byte[] data = buffer.龻();
            int length = GetLength(buffer);
            buffer.鷝().esb.ꆙ(length);
            char[] chars = buffer.鷝().esb.龻();
            int start = GetHeaderSize();
            if (IsCompressed())
            {
                for (int i=0; i<length; i++)
                    chars[i+1] = (char)(data[start+i]);
            }
            else
            {
                for (int i=0; i<length; i++)
                    chars[i+1] = (char)(data[start+i*2] + (data[start+i*2+1]<<8));
            }
            return buffer.鷝().esb.ToString();
        }

        /// <summary>
        /// The builder is sized to the length first and then each 0-based position is written, so
        /// no old characters remain.
        /// </summary>
        internal void GetText(sg_ꥒ.acb buffer,StringBuilder text)
        {
            int length = GetLength(buffer);
            text.Length = length;
            byte[] data = buffer.龻();
            int start = GetHeaderSize();
            if (IsCompressed())
            {
                for (int i=0; i<length; i++)
                    text[i] = (char)(data[start+i]);
            }
            else
            {
                for (int i=0; i<length; i++)
                    text[i] = (char)(data[start+i*2] + (data[start+i*2+1]<<8));
            }
        }

        /// <summary>
        /// Resizes text with ꆙ and writes from index 1, following the 1-based layout of sg_ꝴ arrays
        /// used throughout this struct.
        /// </summary>
        internal void ReadInto(sg_ꥒ.acb buffer,ref sg_ꝴ text)
        {
            int length = GetLength(buffer);
            text.ꆙ(length);
            char[] chars = text.龻();
            byte[] data = buffer.龻();
            int start = GetHeaderSize();
            if (IsCompressed())
            {
                for (int i=0; i<length; i++)
                    chars[i+1] = (char)(data[start+i]);
            }
            else
            {
                for (int i=0; i<length; i++)
                    chars[i+1] = (char)(data[start+i*2] + (data[start+i*2+1]<<8));
            }
        }

        /// <summary>
        /// Hands out what DecodeInto needs, so the text can be decoded later without this struct.
        /// </summary>
        internal void GetRawData(sg_ꥒ.acb buffer,out byte[] data,out int length,out int start,out bool compressed)
        {
            data = buffer.龻();
            length = GetLength(buffer);
            start = GetHeaderSize();
            compressed = IsCompressed();
        }

        internal static void DecodeInto(byte[] data,int length,int start,bool compressed,ref sg_ꝴ text)
        {
            text.ꆙ(length);
            char[] chars = text.龻();
            if (compressed)
            {
                for (int i=0; i<length; i++)
                    chars[i+1] = (char)(data[start+i]);
            }
            else
            {
                for (int i=0; i<length; i++)
                    chars[i+1] = (char)(data[start+i*2] + (data[start+i*2+1]<<8));
            }
        }

        /// <summary>
        /// Appends after the existing characters: with 3 existing and 2 new, text is resized to 5
        /// and, as arrays are 1-based, the new characters go to indexes 4 and 5; existing++ makes
        /// that shift.
        /// </summary>
        internal void AppendTo(sg_ꥒ.acb buffer,ref sg_ꝴ text)
        {
            int existing = text.ꍷ();
            int length = GetLength(buffer);
            text.ꆙ(existing+length);
            char[] chars = text.龻();
            byte[] data = buffer.龻();
            int start = GetHeaderSize();
            existing++;
            if (IsCompressed())
            {
                for (int i=0; i<length; i++)
                    chars[existing+i] = (char)(data[start+i]);
            }
            else
            {
                for (int i=0; i<length; i++)
                    chars[existing+i] = (char)(data[start+i*2] + (data[start+i*2+1]<<8));
            }
        }

        /// <summary>
        /// Uses the book's esb as scratch, so its previous contents are replaced.
        /// </summary>
        internal object GetValueObject(sg_ꥒ.acb buffer,sg_뎗 book)
        {
            ReadInto(buffer,ref book.esb);
            return book.esb.ToString();
        }

        internal void WriteToResult(sg_ꥒ.acb buffer,sg_啌.NumberResult result)
        {
            result.죏();
            ReadInto(buffer,ref result.TextValue);
        }

        #endregion

        #region Code Hashing

        /// <summary>
        /// Compressed and two-byte entries hash through different sg_繠 functions over the raw
        /// bytes; rich text mixes in a hash of the entry's format runs.
        /// </summary>
        internal int ComputeHash(sg_ꥒ.acb buffer,int index)
        {
            int hash;
            if (IsCompressed())
                hash = sg_繠.鷝(buffer.龻(),GetHeaderSize(),GetLength(buffer));
            else
                hash = sg_繠.鳮(buffer.龻(),GetHeaderSize(),GetLength(buffer));
            if (HasRichText())
                hash = sg_繠.鳮(hash,sg_ꝴ.FormatRun.aby.鳮(buffer.enh.ꜳ(index)));
            return hash;
        }

        /// <summary>
        /// Hash for text not yet stored: the text's own hash, mixed with the runs when runs is
        /// non-null.
        /// </summary>
        internal static int ComputeHash(ref sg_ꝴ text,sg_ꝴ.FormatRun[] runs)
        {
            int hash = text.GetHashCode();
            if (runs!=null)
                hash = sg_繠.鳮(hash,sg_ꝴ.FormatRun.aby.鳮(runs));
            return hash;
        }

        /// <summary>
        /// Equal only when the characters match and both sides agree on having runs: runs on one
        /// side only gives false, and when both have them they are compared with aby.鳮.
        /// </summary>
        internal bool EqualsWithRuns(sg_ꥒ.acb buffer,int index,ref sg_ꝴ text,bool compressed,sg_ꝴ.FormatRun[] runs)
        {
            if (!EqualsChars(buffer,index,ref text))
                return false;
            if (!HasRichText())
            {
                if (runs!=null)
                    return false;
            }
            else if (runs==null)
                return false;
            else if (!sg_ꝴ.FormatRun.aby.鳮(buffer.enh.ꜳ(index),runs))
                return false;
            return true;
        }

        /// <summary>
        /// Compares each stored character, decoded the same way as GetChar, against text.ꂪ(i); a
        /// length mismatch exits first.
        /// </summary>
        internal bool EqualsChars(sg_ꥒ.acb buffer,int index,ref sg_ꝴ text)
        {
            int length = GetLength(buffer);
            if (length!=text.ꍷ())
                return false;
            byte[] data = buffer.龻();
            int start = GetHeaderSize();
            if (IsCompressed())
            {
                for (int i=0; i<length; i++)
                    if (data[start+i] != text.ꂪ(i))
                        return false;
            }
            else
            {
                for (int i=0; i<length; i++)
                    if ((data[start+i*2] + (data[start+i*2+1]<<8)) != text.ꂪ(i))
                        return false;
            }
            return true;
        }

        /// <summary>
        /// Within one buffer two entries are equal only when they share an index. Across buffers,
        /// length and the compression and rich-text bits must match, then raw bytes are compared
        /// (length bytes when compressed, twice that otherwise), and finally runs when present.
        /// </summary>
        internal bool EqualsStorage(sg_ꥒ.acb buffer,int index,ref CellStorage other,sg_ꥒ.acb otherBuffer,int otherIndex)
        {
            if (buffer==otherBuffer)
                return index==otherIndex;
            int length = GetLength(buffer);
            if (length!=other.GetLength(otherBuffer) || GetRefType()!=other.GetRefType())
                return false;
            if (!sg_隦.鳮(buffer.龻(),GetHeaderSize(),otherBuffer.龻(),other.GetHeaderSize(),IsCompressed()? length : length*2))
                return false;
            return !HasRichText() || sg_ꝴ.FormatRun.aby.鳮(buffer.enh.ꜳ(index),otherBuffer.enh.ꜳ(otherIndex));
        }

        /// <summary>
        /// Looks up runs in strings only when the rich-text bit is set; otherwise null.
        /// </summary>
        internal sg_ꝴ.FormatRun[] GetRuns(sg_ꥒ strings,int index){return HasRichText()? strings.ꜳ(index) : null;}

        /// <summary>
        /// Passes this struct by reference so the setter can change it in place.
        /// </summary>
        internal bool Apply(sg_ꥒ.acb buffer,ref sg_煎.EvalState state,ref sg_煎.ValueSetter setter){return setter.鳮(buffer,ref state,ref this);}
        internal void SetFlags(int value) {flags = (uint)value;}
        /// <summary>
        /// Sets up a fresh entry: flags start from initialFlags, lengths over 255 get the long
        /// header, then the block is allocated, the count set to 0 and the length written; e.g. 300
        /// two-byte characters take 6 + 600 = 606 bytes. Runs, when given, are stored under index
        /// and the rich-text bit set.
        /// </summary>
        internal void Allocate(sg_ꥒ.acb buffer,int index,int length,bool compressed,sg_ꝴ.FormatRun[] runs,int initialFlags)
        {
            flags = (uint)initialFlags;
            if (compressed)
                flags |= CompressedFlag;
            int byteLength = compressed? length : length*2;
            int headerSize = ShortHeaderSize;
            if (!FitsShortForm(length))
            {
                headerSize = LongHeaderSize;
                flags |= ShortFormFlag;
            }
            offset = buffer.龻(headerSize+byteLength);
            // SetReferenceCount and SetLength read the layout bit, so it must be final before
            // these run; a count of 0 never triggers the move to long form.
            SetReferenceCount(buffer,0u);
            SetLength(buffer,length);
            if (runs!=null)
            {
                buffer.enh.鳮(index,runs);
                flags |= RichTextFlag;
            }
        }
        /// <summary>
        /// Allocates for text's length and copies its characters; in compressed form only the low
        /// byte of each character is kept, so characters above 255 lose their high byte.
        /// </summary>
        internal void Store(sg_ꥒ.acb buffer,int index,ref sg_ꝴ text,bool compressed,sg_ꝴ.FormatRun[] runs,int initialFlags)
        {
            int length = text.ꍷ();
            Allocate(buffer,index,length,compressed,runs,initialFlags);
            byte[] data = buffer.龻();
            int start = GetHeaderSize();
            if (compressed)
            {
                for (int i=0; i<length; i++)
                    data[start+i] = (byte)(text.ꂪ(i));
            }
            else
            {
                for (int i=0; i<length; i++)
                {
                    // Two-byte form stores each character low byte first, matching GetChar.
                    data[start+i*2] = (byte)(text.ꂪ(i));
                    data[start+i*2+1] = (byte)(text.ꂪ(i)>>8);
                }
            }
        }
        /// <summary>
        /// Copies a stored entry from another buffer byte for byte, keeping its compression; runs
        /// come from the argument, not from the source entry.
        /// </summary>
        internal void Store(sg_ꥒ.acb buffer,int index,ref CellStorage source,sg_ꥒ.acb sourceBuffer,sg_ꝴ.FormatRun[] runs,int initialFlags)
        {
            int length = source.GetLength(sourceBuffer);
            bool compressed = source.IsCompressed();
            Allocate(buffer,index,length,compressed,runs,initialFlags);
            ArrayUtil.鳮(sourceBuffer.龻(),source.GetHeaderSize(),buffer.龻(),GetHeaderSize(),IsCompressed()? length : length*2);
        }
        #endregion /* Code hashing */
    }
    internal partial struct CellValue2
    {
        #region Instance Variables

        /// <summary>
        /// Number held for the numeric state; CopyFrom copies it only for state 鷝.
        /// </summary>
        internal double NumericValue;
        /// <summary>
        /// Index returned by GetIndex, used into the book's slot array 쵺 and, in EvaluateShared,
        /// into the state's cell-style list.
        /// </summary>
        private int itemIndex;
        /// <summary>
        /// 2 when the owning sheet's 죏() is true, else 0, at creation; GetKind returns it as
        /// CellFlags.
        /// </summary>
        private byte flagBits;
        /// <summary>
        /// Set to 0 or 1 by the initializers and CopyFrom.
        /// </summary>
        private byte kindCode;

        #endregion

        #region Evaluating

        /// <summary>
        /// Each getter first runs Recalculate with the pointer's book and column, so it reads a
        /// current value; an error is returned only in state Kind4, otherwise None.
        /// </summary>
        internal ValueError GetError(ref sg_徑.CellRecordPointer pointer)
        {
            Recalculate(pointer.쟠(),pointer.셗());
            return GetState()!=CellKind.Kind4? ValueError.None : GetErrorValue();
        }

        /// <summary>
        /// Writes the formula into the book's esb, cleared to length 0 first, and returns it as a
        /// string; esb is overwritten on each call.
        /// </summary>
        internal string GetFormulaText(ref sg_徑.CellRecordPointer pointer)
        {
            sg_뎗 book = pointer.툥().Book;
            book.esb.ꆙ(0);
            鳮(book,ref book.erv.뜒().eao,pointer.셗(),ref book.esb,book.덖(),false);
            return book.esb.ToString();
        }

        internal bool GetLogical(ref sg_徑.CellRecordPointer pointer)
        {
            Recalculate(pointer.쟠(),pointer.셗());
            // Returns false for every state other than 龻.
            return GetState()==CellKind.龻? IsSet() : false;
        }

        /// <summary>
        /// State 鷝 returns the stored number, state 鳮 reads as 0, and every other state gives NaN.
        /// </summary>
        internal double GetNumber(ref sg_徑.CellRecordPointer pointer)
        {
            Recalculate(pointer.쟠(),pointer.셗());
            if (GetState()==CellKind.鷝)
                return 궼();
            else if (GetState()==CellKind.鳮)
                return 0.0;
            else
                return Double.NaN;
        }

        /// <summary>
        /// State 黌 returns the sheet string at the index from GetCountOfRefs, Kind5 returns an
        /// empty string, and other states return null.
        /// </summary>
        internal string GetString(ref sg_徑.CellRecordPointer pointer)
        {
            Recalculate(pointer.쟠(),pointer.셗());
            if (GetState()==CellKind.黌)
                return GetSheetStrings(pointer.툥())[GetCountOfRefs()].ToString();
            else if (GetState()==CellKind.Kind5)
                return "";
            return null;
        }

        /// <summary>
        /// Index into the sheet's string list in state 黌, 0 otherwise.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName] private int GetCountOfRefs(){return GetState()==CellKind.黌? 鷝() : 0;}

        private sg_ꝴ[] GetBookStrings(sg_뎗 book){return 곍(book).calcChain.鳮();}
        private sg_ꝴ[] GetSheetStrings(sg_呝 sheet){return sheet.calcChain.鳮();}
        private ItemList<sg_ꝴ> GetStringList(sg_呝 sheet){return sheet.calcChain;}

        /// <summary>
        /// Maps states to public value types: 鳮 and 鷝 both report Number, 黌 and Kind5 Text, 龻
        /// Logical, anything else Error; GetValueType does the same for the other enum.
        /// </summary>
        internal Adv.Cells.ValueType GetAdvancedValueType(sg_뎗 book,int column)
        {
            Recalculate(book,column);
            switch (GetState())
            {
                case CellKind.鳮:
                case CellKind.鷝:
                    return Adv.Cells.ValueType.Number;
                case CellKind.黌:
                case CellKind.Kind5:
                    return Adv.Cells.ValueType.Text;
                case CellKind.龻:
                    return Adv.Cells.ValueType.Logical;
                default:
                    return Adv.Cells.ValueType.Error;
            }
        }

        internal SpreadsheetGear.ValueType GetValueType(sg_뎗 book,int column)
        {
            Recalculate(book,column);
            switch (GetState())
            {
                case CellKind.鳮:
                case CellKind.鷝:
                    return SpreadsheetGear.ValueType.Number;
                case CellKind.黌:
                case CellKind.Kind5:
                    return SpreadsheetGear.ValueType.Text;
                case CellKind.龻:
                    return SpreadsheetGear.ValueType.Logical;
                default:
                    return SpreadsheetGear.ValueType.Error;
            }
        }

        internal void GetFormulaText(ref sg_徑.CellRecordPointer pointer,StringBuilder text)
        {
            sg_뎗 book = pointer.툥().Book;
            book.esb.ꆙ(0);
            鳮(pointer.쟠(),ref book.erv.뜒().eao,pointer.셗(),ref book.esb,book.덖(),false);
            book.esb.黌(text);
        }

        /// <summary>
        /// The builder is emptied first, so states other than 黌 leave it empty.
        /// </summary>
        internal void CopyText(ref sg_徑.CellRecordPointer pointer,StringBuilder text,int column)
        {
            Recalculate(pointer.쟠(),column);
            text.Length = 0;
            if (GetState()==CellKind.黌)
                GetSheetStrings(pointer.툥())[GetCountOfRefs()].黌(text);
        }

        #endregion

        #region Setting

        /// <summary>
        /// Starts a cell in state 0 with a zero number, pointing at index.
        /// </summary>
        internal void Initialize(sg_呝 sheet,int index)
        {
            itemIndex = index;
            NumericValue = 0.0;
            flagBits = (byte)(sheet.죏()? 2 : 0);
            kindCode = 0;
        }

        /// <summary>
        /// Strings belong to a sheet, so text is looked up in the source sheet's list and stored
        /// again through 鳮 for the target sheet instead of copying the index; the other states are
        /// rebuilt with the target sheet's book.
        /// </summary>
        internal void CopyFrom(sg_呝 sheet,int index,sg_呝 sourceSheet,ref CellValue2 source)
        {
            itemIndex = index;
            flagBits = (byte)(sheet.죏()? 2 : 0);
            switch (source.GetState())
            {
                case CellKind.鳮: kindCode = 0; NumericValue = 0.0; break;
                case CellKind.鷝: kindCode = 1; NumericValue = source.NumericValue; break;
                case CellKind.黌: 鳮(sheet,ref source.GetSheetStrings(sourceSheet)[source.GetCountOfRefs()]); break;
                case CellKind.Kind5: SetBlank(sheet.뮽()); break;
                case CellKind.龻: 鳮(sheet.뮽(),source.IsSet()); break;
                default: SetError(sheet.뮽(),source.GetErrorValue()); break;
            }
        }

        /// <summary>
        /// Allocates a new slot from the book's erw and sets it up for this row alone (row to row)
        /// with the argument; the value starts in state 0 with a zero number.
        /// </summary>
        internal void InitializeFormula(sg_徑 cells,int row,sg_啌.ArgumentInfo argument)
        {
            sg_뎗 book = cells.ꊈ();
            itemIndex = book.erw.鷝();
            book.쵺()[itemIndex].鳮(cells,row,row,-1,argument);
            NumericValue = 0.0;
            flagBits = (byte)(cells.dte.죏()? 2 : 0);
            kindCode = 0;
        }

        #endregion

        #region Getting

        [System.Runtime.CompilerServices.SpecialName] internal ValueError GetErrorValue(){return 龻();}

        #endregion

        #region Converting

        /// <summary>
        /// The state is set to Kind4 before the error code is stored.
        /// </summary>
        internal void SetError(sg_뎗 book,ValueError error){鳮(book,CellKind.Kind4); 鳮(error);}

        #endregion

        #region Common

        [System.Runtime.CompilerServices.SpecialName] internal bool IsEmptyState(){return 鳮();}
        internal void ReleaseSlot(sg_뎗 book){book.쵺()[GetIndex()].Ꙅ(GetIndex());}

        /// <summary>
        /// 뜒() and 둅() bracket the argument's evaluation into this value; keep them paired.
        /// </summary>
        internal void Evaluate(ref sg_煎.EvalState state,sg_啌.ArgumentInfo argument)
        {
            뜒();
            argument.鱀(ref state,ref this);
            둅();
        }

        [System.Runtime.CompilerServices.SpecialName] internal CellFlags GetKind(){return (CellFlags)flagBits;}
        [System.Runtime.CompilerServices.SpecialName] internal int GetIndex(){return itemIndex;}

        /// <summary>
        /// Attaching a complex value also calls 뜒 on its slot; simple values only store the index.
        /// </summary>
        internal void AttachSlot(sg_徑.CellSlot[] slots,int index)
        {
            itemIndex = index;
            if (IsComplex())
                slots[index].뜒();
        }

        /// <summary>
        /// States are ordered so that everything above 鷝 counts as complex and the rest as simple;
        /// reordering CellKind would change both tests.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName] internal bool IsComplex(){return ((int)GetState()>(int)CellKind.鷝);}
        [System.Runtime.CompilerServices.SpecialName] internal bool IsSimple(){return ((int)GetState()<=(int)CellKind.鷝);}

        internal int GetSlotValue(sg_뎗 book){return book.쵺()[itemIndex].궼();}
        internal void EvaluateShared(ref sg_煎.EvalState state){state.궼().GetCellStyles()[itemIndex].ꯞ().鱀(ref state,ref this);}
        internal sg_啌.ArgumentInfo GetArgument(sg_뎗 book){return book.쵺()[GetIndex()].ꯞ();}

        /// <summary>
        /// Gives this cell's row a new argument. When the current slot's 곍() holds, the argument is
        /// replaced in place; otherwise a new one-row slot is made for this row, the old slot gives
        /// up that row, and links on the old slot are told of the move.
        /// </summary>
        internal void ReplaceArgument(sg_뎗 book,int row,sg_啌.ArgumentInfo argument)
        {
            int oldIndex;
            sg_徑.CellSlot[] slots;

            oldIndex = GetIndex();
            slots = book.쵺();
            if (slots[oldIndex].곍())
            {
                slots[oldIndex].鳮(argument);
                slots[oldIndex].Ꙅ(oldIndex);
                return;
            }
            int newIndex;
            newIndex = book.erw.鷝();
            // The slot array is read again after allocating from erw instead of reusing the
            // earlier reference; the same re-read follows later calls on the slots.
            slots = book.쵺();
            slots[newIndex].鳮(slots[oldIndex].dtu,row,row,-1,argument);
            // The new slot gets the complex mark only when this value is complex.
            if (IsComplex())
                slots[newIndex].뜒();
            itemIndex = newIndex;
            argument.灟();
            slots[oldIndex].鳮(oldIndex,row);
            slots = book.쵺();
            NotifyLinks(slots,newIndex,oldIndex,true,true);
        }

        /// <summary>
        /// Applies an argument to count rows from firstRow and returns how many rows were handled.
        /// If the old slot covers exactly these rows it is updated in place; otherwise count is
        /// clamped to the rows left in the old slot, those rows move to a new slot, and values from
        /// start get the new index.
        /// </summary>
        internal int ReplaceArgumentRange(sg_뎗 book,CellValue2[] values,int start,int firstRow,int count,sg_啌.ArgumentInfo argument)
        {
            int oldIndex;
            sg_徑.CellSlot[] slots;

            oldIndex = GetIndex();
            slots = book.쵺();
            if (slots[oldIndex].duh==firstRow && slots[oldIndex].낉()==count)
            {
                slots[oldIndex].鳮(argument);
                slots[oldIndex].Ꙅ(oldIndex);
            }
            else
            {
                int remaining;
                // duh acts as a slot's first row and dui as its last: with rows 10 to 20 and
                // firstRow 15, remaining is 20 - 15 + 1 = 6, so a count of 10 is cut to 6 and the
                // new slot spans 15 to 20.
                remaining = slots[oldIndex].dui-firstRow+1;
                if (count > remaining)
                    count = remaining;

                int newIndex;
                newIndex = book.erw.鷝();
                slots = book.쵺();
                slots[newIndex].鳮(slots[oldIndex].dtu,firstRow,firstRow+count-1,-1,argument);
                argument.灟();
                slots[oldIndex].鳮(oldIndex,firstRow,firstRow+count-1);
                slots = book.쵺();
                for (int i=0;i<count;i++)
                {
                    values[start+i].itemIndex = newIndex;
                    if (values[start+i].IsComplex())
                        slots[newIndex].뜒();
                }
                NotifyLinks(slots,newIndex,oldIndex,true,true);
            }
            // The caller can advance start and firstRow by this count and call again for the rest.
            return count;
        }
        /// <summary>
        /// Moves rows firstRow to firstRow+count-1 into a new slot with the argument; when the old
        /// slot already spans exactly those rows nothing changes, and count is returned either way.
        /// </summary>
        internal int SplitArgument(sg_뎗 book,int firstRow,int count,sg_啌.ArgumentInfo argument)
        {
            int oldIndex;
            sg_徑.CellSlot[] slots;

            oldIndex = GetIndex();
            slots = book.쵺();
            if (slots[oldIndex].duh!=firstRow || slots[oldIndex].낉()!=count)
            {
                slots[oldIndex].鷝(oldIndex,firstRow,firstRow+count-1);
                int newIndex;
                newIndex = book.erw.鷝();
                slots = book.쵺();
                slots[newIndex].鳮(slots[oldIndex].dtu,firstRow,firstRow+count-1,-1,argument);
                // The new slot gets the complex mark when the old slot's 똣() holds, not from this
                // value's own state.
                if (slots[oldIndex].똣())
                    slots[newIndex].뜒();
                itemIndex = newIndex;
                argument.灟();
                slots[oldIndex].鳮(oldIndex,firstRow,firstRow+count-1);
                slots = book.쵺();
                NotifyLinks(slots,newIndex,oldIndex,true,true);
            }
            return count;
        }

        /// <summary>
        /// Works only when the old slot has links; links.鷝 is chosen when the new slot ends before
        /// the old slot's first row, links.鳮 otherwise.
        /// </summary>
        private void NotifyLinks(sg_徑.CellSlot[] slots,int newIndex,int oldIndex,bool first,bool second)
        {
            sg_鴯 links = slots[oldIndex].ꨀ();
            if (links!=null)
            {
                if (slots[newIndex].dui < slots[oldIndex].duh)
                    links.鷝(newIndex,oldIndex,first,second);
                else
                    links.鳮(newIndex,oldIndex,first,second);
            }
        }

        /// <summary>
        /// Returns 鳮 with isPlain false when 룰() is false; otherwise the argument is cast to 嶳,
        /// which throws if it is not one, and isPlain is the negation of its 黌().
        /// </summary>
        internal static sg_痹 Classify(sg_啌.ArgumentInfo argument,out bool isPlain)
        {
            if (!argument.룰())
            {
                isPlain = false;
                return sg_痹.鳮;
            }
            isPlain = !((sg_啌.嶳)argument).黌();
            return sg_痹.黌;
        }

        internal sg_痹 Classify(sg_뎗 book,out bool isPlain){return Classify(GetArgument(book),out isPlain);}

        [System.Runtime.CompilerServices.SpecialName] internal CellKind GetState(){return 렁();}

        internal bool HasFormulaText(sg_뎗 book){return sg_啌.ArgumentInfo.鳮(GetArgument(book).禵());}

        #endregion
    }
}
