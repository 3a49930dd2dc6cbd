using Autodesk.Revit.DB;

namespace FenroRia
{
    /// <summary>
    /// Plain holder for a connector's shape, size and position.
    /// </summary>
    class ConnectorPP
    {
        // Summary:
        //     Profile shape of the connector.
        public ConnectorProfileType ConnectShape;
        //
        // Summary:
        //     Dimension of the connector.
        public double Diameter;
        //
        // Summary:
        //     Dimension of the connector.
        public double Width;
        //
        // Summary:
        //     Dimension of the connector.
        public double Height;
        //
        // Summary:
        //     Origin of the connector.
        public XYZ Origin;

        /// <summary>
        /// -1 marks a dimension that has not been set, and a null origin marks an unknown position.
        /// </summary>
        public ConnectorPP()
        {
            Diameter = -1;
            Width = -1;
            Height = -1;
            Origin = null;
        }
    }
}
