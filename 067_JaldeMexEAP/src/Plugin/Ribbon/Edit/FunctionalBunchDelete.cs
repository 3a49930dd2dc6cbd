namespace JaldeMex.EAP.Plugin.Ribbon.Edit
{
    using System.Collections.Generic;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using JaldeMex.EAP.FunctionalBlockBuilder;
    using JaldeMex.EAP.Plugin.Resources;
    using JaldeMex.EAP.SingleLineDiagram;

    /// <summary>
    /// Class to delete functional bunch
    /// </summary>
    /// <example> 
    /// <code>
    /// FunctionalBunchDelete fbDel = new FunctionalBunchDelete(er);
    /// fbDel.DeleteBunch(fb);
    /// </code>
    /// </example>
    /// <remarks>
    /// <para>Typical user of this class</para>
    /// <para><see cref="JaldeMex.EAP.Plugin.Ribbon.Edit"/></para>
    /// </remarks>
    internal class FunctionalBunchDelete
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionalBunchDelete" /> class
        /// </summary>
        public FunctionalBunchDelete(EditPanel er)
        {
            this.EditRibbon = er;
        }

        /// <summary>
        /// Gets or sets EditRibbon property
        /// </summary>
        internal EditPanel EditRibbon { get; private set; }

        /// <summary>
        /// Method used for deleting Bunch
        /// </summary>
        /// <param name="fb">Previously selected Functional Bunch</param>
        /// <returns>return true if is deleted</returns>
        public bool DeleteBunch(List<SLDComponent> fb)
        {
            // Each component is erased in its own transaction, so a failure on one leaves the ones
            // already erased in place and the loop goes on.
            Database activeDatabase = HostApplicationServices.WorkingDatabase;

            foreach (SLDComponent sldComp in fb)
            {
                try
                {
                    using (Transaction tr = activeDatabase.TransactionManager.StartTransaction())
                    {
                        // ComponentId and AttributeId are nullable; reading Value on a missing id
                        // throws, and the catch below reports it.
                        Entity entity = Utils.Instance.Dwg.GetEntity(activeDatabase, sldComp.ComponentId.Value, OpenMode.ForWrite);
                        Entity attr = Utils.Instance.Dwg.GetEntity(activeDatabase, sldComp.AttributeId.Value, OpenMode.ForWrite);

                        // The symbol and its label block are erased together, so a bunch never
                        // keeps a label without its symbol.
                        entity.Erase();
                        attr.Erase();

                        tr.Commit();
                    }
                }
                catch
                {
                    // Any failure, including an id already erased, is only reported on the command
                    // line; the remaining components are still processed.
                    Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                    ed.WriteMessage("\n" + CompositeApplicationResource.resEntityWasErased + "\n");
                }
            }

            // Always true, even when some components failed in the catch above.
            return true;
        }

        /// <summary>
        /// Method used for deleting Bunch
        /// </summary>
        /// <param name="objectIdList">Previously selected Functional Bunch</param>
        /// <returns>return true if is deleted</returns>
        public bool DeleteBunch(List<ObjectId> objectIdList)
        {
            Database activeDatabase = HostApplicationServices.WorkingDatabase;
            // Unlike the overload above, nothing is caught here, so an exception stops the loop
            // after the ids already committed.
            foreach (ObjectId id in objectIdList)
            {
                using (Transaction tr = activeDatabase.TransactionManager.StartTransaction())
                {
                    Entity entity = Utils.Instance.Dwg.GetEntity(activeDatabase, id, OpenMode.ForWrite);
                    entity.Erase();
                    tr.Commit();
                }
            }

            return true;
        }
    }
}
