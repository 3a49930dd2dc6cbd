/*
 * Holds Revit add-in commands and a helper base that finds the highest of an element's indexed
 * values. CExtSheetManager builds a batch of sheets from a template sheet inside one transaction.
 * It copies the template's generic annotation, line, text note and detail component elements onto
 * each new sheet. When the template carries a panel code, it also files each new sheet under that
 * code and sets schematic parameters. Before sheets are removed, it can report whether the active
 * view is among them and switch the UI to another open view. The other command classes carry only
 * a command id and Revit transaction, regeneration and journaling attributes.
 */
using System.Collections.Generic;
using System.Linq;
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using RevitAPIUIIFC = Autodesk.Revit.DB.IFC;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

using Welvidor;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix
{
/// <summary>
/// Base type whose getMaxIndex scans a CRevElement's 1-based indexed values through riAmount,
/// riHasValue and riGetValue.
/// </summary>
class CRevInstallRunningIndex
{
    protected Autodesk.Revit.UI.UIApplication m_rUiApp;
    protected Autodesk.Revit.DB.Document m_rDoc;
    protected CRevDocument m_doc;
    protected System.Collections.Generic.List<Autodesk.Revit.DB.Parameter> m_paramList;
    /// <summary>
    /// Returns the largest stored value among indices 1 through elem.riAmount, or 0 when elem is
    /// null, riAmount is zero or negative, or no index holds a value. The running maximum starts at
    /// 0, so negative values never win. Example: riAmount 3, index 1 holds 2, index 2 is empty and
    /// index 3 holds 5, which yields 5.
    /// </summary>
    protected int getMaxIndex(CRevElement elem)
    {
        int maxIndex;

        if (elem is null == true)
        {
            maxIndex = 0;
        }
        else if (elem.riAmount <= 0)
        {
            // KeepAlive only keeps this instance reachable up to here and has no effect on the
            // returned value.
            System.GC.KeepAlive(this);
            maxIndex = 0;
        }
        else
        {
            maxIndex = 0;
            int i = 1;
            // Indices are 1-based, so riAmount itself is included.
            while (i
                <= elem.riAmount)
            {
                // Indices without a value are skipped before riGetValue is read.
                if (elem.riHasValue(i) == true
                    && elem.riGetValue(i) > maxIndex)
                {
                    maxIndex = elem.riGetValue(i);
                }

                i++;
            }

            System.GC.KeepAlive(this);
        }

        return (int)maxIndex;
    }
}

}

#region Namespace BelviLix_for_Revit

