/*
 * Null-tolerant decimal helpers: NullOnZero turns zero into null, and the Within overloads test
 * closeness with an inclusive tolerance, returning false whenever either side is null.
 */
using System;

namespace lorlaVel.Extensions
{
	public static class DecimalExtensions
	{
		public static decimal? NullOnZero(this decimal value)
		{
			// default(decimal) is zero, and decimal equality ignores scale, so 0.00m also maps to
			// null.
			return value == default(decimal) ? (decimal?)null : value;
		}

		public static decimal? NullOnZero(this decimal? value)
		{
			if (!value.HasValue)
				return null;
			return value.Value.NullOnZero();
		}

		public static bool Within(this decimal value, decimal comparand, decimal tolerance)
		{
			// Inclusive bound: 1.05 against 1.00 with tolerance 0.05 gives 0.05 <= 0.05, so true.
			return Math.Abs(value - comparand) <= tolerance;
		}

		public static bool Within(this decimal value, decimal? comparand, decimal tolerance)
		{
			if (!comparand.HasValue)
				return false;
			return value.Within(comparand.Value, tolerance);
		}

		public static bool Within(this decimal? value, decimal comparand, decimal tolerance)
		{
			if (!value.HasValue)
				return false;
			return value.Value.Within(comparand, tolerance);
		}

		public static bool Within(this decimal? value, decimal? comparand, decimal tolerance)
		{
			if (!comparand.HasValue || !value.HasValue)
				return false;
			return value.Value.Within(comparand.Value, tolerance);
		}
	}
}
