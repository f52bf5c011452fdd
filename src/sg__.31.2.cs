/// <summary>
/// Four delegate types taking ref arguments, plus an interface with one method.
/// </summary>
internal delegate 裷 sg_栖<裷>(sg_樯 A_0, ref kd.mi A_1);
internal delegate void sg_棉(sg_樯 A_0, ref kd.mi A_1);
internal delegate void sg_旽(ref sg_殕 A_0);
internal delegate void sg_楼(ref xz.yd A_0);
internal interface sg_廿
{
	void 娚();
}
