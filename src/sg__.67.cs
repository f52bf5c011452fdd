/// <summary>
/// Extends sg_馿 and sg_餌 with four more void members.
/// </summary>
interface sg_鲋 : sg_馿, sg_餌
{
	void 詝();

	void 裷(string A_0);
	void 裷(object A_0, sg_ꂽ A_1);
	void 謐();

}
