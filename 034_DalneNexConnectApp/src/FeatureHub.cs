using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using DalneNex.Connect.App.Data;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Commands;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Extensions;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Common.Exceptions;
using RenriRix;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using RenriRix.Data.Metrics;
using RenriRix.Enums;
using RenriRix.Factories;
using RenriRix.Handlers;
using DalneNex.Connect.Common.Product;

namespace DalneNex.Connect.App
{
	/// <summary>
	/// Routes feature step events raised by features: starts and times each run, handles switches
	/// between features, sends usage metrics at the end, and offers the plugin update download once
	/// per session.
	/// </summary>
	public class FeatureHub
	{
		/// <summary>
		/// Lazy slot for a feature: Type is always set, Instance is filled when the feature raises
		/// its created event or when a switch first targets it.
		/// </summary>
		private class Feature
		{
			public Type Type { get; set; }
			public IConnectFeature Instance { get; set; }

		}
		private Dictionary<string, Feature> FeatureDictionary { get; set; } = new Dictionary<string, Feature>();
		private bool PluginUpdaterFeatureExecuted { get; set; }
		private UpdateCheckerBase PluginUpdater { get; set; }
		/// <summary>
		/// Keys must be unique; a duplicate key in the map makes Dictionary.Add throw. The hub
		/// subscribes to the static created event, so every hub built stays subscribed.
		/// </summary>
		public FeatureHub(Dictionary<string, Type> featureKeyToClassDictionary, UpdateCheckerBase pluginUpdater = null)
		{
			PluginUpdater = pluginUpdater;

			foreach (var pair in featureKeyToClassDictionary)
			{
				FeatureDictionary.Add(pair.Key, new Feature { Type = pair.Value });
			}
			StartListeningOnFeatureCreatedEvents();

		}


		private FeaturePerformanceData PerformanceData { get; set; }
		private Stopwatch TotalTimer { get; set; }
		private Stopwatch StepTimer { get; set; }
		/// <summary>
		/// One run is PreStep, Operation, PostStep, then a final or cancelled step. The timers and
		/// PerformanceData live from PreStep until the final or cancelled step, so only one feature
		/// run can be tracked at a time.
		/// </summary>
		private void FeatureInvokedHandler(IConnectFeature sender, FeatureInvokeEventArgs args)
		{


			// PreStep start. This is ConnectApp or UI entry point for feature execution.
			if (args.Step == FeatureStep.PreStep)
			{
				if (!sender.IsEnabled)
				{
					ErrorUtils.LogMessage($"Cancelling request, '{sender.Info?.Key}' feature is disabled.");
					return;
				}
				else
				{
					ErrorUtils.LogMessage($"Processing request for '{sender.Info?.Key}' feature.");
				}

				// A new PreStep throws away any timing left from an earlier run that never reached
				// a final step.
				PerformanceData = new FeaturePerformanceData();
				TotalTimer = Stopwatch.StartNew();

				ConfigManager.Feature.ActiveFeature = sender.Info;

				if (ConfigManager.Feature.ActiveFeature != null && args.SwitchedFromInfo != null)
				{
					ConfigManager.Feature.ActiveFeatureMetaData.SwitchedFrom = new OperationSwitchInfo()
					{
						FeatureKey = args.SwitchedFromInfo.Key ?? "Unknown",
						ModuleKey = args.SwitchedFromInfo.ModuleKey ?? "Unknown"
					};
				}

				// Hack. Normal feature isn't supposed to be active with PluginUpdater.
				// So we're altering process to perform PluginUpdater state on active feature.
				// If update check was successfully performed and PluginUpdater check is enabled, and download wasn't performed yet, we perform download now.
				// This also means that this prompt appears only when some other feature is activated.
				// Download is attempted only once per session.
				// Download is only performed if the Updater check is enabled.
				args = PerformPluginUpdatePromptIfNeeded(args);
			}

			// Feature was cancelled in updater check.
			if (args == null)
			{
				// Null args only come from the update prompt; the step is then dropped without
				// starting the feature or sending metrics.
				return;
			}

			// We either had no PluginUpdater or PluginUpdater wasn't performing update check
			// Either way it means that there is no feature to be active so we just return.
			if (sender == null)
			{
				return;
			}

			ErrorUtils.LogMessage($"FEATURE: '{sender.Info?.Key}' STEP: {args.Step.ToStartStepString()}");

			// This has to run before the step starts so the time of the previous step is recorded
			// before the new step's work is included.
			UpdateStepTimer(args.Step);


			// Since args parameters my be changed in PluginUpdater hack we only want to pass them to other steps after PluginUpdater changes have been made.
			switch (args.Status)
			{
				case FeatureStatus.Start:
					switch (args.Step)
					{
						case FeatureStep.None:
							break;
						case FeatureStep.PostFinalStep:
							break;
						case FeatureStep.PreStep:
							sender.TryStartPreOperation(args.Parameters);
							break;
						case FeatureStep.Operation:
							sender.TryStartOperation(args.Parameters);
							break;
						case FeatureStep.PostStep:
							sender.TryStartPostOperation(args.Parameters);
							break;
					}
					break;
				case FeatureStatus.Switch:
					SwitchToFeature(sender, args);
					break;
				case FeatureStatus.Cancel:
					break;
			}

			// A cancel ends the timers but sends no metric; only a final step reports.
			if (args.Status == FeatureStatus.Cancel ||
				args.IsFinal)
			{
				ErrorUtils.LogMessage($"Ending '{sender.Info?.Key}' feature execution.");

				StopTotalTimerAndUpdatePerformanceData();
				if (args.IsFinal)
				{
					SendActiveFeatureMetrics(sender, args, true);
				}

				// Clearing these makes any later step without a fresh PreStep skip the duration
				// updates in UpdateStepTimer.
				PerformanceData = null;
				TotalTimer = null;
				StepTimer = null;
			}

		}


