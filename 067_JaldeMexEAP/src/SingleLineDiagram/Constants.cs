namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Names used in the components' block drawings.
    /// </summary>
    internal static class Constants
    {
        internal static class DynamicBlockProperties
        {
            public const string VISIBILITY1 = "Visibility1";
        }
    }
}
