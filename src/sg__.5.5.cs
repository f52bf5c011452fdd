/*
 * Pairs a handle with its sg_灻 owner, and 栌 passes the handle back to the owner's 査.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

	internal class sg_檁
	{
		private sg_灻.jg handle;

		private sg_灻 owner;

		[SpecialName]
		internal sg_灻.jg 査()
		{
			return handle;
		}

		internal void 栌()
		{
			owner.査(査());
		}
	}
