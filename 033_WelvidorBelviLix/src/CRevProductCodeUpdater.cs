namespace Welvidor.BelviLix
{
	using Autodesk.Revit.DB;
	using Welvidor.BelviLix.Common.Element;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Class (IRevParameterUpdater) for product code updater updating
	/// </summary>
	public class CRevProductCodeUpdater : IRevParameterUpdater
	{
		/// <summary>
		/// Collects the detailed elements while updateParameters runs; nothing in this class ever
		/// writes a product code.
		/// </summary>
		private List<CRevDetailedElement> m_elems;

		/// <summary>
		/// Constructor for product code updater
		/// </summary>
		public CRevProductCodeUpdater()
		{
			m_elems = new List<CRevDetailedElement>();
		}

		/// <summary>
		/// Gets the action text id
		/// </summary>
		/// <returns></returns>
		public virtual int getActionTextId()
		{
			return 62731;
		}

		/// <summary>
		/// Gets the result text id
		/// </summary>
		/// <returns></returns>
		public virtual int getResultTextId()
		{
			return 62731;
		}

		/// <summary>
		/// Parameter group into which parameter belongs
		/// </summary>
		/// <returns></returns>
		public virtual int getParameterGroupId()
		{
			return 20;
		}

		/// <summary>
		/// Update product code parameter for individual element
		/// </summary>
		/// <param name="elem">The element</param>
		/// <returns>Always false</returns>
		public virtual bool updateParameters(CRevElement elem, Document document)
		{
			CRevDetailedElement detailedElem = null;
			// Null or invalid elements are skipped, so they never enter the collected list.
			if ((bool)elem && elem.element.IsValidObject)
			{
				detailedElem = CRevElementFactory.instance.createDetailedElement(elem.element);
				// Each call appends to the list, so an element passed twice is added twice.
				m_elems.Add(detailedElem);
			}
			GC.KeepAlive(this);
			// False is always returned, because this step only collects elements and changes no
			// parameter.
			return false;
		}

		/// <summary>
		/// Return a copy of system product code parameter updater errors
		/// </summary>
		/// <returns>The hashmap of errors</returns>
		public virtual Dictionary<string, string> getErrors()
		{
			Dictionary<string, string> errorsClone = new Dictionary<string, string>();
			return errorsClone;
		}

		/// <summary>
		/// Return a copy of system product code parameter updater warnings
		/// </summary>
		/// <returns>The hashmap of warnings</returns>
		public virtual Dictionary<string, string> getWarnings()
		{
			Dictionary<string, string> warningsClone = new Dictionary<string, string>();
			return warningsClone;
		}
	}
}
