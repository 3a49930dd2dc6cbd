// Stand-in for EO.Base (embedded browser, not served): arguments of a runtime error.
using System;

namespace EO.Base
{
	public class ExceptionEventArgs : EventArgs
	{
		public ExceptionEventArgs(Exception errorException) { ErrorException = errorException; }

		public Exception ErrorException { get; }
	}
}
