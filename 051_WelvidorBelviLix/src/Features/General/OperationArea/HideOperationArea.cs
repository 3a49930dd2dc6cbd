/*
 * Removes operation areas from elements. UpdateElement throws on a null element and returns false
 * when the element may not be edited. Otherwise it deletes the operation area through
 * OperationAreaManager when the element wraps a family instance, and returns true when it does
 * not. UpdateElements lets the base class handle the list, then clears unused operation areas in a
 * separate transaction.
 */
using Welvidor.BelviLix.Features.Piping;
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Features.General.OperationArea
{
	public class HideOperationArea : OperationAreaCommon
	{
		public HideOperationArea(UIApplication uiApp) : base(uiApp)
		{
		}

		public override string TransactionName
		{
			get { return CRevString.localStr(40296, "Hide Operation Area"); }
		}

		/// <summary>
		/// The count from base.UpdateElements is returned unchanged; the cleanup runs in its own
		/// transaction only after the base call has returned, so it sees the document as the base
		/// left it.
		/// </summary>
		public override int UpdateElements(System.Collections.Generic.List<Element> elems)
		{
			int ret = base.UpdateElements(elems);

			using (Transaction trans = new Transaction(Document, "Cleaning up the document"))
			{
				trans.Start();
				OperationAreaManager.CleanUnusedOperationAreas(Document);
				trans.Commit();
			}

			return ret;
		}

		public override bool UpdateElement(Element elem)
		{
			if (elem == null)
			{
				MTrace.WriteLine(MTrace.Error, "elem is null.");
				throw new ArgumentNullException("elem");
			}

			MTrace.WriteLine(MTrace.Note, string.Format("elem: (cat: {0}, id: {1} )", ElemId.GetCategoryValue(elem.Category.Id), ElemId.GetValue(elem.Id)));

			// Permission is checked before the family instance lookup, so a non-editable element
			// returns false even when there would be nothing to delete.
			if (!ElementBase.PermissionToEditElement(elem.Document, elem.Id))
			{
				MTrace.WriteLine(MTrace.Note, "Cannot edit element.");
				return false;
			}

			CRevElement revElem = new CRevElement(elem);

			if (revElem.famInstance != null)
			{
				MTrace.WriteLine(MTrace.Note, "Deleting and exit");
				return OperationAreaManager.DeleteOperationArea(revElem.famInstance);
			}

			MTrace.WriteLine(MTrace.Note, "Exit without deleting.");
			return true;
		}
	}
}
