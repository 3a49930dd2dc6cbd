// Stand-in for EO.WebBrowser (embedded browser, not served): a call of a registered JavaScript extension function from the page.
using System;

namespace EO.WebBrowser
{
	public class JSExtInvokeArgs : EventArgs
	{
		public JSExtInvokeArgs(string functionName, object[] arguments)
		{
			FunctionName = functionName;
			Arguments = arguments ?? new object[0];
		}

		public string FunctionName { get; }
		public object[] Arguments { get; }
		public object ReturnValue { get; set; }
	}
}
