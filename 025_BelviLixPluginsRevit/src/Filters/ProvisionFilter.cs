/*
 * Restricts selection to one category plus a value that QPDManager derives from the class name
 * pcProvisionOfVoid.
 */
using BelviLix.Plugins.QPD;

namespace BelviLix.Plugins.Revit.Filters
{
    public class ProvisionFilter : BaseFilter
    {
        public ProvisionFilter() : base(-2001140, QPDManager.MagiQpdSrvClassIdWithName("pcProvisionOfVoid"))
        {
        }
    }
}
