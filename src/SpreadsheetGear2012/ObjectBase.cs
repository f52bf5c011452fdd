/*
 * A base class with reference equality whose GetBaseHashCode returns the identity hash even when a
 * subclass overrides GetHashCode.
 */
namespace SpreadsheetGear2012
{
	internal class ObjectBase
	{
		protected ObjectBase()
		{
		}

		public int GetBaseHashCode()
		{
			return base.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
