using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.Ribbon.Project
{
    /// <summary>
    /// The .eap project file (XML): the project's name, the file version (17 for the current layout), the regulation
    /// area and language it was made with, its parameters and the names of the drawings and files that go with it.
    /// </summary>
    public class PluginProject
    {
        public PluginProject()
        {
            AssociatedFileInfo = new AssociatedFileInfo();
        }

        public string ProjectName { get; set; }

        public string ProjectDesc { get; set; }

        public int Version { get; set; }

        public string RegulationArea { get; set; }

        public int LanguageCode { get; set; }

        public ProjectParameters ProjectParameters { get; set; }

        public ProjectSettings ProjectSettings { get; set; }

        public AssociatedFileInfo AssociatedFileInfo { get; set; }
    }
}
