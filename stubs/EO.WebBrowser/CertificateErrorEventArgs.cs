// Stand-in for EO.WebBrowser (embedded browser, not served): a certificate the page presents that fails checking.
using System;

namespace EO.WebBrowser
{
	public class CertificateErrorEventArgs : EventArgs
	{
		public CertificateErrorEventArgs(string url) { Url = url; }

		public string Url { get; }
	}
}