namespace Welvidor.BelviLix
{

/// <summary>
/// Manual transaction mode is why createNewSheets opens and commits its own Transaction.
/// </summary>
[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
[global::Welvidor.BelviLix.Command.CommandId((global::Welvidor.BelviLix.Command.CommandId)1170)]
[Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
[ARevIgnoreViewCheckingAttribute(true)]
[ARevDatasetDemandAttribute(false)]
public class CExtSheetManager : CExtBaseCommand
{
    protected static string m_VmId;
    /// <summary>
    /// Runs once per type initialization, so every instance shares the same m_VmId for the life of
    /// the loaded type.
    /// </summary>
    static CExtSheetManager()
    {
        System.Guid MyId;

        MyId = System.Guid.NewGuid();
        m_VmId = MyId.ToString();
    }

    /// <summary>
    /// Creates every sheet in data.sheetSetData.newSheetsData from the template sheet and returns
    /// true once the transaction commits. It returns false only when that list is null. Sheets that
    /// createSheet does not build come back null and are skipped without failing the batch. Each
    /// sheet gets a fresh opRes, which is not read here.
    /// </summary>
    protected bool createNewSheets(CRevSheetSetDialogData data)
    {
        List<CRevSheetData> newSheetsData = null;
        CRevSheetData sheetData;
        Transaction sheetsTransaction = null;
        List<BuiltInCategory> copyCategories = null;
        Dictionary<string, List<ElementId>> panelCodeSheetMapping = null;
        ViewSheet newSheet;
        string panelCode = null;
        List<Element> allTemplateSheetElements = null;
        ElementId titleBlockTypeId = null;
        bool result;
        CRevOperationResult opRes = null;
        List<ElementId> panelCodeSheets = null;

        sheetData = null;
        opRes = null;
        newSheet = null;
        panelCodeSheets = null;

        newSheetsData = data.sheetSetData.newSheetsData;
        if (newSheetsData is null == true)
        {
            System.GC.KeepAlive(this);
            result = false;
        }
        else
        {
            bool functionResult;

            // All sheets are created and filled inside this one transaction, so they commit
            // together. If an exception escapes before Commit, disposing the started transaction
            // rolls the changes back.
            Transaction newTransaction = new Transaction(this.m_document, CRevString.localStr(50546
                /* Create sheets*/, "Create sheets"));
            using (newTransaction)
            {
                sheetsTransaction = newTransaction;

                sheetsTransaction.Start();

                panelCodeSheetMapping = null;
                // A non-empty panel code on the template turns on the panel bookkeeping. Otherwise
                // panelCodeSheetMapping stays null and the panel steps in the loop are skipped.
                panelCode = data.sheetSetData.templateSheetData.mcPanelCode;
                if (string.IsNullOrEmpty(panelCode) == false)
                {
                    panelCodeSheetMapping = CRevSheetUtils.panelCodeSheetDictionary(this.m_document
                        , data.sheets);
                }

                // The title block is looked up once from the template sheet's name and number. A
                // null result becomes InvalidElementId, so createSheet always receives an id.
                titleBlockTypeId =
                    CRevSheetUtils.findTitleBlockId(this.m_document
                    ,data.sheetSetData.templateSheet.Name, data.sheetSetData.templateSheet.SheetNumber);
                if (titleBlockTypeId is null == true)
                {
                    titleBlockTypeId = ElementId.InvalidElementId;
                }

                // Elements of these four categories are gathered from the template sheet once,
                // before the loop, and the same list is copied onto every new sheet.
                copyCategories = new List<BuiltInCategory>();
                copyCategories.Add(BuiltInCategory.OST_GenericAnnotation);
                copyCategories.Add(BuiltInCategory.OST_Lines);
                copyCategories.Add(BuiltInCategory.OST_TextNotes);
                copyCategories.Add(BuiltInCategory.OST_DetailComponents);

                allTemplateSheetElements =
                    RevitAPI.Element.ElementIter.ElementInstances(this.m_document, copyCategories
                    , data.sheetSetData.templateSheet.Id);

                foreach (CRevSheetData oSheetData
                    in newSheetsData)
                {
                    sheetData = oSheetData;
                    // Null entries in the list are skipped.
                    if (sheetData is null == true)
                    {
                        continue;
                    }


                    opRes = new CRevOperationResult();
                    newSheet =
                        CRevSheetUtils.createSheet(this.m_document, sheetData.sheetName
                        , sheetData.sheetNumber, sheetData.viewsData
                        , data.sheetSetData.templateSheet, sheetData.parameterValueMapping
                        , titleBlockTypeId, opRes);
                    // Element copying and panel updates happen only for sheets that were actually
                    // created.
                    if (newSheet is null == false)
                    {
                        CRevSheetUtils.copySheetElements(this.m_document, data.sheetSetData.templateSheet
                            , newSheet, allTemplateSheetElements);

                        if (panelCodeSheetMapping is null == false)
                        {
                            // The new id is appended to the shared list for this panel code before
                            // the parameters are set, so each call sees the earlier sheets plus
                            // the current one. For example, with two new sheets the first call
                            // gets the existing ids plus the first new id, and the second call
                            // also includes the second new id.
                            panelCodeSheetMapping[panelCode].Add(newSheet.Id);
                            panelCodeSheets = panelCodeSheetMapping[panelCode];
                            CRevSheetUtils.setSwitchboardSchematicsParameters(this.m_document, panelCode
                                , data.sheetSetData.templateSheet, newSheet, panelCodeSheets);
                        }
                    }
                }

                sheetsTransaction.Commit();

                System.GC.KeepAlive(this);
                functionResult = true;
            } // using (newTransaction)

            result = functionResult;
        }

        return result;
    }
    /// <summary>
    /// Returns false as soon as any listed sheet is the document's active view, and true otherwise,
    /// including for an empty list.
    /// </summary>
    protected bool canSheetsDeleted(List<ViewSheet> deletedSheets)
    {
        foreach (ViewSheet sheet in deletedSheets)
        {
            if (this.m_document.ActiveView.Id == sheet.Id)
            {
                System.GC.KeepAlive(this);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Activates the first open UI view that is not a listed sheet and whose id still resolves to
    /// an element, then stops. Returns false when no open views are returned or none qualifies.
    /// </summary>
    protected bool changeActiveView(List<ViewSheet> deletedSheets)
    {
        IList<UIView> openViews;
        Element viewElement;
        UIView uiView;
        List<ElementId> deletedSheetElementIds = null;
        bool activeViewChanged;
        View newView;

        openViews = null;
        uiView = null;
        viewElement = null;
        newView = null;

        // Ids are collected first so each open view can be tested against them by id.
        deletedSheetElementIds = new List<ElementId>();
        foreach (ViewSheet sheet in deletedSheets)
        {
            deletedSheetElementIds.Add(sheet.Id);
        }

        activeViewChanged = false;
        openViews = this.m_uiDocument.GetOpenUIViews();
        if (openViews is null == false)
        {
            foreach (UIView openView in openViews)
            {
                uiView = openView;

                if (deletedSheetElementIds.Contains(uiView.ViewId) == false)
                {
                    viewElement = this.m_document.GetElement(uiView.ViewId);
                    if (viewElement is null == true)
                    {
                        continue;
                    }

                    // The element behind the UI view's id is cast to View so it can be assigned as
                    // the active view.
                    newView = (View)viewElement;


                    this.m_uiDocument.ActiveView = newView;

                    activeViewChanged = true;
                    break;
                }
            }
        }

        System.GC.KeepAlive(this);

        return activeViewChanged;
    }
}

/// <summary>
/// Same transaction, journaling and view-check attributes as CExtSheetManager, plus manual
/// regeneration, under command id 1056.
/// </summary>
[global::Welvidor.BelviLix.Command.CommandId((global::Welvidor.BelviLix.Command.CommandId)1056)]
[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
[Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
[ARevIgnoreViewCheckingAttribute(true)]
[ARevDatasetDemandAttribute(false)]
public class CExtSplitSegments : CExtBaseCommand
{
}

}

#endregion

#region Namespace BelviLix_for_Revit

namespace Welvidor.BelviLix
{
/// <summary>
/// Among the commands here, only this one names duct and pipe curve categories in
/// ARevVirtualDbCategoriesAttribute, alongside a true ARevDatasetDemandAttribute.
/// </summary>
[global::Welvidor.BelviLix.Command.CommandId((global::Welvidor.BelviLix.Command.CommandId)1058)]
[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
[Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
[ARevDatasetDemandAttribute(true)]
[ARevVirtualDbCategoriesAttribute(Autodesk.Revit.DB.BuiltInCategory.OST_DuctCurves
    , Autodesk.Revit.DB.BuiltInCategory.OST_PipeCurves)]
public class CExtAutoPOV : CExtBaseCommand
{
}

/// <summary>
/// Command id 1059 with the same regeneration, journaling, transaction and dataset attributes as
/// the lock, unlock and edit commands that follow.
/// </summary>
[global::Welvidor.BelviLix.Command.CommandId((global::Welvidor.BelviLix.Command.CommandId)1059)]
[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
[Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
[ARevDatasetDemandAttribute(true)]
public class CExtSemiAutoPOV : CExtBaseCommand
{
}

/// <summary>
/// Command id 1065, with the same attribute set as CExtSemiAutoPOV.
/// </summary>
[global::Welvidor.BelviLix.Command.CommandId((global::Welvidor.BelviLix.Command.CommandId)1065)]
[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
[Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
[ARevDatasetDemandAttribute(true)]
public class CExtLockPOV : CExtBaseCommand
{
}

/// <summary>
/// Command id 1066, with the same attribute set as CExtLockPOV.
/// </summary>
[global::Welvidor.BelviLix.Command.CommandId((global::Welvidor.BelviLix.Command.CommandId)1066)]
[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
[Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
[ARevDatasetDemandAttribute(true)]
public class CExtUnlockPOV : CExtBaseCommand
{
}

/// <summary>
/// Command id 1067. Like the other commands after CExtSplitSegments, it sets
/// ARevDatasetDemandAttribute to true, where CExtSheetManager and CExtSplitSegments set it to
/// false.
/// </summary>
[global::Welvidor.BelviLix.Command.CommandId((global::Welvidor.BelviLix.Command.CommandId)1067)]
[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
[Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
[ARevDatasetDemandAttribute(true)]
public class CExtEditPOV : CExtBaseCommand
{
}
} // namespace Welvidor.BelviLix
#endregion
