/*
 * Abstract base for a platform add-in: it loads configuration through ConfigManager, refreshes the
 * UI, builds the shared FeatureHub by reflection and wires the reload command. The online config
 * loaders come in awaitable, fire-and-forget and blocking forms, and all of them end in
 * UpdateConfigAsync, which runs TryInitializeConfigManager on a thread-pool task. Derived classes
 * supply ConfigParameter, the common settings and their own InitializeFeatureHub, which can call
 * the reflective overload with a static property name and a feature base type.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DalneNex.Connect.App.Managers;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Common.Commands;
using DalneNex.Connect.Common.Exceptions;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.App.Managers.UI;
using RenriRix;
using RenriRix.Utils;
using RenriRix.Data;
using RenriRix.Data.Config;
using RenriRix.Exceptions;
using Welvidor.WPFAPI.Utils;

namespace DalneNex.Connect.App
{

	public abstract class MCCPlatformAppBase
	{
		protected string versionNumber;
		protected abstract ConfigParameter ConfigParameter { get; }
		protected abstract CommonSettings AllCommonSettings { get; }
		protected abstract void InitializeFeatureHub();
		protected UIManagerBase UIManager { get; set; }
		/// <summary>
		/// Static, so every instance shares one hub. The reflective InitializeFeatureHub replaces
		/// it on each call.
		/// </summary>
		public static FeatureHub FeatureHub { get; set; }

		protected Stopwatch InitTimer { get; } = new Stopwatch();

		protected bool LoadUIOnIdle = true;

		protected void InitializeAboutBox()
		{
			AboutBoxInfoManager.SetAboutBoxInfo(new AboutAppInfo
			{
				AssemblyTitle = AllCommonSettings.AppName
			});
		}

		protected async Task UpdateConfigAndUIAsync(bool suppressErrors = false)
		{
			// The UI refresh is requested first: it waits on idle for the config loaded below and
			// applies it when it arrives.
			UpdateUIAfterConfigChange();
			await UpdateConfigAsync(suppressErrors);
		}

		protected void UpdateUIAfterConfigChange()
		{
			UIManager.TryUpdateUIWhenConfigUpdates();
		}

		protected async void UpdateConfigAndShowErrors()
		{
			// This awaits the async work, so the calling thread is not blocked.
			await UpdateConfigAndShowErrorsAsync();
		}

		protected async Task UpdateConfigAndShowErrorsAsync()
		{
			await UpdateConfigAsync();
		}

		protected void UpdateConfigAndSuppressErrors()
		{
			// Wait blocks the caller until the update finishes. Task.Run keeps the awaits inside
			// off the caller's synchronization context, which Wait is holding.
			Task.Run(() => UpdateConfigAndSuppressErrorsAsync()).Wait();
		}

		protected async Task UpdateConfigAndSuppressErrorsAsync()
		{
			await UpdateConfigAsync(true);
		}

		protected async Task UpdateConfigAsync(bool suppressErrors = false)
		{
			try
			{
				// suppressErrors is passed down, so failures are normally handled inside
				// TryInitializeConfigManager. This catch covers anything thrown out of that
				// handling.
				await Task.Run(() => TryInitializeConfigManager(false, suppressErrors));
			}
			catch (Exception e)
			{
				if (suppressErrors)
				{
					if (e is MCCException mcce)
					{
						ErrorUtils.LogError(mcce);
					}
					else if (e is MCConnectException mce)
					{
						ErrorUtils.LogError(mce, false);
					}
					else
					{
						ErrorUtils.LogError("Online configuration update failed!", e, ConnectErrorLevel.Exception,
							ConnectErrorCode.ConfigConnectOnline);
					}
				}
				else
				{
					ErrorUtils.HandleError(e, true);
				}
			}
		}

		protected void TryInitializeConfigManager(bool offline = false, bool suppressErrors = false)
		{
			try
			{
				InitializeConfigManager(offline);
			}
			catch (Exception e)
			{
				// The offline or online error code is used only on the non-suppressed path.
				var code = offline ? ConnectErrorCode.ConfigConnectOffline : ConnectErrorCode.ConfigConnectOnline;
				if (suppressErrors)
				{
					if (e is MCCException mcce)
					{
						ErrorUtils.LogError(mcce);
					}
					else if (e is MCConnectException mce)
					{
						ErrorUtils.LogError(mce, false);
					}
					else
					{
						ErrorUtils.LogError("Online configuration update failed!", e, ConnectErrorLevel.Exception,
							ConnectErrorCode.ConfigConnectOnline);
					}
				}
				else
				{
					ErrorUtils.HandleError(e, code, true);
				}
			}
		}

		protected void InitializeConfigManager(bool offline = false)
		{
			if (offline)
			{
				ConfigManager.SetupConfigOffline();
			}
			else
			{
				ConfigManager.SetupConfig(ConfigParameter);
			}
		}

		/// <summary>
		/// Collects concrete types assignable to iType from referenced assemblies whose module is
		/// loaded. It drops IIgnoreFeature types and requires the rest to implement
		/// IConnectFeature. Each type's key is read from its static info property, and the
		/// key-to-type map seeds the hub, which creates instances lazily.
		/// </summary>
		protected void InitializeFeatureHub(string staticFeatureInfoPropertyName, Type iType)
		{
			// Get all enabled features.
			var allFeatures = Assembly.GetExecutingAssembly().GetReferencedAssemblies()
				.Where(a => AssemblyUtils.IsModuleLoaded(a.Name))
				.ToList()
				.ConvertAll(an =>
				{
					try
					{
						return Assembly.Load(an);
					}
					catch (Exception e)
					{
						ErrorUtils.LogError($"Assembly {an?.Name} load failed.", e, ConnectErrorLevel.Warning, ConnectErrorCode.AssemblyLoadFailed);
						// An assembly that fails to load is logged and skipped rather than
						// aborting the scan.
						return null;
					}
				})
				.Where(a => a != null)
				.SelectMany(s => s.GetTypes())
				.Where(p => !p.IsAbstract
				            && iType.IsAssignableFrom(p)
				            && iType != p) // This is needed to filter out interface and abstract classes.
				.ToList();

			// Keep only real features, Ignore features or subclasses are removed.
			iType = typeof(IIgnoreFeature);
			// iType is reused here as the ignore marker, so the method's iType argument no longer
			// applies after this point.
			var allRealFeatures = allFeatures.Where(t => !iType.IsAssignableFrom(t)).ToList();

			iType = typeof(IConnectFeature);
			// Make sure all enabled features implement IConnectFeature.
			var featureKeyDictionary = new System.Collections.Generic.Dictionary<string, Type>();

			foreach (var type in allRealFeatures)
			{
				if (!iType.IsAssignableFrom(type))
				{
					throw new Exception($"All features must implement {iType.Name}!");
				}

				var featureInfoPropertyInfo = type.GetProperty(staticFeatureInfoPropertyName,
					BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

				if (featureInfoPropertyInfo != null)
				{
					// GetValue(null) reads the static property. Its value must be a
					// ConnectFeatureInfo. If two types share a key, Add throws.
					var featureKey = ((ConnectFeatureInfo)featureInfoPropertyInfo.GetValue(null)).Key;
					featureKeyDictionary.Add(featureKey, type);
				}
				else
				{
					throw new Exception(
						$"Feature named '{GetType().FullName}' is missing {staticFeatureInfoPropertyName} property. Each feature must have static {staticFeatureInfoPropertyName} property with preassigned ConnectFeatureInfo value!");
				}
			}

			FeatureHub = new FeatureHub(featureKeyDictionary, AllCommonSettings.PluginUpdater);
		}

		protected bool TryInitReloadButtonLinks()
		{
			try
			{
				InitReloadButtonLinks();
				return true;
			}
			catch (Exception e)
			{
				ErrorUtils.LogMessage(e.ToString(), ConnectErrorLevel.Exception);
				// Returns false instead of throwing, so startup can carry on without the reload
				// links.
				return false;
			}
		}

		protected void InitReloadButtonLinks()
		{
			// These static delegates make the reload command refresh the ribbon and then reload
			// config synchronously with errors only logged.
			ReloadCommandLogic.ReloadRibbonAfterChange = UpdateUIAfterConfigChange;
			ReloadCommandLogic.ReloadConfig = UpdateConfigAndSuppressErrors;
		}
	}
}
