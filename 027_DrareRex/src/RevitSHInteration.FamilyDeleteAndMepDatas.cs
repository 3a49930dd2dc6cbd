/*
 * Implements the Revit side of an interaction interface for SH objects: picking them, turning an
 * SH instance into a Revit family or RFA file, reloading stored families, deleting SH instances
 * with their assembly and integrated-root links, and reading MEP element data and materials.
 * Deletions share one pattern: a public wrapper opens a Transaction, calls deleteSH,
 * deleteAllRelatedSH or removeChildIdFromIntegratedRoot, and commits or rolls back. The delete
 * helpers work on both the Revit document and the SHInstanceDB records, which are keyed by a
 * document hash code. The MEP readers resolve an element id either in the host document or inside
 * a linked model through its RevitLinkInstance. They then pass the link transform and a pick point
 * to ConvertUtility.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using AlveVia;
using BrabeRex;
using BelviLixPluginsBelviLixUtil;
using Autodesk.Revit.Exceptions;
using System.IO;
using Welvidor.RevitAPI;
namespace DrareRex
{
    public partial class RevitSHInteration :
       ISHInteraction
    {
        #region overrided interface functions

        /// <summary>
        /// Returns false only when the user cancels the selection. Any other failure is rethrown as
        /// SHActiveViewException, so callers see one exception type for selection problems.
        /// </summary>
        public virtual bool PickSHObjects(ref List<string> shObjects,
            bool preselect)
        {
            UIDocument uidoc = m_externalCommandData.Application.ActiveUIDocument;

            // The returned document is not used here; the call runs before the selection starts.
            getCurDoc();
            try
            {
                Module1.kx(uidoc.Selection, uidoc, ref shObjects, preselect);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch (Exception)
            {
                throw new SHActiveViewException();
            }
            return true;
        }

        public virtual bool convertFamily(SHInstance sh,
            string strQPDFile,
            string strDDQFile,
            string templateFolder,
            Dictionary<string, double> symbolParams,
        bool bDetailed, ref bool isSymbolExisted)
        {
            // A null argument gives false without touching the document or the IsConvertingFamily
            // flag.
            if (sh == null || strQPDFile == null || strDDQFile == null || templateFolder == null)
            {
                return false;
            }

            // applicationSet stays null when no command data is held, and the convertor receives
            // that null.
            Autodesk.Revit.ApplicationServices.Application applicationSet = null;

            ExternalCommandData commandData = m_externalCommandData;
            if (null != commandData)
            {
                applicationSet = commandData.Application.Application;
            }

            Autodesk.Revit.DB.Document currentDoc = getCurDoc();

            RevitFamilyConvertor convertor = null;
            BelviLixPluginsBelviLixUtil.BelviLixUtil mcUtil = null;
            Dictionary<string, string> dicPropertyParameterMapping = null;
            try
            {
                mcUtil = new BelviLixPluginsBelviLixUtil.BelviLixUtil();
                dicPropertyParameterMapping = new Dictionary<string, string>();
                // In detailed mode the mapping stays an empty dictionary. Otherwise it is filled
                // from the SH instance's text parameters before the convertor is built.
                if (!bDetailed)
                {
                    dicPropertyParameterMapping = mcUtil.getSHInstanceTextParameters(sh);
                }

                convertor = new RevitFamilyConvertor(
                    applicationSet,
                    currentDoc,
                    templateFolder,
                    sh,
                    strQPDFile, strDDQFile,
                    dicPropertyParameterMapping,
                    symbolParams, bDetailed);

                // IsConvertingFamily is true only while CreateFamily runs. It is reset on a false
                // result, on success and on an exception, so the shared flag is never left set.
                SHCommonSettings.IsConvertingFamily = true;
                if (!convertor.CreateFamily(ref isSymbolExisted))
                {
                    SHCommonSettings.IsConvertingFamily =false;
                    return false;
                }
                SHCommonSettings.IsConvertingFamily = false;
            }
            catch (Exception)
            {
                SHCommonSettings.IsConvertingFamily = false;
                throw;
            }

            return true;
        }
        /// <summary>
        /// Loads the stored RFA named by RfaID into the current document under familyName. For
        /// example, RfaID "P1" and familyName "Tee" copy SHFamilyRFAPath + "P1.rfa" to SHTempPath +
        /// "Tee.rfa" and load that file. newFamily is set by LoadFamily.
        /// </summary>
        public virtual bool ReLoadFamily(string RfaID,
            string familyName,
            ref Autodesk.Revit.DB.Family newFamily)
        {
            string strPath, strOldPath;
            strOldPath = SHCommonSettings.SHFamilyRFAPath + RfaID + ".rfa";
            strPath = SHCommonSettings.SHTempPath + familyName + ".rfa";
            Autodesk.Revit.DB.Document currentDoc = getCurDoc();
            FamilyLoadOpts familyLOpt = null;
            // A missing source file gives false and leaves newFamily unchanged.
            if (File.Exists(strOldPath))
            {
                try
                {
                    // An existing temp file is overwritten. If copying or loading fails, the temp
                    // copy is removed and false is returned.
                    File.Copy(strOldPath, strPath, true);
                    familyLOpt = new FamilyLoadOpts();
                    currentDoc.LoadFamily(strPath, familyLOpt, out newFamily);
                }
                catch(Exception)
                {
                    File.Delete(strPath);
                    return false;
                }
                // The temp copy is removed after a successful load as well, so the temp folder
                // keeps no copies.
                File.Delete(strPath);
                // True means the source file existed and the family load did not throw.
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes an RFA file into RFAFolder instead of loading a family. The convertor gets no
        /// property mapping and no symbol parameters. Unlike convertFamily, this leaves
        /// IsConvertingFamily unchanged.
        /// </summary>
        public virtual bool CreateRFAFile(SHInstance sh, string RFAFolder, string strQPDFile, string strDDQFile, string templateFolder, bool bDetailed, ref bool isFamilyExisted)
        {
            if (sh == null || strQPDFile == null || strDDQFile == null || templateFolder == null || RFAFolder == null)
            {
                return false;
            }

            Autodesk.Revit.ApplicationServices.Application applicationSet = null;
            ExternalCommandData commandData = m_externalCommandData;
            if (null != commandData)
            {
                applicationSet = commandData.Application.Application;
            }
            Autodesk.Revit.DB.Document currentDoc = getCurDoc();
            try
            {
                RevitFamilyConvertor convertor = new RevitFamilyConvertor(
                    applicationSet,
                    currentDoc,
                    templateFolder,
                    sh,
                    strQPDFile, strDDQFile,
                    null,
                    null, bDetailed);
                if (!convertor.CreateRFAFile(RFAFolder,ref isFamilyExisted))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return true;
        }

        /// <summary>
        /// Deletes an SH instance inside one Revit transaction. An integrated root takes its whole
        /// related group with it. Any other instance is first detached from its integrated root and
        /// then deleted alone, along with its assembly parts when bDealPart is true.
        /// </summary>
        public virtual bool deleteSHInTransaction(
            string id,
	    bool bDealPart)
        {
	        if (id == null)
	        {
		        return false;
	        }
            Autodesk.Revit.DB.Document document = getCurDoc();
            System.Resources.ResourceManager rm = SHCommonSettings.SHResourceManager;
            Transaction transaction = new Transaction(document);
            try
            {
                // The transaction name comes from the resource manager. All deletion steps run
                // only when the transaction has actually started.
                if (TransactionStatus.Started == transaction.Start(rm.GetString("TRANSACTION_DeleteSH")))
                {
                    // The document's hash code is the key that SHInstanceDB uses to separate
                    // instances of different documents.
                    int documentId = document.GetHashCode();

                    SHInstanceDB db = SHInstanceDB.GetDB();
                    string rootId = SHInstanceDB.getRootSHId(id, documentId);

                    //if the sh is integrated root instance.
                    if (!String.IsNullOrWhiteSpace(rootId) && id == rootId)
                    {
                        deleteAllRelatedSH(id, true);
                    }
                    else
                    {
                        this.removeChildIdFromIntegratedRoot(id);
                        this.deleteSH(id, bDealPart);
                    }
                }
            }
            catch (Exception)
            {
                transaction.RollBack();
                throw;
            }

            transaction.Commit();

	        return true;
        }
        /// <summary>
        /// Same transaction pattern as deleteSHInTransaction, but without the root check. Even a
        /// root instance is only detached and deleted by itself, not with its related group.
        /// </summary>
        public virtual bool deleteSHInTransactionForDetail(
        string id,
	    bool bDealPart)
        {
	        if (id == null)
	        {
		        return false;
	        }
            Autodesk.Revit.DB.Document document = getCurDoc();
            System.Resources.ResourceManager rm = SHCommonSettings.SHResourceManager; 
            Transaction transaction = new Transaction(document);
	        try
	        {
                if (TransactionStatus.Started == transaction.Start(rm.GetString("TRANSACTION_DeleteSH")))
                {
                    this.removeChildIdFromIntegratedRoot(id);
                    this.deleteSH(id, bDealPart);
                }
	        }
	        catch (Exception)
	        {
                transaction.RollBack();
		        throw;
	        }
            transaction.Commit();
	        return true;
        }
        /// <summary>
        /// Only removes the id from the named integrated root's child list. No Revit element or
        /// database record is deleted.
        /// </summary>
        public virtual bool deleteSHRelatedDataInTransaction(string id,string rootId)
        {
            if (id == null)
            {
                return false;
            }
            Autodesk.Revit.DB.Document document = getCurDoc();
            System.Resources.ResourceManager rm = SHCommonSettings.SHResourceManager;
            Transaction transaction = new Transaction(document);
            try
            {
                if (TransactionStatus.Started == transaction.Start(rm.GetString("TRANSACTION_DeleteSH")))
                {
                    this.removeChildIdFromIntegratedRoot(id, rootId);
                }
            }
            catch (Exception)
            {
                transaction.RollBack();
                throw;
            }
            transaction.Commit();
            return true;


        }
        /// <summary>
        /// Same as the overload above, but the root is not given and is left for
        /// removeChildIdFromIntegratedRoot to determine.
        /// </summary>
        public virtual bool deleteSHRelatedDataInTransaction(string id)
        {
            if (id == null)
            {
                return false;
            }
            Autodesk.Revit.DB.Document document = getCurDoc();
            System.Resources.ResourceManager rm = SHCommonSettings.SHResourceManager;
            Transaction transaction = new Transaction(document);
            try
            {
                if (TransactionStatus.Started == transaction.Start(rm.GetString("TRANSACTION_DeleteSH")))
                {
                    this.removeChildIdFromIntegratedRoot(id);
                }
            }
            catch (Exception)
            {
                transaction.RollBack();
                throw;
            }
            transaction.Commit();
            return true;


        }

        /// <summary>
        /// Deletes one SH instance's Revit element and database record without opening a
        /// transaction. The caller must already have one running for document.Delete to succeed.
        /// </summary>
        public virtual bool deleteSH(
            string id,
	    bool bDealPart)
        {
            if (id == null)
            {
                return false;
            }
            try
            {
                Autodesk.Revit.DB.Document document = getCurDoc();
                int documentId = GetDocumentHashCode();

                SHInstanceDB db = SHInstanceDB.GetDB();

                // With bDealPart and an assembly root part, every other part of the assembly is
                // deleted first. The recursive calls pass false, so they never expand the assembly
                // again.
                if (bDealPart)
                {
                    SHInstance sh = db.GetSHInstanceById(id, documentId);
                    // An unknown id gives false only when bDealPart is true. In that case nothing
                    // is deleted, not even a Revit element with that id.
                    if (sh == null)
                    {
                        return false;
                    }
                    if (sh.IsAssemblyRootPart())
                    {
                        HashSet<string> childIds = SHInstanceDB.getAllAssemblyPartIds(id, documentId);
                        // The root's own id is in the part set, so it is removed to keep the
                        // recursion from deleting the root twice.
                        childIds.Remove(id);
                        foreach (string childId in childIds)
                        {
                            deleteSH(childId, false);
                        }

                    }
                }

                // The string id is used as a Revit unique id. When an element matches, the
                // database record is removed by the element's numeric id. Otherwise it is removed
                // by the string id alone.
                Autodesk.Revit.DB.Element revitEle = document.GetElement(id);
                if(revitEle != null)
                {
                    long revitEleId = Welvidor.RevitAPI.Element.ElemId.GetValue(revitEle.Id);
                    document.Delete(revitEle.Id);
                    db.RemoveSHInstance(documentId, revitEleId);
                }
                else
                {
                    db.RemoveSHInstance(documentId, id);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// Chooses what to delete from the instance's relationships. With no assembly link and no
        /// integrated root, only the instance and its parts go. With an integrated root but no
        /// assembly link, every related SH goes. With an assembly link, the instance and its
        /// descendants are cut out of their root's group and the rest of the group is kept.
        /// </summary>
        public virtual bool deleteAllRelatedSH(string id,
	        bool bDealPart)
        {
            if (id == null)
            {
                return false;
            }

            int documentId = GetDocumentHashCode();
            SHInstanceDB db = SHInstanceDB.GetDB();
            // An id with no record in this document gives false and nothing is deleted.
            SHInstance sh = db.GetSHInstanceById(id, documentId);
            if (sh == null)
            {
                return false;
            }

            AssemblingSHRelationship ashr = sh.InstanceData.getAssemblingRelationship() as AssemblingSHRelationship;
            IntegratedRootSHRelationship rootshr = sh.InstanceData.getIntegratedRootSHRelationship();
            if (ashr == null)
            {
                if (rootshr == null)
                {
                    deleteSH(id, true);
                }
                else
                {
                    HashSet<string> ids = SHInstanceDB.getAllRelatedSH(id, documentId);
                    foreach (string strId in ids)
                    {
                        deleteSH(strId, true);
                    }
                }
            }
            else
            {
                // The assembly case. The integrated root of the group is looked up so that its
                // child list can be rebuilt after the deletion.
                string rootId = SHInstanceDB.getRootSHId(id, documentId);
                SHInstance rootInsance = db.GetSHInstanceById(rootId, documentId);

                rootshr = rootInsance.InstanceData.getIntegratedRootSHRelationship();
                if(rootshr == null)
                {
                    // In debug builds this assert always fires, since rootshr is null here. In
                    // release builds the method just returns false without deleting anything.
                    System.Diagnostics.Debug.Assert(rootshr != null);
                    return false;
                }
                // A copy of the children is taken, so removing ids below does not change the
                // relationship object being read.
                HashSet<String> childrenIds = new HashSet<string>(((BrabeRex.RootSHRelationship)rootshr).ChildrenIds);

                Dictionary<string, SHInstance> allShInstances = db.GetAllSHInDocument(documentId);
                // Descendants are searched among all SH instances of the document, limited to the
                // root's children. For example, with children {A, B, C} where B descends from A,
                // deleting A also deletes B and leaves {C}.
                RegenSHObjectContainerWrapper regenContainer = new RegenSHObjectContainerWrapper(allShInstances, childrenIds);

                HashSet<String> decendentIds = regenContainer.SearchDescendantIds(id);
                deleteSH(id, true);
                childrenIds.Remove(id);
                foreach (string decendentId in decendentIds)
                {
                    deleteSH(decendentId, true);
                    childrenIds.Remove(decendentId);
                }
                // The root's relationship is cleared and then rebuilt from the surviving children
                // only, so deleted ids do not remain in the root.
                rootInsance.InstanceData.clearIntegratedRootSHRelationship();
                List<string> lstChildId = new List<string>(childrenIds);
                appendChildIdIntoIntegratedRoot(rootId, lstChildId);
            }
            return true;
        }
        /// <summary>
        /// Fills retConnectors with the End-type connectors of an element whose runtime type is
        /// exactly FamilyInstance; subclasses do not match the type test. The set is cleared first,
        /// so it holds only this element's connectors. The method returns true in every case that
        /// completes.
        /// </summary>
        public bool GetLinkedPhysicalConnectors(Autodesk.Revit.DB.Element pEle, ConnectorSet retConnectors)
        {
            retConnectors.Clear();
            ConnectorSet pConnectors = null;
            if (pEle.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
            {
                Autodesk.Revit.DB.FamilyInstance pInstance = (Autodesk.Revit.DB.FamilyInstance)pEle;
                if (null != pInstance.MEPModel && null != pInstance.MEPModel.ConnectorManager)
                {
                    pConnectors = pInstance.MEPModel.ConnectorManager.Connectors;
                }
            }
            foreach (Connector pConnector in pConnectors)
            {
                if (pConnector.ConnectorType == ConnectorType.End)
                {
                    retConnectors.Insert(pConnector);
                }

            }
            return true;
        }
        /// <summary>
        /// Builds one MEPModelData for each MEP relationship of the SH instance, in relationship
        /// order. A relationship is skipped when its linked document is not loaded or its element
        /// cannot be found.
        /// </summary>
        public virtual MEPDataList getMepDatasBySH(
            SHInstance sh)
        {
            MEPDataList mepDataList = new MEPDataList();
            Autodesk.Revit.DB.Document document = getCurDoc();
            Autodesk.Revit.DB.Document linkDocument = null;
            Autodesk.Revit.DB.Document doc = document;
            foreach (SHRelationShipWithMEP ssmr in sh.InstanceData.getRelationshipWithMep())
            {
                string mepUniqueId = ssmr.MEPModelId;
                string linkId = ssmr.LinkInstanceID;

                // linkDocument is reset to the host document on each pass, so a linked document
                // from an earlier relationship is not carried over.
                linkDocument = doc;
                Autodesk.Revit.DB.Element mepEle = null;
                Transform trLink = Transform.Identity;
                // A link id that matches no RevitLinkInstance leaves mepEle null. In that case the
                // fallback search below is used and the transform stays Identity.
                if (!String.IsNullOrEmpty(linkId))
                {
                    Autodesk.Revit.DB.RevitLinkInstance iLink = (Autodesk.Revit.DB.RevitLinkInstance)document.GetElement(linkId);

                    if (null != iLink)
                    {
                        Autodesk.Revit.DB.Document docLinked = iLink.GetLinkDocument();
                        if (null == docLinked)
                        {
                            continue;
                        }
                        mepEle = docLinked.GetElement(mepUniqueId);
                        linkDocument = docLinked;
                        trLink = iLink.GetTotalTransform();
                    }
                }
                else
                {
                    mepEle = doc.GetElement(mepUniqueId);
                }
                if (null == mepEle)
                {
                    // The fallback searches the host document and its links and updates
                    // linkDocument to the document where the element was found.
                    mepEle = PickRevitModel.GetElementIncludeLink(doc, mepUniqueId, ref linkDocument);
                    if (null == mepEle)
                    {
                        continue;
                    }
                }

                Placement plmt = sh.InstancePlacement;
                 // The instance location is converted to inches and used as the pick point for
                 // non-fitting elements.
                 var ptPick = ConvertUtility.ConvertToInchXYZ(plmt.Location);
                MEPModelData mepData = null;
                if (!SHRevitCommon.IsPipeFitting(mepEle) && !SHRevitCommon.IsDuctFitting(mepEle) &&
                    !SHRevitCommon.IsCableTrayFitting(mepEle))
                {
                    mepData = ConvertUtility.ConvertMEPModelData(
                        linkDocument,
                        trLink, mepEle, linkId, ptPick);
                }
                else
                {
                    // Fittings are converted at their End connector origins instead of at the pick
                    // point. The first connector that yields data is used.
                    ConnectorSet mepPhCs = new ConnectorSet();
                    if (GetLinkedPhysicalConnectors(mepEle, mepPhCs))
                    {
                        foreach (Connector pCon in mepPhCs)
                        {
                            mepData = ConvertUtility.ConvertMEPModelData(
                            linkDocument,
                            trLink, mepEle, linkId, pCon.Origin);
                            if (mepData != null)
                            {
                                break;
                            }
                        }
                    }

                }
                if (mepData != null)
                {
                    // The relationship's IgnoreInsulation setting is copied onto the data object.
                    // Without this the flag would keep the value set by ConvertMEPModelData.
                    mepData.bIgoreInsulation = ssmr.IgnoreInsulation;
                }
                mepDataList.Add(mepData);
            }
            return mepDataList;
        }

        /// <summary>
        /// Returns one MEPDataList for each SH instance, keyed by its index in shList. A null list
        /// gives an empty dictionary, and an instance with no usable relationships still gets an
        /// empty list.
        /// </summary>
        public virtual Dictionary<int, MEPDataList> getMepDatasBySHList(
            List<SHInstance> shList)
        {
            Autodesk.Revit.DB.Document document = getCurDoc();
            Dictionary<int, MEPDataList> dicRet = new Dictionary<int, MEPDataList>();
            if (shList == null)
            {
                return dicRet;
            }

            // The cache is shared across all instances in shList. The key joins the element's
            // unique identity with the IgnoreInsulation flag, so the same element with a different
            // flag is converted separately.
            Dictionary<string, MEPModelData> dicMepData = new Dictionary<string, MEPModelData>();
            for (int nIndex = 0; nIndex < shList.Count;nIndex++)
            {
                SHInstance sh = shList[nIndex];
                MEPDataList mepDataList = new MEPDataList();

                Placement plmt = sh.InstancePlacement;
                MEPModelData shMepData = null;
                 // ptPick is passed by reference to getMEPModelData, which can move it to a
                 // fitting's install point. Later relationships of the same instance then start
                 // from that point.
                 var ptPick = ConvertUtility.ConvertInchValue(plmt.Location);

                foreach (SHRelationShipWithMEP ssmr in sh.InstanceData.getRelationshipWithMep())
                {
                    ElementIdentify mepID = new ElementIdentify(ssmr.MEPModelId,
                                                                     ssmr.LinkInstanceID);
                    string strMepKey = mepID.UniqueIdentify() + ssmr.IgnoreInsulation;
                    if (dicMepData.ContainsKey(strMepKey))
                    {
                        shMepData = dicMepData[strMepKey];
                    }
                    else
                    {
                        shMepData = getMEPModelData(mepID,
                           ref ptPick);
                        if (shMepData == null)
                        {
                            continue;
                        }
                        shMepData.bIgoreInsulation = ssmr.IgnoreInsulation;
                            // Only non-fitting results are cached. Fitting results depend on the
                            // pick point and are recomputed on every request.
                            if (!shMepData.FittingData())
                            {
                                dicMepData.Add(strMepKey, shMepData);
                            }
                    }
                    if (shMepData != null)
                    {
                        mepDataList.Add(shMepData);
                    }

                }
                dicRet.Add(nIndex, mepDataList);
            }
            return dicRet;
        }


        /// <summary>
        /// Resolves one MEP element, in the host document or through its link, and converts it
        /// relative to ptPick. For fitting data ptPick is replaced by the fitting's install point,
        /// so the caller's point moves as a side effect. Returns null when the element is not
        /// found.
        /// </summary>
        public virtual MEPModelData getMEPModelData(
       ElementIdentify mepID,
       ref Point3D ptPick)
        {
            MEPModelData mepData = null;

            Autodesk.Revit.DB.Document document = getCurDoc();
            String mepUniqueId = mepID.Id;
            String linkID = mepID.LinkInstanceID;
            Autodesk.Revit.DB.Document linkDocument = document;
            Autodesk.Revit.DB.Element mepEle = null;
            Transform trTotalLink = Transform.Identity;
            // If the link instance or its document is missing, mepEle stays null and the method
            // returns null. Unlike getMepDatasBySH, there is no fallback search.
            if (!String.IsNullOrEmpty(linkID))
            {
                Autodesk.Revit.DB.RevitLinkInstance iLink = (Autodesk.Revit.DB.RevitLinkInstance)
                    document.GetElement(linkID);

                if (null != iLink)
                {
                    Autodesk.Revit.DB.Document docLinked = iLink.GetLinkDocument();

                    if (null != docLinked)
                    {
                        linkDocument = docLinked;
                        mepEle = docLinked.GetElement(mepUniqueId);
                        trTotalLink = iLink.GetTotalTransform();
                    }
                }
            }
            else
            {
                 mepEle = document.GetElement(mepUniqueId);
            }
            if (null == mepEle)
            {
                return null;
            }
            XYZ revitPtPick = ConvertUtility.ConvertToInchXYZ(ptPick);

             mepData = ConvertUtility.ConvertMEPModelData(
                linkDocument,
                trTotalLink, mepEle, linkID, revitPtPick);
            if (mepData != null && mepData.FittingData())
            {
                var ptInstall = mepData.GetInstallPoint();
                ptPick = ptInstall;
            }
            return mepData;
        }

        /// <summary>
        /// Reads a material's structural asset. The name is set whenever a property set element
        /// exists, but a density is returned, with true, only for isotropic assets. Every other
        /// case gives false and leaves density unchanged.
        /// </summary>
        public virtual bool GetMaterialDensity(
             Autodesk.Revit.DB.Document document,
             Autodesk.Revit.DB.Material material,
             ref double density,
             ref string matName)
        {
            ElementId assetId = material.StructuralAssetId;
            if (assetId != null)
            {
                Autodesk.Revit.DB.PropertySetElement pSetElem
                    = document.GetElement(assetId) as PropertySetElement;
                if (pSetElem != null)
                {
                    Autodesk.Revit.DB.StructuralAsset asset = pSetElem.GetStructuralAsset();
                    matName = asset.Name;
                    if (asset.Behavior == StructuralBehavior.Isotropic)
                    {
                        StructuralAssetClass stAssetClass = asset.StructuralAssetClass;

                        density = asset.Density;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the material of the element that mepData refers to. For pipes and pipe fittings it
        /// reads the pipe material parameter. For ducts and duct fittings it goes from the
        /// fabrication service item to its type element and reads that type's material. Any other
        /// element type gives false.
        /// </summary>
        public virtual bool GetMEPMaterial(
             MEPModelData mepData,
             ref MaterialProperty mepMaterial)
        {
            Autodesk.Revit.DB.Document document = getCurDoc();
            Autodesk.Revit.DB.Document linkDocument = null;

            string pipeUniqueId = mepData.Id;
            string linkId = mepData.LinkInstanceID;

            linkDocument = document;
            Autodesk.Revit.DB.Element mepEle = null;
            if (!String.IsNullOrEmpty(linkId))
            {
                Autodesk.Revit.DB.RevitLinkInstance iLink = (Autodesk.Revit.DB.RevitLinkInstance)document.GetElement(linkId);

                if (null != iLink)
                {
                    Autodesk.Revit.DB.Document docLinked = iLink.GetLinkDocument();
                    if (null != docLinked)
                    {
                        mepEle = docLinked.GetElement(pipeUniqueId);
                        linkDocument = docLinked;
                    }
                }
            }
            else
            {
                mepEle = document.GetElement(pipeUniqueId);
            }
            if (null == mepEle)
            {
                return false;
            }
            Autodesk.Revit.DB.Element elePipe = mepEle;
            double density = 0.0;
            string strMatName = null;
            // Insulation is replaced by its host pipe or duct, so the material returned is the
            // host's and not the insulation's.
            if (mepEle.GetType() == typeof(Autodesk.Revit.DB.Plumbing.PipeInsulation) ||
                mepEle.GetType() == typeof(Autodesk.Revit.DB.Mechanical.DuctInsulation))
            {
                // linkDocument was set to the host or linked document above, so this check is
                // always met.
                if (null != linkDocument)
                {
                    Autodesk.Revit.DB.InsulationLiningBase insulation = (Autodesk.Revit.DB.InsulationLiningBase)mepEle;
                    elePipe = linkDocument.GetElement(insulation.HostElementId);
                }
            }
            if (elePipe.GetType() == typeof(Autodesk.Revit.DB.Plumbing.Pipe) || SHRevitCommon.IsPipeFitting(elePipe))
            {
                Autodesk.Revit.DB.Parameter parameterMat = elePipe.get_Parameter(BuiltInParameter.RBS_PIPE_MATERIAL_PARAM);
                if (null == parameterMat)
                {
                    return false;
                }
                Autodesk.Revit.DB.Material pMaterial =
                    linkDocument.GetElement(parameterMat.AsElementId()) as Autodesk.Revit.DB.Material;

                if (null == pMaterial)
                {
                    return false;
                }
                // The material's own name is kept unless a structural density is found. In that
                // case the asset name replaces it and the density is converted to metric. Reaching
                // the return yields true even without a density.
                mepMaterial = new MaterialProperty();
                mepMaterial.UniqueID = pMaterial.UniqueId;
                mepMaterial.Name = pMaterial.Name;
                strMatName = null;
                if (GetMaterialDensity(linkDocument, pMaterial, ref density, ref strMatName))
                {
                    mepMaterial.Name = strMatName;
                    mepMaterial.Density = ConvertUtility.ConvertDensityMetricValue(density);
                }
                return null != mepMaterial;
            }
            else
                if (elePipe.GetType() == typeof(Autodesk.Revit.DB.Mechanical.Duct) || SHRevitCommon.IsDuctFitting(elePipe))
            {
                // Duct material is read in two steps: the element's FABRICATION_SERVICE_ITEM
                // parameter gives a type element, and that element's
                // SPECIFICATION_MEMBER_TYPE_MATERIAL gives the material. A missing link at either
                // step gives false.
                Autodesk.Revit.DB.Parameter parameterType = elePipe.get_Parameter(BuiltInParameter.FABRICATION_SERVICE_ITEM);
                if (null == parameterType)
                {
                    return false;
                }
                Autodesk.Revit.DB.Element eleDuctType = linkDocument.GetElement(parameterType.AsElementId());
                if (null == eleDuctType)
                {
                    return false;
                }
                Autodesk.Revit.DB.Parameter parameterMat = eleDuctType.get_Parameter(BuiltInParameter.SPECIFICATION_MEMBER_TYPE_MATERIAL);
                if (null == parameterMat)
                {
                    return false;
                }
                Autodesk.Revit.DB.Material pMaterial =
                    linkDocument.GetElement(parameterMat.AsElementId()) as Autodesk.Revit.DB.Material;

                if (null == pMaterial)
                {
                    return false;
                }
                mepMaterial = new MaterialProperty();
                mepMaterial.UniqueID = pMaterial.UniqueId;
                mepMaterial.Name = pMaterial.Name;
                strMatName = null;
                // Same naming and density rule as the pipe branch above.
                if (GetMaterialDensity(linkDocument, pMaterial, ref density, ref strMatName))
                {
                    mepMaterial.Name = strMatName;
                    mepMaterial.Density = ConvertUtility.ConvertDensityMetricValue(density);
                }
                return null != mepMaterial;
            }

            return false;
        }
        #endregion
    }
}
