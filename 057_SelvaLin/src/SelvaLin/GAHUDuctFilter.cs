/*
 * Restricts interactive element picking to ducts, optionally to one mechanical system type, and
 * rejects ducts whose first connector is oval.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace SelvaLin
{
    public class GAHUDuctFilter : ISelectionFilter
    {
        private 
            Autodesk.Revit.DB.Mechanical.DuctSystemType m_ductSystemType;

        public GAHUDuctFilter(Autodesk.Revit.DB.Mechanical.DuctSystemType ductSystemType)
        {
            m_ductSystemType = ductSystemType;
        }
        public virtual bool AllowElement(Element elem)
        {
            //only duct element
            if (elem.GetType() != typeof(Autodesk.Revit.DB.Mechanical.Duct))
            {
                return false;
            }

            Autodesk.Revit.DB.Mechanical.Duct duct = elem as Autodesk.Revit.DB.Mechanical.Duct;

            //allow all duct type for none duct system
            if(m_ductSystemType != Autodesk.Revit.DB.Mechanical.DuctSystemType.UndefinedSystemType && duct.MEPSystem!=null)
            {
                Autodesk.Revit.DB.Mechanical.MechanicalSystem mechanicalSystem = duct.MEPSystem as Autodesk.Revit.DB.Mechanical.MechanicalSystem;
                if (mechanicalSystem!=null)
                {
                    if (mechanicalSystem.SystemType != m_ductSystemType)
                    {
                        return false;
                    }
                }
            }

            bool bUsed = false;
            // Only the first connector is examined, since the break runs on the first pass; a duct
            // with no connectors is accepted.
            foreach (Connector connector in duct.ConnectorManager.Connectors)
            {
                if (connector.Shape == ConnectorProfileType.Oval)
                {
                    bUsed = true;
                }
                break;
            }

            return !bUsed;
        }

        /// <summary>
        /// Returning false means no sub-element reference, such as a face or edge, passes this
        /// filter.
        /// </summary>
        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }
}
