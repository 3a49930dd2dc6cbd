/*
 * Distinguishes designer items from elements among object items.
 */
using Welvidor.BelviLix.GUI.Conversion;

namespace Welvidor.BelviLix.GUI.UserControls
{
    #region ObjectItem class
    internal enum ObjectItemType { DesignerItem, Element };
    #endregion
}
