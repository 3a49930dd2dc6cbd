using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;

#nullable enable

namespace Welvidor.BelviLix.Features.Common.BranchTools
{
    /// <summary>
    /// Implement for erase branch tool.
    /// <para>Begin from a branch, erase the branch, and automatic deal with the trunks and main segments.</para>
    /// </summary>
    public class EraseBranchTool : GuiFeatureImplementationBase
    {
        private BuiltInCategory category;
        private CRevCurveUpdater? curveUpdater; // keeps track of elements

        private List<List<ElementId>>? elementIdsInBranches; // all elements in branches
        private List<List<ElementId>>? elementIdsFromBranchesToTrunks; // all the elements from branch to trunk
        // id list of the main segments of the trunks and the segments that are not the elements in the elementIdsFromBranchesToTrunks
        private List<List<ElementId>>? oldMainSegmentIds;
        private List<Connector>? startConnectorsOfBranches; // the start connector of the rectangular branches

        /// <summary>
        /// constructor of erase branch tool
        /// </summary>
        /// <param name="uiApp">Revit application</param>
        public EraseBranchTool(UIApplication uiApp) : base(uiApp)
        {
            category = BuiltInCategory.OST_DuctCurves;
        }

        public override string MainVMIdentifier { get; }

        public override bool Do()
        {
            List<XYZ>? startXYZsOfBranches = null;
            bool isRoundConduit = false;
            bool isSucceed = BranchToolUtils.SelectBranches(UiDocument, ref elementIdsInBranches, 
                ref elementIdsFromBranchesToTrunks, ref oldMainSegmentIds, ref startConnectorsOfBranches, 
                ref startXYZsOfBranches, ref isRoundConduit);
            if (!isSucceed)
            {
                return false;
            }

            // SelectBranches returned success, so the first branch is taken to hold at least one
            // element; its category replaces the duct default so the updater watches pipes or
            // ducts as selected.
            Element? firstElement = Document.GetElement(elementIdsInBranches![0][0]);
            category = ElemId.GetCategoryValue(firstElement.Category.Id);
            // A fresh updater id per run keeps each registration distinct; it is unregistered in
            // the finally block.
            UpdaterId updateCurveId = new UpdaterId(UiApplication.ActiveAddInId, Guid.NewGuid());
            curveUpdater = new CRevCurveUpdater(category, updateCurveId, false);
            curveUpdater!.registerUpdater(Document);

            // 开启事务，之后要进行修改了
            var trans = new Transaction(Document, CRevString.localStr(21996, "Erase Branch"));
            trans.Start();
            try
            {
                // When all branches end on one fitting, the branches and their links to the trunk
                // are deleted together and the main segments are rejoined afterwards; otherwise
                // each branch is removed from its start connector.
                bool ifBranchesConnectedToSameFitting = BranchToolUtils.IsBranchesConnectedToSameFitting(
                    elementIdsFromBranchesToTrunks!);
                if (ifBranchesConnectedToSameFitting)
                {
                    // A set, because a branch and its path to the trunk can share ids and each id
                    // must be passed to Delete only once.
                    HashSet<ElementId> elementIds = new HashSet<ElementId>();
                    foreach (List<ElementId> branch in elementIdsInBranches!)
                    {
                        elementIds.UnionWith(branch);
                    }

                    foreach (List<ElementId> segment in elementIdsFromBranchesToTrunks!)
                    {
                        elementIds.UnionWith(segment);
                    }

                    Document.Delete(elementIds);
                    // Regenerate before DealWithMainSegments so it sees the model without the
                    // deleted elements.
                    Document.Regenerate();
                    BranchToolUtils.DealWithMainSegments(elementIds, ref oldMainSegmentIds);
                    elementIds.Clear();
                    // 把主系统连接在一起
                    isSucceed = BranchToolUtils.ConnectMainSegments(Document, oldMainSegmentIds!);
                }
                else
                {
                    isSucceed = BranchToolUtils.ConnectMainSegmentsAndDeleteOldBranches(Document,
                        startConnectorsOfBranches!, elementIdsInBranches!);
                }

                // The transaction is committed even when the reconnect step returned false, and
                // true is still returned.
                trans.Commit();

                return true; // it means the branch is erased
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // A user cancel returns false without an error message; the finally block rolls
                // back.
                return false; // 操作被取消
            }
            catch (Exception e)
            {
                CRevUIUtils.errMsg(0,e.Message);
                return false;
            }
            finally
            {
                // These lists are cleared on every exit path, so each Do call must select branches
                // again.
                elementIdsInBranches!.Clear();
                elementIdsFromBranchesToTrunks!.Clear();
                oldMainSegmentIds!.Clear();

                curveUpdater?.unRegisterUpdater();
                curveUpdater = null;
                // Only an uncommitted transaction is rolled back; after Commit HasEnded is true.
                if (!trans.HasEnded())
                {
                    trans.RollBack();
                }
            }
        }
    }
}
