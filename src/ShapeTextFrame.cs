using System;

using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class ShapeTextFrame : ITextFrame
{
    /// <summary>
    /// Wrapped range of shapes; the getters read element 0 and the setters loop over every element,
    /// so an empty range is never guarded here.
    /// </summary>
    readonly ITextBodySource shapeRange;

    /// <summary>Gets or sets whether the margins of the shape's text are calculated automatically.
    /// </summary>
    public bool AutoMargins {
        get {
             // AutoMargins and AutoSizeDefined both read from property 191, using different values
             // (8 and 2) in the second argument.
             ValidateRead();EnsureTextFrame();return GetShapes()[0].Properties.HasFlag((ShapeProperty.PropertyId)191,8,16);
        }
        set {
            ValidateWrite(); EnsureTextFrame();SharedShapeProperty.SetFlagOnAll((IShapePropertySource)GetShapes(), (ShapeProperty.PropertyId)191, 8, value, (PropertyCategory)2); }
    }

    /// <summary>Gets whether the AutoMargins property is defined for the shape.</summary>
    public bool AutoMarginsDefined {
        get {
             ValidateRead();EnsureTextFrame();return SharedShapeProperty.IsFlagUniform((IShapePropertySource)GetShapes(), (ShapeProperty.PropertyId)191, 8, 16);
        }
    }

    /// <summary>Gets or sets whether the shape's size should be automatically 
    /// adjusted when the shape's text changes.</summary>
    public bool AutoSize {
        get {
             ValidateRead();EnsureTextFrame();return GetShapes()[0].Properties.FitShapeToText;
        }
        set {
            ValidateWrite(); EnsureTextFrame();IShapeList shapes = GetShapes();
            for (int i = 0; i < shapes.Count; i++)
            {
                // Each shape is notified right after its own AutoSize flag changes, not once for
                // the whole range.
                ShapeFactory.ShapeImpl p = shapes[i]; p.Properties.FitShapeToText = value; p.OnPropertyChanged(PropertyCategory.Layout);
            }
        }
    }

    /// <summary>Gets whether the AutoSize property is defined for the shape.</summary>
    public bool AutoSizeDefined {get {
             ValidateRead();EnsureTextFrame();return SharedShapeProperty.IsFlagUniform((IShapePropertySource)GetShapes(), (ShapeProperty.PropertyId)191, 2, 16);
        }
    }

    internal void ValidateRead() { shapeRange.CheckRead(); }

    internal void ValidateUnlocked() { shapeRange.CheckWrite(); }

    internal void ValidateWrite(bool layoutChanged = true) { shapeRange.CheckTextWrite(layoutChanged); }

    /// <summary>
    /// The stored margin value is converted to points on read; SetMargin applies the matching
    /// conversion on write.
    /// </summary>
    double GetMargin(ShapeProperty.PropertyId propertyId) { EnsureTextFrame(); return ShapeProperty.EmuToPoints(GetShapes()[0].Properties[propertyId].UIntValue); }

    void SetMargin(ShapeProperty.PropertyId propertyId, double marginValue) {EnsureTextFrame();SharedShapeProperty.SetOnAll((IShapePropertySource)GetShapes(),propertyId, ShapeProperty.PointsToEmu(marginValue), (PropertyCategory)2); }

    bool IsPropertyDefined(ShapeProperty.PropertyId propertyId) {EnsureTextFrame();return SharedShapeProperty.IsUniform((IShapePropertySource)GetShapes(),propertyId); }

    /// <summary>Gets or sets the margin between the shape's top edge and text box's top
    /// edge expressed in points.</summary>
    public double MarginTop {
        get {
             ValidateRead(); return GetMargin((ShapeProperty.PropertyId)130);
        }
        set {
            ValidateWrite(); SetMargin((ShapeProperty.PropertyId)130,value);
        }
    }

    /// <summary>Gets whether the MarginTop property is defined for the shape.</summary>
    public bool MarginTopDefined {
        get {
             ValidateRead(); return IsPropertyDefined((ShapeProperty.PropertyId)130);
        }
    }

    /// <summary>Gets or sets the margin between the shape's left edge and text box's left
    /// edge expressed in points.</summary>
    public double MarginLeft {
        get {
             ValidateRead(); return GetMargin((ShapeProperty.PropertyId)129);
        }
        set {
            ValidateWrite(); SetMargin((ShapeProperty.PropertyId)129,value);
        }
    }

    /// <summary>Gets whether the MarginLeft property is defined for the shape.</summary>
    public bool MarginLeftDefined {
        get {
             ValidateRead(); return IsPropertyDefined((ShapeProperty.PropertyId)129);
        }
    }

    /// <summary>Gets or sets the margin between the shape's bottom edge and text box's bottom
    /// edge expressed in points.</summary>
    public double MarginBottom {
        get {
             ValidateRead(); return GetMargin((ShapeProperty.PropertyId)132);
        }
        set {
             ValidateWrite(); SetMargin((ShapeProperty.PropertyId)132,value);}
    }

    /// <summary>Gets whether the MarginBottom property is defined for the shape.</summary>
    public bool MarginBottomDefined {
        get {
             ValidateRead(); return IsPropertyDefined((ShapeProperty.PropertyId)132);
        }
    }

    /// <summary>Gets or sets the margin between the shape's right edge and text box's right
    /// edge expressed in points.</summary>
    public double MarginRight {
        get {
             ValidateRead(); return GetMargin((ShapeProperty.PropertyId)131);
        }
        set {
             ValidateWrite(); SetMargin((ShapeProperty.PropertyId)131,value);
        }
    }

    /// <summary>Gets whether the MarginRight property is defined for the shape.</summary>
    public bool MarginRightDefined {
        get {
             ValidateRead(); return IsPropertyDefined((ShapeProperty.PropertyId)131);
        }
    }

    /// <summary>Gets or sets the horizontal alignment of the shape's text.</summary>
    public HAlign HorizontalAlignment {
        get {
             ValidateRead();EnsureTextFrame();return GetTextBody(0).HorizontalAlignment;
        }
        set {
            ValidateWrite();EnsureTextFrame();
            for (int i = 0; i < shapeRange.Count; i++)
                GetTextBody(i).HorizontalAlignment = value; shapeRange.NotifyChanged(ShapeChange.Text);
        }
    }
    internal TextBody GetTextBody(int index){ return shapeRange.GetTextBody(index);}

    /// <summary>Gets whether the HorizontalAlignment property is defined for the shape.</summary>
    public bool HorizontalAlignmentDefined {
        get {
             ValidateRead();EnsureTextFrame();HAlign ha = GetTextBody(0).HorizontalAlignment;
            // Defined means every shape agrees. The loop starts at 1 because shape 0 is the
            // reference, so a range of one shape is always defined.
            for (int i = 1; i < shapeRange.Count; i++) if (ha != GetTextBody(i).HorizontalAlignment) return false;
            return true;
        }
    }

    /// <summary>Gets or sets whether the shape's text is locked (protected against editing).</summary>
    public bool LockText {
        get {
             ValidateRead(); EnsureTextFrame(); return GetTextBody(0).LockText;
        }
        set {
             // This setter checks with ValidateUnlocked instead of ValidateWrite, so changing the
             // lock flag passes a different check from the other setters.
             ValidateUnlocked(); EnsureTextFrame();
            for (int i = 0; i < shapeRange.Count; i++)
                GetTextBody(i).LockText = value; shapeRange.NotifyChanged(ShapeChange.Locks);
        }
    }

    /// <summary>Gets whether the LockText property is defined for the shape.</summary>
    public bool LockTextDefined {
        get {
             ValidateRead(); EnsureTextFrame(); bool t = GetTextBody(0).LockText;
            // Same rule as HorizontalAlignmentDefined: false as soon as any shape's lock flag
            // differs from the first shape's.
            for (int i = 1; i < shapeRange.Count; i++) if (t != GetTextBody(i).LockText) return false;
            return true;
        }
    }

    /// <summary>Gets or sets the shape's text orientation.</summary>
    public TextOrientation Orientation {
        get {
             ValidateRead();EnsureTextFrame();return GetTextBody(0).Orientation;
        }
        set {
             ValidateWrite(); EnsureTextFrame();
            // The count is read once into i before the loop starts. The single notification after
            // the loop follows the same pattern as HorizontalAlignment.
            for (int i = shapeRange.Count,j = 0; j < i; j++) GetTextBody(j).Orientation = value; shapeRange.NotifyChanged(ShapeChange.Text);
        }
    }

    /// <summary>Gets whether the Orientation property is defined for the shape.</summary>
    public bool OrientationDefined { get { ValidateRead(); EnsureTextFrame(); return SharedShapeProperty.IsUniform((IShapePropertySource)GetShapes(),(ShapeProperty.PropertyId)136); } } 

    /// <summary>Gets or sets the vertical alignment of the shape's text.</summary>
    public VAlign VerticalAlignment {
        get {
             ValidateRead();EnsureTextFrame();return GetTextBody(0).VerticalAlignment;
        }
        set {
             ValidateWrite(); EnsureTextFrame();
            for (int i = 0; i < shapeRange.Count; i++)
                GetTextBody(i).VerticalAlignment = value; shapeRange.NotifyChanged(ShapeChange.Text);
        }
    }

    /// <summary>Gets whether the VerticalAlignment property is defined for the shape.</summary>
    public bool VerticalAlignmentDefined {
        get {
             ValidateRead();EnsureTextFrame();VAlign va = GetTextBody(0).VerticalAlignment;
            // Same agreement check as HorizontalAlignmentDefined, applied to vertical alignment.
            for (int i = 1; i < shapeRange.Count; i++) if (va != GetTextBody(i).VerticalAlignment) return false;
            return true;
        }
    }

    /// <summary>Gets the text in the ITextFrame.</summary>
    public ICharacters Characters {
        get {
             // Single-shape only: a text run from one shape cannot stand for several. The length
             // of 32767 makes the range reach up to the end of the text.
             ValidateRead();EnsureTextFrame();EnsureSingleShape(); return new CharacterRange(GetTextBody(0),0,32767,this);
        }
    }

    /// <summary>Returns a subset of the characters from the text in the ITextFrame.</summary>
    /// <param name="start">The zero based character position to start from.</param>
    /// <param name="length">The number of characters to return.</param>
    /// <returns>An ICharacters object.</returns>
    public ICharacters GetCharacters(int start, int length) {
        ValidateRead();EnsureTextFrame();EnsureSingleShape(); return new CharacterRange(GetTextBody(0),start,length,this);
    }

    /// <summary>
    /// The range is held, not copied, so changes to it show through this frame.
    /// </summary>
    internal ShapeTextFrame(ITextBodySource source) { this.shapeRange = source; }
    void EnsureSingleShape() {
        if (shapeRange.Count != 1)
            throw new System.InvalidOperationException("Invalid operation for IShapeRange with multiple shapes.");
    }

    /// <summary>
    /// Every text member calls this before touching text bodies, so any check it performs covers
    /// all of them.
    /// </summary>
    internal void EnsureTextFrame() {}

    /// <summary>
    /// Margin, AutoSize and AutoMargins access need the range as an IShapeList; any other range type throws
    /// InvalidOperationException with no message.
    /// </summary>
    IShapeList GetShapes(){IShapeList shapes = shapeRange as IShapeList; if(shapes!=null) return shapes; throw new System.InvalidOperationException();}
}