		/// <summary>
		/// Each step records how long the previous one took and restarts the timer. For example,
		/// Operation at 2 s stores PreStepDuration = 2 s, then PostStep 5 s later stores
		/// MainStepDuration = 5 s.
		/// </summary>
		private void UpdateStepTimer(FeatureStep step)
		{
			if (step == FeatureStep.PreStep)
			{
				StepTimer = Stopwatch.StartNew();
			}

			if (PerformanceData != null && StepTimer != null)
			{
				switch (step)
				{
					case FeatureStep.Operation:
						PerformanceData.PreStepDuration = StepTimer.Elapsed;
						StepTimer.Restart();
						break;
					case FeatureStep.PostStep:
						PerformanceData.MainStepDuration = StepTimer.Elapsed;
						StepTimer.Restart();
						break;
					case FeatureStep.PostFinalStep:
						PerformanceData.PostStepDuration = StepTimer.Elapsed;
						StepTimer.Restart();
						break;
					case FeatureStep.None:
						// None is never timed; a step value of None or an unknown value throws,
						// but only while a run is being tracked.
						throw new ArgumentOutOfRangeException(nameof(step), step, null);
					case FeatureStep.PreStep:
						break;
					default:
						throw new ArgumentOutOfRangeException(nameof(step), step, null);
				}
			}
		}

		/// <summary>
		/// Looks up the target by key and creates its instance on first use through a parameterless
		/// constructor. An unknown or empty key goes back to the sender as a Disabled PreStep.
		/// </summary>
		private void SwitchToFeature(IConnectFeature from, FeatureInvokeEventArgs args)
		{
			// Normal switching to another feature

			var newFeatureKey = args?.SwitchInfo?.FeatureKey;

			if (!string.IsNullOrEmpty(newFeatureKey) &&
				FeatureDictionary.TryGetValue(newFeatureKey, out var feature))
			{
				if (feature.Instance is null)
				{
					feature.Instance = (IConnectFeature)Activator.CreateInstance(feature.Type);
				}

				SwitchToFeature(from, feature.Instance, args);
				return;
			}

			// Else, we got a request from iLogic to switch feature but no feature was found for it.

			// Cannot perform Switch if null args.
			if (args == null)
			{
				return;
			}

			var newArgs =
				new FeatureInvokeEventArgs(FeatureStep.PreStep, FeatureStatus.Disabled, args.Parameters);
			// This goes through the PreStep path again, so the sender's enabled check, the new
			// timers and the update prompt all run for it.
			FeatureInvokedHandler(from, newArgs);
		}

