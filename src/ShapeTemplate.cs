/// <summary>
/// Named reusable shape. Its type and properties are copied onto shapes that refer to it.
/// </summary>
internal class ShapeTemplate
{
    private ShapeFactory.ShapeImpl shape;
    private string name;
    internal ShapeTemplate(DrawingContext context, ShapeFactory.ShapeImpl.ShapeCollection shapes)
    {
        // The backing shape has no parent, and the shapes argument goes unused. Its properties are
        // cleared and then seeded with fixed fill, line and geometry boolean defaults, so
        // templates never inherit other defaults.
        this.shape = new ShapeFactory.ShapeImpl(context, null, null, false);
        ShapeProperty.ShapePropertyList properties = this.shape.Properties;
        properties.Clear();
        properties.SetValue(ShapeProperty.ShapePropertyId.FillStyleBooleanProperties, 1048592U);
        properties.SetValue(ShapeProperty.ShapePropertyId.LineStyleBooleanProperties, 524296U);
        properties.SetValue(ShapeProperty.ShapePropertyId.GeometryBooleanProperties, 3735609U);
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
    internal ShapeFactory.ShapeType GetShapeType()
    {
        return this.GetShape()._Type;
    }
    internal void SetShapeType(ShapeFactory.ShapeType type)
    {
        this.GetShape()._Type = type;
    }
    /// <summary>
    /// Counts as defined only once it has a non-empty name and a type other than the enum's
    /// default.
    /// </summary>
    internal bool IsDefined()
    {
        return (!string.IsNullOrEmpty(this.GetName()) && this.GetShapeType() != default(ShapeFactory.ShapeType));
    }
    /// <summary>
    /// The target's type is overwritten and the template's properties are copied into the target's
    /// property list.
    /// </summary>
    internal void ApplyTo(ShapeFactory.ShapeImpl target)
    {
        target._Type = this.GetShape()._Type;
        target.Properties.CopyFrom(this.GetShape().Properties);
    }
}
