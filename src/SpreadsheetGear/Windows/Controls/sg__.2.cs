/*
 * Keeps a named sg_팦.eu node built from context with three preset properties, and 븹(node) copies
 * that node's 뼶 value and 쳠 property set onto another node. sg_섏 keeps these in a map keyed by
 * name.
 */
using RENNOTIA;
using SG.IO.Packaging;
using _sg = SG.sg_문;

namespace SpreadsheetGear.Windows.Controls
{
	internal class sg_섚
	{
		internal sg_섚(sg_썀 context, sg_팦.eu.ev drawing)
		{
			this.shapeNode = new sg_팦.eu(context, null, null,false);
			sg_팼.aea cpVar = shapeNode.쳠();
			cpVar.빏();
			cpVar.븹((sg_팼.뻴)447, 0x00100010u);
			cpVar.븹((sg_팼.뻴)511, 0x00080008u);
			cpVar.븹((sg_팼.뻴)383, 0x00390039u);
		}

		#region Public Properties

		internal string 빚()
		{
			return name;
		}

		internal void 븹(string nmVal)
		{
			name = nmVal;
		}

		internal sg_팦.eu 빏()
		{
			return shapeNode;
		}

		internal sg_팦.뻈 비()
		{
			return 빏().뼶();
		}

		internal void 븹(sg_팦.뻈 value)
		{
			빏().븹(value);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// True only when a name is set and 비() converts to a non-zero byte.
		/// </summary>
		internal bool 븹()
		{
			return (((!string.IsNullOrEmpty(빚())) && ((byte)비() != 0)));
		}

		internal void 븹(sg_팦.eu node)
		{
			node.븹(빏().뼶());
			node.쳠().빏(빏().쳠());
		}
		#endregion

		#region Member

		sg_팦.eu shapeNode;
		string name;

		#endregion
	}
}
