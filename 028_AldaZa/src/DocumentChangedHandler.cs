using System.Collections.Generic;
using BrabeRex;
using ZalveZo;
using AlveVia;
namespace AldaZa
{
    /// <summary>
    /// This class deals with the revit event Autodesk.Revit.DB.Events.DocumentChanged.
    /// C# are required to deal with copy SH part and the split of half associated SH part.
    /// </summary>
    public class DocumentChangedHandler
    {
        public static void handleCopiedData(Dictionary<string, SHInstance> allSHIds, List<string> changedIds) 
        {
            HashSet<string> copiedMEPIds = new HashSet<string>();
            // Copying runs only when the check approves; the check may also fill copiedMEPIds that
            // the copy step then uses.
            if (SHEditLogic.checkAssociatedChangeIsAvailable(allSHIds, changedIds, copiedMEPIds))
            { 
                SHEditLogic.copyIntegratedSH(allSHIds, changedIds, copiedMEPIds);
            }
        }

        public static void updateSHDataForSplitting(Dictionary<string, Line3D> addedMEPDatas, Dictionary<string, Line3D> modifiedMEPDatas, Dictionary<string, Line3D> deletedMEPDatas)
        {
            // Forwards split changes so supports on a split segment follow the added, modified and
            // deleted pieces.
            SHInteractionManager.GetInstance().SHInteraction.DealWithSplittingMEPSegment(addedMEPDatas, modifiedMEPDatas, deletedMEPDatas);
        }
    }
}
