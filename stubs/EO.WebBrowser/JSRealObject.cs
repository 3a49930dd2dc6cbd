// Stand-in for EO.WebBrowser (embedded browser, not served): a JavaScript object handed from the page, as named properties.
using System.Collections.Generic;
using System.Linq;

namespace EO.WebBrowser
{
	public class JSRealObject
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public object this[string name]
		{
			get => properties.TryGetValue(name, out var value) ? value : null;
			set => properties[name] = value;
		}

		public string[] GetPropertyNames() => properties.Keys.ToArray();

		/// <summary>Calls the function property of that name with the arguments; null when the object has no such function.</summary>
		public object InvokeFunction(string name, params object[] args) =>
			this[name] is System.Delegate function ? function.DynamicInvoke(new object[] { args }) : null;
	}
}
