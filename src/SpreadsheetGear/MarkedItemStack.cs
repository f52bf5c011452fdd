using System;

#if PUBLIC_SPREADSHEETGEAR
namespace SpreadsheetGear
#else
namespace SpreadsheetGear.Data.Core.ASTStructures
#endif
{
	struct MarkedItemStack
	{
		internal int GetCount()
		{
			return count;
		}

		internal void Push(sg_䢟 item)
		{
			if (item.詝() == 0U)
			{
				int capacity = (this.items == null) ? 0 : this.items.Length;
				if (this.count == capacity)
				{
					sg_䢟[] array = new sg_䢟[System.Math.Max(capacity * 2, 4)];
					if (capacity != 0)
					{
						System.Array.Copy(this.items, array, capacity);
					}
					this.items = array;
				}
				this.items[this.count++] = item;
				item.裷();
			}
		}

		internal void ReleaseAll()
		{
			while (this.count != 0)
			{
				this.count--;
				sg_䢟 item = this.items[this.count];
				this.items[this.count] = null;
				item.親();
			}
		}

		private int count;

		private sg_䢟[] items;
	}
}
