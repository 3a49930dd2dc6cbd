// Stand-in for EO.Base (embedded browser, not served): crash data handed out by the runtime.
using System;

namespace EO.Base
{
	public class CrashDataEventArgs : EventArgs
	{
		public CrashDataEventArgs(string message, byte[] data) { Message = message; Data = data; }

		public string Message { get; }
		public byte[] Data { get; }
	}
}
