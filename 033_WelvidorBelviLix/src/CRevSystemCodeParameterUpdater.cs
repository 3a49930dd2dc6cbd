namespace Welvidor.BelviLix
{
	using Autodesk.Revit.DB;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Class (IRevParameterUpdater) for updating system code parameter
	/// </summary>
	public class CRevSystemCodeParameterUpdater : IRevParameterUpdater
	{
		/// <summary>
		/// Gets the action text id
		/// </summary>
		/// <returns></returns>
		public virtual int getActionTextId()
		{
			return 62732;
		}

		/// <summary>
		/// Gets the result text id
		/// </summary>
		/// <returns></returns>
		public virtual int getResultTextId()
		{
			return 62732;
		}

		/// <summary>
		/// Gets the parameter group, in which the parameter belongs to
		/// </summary>
		/// <returns></returns>
		public virtual int getParameterGroupId()
		{
			return 3;
		}

		/// <summary>
		/// Updates the system code parameter
		/// </summary>
		/// <param name="elem">The element</param>
		/// <returns>true if parameter data was changed</returns>
		public virtual bool updateParameters(CRevElement elem, Document document)
		{
			// Whether anything changed is decided entirely by the element's own system code
			// update; this updater adds no logic of its own.
			bool bRet = elem.updateSystemCode();
			// Keeps this instance reachable until the element update has returned.
			GC.KeepAlive(this);
			return bRet;
		}

		/// <summary>
		/// Return a copy of system code parameter updater errors
		/// </summary>
		/// <returns>The hashmap of errors</returns>
		public virtual Dictionary<string, string> getErrors()
		{
			// Always empty, because this updater never records errors; callers get a fresh
			// dictionary on every call.
			Dictionary<string, string> errorsClone = new Dictionary<string, string>();
			return errorsClone;
		}

		/// <summary>
		/// Return a copy of system code parameter updater warnings
		/// </summary>
		/// <returns>The hashmap of warnings</returns>
		public virtual Dictionary<string, string> getWarnings()
		{
			// Always empty as well, because no warnings are recorded here.
			Dictionary<string, string> warningsClone = new Dictionary<string, string>();
			return warningsClone;
		}
	}
}