		/// <summary>
		/// Closes the current run with a Switch metric, then starts the target with a fresh PreStep
		/// that records where the switch came from.
		/// </summary>
		private void SwitchToFeature(IConnectFeature from, IConnectFeature to, FeatureInvokeEventArgs args)
		{
			if (to.HideBrowserDuringStartPreOperation &&
				BrowserManager.Instance.IsVisible)
			{
				BrowserManager.Instance.CloseOrHideBrowserDialog();
			}

			StopTotalTimerAndUpdatePerformanceData();

			// SwitchedTo must be set before the metric is built so the Switch metric records the
			// target.
			ConfigManager.Feature.ActiveFeatureMetaData.SwitchedTo = args?.SwitchInfo;
			
			// The false argument keeps ActiveFeature set; the target's PreStep replaces it right
			// after.
			SendActiveFeatureMetrics(FeatureStatus.Switch, null, false);

			// We (temporarily) set the feature switch info into the ConfigManager 
			// so that the Switch metric sent above gets the new selection 
			// as the ConfigManager.Feature.ActiveFeatureMetaData.SwitchedTo property.

			var savedActiveFeature = ConfigManager.Feature.ActiveFeature;

			var newArgs = new FeatureInvokeEventArgs(FeatureStep.PreStep, to.IsEnabled.ToFeatureStatus(), args?.Parameters)
			{
				SwitchedFromInfo = from?.Info
			};

			// This re-enters FeatureInvokedHandler and replaces the shared timers and
			// PerformanceData. The source run's numbers must already be sent before this call.
			FeatureInvokedHandler(to, newArgs);

			// However, we still want to return to the old active feature and its state 
			// as soon as the metrics are sent.

			ConfigManager.Feature.ActiveFeature = savedActiveFeature;
		}

		private void StopTotalTimerAndUpdatePerformanceData()
		{
			if (PerformanceData != null && TotalTimer != null)
			{
				TotalTimer.Stop();
				PerformanceData.TotalDuration = TotalTimer.Elapsed;
			}
		}

		private void SendActiveFeatureMetrics(IConnectFeature sender, FeatureInvokeEventArgs args,
			bool clearActiveFeatureValue)
		{
			var result = sender?.GetProductSelection<ProductSelectionBase>()?.BrowseResult;
			SendActiveFeatureMetrics(args.Status, result, clearActiveFeatureValue);
		}

		private void SendActiveFeatureMetrics(FeatureStatus status, BrowseResult result,
			bool clearActiveFeatureValue)
		{
			var stopStatus = status.ToFunctionEndStatus(result);
			NewFeatureMetricArgs metricArgs =
				NewFeatureMetricArgsFactory.CreateBase(result, true);
			metricArgs.Result = stopStatus;
			// When no timing is tracked, the duration keeps the value the factory set, and each
			// step duration is zero.
			metricArgs.Duration = PerformanceData?.TotalDuration ?? metricArgs.Duration;
			metricArgs.PreStepDuration = PerformanceData?.PreStepDuration ?? TimeSpan.Zero;
			metricArgs.MainStepDuration = PerformanceData?.MainStepDuration ?? TimeSpan.Zero;
			metricArgs.PostStepDuration = PerformanceData?.PostStepDuration ?? TimeSpan.Zero;

			MetricsHandler.TrySendFeatureMetric(metricArgs);

			if (clearActiveFeatureValue)
			{
				// We do not want to clear it if we are switching.
				ConfigManager.Feature.ActiveFeature = null;
			}
		}

		private void StartListeningOnFeatureCreatedEvents()
		{
			// This handler is never removed, so only one hub should be built per session;
			// otherwise every feature is handled twice.
			ConnectFeatureBase.OnFeatureCreated += FeatureCreatedHandler;
		}

		private void FeatureCreatedHandler(IConnectFeature sender)
		{
			if (sender != null) // Can be null if invalid project is open.
			{
				sender.OnFeatureInvoked += FeatureInvokedHandler;
				// Info must be non-null here, because Info.Key is read without a null check.
				if (FeatureDictionary.TryGetValue(sender.Info.Key, out var feature))
				{
					feature.Instance = sender;
				}
				else
				{
					FeatureDictionary.Add(sender.Info.Key, new Feature { Type = sender.GetType(), Instance = sender }); // Needed for features that are not added to FeatureKeyDictionary, i.e. not defined in the project's Factories.cs file.
				}
			}
		}

