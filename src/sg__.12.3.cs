/*
 * Generic interface with a bool member taking a T0 and an int member.
 */
using SpreadsheetGear;
interface sg_䃮<T0>
{
	bool 㪣(T0 other);
	int 裷();
}
