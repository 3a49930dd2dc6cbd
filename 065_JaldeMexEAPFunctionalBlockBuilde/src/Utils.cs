namespace JaldeMex.EAP.FunctionalBlockBuilder
{
	using System;
	using Common;

	#region Utils class

	/// <summary>
	/// Utility methods
	/// </summary>
	internal class Utils
	{
		/// <summary>
		/// Class Constructor
		/// </summary>
		private Utils()
		{
		}

		#region Public Properties

		/// <summary>
		/// Returns singleton instance for this class
		/// </summary>
		public static Utils Instance
		{
			get
			{
                return ThreadSafeSingleton<Utils>.Instance;
			}
		}

        /// <summary>
        /// Method to check it string is null or empty
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsNullOrEmptyOrWhiteSpace(string str)
        {
            // IsNullOrWhiteSpace alone is already true for null and empty strings, so the first
            // test never changes the result.
            return (String.IsNullOrEmpty(str) || String.IsNullOrWhiteSpace(str));
        }
	
		#endregion

        /// <summary>
        /// Method to get property name based on expression defined
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        public string GetPropName<TNetComponent>(System.Linq.Expressions.Expression<Func<TNetComponent, string>> expr)
        {
            // The body must be a plain member access such as x => x.Name; for any other body me is
            // null and the next line throws.
            var me = expr.Body as System.Linq.Expressions.MemberExpression;
            return me.Member.Name;
        }
	}

	#endregion
}
