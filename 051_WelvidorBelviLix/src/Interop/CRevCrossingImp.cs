// BelviLix element and calculation layer (Welvidor.BelviLix): the Revit side of a crossing command. The route wizard that draws the
// crossing is the native core's; this part holds the command's edits together, so that one crossing is one undo step.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public abstract class CRevCrossingImp : IDisposable
    {
        private readonly UIDocument m_uiDocument;
        private TransactionGroup m_group;

        protected CRevCrossingImp(UIDocument uiDocument)
        {
            m_uiDocument = uiDocument;
        }

        /// <summary>The name of the undo step.</summary>
        protected abstract string crossingName { get; }

        /// <summary>Opens the command's undo step; a second call while it is open keeps the first.</summary>
        public void init()
        {
            Document document = m_uiDocument?.Document;
            if (document == null || m_group != null)
                return;
            m_group = new TransactionGroup(document, crossingName);
            m_group.Start();
        }

        /// <summary>Joins the command's edits into its one undo step.</summary>
        public void finishCommand()
        {
            if (m_group == null)
                return;
            if (m_group.GetStatus() == TransactionStatus.Started)
                m_group.Assimilate();
            m_group.Dispose();
            m_group = null;
        }

        /// <summary>Undoes what an unfinished command did.</summary>
        public void Dispose()
        {
            if (m_group == null)
                return;
            if (m_group.GetStatus() == TransactionStatus.Started)
                m_group.RollBack();
            m_group.Dispose();
            m_group = null;
        }
    }
}
