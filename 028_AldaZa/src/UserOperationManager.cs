namespace AldaZa
{
    /// <summary>
    /// Marks a user operation of several steps (copy, array, delete, batch installs) as running,
    /// so that the steps are known to belong together; CleanUp ends one that failed part way.
    /// </summary>
    public static class UserOperationManager
    {
        public static bool IsInOperation { get; private set; }

        public static void BeginOperation()
        {
            IsInOperation = true;
        }

        public static void EndOperation()
        {
            IsInOperation = false;
        }

        /// <summary>Ends the operation and takes the highlight off whatever it picked.</summary>
        public static void CleanUp()
        {
            IsInOperation = false;
            AlveVia.SHInteractionManager.GetInstance().SHInteraction?.unhighlightObjects();
        }
    }
}
