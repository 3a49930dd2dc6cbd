/*
 * A Revit selection filter that holds the document being picked in and, optionally, a reference
 * MEP model and point to compare against. Its reference-level test turns down every reference it
 * is given.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;

using DrareRex;
using BrabeRex;
using Autodesk.Revit.Exceptions;

namespace DrareRex
{
    internal partial class MEPModelSelectionFilter : ISelectionFilter
    {
        private MEPModelData m_refMep;
        private Point3D m_pt;
        private Document m_docment;
        private Dictionary<string, MEPModelData> MEPDatasCache;
        public MEPModelSelectionFilter(Document curDoc, MEPModelData RefMEPModel, Point3D pt)
        {
            m_docment = curDoc;
            m_refMep = RefMEPModel;
            m_pt = pt;
        }

        /// <summary>
        /// With this constructor m_refMep and m_pt are left unset, so any member that reads them
        /// must cope with their default values.
        /// </summary>
        public MEPModelSelectionFilter(Document curDoc)
        {
            m_docment = curDoc;
        }

        /// <summary>
        /// Returning false makes Revit reject every sub-element reference (faces, edges, points)
        /// while this filter is active.
        /// </summary>
        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
       
    }

}
