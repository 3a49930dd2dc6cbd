namespace Welvidor.BelviLix
{
	using Autodesk.Revit.DB;
	using Welvidor.BelviLix.Common;
	using Welvidor.BelviLix.Common.Element;
	using Welvidor.RevitCommonUtils;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Class for object status code updater
	/// </summary>
	public class CRevStatusCodeDescParameterUpdater : IRevParameterUpdater
	{
		/// <summary>
		/// Maps a status code to its description; updateParameters reads it without a null check,
		/// so it must be filled before any update runs.
		/// </summary>
		private Dictionary<string, string> m_objectStatusDictionary;

		/// <summary>
		/// Gets the action text id
		/// </summary>
		/// <returns></returns>
		public virtual int getActionTextId()
		{
			return 74181;
		}

		/// <summary>
		/// Gets the text shown in log window
		/// </summary>
		/// <returns></returns>
		public virtual int getResultTextId()
		{
			return 74181;
		}

		/// <summary>
		/// Gets the parameter group, in which the parameter belongs to
		/// </summary>
		/// <returns></returns>
		public virtual int getParameterGroupId()
		{
			return 15;
		}

		/// <summary>
		/// Updates the status code description parameter
		/// </summary>
		/// <param name="elem">The element</param>
		/// <returns>true if parameter data was changed</returns>
		public virtual bool updateParameters(CRevElement elem, Document document)
		{
			const long kTagCodeObjectStatusDesc = 2627;
			const long kTagObjectStatusCode = 2516;

			string strStatusCode = "";
			// When the element has no status code parameter at all, the description is left
			// untouched and false is returned.
			if (elem.Parameters.tryGetValue((CSharedParamId)kTagObjectStatusCode, ref strStatusCode))
			{
				bool bValueChanged = false;
				string newObjectStatusDescription = null;
				// An empty or null status code clears the description rather than leaving a stale
				// one behind.
				if (!String.IsNullOrEmpty(strStatusCode))
				{
					newObjectStatusDescription = "";
					// On a missing key TryGetValue sets the out value to null, so the reset branch
					// below also covers unknown codes.
					this.m_objectStatusDictionary.TryGetValue(strStatusCode, out newObjectStatusDescription);
					// The description is written only for a known code with a non-empty text; any
					// other case resets it.
					if (!String.IsNullOrEmpty(newObjectStatusDescription))
					{
						// The flags are combined with OR so the return value reports any change to
						// the description parameter.
						bValueChanged |= elem.Parameters.setValue((CSharedParamId)kTagCodeObjectStatusDesc, newObjectStatusDescription);
					}
					else
					{
						bValueChanged |= elem.Parameters.resetValue((CSharedParamId)kTagCodeObjectStatusDesc);
					}
				}
				else
				{
					bValueChanged |= elem.Parameters.resetValue((CSharedParamId)kTagCodeObjectStatusDesc);
				}
				System.GC.KeepAlive(this);
				return bValueChanged;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Return a copy of status code desc updater errors
		/// </summary>
		/// <returns>The hashmap of errors</returns>
		public virtual Dictionary<string, string> getErrors()
		{
			Dictionary<string, string> errorsClone = new Dictionary<string, string>();
			return errorsClone;
		}

		/// <summary>
		/// Return a copy of status code desc updater warnings
		/// </summary>
		/// <returns>The hashmap of warnings</returns>
		public virtual Dictionary<string, string> getWarnings()
		{
			Dictionary<string, string> warningsClone = new Dictionary<string, string>();
			return warningsClone;
		}
	}
}
