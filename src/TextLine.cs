/// <summary>
/// Mutable record for one line of text during layout: its start, end and length indices, measured
/// width and height, the font used, and a new-line flag. HasStart tests the start index against -1.
/// </summary>
internal class TextLine
{
	private TextFormat format;

	private bool isNew;

	private int endIndex;

	private float lineWidth;

	private int startIndex;

	private ConcreteFont font;

	private int length;

	private float height;

	internal TextFormat Format()
	{
		return this.format;
	}

	internal bool HasStart()
	{
		return this.StartIndex() >= 0;
	}

	internal bool IsNew()
	{
		return this.isNew;
	}

	internal void SetIsNew(bool value)
	{
		this.isNew = value;
	}

	internal int EndIndex()
	{
		return this.endIndex;
	}

	internal void SetEndIndex(int value)
	{
		this.endIndex = value;
	}

	internal float LineWidth()
	{
		return this.lineWidth;
	}

	internal void SetLineWidth(float value)
	{
		this.lineWidth = value;
	}

	internal int StartIndex()
	{
		return this.startIndex;
	}

	internal void SetStartIndex(int value)
	{
		this.startIndex = value;
	}

	internal ConcreteFont Font()
	{
		return this.font;
	}

	internal void SetFont(ConcreteFont value)
	{
		this.font = value;
	}

	internal int Length()
	{
		return this.length;
	}

	internal void SetLength(int value)
	{
		this.length = value;
	}

	internal float Height()
	{
		return this.height;
	}

	internal void SetHeight(float value)
	{
		this.height = value;
	}

	/// <summary>
	/// Clears only the start index, so HasStart becomes false while the other fields keep their
	/// values.
	/// </summary>
	internal void Reset()
	{
		this.SetStartIndex(-1);
	}

	/// <summary>
	/// Sets the indices to -1, the sizes to 0 and the font to null, and sets isNew to true.
	/// </summary>
	internal void Initialize()
	{
		int index;
		this.SetLength(index = -1);
		this.SetEndIndex(index);
		this.SetStartIndex(index);
		float size;
		this.SetHeight(size = 0f);
		this.SetLineWidth(size);
		this.SetFont(null);
		this.SetIsNew(true);
	}
}
