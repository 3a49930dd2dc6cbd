// Stand-in for EO.WebEngine (embedded browser, not served): a named browser engine; nothing is rendered here.
using System;
using System.Collections.Generic;

namespace EO.WebEngine
{
	public class Engine
	{
		private static readonly Dictionary<string, Engine> engines = new Dictionary<string, Engine>();

		private Engine(string name) { Name = name; }

		public static Engine Create(string name)
		{
			lock (engines)
			{
				if (engines.ContainsKey(name)) throw new ArgumentException($"Engine '{name}' already exists.", nameof(name));
				var engine = new Engine(name);
				engines.Add(name, engine);
				return engine;
			}
		}

		public string Name { get; }
		public bool AllowRestart { get; set; }
		public EngineOptions Options { get; } = new EngineOptions();
		public CookieManager CookieManager { get; } = new CookieManager();
		public bool IsStopped { get; private set; }

		public void Stop(bool clearCache)
		{
			IsStopped = true;
			if (clearCache && !string.IsNullOrEmpty(Options.CachePath) && System.IO.Directory.Exists(Options.CachePath))
				System.IO.Directory.Delete(Options.CachePath, true);
		}
	}
}
