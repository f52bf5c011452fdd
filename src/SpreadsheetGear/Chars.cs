/*
 * Exposes a window of a cell's rich text, a start position and a character count, as editable text
 * plus a font view. Nothing is cached: every access rereads the cell's fragment and its text runs,
 * where each run is a first character and a reference-counted font that applies until the next run
 * starts. Chars reads and replaces the window's substring and shifts the runs to match.
 * FontCharacters reports the window's font by merging the fonts of all overlapping runs. Its
 * setters drive the Fragments cursor over each run piece in the order constructor, then
 * CloneFontToUpdate, UpdateFragment and NextFragment, with UpdateFinish writing the changed runs
 * back.
 */
namespace SpreadsheetGear
{
using System;

internal sealed class Chars : ICharacters
{
	/// <summary>
	/// The cell whose fragment and runs are read again on every access; the window is clamped
	/// against its current length each time.
	/// </summary>
	readonly RangeInternal cell;
	readonly FontCharacters fontCharacters;
	readonly int textFirstCharacter;
	readonly int numberOfCharacters;
	/// <summary>
	/// Holds cell.Version as of the last UpdateText; while it still matches, the font summary in
	/// fontCharacters is current and UpdateText returns at once.
	/// </summary>
	long textUpdateId;

	public IWorkbookSet WorkbookSet
	{
		get { return cell.WorkbookInternal.workbookSet; }
	}
	public int Count
	{
		get
		{
			UpdateCheck();
			Fragment fragment;
			Fragment.TextRun[] textRuns;
			cell.GetFragmentAndTextRuns(out fragment, out textRuns);
			// Clamps the count to the characters that exist, e.g. a fragment of length 10, start 7
			// and count 5 gives 3.
			return Math.Min(fragment.Length - textFirstCharacter, numberOfCharacters);
		}
	}
	public IFont Font
	{
		get { return fontCharacters; }
	}

