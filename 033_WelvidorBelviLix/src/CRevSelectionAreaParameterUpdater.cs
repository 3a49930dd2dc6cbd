namespace Welvidor.BelviLix
{
	using Autodesk.Revit.DB;
	using Welvidor.BelviLix.Features.Common;
	using Welvidor.RevitAPI.Element;
	using Welvidor.RevitCommonUtils;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Class for updating selection area parameter
	/// </summary>
	public class CRevSelectionAreaParameterUpdater : IRevParameterUpdater
	{
		const long kTagSelectionArea = 2646;
		private Dictionary<string, string> m_selectionAreasForElements;
		private Dictionary<string, string> m_selectionAreaWarnings;
		private Dictionary<string, string> m_selectionAreaErrors;

		/// <summary>
		/// Selection area updater constructor
		/// </summary>
		/// <param name="m_rdocument">The document data</param>
		/// <param name="categories">List of categories to collect elements</param>
		/// <param name="elements">List of elements</param>
		public CRevSelectionAreaParameterUpdater(CRevDocument m_rdocument,
			List<BuiltInCategory> categories,
			List<Element> elements)
		{
			string strSelectionAreaCode;
			IList<FamilyInstance> selectionAreaMasses = null;
			HashSet<string> executionElementIds;
			m_selectionAreasForElements = new Dictionary<string, string>();
			m_selectionAreaWarnings = new Dictionary<string, string>();
			m_selectionAreaErrors = new Dictionary<string, string>();
			try
			{
				// When masses are found with duplicated names, the lookup throws; the catch below
				// then falls back to the masses that are not duplicated.
				selectionAreaMasses = CRevBOM.getAllMassesSortedByName(m_rdocument.document);
			}
			catch (CRevBOM.CUserMessageException)
			{
				List<FamilyInstance> allMasses = Welvidor.RevitAPI.Element.ElementIterGeneric.Instances<FamilyInstance>(m_rdocument.document, BuiltInCategory.OST_Mass);
				var duplicatedSelectionAreas = CRevBOM.getDuplicatedMassInstances(allMasses);
				strSelectionAreaCode = CRevString.localStr(73033, "Some duplicated selection areas found. Selection area code was not written.");
				foreach (var selectionAreaMass in duplicatedSelectionAreas)
				{
					// Each duplicated mass gets an error keyed by its UniqueId, and its code is
					// never written to any element.
					m_selectionAreaErrors[selectionAreaMass.UniqueId] = strSelectionAreaCode;
				}
				selectionAreaMasses = new List<FamilyInstance>();
				foreach (var item in allMasses)
				{
					if (!duplicatedSelectionAreas.Contains(item))
					{
						selectionAreaMasses.Add(item);
					}
				}
			}
			executionElementIds = new HashSet<string>();
			// Only valid elements from the given list may be marked; elements found in the model
			// outside this list are skipped below.
			foreach (var item in elements)
			{
				if (item.IsValidObject)
				{
					executionElementIds.Add(item.UniqueId);
				}
			}
			foreach (FamilyInstance selectionAreaMass in selectionAreaMasses)
			{
				CRevElementSettings settings = new CRevElementSettings(selectionAreaMass);
				strSelectionAreaCode = settings.value(SelectionArea.ParamNameCode);
				// Without a code value the mass name is used as the code, and no rename check is
				// made.
				if (string.IsNullOrWhiteSpace(strSelectionAreaCode))
				{
					strSelectionAreaCode = selectionAreaMass.Name;
				}
				else
				{
					string strDescription = settings.value(SelectionArea.ParamNameDescription);
					// The expected type name is "code - description", or just the code when the
					// description is blank; for example code A1 with description North gives "A1 -
					// North".
					string typeAndCodeAttributeName = !string.IsNullOrWhiteSpace(strDescription) ? strSelectionAreaCode + " - " + strDescription : strSelectionAreaCode;
					// Compared ignoring case, so a name that differs only in letter case raises no
					// warning.
					if (string.Compare(selectionAreaMass.Name, typeAndCodeAttributeName, StringComparison.OrdinalIgnoreCase) != 0)
					{
						m_selectionAreaWarnings[selectionAreaMass.UniqueId] =
							CRevString.localStr(73032, "Selection area family type has been renamed with Revit. Selection area code may differ from family type name. Rename selection area with “Selection Area”-tool.");
					}
				}
				List<string> massFamilyNames = new List<string>();
				massFamilyNames.Add(selectionAreaMass.Name);
				// Finds the elements of the given categories that belong to this mass, matched by
				// the mass name.
				List<Element> elementsToMark = CRevBOM.findElements(m_rdocument.document, categories, null, massFamilyNames);
				foreach (Element elementToMark in elementsToMark)
				{
					if (!executionElementIds.Contains(elementToMark.UniqueId))
					{
						continue;
					}
					string existingSelectionAreas = null;
					if (!m_selectionAreasForElements.TryGetValue(elementToMark.UniqueId, out existingSelectionAreas))
					{
						m_selectionAreasForElements.Add(elementToMark.UniqueId, strSelectionAreaCode);
					}
					else
					{
						// An element inside several areas collects every code, joined with "|" in
						// mass name order; for example "A1|B2".
						m_selectionAreasForElements[elementToMark.UniqueId] = existingSelectionAreas + "|" + strSelectionAreaCode;
					}
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Get the text of selection area updater action text string id
		/// </summary>
		/// <returns>The text string id</returns>
		public virtual int getActionTextId()
		{
			return 73030;
		}

		/// <summary>
		/// Gets the text of selection area updater result text string id
		/// </summary>
		/// <returns>The text string id</returns>
		public virtual int getResultTextId()
		{
			return 73030;
		}

		/// <summary>
		/// Gets the parameter group id where the parameter belongs to
		/// </summary>
		/// <returns>The id</returns>
		public virtual int getParameterGroupId()
		{
			return 17;
		}

		/// <summary>
		/// Updates the selection area parameter for the detailed element
		/// </summary>
		/// <param name="elem">The detailed element</param>
		/// <returns></returns>
		public virtual bool updateParameters(CRevElement elem, Document document)
		{
			string strOldSelectionArea = null;
			// The old value is read only to compare against; if the parameter is missing it stays
			// null.
			elem.Parameters.tryGetValue((CSharedParamId)kTagSelectionArea, ref strOldSelectionArea);
			string strSelectionArea = "";
			m_selectionAreasForElements.TryGetValue(elem.element.UniqueId, out strSelectionArea);
			// Elements that are not in any selection area have the parameter cleared.
			if (String.IsNullOrEmpty(strSelectionArea))
			{
				elem.Parameters.resetValue((CSharedParamId)kTagSelectionArea);
			}
			else
			{
				elem.Parameters.setValue((CSharedParamId)kTagSelectionArea, strSelectionArea);
			}
			// Reports a change by comparing strings; when there is no old value and nothing to
			// write, null is compared with null, which counts as unchanged.
			bool bRet = strSelectionArea != strOldSelectionArea;
			GC.KeepAlive(this);
			return bRet;
		}

		/// <summary>
		/// Return the selection area updater errors
		/// </summary>
		/// <returns>The hashmap of errors</returns>
		public virtual Dictionary<string, string> getErrors()
		{
			// Returns the live dictionary rather than a copy, so anything the caller changes
			// affects this updater.
			Dictionary<string, string> errorsClone = m_selectionAreaErrors;
			return errorsClone;
		}

		/// <summary>
		/// Return the selection area updater warnings
		/// </summary>
		/// <returns>The hashmap of warnings</returns>
		public virtual Dictionary<string, string> getWarnings()
		{
			Dictionary<string, string> warningsClone = m_selectionAreaWarnings;
			return warningsClone;
		}
	}
}
