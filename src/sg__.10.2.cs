/*
 * yg keeps an angle eoy and a length eoz, built from or turned back into sg_쩭 and sg_쩢 components.
 * The static helpers turn degrees into radians (180 gives pi), wrap an angle around zero and
 * number its quarter turn.
 */
using System;
using System.Runtime.CompilerServices;

internal static class sg_쬝
{
	internal struct yg
	{
		private double eoy;

		private double eoz;

		internal yg(double A_0, double A_1)
		{
			eoy = A_0;
			eoz = A_1;
		}

		internal yg(sg_쩭 A_0)
		{
			// Length is the root of the summed squares of 빏() and 비(), and the angle is Atan2(비(),
			// 빏()); a 빏() of 0 and a 비() of 2 give length 2 and angle pi/2.
			eoz = Math.Sqrt(A_0.빏() * A_0.빏() + A_0.비() * A_0.비());
			eoy = Math.Atan2(A_0.비(), A_0.빏());
		}

		internal yg(sg_쩢 A_0)
		{
			eoz = Math.Sqrt(A_0.빏() * A_0.빏() + A_0.비() * A_0.비());
			eoy = Math.Atan2(A_0.비(), A_0.빏());
		}

		[SpecialName]
		internal double 빚()
		{
			return eoy;
		}

		[SpecialName]
		internal void 비(double A_0)
		{
			eoy = A_0;
		}

		[SpecialName]
		internal double 빏()
		{
			return eoz;
		}

		[SpecialName]
		internal void 븹(double A_0)
		{
			eoz = A_0;
		}

		[SpecialName]
		internal sg_쩭 비()
		{
			return new sg_쩭((float)(Math.Cos(eoy) * eoz), (float)(Math.Sin(eoy) * eoz));
		}

		[SpecialName]
		internal void 븹(sg_쩭 A_0)
		{
			this = new yg(A_0);
		}

		[SpecialName]
		internal sg_쩢 븹()
		{
			// Adding 0.5 before the truncating cast rounds positive components, so 2.6 becomes 3
			// and 2.4 becomes 2.
			return new sg_쩢((int)(Math.Cos(eoy) * eoz + 0.5), (int)(Math.Sin(eoy) * eoz + 0.5));
		}

		[SpecialName]
		internal void 븹(sg_쩢 A_0)
		{
			this = new yg(A_0);
		}
	}

	internal static double 빏(double A_0)
	{
		return A_0 * (Math.PI / 180.0);
	}

	internal static double 비(double A_0)
	{
		// Wraps toward (-pi, pi]; C# % keeps the dividend's sign, so a negative remainder is
		// shifted up by a full turn.
		double num = (A_0 + Math.PI) % (Math.PI * 2.0);
		if (num < 0.0)
		{
			num += Math.PI * 2.0;
		}
		return num - Math.PI;
	}

	internal static int 븹(double A_0)
	{
		if (A_0 < 0.0)
		{
			A_0 += Math.PI * 2.0;
		}
		// Negative angles first gain a full turn, then quarter turns plus one are counted: pi/4
		// gives 1 and -pi/4 gives 4, while an exact boundary returns the negated count, so pi/2
		// gives -2 and 0 gives -1.
		double num = A_0 / (Math.PI / 2.0) + 1.0;
		int num2 = (int)num;
		if ((double)num2 != num)
		{
			return num2;
		}
		return -num2;
	}
}
