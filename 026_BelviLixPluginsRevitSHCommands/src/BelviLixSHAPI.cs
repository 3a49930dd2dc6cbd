using System.Reflection;

namespace BelviLixPluginsRevitSHAPI
{
    /// <summary>
    /// Loads the support-hanger modules the add-in works with before its start-up reads its
    /// settings: the resource texts and the logic and data assemblies beside the add-in.
    /// </summary>
    public static class BelviLixSHAPI
    {
        public static void Load()
        {
            Assembly.Load("BelviLix.Plugins.SH.Res");
            Assembly.Load("QuanoZo");
            Assembly.Load("BrabeRex");
        }
    }
}