	public string Text
	{
		get
		{
			UpdateCheck();
			Fragment fragment;
			Fragment.TextRun[] textRuns;
			cell.GetFragmentAndTextRuns(out fragment, out textRuns);
			// Returns the empty string when the window starts at or past the end; otherwise the
			// length is clamped, e.g. "Hello world" with start 6 and count 10 gives "world".
			if (textFirstCharacter < fragment.Length)
				return fragment.SubstringUnsafe(textFirstCharacter, Math.Min(numberOfCharacters, fragment.Length - textFirstCharacter));
			return "";
		}
		set
		{
			UpdateCheck();
			Fragment fragment;
			Fragment.TextRun[] textRuns;
			cell.GetFragmentAndTextRuns(out fragment, out textRuns);
			bool emptyFragment = fragment.Length == 0;
			// A null value is treated as the empty string, so setting null deletes the window's
			// characters.
			if (value == null)
				value = "";

			// Clamping the start to the length means a window past the end appends the new text at
			// the end of the fragment.
			int beforeTextCount = Math.Min(textFirstCharacter, fragment.Length);
			int oldTextCount = Math.Min(numberOfCharacters, fragment.Length - beforeTextCount);
			int newTextCount = value.Length;
			// Validates the resulting length before anything is changed, e.g. replacing 5 of 11
			// characters with 6 checks 11 - 5 + 6 = 12.
			Workbook.CheckTextLength(fragment.Length - oldTextCount + newTextCount);

			WorkbookSetInternal workbookSet = cell.WorkbookInternal.workbookSet;
			// Builds the new string in the shared workbook set buffer as prefix, new value, then
			// the untouched suffix; for "Hello world", start 6, count 5 and value "there!" it
			// gives "Hello there!".
			workbookSet.str.SetString(ref fragment, 0, beforeTextCount);
			workbookSet.str.InsertString(value);
			workbookSet.str.InsertString(ref fragment, beforeTextCount + oldTextCount, fragment.Length - (beforeTextCount + oldTextCount));

			// Patch up the TextRuns with the extra amount of characters we are adding.  If there is no length
			// amount change, don't bother patching.
			//
			if (textRuns != null && newTextCount != oldTextCount)
			{
				// Runs before the edit point keep their positions and are copied as they are; the
				// work starts at the first run that starts at or after beforeTextCount.
				for (int i = 0; i < textRuns.Length; i++)
				{
					if (textRuns[i].FirstCharacter >= beforeTextCount)
					{
						Fragment.TextRun[] newTextRuns = new Fragment.TextRun[textRuns.Length];
						Array.Copy(textRuns, newTextRuns, i);

						int j = i;
						do
						{
							Fragment.TextRun oldTextRun = textRuns[i];
							// A run that started inside the replaced range survives only if it
							// still starts inside the new text, so shrinking the text drops runs
							// that no longer have characters; when the cell was empty, the first
							// run is handled this way rather than being shifted.
							if (oldTextRun.FirstCharacter < beforeTextCount + oldTextCount || (i == 0 && emptyFragment))
							{
								if (oldTextRun.FirstCharacter < beforeTextCount + newTextCount)
								{
									newTextRuns[j++] = new Fragment.TextRun(oldTextRun.FirstCharacter, oldTextRun.Font);
									oldTextRun.Font.AddRef();
								}
							}
							else
							{
								// Runs after the replaced range move by the change in length, e.g.
								// with 5 characters replaced by 6, a run at 11 moves to 12.
								int newFirstCharacter = oldTextRun.FirstCharacter - (oldTextCount - newTextCount);
								newTextRuns[j++] = new Fragment.TextRun(newFirstCharacter, oldTextRun.Font);
								oldTextRun.Font.AddRef();
							}

							// Each old run from this point on gives up its reference, and each run
							// that is kept took a new one above, so the references stay balanced.
							oldTextRun.Font.Dispose();
						} while (++i < textRuns.Length);

						// The array is trimmed to j when runs inside the replaced range are
						// dropped.
						if (j < newTextRuns.Length)
							Array.Resize(ref newTextRuns, j);
						// Null means the cell has no runs left; the break ends the outer loop
						// because the do loop has already consumed the remaining runs.
						textRuns = j == 0 ? null : newTextRuns;
						break;
					}
				}
			}
			// Hands over the built string and either the patched runs or the original array when
			// no shift was needed.
			cell.SetFragmentAndTextRuns(ref workbookSet.str, textRuns);
		}
	}
	public void Delete()
	{
		// Removes the window's characters from the cell, as setting Text to the empty string does.
		Text = "";
	}
	public void Insert(string text)
	{
		// Replaces the window's characters with text instead of inserting before them, because it
		// is the same as setting Text.
		Text = text;
	}

	internal Chars(RangeInternal cell, int textFirstCharacter, int numberOfCharacters)
	{
		this.cell = cell;
		this.textFirstCharacter = textFirstCharacter;
		this.numberOfCharacters = numberOfCharacters;
		// The font view is created once and keeps a back reference, so its getters and setters
		// always act on this window.
		this.fontCharacters = new FontCharacters(cell.WorkbookInternal, this);
	}

	/// <summary>
	/// Rebuilds the font summary from the runs that overlap the window, skipping the work when the
	/// cell version has not changed since the last rebuild.
	/// </summary>
	internal void UpdateText()
	{
		if (textUpdateId == cell.Version)
			return;

		UpdateCheck();
		Fragment fragment;
		Fragment.TextRun[] textRuns;
		cell.GetFragmentAndTextRuns(out fragment, out textRuns);

		bool font = false;
		if (textRuns != null)
		{
			int firstCharacter = Math.Min(fragment.Length, textFirstCharacter);
			// Despite its name, lastCharacter holds the clamped count, so firstCharacter +
			// lastCharacter is the window end.
			int lastCharacter = Math.Min(fragment.Length - firstCharacter, numberOfCharacters);

			// Update the font.
			for (int i = 0; i < textRuns.Length; i++)
			{
				// Stops at the first run that starts at or after the window end, but only once a
				// font has been taken, so at least one run is always read.
				if (firstCharacter + lastCharacter <= textRuns[i].FirstCharacter && font)
					break;
				// Picks run i when it is the last run or the next run starts after the window
				// start, which skips runs that end before the window; e.g. with a window 2..6 and
				// runs at 0 (A), 4 (B), 8 (C), it assigns A, merges B and stops at C.
				if (i + 1 == textRuns.Length || firstCharacter < textRuns[i + 1].FirstCharacter)
				{
					Font fnt = textRuns[i].Font;
					if (font)
						fontCharacters.Update(fnt);
					else
					{
						// The first font sets every value and marks it defined; later fonts only
						// clear the defined flags where they differ.
						fontCharacters.Assign(fnt);
						font = true;
					}
				}
			}
		}
		// When the cell has no runs, the summary is left as it was, but the version is still
		// recorded.
		textUpdateId = cell.Version;
	}

