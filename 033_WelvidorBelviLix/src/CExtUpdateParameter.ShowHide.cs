/*
 * Abstract show/hide node number command with two concrete subclasses that differ only in command
 * id and in the localized transaction name they return. Subclasses also supply updateElement,
 * which returns a bool for each element. The base holds a protected FamilyTreeManager and a
 * private, string-keyed CRevFamilySymbol dictionary.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Welvidor.BelviLix.Features.Piping;
    using Welvidor.RevitAPI.Element;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    [Transaction(TransactionMode.Manual), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData), ARevViewLocked3D(true), ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.ThreeD })]
    public abstract partial class CExtShowHideNodeNumber : CExtNodeNumberCommon
    {
        protected FamilyTreeManager m_allTags;
        private Dictionary<string, CRevFamilySymbol> m_symbolLibrary;

        // The bool return is marshalled as a single byte, as in the other command overrides in
        // these files.
        [return: MarshalAs(UnmanagedType.U1)]
        protected abstract bool updateElement(Element elem);

        protected abstract string transactionName();
    }

    [Transaction(TransactionMode.Manual), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData), CommandId(CommandId.ShowNodeNumbers)]
    public partial class CExtShowNodeNumber : CExtShowHideNodeNumber
    {
        /// <summary>
        /// Gives the name for the transaction; the hide subclass returns its own text under a
        /// different string id.
        /// </summary>
        protected override string transactionName() =>
            CRevString.localStr(0x9d1c, "Show node numbers");
    }

    [Transaction(TransactionMode.Manual), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData), CommandId(CommandId.HideNodeNumbers)]
    public partial class CExtHideNodeNumber : CExtShowHideNodeNumber
    {
        protected override string transactionName() =>
            CRevString.localStr(0x9d1e, "Remove node numbers");
    }
}
