/// <summary>
/// Equality is object identity, and GetBaseHashCode returns the identity hash even when a subclass
/// overrides GetHashCode.
/// </summary>
internal class IdentityObject {
	protected IdentityObject() { }
	public int GetBaseHashCode() {
		return base.GetHashCode();
	}
	public override bool Equals(object obj) {
		return base.Equals(obj);
	}
	public override int GetHashCode() {
		return base.GetHashCode();
	}
}
