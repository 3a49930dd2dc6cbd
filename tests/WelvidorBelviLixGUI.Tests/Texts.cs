namespace WelvidorBelviLixGUI.Tests
{
    /// <summary>
    /// Loads this assembly's texts into PmResources, as the add-in's start loads its resource
    /// assembly; the first call wins.
    /// </summary>
    internal static class Texts
    {
        public static void Load()
        {
            PmResources.PmResources.init("WelvidorBelviLixGUI.Tests");
            PmResources.PmResources.setLang(1512);
        }
    }
}
