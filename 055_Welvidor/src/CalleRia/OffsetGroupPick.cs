/*
 * Turns a list of picked element ids into the ids of the elements grouped with them for an offset
 * operation. Each id is resolved through a per-instance element cache, and a picked pipe or duct
 * insulation is replaced by its host element, while the code remembers which insulation id stood
 * for that host. The host and other elements, with duplicates removed, go to an
 * OffsetElementsGroupOp: first through runLineGroup when inline picking is on, then through
 * runGroup. The ids of every resulting group are collected, and host ids that came from a picked
 * insulation are swapped back to that insulation's id.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using SelvaLin;

namespace CalleRia
{
    public sealed class OffsetGroupPick : IGroupObjects
    {
        /// <summary>
        /// Wall symbolic mode tied to a view; inline picking is off, so runLineGroup is never
        /// called.
        /// </summary>
        public OffsetGroupPick(Autodesk.Revit.DB.Document doc, View view)
        {
            _doc = doc;
            _bPickInline = false;
            _eleIdToElements = new Dictionary<long, Autodesk.Revit.DB.Element>();
            _mode = OffsetOperationMode.WallSymbolic;
            _view = view;
        }

        /// <summary>
        /// Inline parts mode with no view; the caller decides whether the elements pass through
        /// runLineGroup first.
        /// </summary>
        public OffsetGroupPick(Autodesk.Revit.DB.Document doc, bool bPickInline)
        {
            _doc = doc;
            _bPickInline = bPickInline;
            _eleIdToElements = new Dictionary<long, Autodesk.Revit.DB.Element>();
            _mode = OffsetOperationMode.InlineParts;
            _view = null;
        }

        /// <summary>
        /// Returns an empty list for null or empty input, and ids that resolve to no element are
        /// skipped.
        /// </summary>
        public IList<long> GetGroupObjects(IList<long> objectIds)
        {
            List<long> groupObjectIds = new List<long>();
            if (objectIds == null||objectIds.Count == 0)
            {
                return groupObjectIds;
            }
            // Keeps only the first picked insulation per host, so a second insulation on the same
            // host is not mapped back.
            Dictionary<long, long> linkedInsulationIdToLine = new Dictionary<long, long>();            
            // Keyed by id so that a host picked both directly and through its insulation is
            // grouped once.
            Dictionary<long, Autodesk.Revit.DB.Element> elementList = new Dictionary<long, Autodesk.Revit.DB.Element>();
            foreach (long objId in objectIds)
            {
                Autodesk.Revit.DB.Element e = null;
                // The document is queried only on a cache miss; a null result is not cached, so it
                // is queried again on the next call.
                if (_eleIdToElements.ContainsKey(objId))
                {
                    e = _eleIdToElements[objId];
                }
                else
                {
                    e = _doc.GetElement(ElemId.Create(objId));
                    if (e != null)
                    {
                        _eleIdToElements.Add(objId, e);
                    }
                }
                if (e == null)
                {
                    continue;
                }

                //A picked insulation stands for its host element
                if (e.GetType() == typeof(Autodesk.Revit.DB.Plumbing.PipeInsulation) ||
                    e.GetType() == typeof(Autodesk.Revit.DB.Mechanical.DuctInsulation))
                {
                    // The exact type checks above ensure this cast succeeds; subclasses of those
                    // types would not take this branch.
                    var insulation = e as Autodesk.Revit.DB.InsulationLiningBase;
                    Autodesk.Revit.DB.ElementId hostElemId = insulation.HostElementId;
                    long hostElemIdVal = ElemId.GetValue(hostElemId);
                    if (_eleIdToElements.ContainsKey(hostElemIdVal))
                    {
                        e = _eleIdToElements[hostElemIdVal];
                    }
                    else
                    {
                        e = _doc.GetElement(hostElemId);
                        if (e != null)
                        {
                            _eleIdToElements.Add(hostElemIdVal, e);
                        }
                    }
                    // An insulation whose host cannot be found is dropped rather than kept as
                    // itself.
                    if (e == null)
                    {
                        continue;
                    }
                    long hostElemIdV = ElemId.GetValue(e.Id);                    
                    if (!linkedInsulationIdToLine.ContainsKey(hostElemIdV))
                    {
                        linkedInsulationIdToLine.Add(hostElemIdV, objId);
                    }
                }
                // When two picks resolve to the same id, the first element seen is kept.
                long eleIdVal = ElemId.GetValue(e.Id);

                if ((e != null) && (!elementList.ContainsKey(eleIdVal)))
                {
                    elementList.Add(eleIdVal, e);
                }
            }

            if (elementList.Count > 0)
            {
                OffsetElementsGroupOp operation;
                if (_mode == OffsetOperationMode.InlineParts)
                {
                    operation = new OffsetElementsGroupOp();
                }
                else
                {
                    operation = new OffsetElementsGroupOp(_mode, _view);
                }
                var lstEles = new List<Autodesk.Revit.DB.Element>(new List<Autodesk.Revit.DB.Element>(elementList.Values));
                if (_bPickInline)
                {
                    // The element list is replaced by runLineGroup's result before grouping.
                    lstEles = operation.runLineGroup(lstEles);
                }
                IList<OffsetElementGroup> offsetElementGroups = operation.runGroup(lstEles);               
                foreach(OffsetElementGroup offsetElementGroup in offsetElementGroups)
                {
                    // Ids from every element dictionary of every group are appended in order, with
                    // no duplicate check here.
                    foreach(Dictionary<long, Welvidor.BelviLix.CRevElement> elementsList in offsetElementGroup.m_elementsList)
                    {
                        groupObjectIds.AddRange(elementsList.Keys);
                    }
                }
            }
//insulation postion handle, begin
            int index = 0;
            if(0<groupObjectIds.Count)
            do
            {
                // For example, picking insulation 501 on pipe 200 while grouping returns [200,
                // 300] yields [501, 300].
                long junctionOrInlineIdValue = groupObjectIds[index];
                if (linkedInsulationIdToLine.ContainsKey(junctionOrInlineIdValue))
                {
                    groupObjectIds[index] = linkedInsulationIdToLine[junctionOrInlineIdValue];
                }
                index++;
            } while (index < groupObjectIds.Count);
            //insulation postion handle, end
            return groupObjectIds;
        }


        private Autodesk.Revit.DB.Document _doc;
        private bool _bPickInline;
        /// <summary>
        /// Lives as long as the instance, so elements fetched in one call are reused in later
        /// calls.
        /// </summary>
        private Dictionary<long,Autodesk.Revit.DB.Element> _eleIdToElements;
        private OffsetOperationMode _mode;
        private View _view;
    };

}
