/*
 * Groups consecutive calls into runs. yd.븹(sg_쩗, float) extends the last run when the pen and the
 * float both match, otherwise it opens a run starting at the current call count. yd.븹(sg_쌉<sg_쩢>)
 * then gives one point array to every run opened since the previous flush and restarts the count.
 * yd.븹(sg_짞, sg_쪃) draws all runs in order.
 */
using System.Runtime.CompilerServices;

internal class sg_쪺
{
	private sg_쩗 enq;

	private sg_쩢[] enr;

	private int ens;

	private int ent;

	private float 빥;

	[SpecialName]
	internal bool 빚()
	{
		return 빥 != 0f;
	}

	[SpecialName]
	internal int 빏()
	{
		return ens;
	}

	[SpecialName]
	internal void 비(int A_0)
	{
		ens = A_0;
	}

	[SpecialName]
	internal void 븹(int A_0)
	{
		ent = A_0;
	}

	[SpecialName]
	internal sg_쩗 비()
	{
		return enq;
	}

	[SpecialName]
	internal void 븹(sg_쩗 A_0)
	{
		enq = A_0;
	}

	[SpecialName]
	internal void 븹(sg_쩢[] A_0)
	{
		enr = A_0;
	}

	[SpecialName]
	internal float 븹()
	{
		return 빥;
	}

	[SpecialName]
	internal void 븹(float A_0)
	{
		빥 = A_0;
	}

	internal void 븹(sg_짞 A_0, sg_쪃 A_1)
	{
		// A nonzero float selects the A_0.븹 overload that also takes that float and A_1; otherwise
		// Lines receives one more than the run's count.
		if (this.빚())
		{
			A_0.븹(enq, enr, ent, ens, 빥, A_1);
		}
		else
		{
			A_0.Lines(enq, enr, ent, ens + 1);
		}
	}

	internal class yd
	{
		private sg_쌉<sg_쪺> enu;

		private sg_쪺 env;

		private int 빏;

		private int 빚;

		internal yd()
		{
			enu = new sg_쌉<sg_쪺>();
		}

		[SpecialName]
		internal int 비()
		{
			return enu.빰();
		}

		internal void 븹(sg_쩗 A_0, float A_1)
		{
			// sg_쥚.븹 decides whether the two pens match; the float has to be exactly equal.
			if (env != null && sg_쥚.븹(env.비(), A_0) && env.븹() == A_1)
			{
				sg_쪺 sg_쪺 = env;
				int num = sg_쪺.빏();
				sg_쪺.비(num + 1);
			}
			else
			{
				sg_쪺 sg_쪺2 = new sg_쪺();
				enu.빚(sg_쪺2);
				sg_쪺2.븹(A_0);
				sg_쪺2.븹(A_1);
				sg_쪺2.비(1);
				sg_쪺2.븹(빚);
				env = sg_쪺2;
			}
			빚++;
		}

		internal void 븹(sg_쌉<sg_쩢> A_0)
		{
			sg_쩢[] array = null;
			for (int i = 빏; i < 비(); i++)
			{
				if (array == null)
				{
					// The array is fetched only once per flush, and only when at least one run is
					// still unflushed.
					array = A_0.비();
				}
				enu[i].븹(array);
			}
			빏 = 비();
			빚 = 0;
			env = null;
		}

		internal void 븹(sg_짞 A_0, sg_쪃 A_1)
		{
			for (int i = 0; i < 비(); i++)
			{
				enu[i].븹(A_0, A_1);
			}
		}

		internal void 븹()
		{
			enu.빚();
			env = null;
			빚 = 0;
			빏 = 0;
		}
	}
}