	internal void UpdateCheck()
	{
		// Runs the workbook's change check before any read or write of the cell text.
		cell.WorkbookInternal.CheckChanged();
	}

	/// <summary>
	/// A cursor used by FontCharacters setters that visits each run piece inside the window, where
	/// textFirstCharacter is the current piece's start and textLastCharacter is the window end
	/// clamped to the fragment. updateTextRuns is non-null once a change is pending, and
	/// nextFontToUpdate is the clone being applied.
	/// </summary>
	internal struct Fragments
	{
		Chars cellCharacters;
		int textFirstCharacter;
		int currentTextRunIndex;
		int textLastCharacter;
		Font fontToUpdate;
		Font nextFontToUpdate;
		Fragment.TextRun[] updateTextRuns;
		int numberOfTextRuns;
		Fragment.TextRun[] textRuns;
		Fragment fragment;

		internal Fragments(FontCharacters cellInternal)
		{
			cellCharacters = cellInternal.Characters;
			textFirstCharacter = cellCharacters.textFirstCharacter;
			textLastCharacter = textFirstCharacter + cellCharacters.numberOfCharacters;
			numberOfTextRuns = 0;
			fontToUpdate = nextFontToUpdate = null;
			updateTextRuns = textRuns = null;
			cellCharacters.cell.GetFragmentAndTextRuns(out fragment, out textRuns);
			if (textRuns != null)
				numberOfTextRuns = textRuns.Length;
			if (textLastCharacter > fragment.Length)
				textLastCharacter = fragment.Length;
			currentTextRunIndex = 0;
			// Finds the run that covers the window start. For example, with runs at 0, 5 and 9 and
			// a start of 7, it stops on the run at 5, and a start of 5 returns on that run at
			// once.
			while (currentTextRunIndex < numberOfTextRuns)
			{
				if (textRuns[currentTextRunIndex].FirstCharacter <= textFirstCharacter)
				{
					fontToUpdate = textRuns[currentTextRunIndex].Font;
					if (textRuns[currentTextRunIndex].FirstCharacter == textFirstCharacter)
						return;
				}
				else
				{
					// When no run starts at or before the window start, FontToUpdate stays null,
					// which ends the caller's loop at once.
					if (currentTextRunIndex == 0)
						break;
					// Steps back to the last run that starts before the window start. If every run
					// starts before it, the loop ends with the index equal to the run count and
					// the last run's font, which UpdateFragment handles by appending.
					currentTextRunIndex--;
					return;
				}
				currentTextRunIndex++;
			}
		}

		internal Font FontToUpdate
		{
			get { return fontToUpdate; }
		}

