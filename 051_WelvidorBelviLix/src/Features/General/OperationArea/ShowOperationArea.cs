/*
 * Creates operation areas for an element's family instance. UpdateElement returns true early when
 * there is no family instance, when IgnoreUnBoundEnabled is on and OprUnbounded is above zero, or
 * when no arrangement provider or arrangement exists. Only after those checks does it test edit
 * permission, returning false if that is denied. Any existing operation area is deleted before
 * CreateOperationAreas builds the new ones from the arrangement.
 */
using Welvidor.BelviLix.Features.Piping;
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Geometry.OperationArea;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Features.General.OperationArea
{
	public class ShowOperationArea : OperationAreaCommon
	{
		/// <summary>
		/// Set to true in the constructor; when false, OprUnbounded is never read and elements with
		/// it set are processed like any other.
		/// </summary>
		public bool IgnoreUnBoundEnabled { get; set; }

		public ShowOperationArea(UIApplication uiApp) : base(uiApp)
		{
			IgnoreUnBoundEnabled = true;
		}

		public override string TransactionName
		{
			get { return CRevString.localStr(40294, "Show  Operation Area"); }
		}

		public override bool UpdateElement(Element elem)
		{
			if (elem == null)
			{
				MTrace.WriteLine(MTrace.Error, "elem is null.");
				throw new System.ArgumentException("elem is null");
			}

			MTrace.WriteLine(MTrace.Note, string.Format("elem: (cat: {0}, id: {1} )", ElemId.GetCategoryValue(elem.Category.Id), ElemId.GetValue(elem.Id)));

			MTrace.WriteLine(MTrace.Note, "Checking OPR...");

			CRevElement revElem = new CRevElement(elem);

			if (revElem.famInstance == null)
			{
				MTrace.WriteLine(MTrace.Error, "No family instance found.");
				return true;
			}

			int unboundValue = 0;
			// When tryGetValue returns false the comparison is not evaluated, so an element
			// without the parameter is still processed.
			if (IgnoreUnBoundEnabled && revElem.Parameters.tryGetValue(CSharedParamId.OprUnbounded, ref unboundValue) && unboundValue > 0)
			{
				MTrace.WriteLine(MTrace.Note, "Unbounded is already enabled, ignoring.");
				return true;
			}

			IOperationAreaArrangementProvider arrangementProvider = SelectOpAFetcher(revElem);
			if (arrangementProvider == null)
			{
				MTrace.WriteLine(MTrace.Error, "No fetcher found for provided element.");
				return true;
			}

			OperationAreaArrangement arrangement = arrangementProvider.FetchArrangement(revElem.famInstance);
			if (arrangement == null)
			{
				MTrace.WriteLine(MTrace.Note, "No area of coverage.");
				return true;
			}

			if (!ElementBase.PermissionToEditElement(elem.Document, elem.Id))
			{
				MTrace.WriteLine(MTrace.Note, "Cannot edit element.");
				return false;
			}

			MTrace.WriteLine(MTrace.Note, "Checking existing OPR...");
			if (OperationAreaManager.HasElementOperationArea(elem))
			{
				MTrace.WriteLine(MTrace.Note, "Has area of coverage already.");
				OperationAreaManager.DeleteOperationArea(arrangement.Instance);
			}

			// Exceptions from creation are only logged; the method returns true either way, so the
			// caller never sees a failed creation as false, and the deletion above has already
			// happened by then.
			try
			{
				MTrace.WriteLine(MTrace.Note, string.Format("Count of OPRs: {0}.", arrangement.OperationAreas.Count()));
				OperationAreaManager.CreateOperationAreas(arrangement);
				MTrace.WriteLine(MTrace.Note, "All completed.");
				return true;
			}
			catch (Exception e)
			{
				MTrace.WriteLine(MTrace.Warning, "create OPR failed.");
				MTrace.WriteLine(MTrace.Error, e.Message);
			}

			return true;
		}
	}
}