		/// <summary>
		/// Falls back to a built-in definition when the config has no PluginUpdater feature, so the
		/// enabled check below always has a value to read.
		/// </summary>
		private static FeatureData PluginUpdaterFeature
			=> ConfigManager.Feature.GetFeature<ConnectFeatureInfo>("DalneNexPluginUpdater") ?? pluginUpdaterFeatureFallback;

		// if for some reason config doesn't return PluginUpdater feature, we use this instead.
		private static FeatureData pluginUpdaterFeatureFallback = new FeatureData()
		{
			Key = "DalneNexPluginUpdater",
			HelpKey = "DalneNexPluginUpdaterHelp",
			IsEnabled = true,
			IsVisible = false,
			IsEnabledByDefault = true,
			HasPlainEndpoint = false,
			ManufacturerName = "DalneNex",
			ModuleKey = "DalneNex",
			UseToken = true,
			Mode = FeatureMode.DownloadAndBrowse
		};

		/// <summary>
		/// If PluginUpdater is enabled and update is found, this method performs the UI. 
		/// </summary>
		/// <param name="args"></param>
		/// <remarks>
		/// If args are returned as null, it means PluginUpdater feature has attempted re-invoke.
		/// If args are returned as non-null, it should be replaced with the passed in args 
		/// (altered status from start to something else).</remarks>
		private FeatureInvokeEventArgs PerformPluginUpdatePromptIfNeeded(FeatureInvokeEventArgs args)
		{

			// Every condition must hold. The executed flag is set before any work is done, so a
			// failure still blocks any further prompt in this session.
			if (!PluginUpdaterFeatureExecuted &&
				PluginUpdaterFeature.IsEnabled &&
				UpdateCheckerBase.UpdateCheckPerformed &&
				!UpdateCheckerBase.UpdateDownloadAttempted &&
				PluginUpdater != null &&
				// ReSharper disable PossibleNullReferenceException
					!ConfigManager.Registry.ForceOffline
					)
			{
				// ReSharper restore PossibleNullReferenceException

				PluginUpdaterFeatureExecuted = true;

				ErrorUtils.LogMessage(
					$"BelviLix Connect's PluginUpdater module now checks available updates from BelviLix Portal API.");

				try
				{
					// Disposing the handler is taken to commit feature.Status, so every branch
					// inside sets it before the using block ends.
					using (var feature = new ControllerFeatureHandler(PluginUpdaterFeature, true,
						default(FunctionEndStatus)))
					{
						try
						{
							if (UpdateCheckerBase.UpdateAvailable)
							{
								// This will proceed to ask for user input of wanting to actually do the update.
								// The download and interface might take a while and will report with UI if short message is not sufficient.
								// This also means that this will NOT handle any updates on copied plugins (i.e. DalneNex, Revit version ..2024-copy or Alternative version <copy>).
								// When actually updating alternative version would be different. It's a separate installer though.
								// We don't need to attempt else as UpdateDownloadAttempted ensures we'll try update check and download only once when new version is found.
								var status = PluginUpdater.DownloadUpdate();
								switch (status)
								{
									case PluginUpdaterDownloadResult.Downloaded:
										// After a successful download the feature that was asked
										// for is turned into a Disabled start, so it does not run
										// this time.
										args = new FeatureInvokeEventArgs(args.Step, FeatureStatus.Disabled, args.Parameters);
										feature.Status = FunctionEndStatus.Installed;
										break;
									default:
										FunctionEndStatus result;
										TryHandleAndReportUpdaterCancelRelatedConcerns(out result);
										feature.Status = result;
										break;
								}
							}
							else
							{
								feature.Status = FunctionEndStatus.NoStatus;
							}
						}
						catch (Exception)
						{
							feature.Status = FunctionEndStatus.Failed;
							// The exception is rethrown after the status is set; the outer catch
							// logs it and still returns args, so the requested feature goes on.
							throw;
						}
					}
				}
				catch (MCConnectException mcce)
				{
					ErrorUtils.LogError(mcce, false);
				}
				catch (Exception err)
				{
					ErrorUtils.LogError($"PluginUpdater threw an unexpected exception. {err.Message}", err,
						ConnectErrorLevel.Exception, ConnectErrorCode.UpdateFailedWhileProcessing);
				}
			}

			// Pass back args as they are or without changes.
			return args;
		}

