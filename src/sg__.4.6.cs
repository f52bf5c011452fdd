/*
 * Holds a list of sg_機 items and the selected one for an sg_槨 owner. Selecting a different
 * non-null item calls that item's 梔 when the owner's 桲 is true. Re-selecting the current item does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

	[DefaultMember("Item")]
	internal class sg_橰
	{
		private sg_槨 owner;

		private sg_機 selected;

		private List<sg_機> items;

		[SpecialName]
		internal sg_機 査()
		{
			return selected;
		}

		[SpecialName]
		internal List<sg_機> 栌()
		{
			return items;
		}

		[SpecialName]
		internal sg_槨 栝()
		{
			return owner;
		}

		internal int 査(sg_機 A_0)
		{
			return items.IndexOf(A_0);
		}

		internal void 栌(sg_機 A_0)
		{
			if (selected != A_0)
			{
				selected = A_0;
				if (A_0 != null && 栝().桲())
				{
					A_0.梔();
				}
			}
		}
	}
