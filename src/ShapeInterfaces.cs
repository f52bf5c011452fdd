/// <summary>
/// A node of the drawing tree (the shape factory, a shape, a chart format) that knows its style
/// and workbook and hears about property changes.
/// </summary>
internal interface IDrawingNode
{
	ShapeStyle GetStyle();

	坪 GetWorkbook();

	void MarkUnsupported();

	void OnPropertyChanged(PropertyCategory category);
}

/// <summary>
/// One or more shapes seen as a list; IsShape is true for a single shape and false for a range.
/// </summary>
internal interface IShapeList
{
	ShapeFactory.ShapeImpl this[int index] { get; }

	int Count { get; }

	bool IsShape { get; }

	void NotifyChanged(ShapeChange change);
}

/// <summary>
/// The property lists of one or more shapes, with the checks to run before reading or writing
/// them.
/// </summary>
internal interface IShapePropertySource
{
	ShapeProperty.ShapePropertyList this[int index] { get; }

	int Count { get; }

	ShapeStyle GetStyle();

	坪 GetWorkbook();

	void CheckRead();

	void CheckWrite();
}

/// <summary>
/// The text bodies of one or more shapes, with the checks to run before reading or changing
/// them.
/// </summary>
internal interface ITextBodySource
{
	TextBody GetTextBody(int index);

	int Count { get; }

	void CheckRead();

	void CheckWrite();

	void CheckTextWrite(bool value);

	void NotifyChanged(ShapeChange change);
}
