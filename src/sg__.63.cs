/// <summary>
/// Interface with one void member taking ame, object and sg_ꂽ.
/// </summary>
interface sg_驲
{
	void 裷(ame A_0, object A_1, sg_ꂽ A_2);
}
