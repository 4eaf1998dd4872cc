using System;

namespace PELMEDEX.Extensions
{
	public static class DoubleExtensions
	{
		/// <summary>
		/// Absolute tolerance, not relative, so it is too tight for large magnitudes and too loose
		/// near zero.
		/// </summary>
		public const double Tolerance = .0000001d; // Assumption: We do calculations that will only diverge further than this if they are occurring as doubles instead of floats.

		public static bool ApproximatelyEquals(this double lhs, double rhs, double tolerance)
		{
			// The exact check keeps equal infinities equal, since their difference is NaN and
			// would fail the tolerance test.
			return lhs == rhs || (Math.Abs(lhs - rhs) < tolerance);
		}

		public static bool ApproximatelyEquals(this double lhs, double rhs)
		{
			return ApproximatelyEquals(lhs, rhs, Tolerance);
		}

		/// <summary>
		/// Not transitive: 0 and 0.6e-7 compare equal, as do 0.6e-7 and 1.2e-7, but 0 and 1.2e-7 do
		/// not, so it is unsuitable as a sort comparer.
		/// </summary>
		public static int CompareToWithTolerance(this double lhs, double rhs, double tolerance)
		{
			if (ApproximatelyEquals(lhs, rhs, tolerance))
			{
				return 0;
			}
			// Any NaN operand falls through to 1 because every comparison with NaN is false.
			return lhs < rhs ? -1 : 1;
		}

		public static int CompareToWithTolerance(this double lhs, double rhs)
		{
			return CompareToWithTolerance(lhs, rhs, Tolerance);
		}
	}
}
