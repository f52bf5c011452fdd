#if !PUBLIC_SPREADSHEETGEAR
using SpreadsheetGear.Data.Core.ASTStructures;
using SpreadsheetGear.Data.Core.Formatting;
using SpreadsheetGear.Data.Utility;
#endif
namespace SpreadsheetGear.Data.Core
{
	abstract class LinkedNodeBase<T> : sg_䆡<T> where T : LinkedNodeBase<T>, sg_䃮<T>, sg_䢟, sg_䟬
	{
		internal virtual void ClearMark()
		{
			IsMarked = false;
		}

		internal int GetLevel()
		{
			return Level;
		}

		internal void SetLevel(int level)
		{
			Level = (ushort)level;
		}

		internal abstract void Attach(T node);

		internal uint Key;

		internal bool IsMarked;

		internal ushort Level;

		internal T Next;
	}
}