		/// <summary>
		/// Writes the working runs back to the cell only when CloneFontToUpdate marked a change,
		/// merging first so that splits with equal fonts do not leave redundant runs.
		/// </summary>
		internal void UpdateFinish()
		{
			if (updateTextRuns != null)
			{
				// Merge any back to back TextRuns having the same Font.
				//
				int length = 0;
				for (int i = 1; i < updateTextRuns.Length; i++)
				{
					Fragment.TextRun textRunInternal = updateTextRuns[i];
					// Fonts are interned, so reference equality means equal fonts. A run that
					// starts at the same place as the previous kept run is still kept when both
					// start at the fragment end.
					bool patchUp = textRunInternal.FirstCharacter == updateTextRuns[length].FirstCharacter && textRunInternal.FirstCharacter == fragment.Length;
					if (!ReferenceEquals(textRunInternal.Font, updateTextRuns[length].Font) || patchUp)
						updateTextRuns[++length] = textRunInternal;
					else
						textRunInternal.Font.Dispose();
				}
				int newNumberOfTextRuns = length + 1;
				if (updateTextRuns.Length != newNumberOfTextRuns)
				{
					Fragment.TextRun[] newTextRuns = new Fragment.TextRun[newNumberOfTextRuns];
					Array.Copy(updateTextRuns, newTextRuns, newNumberOfTextRuns);
					updateTextRuns = newTextRuns;
				}
				// Clearing updateTextRuns after the write means a second call does nothing.
				cellCharacters.cell.SetFragmentAndTextRuns(ref fragment, updateTextRuns);
				updateTextRuns = null;
			}
		}

