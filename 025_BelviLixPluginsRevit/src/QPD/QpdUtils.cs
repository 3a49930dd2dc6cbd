namespace BelviLix.Plugins.QPD
{
    /// <summary>Part class names of the product database as ids (the ids QPDManager holds).</summary>
    public static class QpdUtils
    {
        public static int partClassNameToId(string className) => QPDManager.MagiQpdSrvClassId(className);
    }
}
