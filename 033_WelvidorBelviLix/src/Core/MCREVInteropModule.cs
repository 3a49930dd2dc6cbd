using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The same running application under the name some features use.
    /// </summary>
    public static class MCREVInteropModule
    {
        public static BelviLixforRevit activeAddIn => RALBERENInteropModule.activeAddIn;

        public static event EventHandler applicationInitialized
        {
            add { RALBERENInteropModule.applicationInitialized += value; }
            remove { RALBERENInteropModule.applicationInitialized -= value; }
        }
    }
}
