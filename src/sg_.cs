/*
 * Reads the sheetData part of a SpreadsheetML worksheet into this sheet and provides the entry
 * paths that turn text, characters and .NET objects into formulas, numbers, booleans, errors or
 * shared strings. Cell contents go into per-column stores, reached as bvk[column] or
 * base.비(column)[column], and strings go into the table returned by bvi.뿛(). The formula parser
 * from base.비() is reset with 뼶() after a formula or a typed text entry is built. Row and column
 * flags live in buc and bti; before a hide or unhide changes them, the helper at 890 computes new
 * bounds for each outline group in bup, and those bounds are written back afterwards. Saving and
 * style interning are handed to bvi.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class sg_썀 : sg_쏚, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.IFactoryChild, SpreadsheetGear.Advanced.Cells.IValues, SpreadsheetGear.IWorksheetWindowInfos, sg_옷, SpreadsheetGear.ITab, sg_앛<sg_썀>, sg_팦.eu.ev.ew
{
    /// <summary>
    /// The walk goes sheetData, then row, then c, then a cell's f, v and is children, in that
    /// order. Rows and columns start at -1 and are pre-incremented, so an element without an r
    /// attribute takes the next position. When expandSharedFormulas is true, a shared formula's
    /// master is written over its whole ref range. Otherwise masters are kept in sharedFormulas by
    /// their si index, and later member cells reuse them.
    /// </summary>
    private void 븹(sg_셆 reader, bool expandSharedFormulas)
    {
        XmlReader xml = reader.뾎();
        sg_뻴 baseReader = reader;
        int sharedStringIndex = 0;
        int row = -1;
        // formulaRef, formulaType and the data-table inputs are declared outside the loops, so
        // they keep their values from cell to cell; only formulaType and formulaText are reset, at
        // each f element.
        sg_읠 formulaRef = default(sg_읠);
        sg_썀.hi formulaType = sg_썀.hi.븹;
        sg_읕 input1 = default(sg_읕);
        sg_읕 input2 = default(sg_읕);
        // A single value object is reused for every cell and cleared with 뺆() at the start of each
        // c element.
        sg_썋.썷 value = new sg_썋.썷(false);
        sg_잢 formulaText = new sg_잢(reader.뽁(), 31);
        // Created on first use, only when shared formulas stay unexpanded; it is indexed by the si
        // attribute.
        List<sg_썋.od> sharedFormulas = null;
        int sharedIndex = 0;
        while (!xml.EOF)
        {
            baseReader.뽗();
            if (reader.뾙() == "row")
            {
                // IsEmptyElement must be read before moving to the attributes, because XmlReader
                // returns false for it while positioned on an attribute node.
                bool isEmpty = xml.IsEmptyElement;
                row++;
                int column = -1;
                sg_졝 rowStyle = null;
                sg_썀.lr rowFlags = default(sg_썀.lr);
                bool heightSet = false;
                if (xml.MoveToFirstAttribute())
                {
                    bool customFormat = false;
                    int height = 0;
                    int rowStyleIndex = 0;
                    do
                    {
                        string attribute = reader.뾯();
                        switch (attribute)
                        {
                            case "r":
                                // An r attribute overrides the running counter, and later rows
                                // without r continue from this value.
                                row = reader.븹();
                                break;
                            case "s":
                                rowStyleIndex = baseReader.븹(0, 65534);
                                break;
                            case "ht":
                                heightSet = true;
                                // The height in points is scaled by 20 and rounded, so ht="15"
                                // gives 300 and ht="14.95" gives 299. A zero height sets the same
                                // 비 flag as hidden="1".
                                height = (int)Math.Round(baseReader.뺲() * 20d);
                                if (height == 0)
                                    rowFlags |= sg_썀.lr.비;
                                break;
                            case "outlineLevel":
                                // The outline level, bounded to 0..7, is ORed into the low bits of
                                // the row flags.
                                rowFlags = (sg_썀.lr)((ushort)rowFlags | (ushort)baseReader.븹(0, 7));
                                btx.븹(true);
                                break;
                            case "collapsed":
                                if (baseReader.뺽())
                                    rowFlags |= sg_썀.lr.빏;
                                break;
                            case "customFormat":
                                customFormat = baseReader.뺽();
                                break;
                            case "customHeight":
                                heightSet = true;
                                if (baseReader.뺽())
                                    rowFlags |= sg_썀.lr.빚;
                                break;
                            case "hidden":
                                if (baseReader.뺽())
                                    rowFlags |= sg_썀.lr.비;
                                break;
                            case "thickBot":
                                if (baseReader.뺽())
                                    rowFlags |= sg_썀.lr.빰;
                                break;
                            case "thickTop":
                                if (baseReader.뺽())
                                    rowFlags |= sg_썀.lr.빥;
                                break;
                        }
                    }
                    while (xml.MoveToNextAttribute());
                    // A zero height is not stored; the row is instead flagged through the 비 bit
                    // set above.
                    if (height != 0)
                        bud.빏(row, height);
                    if (customFormat && rowStyleIndex < reader.뼶().bfk.뺜.Count)
                        buf.븹(row, rowStyle = reader.뼶().bfk.뺜[rowStyleIndex]);
                }
                if (!heightSet)
                    rowFlags = (sg_썀.lr)((ushort)rowFlags | (ushort)buc.뻓() & 32);
                buc.빏(row, (int)(ushort)rowFlags);
                if (!isEmpty)
                {
                    while (!xml.EOF)
                    {
                        baseReader.뽗();
                        if (reader.뾙() == "c")
                        {
                            // Columns advance once per c element, and a cell's r attribute
                            // rewrites both row and column.
                            column++;
                            isEmpty = xml.IsEmptyElement;
                            int cellStyleIndex = 0;
                            sg_썀.hk cellType = sg_썀.hk.븹;
                            sg_썀.hj formulaFlags = sg_썀.hj.븹;
                            bool hasRef = false;
                            value.뺆();
                            if (xml.MoveToFirstAttribute())
                            {
                                do
                                {
                                    string attribute = reader.뾯();
                                    switch (attribute)
                                    {
                                        case "r":
                                            // Because row is passed by reference, a cell reference
                                            // can also move the current row.
                                            reader.븹(ref row, ref column);
                                            break;
                                        case "t":
                                            cellType = 븹(reader, value);
                                            break;
                                        case "s":
                                            cellStyleIndex = baseReader.븹(0, 65534);
                                            break;
                                    }
                                }
                                while (xml.MoveToNextAttribute());
                            }
                            // Styles are compared by reference against the row style, or the
                            // column's style from btk when there is no row style. A cell whose
                            // style matches gets nothing written. Without an s attribute, index 0
                            // is used.
                            sg_졝 defaultStyle = rowStyle;
                            if (defaultStyle == null)
                                defaultStyle = btk[column];
                            sg_졝 cellStyle = reader.뼶().bfk.뺜[cellStyleIndex];
                            if (!ReferenceEquals(cellStyle, defaultStyle))
                                this.비(row, column, cellStyle);
                            if (!isEmpty)
                            {
                                // The first child is checked for f; the code that follows expects
                                // v after it and then is.
                                baseReader.뽗();
                                if (reader.뾙() == "f")
                                {
                                    isEmpty = xml.IsEmptyElement;
                                    formulaFlags = sg_썀.hj.비;
                                    // Resetting the type and text for each f keeps the previous
                                    // cell's formula from carrying over.
                                    formulaType = sg_썀.hi.븹;
                                    formulaText.빰();
                                    if (xml.MoveToFirstAttribute())
                                    {
                                        do
                                        {
                                            string attribute = reader.뾯();
                                            switch (attribute)
                                            {
                                                case "t":
                                                    switch (xml.Value)
                                                    {
                                                        case "shared":
                                                            formulaType = sg_썀.hi.비;
                                                            break;
                                                        case "array":
                                                            formulaType = sg_썀.hi.빏;
                                                            break;
                                                        case "dataTable":
                                                            formulaType = sg_썀.hi.빚;
                                                            break;
                                                        case "normal":
                                                            formulaType = sg_썀.hi.븹;
                                                            break;
                                                        default:
                                                            // An unrecognized formula t value is passed to
                                                            // reader.뻴().
                                                            reader.뻴();
                                                            break;
                                                    }
                                                    break;
                                                case "aca":
                                                    if (baseReader.뺽())
                                                        formulaFlags |= sg_썀.hj.빏;
                                                    break;
                                                case "ref":
                                                    hasRef = true;
                                                    reader.븹(out formulaRef);
                                                    break;
                                                case "dt2D":
                                                    if (baseReader.뺽())
                                                        formulaFlags |= sg_썀.hj.빚;
                                                    break;
                                                case "dtr":
                                                    if (baseReader.뺽())
                                                        formulaFlags |= sg_썀.hj.빥;
                                                    break;
                                                case "del1":
                                                    if (baseReader.뺽())
                                                        formulaFlags |= sg_썀.hj.빰;
                                                    break;
                                                case "del2":
                                                    if (baseReader.뺽())
                                                        formulaFlags |= sg_썀.hj.빻;
                                                    break;
                                                case "r1":
                                                    reader.븹(out input1);
                                                    break;
                                                case "r2":
                                                    reader.븹(out input2);
                                                    break;
                                                case "ca":
                                                    if (baseReader.뺽())
                                                        formulaFlags |= sg_썀.hj.뺆;
                                                    break;
                                                case "si":
                                                    // An si attribute marks the cell as a member of a
                                                    // shared group (flag 뺜) and records its group index.
                                                    sharedIndex = baseReader.뺧();
                                                    formulaFlags |= sg_썀.hj.뺜;
                                                    break;
                                                case "bx":
                                                    reader.빰();
                                                    break;
                                            }
                                        }
                                        while (xml.MoveToNextAttribute());
                                    }
                                    // Formula text is read only when the f element is not
                                    // self-closing and baseReader.뼫() reports content.
                                    if (!isEmpty && baseReader.뼫())
                                    {
                                        reader.븹(ref formulaText);
                                        baseReader.뽌();
                                    }
                                    baseReader.뽗();
                                }
                                if (reader.뾙() == "v" && !xml.IsEmptyElement)
                                {
                                    if (baseReader.뼫())
                                    {
                                        switch (cellType)
                                        {
                                            case sg_썀.hk.븹:
                                                double number = baseReader.뺲();
                                                baseReader.뽢();
                                                double magnitude = Math.Abs(number);
                                                if (magnitude <= double.MaxValue)
                                                {
                                                    if (magnitude >= 2.2250738585072014e-308)
                                                    {
                                                        value.비(number);
                                                    }
                                                    else
                                                    {
                                                        value.비();
                                                        cellType = sg_썀.hk.비;
                                                    }
                                                }
                                                else
                                                {
                                                    value.비(SpreadsheetGear.ValueError.Num);
                                                    cellType = sg_썀.hk.빚;
                                                }
                                                break;
                                            case sg_썀.hk.빰:
                                                // Only the index into the shared-string table is
                                                // kept here; the string itself is looked up when the
                                                // cell is stored.
                                                sharedStringIndex = xml.ReadContentAsInt();
                                                break;
                                            case sg_썀.hk.빏:
                                                value.븹(xml.ReadContentAsBoolean());
                                                break;
                                            case sg_썀.hk.빚:
                                                reader.븹(false);
                                                SpreadsheetGear.ValueError error;
                                                if (!reader.auf.븹(out error))
                                                    error = SpreadsheetGear.ValueError.NA;
                                                value.비(error);
                                                baseReader.뽌();
                                                break;
                                            case sg_썀.hk.빻:
                                                // Inline string text is read into value.cvh and
                                                // finished with value.빥().
                                                reader.븹(ref value.cvh);
                                                value.빥();
                                                baseReader.뽌();
                                                break;
                                            default:
                                                // An unexpected cell type passes through reader.뻴(),
                                                // then the whole load returns, and no later rows are
                                                // read.
                                                reader.뻴();
                                                return;
                                        }
                                    }
                                    baseReader.뽗();
                                }
                                if (reader.뾙() == "is" && !xml.IsEmptyElement)
                                {
                                    // An is element is expected only on a cell without a formula
                                    // whose cellType is 빥; anything else goes to reader.뻴(). The
                                    // rich-text runs are read, added to the string table, and the
                                    // cell receives the table index.
                                    if (formulaFlags != 0 || cellType != sg_썀.hk.빥)
                                        reader.뻴();
                                    sg_잗.ug[] runs;
                                    bvi.쀨().비(reader, ref value.cvh, out runs);
                                    int stringIndex = bvi.뿛().븹(ref value.cvh, runs);
                                    base.븹(row, column, stringIndex);
                                }
                                else
                                {
                                    // A cell-level extLst is skipped before the formula or value
                                    // is stored.
                                    if (reader.뾙() == "extLst")
                                        baseReader.뽭();
                                    if (formulaFlags != 0)
                                    {
                                        // This first branch compiles formulaText. The else
                                        // branches cover f elements that are stored without
                                        // compiling their text: a data table, or a shared member
                                        // that reuses a stored master.
                                        if (!formulaText.뽌())
                                        {
                                            switch (formulaType)
                                            {
                                                case sg_썀.hi.븹:
                                                    // Normal formulas are parsed in A1 style relative to
                                                    // the current cell.
                                                    sg_썋.od normalFormula = base.비().븹(ref formulaText, this, row, column, SpreadsheetGear.ReferenceStyle.A1);
                                                    if (normalFormula == null)
                                                        reader.뻴();
                                                    this.븹(row, column, normalFormula);
                                                    base.비().뼶();
                                                    break;
                                                case sg_썀.hi.비:
                                                    // A shared formula must carry si; without it,
                                                    // reader.뻴() is called.
                                                    if ((formulaFlags & sg_썀.hj.뺜) == 0)
                                                        reader.뻴();
                                                    if (hasRef)
                                                    {
                                                        sg_썋.od masterFormula = base.비().븹(ref formulaText, this, row, column, SpreadsheetGear.ReferenceStyle.A1);
                                                        if (masterFormula == null)
                                                            reader.뻴();
                                                        // When expanding, the master is written across the
                                                        // ref rectangle with isArray false. When not
                                                        // expanding, it goes only on its own cell and is
                                                        // stored at sharedFormulas[si]. Nulls pad any gap,
                                                        // so si=3 on an empty list adds three nulls and then
                                                        // the master; an existing slot is overwritten.
                                                        if (expandSharedFormulas)
                                                        {
                                                            this.븹(masterFormula, row, column, formulaRef.뺽(), formulaRef.뼕(), formulaRef.뺲(), formulaRef.뼊(), false);
                                                        }
                                                        else
                                                        {
                                                            this.븹(row, column, masterFormula);
                                                            if (sharedFormulas == null)
                                                                sharedFormulas = new List<sg_썋.od>();
                                                            while (sharedFormulas.Count < sharedIndex)
                                                                sharedFormulas.Add(null);
                                                            if (sharedFormulas.Count == sharedIndex)
                                                                sharedFormulas.Add(masterFormula);
                                                            else
                                                                sharedFormulas[sharedIndex] = masterFormula;
                                                        }
                                                        base.비().뼶();
                                                    }
                                                    else if (!expandSharedFormulas && (formulaFlags & sg_썀.hj.뺜) != 0)
                                                    {
                                                        sg_썋.od sharedFormula = sharedFormulas[sharedIndex];
                                                        this.븹(row, column, sharedFormula);
                                                    }
                                                    break;
                                                case sg_썀.hi.빏:
                                                    if (hasRef)
                                                    {
                                                        // Array formulas are parsed against the whole ref
                                                        // range. They are anchored at the range's top-left
                                                        // corner, not at the current cell, and registered on
                                                        // every column of the range with isArray true.
                                                        sg_썋.od arrayFormula = base.비().븹(ref formulaText, this, formulaRef, SpreadsheetGear.ReferenceStyle.A1);
                                                        if (arrayFormula == null)
                                                            reader.뻴();
                                                        this.븹(arrayFormula, formulaRef.뺽(), formulaRef.뼕(), formulaRef.뺽(), formulaRef.뼕(), formulaRef.뺲(), formulaRef.뼊(), true);
                                                        base.비().뼶();
                                                    }
                                                    break;
                                                default:
                                                    reader.뻴();
                                                    break;
                                            }
                                        }
                                        else if (formulaType == sg_썀.hi.빚)
                                        {
                                            // A data table's ref must start at the current cell;
                                            // otherwise reader.뻴() is called.
                                            if (!hasRef || row != formulaRef.뺽() || column != formulaRef.뼕())
                                                reader.뻴();
                                            // The flags map as follows: the first bool is dt2D or
                                            // dtr, the second is dt2D or not dtr. A one-input
                                            // table with dtr gives (true,false), one without gives
                                            // (false,true), and a two-input table gives
                                            // (true,true). del1 and del2 become the last two
                                            // arguments.
                                            sg_썋.od tableFormula = base.비().븹(this, row, column, row, column, formulaRef.뺲(), formulaRef.뼊(), input1, input2, (formulaFlags & sg_썀.hj.빚) != 0 || (formulaFlags & sg_썀.hj.빥) != 0, (formulaFlags & sg_썀.hj.빚) != 0 || (formulaFlags & sg_썀.hj.빥) == 0, (formulaFlags & sg_썀.hj.빰) != 0, (formulaFlags & sg_썀.hj.빻) != 0);
                                            this.븹(tableFormula, row, column, row, column, formulaRef.뺲(), formulaRef.뼊(), true);
                                        }
                                        else if (!expandSharedFormulas && (formulaFlags & sg_썀.hj.뺜) != 0)
                                        {
                                            sg_썋.od reusedFormula = sharedFormulas[sharedIndex];
                                            this.븹(row, column, reusedFormula);
                                        }
                                        // Unless value.뼠() holds, the cached v result is stored on
                                        // the formula cell after the formula itself.
                                        if (!value.뼠())
                                            this.븹(row, column, value);
                                    }
                                    else
                                    {
                                        sg_쏏 columnCells = base.비(column)[column];
                                        sg_썋.od existing = columnCells.뺲(row);
                                        if (existing == null || !sg_썋.od.븹(existing.쎮()))
                                        {
                                            switch (cellType)
                                            {
                                                case sg_썀.hk.븹:
                                                    // A number is written only when value.뼊() holds.
                                                    // Values flushed to type 비 above are written as 0.
                                                    if (value.뼊())
                                                        columnCells.븹(row, value.cvg, true);
                                                    break;
                                                case sg_썀.hk.비:
                                                    columnCells.븹(row, 0d, true);
                                                    break;
                                                case sg_썀.hk.빰:
                                                    base.븹(row, column, reader.븹(sharedStringIndex));
                                                    break;
                                                case sg_썀.hk.빏:
                                                    columnCells.븹(row, value.뻓(), true);
                                                    break;
                                                case sg_썀.hk.빚:
                                                    columnCells.븹(row, value.뼶(), true);
                                                    break;
                                                case sg_썀.hk.빻:
                                                    int inlineIndex = bvi.뿛().븹(ref value.cvh);
                                                    base.븹(row, column, inlineIndex);
                                                    break;
                                                default:
                                                    reader.뻴();
                                                    return;
                                            }
                                        }
                                        else
                                        {
                                            columnCells.븹(row, value);
                                        }
                                    }
                                }
                            }
                        }
                        else if (reader.뾙() == "extLst")
                        {
                            baseReader.뽭();
                        }
                        else if (xml.NodeType == XmlNodeType.EndElement && xml.LocalName == "row")
                        {
                            // The end of a row element returns control to the outer loop, which
                            // looks for the next row.
                            break;
                        }
                    }
                }
            }
            else if (xml.NodeType == XmlNodeType.EndElement && xml.LocalName == "sheetData")
            {
                // The end of sheetData ends the load.
                break;
            }
        }
    }

    /// <summary>
    /// The formula object is stored on its anchor cell (row, column) and then registered on each
    /// column from firstColumn to lastColumn for the rows firstRow..lastRow. isArray separates
    /// array formulas from copied shared or table formulas. base.비(lastColumn) is called before bvk
    /// is indexed up to lastColumn.
    /// </summary>
    internal void 븹(
      sg_썋.od formula,
      int row,
      int column,
      int firstRow,
      int firstColumn,
      int lastRow,
      int lastColumn,
      bool isArray)
    {
        base.비(lastColumn);
        bvk[column].븹(row, formula, true);
        for (int index = firstColumn; index <= lastColumn; ++index)
            bvk[index].븹(formula, row, column, isArray, firstRow, lastRow);
    }

    internal void 빏(sg_쎂 writer)
    {
        // The writer first receives this sheet, and then the object returned by 뽌() writes itself
        // to the same writer.
        writer.븹(this);
        뽌().빥(writer);
    }

    /// <summary>
    /// The three save methods differ only in their target (path, byte array or stream); each passes
    /// this sheet and a null sg_썀.js to bvi.븹.
    /// </summary>
    public void SaveAs(string path, SpreadsheetGear.FileFormat fileFormat)
    {
        bvi.븹(this, (sg_썀.js)null, path, fileFormat);
    }

    public byte[] SaveToMemory(SpreadsheetGear.FileFormat fileFormat)
    {
        return bvi.븹(this, (sg_썀.js)null, fileFormat);
    }

    public void SaveToStream(Stream stream, SpreadsheetGear.FileFormat fileFormat)
    {
        bvi.븹(this, (sg_썀.js)null, stream, fileFormat);
    }

    /// <summary>
    /// Stores rich text through the string table. A run count of 0 stores no run array. A count
    /// smaller than the array's length copies only the used prefix, so an array of 8 with runCount
    /// 3 becomes a new array of 3 before it is added.
    /// </summary>
    internal void 븹(
      int row,
      int column,
      ref sg_잗 text,
      sg_잗.ug[] runs,
      int runCount)
    {
        if (runCount == 0)
        {
            runs = null;
        }
        else if (runCount != runs.Length)
        {
            sg_잗.ug[] trimmedRuns = new sg_잗.ug[runCount];
            sg_쇠.븹(runs, trimmedRuns, runCount);
            runs = trimmedRuns;
        }
        int stringIndex = bvi.뿛().븹(ref text, runs);
        base.븹(row, column, stringIndex);
    }

    /// <summary>
    /// Hides or unhides columns firstColumn..lastColumn. The new bounds for each outline group are
    /// computed from the flags before they change, held in cog/coh, and applied after the flags are
    /// updated. An end bound is never moved below group.뽸().
    /// </summary>
    internal void 빚(int firstColumn, int lastColumn, bool hidden)
    {
        for (int index = 0; index < bup.뺜(); ++index)
        {
            sg_썀.li group = bup[index];
            int start = this.븹(ref bti, firstColumn, lastColumn, hidden, group.뾙());
            int end = this.븹(ref bti, firstColumn, lastColumn, hidden, group.뾎());
            if (end >= 0 && end < group.뽸())
                end = group.뽸();
            group.cog = start;
            group.coh = end;
        }
        // -41 equals ~40, so the bits that setBits can set are cleared first. Every column in the
        // range ends with bit 32 set, and with bit 8 set only when hiding.
        int clearBits = -41;
        int setBits = hidden ? 40 : 32;
        // Only the full range 0..16383 also changes bti's default flags, so columns beyond any
        // stored run follow the new state.
        if (firstColumn == 0 && lastColumn == 16383)
        {
            sg_썀.lq defaultFlags = (sg_썀.lq)(ushort)bti.뻓();
            if (hidden)
                defaultFlags |= sg_썀.lq.비;
            else
                defaultFlags &= ~sg_썀.lq.비;
            bti.뻩((ushort)defaultFlags | 32);
        }
        bti.비(firstColumn, lastColumn, clearBits, setBits);
        for (int index = 0; index < bup.뺜(); ++index)
        {
            sg_썀.li group = bup[index];
            group.뻞(group.cog);
            group.뻓(group.coh);
        }
        btx.비(false);
        뾤();
    }

    /// <summary>
    /// True for a space, an apostrophe and the digits 0-9: characters that, entered alone, could be
    /// read as something other than literal text.
    /// </summary>
    internal static bool 븹(char character)
    {
        switch (character)
        {
            case ' ':
            case '\'':
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                return true;
            default:
                return false;
        }
    }

    internal void 븹(
      int row,
      int column,
      char character)
    {
        // These characters are written as an apostrophe followed by the character into the shared
        // buffer bvg.efb and then sent through the text-entry method. Its quote check stores them
        // as text, so '7' stays text and does not become the number 7.
        if (븹(character))
        {
            bvg.efb.비('\'');
            bvg.efb.빏(character);
            bool styleChanged;
            this.븹(row, column, bvg.efb, SpreadsheetGear.ReferenceStyle.A1, false, false, out styleChanged, false);
        }
        else if (character == '\0')
        {
            // A NUL character uses the same clearing call as empty text and null values.
            base.븹(row, column, 1, true);
        }
        else
        {
            bvg.efb.비(character);
            this.비(row, column, ref bvg.efb);
        }
    }

    internal bool 븹(
      int row,
      int column,
      string text,
      SpreadsheetGear.ReferenceStyle referenceStyle,
      out bool styleChanged,
      bool skipIfBlocked)
    {
        // The text is loaded into the shared buffer bvg.efb, which also reports whether wrapping
        // is needed and whether a number parse is worth trying. The result of the typed-entry
        // method is returned unchanged.
        sg_웆.뺜(text.Length);
        bool wrapText = false;
        bool mayBeNumber = false;
        bvg.efb.븹(text, ref wrapText, ref mayBeNumber);
        return this.븹(row, column, bvg.efb, referenceStyle, wrapText, mayBeNumber, out styleChanged, skipIfBlocked);
    }

    /// <summary>
    /// Applies a number format one style run at a time down a column. A run that already has the
    /// format is skipped. A run whose default style already has it is reset to the default (null).
    /// Otherwise the style is copied, given the format, interned through bvi.뾤(), and set to null
    /// if it turns out equal to the default. Rows 0-9 styled as 0-4 and 5-9 take two passes.
    /// </summary>
    internal void 븹(int firstRow, int lastRow, int column, sg_씃 format)
    {
        while (firstRow <= lastRow)
        {
            int runEnd;
            sg_졝 currentStyle = this.븹(firstRow, lastRow, column, out runEnd);
            if (!ReferenceEquals(currentStyle.뾺(), format))
            {
                sg_졝 defaultStyle = 뻈(firstRow, column);
                sg_졝 newStyle = null;
                if (!ReferenceEquals(defaultStyle.뾺(), format))
                {
                    sg_졝 editableStyle = bvi.뾤().빥(currentStyle);
                    editableStyle.븹(format);
                    newStyle = bvi.뾤().빏(editableStyle);
                    if (ReferenceEquals(newStyle, defaultStyle))
                        newStyle = null;
                }
                this.븹(firstRow, column, runEnd, newStyle);
            }
            firstRow = runEnd + 1;
        }
    }

    internal void 븹(
      int row,
      int column,
      sg_졝 style,
      sg_씃 format)
    {
        if (!ReferenceEquals(style.뾺(), format))
        {
            sg_졝 editableStyle = bvi.뾤().빥(style);
            editableStyle.븹(format);
            style = bvi.뾤().빏(editableStyle);
        }
        // Storing null instead of a style equal to the cell's default keeps default cells without
        // an explicit style.
        if (ReferenceEquals(style, 뻈(row, column)))
            style = null;
        this.비(row, column, style);
    }

    /// <summary>
    /// Changes the quote-prefix setting through a copied and interned style, only when it differs
    /// from the current one.
    /// </summary>
    internal void 빏(int row, int column, bool quotePrefix)
    {
        sg_졝 style = 뺽(row, column);
        if (style.뽌() != quotePrefix)
        {
            sg_졝 editableStyle = bvi.뾤().빥(style);
            editableStyle.뻞(quotePrefix);
            this.비(row, column, bvi.뾤().빏(editableStyle));
        }
    }

    /// <summary>
    /// Input is tried in this order: a leading apostrophe or a text-type format makes text; an "="
    /// followed by at least one more character makes a formula; empty input clears the cell. Other
    /// input is tried as a number when mayBeNumber holds, otherwise as a boolean, then as an error,
    /// and finally kept as text. The cell's style is then adjusted for quote prefix, wrapping and
    /// any format the number parser chose.
    /// </summary>
    internal bool 븹(
      int row,
      int column,
      sg_잗 text,
      SpreadsheetGear.ReferenceStyle referenceStyle,
      bool wrapText,
      bool mayBeNumber,
      out bool styleChanged,
      bool skipIfBlocked)
    {
        styleChanged = false;
        sg_졝 cellStyle = 뺽(row, column);
        int formatIndex = cellStyle.뾺().뺲();
        bool setWrap = false;
        bool isFormula = false;
        sg_잢 parser = new sg_잢(삋(), text);
        // A blocked cell returns true with nothing changed. This happens before the try, so the
        // parser reset in finally does not run.
        if (skipIfBlocked && this.비(row, column))
            return true;
        try
        {
            bool quoted = parser.뺆('\'');
            sg_씃 format = cellStyle.뾺();
            sg_씃.ta formatType = format.빚();
            // A quoted entry has its first character removed before storing, so "'007" is stored
            // as text 007 with a quote-prefix style. In a text-formatted cell, "007" is stored as
            // is.
            if (quoted || formatType == sg_씃.ta.뺆)
            {
                if (quoted)
                    text.빻(0);
                base.븹(row, column, bvi.뿛().븹(ref text));
                setWrap = wrapText;
            }
            else if (parser.뼶() > 1 && parser.뺆('='))
            {
                sg_썋.od formula = base.비().븹(ref parser, this, row, column, referenceStyle);
                // A formula that fails to parse returns false and leaves the cell unchanged; the
                // finally block still resets the parser.
                if (formula == null)
                    return false;
                this.븹(row, column, formula);
                isFormula = true;
            }
            else if (parser.뽌())
            {
                base.븹(row, column, 1, true);
            }
            else
            {
                bool handled = false;
                if (mayBeNumber)
                {
                    double number = 0d;
                    // The first number parse gets a flag that depends on the current format. The
                    // second uses the workbook's Date1904 setting. Either may change formatIndex
                    // to the format the input implies.
                    if (parser.븹(ref number, ref formatIndex, !format.뺑() && formatType != sg_씃.ta.비, false)
                        || parser.븹(ref number, ref formatIndex, bvi.Date1904, -1, false))
                    {
                        base.비(row, column, number, true);
                        handled = true;
                    }
                }
                else
                {
                    bool boolean;
                    // A boolean is accepted only if the parser passes its end check 뽌() after 뺽();
                    // errors below use the same rule.
                    if (parser.븹(out boolean))
                    {
                        parser.뺽();
                        if (parser.뽌())
                        {
                            base.븹(row, column, boolean);
                            handled = true;
                        }
                    }
                }
                if (!handled)
                {
                    SpreadsheetGear.ValueError error;
                    if (parser.븹(out error))
                    {
                        parser.뺽();
                        if (parser.뽌())
                        {
                            base.븹(row, column, error);
                            handled = true;
                        }
                    }
                }
                if (!handled)
                {
                    base.븹(row, column, bvi.뿛().븹(ref text));
                    setWrap = wrapText;
                }
            }
            sg_졝 newStyle = null;
            // A new style is needed when the quote state differs from the style's quote prefix, or
            // when wrapping is required but not set. Typing "abc" into a quote-prefixed cell
            // therefore clears the prefix.
            if (quoted != cellStyle.뽌() || setWrap && !cellStyle.뺆())
            {
                newStyle = bvi.뾤().빥(cellStyle);
                newStyle.뻞(quoted);
                if (setWrap)
                    newStyle.비(true);
            }
            // A changed formatIndex means the number parser recognized a format. The switch first
            // treats type 뺑 and type 뺑|뺜 as matching. The parsed format is adopted only if the
            // current format allows it (뺧), the masked types differ, and the current type is not
            // 빏.
            if (formatIndex != format.뺲())
            {
                sg_씃 parsedFormat = bvi.쀝()[formatIndex];
                sg_씃.ta parsedType = parsedFormat.빚();
                switch (parsedType)
                {
                    case sg_씃.ta.뺑:
                        if (formatType == (sg_씃.ta.뺑 | sg_씃.ta.뺜))
                            formatType = parsedType;
                        break;
                    case sg_씃.ta.뺑 | sg_씃.ta.뺜:
                        if (formatType == sg_씃.ta.뺑 || formatType == sg_씃.ta.뺜)
                            formatType = parsedType;
                        break;
                }
                if (cellStyle.뾺().뺧() && ((ushort)parsedType & 507) != ((ushort)formatType & 507) && formatType != sg_씃.ta.빏)
                {
                    if (formatType != 0 || !format.뺽())
                    {
                        if (newStyle == null)
                            newStyle = bvi.뾤().빥(cellStyle);
                        newStyle.븹(parsedFormat);
                    }
                }
            }
            if (newStyle != null)
            {
                this.비(row, column, bvi.뾤().빏(newStyle));
                styleChanged = true;
            }
            // Runs after every successful entry, and isFormula tells it whether a formula was
            // stored.
            this.븹(column, isFormula);
        }
        finally
        {
            base.비().뼶();
        }
        return true;
    }

    /// <summary>
    /// Fills a rectangle. Text starting with "=" becomes one array formula over the range, anchored
    /// at the top-left cell and registered on every column. Other text is entered in the top-left
    /// cell, skipping blocked cells, and then copied to the rest of the range between bvi.뻴() and
    /// bvi.뻩(). A failed entry returns false.
    /// </summary>
    internal bool 븹(
      int firstRow,
      int firstColumn,
      int lastRow,
      int lastColumn,
      string text)
    {
        if (text.Length != 0 && text[0] == '=')
        {
            뺽(firstRow, firstColumn);
            sg_잗 formulaText = new sg_잗(text);
            sg_잢 parser = new sg_잢(삋(), formulaText);
            // The leading "=" is consumed so the parser sees only the expression.
            parser.뺆('=');
            try
            {
                sg_썋.od formula = base.비().븹(ref parser, this, new sg_읠(firstRow, firstColumn, lastRow, lastColumn), bvg.섄());
                if (formula == null)
                    return false;
                base.비(firstColumn)[firstColumn].븹(firstRow, formula, true);
                for (int index = firstColumn; index <= lastColumn; ++index)
                    base.비(index)[index].븹(formula, firstRow, firstColumn, true, firstRow, lastRow);
                this.비(firstColumn, lastColumn, true);
            }
            finally
            {
                base.비().뼶();
            }
        }
        else
        {
            bool styleChanged;
            if (!this.븹(firstRow, firstColumn, text, bvg.섄(), out styleChanged, true))
                return false;
            if (firstRow != lastRow || firstColumn != lastColumn)
            {
                bvi.뻴();
                try
                {
                    // The large copy call takes the top-left cell as source and the whole range as
                    // destination. The styleChanged flag from the entry is passed along.
                    sg_왘 state = sg_왘.비;
                    this.븹(this, firstRow, firstColumn, firstRow, firstColumn, firstRow, firstColumn, lastRow, lastColumn, false, styleChanged, false, true, true, false, false, SpreadsheetGear.PasteOperation.None, false, ref state, false, false, false, false, false);
                    this.비(firstColumn, lastColumn, false);
                }
                finally
                {
                    bvi.뻩();
                }
            }
        }
        return true;
    }

    internal void 빚(int value)
    {
        this.btr = value;
    }

    /// <summary>
    /// Clears the whole sheet, rows 0..1048575 and columns 0..16383.
    /// </summary>
    internal void 뻴()
    {
        this.븹(0, 0, 1048575, 16383);
    }

    internal void 븹(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        쁪();
        sg_쏏[] columns = bvk;
        // lastColumn is clamped to the existing column stores; with 256 stores, a request up to
        // 16383 clears only columns 0..255.
        if (lastColumn > columns.Length - 1)
            lastColumn = columns.Length - 1;
        for (int index = firstColumn; index <= lastColumn; ++index)
            columns[index].빥(firstRow, lastRow);
        this.비(firstColumn, lastColumn, false);
    }

    /// <summary>
    /// An index at or beyond base.뻞() has no entry to update, but the sg_윴 call still runs.
    /// </summary>
    internal void 빏(int index)
    {
        if (index < base.뻞())
            base.뻈()[index].빏(false);
        ((sg_윴)this).빻();
    }

    internal void 븹(int index, bool value)
    {
        if (index < base.뻞())
            base.뻈()[index].븹(value);
        ((sg_윴)this).븹(value);
    }

    internal void 비(int first, int last, bool value)
    {
        // last is clamped to the entries that exist, so requests past the end update only up to
        // base.뻞()-1.
        if (last >= base.뻞())
            last = base.뻞() - 1;
        sg_윓[] entries = base.뻈();
        for (int index = first; index <= last; ++index)
            entries[index].븹(value);
        ((sg_윴)this).븹(value);
    }

    /// <summary>
    /// This is the row counterpart of the column hide. buc's bit 8 is set or cleared over the
    /// range, group bounds come from the helper below, and a full-range call (0..1048575) also
    /// updates the default row flags.
    /// </summary>
    internal void 븹(int firstRow, int lastRow, bool hidden)
    {
        for (int index = 0; index < bup.뺜(); ++index)
        {
            sg_썀.li group = bup[index];
            int start = this.븹(ref buc, firstRow, lastRow, hidden, group.뾃());
            int end = this.븹(ref buc, firstRow, lastRow, hidden, group.뽢());
            if (end >= 0 && end < group.뽭())
                end = group.뽭();
            group.cog = start;
            group.coh = end;
        }
        if (firstRow == 0 && lastRow == 1048575)
        {
            sg_썀.lr defaultFlags = (sg_썀.lr)(ushort)buc.뻓();
            if (hidden)
                defaultFlags |= sg_썀.lr.비;
            else
                defaultFlags &= ~sg_썀.lr.비;
            buc.뻩((ushort)defaultFlags);
        }
        buc.븹(firstRow, lastRow, 8, hidden);
        for (int index = 0; index < bup.뺜(); ++index)
        {
            sg_썀.li group = bup[index];
            group.뻈(group.cog);
            group.뺽(group.coh);
        }
        btx.븹(false);
        뾯();
    }

    /// <summary>
    /// Moves an outline group boundary when the range first..last changes hidden state. When
    /// hiding, a visible position inside the range moves forward past last and past any hidden runs
    /// after it, capped at flags.뺽(). When unhiding, a position in (first, last+1] whose preceding
    /// entry is hidden moves back to the start of that hidden block, but not below first. Any other
    /// position is returned unchanged.
    /// </summary>
    private int 븹(
      ref sg_삀 flags,
      int first,
      int last,
      bool hidden,
      int position)
    {
        int start;
        int end;
        int bits;
        if (hidden)
        {
            if (first <= position && position <= last)
            {
                flags.븹(position, out start, out end, out bits);
                if ((bits & 8) == 0)
                {
                    // With first=3, last=5 and position 4 visible, where 6 is hidden and 7 is
                    // visible, the scan starts at 6, skips its hidden run, and returns 7.
                    position = last + 1;
                    while (true)
                    {
                        if (position >= flags.뺽())
                        {
                            position = flags.뺽();
                            break;
                        }
                        flags.븹(position, out start, out end, out bits);
                        if ((bits & 8) == 0)
                            break;
                        position = end + 1;
                    }
                }
            }
        }
        else if (first < position && position <= last + 1)
        {
            flags.븹(position - 1, out start, out end, out bits);
            if ((bits & 8) != 0)
            {
                position = start;
                while (true)
                {
                    if (position <= first)
                    {
                        position = first;
                        break;
                    }
                    flags.븹(position - 1, out start, out end, out bits);
                    if ((bits & 8) == 0)
                        break;
                    position = start;
                }
            }
        }
        return position;
    }

    /// <summary>
    /// The text is stored as a string-table entry with no parsing, so "=1" or "12" stay text.
    /// </summary>
    internal void 븹(int row, int column, string text)
    {
        bvg.efb.빥(text);
        base.븹(row, column, bvi.뿛().븹(ref bvg.efb));
        this.븹(column, false);
    }

    /// <summary>
    /// Dispatches on the runtime type. Numeric types are stored as doubles, strings go through text
    /// parsing, and DateTime values become serial numbers. null and DBNull clear the cell, and a
    /// two-dimensional array contributes only its [0,0] element. Blocked cells are left unchanged.
    /// Any other type throws ArgumentException.
    /// </summary>
    internal void 븹(
      int row,
      int column,
      object value,
      out bool styleChanged,
      sg_썀.js notifier)
    {
        styleChanged = false;
        if (this.비(row, column))
            return;
        if (value is double)
        {
            base.븹(row, column, (double)value, true);
        }
        else if (value is string)
        {
            string text = (string)value;
            // An empty string clears the cell unless the cell format's 빰() holds, in which case it
            // goes through text entry.
            if (text.Length != 0 || 뺽(row, column).뾺().빰())
                this.븹(row, column, text, bvg.섄(), out styleChanged, false);
            else
                뾤(row, column);
            return;
        }
        else if (value is int)
        {
            base.비(row, column, (double)(int)value, true);
        }
        else if (value is bool)
        {
            base.븹(row, column, (bool)value);
        }
        else if (value is DateTime)
        {
            // The date-format choice below is made only when 쒊.빏 accepts the serial and the cell
            // format is not 뺑. A whole serial of 1 or more gets format 14, a fractional one gets
            // 22, and a serial below 1 gets 21. For example, 3.0 gives 14, 2.5 gives 22 and 0.25
            // gives 21.
            double serial = sg_쒊.븹(((DateTime)value).Ticks, bvi.Date1904);
            base.비(row, column, serial, true);
            if (sg_쒊.빏(serial, bvi.Date1904) && !뺽(row, column).뾺().뺑())
            {
                bool hasDate = serial >= 1d;
                bool hasTime = Math.Floor(serial) != serial;
                int formatIndex = 14;
                if (hasDate)
                {
                    if (hasTime)
                        formatIndex = 22;
                }
                else
                    formatIndex = 21;
                this.븹(row, row, column, bvi.쀝()[formatIndex]);
            }
        }
        else if (value == null || value == (object)DBNull.Value)
        {
            // Only a cell for which base.비 holds is cleared. In that case notifier.뽸() is called,
            // so notifier must not be null then.
            if (base.비(row, column))
            {
                base.븹(row, column, 1, true);
                notifier.뽸();
                this.븹(column, false);
            }
            return;
        }
        else if (value is SpreadsheetGear.ValueError)
        {
            base.븹(row, column, (SpreadsheetGear.ValueError)value);
        }
        else if (value is decimal)
        {
            base.븹(row, column, (double)(decimal)value, true);
        }
        else if (value is long)
        {
            base.비(row, column, (double)(long)value, true);
        }
        else if (value is short)
        {
            base.비(row, column, (double)(short)value, true);
        }
        else if (value is float)
        {
            base.븹(row, column, (double)(float)value, true);
        }
        else if (value is char)
        {
            this.븹(row, column, (char)value);
        }
        else if (value is byte)
        {
            base.비(row, column, (double)(byte)value, true);
        }
        else if (value is sg_썋.썷)
        {
            sg_썋.썷 cellValue = (sg_썋.썷)value;
            switch (cellValue.뺧())
            {
                case sg_썋.켧.비:
                    base.비(row, column, cellValue.cvg, true);
                    break;
                case sg_썋.켧.빏:
                    this.비(row, column, ref cellValue.cvh);
                    break;
                case sg_썋.켧.빚:
                    base.븹(row, column, cellValue.뻓());
                    break;
                default:
                    base.븹(row, column, cellValue.뼶());
                    break;
            }
        }
        else if (value is object[,])
        {
            // Only the first element of the array is stored, through the same method, which also
            // sets styleChanged.
            this.븹(row, column, ((object[,])value)[0, 0], out styleChanged, notifier);
            return;
        }
        else
        {
            throw new ArgumentException(삋().뾺);
        }
        this.븹(column, false);
    }
}
