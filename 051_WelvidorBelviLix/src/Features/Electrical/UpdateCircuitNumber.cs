/*
 * Writes each electrical element's circuit numbers, circuit IDs and panel names into three shared
 * parameters, as part of a base update workflow that first calls FetchElements and then
 * UpdateElements. FetchElements picks the elements from the whole document, the current selection
 * or a list supplied by a calling command, depending on how the command runs and on Range.
 * UpdateElements finds each element's circuits with FetchCircuits and collects their values with
 * GetCircuitData. It then writes them as sorted, comma-joined strings with SetCircuitData, or
 * clears stale values with ResetParameters when no circuit is found.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using System.Collections.Generic;
using System.Linq;
using static Welvidor.BelviLix.Features.Common.UpdateParameterResultEnum;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Utils;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Electrical;

namespace Welvidor.BelviLix.Features.Electrical
{
	public class UpdateCircuitNumber : UpdateParametersBase
	{
		public UpdateCircuitNumber(UIApplication uiApp) : this(uiApp, true)
		{
		}

		public UpdateCircuitNumber(UIApplication uiApp, bool isOwnCommand) : base(uiApp, isOwnCommand)
		{
			// -1 is the default; the only value this class tests is 2, which makes a standalone
			// run ignore the preselected list.
			Range = -1;
			PreselectedElementList = new List<Element>();
		}

		/// <summary>
		/// Supplied by a calling command; in a standalone run, a non-empty list only chooses the
		/// current selection over the whole document.
		/// </summary>
		public List<Element> PreselectedElementList {get; set;}
		public int Range {get; set;}

		protected override List<Element> FetchElements()
		{
			using ( var trc = new MTraceFunc( System.Reflection.MethodBase.GetCurrentMethod() ) )
			{
				List<Element> candidates;
				// A copy, so clearing it for Range 2 leaves the public list untouched.
				var executionElements = new List<Element>(PreselectedElementList);
				var categoryRule = new CRevCategoryFilterRule
				{
					inversed = false			// include only conditioned categories
				};
				// Every candidate must belong to an electrical category; elements of other
				// categories are dropped before any update.
				var categories = CRevCategoryGroupUtils.electricalCategories(true);
				categoryRule.addConditions(categories);
				var filter = new CRevElementFilter();
				filter.addRule(categoryRule);
				if (IsUsedAsSeparateCommand)
				{
					// Fetch the elements to be processed by the command.
					var selected = UiDocument.Selection.SelectionElements(Document);
					var selectionElements = filter.filterElements(selected);
					// Range 2 always forces the whole-document branch below, even when preselected
					// elements exist.
					if (Range == 2)
					{
						executionElements.Clear();	// Ensure that preselected items will not be used.
					}
					// With no preselected elements, every electrical element in the document is
					// processed and the UI selection is ignored.
					if (executionElements == null || executionElements.Count == 0)
					{
						// Either no preselected elements or selected Project in PreferenceSelections -> Selection
						// Process all elements in current document.
						candidates = CRevElementIter.electricalElements(Document, false);
						if (candidates == null)
						{
							// A null from the document iterator ends the fetch with null rather
							// than an empty list.
							return null;
						}
					}
					else
					{
						// Process only selected elements.
						candidates = new List<Element>();
						// Candidates come from the category-filtered UI selection, not from the
						// preselected list, so an empty selection gives an empty candidate list.
						if (selectionElements != null)
						{
							candidates.AddRange(selectionElements);
						}
					}
				}
				else
				{
					// Called from another command.
					// Process only preselected elements.
					if (PreselectedElementList == null || PreselectedElementList.Count < 1)
					{
						// A nested run with nothing preselected has no fallback to the document or
						// the selection.
						return null;
					}
					var preselectionElements = filter.filterElements(PreselectedElementList);
					candidates = new List<Element>();
					if (preselectionElements != null)
					{
						candidates.AddRange(preselectionElements);
					}
				}

				// Exclude excluded elements
				var excludeRule = new CRevCategoryFilterRule
				{
					inversed = true				// exclude conditioned categories
				};
				// Cable trays, conduits and their fittings are removed last, so none of them is
				// updated on any path.
				excludeRule.addCondition(BuiltInCategory.OST_CableTray);
				excludeRule.addCondition(BuiltInCategory.OST_CableTrayFitting);
				excludeRule.addCondition(BuiltInCategory.OST_Conduit);
				excludeRule.addCondition(BuiltInCategory.OST_ConduitFitting);
				var excludeFilter = new CRevElementFilter();
				excludeFilter.addRule(excludeRule);
				var elements = excludeFilter.filterElements(candidates);
				return elements;
			}
		}

		protected override void UpdateElements(List<Element> elementList)
		{
			using ( var trc = new MTraceFunc( System.Reflection.MethodBase.GetCurrentMethod() ) )
			{
				var transactionName = CRevString.localStr(800, "Update circuit numbers");

				// All elements are updated in one transaction, so a failure on one element does
				// not roll back the others.
				using (var t = new Transaction(Document, transactionName))
				{
					t.Start();

					foreach (var elem in elementList)
					{
						ElementBase baseElem = null;
						try
						{
							// Null or no-longer-valid elements are skipped with no result message
							// and no counter change.
							if (elem?.IsValidObject == true)
							{
								// Read-only elements and elements in external files are counted
								// and reported as NoAccess, and no parameter is touched.
								if (!ElementBase.PermissionToEditElement(Document, elem.Id))
								{
									NotAccessCount++;
									// Cannot change read-only element or element in external file
									SetResultMessage(elem, NoAccess);
									continue;
								}

								// FetchCircuits also sets baseElem to the wrapper whose parameters
								// are written, so it must run before ResetParameters or
								// SetCircuitData.
								var circuits = FetchCircuits(elem, out baseElem);
								if ((circuits == null) || (circuits.Count == 0))
								{
									// An element without circuits has any earlier values cleared,
									// but it is still reported as Updated.
									ResetParameters(ref baseElem);
									SetResultMessage(elem, UpdateParameterResultEnum.Updated);
									continue;
								}

								var circuitNumbers = new List<string>();
								var circuitIds = new List<string>();
								var panelCodes = new List<string>();
								GetCircuitData(circuits, out circuitNumbers, out circuitIds, out panelCodes);

								SetCircuitData(baseElem, circuitNumbers, circuitIds, panelCodes);
								SetResultMessage(elem, UpdateParameterResultEnum.Updated);
							}
						}
						catch (Autodesk.Revit.Exceptions.ApplicationException appException)
						{
							// Only Revit API exceptions are caught, journaled and reported as
							// OtherFailure; the loop then moves on to the next element.
							var msg = transactionName + " " + appException.GetType().Namespace + "::" + appException.GetType().Name + "\n\r" + appException.Message;
							WriteJournalException(msg);
							SetResultMessage(elem, OtherFailure);
						}
					}
					// Commits even if some elements failed, keeping every successful write.
					t.Commit();
				}
			}
		}

		protected override void GetResultValues(UpdateParameterResultEnum result, out int resultId,
			out string defaultText, out CRevResultMessage.ResultType resultType)
		{
			base.GetResultValues(result, out resultId, out defaultText, out resultType);
			// Only the Updated result gets its own message id and text; all other results keep the
			// base values.
			if (result == UpdateParameterResultEnum.Updated)
			{
				resultId = 69874;
				defaultText = "Circuit numbers and IDs updated";
			}
		}

		private List<ElectricalSystem> FetchCircuits(Element elem, out ElementBase baseElem)
		{
			var circuitList = new List<ElectricalSystem>();
			// Wires are detected by category id and read through the wire wrapper; every other
			// element goes through the generic wrapper.
			if ((long)ElemId.GetCategoryValue(elem.Category.Id) == (long)BuiltInCategory.OST_Wire)
			{
				var wire = new CRevWire(elem);
				circuitList.AddRange(wire.circuits);
				baseElem = wire;
			}
			else
			{
				var elementWrapper = new CRevElement(elem);
				if (elementWrapper.famInstance != null)
				{
					// For a panel, only the panel's own Circuit is collected, not the circuits it
					// feeds.
					if (elementWrapper.isElectricalPanel())
					{
						var panelElement = new ElectricalPanel(elem);
						if (panelElement.Circuit != null)
						{
							circuitList.Add(panelElement.Circuit);
						}
					}
					else
					{
						// Other family instances collect every electrical system reachable from
						// their MEP model.
						var allCircuits = ElectricalUtils.GetAllElectricalSystems(elementWrapper.famInstance.MEPModel);
						if (allCircuits != null)
						{
							foreach (var elmSystem in allCircuits)
							{
								circuitList.Add(elmSystem);
							}
						}
					}
				}
				// Elements that are not family instances end with an empty list, so the caller
				// resets their parameters.
				baseElem = elementWrapper;
			}

			return circuitList;
		}

		private void ResetParameters(ref ElementBase baseElem)
		{
			bool resetValues = false;
			string paramValue = string.Empty;
			// Each of the three parameters is cleared only if it exists and holds text, which
			// avoids writing to elements whose values are already empty.
			if (baseElem.Parameters.tryGetValue(CSharedParamId.ParamIdElecCircuitNumber, ref paramValue))
			{
				if (!string.IsNullOrEmpty(paramValue))
				{
					baseElem.Parameters.resetValue(CSharedParamId.ParamIdElecCircuitNumber);
					resetValues = true;
				}
			}

			if (baseElem.Parameters.tryGetValue(CSharedParamId.ParamIdElecCircuitIDs, ref paramValue))
			{
				if (!string.IsNullOrEmpty(paramValue))
				{
					baseElem.Parameters.resetValue(CSharedParamId.ParamIdElecCircuitIDs);
					resetValues = true;
				}
			}

			if (baseElem.Parameters.tryGetValue(CSharedParamId.ParamIdElecPanelName, ref paramValue))
			{
				if (!string.IsNullOrEmpty(paramValue))
				{
					baseElem.Parameters.resetValue(CSharedParamId.ParamIdElecPanelName);
					resetValues = true;
				}
			}

			// UpdatedCount rises at most once per element, however many of the three parameters
			// were cleared.
			if (resetValues)
			{
				UpdatedCount++;
			}
		}

		private bool GetCircuitData(List<ElectricalSystem> circuits,
			out List<string> circuitNumbers, out List<string> circuitIds, out List<string> panelCodes)
		{
			circuitNumbers = new List<string>();
			circuitIds = new List<string>();
			panelCodes = new List<string>();
			// Numbers and IDs keep duplicates across circuits, while panel names are deduplicated
			// below.
			foreach (var elmsystem in circuits)
			{
				string value = null;
				var sysParams = new CElementParameters(elmsystem);
				if (sysParams.tryGetValue(CSharedParamId.ParamIdElecCircuitNumber, ref value))
				{
					if (!string.IsNullOrEmpty(value))
					{
						circuitNumbers.Add(value);
					}
				}

				value = null;
				if (sysParams.tryGetValue(CSharedParamId.ParamIdElecCircuitIDs, ref value))
				{
					if (!string.IsNullOrEmpty(value))
					{
						circuitIds.Add(value);
					}
				}

				// Example: three circuits on panels "LP-1", "LP-1" and "LP-2" give panelCodes
				// ["LP-1", "LP-2"].
				if (!string.IsNullOrEmpty(elmsystem.PanelName) && (panelCodes.Contains(elmsystem.PanelName) == false))
				{
					panelCodes.Add(elmsystem.PanelName);
				}
			}

			return true;
		}

		private bool SetCircuitData(ElementBase baseElem,
			List<string> circuitNumbers, List<string> circuitIds, List<string> panelCodes)
		{
			var numberValue = string.Empty;
			if (circuitNumbers.Count > 0)
			{
				// Natural ordering compares digits as numbers, so ["10", "2", "1"] becomes
				// "1,2,10" and not "1,10,2".
				circuitNumbers.Sort(new NaturalStringOrderComparer());
				var delimiter = string.Empty;
				foreach (var number in circuitNumbers)
				{
					numberValue = numberValue + delimiter + number;
					delimiter = ",";
				}
			}

			var idValue = string.Empty;
			if (circuitIds.Count > 0)
			{
				circuitIds.Sort(new NaturalStringOrderComparer());
				var delimiter = string.Empty;
				foreach (var id in circuitIds)
				{
					idValue = idValue + delimiter + id;
					delimiter = ",";
				}
			}

			var panelValue = string.Empty;
			if (panelCodes.Count > 0)
			{
				panelCodes.Sort(new NaturalStringOrderComparer());
				var delimiter = string.Empty;
				foreach (var panel in panelCodes)
				{
					panelValue = panelValue + delimiter + panel;
					delimiter = ",";
				}
			}

			// Empty lists write empty strings. The && stops at the first setValue that returns
			// false, so later parameters are not written and UpdatedCount is not raised.
			if (baseElem.Parameters.setValue(CSharedParamId.ParamIdElecCircuitNumber, numberValue) &&
				baseElem.Parameters.setValue(CSharedParamId.ParamIdElecCircuitIDs, idValue) &&
				baseElem.Parameters.setValue(CSharedParamId.ParamIdElecPanelName, panelValue))
			{
				UpdatedCount++;
			}

			return true;
		}
	}
}
