using SpreadsheetGear;
interface sg_䃮<T0>
{
	bool 㪣(T0 A_0);
	int 裷();
}
