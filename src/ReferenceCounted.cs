/// <summary>
/// A hash and equality on the base state only, separate from any object Equals override. Values
/// that are equal under 壔 must return the same GetBaseHashCode.
/// </summary>
internal interface 糣<T>
{
    int GetBaseHashCode();
    bool 壔(T other);
}

/// <summary>
/// An item that counts the references held on it: 뽔 adds one, 쀉 releases one, 삾 gives the count.
/// </summary>
internal interface 覝
{
    void 뽔();
    void 쀉();
    uint 삾();
}

/// <summary>
/// A pooled item with its slot index (ushort.MaxValue while it has none) and the shared value that
/// stands for it.
/// </summary>
internal abstract class 詒<T> : 綘<T> where T : class, 糣<T>
{
    internal ushort 삾 = ushort.MaxValue;
    internal T 셳;

    internal int 뽔()
    {
        return 삾;
    }

    internal void 뽔(int index)
    {
        삾 = (ushort)index;
    }
}
