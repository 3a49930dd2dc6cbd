// BelviLix element and calculation layer (Welvidor.BelviLix): an assembly of the model, its naming category, type and members.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevAssemblyInstance
    {
        public CRevAssemblyInstance(AssemblyInstance assemblyInstance)
        {
            this.assemblyInstance = assemblyInstance;
        }

        public AssemblyInstance assemblyInstance { get; }

        /// <summary>The naming category of the assembly.</summary>
        public BuiltInCategory category => (BuiltInCategory)assemblyInstance.NamingCategoryId.Value;

        public CRevAssemblyType assemblyType => new CRevAssemblyType(assemblyInstance.Document.GetElement(assemblyInstance.GetTypeId()) as AssemblyType);

        /// <summary>The member elements of the assembly.</summary>
        public List<Element> elements => assemblyInstance.GetMemberIds().Select(id => assemblyInstance.Document.GetElement(id)).Where(e => e != null).ToList();

        /// <summary>True when the element is a member of an assembly.</summary>
        public static bool isPartOfAssembly(Element element) => element.AssemblyInstanceId != null && element.AssemblyInstanceId != ElementId.InvalidElementId;
    }
}
