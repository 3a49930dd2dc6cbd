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
        // The plug-in's other names for the remote storage, and the setting that means no storage at all.
        PLM = ProjectLifecycleManagement,
        ELM = ProjectLifecycleManagement,
        NOADAPTER,
    }
}
