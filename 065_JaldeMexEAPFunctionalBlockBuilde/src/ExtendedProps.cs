using System;
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
	/// <summary>
	/// Class to represent extended props
	/// </summary>
	public static class ExtendedProps
	{
		/// <summary>
		/// Extension method to get a sbstring between two strings
		/// </summary>
		/// <param name="value"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static String Between(this String value, String a, String b)
		{
			// Takes the first a and the last b, so "a[1]b[2]".Between("[", "]") yields "1]b[2";
			// missing, overlapping or adjacent markers give an empty string.
			int posA = value.IndexOf(a);
			int posB = value.LastIndexOf(b);
			if (posA == -1)
			{
				return "";
			}
			if (posB == -1)
			{
				return "";
			}
			int adjustedPosA = posA + a.Length;
			if (adjustedPosA >= posB)
			{
				return "";
			}
			return value.Substring(adjustedPosA, posB - adjustedPosA);
		}

        /// <summary>
        /// Extension method to substring before string 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public static String Before(this String value, String a)
        {
            // Uses the first match; "k=v=w".Before("=") gives "k", and no match gives an empty
            // string.
            int posA = value.IndexOf(a);
            if (posA == -1)
            {
                return "";
            }
            return value.Substring(0, posA);
        }

        /// <summary>
        /// Extension method to substring after string 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public static String After(this String value, String a)
        {
            // Uses the last match; "k=v=w".After("=") gives "w", and a match at the very end gives
            // an empty string.
            int posA = value.LastIndexOf(a);
            if (posA == -1)
            {
                return "";
            }
            int adjustedPosA = posA + a.Length;
            if (adjustedPosA >= value.Length)
            {
                return "";
            }
            return value.Substring(adjustedPosA);
        }
    }
}
