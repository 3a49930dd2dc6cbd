/*
 * Implements the picking and highlighting side of the SH interaction for Revit. Each pick method
 * asks the user to choose elements in the active UI document, resolves what was chosen, passes it
 * back through ref parameters, and returns false when nothing usable comes back. Pipe picks also
 * resolve elements inside linked models, passing the link's document, transform and UniqueId on to
 * ConvertUtility.ConvertMEPModelData. SH picks look up the assembly root in SHInstanceDB, keyed by
 * the current document's hash code. Grouped results go through SHSearchUtil.groupSH and then
 * DeleteInValidSH before the Revit selection is replaced with the surviving members.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using Autodesk.Revit.UI.Selection;
using System.Resources;
using Welvidor.RevitAPI.Element;
using BrabeRex;
using AlveVia;


namespace DrareRex
{
    public partial class RevitSHInteration : ISHInteraction
    {
        /// <summary>
        /// Lets the user pick a pipe element, possibly inside a linked model, through two filters,
        /// and returns true with outPipe and outPipePt filled. The bOpen flag is handed to
        /// OneLinkPipeSelectionFilter. A Revit cancellation returns false; any other exception is
        /// rethrown as SHActiveViewException.
        /// </summary>
        public virtual bool pickOpenPipe(ref MEPModelData outPipe, ref Point3D outPipePt, string promptMsg, bool bOpen)
        {
            var uiDoc = m_externalCommandData.Application.ActiveUIDocument;
            var curdoc = this.getCurDoc();
            OneLinkPipeSelectionFilter openPipeElementSelectionFilter = new OneLinkPipeSelectionFilter(curdoc, bOpen, null);
            MEPModelLinkedSelectionFilter MEPLinkFilter = new MEPModelLinkedSelectionFilter(curdoc);

            try
            {
                Reference pickRef = null;
                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;                  
                   
                pickRef = SelectionWrapper.PickObjectExt(uiDoc, promptMsg,
                                                         openPipeElementSelectionFilter, MEPLinkFilter, false);
                // outPipePt is overwritten here, before the element is resolved, so the caller's
                // point is already replaced even when a later check returns false. The global pick
                // point is projected by GetRealPointOnView and then converted to metric.
                outPipePt = ConvertUtility.ConvertMetricValue(SHPickObjects.GetRealPointOnView(curdoc, pickRef.GlobalPoint));
                var elemDoc = curdoc;
                String parentId = "";
                Element elemPickObj = null;
                Transform transform = Transform.Identity;
                // A Revit Reference carries a valid LinkedElementId only when the pick landed
                // inside a linked model. In that case ElementId names the RevitLinkInstance in the
                // host, and the element itself is read from the link document. The link's total
                // transform and UniqueId go to the converter; otherwise the identity transform and
                // an empty parentId are used.
                if (ElemId.GetValue(pickRef.LinkedElementId) > 0)
                {
                    RevitLinkInstance link = (RevitLinkInstance)curdoc.GetElement(pickRef.ElementId);

                    Document linkedDocument = link.GetLinkDocument();
                    elemPickObj = linkedDocument.GetElement(pickRef.LinkedElementId);
                    elemDoc = linkedDocument;
                    parentId = link.UniqueId;
                    transform = link.GetTotalTransform();
                }
                else
                {
                    elemPickObj = curdoc.GetElement(pickRef.ElementId);
                }
                
                if (elemPickObj == null)
                {
                    return false;
                }

                // The metric point is converted back to an inch XYZ for ConvertMEPModelData, which
                // takes the pick position alongside the element's own document.
                XYZ posont = ConvertUtility.ConvertToInchXYZ(outPipePt);
                var pipe = ConvertUtility.ConvertMEPModelData(elemDoc, transform, elemPickObj, parentId, posont);
                // outPipe is assigned before the null check, so a failed conversion leaves the
                // caller's outPipe null.
                outPipe = pipe;
                if (pipe == null)
                {
                    return false;
                }
                
                // When FittingData() reports true, the returned point becomes the model's install
                // point instead of the clicked position.
                if ( outPipe.FittingData())
                {
                    Point3D outPoint = outPipe.GetInstallPoint();
                    outPipePt = outPoint;
                }
                
                return true;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch (Exception )
            {
                throw new SHActiveViewException();
            }

        }

        /// <summary>
        /// Same flow as pickOpenPipe, but filtered with WaterPipeSelectionFilter and without the
        /// install-point substitution, so outPipePt stays the projected metric click position.
        /// </summary>
        public virtual bool pickWaterPipe(ref MEPModelData outPipe, ref Point3D outPipePt, string promptMsg)
        {
            var uiDoc = m_externalCommandData.Application.ActiveUIDocument;
            var curdoc = this.getCurDoc();
            WaterPipeSelectionFilter selfilter = new WaterPipeSelectionFilter();
            MEPModelLinkedSelectionFilter MEPLinkFilter = new MEPModelLinkedSelectionFilter(curdoc);

            try
            {
                Reference outRef = null;
                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                
                outRef = SelectionWrapper.PickObjectExt(uiDoc, promptMsg,
                                                              selfilter, MEPLinkFilter, false);
                outPipePt = ConvertUtility.ConvertMetricValue(SHPickObjects.GetRealPointOnView(curdoc, outRef.GlobalPoint));

                Document elemDoc = curdoc;
                String parentId = "";
                Element elemPickObj = null;
                Transform transform = Transform.Identity;
                // Linked picks are resolved through the link instance exactly as in pickOpenPipe.
                if (ElemId.GetValue(outRef.LinkedElementId) > 0)
                {
                    RevitLinkInstance link = (RevitLinkInstance)curdoc.GetElement(outRef.ElementId);

                    Document linkedDocument = link.GetLinkDocument();
                    elemPickObj = linkedDocument.GetElement(outRef.LinkedElementId);
                    elemDoc = linkedDocument;
                    parentId = link.UniqueId;
                    transform = link.GetTotalTransform();
                }
                else
                {
                    elemPickObj = curdoc.GetElement(outRef.ElementId);
                }
                
                if (elemPickObj == null)
                {
                    return false;
                }

                XYZ posont = ConvertUtility.ConvertToInchXYZ(outPipePt);
                var pipe = ConvertUtility.ConvertMEPModelData(elemDoc, transform, elemPickObj, parentId, posont);
                outPipe = pipe;
                if (pipe == null)
                {
                    return false;
                }

                return true;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch (Exception )
            {
                throw new SHActiveViewException();
            }
        }

        /// <summary>
        /// Picks one SH element, optionally honouring the current preselection, and fills sh and
        /// pickPt. If the element belongs to an assembly recorded in SHInstanceDB, the root SH is
        /// loaded through getSHInstance and that call's result is returned. Otherwise the element
        /// is converted on its own and true is returned.
        /// </summary>
        public virtual bool pickSH(ref SHInstance sh, ref Point3D pickPt, bool preSelect)
        {
            var uiDoc = m_externalCommandData.Application.ActiveUIDocument;
            var curDoc = this.getCurDoc();
            var selection = uiDoc.Selection;

            try
            {
                var shelem = SHSelectionUtil.pickSH(selection, uiDoc, preSelect, ref pickPt);
                if (shelem == null)
                {
                    return false;
                }

                // SHInstanceDB is keyed per document by the Document's hash code; a null id means
                // no assembly root is recorded for this element.
                var oid = SHInstanceDB.getAssemblyRootSHId(shelem.UniqueId, curDoc.GetHashCode());
                if (oid != null)
                {
                    return getSHInstance(oid, ref sh, true);
                }
                else
                {
                    sh = ConvertUtility.convertElementToSHInstance(shelem);
                    return true;
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch (Exception )
            {
                throw new SHActiveViewException();
            }

        }

        /// <summary>
        /// Returns only an identifier: the picked element's UniqueId, replaced by the assembly root
        /// id when SHInstanceDB has one. Unlike the other overloads, an SHPluginException is shown
        /// to the user in a message box and turns into false.
        /// </summary>
        public virtual bool pickSH(ref string id, bool preSelect)
        {
            var uiDoc = m_externalCommandData.Application.ActiveUIDocument;
            var curDoc = this.getCurDoc();
            var selection = uiDoc.Selection;

            try
            {
                Point3D pickpt = new Point3D();
                Element shelem = SHSelectionUtil.pickSH(selection, uiDoc, preSelect, ref pickpt);
                if (shelem == null)
                {
                    return false;
                }
                // id is written before the root lookup, so the caller keeps the element's own
                // UniqueId whenever no root id is found.
                id = shelem.UniqueId;
                String rootId = SHInstanceDB.getAssemblyRootSHId(id, curDoc.GetHashCode());
                if (rootId != null)
                {
                    id = rootId;
                }
                return true;
            }
            catch (SHPluginException e)
            {
                MessageBox.Show(e.Message);
                return false;

            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch (Exception )
            {
                throw new SHActiveViewException();
            }

        }

        /// <summary>
        /// Like the preselect overload, except that refShIds is also passed to
        /// SHSelectionUtil.pickSH alongside the preselect flag.
        /// </summary>
        public virtual bool pickSH(ref SHInstance sh, ref Point3D pickPt, List<String> refShIds, bool preSelect)
        {
            var uiDoc = m_externalCommandData.Application.ActiveUIDocument;
            var curDoc = this.getCurDoc();
            var selection = uiDoc.Selection;

            try
            {
                Element shelem = SHSelectionUtil.pickSH(selection, uiDoc, preSelect, refShIds, ref pickPt);
                if (shelem == null)
                {
                    return false;
                }

                var oid = SHInstanceDB.getAssemblyRootSHId(shelem.UniqueId, curDoc.GetHashCode());
                if (oid != null)
                {
                    return getSHInstance(oid, ref sh, true);
                }
                else
                {
                    sh = ConvertUtility.convertElementToSHInstance(shelem);
                    return true;      
                }   
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch (Exception )
            {
                throw new SHActiveViewException();
            }
        }

        /// <summary>
        /// Picks an SH and also returns the valid members of its group in RelatedSHList. For
        /// example, picking a child whose group holds a root R and children C1 and C2, all present
        /// in the document, yields RelatedSHList [R, C1, C2] in groupSH order, with sh set to R.
        /// </summary>
        public virtual bool pickSH(ref SHInstance sh, ref Point3D pickPt, bool preSelect, ref List<SHInstance> RelatedSHList)
        {
            var uiDoc = m_externalCommandData.Application.ActiveUIDocument;
            var curdoc = getCurDoc();
            var selection = uiDoc.Selection;

            try
            {
                var shelem = SHSelectionUtil.pickSH(selection, uiDoc, preSelect, ref pickPt);

                List<List<SHInstance>> tmp = null;
				if (shelem == null)
				{
				    return false;
				}

                if (shelem != null)
                {
                    bool success = false;
                    string id = SHInstanceDB.getAssemblyRootSHId(shelem.UniqueId, curdoc.GetHashCode());
                    if (id != null)
                    {
                        success = this.getSHInstance(id, ref sh, true);
                    }
                    else
                    {
                        success = true;
                        sh = ConvertUtility.convertElementToSHInstance(shelem);
                    }

                    if (!success)
                    {
                        return false;
                    }

                    if (success)
                    {
                        // The grouping runs over all SH records stored for the current document,
                        // seeded only with the picked element's UniqueId; only the first returned
                        // group is read.
                        Dictionary<string, SHInstance> shdb = SHInstanceDB.GetDB().GetAllSHInDocument(curdoc.GetHashCode());

                        var tmpIds = new List<string>();
                        tmpIds.Add(shelem.UniqueId);
                        tmp = SHSearchUtil.groupSH(tmpIds, shdb);
                        List<Document> validdoc = new List<Document>();
                        validdoc.Add(curdoc);
                        // Members whose InstanceID no longer resolves in the current document are
                        // dropped, and groups left empty are removed, so tmp may be empty
                        // afterwards.
                        DeleteInValidSH(ref tmp, validdoc);
                        if (tmp != null && tmp.Count > 0)
                        {
                            RelatedSHList = new List<SHInstance>();
                            foreach (var t in tmp[0])
                            {
                                RelatedSHList.Add(t);

                                // A root SH found in the group replaces the sh resolved above; if
                                // several members report IsRootSH, the last one in the list wins.
                                if (t.IsRootSH())
                                {
                                    sh = t;
                                }
                            }
                        }
                    }
                }
                // This is reached only when the SH instance was resolved; RelatedSHList is left
                // untouched when no valid group remains.
                return true;

            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch (Exception )
            {
                throw new SHActiveViewException();
            }
        }

        /// <summary>
        /// Collects the UniqueIds of the elements the user picks under SHFamilyNameFilter for
        /// faName, appending them to shObjects without clearing it first. A non-empty preId that
        /// resolves in the current document is offered as the initial selection. Every exception,
        /// not only cancellation, ends in false, and ids appended before a failure stay in the
        /// list.
        /// </summary>
        public virtual bool pickCurSHListByFamilyName(string faName, string preId, ref List<String> shObjects)
        {
            var uiDoc = m_externalCommandData.Application.ActiveUIDocument;
            Document curDoc = this.getCurDoc();
            try
            {
                var selection = uiDoc.Selection;
                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                SHFamilyNameFilter filter = new SHFamilyNameFilter(faName);
                IList<Reference> preSelect = null;
                if (!string.IsNullOrEmpty(preId))
                {
                    Element e = curDoc.GetElement(preId);
                    if (e != null)
                    {
                        preSelect = new List<Reference>();
                        preSelect.Add(new Reference(e));
                    }
                }

                IList<Reference> shrefs = SelectionWrapper.PickObjects(selection, ObjectType.Element, filter, resourceManager.GetString("INTERACTION_PickSameNameSH"), preSelect, false);
                foreach (var sh in shrefs)
                {
                    var curElem = curDoc.GetElement(sh.ElementId);
                    shObjects.Add(curElem.UniqueId);
                }

                return true;

            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Lets the user pick elements accepted by MEPModelFromIFCFilter and appends their
        /// ElementId values to ids. An empty pick does not end the method: the prompt is shown
        /// again until at least one element is chosen, or the user cancels, which returns false.
        /// </summary>
        public virtual bool pickIFCModel(ref List<long> ids)
        {
            var uiDoc = m_externalCommandData.Application.ActiveUIDocument;
            Document curDoc = getCurDoc();
            var selection = uiDoc.Selection;
            try
            {
                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                MEPModelFromIFCFilter ifcfilter = new MEPModelFromIFCFilter(curDoc);
                IList<Reference> shrefs = null;
                shrefs = SelectionWrapper.PickObjects(selection, ObjectType.Element, ifcfilter, resourceManager.GetString("INTERACTION_PickIFCModel"), false);
                while (shrefs.Count == 0)
                {
                    shrefs = SelectionWrapper.PickObjects(selection, ObjectType.Element, ifcfilter, resourceManager.GetString("INTERACTION_PickIFCModel"), false);
                }

                foreach (Reference sh in shrefs)
                {
                    ids.Add(ElemId.GetValue(sh.ElementId));
                }

                return true;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            catch (Exception )
            {
                throw new SHActiveViewException();
            }

        }

        /// <summary>
        /// Replaces the Revit selection with the elements whose id values resolve in the current
        /// document, skipping unknown ids. Returns false, leaving the selection unchanged, when
        /// uiApp is null or none of the ids resolve. For example, {101, 999} where only 101 exists
        /// selects just 101 and returns true.
        /// </summary>
        public virtual bool highlightObjects(HashSet<long> objects)
        {
            Autodesk.Revit.UI.UIApplication uiApp = getCurUiApplication();

            if (uiApp == null)
            {
                return false;
            }

            UIDocument uiDoc = uiApp.ActiveUIDocument;

            Document curDoc = this.getCurDoc();
            var selection = uiDoc.Selection;
            List<ElementId> elemIds = new List<ElementId>();

            foreach (long id in objects)
            {
                ElementId eid = ElemId.Create(id);
                Element e = curDoc.GetElement(eid);
                if (e == null)
                {
                    continue;
                }
                elemIds.Add(e.Id);
            }

            if (elemIds.Count > 0)
            {
                selection.SetElementIds(elemIds);
                return true;
            }
            return false;
        }

        /// <summary>
        /// String overload of highlightObjects. The strings are looked up with
        /// Document.GetElement(string), which takes a UniqueId, under the same skip and return
        /// rules.
        /// </summary>
        public virtual bool highlightObjects(HashSet<string> objects)
        {
            Autodesk.Revit.UI.UIApplication uiApp = getCurUiApplication();

            if (uiApp == null)
            {
                return false;
            }

            UIDocument uiDoc = uiApp.ActiveUIDocument;

            Document curDoc = this.getCurDoc();
            var selection = uiDoc.Selection;
            List<ElementId> elemIds = new List<ElementId>();

            foreach (string id in objects)
            {
                Element e = curDoc.GetElement(id);
                if (e == null)
                {
                    continue;
                }
                elemIds.Add(e.Id);
            }

            if (elemIds.Count > 0)
            {
                selection.SetElementIds(elemIds);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Setting an empty id list clears the active selection; the method returns false only when
        /// no UI application is available.
        /// </summary>
        public virtual bool unhighlightObjects()
        {
            Autodesk.Revit.UI.UIApplication uiApp = getCurUiApplication();

            if (uiApp == null)
            {
                return false;
            }

            UIDocument uiDoc = uiApp.ActiveUIDocument;
            Document curDoc = this.getCurDoc();

            var selection = uiDoc.Selection;
            List<ElementId> elemIds = new List<ElementId>();
            selection.SetElementIds(elemIds);
            return true;
        }



        /// <summary>
        /// Returns true as soon as any selected element passes SHSearchUtil.IsSHInstance, and false
        /// for an empty selection.
        /// </summary>
        public virtual bool hasPreselectedSH()
        {
            var uiDoc = m_externalCommandData.Application.ActiveUIDocument;
            Document curDoc = getCurDoc();
            var selection = uiDoc.Selection;
            var elemids = selection.GetElementIds();
            if (elemids.Count == 0)
                return false;

            foreach (ElementId idElement in elemids)
            {
                if (SHSearchUtil.IsSHInstance(curDoc.GetElement(idElement)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Groups the SH instances in the current selection and narrows the Revit selection to the
        /// valid members of those groups. Returns false with groupSHList untouched when nothing is
        /// selected or the document has no SH records. Otherwise groupSHList is overwritten, and
        /// the result is true only if at least one group survives.
        /// </summary>
        public virtual bool GetPreSelectedSHs(ref List<List<SHInstance>> groupSHList)
        {
            var uiDoc = m_externalCommandData.Application.ActiveUIDocument; ;
            var curDoc = this.getCurDoc();
            var selection = uiDoc.Selection;
            var eids = selection.GetElementIds();
            if (eids.Count == 0)
                return false;

            var shdb = SHInstanceDB.GetDB().GetAllSHInDocument(curDoc.GetHashCode());
            if (shdb == null)
            {
                System.Diagnostics.Debug.Assert(false, "Get SHInstanceDB Failed!");
                return false;
            }

            List<String> shIDs = new List<String>();
            foreach (ElementId eid in eids)
            {
                Element elem = curDoc.GetElement(eid);
                // Non-SH elements in the selection are ignored; only SH UniqueIds seed the
                // grouping.
                if (SHSearchUtil.IsSHInstance(elem))
                {
                    shIDs.Add(elem.UniqueId);
                }
            }


            groupSHList = SHSearchUtil.groupSH(shIDs, shdb);
            List<Document> validdoc = new List<Document> { curDoc };
            this.DeleteInValidSH(ref groupSHList, validdoc);

            List<ElementId> outIds = new List<ElementId>();
            foreach (List<SHInstance> group in groupSHList)
            {
                foreach (SHInstance shins in group)
                {
                    Element elem = curDoc.GetElement(shins.InstanceID);
                    if (elem != null)
                    {
                        outIds.Add(elem.Id);
                    }
                }
            }

            // The selection is replaced even when no group survives, in which case it is cleared.
            selection.SetElementIds(outIds);
            return groupSHList.Count > 0;
        }


        /// <summary>
        /// Keeps an SH instance only if its InstanceID resolves in at least one non-null document
        /// of lstDoc, and drops groups left empty. For example, groups [[A, B], [C]] where only A
        /// and B still exist become [[A, B]]. The caller's reference is replaced with a new outer
        /// list.
        /// </summary>
        public void DeleteInValidSH(ref List<List<SHInstance>> groupSHL, List<Document> lstDoc)
        {
            List<List<SHInstance>> newGroupSHL = new List<List<SHInstance>>();

            foreach (List<SHInstance> group in groupSHL)
            {
                List<SHInstance> newGroup = new List<SHInstance>();
                foreach (SHInstance shins in group)
                {
                    foreach (Document doc in lstDoc)
                    {
                        // break stops at the first document holding the element, so an instance
                        // found in two documents is still added once.
                        if (doc != null && doc.GetElement(shins.InstanceID) != null)
                        {
                            newGroup.Add(shins);
                            break;
                        }
                    }
                }

                if (newGroup.Count > 0)
                {
                    newGroupSHL.Add(newGroup);
                }
            }

            groupSHL = newGroupSHL;
        }

        /// <summary>
        /// Runs the interactive multi-pick of SH objects, groups the picked ids against the
        /// document's SH records, drops members missing from the document and selects what remains.
        /// Cancellation is rethrown as SHOperationCanceledException carrying the Revit message, and
        /// other failures become SHActiveViewException. A completed pick returns true even if no
        /// group remains.
        /// </summary>
        public virtual bool PickSHObjectsInTransaction(ref List<List<SHInstance>> groupSHList, bool preselect)
        {
            var uiDoc = m_externalCommandData.Application.ActiveUIDocument;
            var curDoc = this.getCurDoc();
            var resourceManager = SHCommonSettings.SHResourceManager;
            // The SH records are read once, before the user picks, and the grouping below uses
            // this snapshot.
            var shdb = SHInstanceDB.GetDB().GetAllSHInDocument(curDoc.GetHashCode());

            var selection = uiDoc.Selection;
            SHFilter filter = new SHFilter(curDoc);

            try
            {
                List<String> shIds = new List<string>();
                SHSelectionUtil.pickSHObjects(selection, uiDoc, ref shIds, preselect);

                groupSHList = SHSearchUtil.groupSH(shIds, shdb);
                List<Document> validdoc = new List<Document> { curDoc };
                DeleteInValidSH(ref groupSHList, validdoc);

                List<ElementId> outIds = new List<ElementId>();
                foreach (List<SHInstance> group in groupSHList)
                {
                    foreach (SHInstance shins in group)
                    {
                        Element elem = curDoc.GetElement(shins.InstanceID);
                        if (null != elem)
                            outIds.Add(elem.Id);
                    }
                }
                // As in GetPreSelectedSHs, an empty result clears the selection.
                selection.SetElementIds(outIds);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException e)
            {
                throw new SHOperationCanceledException(e.Message);
            }
            catch (Exception )
            {
                throw new SHActiveViewException();
            }

            return true;
        }
    }
}
