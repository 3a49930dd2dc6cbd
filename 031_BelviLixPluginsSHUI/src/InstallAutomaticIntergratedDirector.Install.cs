using System.Collections.Generic;
using AlveVia;

namespace BelviLix.Plugins.SH.UI
{
    public partial class InstallAutomaticIntergratedDirector
    {
        /// <summary>How many of the dialog's supports are placed: all it accepted, in its order.</summary>
        public int uiselectionCount()
        {
            return InstalledSHInstance == null ? 0 : InstalledSHInstance.Count;
        }

        /// <summary>The j-th support placed, by its place in InstalledSHInstance.</summary>
        public int selectionIndex(int j)
        {
            return j;
        }

        /// <summary>
        /// After placing: the first support placed is the integrated group's root, the others its
        /// children (unless the placing was aborted).
        /// </summary>
        public void installSH(bool isAbort)
        {
            List<string> installed = SHHasInstalled;
            if (isAbort || installed == null || installed.Count < 2)
                return;
            SHInteractionManager.GetInstance().SHInteraction.appendChildIdIntoIntegratedRootInTransaction(installed[0], installed.GetRange(1, installed.Count - 1));
        }
    }
}
