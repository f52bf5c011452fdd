/// <summary>
/// Counts cells equal to one target value taken from a sheet cell. Initialize copies that cell into
/// this object. For a logical or error value it also stores the packed code; otherwise it leaves
/// int.MinValue, which makes WantsCodes false. Each visit compares a code, or, when the copied
/// value is text, a text, and bumps matchCount on every equal value.
/// </summary>
internal class MatchCounter : FormulaCore.CalcValue, INonNumericValueVisitor
{
	private int matchCount;

	private int targetValue;

	internal int GetMatchCount()
	{
		return this.matchCount;
	}

	internal MatchCounter() : base(false)
	{
	}

	internal void Initialize(Worksheet sheet, int rowIndex, int columnIndex)
	{
		this.matchCount = 0;
		this.targetValue = int.MinValue;
		sheet.TryCopyAt(rowIndex, columnIndex, this, false);
		bool flag = this.IsBool();
		if (flag)
		{
			this.targetValue = CellColumn.EncodeBoolean(this.GetBool());
		}
		else
		{
			bool flag2 = this.IsError();
			if (flag2)
			{
				this.targetValue = CellColumn.EncodeError(this.GetErrorCode());
			}
		}
	}

	public bool WantsCodes()
	{
		return this.targetValue >= 0;
	}

	public bool WantsTexts()
	{
		return this.IsTextValue();
	}

	public void VisitCode(int value)
	{
		bool flag = this.targetValue == value;
		if (flag)
		{
			this.matchCount++;
		}
	}

	public void VisitSharedText(ref CellColumn.ItemRef itemRef)
	{
		bool flag = this.IsTextValue();
		if (flag)
		{
			bool flag2 = itemRef.EqualsText(ref this.dnp);
			if (flag2)
			{
				this.matchCount++;
			}
		}
	}

	public void VisitFormulaText(ref EscapedNameBuffer buffer)
	{
		bool flag = this.IsTextValue();
		if (flag)
		{
			bool flag2 = buffer.TextEquals(ref this.dnp);
			if (flag2)
			{
				this.matchCount++;
			}
		}
	}
}
