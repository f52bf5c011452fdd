/// <summary>
/// Trigonometry helpers for angles in radians: range and quadrant tests, degree conversion, a polar
/// vector that converts to and from float or integer points, and a right-triangle solver. The
/// solver keeps the two most recently set quantities among the angle and the three sides, and
/// treats zero as unknown. It derives any other quantity lazily with trig or Pythagoras and caches
/// the result in its field. Any setter clears every value except the previous input, so callers set
/// two quantities before reading a third.
/// </summary>
internal static class AngleMath
{
	/// <summary>
	/// Angle is in radians, measured from the positive X axis as Math.Atan2 returns it, and length
	/// is the distance from the origin; the point getters convert back with Cos and Sin.
	/// </summary>
	internal struct PolarVector
	{
		private double angle;

		private double length;

		[System.Runtime.CompilerServices.SpecialName]
		internal double Angle() => angle;

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetAngle(double value)
		{
			angle = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double Length() => length;

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetLength(double value)
		{
			length = value;
		}

		internal PolarVector(double angle, double length)
		{
			this.angle = angle;
			this.length = length;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal UnitPoint PointF()
		{
			return new UnitPoint((float)(System.Math.Cos(angle) * length), (float)(System.Math.Sin(angle) * length));
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetPointF(UnitPoint point)
		{
			this = new PolarVector(point);
		}

		internal PolarVector(UnitPoint point)
		{
			// Length is the Euclidean norm, and Atan2 gives an angle in (-π, π] and 0 for the
			// origin; for example, point (0, 2) yields angle π/2 and length 2.
			length = System.Math.Sqrt(point.X() * point.X() + point.Y() * point.Y());
			angle = System.Math.Atan2(point.Y(), point.X());
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal PixelPoint Point()
		{
			// Adds 0.5 before the int cast so that positive coordinates round to the nearest
			// integer; for example, 2.6 + 0.5 = 3.1 becomes 3.
			return new PixelPoint((int)(System.Math.Cos(angle) * length + 0.5), (int)(System.Math.Sin(angle) * length + 0.5));
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetPoint(PixelPoint point)
		{
			this = new PolarVector(point);
		}

		internal PolarVector(PixelPoint point)
		{
			length = System.Math.Sqrt(point.GetX() * point.GetX() + point.GetY() * point.GetY());
			angle = System.Math.Atan2(point.GetY(), point.GetX());
		}
	}

	/// <summary>
	/// Zero marks a quantity as unknown, so a real zero side or angle can't be stored; lastSide and
	/// previousSide record the two inputs that MarkKnown preserves.
	/// </summary>
	internal struct RightTriangle2
	{
		internal enum KnownSide
		{
			Angle,
			Adjacent,
			Opposite,
			Hypotenuse
		}

		private AngleMath.RightTriangle2.KnownSide lastSide;

		private AngleMath.RightTriangle2.KnownSide previousSide;

		private double angle;

		private double adjacent;

		private double opposite;

		private double hypotenuse;

		[System.Runtime.CompilerServices.SpecialName]
		internal double Angle()
		{
			// Picks a formula from the quantities that are nonzero: without adjacent it uses
			// Asin(opposite/hypotenuse), without hypotenuse Atan(opposite/adjacent), otherwise
			// Acos(adjacent/hypotenuse). For example, adjacent 3 and hypotenuse 5 give Acos(0.6) ≈
			// 0.927, which is cached for later reads.
			if (angle == 0.0)
			{
				angle = ((!(adjacent > 0.0)) ? (System.Math.Asin(opposite / hypotenuse)) : ((!(hypotenuse > 0.0)) ? (System.Math.Atan(opposite / adjacent)) : (System.Math.Acos(adjacent / hypotenuse))));
			}
			return angle;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetAngle(double value)
		{
			// MarkKnown must run before the assignment because it zeroes every field except the
			// previous input's, including this one.
			MarkKnown(AngleMath.RightTriangle2.KnownSide.Angle);
			angle = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double Adjacent()
		{
			if (adjacent == 0.0)
			{
				// Without opposite it uses Cos(angle)·hypotenuse, without hypotenuse
				// opposite/Tan(angle), otherwise Pythagoras; for example, opposite 3 and
				// hypotenuse 5 give Sqrt(25 − 9) = 4.
				adjacent = ((!(opposite > 0.0)) ? (System.Math.Cos(angle) * hypotenuse) : ((!(hypotenuse > 0.0)) ? (opposite / System.Math.Tan(angle)) : (System.Math.Sqrt(hypotenuse * hypotenuse - opposite * opposite))));
			}
			return adjacent;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetAdjacent(double value)
		{
			MarkKnown(AngleMath.RightTriangle2.KnownSide.Adjacent);
			adjacent = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double Opposite()
		{
			if (opposite == 0.0)
			{
				// Mirrors Adjacent, choosing Sin(angle)·hypotenuse, Tan(angle)·adjacent or
				// Sqrt(hypotenuse² − adjacent²) by which of adjacent and hypotenuse are known.
				opposite = ((!(adjacent > 0.0)) ? (System.Math.Sin(angle) * hypotenuse) : ((!(hypotenuse > 0.0)) ? (System.Math.Tan(angle) * adjacent) : (System.Math.Sqrt(hypotenuse * hypotenuse - adjacent * adjacent))));
			}
			return opposite;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetOpposite(double value)
		{
			MarkKnown(AngleMath.RightTriangle2.KnownSide.Opposite);
			opposite = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double Hypotenuse()
		{
			if (hypotenuse == 0.0)
			{
				// Without adjacent it divides opposite by Sin(angle), without opposite it divides
				// adjacent by Cos(angle), otherwise it adds the squares; for example, 3 and 4 give
				// 5.
				hypotenuse = ((!(adjacent > 0.0)) ? (opposite / System.Math.Sin(angle)) : ((!(opposite > 0.0)) ? (adjacent / System.Math.Cos(angle)) : (System.Math.Sqrt(adjacent * adjacent + opposite * opposite))));
			}
			return hypotenuse;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetHypotenuse(double value)
		{
			MarkKnown(AngleMath.RightTriangle2.KnownSide.Hypotenuse);
			hypotenuse = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal double OtherAngle()
		{
			return System.Math.PI / 2.0 - Angle();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetOtherAngle(double value)
		{
			SetAngle(System.Math.PI / 2.0 - value);
		}

		/// <summary>
		/// Views the triangle from its other acute angle: the legs swap and a known angle becomes
		/// its complement. The Adjacent and Opposite tags in lastSide and previousSide swap too, so
		/// MarkKnown keeps the right field afterwards. The hypotenuse is unchanged.
		/// </summary>
		internal void Flip()
		{
			double swap = adjacent;
			adjacent = opposite;
			opposite = swap;
			// An unknown angle must stay zero, because complementing it would give π/2 and make it
			// look known.
			if (angle != 0.0)
			{
				angle = System.Math.PI / 2.0 - angle;
			}
			AngleMath.RightTriangle2.KnownSide known = lastSide;
			if (known == AngleMath.RightTriangle2.KnownSide.Adjacent || known == AngleMath.RightTriangle2.KnownSide.Opposite)
			{
				lastSide = ((lastSide == AngleMath.RightTriangle2.KnownSide.Adjacent) ? AngleMath.RightTriangle2.KnownSide.Opposite : AngleMath.RightTriangle2.KnownSide.Adjacent);
			}
			if (previousSide == AngleMath.RightTriangle2.KnownSide.Adjacent || previousSide == AngleMath.RightTriangle2.KnownSide.Opposite)
			{
				previousSide = ((previousSide == AngleMath.RightTriangle2.KnownSide.Adjacent) ? AngleMath.RightTriangle2.KnownSide.Opposite : AngleMath.RightTriangle2.KnownSide.Adjacent);
			}
		}

		internal RightTriangle2(AngleMath.RightTriangle2.KnownSide firstSide, double firstValue, AngleMath.RightTriangle2.KnownSide secondSide, double secondValue)
		{
			// All four quantities start unknown. The first input becomes previousSide, so a later
			// setter of a different quantity keeps the second input.
			angle = (adjacent = (opposite = (hypotenuse = 0.0)));
			previousSide = firstSide;
			lastSide = secondSide;
			AngleMath.RightTriangle2.KnownSide known = firstSide;
			double value = firstValue;
			for (int i = 0; i < 2; i++)
			{
				switch (known)
				{
				case AngleMath.RightTriangle2.KnownSide.Angle:
					angle = value;
					break;
				case AngleMath.RightTriangle2.KnownSide.Opposite:
					opposite = value;
					break;
				case AngleMath.RightTriangle2.KnownSide.Adjacent:
					adjacent = value;
					break;
				case AngleMath.RightTriangle2.KnownSide.Hypotenuse:
					hypotenuse = value;
					break;
				}
				known = secondSide;
				value = secondValue;
			}
		}

		[System.Diagnostics.Conditional("DEBUG")]
		internal void AssertValid()
		{
			int count = 0;
			if (angle > 0.0)
			{
				count++;
			}
			if (adjacent > 0.0)
			{
				count++;
			}
			if (opposite > 0.0)
			{
				count++;
			}
			if (hypotenuse > 0.0)
			{
				count++;
			}
		}

		/// <summary>
		/// Shifts the side history only when a different quantity is set, then zeroes every field
		/// but previousSide's, which also discards cached derived values. For example, after
		/// (Adjacent 3, Hypotenuse 5), SetOpposite(4) makes previousSide Hypotenuse, keeps 5,
		/// clears the rest, and the setter then stores 4.
		/// </summary>
		private void MarkKnown(AngleMath.RightTriangle2.KnownSide side)
		{
			if (side != lastSide)
			{
				previousSide = lastSide;
				lastSide = side;
			}
			AngleMath.RightTriangle2.KnownSide kept = previousSide;
			switch (kept)
			{
			case AngleMath.RightTriangle2.KnownSide.Angle:
				adjacent = (opposite = (hypotenuse = 0.0));
				break;
			case AngleMath.RightTriangle2.KnownSide.Adjacent:
				angle = (opposite = (hypotenuse = 0.0));
				break;
			case AngleMath.RightTriangle2.KnownSide.Opposite:
				angle = (adjacent = (hypotenuse = 0.0));
				break;
			case AngleMath.RightTriangle2.KnownSide.Hypotenuse:
				angle = (adjacent = (opposite = 0.0));
				break;
			}
		}
	}

	internal const double HalfPi = System.Math.PI / 2.0;

	internal const double Pi = System.Math.PI;

	internal const double TwoPi = System.Math.PI * 2.0;

	internal static double ToDegrees(double radians)
	{
		return radians * (180.0 / System.Math.PI);
	}

	internal static double ToRadians(double degrees)
	{
		return degrees * (System.Math.PI / 180.0);
	}

	internal static bool IsNormalized(double angle)
	{
		return angle <= System.Math.PI && angle >= -System.Math.PI;
	}

	internal static double Normalize(double angle)
	{
		// Shifts by π, takes the remainder of 2π and shifts back; for example, 4 gives (4 + π) %
		// 2π − π ≈ −2.283, which equals 4 − 2π.
		return (angle + System.Math.PI) % (System.Math.PI * 2.0) - System.Math.PI;
	}

	internal static int Quadrant(double angle)
	{
		if (angle < 0.0)
		{
			angle += System.Math.PI * 2.0;
		}
		// Gives a one-based quarter-turn index: angle 1.0 gives position ≈ 1.637 and quadrant 1,
		// and −π/4, moved up to 7π/4, gives 4.5 and quadrant 4.
		double position = angle / (System.Math.PI / 2.0) + 1.0;
		int quadrant = (int)position;
		// An angle exactly on an axis gives a whole position and is returned negated; for example,
		// π/2 gives position 2 and returns −2, and 0 returns −1.
		if ((double)quadrant != position)
		{
			return quadrant;
		}
		return -quadrant;
	}
}
