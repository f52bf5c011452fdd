/// <summary>
/// A hash and equality on the base state only, separate from any object Equals override. Values
/// that are equal under 壔 must return the same GetBaseHashCode.
/// </summary>
internal interface IBaseEquatable<T>
{
    int GetBaseHashCode();
    bool BaseEquals(T other);
}

/// <summary>
/// An item that counts the references held on it: 뽔 adds one, 쀉 releases one, 삾 gives the count.
/// </summary>
internal interface IReferenceCounted
{
    void AddRef();
    void ReleaseRef();
    uint 삾();
}