		/// <summary>
		/// Applies nextFontToUpdate to the current piece. The while loop body runs at most once and
		/// is left through break, so each case can exit early, and nextFontToUpdate is always
		/// cleared at the end.
		/// </summary>
		internal void UpdateFragment()
		{
			while (nextFontToUpdate != null)
			{
				// For a window starting at 0 there are three special cases. With no runs, it adds
				// one run at the window end with the old font, unless the window reaches the
				// fragment end. When the first run starts after the window end, it inserts such a
				// run in front. When the first run starts inside the window, it leaves the runs
				// unchanged.
				if (textFirstCharacter == 0)
				{
					// Patch ups for when the start characters is 0...
					//
					if (numberOfTextRuns == 0)
					{
						// There are no TextRuns, so we only need one.
						if (textLastCharacter >= fragment.Length)
							break;

						textRuns = updateTextRuns = new Fragment.TextRun[numberOfTextRuns = 1];
						textRuns[0].Set(textLastCharacter, fontToUpdate);
						fontToUpdate.AddRef();
						break;
					}
					if (textRuns[0].FirstCharacter > textLastCharacter)
					{
						updateTextRuns = new Fragment.TextRun[numberOfTextRuns + 1];
						Array.Copy(textRuns, 0, updateTextRuns, 1, numberOfTextRuns);

						textRuns = updateTextRuns;
						textRuns[0].Set(textLastCharacter, fontToUpdate);
						fontToUpdate.AddRef();
						numberOfTextRuns++;
						break;
					}
					if (textRuns[0].FirstCharacter != 0)
						break;
				}

				// Interning makes equal fonts share one reference, which the ReferenceEquals
				// checks here and in UpdateFinish depend on.
				nextFontToUpdate = cellCharacters.cell.WorkbookInternal.FontCache.Intern(nextFontToUpdate);

				if (currentTextRunIndex < numberOfTextRuns)
				{
					// The current run began before the piece start, so the piece is split off. If
					// the next run already has the new font, that run is moved back to the piece
					// start; otherwise a run for the new font is inserted, followed by a run at
					// the window end restoring the old font when the window ends before the next
					// run.
					if (textRuns[currentTextRunIndex].FirstCharacter < textFirstCharacter)
					{
						currentTextRunIndex++;
						if (currentTextRunIndex < numberOfTextRuns && ReferenceEquals(textRuns[currentTextRunIndex].Font, nextFontToUpdate))
							textRuns[currentTextRunIndex].SetFirstCharacter(textFirstCharacter);
						else
						{
							// For example, with a window 2..6 and runs 0 (A), 10 (B), patchUp is
							// 1, giving 0 (A), 2 (new), 6 (A), 10 (B).
							int patchUp = textLastCharacter < textRuns[currentTextRunIndex].FirstCharacter ? 1 : 0;
							updateTextRuns = new Fragment.TextRun[numberOfTextRuns + 1 + patchUp];
							Array.Copy(textRuns, updateTextRuns, currentTextRunIndex);

							updateTextRuns[currentTextRunIndex].Set(textFirstCharacter, nextFontToUpdate);
							nextFontToUpdate.AddRef();
							// Have to patch up textLastCharacter Font.
							if (patchUp != 0)
							{
								updateTextRuns[currentTextRunIndex + 1].Set(textLastCharacter, fontToUpdate);
								fontToUpdate.AddRef();
							}
							if (currentTextRunIndex < numberOfTextRuns)
								Array.Copy(textRuns, currentTextRunIndex, updateTextRuns, currentTextRunIndex + 1 + patchUp, numberOfTextRuns - currentTextRunIndex);
							numberOfTextRuns += 1 + patchUp;
							textRuns = updateTextRuns;
						}
					}
					else if (textRuns[currentTextRunIndex].FirstCharacter > textFirstCharacter)
					{
						int patchUp = textLastCharacter < textRuns[currentTextRunIndex].FirstCharacter ? 1 : 0;
						if (ReferenceEquals(textRuns[0].Font, nextFontToUpdate) && patchUp == 0)
							textRuns[0].SetFirstCharacter(textFirstCharacter);
						else
						{
							updateTextRuns = new Fragment.TextRun[numberOfTextRuns + 1 + patchUp];

							updateTextRuns[0].Set(textFirstCharacter, nextFontToUpdate);
							nextFontToUpdate.AddRef();
							// Have to patch up textLastCharacter Font.
							if (patchUp != 0)
							{
								updateTextRuns[1].Set(textLastCharacter, fontToUpdate);
								fontToUpdate.AddRef();
							}
							Array.Copy(textRuns, 0, updateTextRuns, 1 + patchUp, numberOfTextRuns);
							numberOfTextRuns += 1 + patchUp;
							textRuns = updateTextRuns;
						}
					}
				}
				// Past the last run, it appends the new font at the piece start, plus a restoring
				// run at the window end when text follows the window. It then moves the index to
				// the end so NextFragment finishes.
				if (currentTextRunIndex == numberOfTextRuns)
				{
					int patchUp = textLastCharacter < fragment.Length ? 1 : 0;
					updateTextRuns = new Fragment.TextRun[numberOfTextRuns + 1 + patchUp];
					if (textRuns != null)
						Array.Copy(textRuns, updateTextRuns, numberOfTextRuns);
					textRuns = updateTextRuns;

					textRuns[numberOfTextRuns].Set(textFirstCharacter, nextFontToUpdate);
					nextFontToUpdate.AddRef();
					// Have to patch up textLastCharacter Font.
					if (patchUp != 0)
					{
						textRuns[numberOfTextRuns + 1].Set(textLastCharacter, fontToUpdate);
						fontToUpdate.AddRef();
					}

					numberOfTextRuns += 1 + patchUp;
					currentTextRunIndex = numberOfTextRuns;
					break;
				}
				// The current run extends past the window end, so it is duplicated and the copy
				// starts at the window end with its old font. For example, with a window 0..4 and
				// runs 0 (A), 10 (B), this gives 0 (A), 4 (A), 10 (B) before run 0 gets the new
				// font.
				if (currentTextRunIndex + 1 < numberOfTextRuns && textRuns[currentTextRunIndex + 1].FirstCharacter > textLastCharacter || currentTextRunIndex + 1 == numberOfTextRuns && textLastCharacter < fragment.Length)
				{
					updateTextRuns = new Fragment.TextRun[numberOfTextRuns + 1];
					Array.Copy(textRuns, updateTextRuns, currentTextRunIndex + 1);
					Array.Copy(textRuns, currentTextRunIndex, updateTextRuns, currentTextRunIndex + 1, numberOfTextRuns - currentTextRunIndex);
					textRuns = updateTextRuns;
					textRuns[currentTextRunIndex + 1].SetFirstCharacter(textLastCharacter);
					textRuns[currentTextRunIndex + 1].Font.AddRef();
					numberOfTextRuns++;
				}
				// Adds the reference before releasing the old font, so the run never holds a
				// released font even when both are the same object.
				nextFontToUpdate.AddRef();
				textRuns[currentTextRunIndex].Font.Dispose();
				textRuns[currentTextRunIndex].SetFont(nextFontToUpdate);
				break;
			}
			nextFontToUpdate = null;
		}

