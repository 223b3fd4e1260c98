/*
 * Extension forms of string.IsNullOrWhiteSpace and its negation; because extension methods are
 * static, both can be called on a null string.
 */
namespace lorlaVel.Extensions
{
	public static class StringExtensions
	{
		public static bool IsNullOrWhiteSpace(this string value)
		{
			return string.IsNullOrWhiteSpace(value);
		}

		public static bool IsNotNullOrWhiteSpace(this string value)
		{
			return !string.IsNullOrWhiteSpace(value);
		}
	}
}
