using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    internal abstract partial class CRevTagTool
    {
        protected partial class CUpdater
        {
            /// <summary>The tag tool's updater of the add-in; its id comes from its name.</summary>
            public CUpdater(AddInId addInId)
                : base(addInId)
            {
            }
        }
    }
}
