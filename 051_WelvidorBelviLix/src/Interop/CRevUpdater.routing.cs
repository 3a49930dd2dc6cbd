// BelviLix element and calculation layer (Welvidor.BelviLix): registering the add-in's updater for one document.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevUpdater
    {
        /// <summary>Registers the updater for the document only (once); its triggers then watch that document.</summary>
        public virtual void registerUpdater(Document document)
        {
            if (!UpdaterRegistry.IsUpdaterRegistered(GetUpdaterId(), document)) UpdaterRegistry.RegisterUpdater(this, document);
        }
    }
}
