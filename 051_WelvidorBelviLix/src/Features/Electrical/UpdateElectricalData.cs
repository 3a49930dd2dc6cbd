/*
 * Runs a list of selectable electrical update features in ascending Id order and gathers each
 * feature's operation results into one OperationalResult. Do decides the mode first: a non-empty
 * element list makes every feature run nested on those elements with range 1. Without elements,
 * each feature runs as its own command with range -1. UpdateFeaturesData then builds the worker
 * for each selected feature, passes it the mode, range and valid elements, runs it, appends its
 * results and steps the shared progress bar.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop.Utils;
using System;
using System.Collections.Generic;
using System.Reflection;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.Features.Electrical
{
	public class UpdateElectricalData
	{
		/// <summary>
		/// Mode fields stay at these defaults unless Do receives elements; they are then passed to
		/// every feature worker.
		/// </summary>
		private List<Element> preselectedElementList = new List<Element>();
		private bool updateAsOwnCommand = true;
		private int range = -1;

		public UpdateElectricalData(UIApplication uiApp)
		{
			// Created before argument validation, so the result object exists even if construction
			// then throws.
			OperationalResult = new CRevOperationResult();
			if (uiApp == null)
			{
				throw new ArgumentNullException("uiApp");
			}

			if (!uiApp.IsValidObject)
			{
				throw new InvalidOperationException("UI Application is not valid.");
			}

			this.UiApplication = uiApp;
		}

		public UIApplication UiApplication { get; private set; }
		public UIDocument UiDocument { get { return this.UiApplication.ActiveUIDocument; } }
		public Document Document { get { return this.UiApplication.ActiveUIDocument.Document; } }
		public CRevOperationResult OperationalResult { get; set; }
		protected CRevThreadedProgressBar ProgressBar { get; set; }

		/// <summary>
		/// Always returns true; the outcome of the features is carried by OperationalResult.
		/// </summary>
		public bool Do(List<SimpleItemVM> updateFeatures, List<Element> elements, CRevThreadedProgressBar progress)
		{
			if (elements != null && elements.Count > 0)
			{
				preselectedElementList = elements;
				// With range 1, UpdateCircuitNumber does not clear its preselected list, and the
				// nested run processes only these elements.
				range = 1;
				updateAsOwnCommand = false;
			}

			updateFeatures.Sort(CompareById);
			ProgressBar = progress;
			UpdateFeaturesData(updateFeatures);

			return true;
		}

		protected bool UpdateFeaturesData(List<SimpleItemVM> updateFeatures)
		{
			using (var trc = new MTraceFunc(MethodBase.GetCurrentMethod()))
			{
				// Overwritten only by the UpdateCircuitNumber and UpdateCircuitLengths runs and by
				// the default case, so the returned value reflects the last of these to run.
				var execResult = true;
				updateFeatures.Sort(CompareById);
				foreach (var feature in updateFeatures)
				{
					// Unselected features are skipped before the progress step, so the bar
					// advances once per selected feature.
					if (!feature.IsSelected)
					{
						continue;
					}

					// The item's Id is cast to the feature enum; any value without a case is
					// traced as an error and sets execResult to false.
					switch ((CSharedFeatureCommands.UpdateParameterFeature)feature.Id)
					{
						case CSharedFeatureCommands.UpdateParameterFeature.feature_updateCircuitNumber:
						{
							MTrace.WriteLine(MTrace.Note, $"Begin: Update of circuit numbers and ID.");
							// Each worker gets a new list holding only the non-null elements still
							// valid at that point, since earlier features run before it.
							var updateCircuitNumber = new UpdateCircuitNumber(UiApplication, updateAsOwnCommand)
							{
								PreselectedElementList =
									preselectedElementList.FindAll(el => el?.IsValidObject ?? false),
								Range = range
							};
							execResult = updateCircuitNumber.Do();
							OperationalResult.append(updateCircuitNumber.OperationalResult);
							MTrace.WriteLine(MTrace.Note, $"End: Update of circuit numbers and ID.");
						}
						break;

						case CSharedFeatureCommands.UpdateParameterFeature.feature_updateCablePacket:
						{
							MTrace.WriteLine(MTrace.Note, $"Begin: Update of cable packets.");
							// Cable packets and supply lengths share one worker type; the two
							// cases differ only in which of the doTasks flags is true.
							var updateCableInfo = new CRevUpdateCablePacket(UiDocument);
							updateCableInfo.preselectedElementList =
								preselectedElementList.FindAll(el => el?.IsValidObject ?? false);
							updateCableInfo.range = range;
							updateCableInfo.doTasks(updatePackets: true, updateSupplyLengths: false,
								isOwnCommand: updateAsOwnCommand);
							OperationalResult.append(updateCableInfo.operationResult);
							MTrace.WriteLine(MTrace.Note, $"End: Update of cable packets.");
						}
						break;

						case CSharedFeatureCommands.UpdateParameterFeature.feature_updateSupplyLengths:
						{
							MTrace.WriteLine(MTrace.Note, $"Begin: Update of supply cable lengths.");
							var updateCableInfo = new CRevUpdateCablePacket(UiDocument);
							updateCableInfo.preselectedElementList =
								preselectedElementList.FindAll(el => el?.IsValidObject ?? false);
							updateCableInfo.range = range;
							updateCableInfo.doTasks(updatePackets: false, updateSupplyLengths: true,
								isOwnCommand: updateAsOwnCommand);
							OperationalResult.append(updateCableInfo.operationResult);
							MTrace.WriteLine(MTrace.Note, $"End: Update of supply cable lengths.");
						}
						break;

						case CSharedFeatureCommands.UpdateParameterFeature.feature_updateWireData:
						{
							MTrace.WriteLine(MTrace.Note, $"Begin: Update of wire data.");
							var updateWireData = new CRevUpdateWireData(UiDocument)
							{
								preselectedElementList = preselectedElementList.FindAll(el => el?.IsValidObject ?? false),
								range = range
							};
							updateWireData.doTasks(updateAsOwnCommand);
							OperationalResult.append(updateWireData.operationResult);
							MTrace.WriteLine(MTrace.Note, $"End: Update of wire data.");
						}
						break;

						case CSharedFeatureCommands.UpdateParameterFeature.feature_updateLongestBranchLength:
						{
							MTrace.WriteLine(MTrace.Note, $"Begin: Update of longest branch lengths.");
							var updateCircuitLength = new UpdateCircuitLengths(UiApplication, updateAsOwnCommand)
							{
								PreselectedElementList =
									preselectedElementList.FindAll(el => el?.IsValidObject ?? false),
								Range = range
							};
							execResult = updateCircuitLength.Do();
							OperationalResult.append(updateCircuitLength.OperationalResult);
							MTrace.WriteLine(MTrace.Note, $"End: Update of longest branch lengths.");
						}
						break;

						default:
							MTrace.WriteLine(MTrace.Error, $"Unrecognized feature to update data.");
							execResult = false;
							break;
					}

					ProgressBar?.step();
				}
				return execResult;
			}
		}

		/// <summary>
		/// Orders by ascending Id; equal Ids return 0.
		/// </summary>
		private static int CompareById(SimpleItemVM item1, SimpleItemVM item2)
		{
			// "Neutral comparison:
			//   < 0 - item1 < item2 
			//  = 0 - item1 equal item2 
			//  > 0 - item1 more than item2"
			if (item1.Id < item2.Id) return -1;
			else if (item1.Id > item2.Id) return 1;
			else return 0;
		}
	}
}