		/// <summary>
		/// Any failure while reporting ends as Cancelled and is logged, so it is never reported as
		/// Installed.
		/// </summary>
		private bool TryHandleAndReportUpdaterCancelRelatedConcerns(out FunctionEndStatus status)
		{
			try
			{
				HandleAndReportUpdaterCancelRelatedConcerns(out status);
				return true;
			}
			catch (Exception e)
			{
				// Not letting UpdaterFeature commit to ControllerFeatureHandler  status.
				// When downloaded succeeded then status may be Installed in error state.
				ErrorUtils.LogError("HandleAndReportUpdaterCancelRelatedConcerns failed unexpectedly!", e);
				status = FunctionEndStatus.Cancelled;
				return false;
			}
		}

		/// <summary>
		/// This method handles user notification of update download being cancelled.
		/// It also sets status for metrics.
		/// </summary>
		/// <param name="status"></param>
		private void HandleAndReportUpdaterCancelRelatedConcerns(out FunctionEndStatus status)
		{
			// Ensure status has a value.
			status = FunctionEndStatus.Cancelled;
			// Show cancelled
			if (PluginUpdater.HasLastDownloadPacketResult && PluginUpdater.Success)
			{
				ErrorUtils.LogMessage(
					$"Update download was successful, but the installation itself is postponed to later time.");
				// Lets also set the metrics to show as if succeeded.
				status = FunctionEndStatus.Installed;
				return;
			}

			if (PluginUpdater.HasLastDownloadPacketResult && PluginUpdater.DidLastDownloadEndInException)
			{
				// For example, a fraction of 0.42 is shown as "42%".
				string downloaded = $"{PluginUpdater.DownloadedPercentage * 100f}%";

				MCConnectException ourException;

				if (PluginUpdater.WasDownloadCancelled)
				{
					// No status. Means attempted.

					ourException =
						new MCConnectException(ConnectErrorCode.UpdaterCancelledWhileProcessing,
							$"Updater cancelled at {downloaded}.",
							$"PluginUpdater was cancelled when the download was at {downloaded} after {PluginUpdater.DownloadDuration.ToString(@"g")} from start.",
							ConnectErrorLevel.Warning, PluginUpdater.LastDownloadException);
				}
				else
				{
					status = FunctionEndStatus.Failed;
					var details =
						$"Additional information: downloaded={downloaded}, duration={PluginUpdater.DownloadDuration.ToString(@"g")}";
					if (PluginUpdater.LastDownloadException is WebException e)
					{
						details += $", status={e.Status}";
						if (e.Response is HttpWebResponse response)
						{
							details += $", error=HTTP{(int)response.StatusCode}";
						}
					}

					ourException = new MCConnectException(ConnectErrorCode.UpdateFailedWhileProcessing,
						$"Updater failed at {downloaded}.",
						$"PluginUpdater was cancelled. {details}",
						ConnectErrorLevel.Exception, PluginUpdater.LastDownloadException);
				}

				// Show error and write to metrics as error details.
				ErrorUtils.LogError(ourException, true);
			}
			else
			{
				MCConnectException ourException;
				// Cancelled with no exception: the message says how far the download got if it had
				// started. It is logged without showing an error dialog.
				if (PluginUpdater.HasLastDownloadPacketResult && PluginUpdater.DidDownloadStart)
				{
					string downloaded = $"{PluginUpdater.DownloadedPercentage * 100f}%";
					ourException = new MCConnectException(
						ConnectErrorCode.UpdaterCancelledWhileProcessing, $"Updater cancelled at {downloaded}.",
						$"PluginUpdater was cancelled when the download was at {downloaded} after {PluginUpdater.DownloadDuration.ToString(@"g")} from start.",
						ConnectErrorLevel.Warning);
				}
				else
				{
					ourException = new MCConnectException(ConnectErrorCode.UpdaterCancelledWhileProcessing,
						"Updater cancelled.", "PluginUpdater was cancelled before download was started.",
						ConnectErrorLevel.Warning);
				}

				// Just show message and write to metrics as cancelled details.
				ErrorUtils.LogError(ourException, false);
			}
		}
	}
}
