/*
 * Wraps one sheet with its window info inside an owning sg_橰 and activates it. The async 査 does
 * nothing when this item is already the owner's selection. Otherwise it may ask the owner's sg_槨
 * for a boolean verdict. If allowed, it becomes the selection, calls the listener, switches the
 * active sheet if needed, and makes a final 视 call. A refusal produces only an outro call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;
using SpreadsheetGear;

	internal class sg_機
	{
		private sg_橰 owner;

		private ISheet sheet;

		private IWorksheetWindowInfo worksheetWindowInfo;

		private sg_檁 tabEntry;

		[SpecialName]
		internal bool 査()
		{
			ISheet activeSheet = 桐().ActiveSheet;
			// Sheets are compared by index, so the sheet counts as active when the window's active
			// sheet has the same position.
			return activeSheet != null && activeSheet.Index == 栝().Index;
		}

		[SpecialName]
		internal bool 栌()
		{
			return 桲().査() == this;
		}

		[SpecialName]
		internal ISheet 栝()
		{
			return sheet;
		}

		[SpecialName]
		internal IWorksheetWindowInfo 栮()
		{
			return worksheetWindowInfo;
		}

		[SpecialName]
		internal IWorkbook 栿()
		{
			if (sheet == null)
			{
				return null;
			}
			return 栝().Workbook;
		}

		[SpecialName]
		internal IWorkbookWindowInfo 桐()
		{
			return 梃().査();
		}

		[SpecialName]
		internal sg_槨 桡()
		{
			return 桲().栝();
		}

		[SpecialName]
		internal sg_橰 桲()
		{
			return owner;
		}

		[SpecialName]
		internal sg_檁 梃()
		{
			return tabEntry;
		}

		internal async Task 査(sg_芾 A_0, bool A_1)
		{
			if (!栌())
			{
				// When A_1 is false, the listener's verdict is not requested at all.
				if (!A_1 || await sg_苏.査<bool>(桡().査(A_0, 栝(), 桲().査(this))))
				{
					桲().栌(this);
					await sg_苏.栌(桡().査(A_0, 栿()));
					// The active sheet is assigned only when it differs, and the assignment is
					// bracketed by demoPart and intro calls on the listener.
					if (!査())
					{
						桡().査(sg_棩.demoPart);
						桐().ActiveSheet = 栝();
						桡().査(sg_棩.intro);
					}
					await sg_苏.栌(桡().査(A_0, sg_棺.视));
				}
				else
				{
					await sg_苏.栌(桡().査(A_0, sg_棺.outro));
				}
			}
		}

		internal void 梔()
		{
			if (梃() != null)
			{
				梃().栌();
			}
			栮();
		}
	}
