// BelviLix element and calculation layer (Welvidor.BelviLix): the type of an assembly.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevAssemblyType
    {
        public CRevAssemblyType(AssemblyType assemblyType)
        {
            this.assemblyType = assemblyType;
        }

        public AssemblyType assemblyType { get; }
    }
}
