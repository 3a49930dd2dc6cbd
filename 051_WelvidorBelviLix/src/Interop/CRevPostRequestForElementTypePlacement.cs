// BelviLix element and calculation layer (Welvidor.BelviLix): asks Revit to let the user place instances of a type, and hands on the instances placed once the placement ends.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Welvidor.BelviLix
{
    public class CRevPostRequestForElementTypePlacement
    {
        private readonly UIDocument m_uiDocument;
        private readonly List<ElementId> m_added = new List<ElementId>();
        private Action<List<ElementId>> m_postOperation;

        public CRevPostRequestForElementTypePlacement(UIDocument uiDocument)
        {
            m_uiDocument = uiDocument;
        }

        /// <summary>
        /// Posts the placement of the type; the elements added to the document while it runs are
        /// given to postOperation when Revit is next idle, that is when the placement has ended.
        /// </summary>
        public void postRequest(ElementType type, Action<List<ElementId>> postOperation)
        {
            m_postOperation = postOperation;
            m_uiDocument.Application.Application.DocumentChanged += onDocumentChanged;
            m_uiDocument.Application.Idling += onIdling;
            m_uiDocument.PostRequestForElementTypePlacement(type);
        }

        private void onDocumentChanged(object sender, DocumentChangedEventArgs args)
        {
            if (args.GetDocument() == m_uiDocument.Document)
                m_added.AddRange(args.GetAddedElementIds());
        }

        private void onIdling(object sender, IdlingEventArgs args)
        {
            m_uiDocument.Application.Application.DocumentChanged -= onDocumentChanged;
            m_uiDocument.Application.Idling -= onIdling;
            m_postOperation?.Invoke(new List<ElementId>(m_added));
        }
    }
}
