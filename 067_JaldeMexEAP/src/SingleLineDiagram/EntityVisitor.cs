using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Called by DWGUtils.TraverseEntities for each entity of model space, inside the traversal's transaction.
    /// </summary>
    public delegate void EntityVisitor(Entity entity, Transaction transaction);
}