		/// <summary>
		/// Marking updateTextRuns here makes UpdateFinish write back even when no new array was
		/// built. The caller edits the returned clone and must then call UpdateFragment.
		/// </summary>
		internal Font CloneFontToUpdate()
		{
			updateTextRuns = textRuns;
			return nextFontToUpdate = cellCharacters.cell.WorkbookInternal.FontCache.CloneFont(fontToUpdate);
		}

		/// <summary>
		/// Moves to the next run. A run starting before the window end becomes the next piece;
		/// otherwise the pending runs are written back and a null FontToUpdate ends the caller's
		/// loop.
		/// </summary>
		internal void NextFragment()
		{
			if (++currentTextRunIndex < numberOfTextRuns)
			{
				textFirstCharacter = textRuns[currentTextRunIndex].FirstCharacter;
				if (textFirstCharacter < textLastCharacter)
				{
					fontToUpdate = textRuns[currentTextRunIndex].Font;
					return;
				}
			}
			UpdateFinish();
			fontToUpdate = null;
		}
	}

	/// <summary>
	/// Holds the merged font of the window. Each value has a defined flag that is false when the
	/// window's runs disagree. Getters refresh the values from the runs first, and setters rewrite
	/// the runs through Chars.Fragments.
	/// </summary>
	internal sealed class FontCharacters : Descendent, IFont
	{
		bool boldDefined;
		bool bold;
		ColorInternal color;
		bool colorDefined;
		int size;
		bool sizeDefined;
		bool italicDefined;
		bool italic;
		string name;
		bool nameDefined;
		bool outlineFontDefined;
		bool outlineFont;
		bool shadowDefined;
		bool shadow;
		bool strikethrough;
		bool strikethroughDefined;
		bool subscriptDefined;
		bool subscript;
		bool superscriptDefined;
		bool superscript;
		bool underlineDefined;
		UnderlineStyle underline;
		readonly Chars characters;
		readonly WorkbookInternal workbook;

