/*
 * Converts rigid pipes to flex pipes through a RigidToFlexPipe feature object and makes sure a
 * usable 3D view exists while the command runs. init builds the feature object. When the document
 * has no editable 3D view, init also creates an isometric view in its own transaction and
 * remembers it. finishCommand runs the base finish first, then deletes that temporary view again
 * in a separate transaction.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.BelviLix.Features.Piping;
    using Welvidor.RevitAPI.Element;
    using System;
    using System.Collections.Generic;

    [CommandId(CommandId.RigidToFlexPipe), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(true), ARevVirtualDbCategories(BuiltInCategory.OST_FlexPipeCurves), Regeneration(RegenerationOption.Manual)]
    public class CExtRigidToFlexPipe : CExtBaseCommand
    {
        private RigidToFlexPipe m_RigidToFlexPipeImp;
        private CRevDetailedElement m_temporary3DView;
        private bool m_executeStatus;
        private bool m_settingStatus;
        private bool m_confChanged;
        private bool m_forceInit;
        private bool m_saveSettings;
        private int m_cmdLngId;
        private string m_cmdDefaultTxt;
        private bool m_cancelOperation;

        /// <summary>
        /// The temporary view starts as null, so finishCommand has nothing to delete unless init
        /// creates one.
        /// </summary>
        public CExtRigidToFlexPipe()
        {
            this.m_cmdDefaultTxt = "Convert to Flex pipe";
            this.m_temporary3DView = null;
            this.m_cmdLngId = 0x122a3;
        }

        protected virtual void init()
        {
            Transaction transaction;
            IEnumerator<ViewFamilyType> enumerator;
            ViewFamilyType familyType;
            View3D view;
            View3D newView;
            List<View> list = null;
            view = null;
            this.m_RigidToFlexPipeImp = new RigidToFlexPipe(this.m_uiApplication);
            // Collects 3D views from the viewer category. A view counts as editable only if it is
            // a View3D, is neither perspective nor locked, and its element wrapper grants
            // permission to edit.
            list = ElementIter.ViewInstances(this.m_document, BuiltInCategory.OST_Viewers, ViewType.ThreeD);
            bool hasEditableView = false;
            foreach (View candidate in list)
            {
                view = candidate as View3D;
                if ((view != null) && (!view.IsPerspective && !view.IsLocked))
                {
                    CRevElement element = CRevElementFactory.instance.createDetailedElement(candidate);
                    if (element.PermissionToEdit)
                    {
                        hasEditableView = true;
                    }
                }
            }
            // A new view is made only when no view qualified; if even one view qualifies,
            // m_temporary3DView stays null.
            if ((list.Count == 0) || !hasEditableView)
            {
                familyType = null;
                // Takes the first view family type whose family is three-dimensional as the type
                // for the new isometric view.
                enumerator = ElementIterGeneric.Elements<ViewFamilyType>(this.m_document).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        familyType = enumerator.Current;
                        if (familyType.ViewFamily == ViewFamily.ThreeDimensional)
                        {
                            break;
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
                // The view is created and committed in its own transaction, so it exists in the
                // document before the command's work begins.
                transaction = new Transaction(this.m_document, "Create 3D View");
                bool committed = false;
                try
                {
                    transaction.Start();
                    newView = View3D.CreateIsometric(this.m_document, familyType.Id);
                    string str = CRevString.localStr(0xee53, "Temporary 3D View");
                    newView.Name = str;
                    transaction.Commit();
                    // The view is wrapped after the commit; the wrapper keeps the view's id so
                    // that finishCommand can find it again.
                    this.m_temporary3DView = CRevElementFactory.instance.createDetailedElement(newView);
                    committed = true;
                }
                finally
                {
                    if (!committed)
                    {
                        transaction.Dispose();
                    }
                }
                transaction.Dispose();
            }
            System.GC.KeepAlive(this);
        }

        private protected override void finishCommand()
        {
            Element element;
            Transaction transaction = null;
            element = null;
            base.finishCommand();
            // Runs after the base finish, and does nothing when init created no view.
            if (m_temporary3DView != null)
            {
                Transaction newTransaction = new Transaction(this.m_document, "Delete temporary 3D View");
                bool committed = false;
                try
                {
                    transaction = newTransaction;
                    transaction.Start();
                    element = null;
                    // If the wrapped element object is no longer valid, the view is looked up
                    // again by its stored 64-bit id. A lookup that finds nothing leaves element
                    // null, and nothing is deleted.
                    if (!m_temporary3DView.element.IsValidObject)
                    {
                        element = this.m_document.GetElement(ElemId.Create(m_temporary3DView.Id64));
                    }
                    else
                    {
                        element = m_temporary3DView.element;
                    }

                    if (element != null)
                    {
                        m_document.Delete(element.Id);
                    }

                    transaction.Commit();
                    // Clearing the field after the commit means a second call to finishCommand
                    // does not try to delete the view again.
                    m_temporary3DView = null;
                    committed = true;
                }
                finally
                {
                    if (!committed)
                    {
                        transaction.Dispose();
                    }
                }
                transaction.Dispose();
            }
        }
    }
}
