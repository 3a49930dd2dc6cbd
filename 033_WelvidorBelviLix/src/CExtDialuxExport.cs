/*
 * Holds state for an export command: a native room list, a project-north flag and an identifier.
 * coordinateTransform chooses the transform for exported coordinates, finishCommand works on the
 * room list at the end of the command, and the two Dispose methods follow the standard IDisposable
 * pattern.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using System;

namespace Welvidor.BelviLix
{
    [JournalingAttribute(JournalingMode.UsingCommandData)]
    [CommandId(Welvidor.BelviLix.Command.CommandId.DialuxExport)]
    [ARevDatasetDemandAttribute(false)]
    [TransactionAttribute(TransactionMode.Manual)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    public class CExtDialuxExport : CExtBaseCommand, IDisposable
    {
        private unsafe CGeneralListItemArray* m_rooms;
        private bool m_useProjectNorth;

        private int m_primaryIdentifier;

        private void releaseResources()
        {

        }

        /// <summary>
        /// Returns identity when m_useProjectNorth is set; otherwise returns the inverse of the
        /// active project location's transform, falling back to identity when that transform is
        /// null, not conformal, or Revit throws InvalidOperationException.
        /// </summary>
        protected Autodesk.Revit.DB.Transform coordinateTransform()
        {
            if (m_useProjectNorth)
            {
                return Autodesk.Revit.DB.Transform.Identity;
            }

            Autodesk.Revit.DB.Transform desiredTransform = null;
            try
            {
                desiredTransform = m_document!.ActiveProjectLocation!.GetTransform();
                if (desiredTransform != null && desiredTransform.IsConformal)
                {
                    return desiredTransform.Inverse;
                }
                return Autodesk.Revit.DB.Transform.Identity;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return Autodesk.Revit.DB.Transform.Identity;
            }
        }

        private protected override unsafe void finishCommand()
        {
            CGeneralListItemArray* rooms = m_rooms;
            void* ptr = ((rooms != null) ? rooms->_vtype(1) : null);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Managed cleanup runs only on the Dispose() path, where disposing is true.
            if (disposing)
            {
                releaseResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
