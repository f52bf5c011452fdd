/*
 * Gives a text range inside a cell's rich text a character-level font view, where font runs are
 * stored as entries with a start position and a font. CharacterRange reads and replaces the
 * range's text, shifting run starts to match, and builds a merged font summary for the range.
 * CharacterFont caches that summary and refreshes it when the text source's stamp changes. Each
 * font setter walks the runs overlapping the range with RunEditor, which splits and rewrites runs
 * and stores the result back in one write when the walk ends.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Themes;

internal sealed class CharacterRange : ICharacters
{
	/// <summary>
	/// Walks the runs that overlap [runStart, end) one at a time. Callers loop while CurrentFont()
	/// is not null, call BeginEdit then Apply on a run that needs a new value, and call MoveNext
	/// every pass, because MoveNext performs the final Commit.
	/// </summary>
	internal struct RunEditor
	{
		private CharacterRange owner;

		/// <summary>
		/// Index of the run holding runStart; it equals runCount when every run starts at or before
		/// runStart.
		/// </summary>
		private int runStart;

		private int runIndex;

		/// <summary>
		/// Exclusive end of the range, clipped to the text length.
		/// </summary>
		private int end;

		private sg_쓸 currentFont;

		private sg_쓸 editedFont;

		/// <summary>
		/// Set by BeginEdit and any array rebuild; a non-null value tells Commit there is something
		/// to write back.
		/// </summary>
		private sg_잗.ug[] pendingRuns;

		private int runCount;

		private sg_잗.ug[] runs;

		private sg_잗 text;

		/// <summary>
		/// Positions on the run covering the range start. Example: runs A@0 and B@10 with start 3
		/// give runIndex 0 and currentFont A. If the first run starts after the range start,
		/// currentFont stays null and no edits happen.
		/// </summary>
		internal RunEditor(CharacterFont font)
		{
			owner = font.GetCharacters();
			runStart = owner.start;
			end = owner.start + owner.length;
			runCount = 0;
			editedFont = (currentFont = null);
			pendingRuns = (runs = null);
			owner.textSource.빏(out text, out runs);
			if (runs != null)
			{
				runCount = runs.Length;
			}
			if (end > text.뻿())
			{
				end = text.뻿();
			}
			runIndex = 0;
			while (runIndex < runCount)
			{
				if (runs[runIndex].븹() <= runStart)
				{
					currentFont = runs[runIndex].비();
					if (runs[runIndex].븹() == runStart)
					{
						break;
					}
				}
				else
				{
					if (runIndex == 0)
					{
						break;
					}
					runIndex--;
					return;
				}
				runIndex++;
			}
		}

		internal sg_쓸 CurrentFont()
		{
			return currentFont;
		}

		/// <summary>
		/// Merges neighbouring runs that hold the same font reference, then stores text and runs
		/// through textSource. It calls 빏() on the font of each dropped run, trims the array and
		/// clears pendingRuns so a second call does nothing.
		/// </summary>
		internal void Commit()
		{
			if (pendingRuns != null)
			{
				int kept = 0;
				for (int i = 1; i < pendingRuns.Length; i++)
				{
					sg_잗.ug run = pendingRuns[i];
					// A run at the same start as the last kept run and at the very end of the text
					// is kept even when fonts match.
					bool atEnd = run.븹() == pendingRuns[kept].븹() && run.븹() == text.뻿();
					if (!ReferenceEquals(run.비(), pendingRuns[kept].비()) || atEnd)
					{
						pendingRuns[++kept] = run;
					}
					else
					{
						run.비().빏();
					}
				}
				int count = kept + 1;
				if (pendingRuns.Length != count)
				{
					sg_잗.ug[] array = new sg_잗.ug[count];
					sg_쇠.븹(pendingRuns, array, count);
					pendingRuns = array;
				}
				owner.textSource.빏(ref text, pendingRuns);
				pendingRuns = null;
			}
		}

		/// <summary>
		/// Gives the segment from runStart to the next run start or end, whichever comes first, the
		/// edited font. It inserts a run at end that carries the old font when the edit must not
		/// spill past the range. The while loop runs once and uses break as an early exit.
		/// </summary>
		internal void Apply()
		{
			while (editedFont != null)
			{
				if (runStart == 0)
				{
					if (runCount == 0)
					{
						if (end >= text.뻿())
						{
							break;
						}
						pendingRuns = (runs = new sg_잗.ug[runCount = 1]);
						runs[0].븹(end, currentFont);
						currentFont.빻();
						break;
					}
					// The first run starts past end, so a run at end holding the current font is
					// put in front and the pass stops.
					if (runs[0].븹() > end)
					{
						pendingRuns = new sg_잗.ug[runCount + 1];
						sg_쇠.븹(runs, 0, pendingRuns, 1, runCount);
						runs = pendingRuns;
						runs[0].븹(end, currentFont);
						currentFont.빻();
						runCount++;
						break;
					}
					if (runs[0].븹() != 0)
					{
						break;
					}
				}
				// Swaps the edited font for the value returned by 쀨().빏, and that value is the one
				// compared by reference from here on.
				editedFont = owner.textSource.빏().쀨().빏(editedFont);
				if (runIndex < runCount)
				{
					// The current run began before runStart. Example: runs A@0 and B@10 with range
					// 3..7 become A@0, E@3, A@7 and B@10, so the split puts A back after the
					// range.
					if (runs[runIndex].븹() < runStart)
					{
						runIndex++;
						// When the next run already holds the edited font, moving its start back
						// to runStart merges the two without adding an entry.
						if (runIndex < runCount && ReferenceEquals(runs[runIndex].비(), editedFont))
						{
							runs[runIndex].븹(runStart);
						}
						else
						{
							int split = ((end < runs[runIndex].븹()) ? 1 : 0);
							pendingRuns = new sg_잗.ug[runCount + 1 + split];
							sg_쇠.븹(runs, pendingRuns, runIndex);
							pendingRuns[runIndex].븹(runStart, editedFont);
							editedFont.빻();
							if (split != 0)
							{
								pendingRuns[runIndex + 1].븹(end, currentFont);
								currentFont.빻();
							}
							if (runIndex < runCount)
							{
								sg_쇠.븹(runs, runIndex, pendingRuns, runIndex + 1 + split, runCount - runIndex);
							}
							runCount += 1 + split;
							runs = pendingRuns;
						}
					}
					else if (runs[runIndex].븹() > runStart)
					{
						// This branch is reached only from the constructor's runIndex 0 exit. The
						// same merge-or-prepend choice is made at the front of the array.
						int split = ((end < runs[runIndex].븹()) ? 1 : 0);
						if (ReferenceEquals(runs[0].비(), editedFont) && split == 0)
						{
							runs[0].븹(runStart);
						}
						else
						{
							pendingRuns = new sg_잗.ug[runCount + 1 + split];
							pendingRuns[0].븹(runStart, editedFont);
							editedFont.빻();
							if (split != 0)
							{
								pendingRuns[1].븹(end, currentFont);
								currentFont.빻();
							}
							sg_쇠.븹(runs, 0, pendingRuns, 1 + split, runCount);
							runCount += 1 + split;
							runs = pendingRuns;
						}
					}
				}
				// Every run starts before runStart, so the edited run is appended, followed by a
				// run at end holding the old font when text remains after the range.
				if (runIndex == runCount)
				{
					int split = ((end < text.뻿()) ? 1 : 0);
					pendingRuns = new sg_잗.ug[runCount + 1 + split];
					if (runs != null)
					{
						sg_쇠.븹(runs, pendingRuns, runCount);
					}
					runs = pendingRuns;
					runs[runCount].븹(runStart, editedFont);
					editedFont.빻();
					if (split != 0)
					{
						runs[runCount + 1].븹(end, currentFont);
						currentFont.빻();
					}
					runCount += 1 + split;
					runIndex = runCount;
					break;
				}
				// The current run goes on past end, so a copy of it starting at end is inserted.
				// Example: runs A@0 and B@10 with range 0..5 become A@0, A@5 and B@10 before the
				// font change below.
				if ((runIndex + 1 < runCount && runs[runIndex + 1].븹() > end) || (runIndex + 1 == runCount && end < text.뻿()))
				{
					pendingRuns = new sg_잗.ug[runCount + 1];
					sg_쇠.븹(runs, pendingRuns, runIndex + 1);
					sg_쇠.븹(runs, runIndex, pendingRuns, runIndex + 1, runCount - runIndex);
					runs = pendingRuns;
					runs[runIndex + 1].븹(end);
					runs[runIndex + 1].비().빻();
					runCount++;
				}
				// 빻() is called on the new font before 빏() on the old one, which keeps the calls
				// balanced even when both are the same object.
				editedFont.빻();
				runs[runIndex].비().빏();
				runs[runIndex].븹(editedFont);
				break;
			}
			editedFont = null;
		}

		/// <summary>
		/// Marks the runs for writing back and returns an editable font derived from the current
		/// run's font; the caller sets one property on it and then calls Apply.
		/// </summary>
		internal sg_쓸 BeginEdit()
		{
			pendingRuns = runs;
			return editedFont = owner.textSource.빏().쀨().빥(currentFont);
		}

		/// <summary>
		/// Moves to the next run only if it starts before end. Otherwise it commits and sets
		/// currentFont to null, which ends the caller's loop.
		/// </summary>
		internal void MoveNext()
		{
			if (++runIndex < runCount)
			{
				runStart = runs[runIndex].븹();
				if (runStart < end)
				{
					currentFont = runs[runIndex].비();
					return;
				}
			}
			Commit();
			currentFont = null;
		}
	}

	/// <summary>
	/// Presents the merged font of the range through IFont. Each value field holds the first
	/// overlapping run's value, and its Defined flag turns false when a later overlapping run
	/// differs.
	/// </summary>
	internal sealed class CharacterFont : sg_얨, IFont
	{
		internal bool bold;

		internal bool boldDefined;

		internal sg_쑴 color;

		internal bool colorDefined;

		internal int size;

		internal bool sizeDefined;

		internal bool italic;

		internal bool italicDefined;

		internal string name;

		internal bool nameDefined;

		internal bool outlineFont;

		internal bool outlineFontDefined;

		internal bool shadow;

		internal bool shadowDefined;

		internal bool strikethrough;

		internal bool strikethroughDefined;

		internal bool subscript;

		internal bool subscriptDefined;

		internal bool superscript;

		internal bool superscriptDefined;

		internal UnderlineStyle underline;

		internal bool underlineDefined;

		internal readonly CharacterRange characters;

		private readonly sg_쌵 workbook;

		public IWorkbookSet WorkbookSet => workbook.WorkbookSet;

		public bool Bold
		{
			get
			{
				Refresh();
				return bold;
			}
			set
			{
				// Every setter follows the same pattern: check write access, then change only the
				// runs whose value differs, so runs that already match are left as they are.
				PrepareWrite();
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					if (editor.CurrentFont().쀝() != value)
					{
						editor.BeginEdit().뼶(value);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public bool BoldDefined
		{
			get
			{
				Refresh();
				return boldDefined;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public sg_쑴 빥()
		{
			Refresh();
			return color;
		}

		/// <summary>
		/// sg_쑴.븹 is used here the way Merge uses it, as the test for a different colour, so only
		/// runs with another colour are edited.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public void 빰(sg_쑴 A_0)
		{
			PrepareWrite();
			RunEditor editor = new RunEditor(this);
			while (editor.CurrentFont() != null)
			{
				if (sg_쑴.븹(editor.CurrentFont().뿐(), A_0))
				{
					editor.BeginEdit().븹(A_0);
					editor.Apply();
				}
				editor.MoveNext();
			}
		}

		public Color Color
		{
			get
			{
				return 빥().빥(workbook, true);
			}
			set
			{
				PrepareWrite();
				빰(sg_쑴.븹(value, true));
			}
		}

		public bool ColorDefined
		{
			get
			{
				Refresh();
				return colorDefined;
			}
		}

		public int ColorIndex
		{
			get
			{
				Refresh();
				return color.빚(workbook, true);
			}
			set
			{
				PrepareWrite();
				sg_쑴 newColor = sg_쑴.비(value);
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					if (sg_쑴.븹(editor.CurrentFont().뿐(), newColor))
					{
						editor.BeginEdit().븹(newColor);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public bool Italic
		{
			get
			{
				Refresh();
				return italic;
			}
			set
			{
				PrepareWrite();
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					if (editor.CurrentFont().뿱() != value)
					{
						editor.BeginEdit().뼫(value);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public bool ItalicDefined
		{
			get
			{
				Refresh();
				return italicDefined;
			}
		}

		public string Name
		{
			get
			{
				Refresh();
				return name;
			}
			set
			{
				PrepareWrite();
				sg_웆.비(value);
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					// The name check goes through the workbook's comparer, so names that comparer
					// treats as equal are left unchanged.
					if (!workbook.boi.뼕().븹(editor.CurrentFont().뿦(), value))
					{
						editor.BeginEdit().븹(value);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public bool NameDefined
		{
			get
			{
				Refresh();
				return nameDefined;
			}
		}

		public bool OutlineFont
		{
			get
			{
				Refresh();
				return outlineFont;
			}
			set
			{
				PrepareWrite();
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					if (editor.CurrentFont().뿛() != value)
					{
						editor.BeginEdit().뼠(value);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public bool OutlineFontDefined
		{
			get
			{
				Refresh();
				return outlineFontDefined;
			}
		}

		public bool Shadow
		{
			get
			{
				Refresh();
				return shadow;
			}
			set
			{
				PrepareWrite();
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					if (editor.CurrentFont().뾺() != value)
					{
						editor.BeginEdit().뼕(value);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public bool ShadowDefined
		{
			get
			{
				Refresh();
				return shadowDefined;
			}
		}

		/// <summary>
		/// Size is stored in twentieths of a point.
		/// </summary>
		public double Size
		{
			get
			{
				Refresh();
				return (double)size / 20.0;
			}
			set
			{
				PrepareWrite();
				// Example: 11.5 points becomes 230, and 10.26 rounds from 205.2 to 205.
				double twips = Math.Round(value * 20.0);
				sg_웆.븹(twips);
				int newSize = (int)twips;
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					if (editor.CurrentFont().뿼() != newSize)
					{
						editor.BeginEdit().븹(newSize);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public bool SizeDefined
		{
			get
			{
				Refresh();
				return sizeDefined;
			}
		}

		public bool Strikethrough
		{
			get
			{
				Refresh();
				return strikethrough;
			}
			set
			{
				PrepareWrite();
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					if (editor.CurrentFont().뾯() != value)
					{
						editor.BeginEdit().뼊(value);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public bool StrikethroughDefined
		{
			get
			{
				Refresh();
				return strikethroughDefined;
			}
		}

		public bool Subscript
		{
			get
			{
				Refresh();
				return subscript;
			}
			set
			{
				PrepareWrite();
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					if (editor.CurrentFont().뾤() != value)
					{
						editor.BeginEdit().뻿(value);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public bool SubscriptDefined
		{
			get
			{
				Refresh();
				return subscriptDefined;
			}
		}

		public bool Superscript
		{
			get
			{
				Refresh();
				return superscript;
			}
			set
			{
				PrepareWrite();
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					if (editor.CurrentFont().뾙() != value)
					{
						editor.BeginEdit().뻴(value);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public bool SuperscriptDefined
		{
			get
			{
				Refresh();
				return superscriptDefined;
			}
		}

		public ColorSchemeIndex ThemeColor
		{
			get
			{
				Refresh();
				return color.빰();
			}
			set
			{
				PrepareWrite();
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					// The theme index is combined with a value read from each run's own current
					// colour, so runs may end up with different colours.
					sg_쑴 newColor = sg_쑴.븹(value, editor.CurrentFont().뿐().뻓());
					if (sg_쑴.븹(editor.CurrentFont().뿐(), newColor))
					{
						editor.BeginEdit().븹(newColor);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public double TintAndShade
		{
			get
			{
				Refresh();
				return color.뻞();
			}
			set
			{
				PrepareWrite();
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					// Each run keeps its own theme index (the value the ThemeColor getter reads)
					// and takes the new tint. Runs whose result does not have kind ra.빚 are
					// skipped.
					sg_쑴 newColor = sg_쑴.븹(editor.CurrentFont().뿐().빰(), (int)sg_쑴.븹(value));
					if (newColor.뺆() == sg_쑴.ra.빚 && sg_쑴.븹(editor.CurrentFont().뿐(), newColor))
					{
						editor.BeginEdit().븹(newColor);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public UnderlineStyle Underline
		{
			get
			{
				Refresh();
				return underline;
			}
			set
			{
				PrepareWrite();
				RunEditor editor = new RunEditor(this);
				while (editor.CurrentFont() != null)
				{
					if (editor.CurrentFont().뾎() != value)
					{
						editor.BeginEdit().비(value);
						editor.Apply();
					}
					editor.MoveNext();
				}
			}
		}

		public bool UnderlineDefined
		{
			get
			{
				Refresh();
				return underlineDefined;
			}
		}

		internal CharacterFont(sg_쌵 A_0, CharacterRange A_1)
		{
			workbook = A_0;
			characters = A_1;
		}

		internal CharacterRange GetCharacters()
		{
			return characters;
		}

		/// <summary>
		/// Only clears Defined flags and never overwrites values, so the values shown always come
		/// from the first run that Load read.
		/// </summary>
		internal void Merge(sg_쓸 runFont)
		{
			if (bold != runFont.쀝())
			{
				boldDefined = false;
			}
			if (sg_쑴.븹(color, runFont.뿐()))
			{
				colorDefined = false;
			}
			if (size != runFont.뿼())
			{
				sizeDefined = false;
			}
			if (italic != runFont.뿱())
			{
				italicDefined = false;
			}
			if (sg_웜.솩.빏(name, runFont.뿦()) != 0)
			{
				nameDefined = false;
			}
			if (outlineFont != runFont.뿛())
			{
				outlineFontDefined = false;
			}
			if (shadow != runFont.뾺())
			{
				shadowDefined = false;
			}
			if (strikethrough != runFont.뾯())
			{
				strikethroughDefined = false;
			}
			if (subscript != runFont.뾤())
			{
				subscriptDefined = false;
			}
			if (superscript != runFont.뾙())
			{
				superscriptDefined = false;
			}
			if (underline != runFont.뾎())
			{
				underlineDefined = false;
			}
		}

		/// <summary>
		/// Resets the summary from one run and marks every property as defined; RefreshFont calls
		/// it before any Merge.
		/// </summary>
		internal void Load(sg_쓸 runFont)
		{
			bold = runFont.쀝();
			boldDefined = true;
			color = runFont.뿐();
			colorDefined = true;
			size = runFont.뿼();
			sizeDefined = true;
			italic = runFont.뿱();
			italicDefined = true;
			name = runFont.뿦();
			nameDefined = true;
			outlineFont = runFont.뿛();
			outlineFontDefined = true;
			shadow = runFont.뾺();
			shadowDefined = true;
			strikethrough = runFont.뾯();
			strikethroughDefined = true;
			subscript = runFont.뾤();
			subscriptDefined = true;
			superscript = runFont.뾙();
			superscriptDefined = true;
			underline = runFont.뾎();
			underlineDefined = true;
		}

		private void Refresh()
		{
			characters.RefreshFont();
		}

		/// <summary>
		/// Font writes call the access check with true, while the Text setter calls it with false.
		/// </summary>
		private void PrepareWrite()
		{
			characters.CheckAccess(true);
		}
	}

	private readonly sg_쁔 textSource;

	private readonly sg_풆 access;

	private readonly CharacterFont font;

	private readonly int start;

	private readonly int length;

	/// <summary>
	/// textSource.빚() value at the last refresh; while it matches, RefreshFont keeps the cached
	/// font fields.
	/// </summary>
	private long fontStamp;

	public IWorkbookSet WorkbookSet => textSource.빏().boi;

	/// <summary>
	/// Characters in the range, clipped at the end of the text.
	/// </summary>
	public int Count
	{
		get
		{
			CheckAccess();
			textSource.빏(out var text, out var runs);
			return Math.Min(text.뻿() - start, length);
		}
	}

	public IFont Font => font;

	/// <summary>
	/// Returns the font of the last run starting at or before start, or the first run's font when
	/// none does; the runs array must exist.
	/// </summary>
	internal sg_쓸 GetStartFont()
	{
		textSource.빏(out var text, out var runs);
		sg_쓸 runFont = runs[0].비();
		for (int i = 1; i < runs.Length && runs[i].븹() <= start; i++)
		{
			runFont = runs[i].비();
		}
		return runFont;
	}

	/// <summary>
	/// Returns the range's text clipped at the end of the text, or an empty string when the range
	/// starts at or beyond it.
	/// </summary>
	public string Text
	{
		get
		{
			CheckAccess();
			textSource.빏(out var text, out var runs);
			if (start < text.뻿())
			{
				return text.븹(start, Math.Min(length, text.뻿() - start));
			}
			return "";
		}
		set
		{
			CheckAccess(false);
			textSource.빏(out var text, out var runs);
			// An empty original text changes how its first run is treated in the loop below.
			bool wasEmpty = text.뻿() == 0;
			if (value == null)
			{
				value = "";
			}
			// Both the start and the replaced length are clipped, so a range past the end turns
			// into an append.
			int from = Math.Min(start, text.뻿());
			int replaced = Math.Min(length, text.뻿() - from);
			int inserted = value.Length;
			// Checks the length the new text will have, before any text is built.
			sg_웆.뺲(text.뻿() - replaced + inserted);
			sg_졇 workbookSet = textSource.빏().boi;
			workbookSet.efc.비(ref text, 0, from);
			workbookSet.efc.빰(value);
			workbookSet.efc.빏(ref text, from + replaced, text.뻿() - (from + replaced));
			// When the inserted and replaced lengths match, every run start is still valid, so
			// runs are reused as they are.
			if (runs != null && inserted != replaced)
			{
				for (int i = 0; i < runs.Length; i++)
				{
					if (runs[i].븹() >= from)
					{
						sg_잗.ug[] array = new sg_잗.ug[runs.Length];
						sg_쇠.븹(runs, array, i);
						int count = i;
						do
						{
							sg_잗.ug run = runs[i];
							// A run that began inside the replaced span is kept only if its start
							// still falls inside the new text, and it keeps the same start.
							if (run.븹() < from + replaced || (i == 0 && wasEmpty))
							{
								if (run.븹() < from + inserted)
								{
									array[count++] = new sg_잗.ug(run.븹(), run.비());
									run.비().빻();
								}
							}
							else
							{
								// Runs after the replaced span shift by the length change.
								// Example: "abcdef" with B@4, replacing "bc" at 1 with "XYZW",
								// moves B to 6, which is still 'e'.
								int position = run.븹() - (replaced - inserted);
								// A shifted run that lands on the previous entry's start takes
								// that entry's place.
								if (count > 0 && position == array[count - 1].븹())
								{
									count--;
								}
								array[count++] = new sg_잗.ug(position, run.비());
								run.비().빻();
							}
							run.비().빏();
						}
						while (++i < runs.Length);
						// Runs may have been dropped, so the array is trimmed to the entries kept.
						if (count < runs.Length)
						{
							runs = new sg_잗.ug[count];
							sg_쇠.븹(array, runs, count);
						}
						else
						{
							runs = array;
						}
						break;
					}
				}
			}
			textSource.빏(ref workbookSet.efc, runs);
		}
	}

	/// <summary>
	/// Same as setting Text to an empty string.
	/// </summary>
	public void Delete()
	{
		Text = "";
	}

	/// <summary>
	/// Replaces the range's current text rather than inserting before it.
	/// </summary>
	public void Insert(string text)
	{
		Text = text;
	}

	internal CharacterRange(sg_쁔 A_0, int A_1, int A_2, sg_풆 A_3)
	{
		textSource = A_0;
		start = A_1;
		length = A_2;
		access = A_3;
		font = new CharacterFont(A_0.빏(), this);
	}

	/// <summary>
	/// Rebuilds the font summary only when the text source's stamp has changed. If there are no
	/// runs, the stamp is updated and the old field values stay.
	/// </summary>
	internal void RefreshFont()
	{
		if (fontStamp != textSource.빚())
		{
			CheckAccess();
			textSource.빏(out var text, out var runs);
			bool loaded = false;
			if (runs != null)
			{
				int from = Math.Min(text.뻿(), start);
				int count = Math.Min(text.뻿() - from, length);
				for (int i = 0; i < runs.Length; i++)
				{
					// Stops at the first run that starts at or past the range end, but only after
					// one run has been loaded. This lets an empty range still report the font at
					// its position.
					if (from + count <= runs[i].븹() && loaded)
					{
						break;
					}
					// Picks runs that reach past the range start. Example: runs A@0, B@4 and C@8
					// with range 5..7 load only B; with range 5..9, C is merged in as well.
					if (i + 1 == runs.Length || from < runs[i + 1].븹())
					{
						sg_쓸 runFont = runs[i].비();
						if (loaded)
						{
							font.Merge(runFont);
							continue;
						}
						font.Load(runFont);
						loaded = true;
					}
				}
			}
			fontStamp = textSource.빚();
		}
	}

	private void CheckAccess()
	{
		access.빥();
	}

	private void CheckAccess(bool A_0)
	{
		access.븹(A_0);
	}
}
