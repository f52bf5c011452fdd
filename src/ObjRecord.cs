/*
 * Holds the object record of one worksheet shape: its type, object id, option flags and an ordered
 * list of typed sub-records, and turns them into form-control behavior. Check boxes, option
 * buttons, list and combo boxes, spinners and scroll bars keep their state in byte-backed
 * sub-records read as little-endian words at fixed offsets, plus formula records for the linked
 * cell and the list fill range. Values flow both ways: Refresh and UpdateFromSources pull the
 * linked cell's value into the control, while SetValue and WriteLinkedCell push a changed control
 * value back to the cell. The same sub-records are read from and written to binary records, and
 * written as XLSX control attributes and VML client data, each writer refreshing first so output
 * reflects current cells.
 */
using System;
using System.Collections.Generic;

internal class ObjRecord
{
	/// <summary>
	/// Cell values written for a check box, indexed by its state: 0 unchecked, 1 checked, 2 mixed;
	/// WriteLinkedCell maps any other state to index 2.
	/// </summary>
	private static object[] checkBoxCellValues = new object[]{

			false,
			true,
			SpreadsheetGear.ValueError.NA

	};

	/// <summary>
	/// Option bits written as one ushort in the common sub-record; Default and LineDefault combine
	/// the named bits.
	/// </summary>
	private ObjRecord.ShapeFlags flags;
	/// <summary>
	/// When set, Write emits trailingKind and these bytes in place of the closing End sub-record;
	/// Clone copies the array.
	/// </summary>
	private byte[] trailingData;
	private ObjRecord.RecordKind trailingKind;
	/// <summary>
	/// Object number registered with the parent shape collection through EnsureObjectNumber, or
	/// assigned by NextObjectNumber in EnsureObjectId.
	/// </summary>
	private int objectId;
	/// <summary>
	/// Sub-records in write order. Write stops after a ListBoxData record, so that record must stay
	/// last; ReplaceRecord inserts new records ahead of it.
	/// </summary>
	private System.Collections.Generic.List<ObjRecord.ControlRecord> records;
	private ObjRecord.ObjType objType;
	/// <summary>
	/// Owning shape; also the shape handed to the option group when this button becomes the
	/// selected one.
	/// </summary>
	private ShapeFactory.ShapeImpl shape;
	private Worksheet worksheet;
	/// <summary>
	/// Compared with the calc engine's recalc depth in Refresh: -1 marks an update made while a
	/// recalculation was still pending, and 0, set by ResetRefresh and ClearRefreshStamp, differs
	/// from any nonzero depth and so lets the next refresh run.
	/// </summary>
	private int refreshStamp;
	/// <summary>
	/// Set around the internal-list step in UpdateFromSources so that step is not entered again
	/// while it is already in progress.
	/// </summary>
	private bool loadingInternalItems;
	/// <summary>
	/// Creates a new control of the given type: registers the id with the parent shapes, then adds
	/// the default sub-records for that type through BuildRecords.
	/// </summary>
	internal ObjRecord(ShapeFactory.ShapeImpl owner, ObjRecord.ObjType type, int id, ObjRecord.ShapeFlags shapeFlags) : this(owner)
	{
		objType = type;
		objectId = id;
		owner.ParentShapes.EnsureObjectNumber(id);
		flags = shapeFlags;
		BuildRecords();
	}
	/// <summary>
	/// Adds the default sub-records for a newly created control; types not listed, such as buttons,
	/// labels and edit boxes, get none. Each ScrollBar-kind record is laid out for the
	/// ControlRecord accessors: current at offset 4, min 6, max 8, increment 10, page 12,
	/// horizontal flag 14, dx 16, and the noThreeD bit (mask 8) in the word at 18.
	/// </summary>
	internal void BuildRecords()
	{
		byte[] data;
		switch (objType)
		{
		case ObjType.CheckBox:
			data = new byte[12];
			// Flag word at offset 10, which SetNoThreeD keeps equal to the CheckBoxData word at
			// offset 6.
			data[10] = 3;
			records.Add(new ControlRecord(RecordKind.CheckBoxLink, data));
			data = new byte[8];
			// The word at offset 6 holds the noThreeD bit (mask 1), so 3 starts the box with
			// noThreeD set; the state word at offset 0 is 0, unchecked.
			data[6] = 3;
			records.Add(new ControlRecord(RecordKind.CheckBoxData, data));
			return;
		case ObjType.OptionButton:
			data = new byte[12];
			data[10] = 3;
			// Option buttons get the same link and state records as check boxes, plus a
			// RadioButton record and the RadioButtonData link record that SetOptionGroup later
			// ties to its group.
			records.Add(new ControlRecord(RecordKind.CheckBoxLink, data));
			data = new byte[6];
			records.Add(new ControlRecord(RecordKind.RadioButton, data));
			data = new byte[8];
			data[6] = 3;
			records.Add(new ControlRecord(RecordKind.CheckBoxData, data));
			data = new byte[4];
			records.Add(new ControlRecord.ObjectLinkRecord(data));
			return;
		case ObjType.GroupBox:
			data = new byte[6];
			// GetNoThreeD reads offset 4 with mask 1 for group boxes, so the box starts with
			// noThreeD set.
			data[4] = 1;
			records.Add(new ControlRecord(RecordKind.GroupBoxData, data));
			return;
		case ObjType.ListBox:
		case ObjType.ComboBox:
			// Traced through the accessors: current 0, min 0, max 100, increment 1, page 10, dx
			// 22, and offset 18 = 1 leaves the mask-8 noThreeD bit clear. The ListRecord that
			// follows starts with 8 drop lines, no items and no selection.
			data = new byte[20];
			data[8] = 100;
			data[10] = 1;
			data[12] = 10;
			data[16] = 22;
			data[18] = 1;
			records.Add(new ControlRecord(RecordKind.ScrollBar, data));
			// Added after the ScrollBar record so ListBoxData stays last, as Write requires.
			records.Add(new ControlRecord.ListRecord(worksheet, default(ControlRecord.FormulaHolder), 8, 0, 0, (string[])null));
			return;
		case ObjType.ScrollBar:
			data = new byte[20];
			data[8] = 100;
			data[10] = 1;
			data[12] = 10;
			// Same defaults as the list controls, with offset 14 = 1 marking the bar horizontal
			// until UpdateScrollOrientation recomputes it from the shape's size.
			data[14] = 1;
			data[16] = 22;
			data[18] = 1;
			records.Add(new ControlRecord(RecordKind.ScrollBar, data));
			return;
		case ObjType.Spinner:
			data = new byte[20];
			// Unlike the scroll bar, max is set through both bytes of the word at offset 8, and
			// offset 14 stays 0.
			data[8] = 48;
			data[9] = 117;
			data[10] = 1;
			data[12] = 10;
			data[16] = 22;
			data[18] = 1;
			records.Add(new ControlRecord(RecordKind.ScrollBar, data));
			return;
		case ObjType.Comment:
			data = new byte[22];
			data[18] = 1;
			records.Add(new ControlRecord(RecordKind.Note, data));
			return;
		case ObjType.Group:
			data = new byte[2];
			records.Add(new ControlRecord(RecordKind.GroupMarker, data));
			break;
		}
	}
	/// <summary>
	/// Combo boxes only; reads the drop-line count from the ListBoxData record, which GetListRecord
	/// requires to exist.
	/// </summary>
	internal int DropLineCount()
	{
		if (objType != ObjType.ComboBox)
		{
			this.ThrowInvalidOperation();
		}
		return this.GetListRecord().GetDropLines();
	}
	internal void SetDropLineCount(int count)
	{
		if (objType != ObjType.ComboBox)
		{
			this.ThrowInvalidOperation();
		}
		this.GetListRecord().SetDropLines(count);
	}
	/// <summary>
	/// Reloads items and value from their sources first, then returns the items trimmed to the live
	/// count; the returned array also replaces the record's own item array.
	/// </summary>
	internal string[] GetListItems()
	{
		this.Refresh(true, true, false);
		return this.GetListRecord().GetTrimmedItems();
	}
	/// <summary>
	/// Max, min and small change are allowed for spinners and scroll bars, page change only for
	/// scroll bars; every other type, or a missing ScrollBar record, throws
	/// InvalidOperationException.
	/// </summary>
	internal double GetMaxValue()
	{
		ControlRecord record;
		switch (objType)
		{
		case ObjType.Spinner:
		case ObjType.ScrollBar:
			record = this.FindRecord(RecordKind.ScrollBar);
			if (record != null)
			{
				return record.GetMax();
			}
			break;
		}
		this.ThrowInvalidOperation();
		// Not reached, since ThrowInvalidOperation throws unconditionally; the return satisfies
		// the compiler.
		return 0.0;
	}
	internal void SetMaxValue(double value)
	{
		ControlRecord record;
		switch (objType)
		{
		case ObjType.Spinner:
		case ObjType.ScrollBar:
			record = this.FindRecord(RecordKind.ScrollBar);
			if (record != null)
			{
				// A value that does not fit a ushort, such as -1 or 1.5, makes WriteUInt16 throw
				// ArgumentOutOfRangeException before anything is stored.
				record.SetMax(value);
				return;
			}
			break;
		}
		this.ThrowInvalidOperation();
	}
	internal double GetMinValue()
	{
		ControlRecord record;
		switch (objType)
		{
		case ObjType.Spinner:
		case ObjType.ScrollBar:
			record = this.FindRecord(RecordKind.ScrollBar);
			if (record != null)
			{
				return record.GetMin();
			}
			break;
		}
		this.ThrowInvalidOperation();
		return 0.0;
	}
	internal void SetMinValue(double value)
	{
		ControlRecord record;
		switch (objType)
		{
		case ObjType.Spinner:
		case ObjType.ScrollBar:
			record = this.FindRecord(RecordKind.ScrollBar);
			if (record != null)
			{
				record.SetMin(value);
				return;
			}
			break;
		}
		this.ThrowInvalidOperation();
	}
	internal double GetPageChange()
	{
		if (objType == ObjType.ScrollBar)
		{
			ControlRecord record = this.FindRecord(RecordKind.ScrollBar);
			if (record != null)
			{
				return record.GetPage();
			}
		}
		this.ThrowInvalidOperation();
		return 0.0;
	}
	internal void SetPageChange(double value)
	{
		if (objType == ObjType.ScrollBar)
		{
			ControlRecord record = this.FindRecord(RecordKind.ScrollBar);
			if (record != null)
			{
				// Page change is stored as given, with no check against min or max; WriteUInt16
				// still rejects values outside 0 to 65535 or with a fraction.
				record.SetPage(value);
				return;
			}
		}
		this.ThrowInvalidOperation();
	}
	internal double GetSmallChange()
	{
		ControlRecord record;
		switch (objType)
		{
		case ObjType.Spinner:
		case ObjType.ScrollBar:
			record = this.FindRecord(RecordKind.ScrollBar);
			if (record != null)
			{
				return record.GetIncrement();
			}
			break;
		}
		this.ThrowInvalidOperation();
		return 0.0;
	}
	internal void SetSmallChange(double value)
	{
		ControlRecord record;
		switch (objType)
		{
		case ObjType.Spinner:
		case ObjType.ScrollBar:
			record = this.FindRecord(RecordKind.ScrollBar);
			if (record != null)
			{
				record.SetIncrement(value);
				return;
			}
			break;
		}
		this.ThrowInvalidOperation();
	}
	/// <summary>
	/// Item edits go straight to the ListRecord; they throw InvalidOperationException when the
	/// shape has no list, and the ListRecord methods validate index and count.
	/// </summary>
	internal void AddItem(string item)
	{
		this.GetListRecord().AddItem(item);
	}
	internal void InsertItem(string item, int index)
	{
		this.GetListRecord().InsertItem(item, index);
	}
	internal void ClearItems()
	{
		this.GetListRecord().ClearItems();
	}
	public void RemoveItems(int index, int count)
	{
		this.GetListRecord().RemoveItems(index, count);
	}
	/// <summary>
	/// Reads the value as a double: check state 0, 1 or 2 for check boxes and option buttons, the
	/// zero-based selected index (-1 for none) for list and combo boxes, and the current position
	/// for spinners and scroll bars. With refresh true the value is first pulled from the linked
	/// cell; a missing state record yields 0.
	/// </summary>
	internal double GetValue(bool refresh)
	{
		double result = 0.0;
		switch (objType)
		{
		case ObjType.CheckBox:
		case ObjType.OptionButton:
		{
			if (refresh)
			{
				this.Refresh(false, true, false);
			}
			ControlRecord data = this.FindRecord(RecordKind.CheckBoxData);
			if (data != null)
			{
				result = data.GetState();
			}
			break;
		}
		case ObjType.ListBox:
		case ObjType.ComboBox:
		{
			if (refresh)
			{
				// List controls also reload their items, because GetSelectedIndex limits the
				// stored selection by the live item count.
				this.Refresh(true, true, false);
			}
			result = (double)this.GetListRecord().GetSelectedIndex();
			break;
		}
		case ObjType.Spinner:
		case ObjType.ScrollBar:
		{
			if (refresh)
			{
				this.Refresh(false, true, false);
			}
			ControlRecord scroll = this.FindRecord(RecordKind.ScrollBar);
			if (scroll != null)
			{
				result = scroll.GetCurrent();
			}
			break;
		}
		default:
			this.ThrowInvalidOperation();
			break;
		}
		return result;
	}
	/// <summary>
	/// Example: a list whose stored selection is 3 with 5 items returns 2; with no items array it
	/// returns -1.
	/// </summary>
	internal int GetListIndex()
	{
		switch (objType)
		{
		case ObjType.ListBox:
		case ObjType.ComboBox:
			break;
		default:
			this.ThrowInvalidOperation();
			break;
		}
		return (int)this.GetValue(true);
	}
	internal void SetListIndex(int index)
	{
		switch (objType)
		{
		case ObjType.ListBox:
		case ObjType.ComboBox:
			// Goes through SetValue with updateLinkedCell true, so an out-of-range index throws
			// instead of being clamped, and a change is written to the linked cell.
			this.SetValue((double)index, true);
			return;
		default:
			this.ThrowInvalidOperation();
			return;
		}
	}
	/// <summary>
	/// Sets the value and, when updateLinkedCell is true and the value changed, writes it to the
	/// linked cell. With updateLinkedCell false, as when UpdateFromSources copies a cell value in,
	/// out-of-range values are clamped and any exception is swallowed, so a bad cell value does not
	/// fail the refresh.
	/// </summary>
	internal void SetValue(double value, bool updateLinkedCell)
	{
		bool changed = false;
		try
		{
			// Fractions are dropped first: 2.7 becomes 2 and -0.5 becomes -1, so only whole
			// numbers reach the ushort writers.
			value = Math.Floor(value);
			switch (objType)
			{
			case ObjType.CheckBox:
			case ObjType.OptionButton:
			{
				ControlRecord data = this.FindRecord(RecordKind.CheckBoxData);
				if (data != null && data.GetState() != value)
				{
					// Out-of-range states are replaced, not rejected: a check box given 5 or -1
					// becomes 2 (mixed), an option button given 3 becomes 1.
					value = data.ClampState(objType, value);
					data.SetState(value);
					changed = true;
					// The same state is mirrored into the CheckBoxLink record's word at offset 0.
					data = this.FindRecord(RecordKind.CheckBoxLink);
					if (data != null)
					{
						data.SetState(value);
					}
					if (objType == ObjType.OptionButton && updateLinkedCell)
					{
						// Selecting this button (value 1) makes it the group's active shape; any
						// other value passes null to the group.
						this.GetObjectLinkRecord(true).SetSelectedShape((value == 1.0) ? this.shape : null);
					}
				}
				break;
			}
			case ObjType.ListBox:
			case ObjType.ComboBox:
			{
				ControlRecord.ListRecord list = this.GetListRecord();
				// Loads the current items so the comparison and ClampIndex see the live count; the
				// value part is not refreshed, since that path calls SetValue again.
				this.Refresh(true, false, false);
				if (list.GetSelectedIndex() != value)
				{
					int index = (int)value;
					if (!updateLinkedCell)
					{
						// Example with 4 items: 9 clamps to 3 and any negative index to -1, which
						// SetSelectedIndex stores as 0, no selection. With updateLinkedCell true
						// there is no clamping and SetSelectedIndex throws when the index is out
						// of range.
						index = list.ClampIndex(index);
					}
					list.SetSelectedIndex(index);
					changed = true;
				}
				break;
			}
			case ObjType.Spinner:
			case ObjType.ScrollBar:
			{
				ControlRecord scroll = this.FindRecord(RecordKind.ScrollBar);
				if (scroll != null && scroll.GetCurrent() != value)
				{
					if (!updateLinkedCell)
					{
						// Example: with min 0 and max 100, 150 becomes 100; an unclamped value
						// outside the range makes SetCurrent throw.
						value = scroll.ClampToRange(value);
					}
					scroll.SetCurrent(value);
					changed = true;
				}
				break;
			}
			}
		}
		catch
		{
			// Exceptions reach the caller only when the cell is to be updated; otherwise they are
			// dropped here, and no cell is written.
			if (updateLinkedCell)
			{
				throw;
			}
		}
		if (changed && updateLinkedCell)
		{
			this.WriteLinkedCell();
		}
	}
	/// <summary>
	/// Pulls list items and/or the value from their source cells, at most once per recalc depth. It
	/// runs when the stamp differs from the engine's recalc depth and either no recalculation is
	/// pending, calculation mode is 0, the stamp is not -1, or recalculation is not allowed. After
	/// an update made while a recalc is pending under a nonzero mode the stamp is -1, so a second
	/// call skips while that still holds; otherwise the stamp becomes CommitVersion().
	/// </summary>
	internal void Refresh(bool listItems, bool value, bool forWrite = false)
	{
		CalcEngine recalc = ((CellTable)this.worksheet).GetCalcEngine();
		if (recalc.GetRecalcDepth() != this.refreshStamp)
		{
			if (!recalc.HasPendingRecalc() || (short)recalc.Host.GetCalculation() == 0 || this.refreshStamp != -1 || !recalc.Host.IsRecalcAllowed())
			{
				this.UpdateFromSources(listItems, value, forWrite);
				this.refreshStamp = -1;
				if (!recalc.HasPendingRecalc() || (short)recalc.Host.GetCalculation() == 0)
				{
					this.refreshStamp = recalc.CommitVersion();
				}
			}
		}
	}
	/// <summary>
	/// Clears the stamp so the next Refresh runs unless the recalc depth is 0; same effect as
	/// ClearRefreshStamp.
	/// </summary>
	internal void ResetRefresh()
	{
		this.refreshStamp = 0;
	}
	/// <summary>
	/// Writes the control's value into the single cell its link formula points at; does nothing
	/// when there is no link or it is not one cell. Option buttons use their group's first button's
	/// link, since TryGetLinkedCell asks GetLinkRecord with ownLink false.
	/// </summary>
	internal void WriteLinkedCell()
	{
		Worksheet linkedSheet;
		int row;
		int column;
		if (!this.TryGetLinkedCell(out linkedSheet, out row, out column))
		{
			return;
		}
		// Read without refresh, since the value to write is the one just stored.
		int current = (int)this.GetValue(false);
		object cellValue = null;
		switch (this.objType)
		{
		case ObjType.CheckBox:
			if (current < 0 || current > 2)
			{
				// Example: a state of 7 writes checkBoxCellValues[2], the #N/A error value.
				current = 2;
			}
			cellValue = ObjRecord.checkBoxCellValues[current];
			break;
		case ObjType.ListBox:
		case ObjType.ComboBox:
			if (!this.IsInternal())
			{
				// A regular list writes a 1-based position: index 2 writes 3, and no selection
				// (-1) writes 0.
				cellValue = current + 1;
			}
			else
			{
				// An internal list writes the selected item itself, preferring its CalcValue from
				// GetItemValues when present and falling back to the item text; with no items or
				// an out-of-range index cellValue stays null and no cell is written.
				string[] items = this.GetListItems();
				if (items != null)
				{
					if (current >= 0 && current < items.Length)
					{
						if (this.IsInternal())
						{
							FormulaCore.CalcValue[] itemValues = this.GetItemValues();
							if (itemValues != null)
							{
								FormulaCore.CalcValue itemValue = itemValues[current];
								cellValue = itemValue;
								if (itemValue != null)
								{
									break;
								}
							}
						}
						cellValue = items[current];
					}
				}
			}
			break;
		case ObjType.Spinner:
		case ObjType.ScrollBar:
			cellValue = current;
			break;
		case ObjType.OptionButton:
			// Writes the option group's ActiveIndex as a double.
			cellValue = (double)this.GetObjectLinkRecord(true).GetGroup().ActiveIndex;
			break;
		// Other shape types have nothing to write.
		default:
			return;
		}
		if (cellValue != null)
		{
			SpreadsheetGear.IRange cell = linkedSheet.Cells[row, column];
			object oldValue = cell.Value;
			// The cell is assigned only when its value differs, so an equal value causes no cell
			// write.
			if (oldValue == null || !oldValue.Equals(cellValue))
			{
				try
				{
					cell.Value = cellValue;
				}
				catch
				{
					// If the cell rejects the value, the control is reloaded from the cell and the
					// shape notified with ShapeChange.All before the exception goes on, so the
					// control shows the cell's value again.
					this.UpdateFromSources(false, true, false);
					this.shape.NotifyChanged(ShapeChange.All);
					throw;
				}
			}
		}
	}
	/// <summary>
	/// True for the form-control types listed; groups, drawing shapes, Chart, Picture, Text,
	/// DialogBox and Comment return false.
	/// </summary>
	internal bool IsFormControl()
	{
		switch (this.objType)
		{
		case ObjType.Button:
		case ObjType.CheckBox:
		case ObjType.OptionButton:
		case ObjType.EditBox:
		case ObjType.Label:
		case ObjType.Spinner:
		case ObjType.ScrollBar:
		case ObjType.ListBox:
		case ObjType.GroupBox:
		case ObjType.ComboBox:
			return true;
		default:
			return false;
		}
	}
	/// <summary>
	/// Copies source data into the control. With listItems, a regular list or combo box reloads its
	/// items from the fill range, while an internal list keeps the items its owner set. With value,
	/// the link formula is evaluated and turned into a new value, which goes through SetValue with
	/// updateLinkedCell false, so it is clamped and not written back to the cell.
	/// </summary>
	internal void UpdateFromSources(bool listItems, bool value, bool forWrite = false)
	{
		if (listItems)
		{
			ObjType type = this.objType;
			if (type == ObjType.ListBox || type == ObjType.ComboBox)
			{
				if (this.IsInternal())
				{
					if (!this.loadingInternalItems)
					{
						this.loadingInternalItems = true;
						// This copy asked the sheet to refill the list here (Worksheet.ReadBinary(shape));
						// no build holds that sheet member. The owners
						// push an internal list's items themselves (the autofilter button empties
						// it in PositionButton, the validation drop-down sets them), so the items
						// are kept as they stand.
						this.loadingInternalItems = false;
					}
				}
				else
				{
					this.GetListRecord().LoadItems(this);
				}
			}
		}
		if (!value)
		{
			return;
		}
		// Evaluation state of the worksheet's calc engine, shared by the conversions below.
		CalcEngine.CompilerState compiler = ((CellTable)this.worksheet).GetCalcEngine().GetFrame();
		// With forWrite true an option button reads its own link record rather than its group's
		// first button's.
		FormulaCore.FormulaResult reference = this.GetLinkReference(forWrite);
		if (reference != null)
		{
			reference.ResolveToSingleValue(ref compiler.state);
			// Sentinel meaning no new value: the control is left as it is when a conversion errors
			// or the type has no case below.
			double newValue = -2147483648.0;
			if (this.IsInternal())
			{
				// Internal lists start at -1, so a combo box whose cell matches no item, and any
				// internal list box, end with no selection.
				newValue = -1.0;
				if (this.objType == ObjType.ComboBox)
				{
					EscapedNameBuffer cellText;
					// The cell's text comes straight from the value when it is text, otherwise
					// from formatting it with ToText.
					if (((FormulaCore.CalcValue)reference).IsTextValue())
					{
						cellText = reference.dnp;
					}
					else
					{
						cellText = new EscapedNameBuffer(0);
						reference.ToText(ref compiler.state, ref cellText);
					}
					string[] items = this.GetItems();
					if (items != null)
					{
						FormulaCore.CalcValue[] itemValues = this.GetItemValues();
						// The first item whose CalcValue equals the cell value or whose text
						// equals the cell text wins; its index becomes the new value.
						for (int i = 0; i < items.Length; i++)
						{
							// (Guess: the hidden compare/tests here (쀉 of a 凇 with an item, 컢(), 쳃()) have no
							// twin; taken as: a non-empty cell value equal to the item's value.)
							if ((itemValues != null && itemValues[i] != null && !((FormulaCore.CalcValue)reference).IsEmpty() && reference.ValueEquals(itemValues[i])) || (items[i] != null && cellText.TextEquals(items[i])))
							{
								newValue = (double)i;
								break;
							}
						}
					}
				}
			}
			else
			{
				// Conversions run against this worksheet; the sheet is reset to null once they are
				// done.
				compiler.state.SetSheet(this.worksheet);
				switch (this.objType)
				{
				case ObjType.CheckBox:
				{
					// A true cell gives 1 and false gives 0; #N/A gives 2 (mixed), and any other
					// error leaves the sentinel so the box keeps its state.
					bool isChecked = reference.ToBoolOr(ref compiler.state, false);
					if (!compiler.state.HasError)
					{
						newValue = (isChecked ? 1.0 : 0.0);
					}
					else if (compiler.state.Error == SpreadsheetGear.ValueError.NA)
					{
						newValue = 2.0;
					}
					break;
				}
				case ObjType.OptionButton:
				{
					double selected = reference.ToNumber(ref compiler.state);
					if (!compiler.state.HasError)
					{
						// Option buttons select by position within the group and do not set
						// newValue; the number is truncated to int first.
						this.GetObjectLinkRecord(!forWrite).SelectIndex((int)selected);
					}
					break;
				}
				case ObjType.ListBox:
				case ObjType.ComboBox:
				{
					double position = reference.ToNumber(ref compiler.state);
					if (!compiler.state.HasError)
					{
						// Cells hold a 1-based position: 3 becomes index 2, and 0 becomes -1, no
						// selection.
						newValue = position - 1.0;
					}
					break;
				}
				case ObjType.Spinner:
				case ObjType.ScrollBar:
				{
					double current = reference.ToNumber(ref compiler.state);
					if (!compiler.state.HasError)
					{
						newValue = current;
					}
					break;
				}
				}
				compiler.state.SetSheet((Worksheet)null);
			}
			if (newValue != -2147483648.0)
			{
				// Out-of-range values are clamped here; for example a scroll bar cell of 500 with
				// max 100 sets 100.
				this.SetValue(newValue, false);
			}
		}
	}
	/// <summary>
	/// Finds the sheet, row and column of the linked cell; false, with null and zeros, when there
	/// is no link record, no formula, or the reference is not a single cell.
	/// </summary>
	internal bool TryGetLinkedCell(out Worksheet linkedSheet, out int row, out int column)
	{
		ControlRecord.FormulaRecord link = this.GetLinkRecord(false);
		if (link != null)
		{
			FormulaCore.FormulaResult reference = link.GetReference();
			if (reference != null)
			{
				return reference.TryGetSingleCell(out linkedSheet, out row, out column);
			}
		}
		linkedSheet = null;
		row = 0;
		column = 0;
		return false;
	}
	/// <summary>
	/// Returns the formula record holding the cell link. Check boxes use their CheckBoxFormula
	/// record, list and scroll controls their ScrollBarFormula record, and an option button its own
	/// record when ownLink is true, otherwise that of its group's first shape. Other types throw
	/// InvalidOperationException.
	/// </summary>
	private ControlRecord.FormulaRecord GetLinkRecord(bool ownLink)
	{
		ControlRecord.FormulaRecord result = null;
		switch (objType)
		{
		case ObjType.CheckBox:
			result = this.GetCellLinkRecord();
			break;
		case ObjType.OptionButton:
			if (ownLink)
			{
				result = this.GetCellLinkRecord();
			}
			else
			{
				result = this.GetObjectLinkRecord(true).GetPrimaryShape().Obj.GetCellLinkRecord();
			}
			break;
		case ObjType.Spinner:
		case ObjType.ScrollBar:
		case ObjType.ListBox:
		case ObjType.ComboBox:
			result = (ControlRecord.FormulaRecord)this.FindRecord(RecordKind.ScrollBarFormula);
			break;
		default:
			this.ThrowInvalidOperation();
			break;
		}
		return result;
	}
	/// <summary>
	/// Evaluates the link formula to a reference; unlike GetLinkRecord, types without a link return
	/// null instead of throwing.
	/// </summary>
	internal FormulaCore.FormulaResult GetLinkReference(bool ownLink)
	{
		ControlRecord.FormulaRecord link = null;
		switch (objType)
		{
		case ObjType.CheckBox:
		case ObjType.OptionButton:
			link = this.GetLinkRecord(ownLink);
			break;
		case ObjType.Spinner:
		case ObjType.ScrollBar:
		case ObjType.ListBox:
		case ObjType.ComboBox:
			link = (ControlRecord.FormulaRecord)this.FindRecord(RecordKind.ScrollBarFormula);
			break;
		}
		if (link != null)
		{
			return link.GetReference();
		}
		return null;
	}
	/// <summary>
	/// Returns the record's own array, which may be longer than the item count after InsertItem has
	/// grown it.
	/// </summary>
	internal string[] GetItems()
	{
		return this.GetListRecord().GetItems();
	}
	/// <summary>
	/// Stores the array without copying; the count becomes its length and any multi-select flags
	/// are dropped.
	/// </summary>
	internal void SetItems(string[] items)
	{
		this.GetListRecord().SetItems(items);
	}
	internal FormulaCore.CalcValue[] GetItemValues()
	{
		return this.GetListRecord().GetItemValues();
	}
	internal void SetItemValues(FormulaCore.CalcValue[] values)
	{
		this.GetListRecord().SetItemValues(values);
	}
	internal void ClearRefreshStamp()
	{
		this.refreshStamp = 0;
	}
	/// <summary>
	/// Formats the link formula as text in the workbook's reference style, or the empty string when
	/// there is none. The default ownLink false gives an option button its group's link.
	/// </summary>
	internal string GetLinkedCellFormula(bool ownLink = false)
	{
		return this.FormatFormula(this.GetLinkRecord(ownLink));
	}
	/// <summary>
	/// Sets the cell link, or removes it for null or empty text. An option button that is not its
	/// group's first button forwards the call to the first one, whose link GetLinkRecord serves to
	/// the whole group; fileFormat true skips that forwarding and stores the formula here. After
	/// storing, updateCell pushes the control value into the cell; otherwise, outside file loading,
	/// the control is refreshed from the cell.
	/// </summary>
	internal void SetLinkedCellFormula(string formula, bool updateCell, bool fileFormat = false)
	{
		// Clears the refresh stamp so the Refresh at the end actually runs.
		this.ClearRefreshStamp();
		// Check boxes and option buttons keep their link in CheckBoxFormula; list and scroll
		// controls switch to ScrollBarFormula.
		RecordKind kind = RecordKind.CheckBoxFormula;
		꼖 workbookSet;
		FormulaCore.Formula2 parsed;
		switch (this.objType)
		{
		case ObjType.OptionButton:
		{
			if (fileFormat)
			{
				break;
			}
			ControlRecord.ObjectLinkRecord link = this.GetObjectLinkRecord(true);
			if (this.IsFirstButton())
			{
				break;
			}
			link.GetPrimaryShape().Obj.SetLinkedCellFormula(formula, updateCell, fileFormat);
			return;
		}
		case ObjType.Spinner:
		case ObjType.ScrollBar:
		case ObjType.ListBox:
		case ObjType.ComboBox:
			kind = RecordKind.ScrollBarFormula;
			break;
		case ObjType.CheckBox:
			break;
		default:
			this.ThrowInvalidOperation();
			break;
		}
		workbookSet = this.worksheet.GetWorkbookSet();
		parsed = this.ParseFormula(formula, fileFormat);
		if (parsed != null)
		{
			// The new record owns this use; ReplaceRecord releases the record it replaces.
			parsed.AddUse();
			ControlRecord.FormulaRecord record = new ControlRecord.FormulaRecord(kind, parsed, this.worksheet);
			this.ReplaceRecord(record, kind);
			// Ends the parse begun in ParseFormula.
			workbookSet.calcEngine.EndParse();
			if (updateCell)
			{
				this.WriteLinkedCell();
			}
			else if (!fileFormat)
			{
				this.Refresh(false, true, false);
			}
		}
		else
		{
			// A null result, from empty text, removes the existing link record and releases its
			// formula.
			ControlRecord existing = this.FindRecord(kind);
			if (existing != null)
			{
				this.RemoveRecord(existing);
			}
		}
	}
	/// <summary>
	/// Links the control to a cell on its own worksheet by row and column, with the same
	/// option-group forwarding and record kinds as SetLinkedCellFormula, then refreshes the control
	/// from that cell.
	/// </summary>
	internal void SetLinkedCell(int row, int column)
	{
		this.ClearRefreshStamp();
		RecordKind kind = RecordKind.CheckBoxFormula;
		FormulaCore.Formula2 formula;
		ControlRecord.FormulaRecord record;
		switch (this.objType)
		{
		case ObjType.OptionButton:
		{
			ControlRecord.ObjectLinkRecord link = this.GetObjectLinkRecord(true);
			if (this.IsFirstButton())
			{
				break;
			}
			link.GetPrimaryShape().Obj.SetLinkedCell(row, column);
			return;
		}
		case ObjType.Spinner:
		case ObjType.ScrollBar:
		case ObjType.ListBox:
		case ObjType.ComboBox:
			kind = RecordKind.ScrollBarFormula;
			break;
		case ObjType.CheckBox:
			break;
		default:
			this.ThrowInvalidOperation();
			break;
		}
		// Builds an absolute reference to the cell on this sheet. (The hidden node 壔.ICellLayoutItem taken with
		// (kind, sheet, row, true, column, true, false) is declared nowhere; the engine's
		// CreateReference builds the same cell node, its bools meaning "relative", so false/false
		// gives the absolute link the comment asks for.)
		CalcEngine engine = this.worksheet.GetWorkbookSet().calcEngine;
		// The interned formula gets one use, owned by the new record.
		formula = engine.Intern(engine.CreateReference(FormulaCore.FormulaTokens.FormulaTokenCode.Ref, this.worksheet, row, false, column, false, false));
		formula.AddUse();
		record = new ControlRecord.FormulaRecord(kind, formula, this.worksheet);
		this.ReplaceRecord(record, kind);
		this.Refresh(false, true, false);
	}
	/// <summary>
	/// Throws unconditionally; callers follow it with unreachable returns for the compiler.
	/// </summary>
	internal void ThrowInvalidOperation()
	{
		throw new System.InvalidOperationException("Invalid operation for this shape.");
	}
	/// <summary>
	/// Returns the ListBoxData record or throws InvalidOperationException, so list operations on
	/// non-list shapes fail here.
	/// </summary>
	internal ControlRecord.ListRecord GetListRecord()
	{
		ControlRecord.ListRecord list = (ControlRecord.ListRecord)this.FindRecord(RecordKind.ListBoxData);
		if (list == null)
		{
			this.ThrowInvalidOperation();
		}
		return list;
	}
	/// <summary>
	/// Returns the RadioButtonData record, or null for shapes without one. When ensureGroups is
	/// true, GetGroupBuilder on the parent shapes is called first and its result discarded, so the
	/// call runs only for its effect before the group is read.
	/// </summary>
	internal ControlRecord.ObjectLinkRecord GetObjectLinkRecord(bool ensureGroups)
	{
		if (ensureGroups)
		{
			this.shape.ParentShapes.GetGroupBuilder();
		}
		return this.FindRecord(RecordKind.RadioButtonData) as ControlRecord.ObjectLinkRecord;
	}
	/// <summary>
	/// Null when there is no CheckBoxFormula record or it is not a FormulaRecord.
	/// </summary>
	internal ControlRecord.FormulaRecord GetCellLinkRecord()
	{
		return this.FindRecord(RecordKind.CheckBoxFormula) as ControlRecord.FormulaRecord;
	}
	internal ControlRecord.ListRecord FindListRecord()
	{
		return (ControlRecord.ListRecord)this.FindRecord(RecordKind.ListBoxData);
	}
	/// <summary>
	/// Records this button's place in its option group: the next button's id at offset 0 and the
	/// first-button flag at offset 2 of RadioButtonData, the same flag at offset 4 of RadioButton,
	/// and the group and index on the link record. Shapes without RadioButtonData are left alone;
	/// an id above 65535 throws in WriteUInt16.
	/// </summary>
	internal void SetOptionGroup(ShapeFactory.ShapeImpl.OverlapGroup group, bool firstButton, int nextButtonId, int index)
	{
		ControlRecord.ObjectLinkRecord link = this.GetObjectLinkRecord(false);
		if (link != null)
		{
			link.WriteUInt16(0, (double)nextButtonId);
			link.WriteUInt16(2, firstButton ? 1.0 : 0.0);
			link.SetGroup(group);
			link.SetIndex(index);
			ControlRecord radio = this.FindRecord(RecordKind.RadioButton);
			if (radio != null)
			{
				radio.WriteUInt16(4, firstButton ? 1.0 : 0.0);
			}
		}
	}
	/// <summary>
	/// Formats the list's fill-range formula; the empty string when there is none, and
	/// InvalidOperationException for non-list shapes.
	/// </summary>
	internal string GetListFillRange()
	{
		return this.FormatFormula(this.GetListRecord());
	}
	/// <summary>
	/// Replaces the fill range; null or empty text clears it. The holder takes a use of the new
	/// formula and releases the old one, and clearing the stamp lets the next Refresh reload the
	/// items.
	/// </summary>
	internal void SetListFillRange(string formula, bool fileFormat)
	{
		this.ClearRefreshStamp();
		ControlRecord.ListRecord list = this.GetListRecord();
		FormulaCore.Formula2 parsed = this.ParseFormula(formula, fileFormat);
		list.SetFormula(parsed);
		this.worksheet.ckb.calcEngine.EndParse();
	}
	/// <summary>
	/// Null when there is no Macro record or the record is not a TextRecord.
	/// </summary>
	internal string GetMacro()
	{
		ControlRecord.TextRecord macro = this.FindRecord(RecordKind.Macro) as ControlRecord.TextRecord;
		if (macro == null)
		{
			return null;
		}
		return macro.GetText();
	}
	/// <summary>
	/// Replaces any existing macro record, so FindRecord returns the latest macro.
	/// </summary>
	internal void SetMacro(string macro)
	{
		this.ReplaceRecord(new ControlRecord.TextRecord(RecordKind.Macro, macro), RecordKind.Macro);
	}
	/// <summary>
	/// Returns the macro only when the package being written is macro-enabled and the workbook has
	/// a VBA project; otherwise null.
	/// </summary>
	internal string GetChartMacro(XmlPartWriter writer)
	{
		OpenXmlPackage package = writer.GetPackageWriter();
		if (package.IsMacroEnabled && package.Workbook.HasVbaProject())
		{
			return this.GetMacro();
		}
		return null;
	}
	/// <summary>
	/// Replaces the first record of the same kind in place, releasing it. Otherwise the new record
	/// goes before the last record whose kind is afterKind, ListBoxData or CheckBoxData, or at the
	/// end when there is none. Example: with [CheckBoxLink, CheckBoxData], a new CheckBoxFormula
	/// goes to index 1, giving [CheckBoxLink, CheckBoxFormula, CheckBoxData].
	/// </summary>
	internal void ReplaceRecord(ControlRecord record, RecordKind afterKind)
	{
		int count = this.records.Count;
		int insertAt = count;
		for (int i = 0; i < count; i++)
		{
			ControlRecord existing = this.records[i];
			if (record.GetKind() == existing.GetKind())
			{
				existing.Release();
				this.records[i] = record;
				return;
			}
			if (afterKind == existing.GetKind())
			{
				insertAt = i;
			}
			else if (existing.GetKind() == RecordKind.ListBoxData || existing.GetKind() == RecordKind.CheckBoxData)
			{
				insertAt = i;
			}
		}
		this.records.Insert(insertAt, record);
	}
	/// <summary>
	/// Reads the sub-records of a binary Obj record, each a ushort kind, a ushort length and its
	/// data. Reading stops at an End record, after a ListBoxData record, or when the stream runs
	/// out.
	/// </summary>
	internal ObjRecord(BiffRecordStream reader, ShapeFactory.ShapeImpl owner) : this(owner)
	{
		while (reader.RemainingLength() > 0)
		{
			RecordKind kind = (RecordKind)((BiffStreamBase)reader).ReadUInt16();
			int length = ((BiffStreamBase)reader).ReadUInt16();
			switch (kind)
			{
			case RecordKind.CommonObject:
				this.objType = (ObjType)((BiffStreamBase)reader).ReadUInt16();
				this.objectId = ((BiffStreamBase)reader).ReadUInt16();
				owner.ParentShapes.EnsureObjectNumber(this.objectId);
				this.flags = (ShapeFlags)((BiffStreamBase)reader).ReadUInt16();
				// The common sub-record's first six bytes are type, id and flags; the rest of its
				// length is skipped.
				reader.Skip(length - 6);
				break;
			case RecordKind.End:
				return;
			case RecordKind.RadioButtonData:
			{
				byte[] data = reader.ReadBytes(length);
				this.records.Add(new ControlRecord.ObjectLinkRecord(data));
				break;
			}
			case RecordKind.PictureFormula:
				// A picture formula marks the shape unsupported and its bytes are skipped.
				owner.MarkUnsupported();
				reader.Skip(length);
				break;
			case RecordKind.Macro:
			case RecordKind.ScrollBarFormula:
			case RecordKind.CheckBoxFormula:
				// With a nonzero length, FormulaRecord reads the size word, four skipped bytes,
				// the formula and one trailing byte, the same layout its Write produces.
				this.records.Add(new ControlRecord.FormulaRecord(kind, length, reader));
				break;
			case RecordKind.ListBoxData:
			{
				// ListRecord reads its own variable-length layout and needs the owner's type to
				// know whether combo fields follow.
				ControlRecord.ListRecord list = new ControlRecord.ListRecord(length, reader, this);
				this.records.Add(list);
				// Reading ends after the list record without looking for an End record, matching
				// Write.
				return;
			}
			default:
			{
				// Any other kind is kept as raw bytes and written back unchanged.
				byte[] data = reader.ReadBytes(length);
				this.records.Add(new ControlRecord(kind, data));
				break;
			}
			}
		}
	}
	internal int GetObjectId()
	{
		return this.objectId;
	}
	internal void SetObjectId(int id)
	{
		this.objectId = id;
	}
	/// <summary>
	/// Set by MakeInternal; internal shapes are handled apart on output: FormulaRecord.Write skips
	/// their links and ListRecord.Write emits a fixed layout.
	/// </summary>
	internal bool IsInternal()
	{
		return (this.flags & ShapeFlags.Internal) != 0;
	}
	/// <summary>
	/// True only for state 1; a mixed state (2) counts as unchecked.
	/// </summary>
	internal bool IsChecked()
	{
		ControlRecord data = this.FindRecord(RecordKind.CheckBoxData);
		return data != null && data.GetState() == 1.0;
	}
	/// <summary>
	/// Sets the state without the clamping, group update or linked-cell write that SetValue does;
	/// CheckBoxLink is updated too.
	/// </summary>
	internal void SetChecked(bool isChecked)
	{
		ControlRecord data = this.FindRecord(RecordKind.CheckBoxData);
		if (data != null)
		{
			int state = (isChecked ? 1 : 0);
			if (data.GetState() != (double)state)
			{
				data.SetState((double)state);
				data = this.FindRecord(RecordKind.CheckBoxLink);
				if (data != null)
				{
					data.SetState((double)state);
				}
			}
		}
	}
	/// <summary>
	/// Reads the first-button flag at offset 2 of RadioButtonData; false when the record is
	/// missing.
	/// </summary>
	internal bool IsFirstButton()
	{
		ControlRecord data = this.FindRecord(RecordKind.RadioButtonData);
		return data != null && (int)data.ReadUInt16(2) == 1;
	}
	/// <summary>
	/// Keeps the flag in step in both RadioButtonData (offset 2) and RadioButton (offset 4).
	/// </summary>
	internal void SetFirstButton(bool firstButton)
	{
		ControlRecord data = this.FindRecord(RecordKind.RadioButtonData);
		if (data != null)
		{
			data.WriteUInt16(2, (double)(firstButton ? 1 : 0));
			data = this.FindRecord(RecordKind.RadioButton);
			if (data != null)
			{
				data.WriteUInt16(4, (double)(firstButton ? 1 : 0));
			}
		}
	}
	/// <summary>
	/// List controls keep noThreeD as a ListRecord field. Others read one bit: GroupBoxData offset
	/// 4 mask 1, ScrollBar offset 18 mask 8, or for any other type, check boxes and option buttons
	/// included, CheckBoxData offset 6 mask 1. A shape without that record reports true.
	/// </summary>
	internal bool GetNoThreeD()
	{
		ControlRecord.ListRecord list = this.FindRecord(RecordKind.ListBoxData) as ControlRecord.ListRecord;
		if (list != null)
		{
			return list.GetNoThreeD();
		}
		RecordKind kind = RecordKind.CheckBoxData;
		int offset = 6;
		int mask = 1;
		switch (this.objType)
		{
		case ObjType.GroupBox:
			kind = RecordKind.GroupBoxData;
			offset = 4;
			break;
		case ObjType.Spinner:
		case ObjType.ScrollBar:
			kind = RecordKind.ScrollBar;
			offset = 18;
			mask = 8;
			break;
		}
		ControlRecord record = this.FindRecord(kind);
		// Example: a scroll bar with word 9 at offset 18 gives 9 & 8 = 8, so true.
		return record == null || (((int)record.ReadUInt16(offset) & mask) != 0);
	}
	/// <summary>
	/// Sets or clears the same bit GetNoThreeD reads. For check boxes and option buttons the whole
	/// updated word is also copied to CheckBoxLink offset 10, keeping the two records equal;
	/// without the record nothing changes.
	/// </summary>
	internal void SetNoThreeD(bool noThreeD)
	{
		ControlRecord.ListRecord list = this.FindRecord(RecordKind.ListBoxData) as ControlRecord.ListRecord;
		if (list != null)
		{
			list.SetNoThreeD(noThreeD);
			return;
		}
		RecordKind kind = RecordKind.CheckBoxData;
		int offset = 6;
		int mask = 1;
		switch (this.objType)
		{
		case ObjType.GroupBox:
			kind = RecordKind.GroupBoxData;
			offset = 4;
			break;
		case ObjType.Spinner:
		case ObjType.ScrollBar:
			kind = RecordKind.ScrollBar;
			offset = 18;
			mask = 8;
			break;
		}
		ControlRecord record = this.FindRecord(kind);
		if (record != null)
		{
			int bits = (int)record.ReadUInt16(offset);
			if (noThreeD)
			{
				bits |= mask;
			}
			else
			{
				bits &= ~mask;
			}
			record.WriteUInt16(offset, (double)bits);
			switch (this.objType)
			{
			case ObjType.CheckBox:
			case ObjType.OptionButton:
				record = this.FindRecord(RecordKind.CheckBoxLink);
				if (record != null)
				{
					record.WriteUInt16(10, (double)bits);
				}
				break;
			}
		}
	}
	/// <summary>
	/// Only internal shapes report a source kind, and they must have a list record; others return
	/// None.
	/// </summary>
	internal ObjRecord.ValueSourceKind GetValueSource()
	{
		if (this.IsInternal())
		{
			return this.GetListRecord().GetValueSource();
		}
		return ObjRecord.ValueSourceKind.None;
	}
	/// <summary>
	/// A scroll bar becomes horizontal when the shape is wider than tall; a square one is vertical.
	/// </summary>
	internal void UpdateScrollOrientation()
	{
		if (this.objType == ObjType.ScrollBar)
		{
			ControlRecord scroll = this.FindRecord(RecordKind.ScrollBar);
			if (scroll != null)
			{
				scroll.SetHorizontal(this.shape.Width > this.shape.Height);
			}
		}
	}
	/// <summary>
	/// Guard for operations that must not touch internal shapes.
	/// </summary>
	internal void ThrowIfInternal()
	{
		if (this.IsInternal())
		{
			throw new System.InvalidOperationException("Invalid operation on internal shape.");
		}
	}
	/// <summary>
	/// Marks the shape internal and records where its list values come from; needs a ListBoxData
	/// record, or GetListRecord throws.
	/// </summary>
	internal void MakeInternal(ObjRecord.ValueSourceKind source)
	{
		this.flags |= ShapeFlags.Internal;
		this.GetListRecord().SetValueSource(source);
	}
	/// <summary>
	/// Each flag accessor reads or sets one bit of flags and leaves the other bits as they are.
	/// </summary>
	internal bool IsAutoFill()
	{
		return (this.flags & ShapeFlags.AutoFill) != 0;
	}
	internal void SetAutoFill(bool autoFill)
	{
		if (autoFill)
		{
			this.flags |= ShapeFlags.AutoFill;
			return;
		}
		this.flags &= ~ShapeFlags.AutoFill;
	}
	internal bool IsAutoLine()
	{
		return (this.flags & ShapeFlags.AutoLine) != 0;
	}
	internal void SetAutoLine(bool autoLine)
	{
		if (autoLine)
		{
			this.flags |= ShapeFlags.AutoLine;
			return;
		}
		this.flags &= ~ShapeFlags.AutoLine;
	}
	internal bool IsLocked()
	{
		return (this.flags & ShapeFlags.Locked) != 0;
	}
	internal void SetLocked(bool locked)
	{
		if (locked)
		{
			this.flags |= ShapeFlags.Locked;
			return;
		}
		this.flags &= ~ShapeFlags.Locked;
	}
	/// <summary>
	/// Base name for a new shape of this type; any type not listed, such as MSODrawing, is called
	/// Drawing.
	/// </summary>
	internal string GetDefaultName()
	{
		switch (this.objType)
		{
		case ObjType.GroupBox:
			return "Group Box";
		case ObjType.CheckBox:
			return "Check Box";
		case ObjType.OptionButton:
			return "Option Button";
		case ObjType.ListBox:
			return "List Box";
		case ObjType.ScrollBar:
			return "Scroll Bar";
		case ObjType.ComboBox:
			return "Drop Down";
		case ObjType.Text:
			return "TextBox";
		case ObjType.Polygon:
			return "Freeform";
		case ObjType.Group:
			return "Group";
		case ObjType.Line:
			return "Straight Connector";
		case ObjType.Rectangle:
			return "Rectangle";
		case ObjType.Oval:
			return "Oval";
		case ObjType.Arc:
			return "Arc";
		case ObjType.Chart:
			return "Chart";
		case ObjType.Button:
			return "Button";
		case ObjType.Picture:
			return "Picture";
		case ObjType.EditBox:
			return "EditBox";
		case ObjType.Label:
			return "Label";
		case ObjType.DialogBox:
			return "DialogBox";
		case ObjType.Spinner:
			return "Spinner";
		case ObjType.Comment:
			return "Comment";
		default:
			return "Drawing";
		}
	}
	internal bool IsPrintable()
	{
		return (this.flags & ShapeFlags.Printable) != 0;
	}
	internal void SetPrintable(bool printable)
	{
		if (printable)
		{
			this.flags |= ShapeFlags.Printable;
			return;
		}
		this.flags &= ~ShapeFlags.Printable;
	}
	internal ObjRecord.ObjType GetObjType()
	{
		return this.objType;
	}
	internal void SetObjType(ObjRecord.ObjType type)
	{
		this.objType = type;
	}
	internal Worksheet GetWorksheet()
	{
		return this.worksheet;
	}
	/// <summary>
	/// Appends a two-byte record holding value low byte first; example 0x1234 gives bytes 0x34,
	/// 0x12. It goes to the end of the list, so Write emits it only if no ListBoxData record comes
	/// before it.
	/// </summary>
	internal void AddUInt16Record(ObjRecord.RecordKind kind, ushort value)
	{
		byte[] data = new byte[2];
		data[0] = (byte)value;
		data[1] = (byte)(value >> 8);
		this.records.Add(new ControlRecord(kind, data));
	}
	/// <summary>
	/// Copies this record for targetShape on its worksheet. The id is kept when newId is 0,
	/// otherwise newId is used and registered; both keep only their low 16 bits. Each sub-record
	/// clones itself, formula records through the copy context so their references are copied into
	/// the target sheet.
	/// </summary>
	internal ObjRecord Clone(ShapeFactory.ShapeImpl targetShape, int newId)
	{
		Worksheet targetSheet = targetShape.Worksheet;
		FormulaCore.CopyContext copier = new FormulaCore.CopyContext(this.worksheet, targetSheet, false, default(GridRect), default(GridRect), true, false);
		ObjRecord copy = new ObjRecord(targetShape);
		copy.objType = this.objType;
		if (newId == 0)
		{
			copy.objectId = (ushort)this.objectId;
		}
		else
		{
			copy.objectId = (ushort)newId;
			targetShape.ParentShapes.EnsureObjectNumber(newId);
		}
		copy.flags = this.flags;
		copy.trailingKind = this.trailingKind;
		if (this.trailingData != null)
		{
			copy.trailingData = (byte[])this.trailingData.Clone();
		}
		for (int i = 0; i < this.records.Count; i++)
		{
			copy.records.Add(this.records[i].CloneFor(copier, targetSheet));
		}
		return copy;
	}
	/// <summary>
	/// An option button is set to 0 first, which, when it was selected, passes null to its group
	/// and with updateLinkedCell rewrites the link cell; then the shape is notified with the type
	/// and each sub-record releases its formula uses.
	/// </summary>
	internal void Release(bool updateLinkedCell)
	{
		if (this.objType == ObjType.OptionButton)
		{
			this.SetValue(0.0, updateLinkedCell);
		}
		this.shape.NotifyObjTypeAdded(this.objType);
		for (int i = 0; i < this.records.Count; i++)
		{
			this.records[i].Release();
		}
	}
	/// <summary>
	/// Passes the reference adjuster to every sub-record; only records holding a formula change
	/// anything.
	/// </summary>
	internal void UpdateReferences(FormulaCore.FormulaAdjuster updater)
	{
		for (int i = 0; i < this.records.Count; i++)
		{
			this.records[i].UpdateReferences(updater);
		}
	}
	/// <summary>
	/// Lets each sub-record rebind its context-dependent formula.
	/// </summary>
	internal void Revalidate()
	{
		for (int i = 0; i < this.records.Count; i++)
		{
			this.records[i].Revalidate();
		}
	}
	/// <summary>
	/// Releases the record's formula use, then takes it out of the list; DetachRecord removes it
	/// without releasing.
	/// </summary>
	internal void RemoveRecord(ControlRecord record)
	{
		record.Release();
		this.DetachRecord(record);
	}
	internal void DetachRecord(ControlRecord record)
	{
		this.records.Remove(record);
	}
	/// <summary>
	/// Returns the first record of the kind, or null.
	/// </summary>
	internal ControlRecord FindRecord(ObjRecord.RecordKind kind)
	{
		int count = this.records.Count;
		for (int i = 0; i < count; i++)
		{
			ControlRecord record = this.records[i];
			if (record != null && record.GetKind() == kind)
			{
				return record;
			}
		}
		return null;
	}
	/// <summary>
	/// Assigns the next number from the parent shapes only while the id is still 0.
	/// </summary>
	internal void EnsureObjectId(ShapeFactory.ShapeImpl owner)
	{
		if (this.objectId == 0)
		{
			this.objectId = owner.ParentShapes.NextObjectNumber();
		}
	}
	/// <summary>
	/// Parses formula text for this worksheet at row 0, column 0, skipping a leading '='.
	/// fileFormat selects the invariant culture instead of the workbook locale. Null or empty text
	/// returns null; text that does not parse throws ArgumentException. Callers end the parse with
	/// EndParse.
	/// </summary>
	private FormulaCore.Formula2 ParseFormula(string formula, bool fileFormat)
	{
		if (formula == null || formula.Length == 0)
		{
			return null;
		}
		꼖 workbookSet = this.worksheet.ckb;
		workbookSet.formulaBuffer.SetText(formula);
		TextCursor cursor = new TextCursor(fileFormat ? WorkbookCulture.Invariant : workbookSet.GetLocale(), workbookSet.formulaBuffer);
		cursor.Skip('=');
		FormulaCore.Formula2 result = workbookSet.calcEngine.Parse(ref cursor, this.worksheet, 0, 0, FormulaScope.Default, workbookSet.GetReferenceStyle(), this.worksheet, default(CalcEngine.FormulaParser.ExecState), true, false, false, false);
		if (result != null)
		{
			return result;
		}
		throw new System.ArgumentException("Invalid formula.");
	}
	/// <summary>
	/// Writes the record's formula into the shared address buffer relative to row 0, column 0; an
	/// empty buffer, from no record or no formula, gives the empty string.
	/// </summary>
	internal string FormatFormula(ControlRecord record)
	{
		꼖 workbookSet = this.worksheet.ckb;
		workbookSet.addressBuffer.Resize(0);
		if (record != null)
		{
			FormulaCore.Formula2 formula = record.GetFormula();
			if (formula != null)
			{
				workbookSet.calcEngine.WriteFormula(ref workbookSet.calcEngine.GetFrame().state, this.worksheet, 0, 0, formula, workbookSet.GetReferenceStyle(), ref workbookSet.addressBuffer);
			}
		}
		if (workbookSet.addressBuffer.CharCount() == 0)
		{
			return "";
		}
		return workbookSet.addressBuffer.ToString();
	}
	/// <summary>
	/// Writes the binary Obj record: refresh first so stored values match the cells, then an
	/// 18-byte common sub-record (type, id and flags, 6 bytes, plus 12 zero bytes), then each
	/// sub-record in list order.
	/// </summary>
	internal void Write(BiffRecordStream writer)
	{
		this.Refresh(true, true, true);
		writer.BeginRecord(BiffRecordStream.RecordType.Obj);
		((BiffStreamBase)writer).WriteUInt16((int)RecordKind.CommonObject);
		((BiffStreamBase)writer).WriteUInt16(18);
		((BiffStreamBase)writer).WriteUInt16((int)this.objType);
		((BiffStreamBase)writer).WriteUInt16(this.objectId);
		((BiffStreamBase)writer).WriteUInt16((int)(ushort)this.flags);
		((BiffStreamBase)writer).WriteZeros(12);
		bool writeEnd = true;
		for (int i = 0; i < this.records.Count; i++)
		{
			// A ListRecord returns true after writing; it ends the record, so later sub-records
			// and the End marker are not written.
			if (this.records[i].Write(writer, this))
			{
				writeEnd = false;
				break;
			}
		}
		// Without trailing data the record closes with an End kind and a zero length word; with
		// it, the stored kind and bytes close it instead, even after a list.
		if (this.trailingData == null)
		{
			if (writeEnd)
			{
				((BiffStreamBase)writer).WriteUInt16((int)RecordKind.End);
				((BiffStreamBase)writer).WriteZeros(2);
			}
		}
		else
		{
			((BiffStreamBase)writer).WriteUInt16((int)this.trailingKind);
			writer.Write(this.trailingData);
		}
		writer.EndRecord();
	}
	/// <summary>
	/// Writes XLSX control-property attributes after a refresh. Values equal to defaults are left
	/// out: checked when 0, dropLines when 8, seltype when Single. Spinners and scroll bars fall
	/// through to the shared link and ScrollBar attributes at the end.
	/// </summary>
	internal void WriteFormControlProperties(XmlPartWriter writer)
	{
		this.Refresh(true, true, true);
		switch (this.GetObjType())
		{
		default:
			return;
		case ObjType.Button:
			this.WriteLockText(writer);
			return;
		case ObjType.CheckBox:
		{
			ControlRecord data = this.FindRecord(RecordKind.CheckBoxData);
			if (data == null)
			{
				return;
			}
			double state = data.GetState();
			if (state != 0.0)
			{
				// State 1 writes Checked, 2 writes Mixed.
				writer.WriteAttribute("checked", ObjRecord.FormatCheckedState((int)state));
			}
			this.WriteFormulaLink(writer);
			this.WriteLockText(writer);
			writer.WriteTrueAttribute("noThreeD", this.GetNoThreeD());
			return;
		}
		case ObjType.ComboBox:
		{
			ControlRecord.ListRecord list = this.FindRecord(RecordKind.ListBoxData) as ControlRecord.ListRecord;
			ControlRecord scroll = this.FindRecord(RecordKind.ScrollBar);
			if (list == null || scroll == null)
			{
				return;
			}
			if (list.GetDropLines() != 8)
			{
				writer.WriteNumberAttribute("dropLines", (uint)list.GetDropLines());
			}
			writer.WriteAttribute("dropStyle", "combo");
			writer.WriteNumberAttribute("dx", (uint)scroll.GetDx());
			this.WriteFormulaLink(writer);
			this.WriteFormulaRange(writer);
			writer.WriteTrueAttribute("noThreeD", list.GetNoThreeD());
			// sel is the stored 1-based selection, while val is the ScrollBar record's current
			// position.
			writer.WriteNumberAttribute("sel", (uint)list.GetSelection());
			writer.WriteNumberAttribute("val", (uint)scroll.GetCurrent());
			list.WriteXlsxItems(writer);
			return;
		}
		case ObjType.GroupBox:
			writer.WriteTrueAttribute("noThreeD", this.GetNoThreeD());
			return;
		case ObjType.Label:
			this.WriteLockText(writer);
			return;
		case ObjType.ListBox:
		{
			ControlRecord.ListRecord list = this.FindRecord(RecordKind.ListBoxData) as ControlRecord.ListRecord;
			ControlRecord scroll = this.FindRecord(RecordKind.ScrollBar);
			if (list == null || scroll == null)
			{
				return;
			}
			writer.WriteNumberAttribute("dx", (uint)scroll.GetDx());
			this.WriteFormulaLink(writer);
			this.WriteFormulaRange(writer);
			writer.WriteTrueAttribute("noThreeD", list.GetNoThreeD());
			writer.WriteNumberAttribute("sel", (uint)list.GetSelection());
			ControlRecord.ListRecord.SelectionMode mode = list.GetSelectionMode();
			if (mode != ControlRecord.ListRecord.SelectionMode.Single)
			{
				writer.WriteAttribute("seltype", ControlRecord.ListRecord.FormatSelectionMode(mode));
			}
			writer.WriteNumberAttribute("val", (uint)scroll.GetCurrent());
			list.WriteXlsxItems(writer);
			return;
		}
		case ObjType.OptionButton:
		{
			ControlRecord data = this.FindRecord(RecordKind.CheckBoxData);
			if (data == null)
			{
				return;
			}
			double state = data.GetState();
			if (state != 0.0)
			{
				writer.WriteAttribute("checked", ObjRecord.FormatCheckedState((int)state));
			}
			bool firstButton = this.IsFirstButton();
			writer.WriteTrueAttribute("firstButton", firstButton);
			// Only the group's first button writes the link, the one the group shares.
			if (firstButton)
			{
				this.WriteFormulaLink(writer);
			}
			this.WriteLockText(writer);
			writer.WriteTrueAttribute("noThreeD", this.GetNoThreeD());
			return;
		}
		case ObjType.Spinner:
			break;
		case ObjType.ScrollBar:
			break;
		}
		this.WriteFormulaLink(writer);
		ControlRecord scrollRecord = this.FindRecord(RecordKind.ScrollBar);
		if (scrollRecord != null)
		{
			scrollRecord.WriteXlsxProperties(this, writer);
		}
	}
	/// <summary>
	/// Maps Checked to 1 and Mixed to 2; any other text, null included, gives 0.
	/// </summary>
	internal static int ParseCheckedState(string text)
	{
		if (!(text == "Checked"))
		{
			if (!(text == "Mixed"))
			{
				return 0;
			}
		}
		else
		{
			return 1;
		}
		return 2;
	}
	/// <summary>
	/// Inverse of ParseCheckedState; states other than 1 and 2 give Unchecked.
	/// </summary>
	internal static string FormatCheckedState(int state)
	{
		switch (state)
		{
		case 1:
			return "Checked";
		case 2:
			return "Mixed";
		default:
			return "Unchecked";
		}
	}
	/// <summary>
	/// Writes fmlaLink from this shape's own link record (ownLink true), so an option button writes
	/// only what it stores itself.
	/// </summary>
	private void WriteFormulaLink(XmlPartWriter writer)
	{
		string text = this.GetLinkedCellFormula(true);
		if (!string.IsNullOrEmpty(text))
		{
			writer.WriteAttribute("fmlaLink", text);
		}
	}
	private void WriteFormulaRange(XmlPartWriter writer)
	{
		string text = this.GetListFillRange();
		if (!string.IsNullOrEmpty(text))
		{
			writer.WriteAttribute("fmlaRange", text);
		}
	}
	/// <summary>
	/// lockText is written only for shapes that have text.
	/// </summary>
	private void WriteLockText(XmlPartWriter writer)
	{
		if (this.shape.HasText)
		{
			writer.WriteTrueAttribute("lockText", this.shape.EnsureText().LockText);
		}
	}
	/// <summary>
	/// Writes the VML client-data elements for a control, refreshing first like the other writers;
	/// list boxes derive the page size from the shape's height.
	/// </summary>
	internal void WriteVmlClientData(VmlShapeWriter writer)
	{
		this.Refresh(true, true, true);
		switch (this.GetObjType())
		{
		default:
			return;
		case ObjType.CheckBox:
		{
			ControlRecord data = this.FindRecord(RecordKind.CheckBoxData);
			if (data != null)
			{
				double state = data.GetState();
				if (state != 0.0)
				{
					((XmlPartWriter)writer).WriteIntTextElement("x", "Checked", (int)state);
				}
			}
			this.WriteVmlFormulaLink(writer);
			writer.WriteTrueElement("x", "NoThreeD", this.GetNoThreeD(), false);
			return;
		}
		case ObjType.ComboBox:
		{
			this.WriteVmlFormulaLink(writer);
			ControlRecord scroll = this.FindRecord(RecordKind.ScrollBar);
			if (scroll != null)
			{
				scroll.WriteVmlProperties(writer, -1);
			}
			this.WriteVmlFormulaRange(writer);
			ControlRecord.ListRecord list = this.FindRecord(RecordKind.ListBoxData) as ControlRecord.ListRecord;
			if (list == null)
			{
				return;
			}
			list.WriteVml(writer);
			writer.WriteTextElement("x", "DropStyle", "Combo");
			((XmlPartWriter)writer).WriteIntTextElement("x", "DropLines", list.GetDropLines());
			return;
		}
		case ObjType.GroupBox:
			writer.WriteTrueElement("x", "NoThreeD", this.GetNoThreeD(), false);
			return;
		case ObjType.ListBox:
		{
			this.WriteVmlFormulaLink(writer);
			ControlRecord scroll = this.FindRecord(RecordKind.ScrollBar);
			if (scroll != null)
			{
				// Visible rows are the shape height over the standard size, rounded; example 75 /
				// 15 gives a page of 5.
				int visibleRows = (int)Math.Round(this.shape.Height / writer.GetStandardSize());
				scroll.WriteVmlProperties(writer, visibleRows);
			}
			this.WriteVmlFormulaRange(writer);
			ControlRecord.ListRecord list = this.FindRecord(RecordKind.ListBoxData) as ControlRecord.ListRecord;
			if (list == null)
			{
				return;
			}
			list.WriteVml(writer);
			return;
		}
		case ObjType.OptionButton:
		{
			ControlRecord data = this.FindRecord(RecordKind.CheckBoxData);
			if (data != null)
			{
				double state = data.GetState();
				if (state != 0.0)
				{
					((XmlPartWriter)writer).WriteIntTextElement("x", "Checked", (int)state);
				}
			}
			bool firstButton = this.IsFirstButton();
			if (firstButton)
			{
				this.WriteVmlFormulaLink(writer);
			}
			writer.WriteTrueElement("x", "NoThreeD", this.GetNoThreeD(), false);
			writer.WriteTrueElement("x", "FirstButton", firstButton, false);
			return;
		}
		case ObjType.Spinner:
			break;
		case ObjType.ScrollBar:
			break;
		}
		this.WriteVmlFormulaLink(writer);
		ControlRecord scrollRecord = this.FindRecord(RecordKind.ScrollBar);
		if (scrollRecord != null)
		{
			scrollRecord.WriteVmlProperties(writer, -1);
		}
		writer.WriteTrueElement("x", "NoThreeD", this.GetNoThreeD(), false);
	}
	private void WriteVmlFormulaLink(VmlShapeWriter writer)
	{
		string text = this.GetLinkedCellFormula(true);
		if (!string.IsNullOrEmpty(text))
		{
			writer.WriteTextElement("x", "FmlaLink", text);
		}
	}
	private void WriteVmlFormulaRange(VmlShapeWriter writer)
	{
		string text = this.GetListFillRange();
		if (!string.IsNullOrEmpty(text))
		{
			writer.WriteTextElement("x", "FmlaRange", text);
		}
	}
	/// <summary>
	/// Shared setup: binds the owner and its worksheet and starts an empty record list; type, id
	/// and flags come from the other constructors or Clone.
	/// </summary>
	private ObjRecord(ShapeFactory.ShapeImpl owner)
	{
		this.shape = owner;
		this.worksheet = owner.Worksheet;
		this.records = new System.Collections.Generic.List<ObjRecord.ControlRecord>();
	}
	/// <summary>
	/// One sub-record: a kind and, for plain records, a byte buffer read as little-endian ushort
	/// words at fixed offsets. Subclasses override formula access, cloning, release, reference
	/// updates and writing. The accessors fit only records with the matching layout, such as
	/// ScrollBar for current, min and max, and CheckBoxData for state.
	/// </summary>
	internal class ControlRecord
	{
		private byte[] data;
		private ObjRecord.RecordKind kind;
		internal ControlRecord(ObjRecord.RecordKind kind, byte[] data)
		{
			this.kind = kind;
			this.data = data;
		}
		/// <summary>
		/// Used by subclasses that keep their data elsewhere; data stays null, so the byte
		/// accessors and base Write would fail on them.
		/// </summary>
		internal ControlRecord(ObjRecord.RecordKind kind)
		{
			this.kind = kind;
		}
		internal ObjRecord.RecordKind GetKind()
		{
			return this.kind;
		}
		internal virtual FormulaCore.Formula2 GetFormula()
		{
			return null;
		}
		internal ushort ReadUInt16(int offset)
		{
			// Low byte first: bytes 0x2C, 0x01 read as 300.
			return (ushort)((int)this.data[offset] | (int)this.data[offset + 1] << 8);
		}
		/// <summary>
		/// Stores value as a little-endian ushort. Anything not exactly representable is rejected:
		/// 1.5, -1 and 70000 all throw ArgumentOutOfRangeException, leaving the bytes untouched.
		/// </summary>
		internal void WriteUInt16(int offset, double value)
		{
			ushort word = (ushort)value;
			if ((double)word != value)
			{
				throw new System.ArgumentOutOfRangeException();
			}
			this.data[offset] = (byte)word;
			this.data[offset + 1] = (byte)(word >> 8);
		}
		internal double GetState()
		{
			return (double)this.ReadUInt16(0);
		}
		internal void SetState(double value)
		{
			this.WriteUInt16(0, value);
		}
		internal double GetDx()
		{
			return (double)this.ReadUInt16(16);
		}
		internal void SetDx(double value)
		{
			this.WriteUInt16(16, value);
		}
		/// <summary>
		/// True only when the word at offset 14 is exactly 1.
		/// </summary>
		internal bool IsHorizontal()
		{
			return (int)this.ReadUInt16(14) == 1;
		}
		internal void SetHorizontal(bool horizontal)
		{
			this.WriteUInt16(14, (double)(horizontal ? 1 : 0));
		}
		internal double GetStateValue()
		{
			return this.GetState();
		}
		internal void SetStateValue(double value)
		{
			this.SetState(value);
		}
		/// <summary>
		/// Clamps a check state; types other than check box and option button pass through
		/// unchanged.
		/// </summary>
		internal double ClampState(ObjRecord.ObjType type, double value)
		{
			switch (type)
			{
			case ObjType.CheckBox:
				if (value < 0.0 || value > 2.0)
				{
					value = 2.0;
				}
				break;
			case ObjType.OptionButton:
				if (value < 0.0 || value > 1.0)
				{
					value = 1.0;
				}
				break;
			}
			return value;
		}
		/// <summary>
		/// Example: min 10, max 50; 5 gives 10, 70 gives 50, 30 stays.
		/// </summary>
		internal double ClampToRange(double value)
		{
			if (value < this.GetMin())
			{
				return this.GetMin();
			}
			if (value > this.GetMax())
			{
				return this.GetMax();
			}
			return value;
		}
		internal double GetCurrent()
		{
			return (double)this.ReadUInt16(4);
		}
		/// <summary>
		/// Range-checked write; WriteCurrent skips the check.
		/// </summary>
		internal void SetCurrent(double value)
		{
			if (value < this.GetMin() || value > this.GetMax())
			{
				throw new System.ArgumentOutOfRangeException("Control value must be between min and max.");
			}
			this.WriteCurrent(value);
		}
		internal void WriteCurrent(double value)
		{
			this.WriteUInt16(4, value);
		}
		internal double GetMin()
		{
			return (double)this.ReadUInt16(6);
		}
		/// <summary>
		/// Writes min first, then pulls max and current up to it, so the record keeps min &lt;=
		/// current &lt;= max. Raising min past max raises max through SetMax; raising it past
		/// current then moves current up.
		/// </summary>
		internal void SetMin(double value)
		{
			// Example: min 0, current 5, max 10, SetMin(20): min exceeds max, so SetMax(20) raises
			// max; min then exceeds current, so current becomes 20.
			this.WriteMin(value);
			if (this.GetMin() > this.GetMax())
			{
				this.SetMax(this.GetMin());
			}
			if (this.GetMin() > this.GetCurrent())
			{
				this.SetCurrent(this.GetMin());
			}
		}
		internal void WriteMin(double value)
		{
			this.WriteUInt16(6, value);
		}
		internal double GetMax()
		{
			return (double)this.ReadUInt16(8);
		}
		/// <summary>
		/// Writes max first, then pulls min and current down to it. Lowering max below min
		/// lowers min through SetMin; lowering it below current then moves current down.
		/// </summary>
		internal void SetMax(double value)
		{
			// Example: min 10, current 40, max 50, SetMax(5): max falls below min, so SetMin(5)
			// lowers min; max is then below current, so current becomes 5.
			this.WriteMax(value);
			if (this.GetMax() < this.GetMin())
			{
				this.SetMin(this.GetMax());
			}
			if (this.GetMax() < this.GetCurrent())
			{
				this.SetCurrent(this.GetMax());
			}
		}
		internal void WriteMax(double value)
		{
			this.WriteUInt16(8, value);
		}
		internal double GetPage()
		{
			return (double)this.ReadUInt16(12);
		}
		internal void SetPage(double value)
		{
			this.WriteUInt16(12, value);
		}
		internal double GetIncrement()
		{
			return (double)this.ReadUInt16(10);
		}
		internal void SetIncrement(double value)
		{
			this.WriteUInt16(10, value);
		}
		/// <summary>
		/// Copies the bytes so the clone can change independently.
		/// </summary>
		internal virtual ObjRecord.ControlRecord CloneFor(FormulaCore.CopyContext copier, Worksheet targetSheet)
		{
			return new ObjRecord.ControlRecord(this.kind, (byte[])this.data.Clone());
		}
		/// <summary>
		/// Plain records own no formula, so there is nothing to release.
		/// </summary>
		internal virtual void Release()
		{
		}
		internal virtual void UpdateReferences(FormulaCore.FormulaAdjuster updater)
		{
		}
		internal virtual void Revalidate()
		{
		}
		/// <summary>
		/// Writes kind, length and bytes; returns false so the caller goes on to the next
		/// sub-record.
		/// </summary>
		internal virtual bool Write(BiffRecordStream writer, ObjRecord owner)
		{
			((BiffStreamBase)writer).WriteUInt16((int)this.kind);
			((BiffStreamBase)writer).WriteUInt16(this.data.Length);
			writer.Write(this.data);
			return false;
		}
		/// <summary>
		/// Writes XLSX scroll attributes; dx and max are written unconditionally.
		/// </summary>
		internal void WriteXlsxProperties(ObjRecord owner, XmlPartWriter writer)
		{
			writer.WriteNumberAttribute("dx", (uint)this.GetDx());
			writer.WriteTrueAttribute("horiz", this.IsHorizontal());
			uint increment = (uint)this.GetIncrement();
			if (increment != 1u)
			{
				writer.WriteNumberAttribute("inc", increment);
			}
			writer.WriteNumberAttribute("max", (uint)this.GetMax());
			uint min = (uint)this.GetMin();
			if (min != 0u)
			{
				writer.WriteNumberAttribute("min", min);
			}
			uint page = (uint)this.GetPage();
			writer.WriteTrueAttribute("noThreeD", owner.GetNoThreeD());
			if (page != 1u)
			{
				writer.WriteNumberAttribute("page", page);
			}
			uint current = (uint)this.GetCurrent();
			// Values equal to the defaults (increment 1, min 0, page 1, value 0) are left out.
			if (current != 0u)
			{
				writer.WriteNumberAttribute("val", current);
			}
		}
		/// <summary>
		/// Writes VML elements for the scroll fields; a page of -1 means the stored page, while
		/// list boxes pass their visible row count.
		/// </summary>
		internal void WriteVmlProperties(VmlShapeWriter writer, int page = -1)
		{
			((XmlPartWriter)writer).WriteIntTextElement("x", "Val", (int)this.GetCurrent());
			((XmlPartWriter)writer).WriteIntTextElement("x", "Min", (int)this.GetMin());
			((XmlPartWriter)writer).WriteIntTextElement("x", "Max", (int)this.GetMax());
			((XmlPartWriter)writer).WriteIntTextElement("x", "Inc", (int)this.GetIncrement());
			((XmlPartWriter)writer).WriteIntTextElement("x", "Page", (page != -1) ? page : ((int)this.GetPage()));
			writer.WriteTrueElement("x", "Horiz", this.IsHorizontal(), false);
			((XmlPartWriter)writer).WriteIntTextElement("x", "Dx", (int)this.GetDx());
		}
		/// <summary>
		/// Reads a formula block: a size word with its top bit masked off, four skipped bytes, then
		/// the formula. Returns the bytes consumed, 6 + size; example: a size word of 0x8005 gives
		/// size 5 and returns 11.
		/// </summary>
		internal static int ReadFormula(BiffRecordStream reader, out FormulaCore.Formula2 formula)
		{
			int size = ((BiffStreamBase)reader).ReadUInt16() & 32767;
			reader.Skip(4);
			if (size != 0)
			{
				formula = reader.Document.calcEngine.ParseFormula(size, reader, (FormulaCore.ExternalName)null, false, false, FormulaScope.Default, reader.CurrentContext, true, false, false, false);
				// The caller owns this use and must release it.
				formula.AddUse();
			}
			else
			{
				formula = null;
			}
			return 6 + size;
		}
		/// <summary>
		/// Compiled form of a formula for writing; GetSize is 6 plus the token length, matching
		/// what ReadFormula consumes.
		/// </summary>
		internal struct FormulaHeader
		{
			private System.Nullable<FormulaCore.FormulaTokens.TokenWriter> info;
			internal ushort GetFormulaSize()
			{
				if (!this.info.HasValue)
				{
					return 0;
				}
				return (ushort)this.info.Value.GetLength();
			}
			internal int GetSize()
			{
				return 6 + (int)this.GetFormulaSize();
			}
			/// <summary>
			/// Compiles the formula to tokens now, so size and bytes are known before writing; the
			/// second token output is not kept.
			/// </summary>
			internal FormulaHeader(BiffRecordStream writer, FormulaCore.Formula2 formula)
			{
				if (formula != null)
				{
					FormulaCore.FormulaTokens.TokenWriter encoded;
					FormulaCore.FormulaTokens.TokenWriter extra;
					writer.Document.calcEngine.Compile(formula, false, false, out encoded, out extra);
					this.info = new System.Nullable<FormulaCore.FormulaTokens.TokenWriter>(encoded);
					return;
				}
				this.info = default(System.Nullable<FormulaCore.FormulaTokens.TokenWriter>);
			}
			internal void Write(BiffRecordStream writer)
			{
				((BiffStreamBase)writer).WriteUInt16(this.GetFormulaSize() & 32767);
				((BiffStreamBase)writer).WriteZeros(4);
				if (this.info.HasValue)
				{
					writer.Write(this.info.Value.GetBuffer(), 0, this.info.Value.GetLength());
				}
			}
		}
		/// <summary>
		/// Value-type wrapper for a formula and its use. Because it is a struct, its mutating
		/// methods act on the instance they are called on, so ListRecord calls them on its stored
		/// field.
		/// </summary>
		internal struct FormulaHolder
		{
			internal FormulaCore.Formula2 formula;
			internal FormulaHolder(FormulaCore.Formula2 formula)
			{
				this.formula = formula;
			}
			/// <summary>
			/// Reads an outer size word, then the formula when that size is nonzero, then skips
			/// whatever remains. Example: size 12 with a 5-byte formula reads 11 bytes and skips 1.
			/// </summary>
			internal FormulaHolder(BiffRecordStream reader)
			{
				int size = ((BiffStreamBase)reader).ReadUInt16();
				int read = 0;
				if (size != 0)
				{
					read += ObjRecord.ControlRecord.ReadFormula(reader, out this.formula);
				}
				else
				{
					this.formula = null;
				}
				reader.Skip(size - read);
			}
			/// <summary>
			/// Drops the use and clears the field, so a second call does nothing.
			/// </summary>
			internal void Release(CalcEngine recalc)
			{
				if (this.formula != null)
				{
					this.formula.ReleaseUse(recalc);
				}
				this.formula = null;
			}
			/// <summary>
			/// Copies the formula into the target sheet and takes a use for the copy; the source
			/// keeps its own.
			/// </summary>
			internal ObjRecord.ControlRecord.FormulaHolder Clone(FormulaCore.CopyContext copier, Worksheet targetSheet)
			{
				FormulaCore.Formula2 copy = null;
				if (this.formula != null)
				{
					copy = copier.CopyFormula(this.formula, 0, 0, 0, 0, FormulaScope.Default, targetSheet, false);
					copy.AddUse();
					copier.GetTargetEngine().EndParse();
				}
				return new ObjRecord.ControlRecord.FormulaHolder(copy);
			}
			/// <summary>
			/// Replaces the formula with the adjusted one; SetFormula swaps uses only when the
			/// result is a different object.
			/// </summary>
			internal void UpdateReferences(FormulaCore.FormulaAdjuster updater, Worksheet sheet)
			{
				if (this.formula != null)
				{
					this.SetFormula(updater.AdjustFormulaAt(sheet, 0, 0, 1, false, FormulaScope.Default, this.formula), ((CellTable)sheet).GetCalcEngine());
				}
			}
			/// <summary>
			/// Rebinds only formulas that report DependsOnContext.
			/// </summary>
			internal void Revalidate(Worksheet sheet)
			{
				if (this.formula != null && this.formula.DependsOnContext())
				{
					this.formula.Rebind(((CellTable)sheet).GetCalcEngine());
				}
			}
			/// <summary>
			/// Takes a use of the new formula before releasing the old one; the same object is left
			/// alone.
			/// </summary>
			internal void SetFormula(FormulaCore.Formula2 value, CalcEngine recalc)
			{
				if (!ReferenceEquals(this.formula, value))
				{
					if (value != null)
					{
						value.AddUse();
					}
					if (this.formula != null)
					{
						this.formula.ReleaseUse(recalc);
					}
					this.formula = value;
				}
			}
			/// <summary>
			/// Writes a formula block padded to an even length, preceded by that padded length.
			/// Example: 5 token bytes give a header of 11, padded to 12; Write emits 12, the
			/// 11-byte header and one zero byte, which FormulaHolder reads back as 11 bytes plus 1
			/// skipped. With no formula only a zero length is written.
			/// </summary>
			internal struct FormulaPadding
			{
				private readonly ObjRecord.ControlRecord.FormulaHeader header;
				private ushort GetPaddedSize()
				{
					if ((int)this.header.GetFormulaSize() != 0)
					{
						return (ushort)(this.header.GetSize() + (this.header.GetSize() & 1));
					}
					return 0;
				}
				internal int GetSize()
				{
					return 2 + (int)this.GetPaddedSize();
				}
				internal FormulaPadding(BiffRecordStream writer, ObjRecord.ControlRecord.FormulaHolder holder)
				{
					this.header = new ObjRecord.ControlRecord.FormulaHeader(writer, holder.formula);
				}
				internal void Write(BiffRecordStream writer)
				{
					((BiffStreamBase)writer).WriteUInt16((int)this.GetPaddedSize());
					if (this.GetPaddedSize() != 0)
					{
						this.header.Write(writer);
						if ((this.header.GetSize() & 1) != 0)
						{
							((BiffStreamBase)writer).WriteZeros(1);
						}
					}
				}
			}
		}
		/// <summary>
		/// Sub-record holding one formula, used for the cell links (CheckBoxFormula,
		/// ScrollBarFormula) and also read for Macro; evaluated against its worksheet at row 0,
		/// column 0.
		/// </summary>
		internal class FormulaRecord : ObjRecord.ControlRecord
		{
			private FormulaCore.Formula2 formula;
			private Worksheet worksheet;
			/// <summary>
			/// A zero length means no formula. Otherwise reads the token size, skips four bytes,
			/// parses, takes a use and skips one trailing byte, size + 7 bytes in all.
			/// </summary>
			internal FormulaRecord(ObjRecord.RecordKind kind, int length, BiffRecordStream reader) : this(reader.CurrentContext, kind)
			{
				if (length != 0)
				{
					int size = ((BiffStreamBase)reader).ReadUInt16();
					reader.Skip(4);
					this.formula = reader.Document.calcEngine.ParseFormula(size, reader, (FormulaCore.ExternalName)null, false, false, FormulaScope.Default, reader.CurrentContext, true, false, false, false);
					this.formula.AddUse();
					reader.Skip(1);
				}
			}
			/// <summary>
			/// Takes over the caller's existing use of formula; it adds none.
			/// </summary>
			internal FormulaRecord(ObjRecord.RecordKind kind, FormulaCore.Formula2 formula, Worksheet sheet) : this(sheet, kind)
			{
				this.formula = formula;
			}
			internal override FormulaCore.Formula2 GetFormula()
			{
				return this.formula;
			}
			/// <summary>
			/// Releases once; the field is cleared so repeated calls do nothing.
			/// </summary>
			internal override void Release()
			{
				if (this.formula != null)
				{
					this.formula.ReleaseUse(((CellTable)this.worksheet).GetCalcEngine());
					this.formula = null;
				}
			}
			/// <summary>
			/// Copies the formula into the target sheet with a new use; the clone is bound to
			/// targetSheet.
			/// </summary>
			internal override ObjRecord.ControlRecord CloneFor(FormulaCore.CopyContext copier, Worksheet targetSheet)
			{
				FormulaCore.Formula2 copy = null;
				if (this.formula != null)
				{
					copy = copier.CopyFormula(this.formula, 0, 0, 0, 0, FormulaScope.Default, targetSheet, false);
					copy.AddUse();
					copier.GetTargetEngine().EndParse();
				}
				return new ObjRecord.ControlRecord.FormulaRecord(this.GetKind(), copy, targetSheet);
			}
			internal override void UpdateReferences(FormulaCore.FormulaAdjuster updater)
			{
				if (this.formula != null)
				{
					this.SetFormula(updater.AdjustFormulaAt(this.worksheet, 0, 0, 1, false, FormulaScope.Default, this.formula));
				}
			}
			internal override void Revalidate()
			{
				if (this.formula != null && this.formula.DependsOnContext())
				{
					this.formula.Rebind(((CellTable)this.worksheet).GetCalcEngine());
				}
			}
			/// <summary>
			/// Evaluates the link at row 0, column 0 of this worksheet; null without a formula.
			/// </summary>
			internal FormulaCore.FormulaResult GetReference()
			{
				if (this.formula != null)
				{
					return ((CellTable)this.worksheet).GetCalcEngine().Evaluate(this.worksheet, this.formula, 0, 0, false);
				}
				return null;
			}
			internal void SetFormula(FormulaCore.Formula2 value)
			{
				if (!ReferenceEquals(this.formula, value))
				{
					if (value != null)
					{
						value.AddUse();
					}
					if (this.formula != null)
					{
						this.formula.ReleaseUse(((CellTable)this.worksheet).GetCalcEngine());
					}
					this.formula = value;
				}
			}
			/// <summary>
			/// Writes nothing for a missing formula or an internal owner. The length word is token
			/// length + 7: size word, four zeros, tokens and a final zero byte. Returns false so
			/// writing continues.
			/// </summary>
			internal override bool Write(BiffRecordStream writer, ObjRecord owner)
			{
				if (this.formula != null && !owner.IsInternal())
				{
					((BiffStreamBase)writer).WriteUInt16((int)this.GetKind());
					FormulaCore.FormulaTokens.TokenWriter encoded;
					FormulaCore.FormulaTokens.TokenWriter extra;
					writer.Document.calcEngine.Compile(this.formula, false, false, out encoded, out extra);
					((BiffStreamBase)writer).WriteUInt16(encoded.GetLength() + 7);
					((BiffStreamBase)writer).WriteUInt16(encoded.GetLength());
					((BiffStreamBase)writer).WriteZeros(4);
					writer.Write(encoded.GetBuffer(), 0, encoded.GetLength());
					((BiffStreamBase)writer).WriteZeros(1);
				}
				return false;
			}
			private FormulaRecord(Worksheet sheet, ObjRecord.RecordKind kind) : base(kind)
			{
				this.worksheet = sheet;
			}
		}
		/// <summary>
		/// List sub-record of list and combo boxes: fill-range formula, items, selection, drop
		/// lines, selection mode and flags, and for internal lists the source of their values. The
		/// selection is stored 1-based with 0 for none, and items may have spare slots past count.
		/// </summary>
		internal class ListRecord : ObjRecord.ControlRecord
		{
			internal enum SelectionMode
			{
				Single,
				Multi,
				Extended
			}
			/// <summary>
			/// Fill-range formula; its use belongs to this record.
			/// </summary>
			private ObjRecord.ControlRecord.FormulaHolder holder;
			private Worksheet worksheet;
			private ushort dropLines;
			private ObjRecord.ValueSourceKind valueSource;
			/// <summary>
			/// 1-based selected position; 0 means no selection.
			/// </summary>
			private ushort selection;
			/// <summary>
			/// Number of live entries in items; slots past it are null or spare.
			/// </summary>
			private int count;
			private string[] items;
			/// <summary>
			/// Optional values matching items by index, used for internal lists when writing and
			/// matching the cell.
			/// </summary>
			private FormulaCore.CalcValue[] itemValues;
			private ObjRecord.ControlRecord.ListRecord.SelectionMode selectionMode;
			/// <summary>
			/// Per-item selection bytes for multi and extended modes; dropped whenever the item set
			/// changes.
			/// </summary>
			private byte[] selectedFlags;
			private bool noThreeD;
			/// <summary>
			/// Reads the list layout after the fill-range block: item count, selection, an option
			/// word, a skipped word, the combo-only fields, the item strings when the hasItems bit
			/// is set, and one selection byte per item for non-single modes. If anything throws,
			/// the fill-range use is released before the exception goes on.
			/// </summary>
			internal ListRecord(int length, BiffRecordStream reader, ObjRecord owner) : this(reader.CurrentContext)
			{
				this.holder = new ObjRecord.ControlRecord.FormulaHolder(reader);
				try
				{
					int itemCount = ((BiffStreamBase)reader).ReadUInt16();
					this.items = new string[itemCount];
					this.selection = ((BiffStreamBase)reader).ReadUInt16();
					// Option word bits, lowest first: one skipped, hasItems, one skipped,
					// noThreeD, two bits of selection mode, two skipped, then eight bits of value
					// source.
					BitPacker bits = BitPacker.Create(((BiffStreamBase)reader).ReadUInt16());
					bits.ReadBit();
					bool hasItems = bits.ReadBit();
					bits.ReadBit();
					this.noThreeD = bits.ReadBit();
					this.selectionMode = (ObjRecord.ControlRecord.ListRecord.SelectionMode)(int)bits.ReadBits(2);
					bits.SkipRead(2);
					this.valueSource = (ObjRecord.ValueSourceKind)bits.ReadBits(8);
					((BiffStreamBase)reader).ReadUInt16();
					// Combo boxes add two skipped bytes, the drop-line count, two more skipped
					// bytes and a string, followed by a pad byte when ReadString's result is odd.
					if (owner.GetObjType() == ObjType.ComboBox)
					{
						reader.Skip(2);
						this.dropLines = ((BiffStreamBase)reader).ReadUInt16();
						reader.Skip(2);
						if ((reader.ReadString(ref reader.TextBuilder) & 1) != 0)
						{
							reader.Skip(1);
						}
					}
					// Items start with count 0 in an array sized for itemCount, and AddItem fills
					// it in order.
					if (hasItems)
					{
						for (int i = 0; i < itemCount; i++)
						{
							reader.ReadString(ref reader.TextBuilder);
							this.AddItem(reader.TextBuilder.ToString());
						}
					}
					if (this.selectionMode != ObjRecord.ControlRecord.ListRecord.SelectionMode.Single)
					{
						this.selectedFlags = new byte[itemCount];
						for (int j = 0; j < itemCount; j++)
						{
							this.selectedFlags[j] = ((BiffStreamBase)reader).ReadByte();
						}
					}
					ShapeFactory.ShapeImpl ownerShape = owner.shape;
					// A value source is accepted only where it belongs: AutoFilter for the sheet's
					// filter shape, DataValidation for a shape the sheet contains, or None; any
					// other source marks the shape unsupported.
					switch (this.valueSource)
					{
					case ValueSourceKind.AutoFilter:
						if (!this.worksheet.IsFilterShape(ownerShape))
						{
							ownerShape.MarkUnsupported();
						}
						break;
					case ValueSourceKind.DataValidation:
						if (!this.worksheet.ContainsShape(ownerShape))
						{
							ownerShape.MarkUnsupported();
						}
						break;
					case ValueSourceKind.None:
						break;
					default:
						ownerShape.MarkUnsupported();
						break;
					}
				}
				catch
				{
					this.holder.Release(((CellTable)this.worksheet).GetCalcEngine());
					throw;
				}
			}
			/// <summary>
			/// Full copy constructor used by CloneFor; the selection flags are copied, not shared.
			/// </summary>
			internal ListRecord(Worksheet sheet, ObjRecord.ControlRecord.FormulaHolder holder, int dropLines, int count, int selection, string[] items, ObjRecord.ControlRecord.ListRecord.SelectionMode selectionMode, byte[] selectedFlags, ObjRecord.ValueSourceKind valueSource) : this(sheet, holder, dropLines, count, selection, items)
			{
				this.selectionMode = selectionMode;
				this.selectedFlags = ((selectedFlags == null) ? null : ((byte[])selectedFlags.Clone()));
				this.valueSource = valueSource;
			}
			/// <summary>
			/// Takes the holder and its use as given and copies the items array; noThreeD starts
			/// true.
			/// </summary>
			internal ListRecord(Worksheet sheet, ObjRecord.ControlRecord.FormulaHolder holder, int dropLines, int count, int selection, string[] items) : this(sheet)
			{
				this.holder = holder;
				this.dropLines = (ushort)dropLines;
				this.selection = (ushort)selection;
				this.count = count;
				if (items != null)
				{
					this.items = (string[])items.Clone();
				}
				this.noThreeD = true;
			}
			internal int GetDropLines()
			{
				return (int)this.dropLines;
			}
			/// <summary>
			/// Accepts any value that fits a ushort, 0 through 65535; -1 or 70000 throws.
			/// </summary>
			internal void SetDropLines(int lines)
			{
				if ((int)((ushort)lines) != lines)
				{
					throw new System.ArgumentOutOfRangeException("Value must be between 0 and 30000.");
				}
				this.dropLines = (ushort)lines;
			}
			internal override FormulaCore.Formula2 GetFormula()
			{
				return this.holder.formula;
			}
			internal ObjRecord.ValueSourceKind GetValueSource()
			{
				return this.valueSource;
			}
			internal void SetValueSource(ObjRecord.ValueSourceKind source)
			{
				this.valueSource = source;
			}
			internal bool GetNoThreeD()
			{
				return this.noThreeD;
			}
			internal void SetNoThreeD(bool value)
			{
				this.noThreeD = value;
			}
			internal ObjRecord.ControlRecord.ListRecord.SelectionMode GetSelectionMode()
			{
				return this.selectionMode;
			}
			internal void SetSelectionMode(ObjRecord.ControlRecord.ListRecord.SelectionMode mode)
			{
				this.selectionMode = mode;
			}
			internal string[] GetItems()
			{
				return this.items;
			}
			/// <summary>
			/// Example: selection 3 survives a new 3-item array, since selection is 1-based; with 2
			/// items it resets to 0.
			/// </summary>
			internal void SetItems(string[] newItems)
			{
				this.items = newItems;
				this.count = ((newItems != null) ? newItems.Length : 0);
				if ((int)this.selection > this.count)
				{
					this.selection = 0;
				}
				this.selectedFlags = null;
			}
			internal FormulaCore.CalcValue[] GetItemValues()
			{
				return this.itemValues;
			}
			internal void SetItemValues(FormulaCore.CalcValue[] values)
			{
				this.itemValues = values;
			}
			/// <summary>
			/// Example with count 4: -5 gives -1, 9 gives 3, 2 stays. With count 0 every index
			/// gives -1.
			/// </summary>
			internal int ClampIndex(int index)
			{
				if (index < 0)
				{
					return -1;
				}
				if (index >= this.count)
				{
					return this.count - 1;
				}
				return index;
			}
			/// <summary>
			/// Turns the 1-based selection, limited to count, into a zero-based index: selection 5
			/// with 3 items gives 2; no items array gives -1.
			/// </summary>
			internal int GetSelectedIndex()
			{
				if (this.items == null)
				{
					return -1;
				}
				return Math.Min(this.count, (int)this.selection) - 1;
			}
			/// <summary>
			/// Takes a zero-based index, -1 for none, and stores it 1-based; an index below -1 or
			/// above count - 1 throws.
			/// </summary>
			internal void SetSelectedIndex(int index)
			{
				index++;
				if (index >= 0 && index <= this.count)
				{
					this.selection = (ushort)index;
					return;
				}
				throw new System.ArgumentOutOfRangeException("Invalid Value.");
			}
			internal int GetSelection()
			{
				return (int)this.selection;
			}
			internal void AddItem(string item)
			{
				this.InsertItem(item, this.count);
			}
			/// <summary>
			/// Inserts at index 0 through count, shifting later items right. When the array is full
			/// or missing it grows to (count + 3) * 3 / 2 slots: 0 gives 4, 4 gives 10, 10 gives
			/// 19.
			/// </summary>
			internal void InsertItem(string item, int index)
			{
				if (item == null)
				{
					throw new System.ArgumentNullException("Invalid item.");
				}
				string[] array = this.items;
				if (index < 0 || index > this.count)
				{
					throw new System.ArgumentOutOfRangeException("Invalid item index.");
				}
				if (array == null || this.count == array.Length)
				{
					string[] grown = new string[(this.count + 3) * 3 / 2];
					if (index != 0)
					{
						Array.Copy(array, grown, index);
					}
					if (index < this.count)
					{
						Array.Copy(array, index, grown, index + 1, this.count - index);
					}
					this.items = (array = grown);
				}
				else if (index < this.count)
				{
					Array.Copy(array, index, array, index + 1, this.count - index);
				}
				array[index] = item;
				this.count++;
			}
			/// <summary>
			/// Nulls the live slots and resets count, selection and flags; the array's capacity is
			/// kept.
			/// </summary>
			internal void ClearItems()
			{
				string[] array = this.items;
				int i;
				for (i = this.count; i != 0; i--)
				{
					array[i - 1] = null;
				}
				this.count = i;
				this.selection = 0;
				this.selectedFlags = null;
			}
			/// <summary>
			/// Removes removeCount items from index, shifting the tail left and nulling the freed
			/// slots. Example: 5 items, index 1, count 2: items 3 and 4 move to 1 and 2, slots 3
			/// and 4 become null, count becomes 3. The selection resets to 0 when it lies past the
			/// new count.
			/// </summary>
			public void RemoveItems(int index, int removeCount)
			{
				string[] array = this.items;
				int remaining = this.count;
				if (index < 0 || removeCount < 1 || index + removeCount > remaining)
				{
					throw new System.ArgumentOutOfRangeException("Invalid item index or count.");
				}
				if (index + removeCount < remaining)
				{
					Array.Copy(array, index + removeCount, array, index, remaining - (index + removeCount));
				}
				while (removeCount-- != 0)
				{
					remaining--;
					array[remaining] = null;
				}
				this.count = remaining;
				if ((int)this.selection > this.count)
				{
					this.selection = 0;
				}
				this.selectedFlags = null;
			}
			internal override void Release()
			{
				this.holder.Release(((CellTable)this.worksheet).GetCalcEngine());
			}
			/// <summary>
			/// Clones the formula into the target sheet; the constructors copy the items and flags
			/// arrays.
			/// </summary>
			internal override ObjRecord.ControlRecord CloneFor(FormulaCore.CopyContext copier, Worksheet targetSheet)
			{
				return new ObjRecord.ControlRecord.ListRecord(targetSheet, this.holder.Clone(copier, targetSheet), (int)this.dropLines, this.count, (int)this.selection, this.items, this.selectionMode, this.selectedFlags, this.valueSource);
			}
			internal override void UpdateReferences(FormulaCore.FormulaAdjuster updater)
			{
				this.holder.UpdateReferences(updater, this.worksheet);
			}
			internal override void Revalidate()
			{
				this.holder.Revalidate(this.worksheet);
			}
			internal FormulaCore.FormulaResult GetReference()
			{
				if (this.holder.formula != null)
				{
					return ((CellTable)this.worksheet).GetCalcEngine().Evaluate(this.worksheet, this.holder.formula, 0, 0, false);
				}
				return null;
			}
			/// <summary>
			/// Fills items from the fill range: each row's first-column cell becomes one string,
			/// text as is, other values formatted, errors as the locale's error text. Without a
			/// formula, a missing array becomes an empty one and existing items stay. Count follows
			/// the row count, and selection and flags reset when they no longer fit.
			/// </summary>
			internal void LoadItems(ObjRecord owner)
			{
				if (this.holder.formula == null)
				{
					if (this.items == null)
					{
						this.items = new string[0];
						this.count = 0;
					}
					return;
				}
				int rows = 0;
				int columns = 0;
				FormulaCore.FormulaResult reference = null;
				FormulaCore.CalcValue cellValue = null;
				꼖 workbookSet = this.worksheet.ckb;
				CalcEngine engine = workbookSet.calcEngine;
				CalcEngine.CompilerState compiler = engine.GetFrame();
				if (this.holder.formula != null)
				{
					reference = engine.Evaluate(this.worksheet, this.holder.formula, 0, 0, false);
					int referenceKind = (int)reference.GetResultKind();
					// Results of kind 5 or 6 are taken as a single row; other results report their
					// row and column counts.
					if (referenceKind == 5 || referenceKind == 6)
					{
						rows = 1;
					}
					else
					{
						reference.GetSize(ref rows, ref columns);
					}
					cellValue = new FormulaCore.CalcValue(false);
				}
				// The array is reused only when its length already equals the row count.
				if (this.items == null || this.items.Length != rows)
				{
					this.items = new string[rows];
				}
				for (int i = 0; i < rows; i++)
				{
					reference.GetItem(ref compiler.state, i, 0, cellValue);
					string text = "";
					if (cellValue.IsTextValue())
					{
						text = cellValue.dnp.ToString();
					}
					else
					{
						cellValue.ToText(ref compiler.state, ref workbookSet.addressBuffer);
						if (!cellValue.IsError())
						{
							text = workbookSet.addressBuffer.ToString();
						}
						else
						{
							text = workbookSet.GetLocale().ErrorText(cellValue.GetErrorCode());
						}
					}
					this.items[i] = text;
				}
				this.count = rows;
				if (this.selection > rows)
				{
					this.selection = 0;
				}
				if (this.selectedFlags != null && this.selectedFlags.Length != rows)
				{
					this.selectedFlags = null;
				}
			}
			/// <summary>
			/// Shrinks the items array to count and stores it, so spare capacity from InsertItem is
			/// dropped and the caller gets exactly count entries.
			/// </summary>
			internal string[] GetTrimmedItems()
			{
				if (this.count != this.items.Length)
				{
					string[] array = new string[this.count];
					Array.Copy(this.items, array, this.count);
					this.items = array;
				}
				return this.items;
			}
			internal void SetFormula(FormulaCore.Formula2 formula)
			{
				this.holder.SetFormula(formula, ((CellTable)this.worksheet).GetCalcEngine());
			}
			/// <summary>
			/// Writes the list sub-record and returns true, which ends the Obj record. The length
			/// word is computed from the record length written so far, not from the list's own
			/// size.
			/// </summary>
			internal override bool Write(BiffRecordStream writer, ObjRecord owner)
			{
				((BiffStreamBase)writer).WriteUInt16((int)this.GetKind());
				((BiffStreamBase)writer).WriteUInt16(8224 - writer.CurrentRecordLength() - 2);
				if (!owner.IsInternal())
				{
					new ObjRecord.ControlRecord.FormulaHolder.FormulaPadding(writer, this.holder).Write(writer);
					((BiffStreamBase)writer).WriteUInt16(this.count);
					((BiffStreamBase)writer).WriteUInt16((this.selectionMode == ObjRecord.ControlRecord.ListRecord.SelectionMode.Single) ? Math.Min((int)this.selection, this.count) : 0);
					// Literal items are written only when there is no fill range and there are
					// items; the option word mirrors the reader's bit layout, with the value
					// source written as 0.
					bool writeItems = this.holder.formula == null && this.count != 0;
					BitPacker bits = default(BitPacker);
					bits.WriteBit(false);
					bits.WriteBit(writeItems);
					bits.WriteBit(false);
					bits.WriteBit(this.noThreeD);
					bits.Write((uint)this.selectionMode, 2);
					bits.SkipWrite(2);
					bits.Write(0, 8);
					((BiffStreamBase)writer).WriteUInt16((int)BitPacker.ToUInt16(bits));
					((BiffStreamBase)writer).WriteUInt16(0);
					if (owner.GetObjType() == ObjType.ComboBox)
					{
						((BiffStreamBase)writer).WriteZeros(2);
						((BiffStreamBase)writer).WriteUInt16((int)this.dropLines);
						((BiffStreamBase)writer).WriteUInt16(0);
						writer.TextBuilder.Clear();
						if ((writer.WriteString(ref writer.TextBuilder) & 1) != 0)
						{
							((BiffStreamBase)writer).WriteZeros(1);
						}
					}
					if (writeItems)
					{
						for (int i = 0; i < this.count; i++)
						{
							writer.TextBuilder.SetText(this.items[i]);
							writer.WriteString(ref writer.TextBuilder);
						}
					}
					// Stored flags are used when they match count; otherwise they are rebuilt from
					// the selection: selection 2 with 3 items writes 0, 1, 0.
					if (this.selectionMode != ObjRecord.ControlRecord.ListRecord.SelectionMode.Single)
					{
						if (this.selectedFlags != null && this.selectedFlags.Length == this.count)
						{
							for (int j = 0; j < this.count; j++)
							{
								writer.WriteByte((int)this.selectedFlags[j]);
							}
						}
						else
						{
							for (int k = 0; k < this.count; k++)
							{
								writer.WriteByte((k == (int)this.selection - 1) ? 1 : 0);
							}
						}
					}
				}
				else
				{
					int selectedIndex;
					int dropStyle;
					int minWidth;
					int optionFlags;
					// Internal lists get a fixed layout instead of their data: AutoFilter lists
					// write 4, drop style 2 (plus 8 while the filter column is on) and width 0;
					// others write 1, 2 and 80. The value source goes out as a byte.
					if (this.valueSource == ObjRecord.ValueSourceKind.AutoFilter)
					{
						int columnIndex = owner.shape.GetClientAnchor().Column();
						Worksheet.AutoFilterImpl.AutoFilterColumn filterColumn = this.worksheet.GetFilterColumn(columnIndex);
						selectedIndex = 4;
						dropStyle = 2;
						if (filterColumn.On)
						{
							dropStyle |= 8;
						}
						minWidth = 0;
					}
					else
					{
						selectedIndex = 1;
						dropStyle = 2;
						minWidth = 80;
					}
					((BiffStreamBase)writer).WriteUInt16(0);
					((BiffStreamBase)writer).WriteUInt16(0);
					((BiffStreamBase)writer).WriteUInt16(selectedIndex);
					optionFlags = 0;
					optionFlags |= 1;
					writer.WriteByte(optionFlags);
					writer.WriteByte((int)(byte)this.valueSource);
					((BiffStreamBase)writer).WriteUInt16(0);
					((BiffStreamBase)writer).WriteUInt16(dropStyle);
					((BiffStreamBase)writer).WriteUInt16(8);
					((BiffStreamBase)writer).WriteUInt16(minWidth);
					writer.TextBuilder.Clear();
					if ((writer.WriteString(ref writer.TextBuilder) & 1) != 0)
					{
						((BiffStreamBase)writer).WriteZeros(1);
					}
				}
				return true;
			}
			/// <summary>
			/// Literal items go into itemLst only when the list has no fill range.
			/// </summary>
			internal void WriteXlsxItems(XmlPartWriter writer)
			{
				if (this.holder.formula == null && this.count > 0)
				{
					writer.WriteStartElement("itemLst");
					for (int i = 0; i < this.count; i++)
					{
						writer.WriteStartElement("item");
						writer.WriteAttribute("val", this.items[i]);
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
			}
			/// <summary>
			/// Writes the VML list fields; literal items follow only without a fill range.
			/// </summary>
			internal void WriteVml(VmlShapeWriter writer)
			{
				((XmlPartWriter)writer).WriteIntTextElement("x", "Sel", (int)this.selection);
				writer.WriteTrueElement("x", "NoThreeD2", this.noThreeD, false);
				writer.WriteTextElement("x", "SelType", ObjRecord.ControlRecord.ListRecord.FormatVmlSelectionMode(this.selectionMode));
				writer.WriteTextElement("x", "LCT", "Normal");
				if (this.holder.formula == null)
				{
					for (int i = 0; i < this.count; i++)
					{
						writer.WriteTextElement("x", "ListItem", this.items[i]);
					}
				}
			}
			/// <summary>
			/// Matches the capitalized names Multi and Extend; anything else is Single.
			/// </summary>
			internal static ObjRecord.ControlRecord.ListRecord.SelectionMode ParseVmlSelectionMode(string text)
			{
				if (!(text == "Multi"))
				{
					if (!(text == "Extend"))
					{
						return ObjRecord.ControlRecord.ListRecord.SelectionMode.Single;
					}
				}
				else
				{
					return ObjRecord.ControlRecord.ListRecord.SelectionMode.Multi;
				}
				return ObjRecord.ControlRecord.ListRecord.SelectionMode.Extended;
			}
			internal static string FormatVmlSelectionMode(ObjRecord.ControlRecord.ListRecord.SelectionMode mode)
			{
				switch (mode)
				{
				case ObjRecord.ControlRecord.ListRecord.SelectionMode.Multi:
					return "Multi";
				case ObjRecord.ControlRecord.ListRecord.SelectionMode.Extended:
					return "Extend";
				default:
					return "Single";
				}
			}
			/// <summary>
			/// Lower-case counterpart of ParseVmlSelectionMode, with extended spelled out.
			/// </summary>
			internal static ObjRecord.ControlRecord.ListRecord.SelectionMode ParseSelectionMode(string text)
			{
				if (!(text == "multi"))
				{
					if (!(text == "extended"))
					{
						return ObjRecord.ControlRecord.ListRecord.SelectionMode.Single;
					}
				}
				else
				{
					return ObjRecord.ControlRecord.ListRecord.SelectionMode.Multi;
				}
				return ObjRecord.ControlRecord.ListRecord.SelectionMode.Extended;
			}
			internal static string FormatSelectionMode(ObjRecord.ControlRecord.ListRecord.SelectionMode mode)
			{
				switch (mode)
				{
				case ObjRecord.ControlRecord.ListRecord.SelectionMode.Multi:
					return "multi";
				case ObjRecord.ControlRecord.ListRecord.SelectionMode.Extended:
					return "extended";
				default:
					return "single";
				}
			}
			private ListRecord(Worksheet sheet) : base(ObjRecord.RecordKind.ListBoxData)
			{
				this.worksheet = sheet;
			}
		}
		/// <summary>
		/// RadioButtonData sub-record: its bytes hold the next button's id (offset 0) and the
		/// first-button flag (offset 2), while the option group and index live in fields set by
		/// SetOptionGroup.
		/// </summary>
		internal class ObjectLinkRecord : ObjRecord.ControlRecord
		{
			private ShapeFactory.ShapeImpl.OverlapGroup group;
			private int index;
			internal ObjectLinkRecord(byte[] data) : base(ObjRecord.RecordKind.RadioButtonData, data)
			{
			}
			/// <summary>
			/// The group's first shape, whose cell link the other buttons use; null without a
			/// group.
			/// </summary>
			internal ShapeFactory.ShapeImpl GetPrimaryShape()
			{
				if (this.group == null)
				{
					return null;
				}
				return this.group.FirstShape;
			}
			internal ShapeFactory.ShapeImpl.OverlapGroup GetGroup()
			{
				return this.group;
			}
			internal void SetGroup(ShapeFactory.ShapeImpl.OverlapGroup value)
			{
				this.group = value;
			}
			internal int GetIndex()
			{
				return this.index;
			}
			internal void SetIndex(int value)
			{
				this.index = value;
			}
			internal void SetSelectedShape(ShapeFactory.ShapeImpl selected)
			{
				if (this.group != null)
				{
					this.group.SetActive(selected);
				}
			}
			/// <summary>
			/// Selects by position through the group; ignored without a group.
			/// </summary>
			internal void SelectIndex(int position)
			{
				if (this.group != null)
				{
					this.group.SetActiveIndex(position);
				}
			}
			/// <summary>
			/// Only the bytes are copied; the clone has no group or index until SetOptionGroup sets
			/// them.
			/// </summary>
			internal override ObjRecord.ControlRecord CloneFor(FormulaCore.CopyContext copier, Worksheet targetSheet)
			{
				return new ObjRecord.ControlRecord.ObjectLinkRecord((byte[])this.data.Clone());
			}
		}
		/// <summary>
		/// Holds text, such as the macro SetMacro stores, in memory only: Write returns false
		/// without writing anything.
		/// </summary>
		internal class TextRecord : ObjRecord.ControlRecord
		{
			private string text;
			internal TextRecord(ObjRecord.RecordKind kind, string text) : base(kind)
			{
				this.text = text;
			}
			internal string GetText()
			{
				return this.text;
			}
			internal override ObjRecord.ControlRecord CloneFor(FormulaCore.CopyContext copier, Worksheet targetSheet)
			{
				return new ObjRecord.ControlRecord.TextRecord(this.GetKind(), this.text);
			}
			internal override bool Write(BiffRecordStream writer, ObjRecord owner)
			{
				return false;
			}
		}
	}
	/// <summary>
	/// Values are written as the type word of the common sub-record.
	/// </summary>
	internal enum ObjType
	{
		Group,
		Line,
		Rectangle,
		Oval,
		Arc,
		Chart,
		Text,
		Button,
		Picture,
		Polygon,
		CheckBox = 11,
		OptionButton,
		EditBox,
		Label,
		DialogBox,
		Spinner,
		ScrollBar,
		ListBox,
		GroupBox,
		ComboBox,
		Comment = 25,
		MSODrawing = 30
	}
	/// <summary>
	/// Option bits of the common sub-record. Default is 1 + 16 + 8192 + 16384 = 24593; LineDefault
	/// drops AutoFill, giving 16401.
	/// </summary>
	[System.Flags]
	internal enum ShapeFlags : ushort
	{
		Locked = 1,
		Printable = 16,
		Internal = 256,
		AutoFill = 8192,
		AutoLine = 16384,
		Default = Locked | Printable | AutoFill | AutoLine,
		LineDefault = Locked | Printable | AutoLine
	}
	/// <summary>
	/// Where an internal list's values come from; ListRecord reads it as eight bits and writes it
	/// as a byte for internal lists.
	/// </summary>
	internal enum ValueSourceKind
	{
		None,
		Regular,
		AutoFilter = 3,
		AutoComplete = 5,
		DataValidation,
		PivotField,
		TotalRow = 9
	}
	/// <summary>
	/// Sub-record kind words in the binary Obj record; End (0) closes the record.
	/// </summary>
	internal enum RecordKind
	{
		End,
		Macro = 4,
		Button = 5,
		GroupMarker = 6,
		ClipboardFormat = 7,
		PictureOptions = 8,
		PictureFormula = 9,
		CheckBoxLink = 10,
		RadioButton = 11,
		ScrollBar = 12,
		Note = 13,
		ScrollBarFormula = 14,
		GroupBoxData = 15,
		EditBoxData = 16,
		RadioButtonData = 17,
		CheckBoxData = 18,
		ListBoxData = 19,
		CheckBoxFormula = 20,
		CommonObject = 21
	}
}
