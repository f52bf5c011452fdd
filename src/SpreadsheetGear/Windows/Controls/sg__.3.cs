/*
 * Holds mutable state made of five sg_쓸 references (first, second, source, target, parent) and
 * five flags, each reached through a getter and a setter. The two reset overloads of 빥 differ in
 * scope: the sg_쓸 one starts over from a new source, and the bool one sets active and clears every
 * reference. pending is cleared only by 뺧() or its setter.
 */
using RENNOTIA;
using SG.IO.Packaging;
using _sg = SG.sg_문;

namespace SpreadsheetGear.Windows.Controls
{
	internal class sg_섥
	{
		#region Public Properties

		#region Top Down Bounding Rect.

		/// <summary>
		/// active, resolved, pending and complete keep their values, and only the references and
		/// changed are reset, so source is the only reference left set.
		/// </summary>
		internal void 빥(sg_쓸 value)
		{
			source = value;
			target = null;
			parent = null;
			first = second = null;
			changed = false;
		}

		internal void 뺧()
		{
			pending = false;
		}

		#endregion

		#region Bottom Up Bounding Rect.

		/// <summary>
		/// Clears all five references and every flag except pending, so source ends null as well.
		/// </summary>
		internal void 빥(bool value)
		{
			active = value;
			complete = false;
			resolved = changed = false;
			parent = null;
			first = second = source = target = null;
		}

		internal bool 뺜()
		{
			return active;
		}

		internal bool 뺑()
		{
			return changed;
		}

		internal void 빚(bool value)
		{
			changed = value;
		}

		internal bool 뺆()
		{
			return resolved;
		}

		internal void 빏(bool value)
		{
			resolved = value;
		}

		internal bool 빻()
		{
			return pending;
		}

		internal void 비(bool value)
		{
			pending = value;
		}

		internal bool 빰()
		{
			return complete;
		}

		internal void 븹(bool value)
		{
			complete = value;
		}

		internal sg_쓸 빥()
		{
			return source;
		}

		internal sg_쓸 빚()
		{
			return target;
		}

		internal void 빚(sg_쓸 value)
		{
			target = value;
		}

		internal sg_쓸 빏()
		{
			return parent;
		}

		internal void 빏(sg_쓸 value)
		{
			parent = value;
		}

		internal sg_쓸 비()
		{
			return first;
		}

		internal void 비(sg_쓸 value)
		{
			first = value;
		}

		internal sg_쓸 븹()
		{
			return second;
		}

		internal void 븹(sg_쓸 value)
		{
			second = value;
		}
		#endregion

		#endregion

		#region Members

		sg_쓸 first;
		sg_쓸 second;
		sg_쓸 source;
		sg_쓸 target;
		sg_쓸 parent;

		bool active;
		bool changed;
		bool resolved;
		bool pending;
		bool complete;

		#endregion
	}
}
