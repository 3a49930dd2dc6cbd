/*
 * Gathers the document's mechanical-equipment family instances and keeps only those that
 * SHSearchUtil.IsSHInstance accepts. SHSearchUtil.searchAllSH builds its SH lookup tables from the
 * list this returns.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;

namespace DrareRex
{
    public class RevitFilterCollector
    {       
        public RevitFilterCollector()
        {   
        }

        public static IList<Element> getAllSHElement(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            ElementCategoryFilter ductFilter = new ElementCategoryFilter(BuiltInCategory.OST_MechanicalEquipment);
            Type classType = typeof(FamilyInstance);
            // The class and category filters are joined with AND, so only FamilyInstance elements
            // in OST_MechanicalEquipment reach the loop.
            LogicalAndFilter andFilter = new LogicalAndFilter(
                new ElementClassFilter(classType), ductFilter);
            IList<Element> collection = collector.WherePasses(andFilter).ToElements();

            List<Element> shInstances = new List<Element>();
            foreach(Element element in collection)
            {
                // IsSHInstance checks the category again and requires an entity of the SH instance
                // schema. Elements without one are dropped, so the result may be empty.
                if(SHSearchUtil.IsSHInstance(element))
                {
                    shInstances.Add(element);
                }
            }

            return shInstances;
        }
    }
}
