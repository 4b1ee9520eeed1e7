/// <summary>
/// Left returns the first left characters of s, or s itself when shorter: "abcdef".Left(2) gives
/// "ab", and "abc".Left(5) gives "abc". A null s throws, as does a negative left.
/// </summary>
public static class StringExtensions
{
        public static string Left(this string s, int left)
        {
            if (s.Length < left)
            {
                return s;
            }
            return s.Substring(0, left);
        }
}
