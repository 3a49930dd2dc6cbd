using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.SingleLineDiagram.Model.Composites
{
    /// <summary>
    /// To be implemented by SLD block which can switch to set polarity property visibility and traces the visibility back.
    /// </summary>
    internal interface ISLDPolarityVisibilityImplementor
    {
        /// <summary>
        /// Stores the polarity as the block's visibility state, so GetPolarityFromVisibility can
        /// read it back from the drawing.
        /// </summary>
        void SetPolarityVisibility(Database db, string polarity);
        /// <summary>
        /// Reads the polarity back from the current visibility state, reversing
        /// SetPolarityVisibility.
        /// </summary>
        string GetPolarityFromVisibility(Database db);
    }
}
