namespace JaldeMex.EAP.Adapter
{
    /// <summary>
    /// Selects which storage backend the tool uses.
    /// </summary>
    public enum AdapterEnumeration
    {
        /// <summary>
        /// Files are kept on the local disk.
        /// </summary>
        Local,
        ProjectLifecycleManagement,
    }
}
