/*
 * Lets the user pick pipes and other MEP elements in Revit for the ISHInteraction workflow, in the
 * host model or in linked models. Each picking method builds MEPModelSelectionFilter and
 * MEPModelLinkedSelectionFilter, calls SelectionWrapper to pick, and resolves each returned
 * Reference to an element in the host or link document, together with the link's total transform.
 * ConvertUtility then turns that element into an MEPModelData, which goes back to the caller
 * through ref parameters. m_iSegType, set by SetCanUseTypesForSeg, switches the first pickPipes
 * overload to a water-pipe filter. GetUIDocument needs the command data passed to the second
 * constructor. A cancelled pick returns false, and any other exception is rethrown as
 * SHActiveViewException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Autodesk.Revit.DB;

using BrabeRex;
using AlveVia;

using Unit = Welvidor.RevitAPI.Unit;
using View = Autodesk.Revit.DB.View;
using Control = System.Windows.Controls.Control;
using ElemId = Welvidor.RevitAPI.Element.ElemId;

namespace DrareRex
{
    public partial class RevitSHInteration : ISHInteraction
    {
        private Autodesk.Revit.UI.UIControlledApplication m_uiControlledApplication;
        /// <summary>
        /// Source of the active UI document for every picking method; only the second constructor
        /// sets it.
        /// </summary>
        private Autodesk.Revit.UI.ExternalCommandData m_externalCommandData;
        private Autodesk.Revit.UI.UIApplication m_uiApplication;
        private Autodesk.Revit.DB.Document m_doc;
        private Autodesk.Revit.DB.Document m_oldDoc;
        private Autodesk.Revit.DB.Transaction m_transaction;
        private bool m_isNeedCommited;
        private String m_sName;
        /// <summary>
        /// Segment type switch: the value 1 makes the first pickPipes overload use
        /// WaterPipeSelectionFilter and the water-pipe prompt; any other value keeps the general
        /// MEP filter.
        /// </summary>
        Int32 m_iSegType;

        /// <summary>
        /// Builds the interaction around a given document; m_externalCommandData stays unset here,
        /// so GetUIDocument cannot be used on this instance.
        /// </summary>
        public RevitSHInteration(Autodesk.Revit.UI.UIControlledApplication ucApplication, Autodesk.Revit.DB.Document doc)
        {
            m_uiControlledApplication = ucApplication;
            m_doc = doc;
            m_isNeedCommited = false;
            m_iSegType = 0;
            m_uiApplication = null;
        }

        /// <summary>
        /// Builds the interaction from external command data; the picking methods reach the active
        /// UI document through this data.
        /// </summary>
        public RevitSHInteration(Autodesk.Revit.UI.UIControlledApplication ucApplication, Autodesk.Revit.UI.ExternalCommandData extCmdData)
        {
            m_uiControlledApplication = ucApplication;
            m_externalCommandData = extCmdData;
            m_isNeedCommited = false;
            m_iSegType = 0;
            m_uiApplication = null;
        }

        /// <summary>
        /// Resolves the UI document on each call rather than caching it, so picks always run in
        /// whichever document is active in the application at that moment.
        /// </summary>
        public virtual Autodesk.Revit.UI.UIDocument GetUIDocument()
        {
            return m_externalCommandData.Application.ActiveUIDocument;
        }

        /// <summary>
        /// Always returns false and leaves ptOut untouched.
        /// </summary>
        public virtual Boolean pickPointOnPipe(ref Point3D ptOut)
        {
            return false;
        }

        /// <summary>
        /// The value is kept until the next call and is read only by pickPipes(ref MEPDataList, ref
        /// Point3D).
        /// </summary>
        public virtual void SetCanUseTypesForSeg(Int32 iType)
        {
            m_iSegType = iType;
        }

        /// <summary>
        /// Adds picked MEP elements to outPipeDatas. When the list already has entries, its first
        /// entry is the reference pipe: it shapes the filters and is preselected. If the user's
        /// selection drops that reference, it is removed and outPipePt moves to the new pick point.
        /// Example: with [A] and a pick of B and C without A, the result is [B, C]; with A kept
        /// selected, it is [A, B, C] and the point is unchanged.
        /// </summary>
        public virtual Boolean pickPipes(ref MEPDataList outPipeDatas, ref Point3D outPipePt)
        {
            Autodesk.Revit.UI.UIDocument uiDoc = this.GetUIDocument();
		    Document doc = getCurDoc();
            
            try
            {
                MEPModelData mepModel;
                MEPModelSelectionFilter mepFilter;
                MEPModelLinkedSelectionFilter mepLinkedFilter;
                List<String> lstRefeceId;
                Autodesk.Revit.DB.Reference refeceId;
                Autodesk.Revit.DB.Element pickElem;
                RevitLinkInstance linkedInstance;
                Autodesk.Revit.DB.Element hostForPickedElement;

                Boolean bPickedEnoughInfo;

                pickElem = null;
                refeceId = null;
                lstRefeceId = new List<String>();
                String lastId;
                String uniqueId;
                IList<Autodesk.Revit.DB.Reference> refList;
                System.Resources.ResourceManager string_manager;
                string_manager = SHCommonSettings.SHResourceManager;
                String lastMsg;
                IList<Autodesk.Revit.DB.Reference> items;
                Document linkedDocument;

                linkedInstance = null;
                Autodesk.Revit.DB.Element conduit; //if select from linked
                
                hostForPickedElement = null;
                Transform transform;
                transform = Transform.Identity;
                Point3D pt;
                Int64 hostId;
                Int64 pickedElemId;
                String ptId;
                XYZ xyz;
                Boolean bOK;

                // An empty list means a first pick: the filters are built without a reference pipe
                // or point, and nothing is preselected.
                if (outPipeDatas.Count == 0)
                {
                    mepFilter = new MEPModelSelectionFilter(doc);
                    mepLinkedFilter = new MEPModelLinkedSelectionFilter(doc);
                }
                else
                {
                    if (outPipeDatas.Count > 0)
                    {
                        // Only the first entry acts as the reference; any later entries do not
                        // affect the filters or the preselection.
                        mepModel = outPipeDatas[0];
                        mepFilter = new MEPModelSelectionFilter(doc, mepModel, outPipePt);
                        mepLinkedFilter = new MEPModelLinkedSelectionFilter(doc, mepModel, outPipePt);

                        if (!(mepModel.IsLinkedMEP()))
                        {
                            hostForPickedElement = doc.GetElement(mepModel.Id);
                            if (hostForPickedElement != null)
				            {
                                refeceId = new Autodesk.Revit.DB.Reference(hostForPickedElement);
                            }
                        }
                        else
                        {
                            // For a linked reference, a Reference cannot be built straight from
                            // the host document. Instead, one is looked up among
                            // SHPickObjects.TempPickedObjects whose linked element id and link
                            // instance id both match. If none matches, refeceId stays null and
                            // nothing is preselected.
                            linkedInstance = doc.GetElement(mepModel.LinkInstanceID) as RevitLinkInstance;
                            if (linkedInstance != null)
                            {
                                linkedDocument = linkedInstance.GetLinkDocument();
                                conduit = linkedDocument.GetElement(mepModel.Id);
                                if (conduit != null)
                                {
                                    List<Autodesk.Revit.DB.Reference>.Enumerator pickedObjectEnum =  SHPickObjects.TempPickedObjects.GetEnumerator();
                                    Autodesk.Revit.DB.Reference pickedItem;
                                    while (pickedObjectEnum.MoveNext())
                                    {
                                        pickedItem = pickedObjectEnum.Current;
                                        if (ElemId.GetValue(pickedItem.LinkedElementId) == ElemId.GetValue(conduit.Id)
                                            && ElemId.GetValue(pickedItem.ElementId) == ElemId.GetValue(linkedInstance.Id))
                                        {
                                            refeceId = pickedItem;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
				

                        //There exists a variable for storing picked pipe ids. 
                        //The variable should be updated at the first picking, but not at the second-time picking.
                        //Updating pickedElIds needs following the logic,
                        //1, If the first picking just picked out a host pipe, updating the variable is not required.
                        //2, Only the second-time picking is of MEP model or its connected fitting, the variable needs updating.
                        lastId = mepModel.Id;

                        if (!String.IsNullOrEmpty(mepModel.LinkInstanceID))
                            lastId = lastId + mepModel.LinkInstanceID;

                        // Keys join the element Id with the link instance Id. For example, element
                        // "123" in link "456" gives "123456", while a host element keeps just
                        // "123". This seeded key keeps the reference from being appended again
                        // below.
                        lstRefeceId.Add(lastId);
                    }
                    else
                        return false;
                }

			
                // refList holds at most one Reference, the reference pipe, which PickObjectsExt
                // receives as the preselected set.
                refList = new List<Autodesk.Revit.DB.Reference>();
                if (refeceId != null)
                {
                    refList.Add(refeceId);
                }

                lastMsg = string_manager.GetString("INTERACTION_PickPipes");
                items = new List<Autodesk.Revit.DB.Reference>();

                // The prompt and the main filter depend on m_iSegType; the linked filter and
                // preselection are the same in both branches.
                if (m_iSegType == 1)
                {
                    lastMsg = string_manager.GetString("INTERACTION_PickOtherWaterPipes");
                    WaterPipeSelectionFilter waterPipeSelectionFilter = new WaterPipeSelectionFilter();
                    items = SelectionWrapper.PickObjectsExt(uiDoc, lastMsg, waterPipeSelectionFilter, mepLinkedFilter, refList, false);
                    // An empty selection re-prompts until at least one object is picked; only
                    // cancelling ends the loop, through OperationCanceledException.
                    while (items.Count == 0)
                    { 
                        items = SelectionWrapper.PickObjectsExt(uiDoc, lastMsg, waterPipeSelectionFilter, mepLinkedFilter, refList, false);
                    }
                }
                else
                {
                    items = SelectionWrapper.PickObjectsExt(uiDoc, lastMsg, mepFilter, mepLinkedFilter, refList, false);
                    while (items.Count == 0)
                    {
                        items = SelectionWrapper.PickObjectsExt(uiDoc, lastMsg, mepFilter, mepLinkedFilter, refList, false);
                    }
                }

                // Becomes true only when the returned selection still contains the reference pipe;
                // it decides below whether the reference and the point are replaced.
                bPickedEnoughInfo = false;
                
                foreach (Autodesk.Revit.DB.Reference item in items)
                {
                    linkedDocument = doc;
                    uniqueId = "";
                    pickElem = null;
                    transform = Transform.Identity;

                    // A positive LinkedElementId marks a pick inside a linked model. ElementId is
                    // then the link instance in the host, and the element is read from the link
                    // document with the instance's total transform.
                    if (ElemId.GetValue(item.LinkedElementId) > 0)
                    {
                        linkedInstance = (RevitLinkInstance)doc.GetElement(item.ElementId);
                        hostId = ElemId.GetValue(linkedInstance.Id);
                        linkedDocument = linkedInstance.GetLinkDocument();
                        pickElem = linkedDocument.GetElement(item.LinkedElementId);
                        // The link instance's UniqueId is passed to ConvertMEPModelData; for host
                        // picks it stays "".
                        uniqueId = ((Element)linkedInstance).UniqueId;
                        transform = ((Instance)linkedInstance).GetTotalTransform();
                    }
                    else
                    {
                        hostId = 0;
                        pickElem = doc.GetElement(item.ElementId);
                    }
                    if (pickElem == null)
                        continue;
                    

                    pickedElemId = ElemId.GetValue(pickElem.Id);
                    bOK = false;
                    // Host picks use hostId 0, so a linked reference can only match a pick made
                    // through the same link instance. A matching pick is not converted again,
                    // because it is already in outPipeDatas.
                    if (refeceId != null)
                    { 
                        if( ElemId.GetValue(refeceId.LinkedElementId) > 0)
                        {
                            if (pickedElemId == ElemId.GetValue(refeceId.LinkedElementId)
                                && hostId == ElemId.GetValue(refeceId.ElementId))
                            {
                                bOK = true;
                            }
                        }
                        else
                        {
                            if (pickedElemId == ElemId.GetValue(refeceId.ElementId))
                            {
                                bOK = true;
                            }
                        }

                        if (bOK)
                        {
                            bPickedEnoughInfo = true;
                            continue;
                        }
                    }

                    // Every new element is converted against the same outPipePt, converted with
                    // ConvertToInchXYZ, not against its own pick point.
                    xyz = ConvertUtility.ConvertToInchXYZ(outPipePt);
                    mepModel = ConvertUtility.ConvertMEPModelData(linkedDocument, transform, pickElem, uniqueId, xyz);
                    if (mepModel == null)
                        continue;

                    ptId = mepModel.Id;
                    if (!String.IsNullOrEmpty(mepModel.LinkInstanceID))
                        ptId = ptId + mepModel.LinkInstanceID;
                        
                    // Skips elements whose key is already present, so picking the same pipe twice,
                    // or the reference pipe by another route, adds it only once.
                    if (!lstRefeceId.Contains(ptId))
                    {
                        lstRefeceId.Add(ptId);
                        outPipeDatas.Add(mepModel);
                    }
                }

                // Runs when the reference was not re-picked, and also on a first pick, where
                // refeceId is null and nothing is removed.
                if (!bPickedEnoughInfo && outPipeDatas.Count > 0)
                {
                    // outPipeDatas[0] is the old reference entry. It is removed only if a
                    // Reference for it was found; otherwise it stays at the front.
                    if (refeceId != null)
                        outPipeDatas.Remove(outPipeDatas[0]);

                    // The new point is the first returned reference that has a GlobalPoint,
                    // converted with ConvertMetricValue. If none has one, outPipePt is left
                    // unchanged.
                    foreach (Autodesk.Revit.DB.Reference item in items)
                    {
                        if (item.GlobalPoint != null)
                        {
                            pt = ConvertUtility.ConvertMetricValue(item.GlobalPoint);
                            outPipePt = pt;
                            break;
                        }
                    }
                }

                // A fitting at the front of the list overrides the point with its install point,
                // whichever branch set outPipePt above.
                if (outPipeDatas.Count > 0 && outPipeDatas[0].FittingData() == true)
                {
                    Point3D ptFitting;

                    ptFitting = outPipeDatas[0].GetInstallPoint();
                    outPipePt = ptFitting;
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // A cancelled pick leaves outPipeDatas with whatever was added before the cancel,
                // and reports false.
                return false;
            }
            catch
            {
                // Any other failure during picking or conversion reaches the caller as
                // SHActiveViewException.
                throw new SHActiveViewException();
            }
            return true;
        }

        /// <summary>
        /// Multi-reference variant: every existing entry in outPipeDatas is paired with the point
        /// at the same index in lstPt, so lstPt needs at least as many entries. All matching
        /// references are preselected, the user picks once without a retry loop, and new elements
        /// not already in the list are appended.
        /// </summary>
        public virtual Boolean pickPipes(ref MEPDataList outPipeDatas, List<Point3D> lstPt)
        {
            MEPModelData m_SegData;
            Autodesk.Revit.UI.UIDocument uiDoc = this.GetUIDocument();
		    Document doc = getCurDoc();
            m_SegData = null;
            
            try
            {
                MEPModelSelectionFilter mepFilter = null;
                MEPModelLinkedSelectionFilter mepLinkedFilter = null;

                Autodesk.Revit.DB.Reference refeceId;
                
                Autodesk.Revit.DB.Element linkedElem;
                RevitLinkInstance linkedInstance;
                Autodesk.Revit.DB.Element hostForPickedElement = null;

                linkedElem = null;
                linkedInstance = null;
                refeceId = null;
                Document linkedDocument;
                IList <Autodesk.Revit.DB.Reference> refList ;
                refList = new List<Autodesk.Revit.DB.Reference>();

                System.Resources.ResourceManager string_manager;

                IList<Autodesk.Revit.DB.Reference> items;
                
		
                // With no existing entries, the pick uses unrestricted filters and an empty
                // preselection.
                if (outPipeDatas.Count == 0)
                {
                    mepFilter = new MEPModelSelectionFilter(doc);
                    mepLinkedFilter = new MEPModelLinkedSelectionFilter(doc);
                }
                else
                {
                    if (outPipeDatas.Count > 0)
                    {
                        Int32 i;
                        i = 0;
                        // Each pass overwrites mepFilter and mepLinkedFilter, so the pick below
                        // uses the filters built from the last entry and its point. refList, by
                        // contrast, collects a reference for every entry that resolves.
                        while (i < outPipeDatas.Count)
                        {
                            refeceId = null;

                            m_SegData = outPipeDatas[i];
                            Point3D curPt;
                            // Index i of lstPt belongs to entry i of outPipeDatas; an index past
                            // the end of lstPt throws inside the try and is rethrown as
                            // SHActiveViewException.
                            curPt = lstPt[i];
			    
                            mepFilter = new MEPModelSelectionFilter(doc, m_SegData, curPt);
                            mepLinkedFilter = new MEPModelLinkedSelectionFilter(doc, m_SegData, curPt);
				
                            if (!(m_SegData.IsLinkedMEP()))
                            {
                                hostForPickedElement = doc.GetElement(m_SegData.Id);
                                if (hostForPickedElement != null)
                                {
                                    refeceId = new Autodesk.Revit.DB.Reference(hostForPickedElement);
                                }
                            }
                            else
                            {
                                // Same lookup as in the other pickPipes overload: linked entries
                                // reuse a Reference from SHPickObjects.TempPickedObjects that
                                // matches both the linked element and the link instance.
                                linkedInstance = doc.GetElement(m_SegData.LinkInstanceID) as RevitLinkInstance;
                                if (linkedInstance != null)
                                {
                                    linkedDocument = linkedInstance.GetLinkDocument();
                                    linkedElem = linkedDocument.GetElement(m_SegData.Id);
                                    if (linkedElem != null)
                                    {
                                        List<Autodesk.Revit.DB.Reference>.Enumerator pickedObjectEnum =  SHPickObjects.TempPickedObjects.GetEnumerator();
                                        Autodesk.Revit.DB.Reference pickedItem;
                                        while (pickedObjectEnum.MoveNext())
                                        {
                                            pickedItem = pickedObjectEnum.Current;
                                            if (ElemId.GetValue(pickedItem.LinkedElementId) == ElemId.GetValue(linkedElem.Id)
                                                && ElemId.GetValue(pickedItem.ElementId) == ElemId.GetValue(linkedInstance.Id))
                                            {
                                                refeceId = pickedItem;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            if (refeceId != null)
                            {
                                refList.Add(refeceId);
                            }

                            i = i + 1;
                        }
                    }
                    else
                        return false;
                }

                string_manager = SHCommonSettings.SHResourceManager;

                // A single call with no re-prompt, so an empty selection adds nothing and the
                // method still returns true.
                items = SelectionWrapper.PickObjectsExt(uiDoc, string_manager.GetString("INTERACTION_OK_Selecte"), mepFilter,
                mepLinkedFilter, refList, false);

                // Keys are seeded from every existing entry, not just the first one, so none of
                // the current pipes is appended twice.
                List<String> lstRefeceId = new List<String>();
                for (Int32 j = 0; j < outPipeDatas.Count; j++)
                {
                    String existId = outPipeDatas[j].Id;
                    if (!String.IsNullOrEmpty(outPipeDatas[j].LinkInstanceID))
                        existId = existId + outPipeDatas[j].LinkInstanceID;
                    lstRefeceId.Add(existId);
                }

                foreach (Autodesk.Revit.DB.Reference item in items)
                {
                    Document curDocument = doc;
                    Autodesk.Revit.DB.Element pickElem;
                    String uniqueId = "";
                    Transform transform = Transform.Identity;
                    if (ElemId.GetValue(item.LinkedElementId) > 0)
                    {
                        linkedInstance = (RevitLinkInstance)doc.GetElement(item.ElementId);
                        curDocument = linkedInstance.GetLinkDocument();
                        pickElem = curDocument.GetElement(item.LinkedElementId);
                        uniqueId = ((Element)linkedInstance).UniqueId;
                        transform = ((Instance)linkedInstance).GetTotalTransform();
                    }
                    else
                    {
                        pickElem = doc.GetElement(item.ElementId);
                    }
                    if (pickElem == null)
                        continue;

                    // Each picked element is converted at its own GlobalPoint unless lstPt has
                    // points; then lstPt[0], converted to inch XYZ, is used for all of them.
                    XYZ xyz = item.GlobalPoint;
                    if (lstPt != null && lstPt.Count > 0)
                        xyz = ConvertUtility.ConvertToInchXYZ(lstPt[0]);

                    MEPModelData mepModel = ConvertUtility.ConvertMEPModelData(curDocument, transform, pickElem, uniqueId, xyz);
                    if (mepModel == null)
                        continue;

                    String ptId = mepModel.Id;
                    if (!String.IsNullOrEmpty(mepModel.LinkInstanceID))
                        ptId = ptId + mepModel.LinkInstanceID;

                    if (!lstRefeceId.Contains(ptId))
                    {
                        lstRefeceId.Add(ptId);
                        outPipeDatas.Add(mepModel);
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch
            {
                throw new SHActiveViewException();
            }

            return true;
        }

        /// <summary>
        /// Picks further pipes related to refMep at pt, with no preselection, re-prompting until
        /// something is picked. Each new element is converted at pt and appended to outPipeDatas.
        /// </summary>
        public virtual Boolean pickIntegratedSHPipes(ref MEPDataList outPipeDatas, MEPModelData refMep, Point3D pt)
        {
            Autodesk.Revit.UI.UIDocument uiDoc = this.GetUIDocument();
		    Document doc = getCurDoc();
		
            MEPModelSelectionFilter  mepFilter = null;
            MEPModelLinkedSelectionFilter mepLinkedFilter = null;

            try
            {
                Autodesk.Revit.DB.Element pickElem;
                IList<Autodesk.Revit.DB.Reference> items;
                RevitLinkInstance linkedInstance;
                Document linkedDocument;

                System.Resources.ResourceManager string_manager;
                string_manager = null;
                string_manager = SHCommonSettings.SHResourceManager;
		
                mepFilter = new MEPModelSelectionFilter(doc, refMep, pt);
                mepLinkedFilter = new MEPModelLinkedSelectionFilter(doc, refMep, pt);

                // Passing null as the preselection list means no element starts out selected.
                items = SelectionWrapper.PickObjectsExt(uiDoc, string_manager.GetString("INTERACTION_PickPipes"), mepFilter,
                        mepLinkedFilter, null, false);
                while (items.Count == 0)
                {
                    items = SelectionWrapper.PickObjectsExt(uiDoc,string_manager.GetString("INTERACTION_PickPipes"),mepFilter, mepLinkedFilter, null, false);
                }
                MEPModelData mepModel;

                // The key list starts empty, so duplicates are only filtered within this pick;
                // entries already in outPipeDatas are not checked.
                List<String> lstRefeceId= new List<String>();
                String uniqueId;
                Transform transform;
                String ptId;

                Document curDocument = null;
                foreach (Autodesk.Revit.DB.Reference item in items)
                {
                    linkedDocument = doc;
                    pickElem = null;
                    uniqueId = "";
                    transform = Transform.Identity;
                    if (ElemId.GetValue(item.LinkedElementId) > 0)
                    {
                        linkedInstance = (RevitLinkInstance)doc.GetElement(item.ElementId);
                        linkedDocument = linkedInstance.GetLinkDocument();
                        pickElem = linkedDocument.GetElement(item.LinkedElementId);
                        curDocument = linkedDocument;
                        uniqueId = ((Element)linkedInstance).UniqueId;
                        transform = ((Instance)linkedInstance).GetTotalTransform();
                    }
                    else
                    {
                        pickElem = doc.GetElement(item.ElementId);
                        curDocument = doc;
                    }
                    if (pickElem == null)
                        continue;


                    // Every picked element is converted against the same pt, converted with
                    // ConvertToInchXYZ.
                    mepModel = ConvertUtility.ConvertMEPModelData(curDocument, transform, pickElem, uniqueId, ConvertUtility.ConvertToInchXYZ(pt));
                    if (mepModel == null)
                        continue;

                    ptId = mepModel.Id;
                    if (!String.IsNullOrEmpty(mepModel.LinkInstanceID))
                        ptId = ptId + mepModel.LinkInstanceID;

                    if (!lstRefeceId.Contains(ptId))
                    {
                        lstRefeceId.Add(ptId);
                        outPipeDatas.Add(mepModel);
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch
            {
                throw new SHActiveViewException();
            }
            return true;
        }

        /// <summary>
        /// Single pick with unrestricted MEP filters. outPipe receives the converted element, and
        /// outPipePt receives the pick point, or the install point if the element is a fitting.
        /// mepsInRange is not read here.
        /// </summary>
        public virtual Boolean pickPipe(ref MEPModelData outPipe, ref Point3D outPipePt, System.Collections.Generic.HashSet<string> mepsInRange, String promptMsg)
        {
            Autodesk.Revit.UI.UIDocument uiDoc = this.GetUIDocument();
            Document doc = getCurDoc();

            MEPModelSelectionFilter mepFilter = new MEPModelSelectionFilter(doc);
            MEPModelLinkedSelectionFilter mepLinkedFilter = new MEPModelLinkedSelectionFilter(doc);

            try
            {
                Autodesk.Revit.DB.Reference pickRef;
                pickRef = null;

                System.Resources.ResourceManager string_manager;
                string_manager = SHCommonSettings.SHResourceManager;

                // PickObjectExt returns one Reference; cancelling throws
                // OperationCanceledException, which ends the method with false.
                pickRef = SelectionWrapper.PickObjectExt(uiDoc, promptMsg, mepFilter, mepLinkedFilter, false);

                Point3D pt;
                // The raw GlobalPoint is first mapped through SHPickObjects.GetRealPointOnView and
                // then converted with ConvertMetricValue. outPipePt is written here, before the
                // element is resolved, so it changes even when the method later returns false.
                pt = ConvertUtility.ConvertMetricValue(SHPickObjects.GetRealPointOnView(doc, pickRef.GlobalPoint));
                outPipePt = pt;

                Document linkedDocument;
                linkedDocument = doc;
                String uniqueId;
                uniqueId = "";
                Autodesk.Revit.DB.Element pickElem;
                pickElem = null;
                Transform transform;
                transform = Transform.Identity;
                // Same host-or-link split as in the multi-pick methods: a positive LinkedElementId
                // means the element lives in the link document, with that instance's transform and
                // UniqueId.
                if (ElemId.GetValue(pickRef.LinkedElementId) > 0)
                {
                    RevitLinkInstance linkedInstance;
                    linkedInstance = (RevitLinkInstance)doc.GetElement(pickRef.ElementId);
                    linkedDocument = linkedInstance.GetLinkDocument();
                    pickElem = linkedDocument.GetElement(pickRef.LinkedElementId);
                    uniqueId = ((Element)linkedInstance).UniqueId;
                    transform = ((Instance)linkedInstance).GetTotalTransform();
                }
                else
                {
                    pickElem = doc.GetElement(pickRef.ElementId);
                }

                // An id that no longer resolves to an element ends the pick with false and leaves
                // outPipe unchanged.
                if (pickElem == null)
                    return false;

                XYZ xyz = ConvertUtility.ConvertToInchXYZ(outPipePt);
                MEPModelData mepModel;
                mepModel = ConvertUtility.ConvertMEPModelData(linkedDocument, transform, pickElem, uniqueId, xyz);
                // outPipe is assigned before the null check, so a failed conversion leaves the
                // caller with null and false.
                outPipe = mepModel;
                if (mepModel == null)
                    return false;

                if (mepModel.FittingData() == true)
                {
                    outPipePt = outPipe.GetInstallPoint();
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch
            {
                throw new SHActiveViewException();
            }

            return true;
        }

        /// <summary>
        /// Re-pick variant: MEPModelRePickSelectionFilter and MEPModelLinkedSelectionFilter are
        /// both built from refInstanceIds. Only the picked point is returned in outPipePt; no
        /// MEPModelData is produced.
        /// </summary>
        public virtual Boolean pickPipe(List<String> refInstanceIds,ref Point3D outPipePt, String promptMsg)
        {
            Autodesk.Revit.UI.UIDocument uiDoc = this.GetUIDocument();
            Document doc = getCurDoc();
            Autodesk.Revit.DB.Reference pickRef;
            Point3D pt;
            MEPModelRePickSelectionFilter mepRePickFilter;
            MEPModelLinkedSelectionFilter mepLinkedFilter;

            mepRePickFilter = new MEPModelRePickSelectionFilter(doc, refInstanceIds);
            mepLinkedFilter = new MEPModelLinkedSelectionFilter(doc, refInstanceIds);
            try
            {
                pickRef = null;

                System.Resources.ResourceManager string_manager;
                string_manager = SHCommonSettings.SHResourceManager;

                pickRef = SelectionWrapper.PickObjectExt(uiDoc, promptMsg,mepRePickFilter, mepLinkedFilter, false);
        
                // The point goes through GetRealPointOnView and ConvertMetricValue, as in the
                // other single-pick methods.
                pt = ConvertUtility.ConvertMetricValue(SHPickObjects.GetRealPointOnView(doc, pickRef.GlobalPoint));
                outPipePt = pt;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch
            {
                throw new SHActiveViewException();
            }

            return true;
        }

        /// <summary>
        /// Single pick like the overload with mepsInRange. When conversion at the picked point
        /// fails, it retries at the element's physical connectors before giving up.
        /// </summary>
        public virtual Boolean pickPipe(ref MEPModelData outPipe, ref Point3D outPipePt, String promptMsg)
        {
            Autodesk.Revit.UI.UIDocument uiDoc = this.GetUIDocument();
		    Document doc = getCurDoc();
	
            MEPModelSelectionFilter mepFilter = new MEPModelSelectionFilter(doc);
            MEPModelLinkedSelectionFilter mepLinkedFilter = new MEPModelLinkedSelectionFilter(doc);
            
            try
            {
                Autodesk.Revit.DB.Reference pickRef;
                pickRef = null;

                System.Resources.ResourceManager string_manager;
                string_manager = SHCommonSettings.SHResourceManager;

                pickRef = SelectionWrapper.PickObjectExt(uiDoc,promptMsg,mepFilter,mepLinkedFilter, false);

                Point3D pt;
                pt = ConvertUtility.ConvertMetricValue(SHPickObjects.GetRealPointOnView(doc,pickRef.GlobalPoint));
                outPipePt = pt;
		        
                Document linkedDocument;
                linkedDocument = doc;
                String uniqueId;
                uniqueId = "";
                Autodesk.Revit.DB.Element pickElem;
                pickElem = null;
                Transform transform;
                transform = Transform.Identity;
                if (ElemId.GetValue(pickRef.LinkedElementId) > 0)
                {
                    RevitLinkInstance linkedInstance;
                    linkedInstance = (RevitLinkInstance)doc.GetElement(pickRef.ElementId);
                    linkedDocument = linkedInstance.GetLinkDocument();
                    pickElem = linkedDocument.GetElement(pickRef.LinkedElementId);
                    uniqueId = ((Element)linkedInstance).UniqueId;
                    transform = ((Instance)linkedInstance).GetTotalTransform();
                }
                else
                {
                    pickElem = doc.GetElement(pickRef.ElementId);
                }
                // Unlike the mepsInRange overload, pickElem is not checked for null before
                // conversion; the result is judged only by whether conversion yields data.
                XYZ xyz = ConvertUtility.ConvertToInchXYZ(outPipePt);
                MEPModelData mepModel;
                mepModel = ConvertUtility.ConvertMEPModelData(linkedDocument, transform, pickElem, uniqueId, xyz);
                outPipe = mepModel;
                // Fallback path: conversion at the clicked point returned null, so the element's
                // connectors are tried in turn.
                if (mepModel == null)
                {
                    Autodesk.Revit.DB.ConnectorSet connectorSet = new Autodesk.Revit.DB.ConnectorSet();
                    // GetLinkedPhysicalConnectors fills connectorSet; the loop runs only when it
                    // reports success.
                    if (GetLinkedPhysicalConnectors(pickElem, connectorSet))
                    {
                        foreach (Autodesk.Revit.DB.Connector item in connectorSet)
                        {
                            // Each connector Origin is passed as is, without ConvertToInchXYZ. The
                            // loop stops at the first connector that converts, so outPipe holds
                            // the last attempt, which is null if every connector fails.
                            mepModel = ConvertUtility.ConvertMEPModelData(linkedDocument, transform, pickElem, uniqueId,item.Origin);
                            outPipe = mepModel;
                            if (mepModel != null)
                                break;
                        }
                    }
                }

                // Both the direct conversion and every connector attempt failed, so nothing usable
                // was picked; outPipePt still holds the click point.
                if (outPipe == null)
                    return false;

                // For fittings, the install point replaces the click point, so callers always
                // receive the fitting's own location.
                if (outPipe.FittingData() == true)
                {
                    outPipePt = outPipe.GetInstallPoint();
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch
            {
                throw new SHActiveViewException();
            }

	        return true;
        }
    }
}