		// IFont
		public IWorkbookSet WorkbookSet
		{
			get { return workbook.WorkbookSet; }
		}
		public bool Bold
		{
			get { UpdateText(); return bold; }
			set
			{
				UpdateCheck();
				Chars.Fragments fragments = new Chars.Fragments(this);
				// Visits each run piece inside the window and clones and reapplies a font only
				// where it differs from the new value, so pieces that already match keep their
				// run; the other setters below follow the same loop.
				while (fragments.FontToUpdate != null)
				{
					if (fragments.FontToUpdate.Bold != value)
					{
						fragments.CloneFontToUpdate().Bold = value;
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public bool BoldDefined
		{
			get { UpdateText(); return boldDefined; }
		}
		public ColorInternal InternalColor
		{
			get
			{
				UpdateText(); return color;
			}
			set
			{
				UpdateCheck();
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					if (ColorInternal.NotEqual(fragments.FontToUpdate.GetColor(), value))
					{
						fragments.CloneFontToUpdate().SetColor(value);
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public Color Color
		{
			get { return InternalColor.ToColor(workbook, true); }
			set
			{
				UpdateCheck();
				// Converts the public color and applies it through the InternalColor setter, which
				// performs the run walk.
				InternalColor = ColorInternal.FromColor(value, true);
			}
		}
		public bool ColorDefined
		{
			get { UpdateText(); return colorDefined; }
		}
		public int ColorIndex
		{
			get
			{
				UpdateText(); return color.GetColorIndex(workbook, true);
			}
			set
			{
				UpdateCheck();
				// Each piece gets a color built from the index and is compared with its current
				// color before being changed.
				ColorInternal updateColor = ColorInternal.FromColorIndex(value);
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					if (ColorInternal.NotEqual(fragments.FontToUpdate.GetColor(), updateColor))
					{
						fragments.CloneFontToUpdate().SetColor(updateColor);
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public bool Italic
		{
			get { UpdateText(); return italic; }
			set
			{
				UpdateCheck();
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					if (fragments.FontToUpdate.Italic != value)
					{
						fragments.CloneFontToUpdate().Italic = value;
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public bool ItalicDefined
		{
			get { UpdateText(); return italicDefined; }
		}
		public string Name
		{
			get { UpdateText(); return name; }
			set
			{
				UpdateCheck();
				// The name is validated once before the walk, and each piece is compared with the
				// workbook set's font name comparer.
				Workbook.CheckFontName(value);
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					if (!workbook.workbookSet.FontNameComparer.IsEqual(fragments.FontToUpdate.Name, value))
					{
						fragments.CloneFontToUpdate().Name = value;
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public bool NameDefined
		{
			get { UpdateText(); return nameDefined; }
		}
		public bool OutlineFont
		{
			get { UpdateText(); return outlineFont; }
			set
			{
				UpdateCheck();
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					if (fragments.FontToUpdate.OutlineFont != value)
					{
						fragments.CloneFontToUpdate().OutlineFont = value;
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public bool OutlineFontDefined
		{
			get { UpdateText(); return outlineFontDefined; }
		}
		public bool Shadow
		{
			get { UpdateText(); return shadow; }
			set
			{
				UpdateCheck();
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					if (fragments.FontToUpdate.Shadow != value)
					{
						fragments.CloneFontToUpdate().Shadow = value;
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public bool ShadowDefined
		{
			get { UpdateText(); return shadowDefined; }
		}
		public double Size
		{
			// Size is stored in twentieths of a point, so a stored 210 is returned as 10.5.
			get { UpdateText(); return size / 20.0; }	// return points instead of 20 of points.
			set
			{
				UpdateCheck();
				// Rounds to the nearest twentieth of a point and validates it before the walk,
				// e.g. 10.53 gives 210.6, which rounds to 211.
				double newSize = Math.Round(value * 20.0);
				Workbook.CheckFontSize(newSize);
				int newSizeInt = (int)newSize;
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					if (fragments.FontToUpdate.Size != newSizeInt)
					{
						fragments.CloneFontToUpdate().Size = newSizeInt;
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public bool SizeDefined
		{
			get { UpdateText(); return sizeDefined; }
		}
		public bool Strikethrough
		{
			get { UpdateText(); return strikethrough; }
			set
			{
				UpdateCheck();
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					if (fragments.FontToUpdate.Strikethrough != value)
					{
						fragments.CloneFontToUpdate().Strikethrough = value;
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public bool StrikethroughDefined
		{
			get { UpdateText(); return strikethroughDefined; }
		}
		public bool Subscript
		{
			get { UpdateText(); return subscript; }
			set
			{
				UpdateCheck();
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					if (fragments.FontToUpdate.Subscript != value)
					{
						fragments.CloneFontToUpdate().Subscript = value;
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public bool SubscriptDefined
		{
			get { UpdateText(); return subscriptDefined; }
		}
		public bool Superscript
		{
			get { UpdateText(); return superscript; }
			set
			{
				UpdateCheck();
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					if (fragments.FontToUpdate.Superscript != value)
					{
						fragments.CloneFontToUpdate().Superscript = value;
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public bool SuperscriptDefined
		{
			get { UpdateText(); return superscriptDefined; }
		}
		public Themes.ColorSchemeIndex ThemeColor
		{
			get
			{
				UpdateText(); return color.ThemeColor;
			}
			set
			{
				UpdateCheck();
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					// Keeps each piece's own tint and shade index while changing only its theme
					// color.
					ColorInternal newColor = ColorInternal.FromThemeColor(value, fragments.FontToUpdate.GetColor().GetTintAndShadeIndex());
					if (ColorInternal.NotEqual(fragments.FontToUpdate.GetColor(), newColor))
					{
						fragments.CloneFontToUpdate().SetColor(newColor);
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public double TintAndShade
		{
			get
			{
				UpdateText(); return color.GetTintAndShade();
			}
			set
			{
				UpdateCheck();
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					// Keeps each piece's theme color and changes only the tint and shade, skipping
					// pieces where the result is not a full theme color.
					ColorInternal newColor = ColorInternal.FromThemeColor(fragments.FontToUpdate.GetColor().ThemeColor, (int)ColorInternal.ToTintAndShadeIndex(value));
					if (newColor.GetThemeColorType() == ColorInternal.ThemeColorType.FullTheme && ColorInternal.NotEqual(fragments.FontToUpdate.GetColor(), newColor))
					{
						fragments.CloneFontToUpdate().SetColor(newColor);
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public UnderlineStyle Underline
		{
			get { UpdateText(); return underline; }
			set
			{
				UpdateCheck();
				Chars.Fragments fragments = new Chars.Fragments(this);
				while (fragments.FontToUpdate != null)
				{
					if (fragments.FontToUpdate.Underline != value)
					{
						fragments.CloneFontToUpdate().Underline = value;
						fragments.UpdateFragment();
					}
					fragments.NextFragment();
				}
			}
		}
		public bool UnderlineDefined
		{
			get { UpdateText(); return underlineDefined; }
		}

		internal FontCharacters(WorkbookInternal workbookInternal, Chars characters)
		{
			this.workbook = workbookInternal;
			this.characters = characters;
		}

		internal Chars Characters
		{
			get { return characters; }
		}

		/// <summary>
		/// Merges another run's font into the summary by clearing the defined flag of each value
		/// that differs. The values themselves stay those of the first font, and only Assign sets
		/// the flags back to true.
		/// </summary>
		internal void Update(Font font)
		{
			// !boldDefined deals with the case of multiple things being selected.
			if (bold != font.Bold)
				boldDefined = false;
			if (ColorInternal.NotEqual(color, font.GetColor()))
				colorDefined = false;
			if (size != font.Size)
				sizeDefined = false;
			if (italic != font.Italic)
				italicDefined = false;
			if (FontNameCompare.Instance.Compare(name, font.Name) != 0)
				nameDefined = false;
			if (outlineFont != font.OutlineFont)
				outlineFontDefined = false;
			if (shadow != font.Shadow)
				shadowDefined = false;
			if (strikethrough != font.Strikethrough)
				strikethroughDefined = false;
			if (subscript != font.Subscript)
				subscriptDefined = false;
			if (superscript != font.Superscript)
				superscriptDefined = false;
			if (underline != font.Underline)
				underlineDefined = false;
		}

		/// <summary>
		/// Starts a fresh summary from the first overlapping run's font, marking every value
		/// defined.
		/// </summary>
		internal void Assign(Font font)
		{
			bold = font.Bold;
			boldDefined = true;
			color = font.GetColor();
			colorDefined = true;
			size = font.Size;
			sizeDefined = true;
			italicDefined = true;
			italic = font.Italic;
			name = font.Name;
			nameDefined = true;
			outlineFontDefined = true;
			outlineFont = font.OutlineFont;
			shadowDefined = true;
			shadow = font.Shadow;
			strikethroughDefined = true;
			strikethrough = font.Strikethrough;
			subscriptDefined = true;
			subscript = font.Subscript;
			superscriptDefined = true;
			superscript = font.Superscript;
			underlineDefined = true;
			underline = font.Underline;
		}

		/// <summary>
		/// Chars.UpdateText skips the rebuild when the cell version is unchanged, so repeated
		/// getters cost little.
		/// </summary>
		void UpdateText()
		{
			characters.UpdateText();
		}

		void UpdateCheck()
		{
			characters.UpdateCheck();
		}
	}
}
}
