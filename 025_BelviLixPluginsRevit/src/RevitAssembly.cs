/*
 * Creates a named Revit assembly from a set of elements and finds an assembly name not yet used in
 * the document. Create runs two separate transactions, first building the assembly and then
 * setting its type name, so a failed rename leaves the committed assembly in place. Each failure
 * rolls back its own transaction and is rethrown as a plain exception with a fixed message, which
 * drops the original error.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace BelviLix.Plugins.Revit
{
    public static class RevitAssembly
    {
        public static void Create(UIDocument revitUiDoc, List<ElementId> elementIds, ElementId namingCategoryId, string name)
        {
            AssemblyInstance assemblyInstance = null;

            using (Transaction transaction = new Transaction(revitUiDoc.Document))
            {
                try
                {
                    transaction.Start("Create Revit assembly");

                    assemblyInstance = AssemblyInstance.Create(revitUiDoc.Document, elementIds, namingCategoryId);

                    transaction.Commit();
                }
                catch (System.Exception)
                {
                    transaction.RollBack();
                    throw new System.Exception("Revit assembly creation failed.");
                }
            }

            // A null here means AssemblyInstance.Create returned nothing without throwing, and
            // then no rename is attempted.
            if (assemblyInstance == null)
            {
                return;
            }

            // Rename
            using (Transaction transaction = new Transaction(revitUiDoc.Document))
            {
                try
                {
                    transaction.Start("Rename Revit assembly");

                    assemblyInstance.AssemblyTypeName = name;

                    transaction.Commit();
                }
                catch
                {
                    transaction.RollBack();
                    throw new System.Exception("Revit assembly rename failed.");
                }
            }

        }

        

        /// <summary>
        /// Returns same name if not found
        /// </summary>
        public static string GetUniqueName(UIDocument revitUiDoc, string name)
        {
            // A null or empty name gets a fresh GUID string rather than a numbered name.
            if (string.IsNullOrEmpty(name))
            {
                return System.Guid.NewGuid().ToString();
            }

            int index = 1;

            FilteredElementCollector collector = new FilteredElementCollector(revitUiDoc.Document);
            var elements = collector.OfCategory(BuiltInCategory.OST_Assemblies).ToElements();
            foreach (var element in elements)
            {

                // Only an assembly whose name matches exactly, case included, starts the numbering
                // below; the method returns on the first such match.
                if (!(element is AssemblyInstance assembly))
                {
                    continue;
                }
                if (assembly.Name != name)
                {
                    continue;
                }

                // Has this name already
                index = 2;
                // Tries suffixes from _2 upward and returns the first one no assembly uses, e.g.
                // if "Wall" and "Wall_2" exist the result is "Wall_3". The loop ends at 9999, and
                // that suffix is then returned.
                for (; index < 9999; index++)
                {
                    var hasName = elements.Where(e => e is AssemblyInstance).Cast<AssemblyInstance>().Any(el => el.Name == $"{name}_{index}");

                    if (!hasName)
                    {
                        break;
                    }

                }

                return $"{name}_{index}";
            }

            return name;
        }
    }
}
