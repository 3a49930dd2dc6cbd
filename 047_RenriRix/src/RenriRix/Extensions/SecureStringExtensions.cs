using System;
using System.Runtime.InteropServices;
using System.Security;

namespace RenriRix.Extensions
{
	/// <summary>
	/// Introduces additional methods for the <see cref="SecureString"/> class.
	/// </summary>
	public static class SecureStringExtensions
	{
		/// <summary>
		/// Clears the <see cref="SecureString"/> and adds the characters from the <paramref name="value"/>.
		/// </summary>
		/// <param name="secureString">Can't be <c>null</c>.</param>
		/// <param name="value">If <c>null</c>, the <see cref="SecureString"/> will only be cleared.</param>
		public static void SetValue(this SecureString secureString, string value)
		{
			secureString.Clear();
			if (value != null)
			{
				foreach (char c in value)
				{
					secureString.AppendChar(c);
				}
			}
		}

		/// <summary>
		/// Gets the unencrypted value of the <see cref="SecureString"/>.
		/// </summary>
		/// <param name="secureString">Can't be <c>null</c>.</param>
		public static string GetValue(this SecureString secureString)
		{
			IntPtr unmanagedPointer = IntPtr.Zero;
			try
			{
				// The plain-text copy is made in unmanaged memory, and the finally block zeroes
				// and frees it even if the read throws.
				unmanagedPointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);
				return Marshal.PtrToStringUni(unmanagedPointer);
			}
			finally
			{
				// The pointer is still zero here if the allocation threw.
				Marshal.ZeroFreeGlobalAllocUnicode(unmanagedPointer);
			}
		}
	}
}
