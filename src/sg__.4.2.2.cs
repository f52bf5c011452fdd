/// <summary>
/// Collects raw values into the inherited buffer. 껽 reads the current length from 첿(), raises it by
/// A_2 through 죜, and writes each 툰() into the new tail of 춆().
/// </summary>
internal class sg_畷 : sg_䭽<double>, sg_牛
{
	internal void 쐲(long A_0)
	{
		쓹(A_0);
	}

	public void 굯(double A_0)
	{
		base.쐲(A_0);
	}

	public void 긶(double[] A_0, int A_1, int A_2)
	{
		쐲(A_0, A_1, A_2);
	}

	public void 껽(sg_杹.na[] A_0, int A_1, int A_2)
	{
		int num = 첿();
		죜(첿() + A_2);
		double[] array = 춆();
		for (int i = 0; i < A_2; i++)
		{
			array[num + i] = A_0[A_1 + i].툰();
		}
	}
}
