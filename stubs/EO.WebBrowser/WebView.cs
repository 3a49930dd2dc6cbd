// Stand-in for EO.WebBrowser (embedded browser, not served): a browser view. Nothing is rendered: loading records the URL and completes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using EO.WebEngine;

namespace EO.WebBrowser
{
	public class WebView
	{
		private readonly Dictionary<string, JSExtInvokeHandler> functions = new Dictionary<string, JSExtInvokeHandler>();
		private string url;

		public Engine Engine { get; set; }
		public bool AllowDropLoad { get; set; } = true;
		public Shortcut[] Shortcuts { get; set; }
		public string Html { get; private set; }

		public string Url
		{
			get => url;
			set { url = value; UrlChanged?.Invoke(this, EventArgs.Empty); }
		}

		public event JSExtInvokeHandler JSExtInvoke;
		public event EventHandler<NewWindowEventArgs> NewWindow;
		public event EventHandler<BeforeNavigateEventArgs> BeforeNavigate;
		public event EventHandler UrlChanged;
		public event EventHandler<CommandEventArgs> Command;
		public event EventHandler<BeforeContextMenuEventArgs> BeforeContextMenu;
		public event EventHandler<LoadCompletedEventArgs> LoadCompleted;
		public event EventHandler<LoadFailedEventArgs> LoadFailed;
		public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
		public event EventHandler<CertificateErrorEventArgs> CertificateError;
		public event EventHandler<ShouldForceDownloadEventArgs> ShouldForceDownload;
		public event EventHandler<BeforeDownloadEventArgs> BeforeDownload;
		public event EventHandler<DownloadEventArgs> DownloadCompleted;

		public NavigationTask LoadRequest(Request request)
		{
			var before = new BeforeNavigateEventArgs(request.Url, true);
			BeforeNavigate?.Invoke(this, before);
			if (before.Cancel) return new NavigationTask(ErrorCode.ERR_ABORTED);
			Url = request.Url;
			Html = null;
			// LoadCompleted fires with status 200 before LoadRequest returns, and the URL is never
			// fetched; the library loads asynchronously and raises its load events later.
			LoadCompleted?.Invoke(this, new LoadCompletedEventArgs(200));
			return new NavigationTask(ErrorCode.OK);
		}

		public void LoadHtml(string html)
		{
			Html = html;
			Url = "about:blank";
		}

		public void StopLoad() { }

		/// <summary>
		/// Handlers are only stored here and never invoked.
		/// </summary>
		public void RegisterJSExtensionFunction(string name, JSExtInvokeHandler handler)
		{
			functions[name] = handler;
		}


		public DownloadResult DownloadWithResult(string url, string fileName)
		{
			fileName = fileName ?? Path.GetTempFileName();
			try
			{
				using (var client = new WebClient()) client.DownloadFile(url, fileName);
				return new DownloadResult(ErrorCode.OK, fileName);
			}
			catch (WebException)
			{
				return new DownloadResult(ErrorCode.ERR_OTHER, fileName);
			}
		}
	}
}
