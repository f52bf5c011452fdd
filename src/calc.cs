/*
 * Parses and resolves qualified spreadsheet references, and sorts arrays in place with an
 * introsort. QualifiedReference reads an optional prefix of path, book and one or two sheet names
 * ending in '!'. It then reads a cell or area reference, a defined name or a #REF! error, and
 * reports a token kind; ResolveLocalSheet and ResolveBook later turn the stored slices into a
 * sheet or a linked book. IntroSorter first orders mirrored pairs and trims already sorted ends,
 * then runs a depth-limited quicksort that falls back to heap sort and to small fixed sorts,
 * handing large partitions to tasks that the entry method waits for. A comparer-based generic copy
 * and a double copy follow the same plan.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// Holds the parts of one reference as slices into the formula text; the parse methods fill these
/// fields, and the resolve methods read whatever the last parse left in them.
/// </summary>
internal struct QualifiedReference {
	internal StringSlice book;
	/// <summary>
	/// Once true, TryParsePrefix stops accepting DDE links and [n]! external names, and Parse
	/// reports the 3D token kinds.
	/// </summary>
	internal bool hasPrefix;
	internal bool isExternalName;
	internal StringSlice name;
	internal StringSlice path;
	internal RangeReference reference;
	internal StringSlice firstSheet;
	internal StringSlice lastSheet;

	internal bool HasPrefix {
		get { return hasPrefix; }
	}

	internal bool HasName {
		get { return !name.IsEmpty(); }
	}

	internal bool IsNameEmpty {
		get { return name.IsEmpty(); }
	}

	/// <summary>
	/// Records a sheet as the prefix without reading any text; setting hasPrefix disables the DDE
	/// and external-index forms in later parses.
	/// </summary>
	internal void SetSheet(Sheet sheet) {
		sheet.GetName(out firstSheet);
		lastSheet.Clear();
		hasPrefix = true;
	}

	/// <summary>
	/// Restores the text position and returns false, so each failure path can rewind and report in
	/// a single return.
	/// </summary>
	private static bool Rewind(ref StringSlice text, int position) {
		text.SetPosition(position);
		return false;
	}

	/// <summary>
	/// Reads a prefix ending in '!', such as 'dir\[Book.xlsx]Sheet1:Sheet3'!, [Book]Sheet1! or
	/// Sheet1!, filling the path, book and sheet fields. On failure it restores the text position,
	/// so the caller can read the same text again as an unprefixed operand.
	/// </summary>
	internal bool TryParsePrefix(ParseContext context, ref StringSlice text, SpreadsheetGear.ReferenceStyle style) {
		int start = text.Position();
		path.Clear();
		book.Clear();
		firstSheet.Clear();
		lastSheet.Clear();
		StringSlice part;
		// A quoted part holds path, book and sheets together, so it is split by hand below.
		if(text.Peek()=='\'') {
			if(!text.ReadQuotedOrPlain(out part)) {
				return Rewind(ref text, start);
			}
			// A quoted string followed by '|' is a DDE server: the whole quoted text becomes path,
			// and book receives the topic.
			if(!hasPrefix && TryParseDdeLink(ref text)) {
				path = part;
				return true;
			}
			if(!text.TryConsume('!')) {
				return Rewind(ref text, start);
			}
			// In 'C:\dir\[Book.xlsx]Sheet1' the text before '[' is the path and the text between
			// the brackets is the book; an empty book or a missing ']' fails.
			int bracket = part.IndexOf('[');
			if(bracket >= 0) {
				if(bracket > 0) {
					part.Substring(out path, 0, bracket);
					part.Advance(bracket);
				}
				part.SkipChar();
				bracket = part.IndexOf(']');
				if(bracket <= 0) {
					return Rewind(ref text, start);
				}
				part.Substring(out book, 0, bracket);
				part.Advance(bracket + 1);
			} else {
				// Without brackets, the last slash or backslash splits path from book and the
				// whole part is consumed, so no sheet is left. For 'C:\dir\Book.xlsx' the scan
				// stops at i = 7, giving path 'C:\dir\' and book 'Book.xlsx'.
				for(int i = part.Length(); i != 0; i--) {
					char c = part.CharAt(i - 1);
					if(c=='\\' || c=='/') {
						part.Substring(out path, 0, i);
						part.Substring(out book, i, part.Length() - i);
						part.Advance(part.Length());
						break;
					}
				}
			}
			// What remains is either one sheet or 'First:Last'; a leading colon or an empty last
			// sheet fails.
			int colon = part.IndexOf(':');
			if(colon < 0) {
				part.TakeRest(out firstSheet);
				return true;
			}
			if(colon > 0) {
				part.Substring(out firstSheet, 0, colon);
				part.Substring(out lastSheet, colon + 1, part.Length() - (colon + 1));
				if(!lastSheet.IsEmpty()) {
					return true;
				}
			}
			firstSheet.Clear();
			return Rewind(ref text, start);
		}
		// Unquoted book in brackets; a closing index of zero or less means empty brackets or no
		// match.
		if(text.TryConsume('[')) {
			int close = text.IndexOfClosing('[', ']');
			if(close <= 0) {
				return Rewind(ref text, start);
			}
			text.Substring(out book, 0, close);
			text.Advance(close + 1);
			WorkbookData workbook = context.GetWorkbook();
			// A purely numeric book such as [2] is a one-based index into the workbook's external
			// links, so [2]!Total checks link entry 1. This form is tried only while no prefix is
			// set.
			if(!hasPrefix && workbook!=null) {
				int bookPosition = book.Position();
				int index;
				bool isIndex = book.TryParseInt(out index) && book.IsEmpty();
				// TryParseInt advances the book slice, so its position is restored before the
				// slice is used again.
				book.SetPosition(bookPosition);
				if(isIndex) {
					index--;
					if(index >= 0 && index < workbook.ExternalLinks.Books.Count && workbook.ExternalLinks.Books.Get(index).IsValid() && TryParseExternalName(ref text)) {
						return true;
					}
				}
			}
		}
		// When the index form does not apply, parsing falls through to an optional sheet name.
		if(text.ReadSheetName(out part)) {
			part.TakeRest(out firstSheet);
			if(text.TryConsume(':')) {
				CellReference cell;
				// If the first part parses as a cell, the colon belongs to a range such as A1:B2
				// rather than to a sheet range, so the prefix is rejected.
				if(firstSheet.TryParseCell(0, 0, out cell, style) || !text.ReadSheetName(out part)) {
					firstSheet.Clear();
					return Rewind(ref text, start);
				}
				part.TakeRest(out lastSheet);
			}
		} else if(book.TotalLength()==0) {
			return Rewind(ref text, start);
		}
		if(!text.TryConsume('!')) {
			firstSheet.Clear();
			lastSheet.Clear();
			return Rewind(ref text, start);
		}
		return true;
	}

	/// <summary>
	/// Reads |topic!item after a DDE server name, storing the topic in book and the item in name;
	/// any failure rewinds the text.
	/// </summary>
	internal bool TryParseDdeLink(ref StringSlice text) {
		int start = text.Position();
		if(text.TryConsume('|') && text.ReadQuotedOrPlain(out book) && book.Length() != 0 && TryParseExternalName(ref text)) {
			return true;
		}
		text.SetPosition(start);
		return false;
	}

	/// <summary>
	/// Reads !name after a book and marks the reference as an external name; an empty name counts
	/// as failure.
	/// </summary>
	internal bool TryParseExternalName(ref StringSlice text) {
		int start = text.Position();
		if(text.TryConsume('!') && text.ReadQuotedOrPlain(out name) && name.Length() != 0) {
			isExternalName = true;
			return true;
		}
		text.SetPosition(start);
		return false;
	}

	/// <summary>
	/// Parses one operand and returns its token kind. A parsed or preset prefix selects the 3D
	/// kinds, and None means nothing was recognised at this position.
	/// </summary>
	internal rp.Tokens.TokenKind Parse(ParseContext context, ref StringSlice text, int row, int column, SpreadsheetGear.ReferenceStyle style, bool extended) {
		int start = text.Position();
		if(TryParsePrefix(context, ref text, style)) {
			if(isExternalName) {
				return rp.Tokens.TokenKind.ExternalName;
			}
			// A parsed prefix stays marked on the struct, which switches the results below to the
			// 3D kinds.
			hasPrefix = true;
		}
		// Cleared so that a stale name from an earlier parse is not kept when a reference is
		// found.
		name.Clear();
		// A single cell yields Ref or Ref3D; anything larger yields Area or Area3D.
		if(text.TryParseReference(row, column, out reference, style, false, extended)) {
			if(context.NormalizeReferences) {
				reference.Normalize();
			}
			if(reference.IsSingleCell()) {
				return hasPrefix ? rp.Tokens.TokenKind.Ref3D : rp.Tokens.TokenKind.Ref;
			}
			return hasPrefix ? rp.Tokens.TokenKind.Area3D : rp.Tokens.TokenKind.Area;
		}
		if(text.ReadName(out name)) {
			// A name followed by '|' is a DDE server: the name becomes path, and the rest must
			// form a DDE link.
			if(text.Peek()=='|') {
				path = name;
				if(!TryParseDdeLink(ref text)) {
					return rp.Tokens.TokenKind.None;
				}
				return rp.Tokens.TokenKind.ExternalName;
			}
			// A sheet range such as Sheet1:Sheet3! can qualify a reference but not a name.
			if(!lastSheet.IsEmpty()) {
				return rp.Tokens.TokenKind.None;
			}
			return hasPrefix ? rp.Tokens.TokenKind.SheetName : rp.Tokens.TokenKind.Name;
		}
		SpreadsheetGear.ValueError error;
		// Sheet1!#REF! becomes a 3D reference error; other errors, and #REF! without a prefix, are
		// not handled here.
		if(hasPrefix && text.TryReadError(out error) && error==SpreadsheetGear.ValueError.Ref) {
			return rp.Tokens.TokenKind.RefError3D;
		}
		text.SetPosition(start);
		return rp.Tokens.TokenKind.None;
	}

	internal void AppendName(ref CharBuffer buffer) {
		name.AppendTo(ref buffer);
	}

	/// <summary>
	/// Only a prefix with exactly one sheet and no book can name a sheet of this workbook; every
	/// other shape returns null.
	/// </summary>
	internal Sheet ResolveLocalSheet(Workbook workbook) {
		if(book.IsEmpty() && !firstSheet.IsEmpty() && lastSheet.IsEmpty()) {
			return workbook.FindSheet(firstSheet);
		}
		return null;
	}

	/// <summary>
	/// Finds the linked book for the prefix and, when sheets are given, the first and last linked
	/// sheets. A null result means some part was not found, and on every such path first and last
	/// are null as well. Books found by name, and a newly created self book, are added to the used
	/// list.
	/// </summary>
	internal rp.LinkedBook ResolveBook(Workbook workbook, out rp.LinkedBook.LinkedSheet first, out rp.LinkedBook.LinkedSheet last) {
		rp.LinkedBook linked = null;
		first = null;
		last = null;
		if(!book.IsEmpty()) {
			// A separate path is joined in front of the book name and then cleared, so the lookup
			// sees the full name and a second call does not prepend the path again.
			if(!path.IsEmpty()) {
				CharBuffer buffer = new CharBuffer(path.Length() + book.Length());
				path.AppendTo(ref buffer);
				path.Clear();
				book.AppendRemainingTo(ref buffer);
				book = new StringSlice(book.Offset(), buffer);
			}
			linked = workbook.FindExternalBook(book, false);
			if(linked==null) {
				return null;
			}
			workbook.LinkTable.Workbooks.Used.Add(linked);
			if(!firstSheet.IsEmpty()) {
				first = linked.FindSheet(firstSheet);
				if(first==null) {
					return null;
				}
				if(!lastSheet.IsEmpty()) {
					last = linked.FindSheet(lastSheet);
					if(last==null) {
						first = null;
						return null;
					}
				} else {
					// A single sheet serves as both ends of the range.
					last = first;
				}
			}
		} else {
			// Without a book, the sheets belong to this workbook and are reached through its
			// self-book link, which is created on demand.
			linked = workbook.LinkTable.GetSelfBook();
			if(linked==null) {
				linked = workbook.CreateSelfBook(false);
				workbook.LinkTable.Workbooks.Used.Add(linked);
			}
			first = linked.FindSheet(firstSheet);
			if(first!=null) {
				last = lastSheet.TotalLength()==0 ? first : linked.FindSheet(lastSheet);
				if(last==null) {
					first = null;
					return null;
				}
			} else {
				// An unknown single sheet name may instead name an external book; that lookup
				// returns the book with first and last left null, while a sheet range has no such
				// fallback.
				if(lastSheet.TotalLength() != 0) {
					return null;
				}
				linked = workbook.FindExternalBook(firstSheet, false);
				if(linked==null) {
					return null;
				}
				workbook.LinkTable.Workbooks.Used.Add(linked);
			}
		}
		return linked;
	}
}

/// <summary>
/// Sorts ascending in place; the generic overloads compare through an IComparer and the double
/// overloads use operators, but both follow the same steps.
/// </summary>
internal class IntroSorter {
	/// <summary>
	/// Sorts the list's backing array over its first Count elements only.
	/// </summary>
	internal static void Sort(ValueList<double> list) {
		Sort(list.Items(), 0, list.Count());
	}

	/// <summary>
	/// Before the quicksort, pairs mirrored around the centre are swapped into order and sorted
	/// head and tail runs are measured, so that only the unsorted middle is handed on.
	/// </summary>
	internal static void Sort<T>(T[] array, int index, int length, IComparer<T> comparer, bool allowParallel = true) {
		if(length <= 1) {
			return;
		}
		int lo = index;
		int hi = index + length - 1;
		T left, right;
		// Ordering mirrored pairs fully sorts a reversed range: [5,4,3,2,1] becomes [1,2,3,4,5],
		// and the head scan below then returns early.
		for(; lo < hi; lo++, hi--) {
			left = array[lo];
			right = array[hi];
			if(comparer.Compare(left, right) > 0) {
				array[lo] = right;
				array[hi] = left;
			}
		}
		// Counts the non-decreasing prefix; reaching length means the whole range is already
		// sorted.
		lo = index;
		int sortedHead = 1;
		left = array[lo];
		while(true) {
			right = array[lo + sortedHead];
			if(comparer.Compare(left, right) > 0) {
				break;
			}
			if(++sortedHead >= length) {
				return;
			}
			left = right;
		}
		// This backward scan needs no bounds check: the head scan stopped at a descent, and this
		// scan stops there at the latest.
		hi = index + length - 1;
		int sortedTail = 1;
		right = array[hi];
		while(true) {
			left = array[hi - sortedTail];
			if(comparer.Compare(left, right) > 0) {
				break;
			}
			sortedTail++;
			right = left;
		}
		// When the runs cover more than a sixteenth of the range, only the middle is sorted, plus
		// the head and tail elements that must move. For [1,2,3,7,4,5,6,8] the first pass gives
		// [1,2,3,4,7,5,6,8], with head 5 and tail 3; the middle has min 5 and max 7, and the range
		// narrows to indexes 3 to 6.
		if(sortedHead + sortedTail > length >> 4) {
			lo += sortedHead - 1;
			hi -= sortedTail - 1;
			T min = array[lo];
			T max = min;
			for(; lo <= hi; lo++) {
				left = array[lo];
				if(comparer.Compare(left, min) < 0) {
					min = left;
				} else if(comparer.Compare(left, max) > 0) {
					max = left;
				}
			}
			lo = index + sortedHead - 1;
			// Widens the range left over head elements greater than the middle's minimum, and
			// right over tail elements smaller than its maximum; the element finally at hi is
			// excluded because length is hi - lo.
			while(lo > index && comparer.Compare(min, array[lo]) < 0) {
				lo--;
			}
			while(hi < index + length && comparer.Compare(max, array[hi]) > 0) {
				hi++;
			}
			index = lo;
			length = hi - lo;
		}
		// Twice the floor of log2 of the length bounds how deep the quicksort may go before heap
		// sort takes over.
		int depthLimit = SortUtilities.FloorLog2(length) * 2;
		TaskGroup tasks = null;
		// Tasks are used only for ranges above 3072 elements, and WaitAll makes Sort return only
		// after every spawned part has finished.
		if(allowParallel && length > 3072) {
			tasks = new TaskGroup();
		}
		IntroSortCore(array, index, index + length - 1, depthLimit, comparer, tasks);
		if(tasks!=null) {
			tasks.WaitAll();
		}
	}

	private static void Swap<T>(ref T first, ref T second) {
		T temp = first;
		first = second;
		second = temp;
	}

	/// <summary>
	/// Samples the ends, the quarters and the middle, and returns one of these five values as the
	/// pivot after a fixed comparison sequence; only local copies are swapped, so the array is not
	/// changed.
	/// </summary>
	private static T MedianOfFive<T>(T[] array, IComparer<T> comparer, int start, int length) {
		int quarter = length >> 2;
		T first = array[start];
		T lowerQuarter = array[start + quarter];
		T middle = array[start + (length >> 1)];
		T upperQuarter = array[start + length - 1 - quarter];
		T last = array[start + length - 1];
		if(comparer.Compare(lowerQuarter, middle) > 0) {
			Swap(ref lowerQuarter, ref middle);
		}
		if(comparer.Compare(upperQuarter, last) > 0) {
			Swap(ref upperQuarter, ref last);
		}
		if(comparer.Compare(lowerQuarter, upperQuarter) > 0) {
			Swap(ref lowerQuarter, ref upperQuarter);
		}
		if(comparer.Compare(middle, last) > 0) {
			Swap(ref middle, ref last);
		}
		if(comparer.Compare(middle, first) > 0) {
			Swap(ref middle, ref first);
		}
		if(comparer.Compare(first, upperQuarter) > 0) {
			first = upperQuarter;
			if(comparer.Compare(middle, first) > 0) {
				first = middle;
			}
		}
		return first;
	}

	/// <summary>
	/// Used for ranges above 3000: takes nine samples, spaced length/8 apart in groups near the
	/// start, middle and end, and returns one as the pivot after a fixed comparison sequence,
	/// leaving the array unchanged.
	/// </summary>
	private static T MedianOfNine<T>(T[] array, IComparer<T> comparer, int start, int length) {
		int step = length >> 3;
		int mid = start + (length >> 1);
		int end = start + length - 1;
		T s0 = array[start];
		T s1 = array[start + step];
		T s2 = array[start + step + step];
		T s3 = array[mid - step];
		T s4 = array[mid];
		T s5 = array[mid + step];
		T s6 = array[mid + step + step];
		T s7 = array[end - step];
		T s8 = array[end];
		if(comparer.Compare(s1, s2) > 0) {
			Swap(ref s1, ref s2);
		}
		if(comparer.Compare(s0, s5) > 0) {
			Swap(ref s0, ref s5);
		}
		if(comparer.Compare(s7, s8) > 0) {
			Swap(ref s7, ref s8);
		}
		if(comparer.Compare(s4, s1) > 0) {
			Swap(ref s4, ref s1);
		}
		if(comparer.Compare(s3, s0) > 0) {
			Swap(ref s3, ref s0);
		}
		if(comparer.Compare(s6, s7) > 0) {
			Swap(ref s6, ref s7);
		}
		if(comparer.Compare(s1, s2) > 0) {
			Swap(ref s1, ref s2);
		}
		if(comparer.Compare(s0, s5) > 0) {
			Swap(ref s0, ref s5);
		}
		if(comparer.Compare(s7, s8) > 0) {
			Swap(ref s7, ref s8);
		}
		if(comparer.Compare(s4, s3) > 0) {
			Swap(ref s4, ref s3);
		}
		if(comparer.Compare(s5, s8) > 0) {
			Swap(ref s5, ref s8);
		}
		if(comparer.Compare(s0, s7) > 0) {
			Swap(ref s0, ref s7);
		}
		if(comparer.Compare(s3, s6) > 0) {
			Swap(ref s3, ref s6);
		}
		if(comparer.Compare(s1, s0) > 0) {
			Swap(ref s1, ref s0);
		}
		if(comparer.Compare(s2, s5) > 0) {
			Swap(ref s2, ref s5);
		}
		if(comparer.Compare(s0, s7) > 0) {
			Swap(ref s0, ref s7);
		}
		if(comparer.Compare(s0, s2) > 0) {
			Swap(ref s0, ref s2);
		}
		if(comparer.Compare(s6, s0) > 0) {
			Swap(ref s6, ref s0);
			if(comparer.Compare(s0, s2) > 0) {
				Swap(ref s0, ref s2);
			}
		}
		return s0;
	}

	/// <summary>
	/// The lambda captures this method's own parameters, which never change after the call, so the
	/// caller's loop can keep moving its lo and hi. If creating, adding or starting the task
	/// throws, the range is sorted on the current thread without tasks.
	/// </summary>
	private static void SortInTask<T>(T[] array, int lo, int hi, int depth, IComparer<T> comparer, TaskGroup tasks) {
		try {
			Task task = new Task(() => IntroSortCore(array, lo, hi, depth, comparer, tasks));
			tasks.Add(task);
			task.Start();
		} catch {
			IntroSortCore(array, lo, hi, depth, comparer, null);
		}
	}

	/// <summary>
	/// Sorts array[lo..hi] inclusive. Ranges of up to 11 elements go to the small sorts; larger
	/// ones are partitioned, and the smaller side is sorted by recursion or a task while the loop
	/// continues on the larger side, which keeps the stack depth logarithmic.
	/// </summary>
	private static void IntroSortCore<T>(T[] array, int lo, int hi, int depth, IComparer<T> comparer, TaskGroup tasks) {
		while(true) {
			int count = hi - lo + 1;
			switch(count) {
				case 0:
				case 1:
					return;
				case 2:
					Sort2(array, lo, comparer);
					return;
				case 3:
					Sort3(array, lo, comparer);
					return;
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
					InsertionSort(array, lo, count, comparer);
					return;
			}
			if(--depth==0) {
				HeapSort(array, lo, count, comparer);
				return;
			}
			T pivot = count <= 3000 ? MedianOfFive(array, comparer, lo, count) : MedianOfNine(array, comparer, lo, count);
			// Three-way partition: values equal to the pivot are parked at both ends, smaller
			// values gather after equalLeft and larger ones before equalRight, and the scans end
			// when left passes right.
			int equalLeft = lo;
			int left = equalLeft;
			int equalRight = hi;
			int right = equalRight;
			while(true) {
				while(left <= right) {
					int result = comparer.Compare(array[left], pivot);
					if(result > 0) {
						break;
					}
					if(result==0) {
						Swap(ref array[equalLeft++], ref array[left]);
					}
					left++;
				}
				while(right >= left) {
					int result = comparer.Compare(array[right], pivot);
					if(result < 0) {
						break;
					}
					if(result==0) {
						Swap(ref array[equalRight--], ref array[right]);
					}
					right--;
				}
				if(left > right) {
					break;
				}
				Swap(ref array[left++], ref array[right--]);
			}
			// equalLeft past hi means every element equals the pivot, so nothing is left to sort.
			if(equalLeft > hi) {
				return;
			}
			// Swaps the parked equal blocks into the middle, moving only the smaller of each equal
			// block and its neighbouring block. Afterwards the smaller values fill
			// lo..lo+lessCount-1 and the larger ones fill the last greaterCount slots, and the
			// equal middle is never touched again.
			int lessCount = left - equalLeft;
			int leftEqualCount = equalLeft - lo;
			int moveCount = leftEqualCount < lessCount ? leftEqualCount : lessCount;
			for(int i = 0; i < moveCount; i++) {
				Swap(ref array[lo + i], ref array[left - i - 1]);
			}
			int greaterCount = equalRight - right;
			int rightEqualCount = hi - equalRight;
			moveCount = rightEqualCount < greaterCount ? rightEqualCount : greaterCount;
			for(int i = 0; i < moveCount; i++) {
				Swap(ref array[hi - i], ref array[right + i + 1]);
			}
			int subLo, subHi;
			if(lessCount < greaterCount) {
				subLo = lo;
				subHi = lo + lessCount - 1;
				lo = hi - greaterCount + 1;
			} else {
				subLo = hi - greaterCount + 1;
				subHi = hi;
				hi = lo + lessCount - 1;
			}
			// Only subranges of at least 3073 elements go to a task; smaller ones recurse with
			// null tasks, so they never spawn further tasks.
			if(tasks!=null && subHi - subLo >= 3072) {
				SortInTask(array, subLo, subHi, depth, comparer, tasks);
			} else {
				IntroSortCore(array, subLo, subHi, depth, comparer, null);
			}
		}
	}

	/// <summary>
	/// Builds a max-heap on relative indexes 1 to length-1, where the children of k are 2k and
	/// 2k+1, while slot 0 stays outside the heap as a spare. Each ExtractMax moves the larger of
	/// slot 0 and the root to the current end, and Sort3 finishes the last three elements.
	/// </summary>
	internal static void HeapSort<T>(T[] array, int start, int length, IComparer<T> comparer) {
		switch(length) {
			case 1:
				return;
			case 2:
				Sort2(array, start, comparer);
				return;
			case 3:
				Sort3(array, start, comparer);
				return;
			default:
				int i = length / 2;
				length--;
				for(; i > 0; i--) {
					SiftDown(array, start, i, length, comparer);
				}
				i = length;
				for(; i >= 3; i--) {
					ExtractMax(array, start, i, comparer);
				}
				Sort3(array, start, comparer);
				return;
		}
	}

	/// <summary>
	/// Moves the value at index down a heap bounded by last inclusive, shifting the larger child up
	/// into the hole until the value is not smaller than that child.
	/// </summary>
	private static void SiftDown<T>(T[] array, int start, int index, int last, IComparer<T> comparer) {
		T value = array[start + index];
		int child = index;
		while(last >= (child = child + child)) {
			if(child != last && comparer.Compare(array[start + child], array[start + child + 1]) < 0) {
				child++;
			}
			if(comparer.Compare(value, array[start + child]) >= 0) {
				break;
			}
			array[start + index] = array[start + child];
			index = child;
		}
		array[start + index] = value;
	}

	/// <summary>
	/// If the root beats slot 0, slot 0's value is sifted in as the new root and the old root goes
	/// to last; otherwise slot 0 holds the maximum and goes to last. Either way the old element at
	/// last lands in slot 0, and the heap 1..last-1 stays valid because last was a leaf.
	/// </summary>
	private static void ExtractMax<T>(T[] array, int start, int last, IComparer<T> comparer) {
		T first = array[start];
		T top = array[start + 1];
		if(comparer.Compare(first, top) < 0) {
			array[start + 1] = first;
			SiftDown(array, start, 1, last, comparer);
			array[start] = array[start + last];
			array[start + last] = top;
			return;
		}
		array[start] = array[start + last];
		array[start + last] = first;
	}

	/// <summary>
	/// Sorts length elements from start. An element not smaller than its predecessor is skipped;
	/// otherwise larger and equal predecessors shift right, so equal elements can change order.
	/// </summary>
	internal static void InsertionSort<T>(T[] array, int start, int length, IComparer<T> comparer) {
		int last = start + length - 1;
		int i = start;
		while(i < last) {
			T value = array[i = i + 1];
			if(comparer.Compare(array[i - 1], value) > 0) {
				int j = i;
				for(; j > start; j--) {
					T previous = array[j - 1];
					if(comparer.Compare(value, previous) > 0) {
						break;
					}
					array[j] = previous;
				}
				array[j] = value;
			}
		}
	}

	internal static void Sort2<T>(T[] array, int start, IComparer<T> comparer) {
		T second = array[start + 1];
		if(comparer.Compare(array[start], second) > 0) {
			array[start + 1] = array[start];
			array[start] = second;
		}
	}

	/// <summary>
	/// Sorts three elements with at most three comparisons, giving each of the six orders its own
	/// branch and writing only the slots that change.
	/// </summary>
	internal static void Sort3<T>(T[] array, int start, IComparer<T> comparer) {
		T first = array[start];
		T second = array[start + 1];
		T third = array[start + 2];
		if(comparer.Compare(second, first) > 0) {
			if(comparer.Compare(third, second) > 0) {
				return;
			}
			if(comparer.Compare(third, first) > 0) {
				array[start + 1] = third;
				array[start + 2] = second;
				return;
			}
			array[start] = third;
			array[start + 1] = first;
			array[start + 2] = second;
			return;
		}
		if(comparer.Compare(third, first) > 0) {
			array[start] = second;
			array[start + 1] = first;
			return;
		}
		if(comparer.Compare(third, second) > 0) {
			array[start] = second;
			array[start + 1] = third;
			array[start + 2] = first;
			return;
		}
		array[start] = third;
		array[start + 2] = first;
	}

	/// <summary>
	/// Same plan as the generic Sort, using operators. Tests are written as !(a &lt;= b), so a NaN
	/// ends a sorted run, and tasks are used for any range above 3072 elements.
	/// </summary>
	internal static void Sort(double[] array, int index, int length) {
		if(length <= 1) {
			return;
		}
		int lo = index;
		int hi = index + length - 1;
		double left, right;
		for(; lo < hi; lo++, hi--) {
			left = array[lo];
			right = array[hi];
			if(left > right) {
				array[lo] = right;
				array[hi] = left;
			}
		}
		lo = index;
		int sortedHead = 1;
		left = array[lo];
		while(true) {
			right = array[lo + sortedHead];
			if(!(left <= right)) {
				break;
			}
			if(++sortedHead >= length) {
				return;
			}
			left = right;
		}
		hi = index + length - 1;
		int sortedTail = 1;
		right = array[hi];
		while(true) {
			left = array[hi - sortedTail];
			if(!(left <= right)) {
				break;
			}
			sortedTail++;
			right = left;
		}
		if(sortedHead + sortedTail > length >> 4) {
			lo += sortedHead - 1;
			hi -= sortedTail - 1;
			double min = array[lo];
			double max = min;
			for(; lo <= hi; lo++) {
				left = array[lo];
				if(left < min) {
					min = left;
				} else if(left > max) {
					max = left;
				}
			}
			lo = index + sortedHead - 1;
			while(lo > index && min < array[lo]) {
				lo--;
			}
			while(hi < index + length && max > array[hi]) {
				hi++;
			}
			index = lo;
			length = hi - lo;
		}
		int depthLimit = SortUtilities.FloorLog2(length) * 2;
		TaskGroup tasks = null;
		if(length > 3072) {
			tasks = new TaskGroup();
		}
		IntroSortCore(array, index, index + length - 1, depthLimit, tasks);
		if(tasks!=null) {
			tasks.WaitAll();
		}
	}

	/// <summary>
	/// As in the generic version, the captured parameters keep the task's range fixed, and a
	/// failure to start the task falls back to sorting on this thread.
	/// </summary>
	private static void SortInTask(double[] array, int lo, int hi, int depth, TaskGroup tasks) {
		try {
			Task task = new Task(() => IntroSortCore(array, lo, hi, depth, tasks));
			tasks.Add(task);
			task.Start();
		} catch {
			IntroSortCore(array, lo, hi, depth, null);
		}
	}

	/// <summary>
	/// Sorts array[lo..hi] inclusive around a pivot index from SortUtilities.Partition; the element
	/// at that index is left out of both subranges.
	/// </summary>
	private static void IntroSortCore(double[] array, int lo, int hi, int depth, TaskGroup tasks) {
		while(true) {
			int count = hi - lo + 1;
			switch(count) {
				case 0:
				case 1:
					return;
				case 2:
					Sort2(array, lo);
					return;
				case 3:
					Sort3(array, lo);
					return;
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
					InsertionSort(array, lo, hi);
					return;
			}
			if(--depth==0) {
				HeapSort(array, lo, count);
				return;
			}
			int pivot = SortUtilities.Partition(array, lo, hi);
			int leftCount = pivot - lo;
			int rightCount = hi - pivot;
			int subLo, subHi;
			if(leftCount < rightCount) {
				subLo = lo;
				subHi = pivot - 1;
				lo = pivot + 1;
			} else {
				subLo = pivot + 1;
				subHi = hi;
				hi = pivot - 1;
			}
			// A task is spawned only when a task group exists and both sides have at least 3072
			// elements.
			if(tasks!=null && leftCount >= 3072 && rightCount >= 3072) {
				SortInTask(array, subLo, subHi, depth, tasks);
			} else {
				IntroSortCore(array, subLo, subHi, depth, null);
			}
		}
	}

	/// <summary>
	/// Uses the same layout as the generic HeapSort: a heap on indexes 1 to length-1, with slot 0
	/// as the spare.
	/// </summary>
	private static void HeapSort(double[] array, int start, int length) {
		switch(length) {
			case 1:
				return;
			case 2:
				Sort2(array, start);
				return;
			case 3:
				Sort3(array, start);
				return;
			default:
				int i = length / 2;
				length--;
				for(; i > 0; i--) {
					SiftDown(array, start, i, length);
				}
				i = length;
				for(; i >= 3; i--) {
					ExtractMax(array, start, i);
				}
				Sort3(array, start);
				return;
		}
	}

	private static void SiftDown(double[] array, int start, int index, int last) {
		double value = array[start + index];
		int child = index;
		while(last >= (child = child + child)) {
			if(child != last && array[start + child] < array[start + child + 1]) {
				child++;
			}
			if(value >= array[start + child]) {
				break;
			}
			array[start + index] = array[start + child];
			index = child;
		}
		array[start + index] = value;
	}

	private static void ExtractMax(double[] array, int start, int last) {
		double first = array[start];
		double top = array[start + 1];
		if(first < top) {
			array[start + 1] = first;
			SiftDown(array, start, 1, last);
			array[start] = array[start + last];
			array[start + last] = top;
			return;
		}
		array[start] = array[start + last];
		array[start + last] = first;
	}

	/// <summary>
	/// Sorts array[lo..hi] inclusive. Stopping when !(value &lt; previous) keeps equal values in
	/// their original order, and a NaN value stays where it is.
	/// </summary>
	internal static void InsertionSort(double[] array, int lo, int hi) {
		int i = lo;
		while(i < hi) {
			double value = array[i = i + 1];
			int j = i;
			do {
				double previous = array[j - 1];
				if(!(value < previous)) {
					break;
				}
				array[j] = previous;
				j--;
			} while(j != lo);
			array[j] = value;
		}
	}

	private static void Sort2(double[] array, int start) {
		double second = array[start + 1];
		if(array[start] > second) {
			array[start + 1] = array[start];
			array[start] = second;
		}
	}

	private static void Sort3(double[] array, int start) {
		double first = array[start];
		double second = array[start + 1];
		double third = array[start + 2];
		if(second > first) {
			if(third > second) {
				return;
			}
			if(third > first) {
				array[start + 1] = third;
				array[start + 2] = second;
				return;
			}
			array[start] = third;
			array[start + 1] = first;
			array[start + 2] = second;
			return;
		}
		if(third > first) {
			array[start] = second;
			array[start + 1] = first;
			return;
		}
		if(third > second) {
			array[start] = second;
			array[start + 1] = third;
			array[start + 2] = first;
			return;
		}
		array[start] = third;
		array[start + 2] = first;
	}
}
