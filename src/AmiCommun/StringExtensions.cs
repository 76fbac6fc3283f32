/*
 * Truncates a string to at most maxLength characters, keeping its start.
 */
namespace AmiCommun
{
	public static class StringExtensions
	{
		public static string StringLimit(this string s, int maxLength)
		{
			if (s.Length <= maxLength)
				return s;
			return s.Substring(0, maxLength);
		}
	}
}
