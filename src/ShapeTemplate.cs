/// <summary>
/// Named reusable shape. Its type and properties are copied onto shapes that refer to it.
/// </summary>
internal class ShapeTemplate
{
    private ShapeFactory.ShapeImpl shape;
    private string name;
    internal ShapeTemplate(Worksheet context, ShapeFactory.ShapeImpl.ShapeCollection shapes)
    {
        // The backing shape has no parent, and the shapes argument goes unused. Its properties are
        // marked as read from properties (so the shapes it is copied onto take their fill and line
        // from what is read) and then seeded with fixed fill, line and geometry boolean defaults.
        this.shape = new ShapeFactory.ShapeImpl(context, null, null, false);
        ShapeProperty.ShapePropertyList properties = this.shape.Properties;
        properties.ResetToProperties();
        properties.SetUInt(ShapeProperty.PropertyId.FillBooleans, 1048592U);
        properties.SetUInt(ShapeProperty.PropertyId.LineBooleans, 524296U);
        properties.SetUInt(ShapeProperty.PropertyId.GeometryBooleans, 3735609U);
    }
    internal string GetName()
    {
        return name;
    }
    internal void SetName(string value)
    {
        name = value;
    }
    internal ShapeFactory.ShapeImpl GetShape()
    {
        return this.shape;
    }
    internal ShapeFactory.ShapeCode GetShapeType()
    {
        return this.GetShape()._type;
    }
    internal void SetShapeType(ShapeFactory.ShapeCode type)
    {
        this.GetShape()._type = type;
    }
    /// <summary>
    /// Counts as defined only once it has a non-empty name and a type other than the enum's
    /// default.
    /// </summary>
    internal bool IsDefined()
    {
        return (!string.IsNullOrEmpty(this.GetName()) && this.GetShapeType() != default(ShapeFactory.ShapeCode));
    }
    /// <summary>
    /// The target's type is overwritten and the template's properties are copied into the target's
    /// property list.
    /// </summary>
    internal void ApplyTo(ShapeFactory.ShapeImpl target)
    {
        target._type = this.GetShape()._type;
        target.Properties.CopyFrom(this.GetShape().Properties);
    }
}