/// <summary>
/// One shape property across every shape of a source: it is defined when all the shapes hold the
/// same value, and a write sets it on each shape and tells that shape what kind of property changed.
/// </summary>
internal static class SharedShapeProperty
{
    internal static bool IsUniform(IShapePropertySource source, ShapeProperty.PropertyId id)
    {
        uint value = source[0][id].RawValue;
        for (int i = 1; i < source.Count; i++) if (source[i][id].RawValue != value) return false;
        return true;
    }

    internal static bool IsFlagUniform(IShapePropertySource source, ShapeProperty.PropertyId id, uint flag, uint defaultBits)
    {
        bool value = source[0].HasFlag(id, flag, defaultBits);
        for (int i = 1; i < source.Count; i++) if (source[i].HasFlag(id, flag, defaultBits) != value) return false;
        return true;
    }

    internal static void SetOnAll(IShapePropertySource source, ShapeProperty.PropertyId id, uint value, PropertyCategory category)
    {
        for (int i = 0; i < source.Count; i++) { source[i].SetUInt(id, value); source[i].Shape.OnPropertyChanged(category); }
    }

    internal static void SetFlagOnAll(IShapePropertySource source, ShapeProperty.PropertyId id, uint flag, bool value, PropertyCategory category)
    {
        for (int i = 0; i < source.Count; i++) { source[i].SetFlag(id, flag, value); source[i].Shape.OnPropertyChanged(category); }
    }
}
