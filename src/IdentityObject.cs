/// <summary>
/// Routes Equals and GetHashCode to object's reference-based defaults; IdentityHashCode keeps that
/// hash even where a subclass overrides GetHashCode.
/// </summary>
internal class IdentityObject {
    protected IdentityObject() {
    }

    // Methods
    public int IdentityHashCode() {
        return base.GetHashCode();
    }

    public override bool Equals(object obj) {
        return base.Equals(obj);
    }

    public override int GetHashCode() {
        return base.GetHashCode();
    }
}
