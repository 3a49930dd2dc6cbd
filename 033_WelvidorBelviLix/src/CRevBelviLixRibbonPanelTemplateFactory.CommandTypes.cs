using System;
using Welvidor.BelviLix.Common.Utility.Misc;

namespace Welvidor.BelviLix
{
    public partial class CRevBelviLixRibbonPanelTemplateFactory
    {
        /// <summary>
        /// Caches the command types of this assembly and looks for the Search Products assembly,
        /// which decides the Project Management panel's layout.
        /// </summary>
        public CRevBelviLixRibbonPanelTemplateFactory()
        {
            m_asmTypeCache = AssemblyTypeCache.Create(typeof(CRevBelviLixRibbonPanelTemplateFactory).Assembly);
            readDalneNexConnectAssemblyLocation();
        }

        /// <summary>The command class of this assembly with the full name.</summary>
        private Type getCmdType(string fullName)
        {
            return m_asmTypeCache.FindType(fullName);
        }
    }
}
