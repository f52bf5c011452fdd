/// <summary>
/// Lookup key for a font built from name, style, size, scale and Kind. Equals passes the names to
/// comparer.븹 and compares the other fields exactly. GetHashCode truncates Size and Scale to int,
/// so 10.5 and 10.9 share a hash yet stay unequal.
/// </summary>
internal class FontKey {
    internal sg_웜 comparer;
    internal string Name;
    internal sg_죀 Style;
    internal double Size;
    internal double Scale;
    internal sg_컄 Kind;

    public override int GetHashCode() {
        return sg_앱.븹(this.Name.GetHashCode(), (int)this.Kind, (int)this.Style, (int)this.Scale, (int)this.Size);
    }

    public override bool Equals(object obj) {
        FontKey other = obj as FontKey;
        return other != null && this.comparer.븹(other.Name, this.Name) && other.Kind == this.Kind && other.Style == this.Style && other.Size == this.Size && other.Scale == this.Scale;
    }

    /// <summary>
    /// Set leaves Kind untouched; the copy constructor assigns it first.
    /// </summary>
    internal void Set(sg_웜 comparer, string name, sg_죀 style, double size, double scale) {
        this.comparer = comparer;
        this.Name = name;
        this.Style = style;
        this.Size = size;
        this.Scale = scale;
    }

    internal FontKey() {
        this.Kind = sg_컄.븹;
    }

    internal FontKey(FontKey source) {
        this.Kind = source.Kind;
        this.Set(source.comparer, source.Name, source.Style, source.Size, source.Scale);
    }
}
