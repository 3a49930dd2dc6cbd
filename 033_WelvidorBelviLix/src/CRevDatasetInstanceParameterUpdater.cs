namespace Welvidor.BelviLix
{
	using Autodesk.Revit.DB;
	using Welvidor.RevitAPI.Element;
	using System.Collections.Generic;

	/// <summary>
	/// Class for updating dataset instance parameters
	/// </summary>
	public class CRevDatasetInstanceParameterUpdater : IRevParameterUpdater
	{
		/// <summary>
		/// The parameter type selection passed in; the reference is kept as given, not copied.
		/// </summary>
		List<int> m_parameterSelection = null;

		/// <summary>
		/// Constructor for updates the dataset instance parameters
		/// </summary>
		/// <param name="parameterSelection">Param type (device parameters, etc.)</param>
		public CRevDatasetInstanceParameterUpdater(List<int> parameterSelection)
		{
			// A null selection is stored as it is.
			m_parameterSelection = parameterSelection;
		}

		/// <summary>
		/// Gets the action text id
		/// </summary>
		/// <returns></returns>
		public virtual int getActionTextId()
		{
			return 62727;
		}

		/// <summary>
		/// Gets the result text id
		/// </summary>
		/// <returns></returns>
		public virtual int getResultTextId()
		{
			return 62727;
		}

		/// <summary>
		/// Gets the parameter group
		/// </summary>
		/// <returns></returns>
		public virtual int getParameterGroupId()
		{
			// This updater implements no updateParameters here, so updating the parameters must
			// come from elsewhere.
			return 11;
		}

		/// <summary>
		/// Return a copy of dataset instance parameter updater errors
		/// </summary>
		/// <returns>The hashmap of errors</returns>
		public virtual Dictionary<string, string> getErrors()
		{
			// Always a new empty dictionary, because this updater records no errors.
			Dictionary<string, string> errorsClone = new Dictionary<string, string>();
			return errorsClone;
		}

		/// <summary>
		/// Return a copy of dataset instance parameter updater warnings
		/// </summary>
		/// <returns>The hashmap of warnings</returns>
		public virtual Dictionary<string, string> getWarnings()
		{
			// Always a new empty dictionary, because this updater records no warnings.
			Dictionary<string, string> warningsClone = new Dictionary<string, string>();
			return warningsClone;
		}
	}
}
