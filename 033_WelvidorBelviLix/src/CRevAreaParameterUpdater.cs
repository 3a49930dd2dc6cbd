namespace Welvidor.BelviLix
{
	using Autodesk.Revit.DB;
	using Welvidor.BelviLix.Common.Element;
	using Welvidor.RevitAPI.Common;
	using Welvidor.RevitAPI.Element;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Class for updating detailed element's area parameter
	/// </summary>
	public class CRevAreaParameterUpdater : IRevParameterUpdater
	{
		/// <summary>
		/// Gets the text of area updater action text string id
		/// </summary>
		/// <returns>The text string id</returns>
		public virtual int getActionTextId()
		{
			return 62768;
		}

		/// <summary>
		/// Gets the text of area updater result text string id
		/// </summary>
		/// <returns>The text string id</returns>
		public virtual int getResultTextId()
		{
			return 62768;
		}

		/// <summary>
		/// Gets the parameter group id where the parameter belongs to
		/// </summary>
		/// <returns>The id</returns>
		public virtual int getParameterGroupId()
		{
			return 6;
		}

		/// <summary>
		/// Updates the suface area parameter for the detailed element
		/// </summary>
		/// <param name="elem">The detailed element</param>
		/// <returns>Always true</returns>
		public virtual bool updateParameters(CRevElement elem, Document document)
		{
			CRevDetailedElement detailedElem = null;
			InsulationElement insulationElem = null;
			// Only detailed elements are supported; any other element type throws
			// ArgumentException.
			detailedElem = elem as CRevDetailedElement;
			if (detailedElem == null)
			{
				throw new ArgumentException("CRevDetailedElement is required");
			}
			// The host surface area is updated first, since the insulation below takes its
			// dimensions from the host.
			elem.updateSurfaceAreaParameter();

			// When the host has an insulation instance, its dimensions are taken from the host and
			// its dependent parameters are recalculated.
			if (detailedElem.insulationInstance != null)
			{
				insulationElem = new InsulationElement(detailedElem.insulationInstance);
				insulationElem.SetHostDimensions(detailedElem);
				insulationElem.UpdateParameters(ParameterRole.Dependent);
			}
			// return true as we want to check if parameters are written
			bool bRet = true;
			// True is returned even when nothing changed, so the caller always checks whether the
			// parameters were written.
			return bRet;
		}

		/// <summary>
		/// Return a copy of area updater errors
		/// </summary>
		/// <returns>The hashmap of errors</returns>
		public virtual Dictionary<string, string> getErrors()
		{
			Dictionary<string, string> errorsClone = new Dictionary<string, string>();
			return errorsClone;
		}

		/// <summary>
		/// Return a copy of area updater warnings
		/// </summary>
		/// <returns>The hashmap of warnings</returns>
		public virtual Dictionary<string, string> getWarnings()
		{
			Dictionary<string, string> warningsClone = new Dictionary<string, string>();
			return warningsClone;
		}
	}
}
