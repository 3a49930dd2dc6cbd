/*
 * Resolves the plug-in's file locations from two roots fixed when the single instance is built.
 * Shipped files sit in the folder of the loaded assembly, and files written at run time sit in a
 * folder under the user's local application data. Every path property combines its path on each
 * read, and nothing here checks for or creates files or folders.
 */
using System;
using System.IO;

namespace JaldeMex.EAP.Common
{
    /// <summary>
    /// Where the plug-in's files lie: what ships with it under the folder of this assembly,
    /// what it writes at run time under the user's local application data.
    /// </summary>
    public class PathFinder
    {
        private PathFinder()
        {
            // Assembly.Location is the file this assembly was loaded from, so BasePath follows the
            // plug-in wherever it is installed.
            BasePath = Path.GetDirectoryName(typeof(PathFinder).Assembly.Location);
            UserDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "JaldeMex", "EAP");
        }

        public static PathFinder Instance
        {
            get { return ThreadSafeSingleton<PathFinder>.Instance; }
        }

        public string BasePath { get; private set; }

        private string UserDataPath { get; set; }

        public string DwgBlocksPath { get { return Path.Combine(BasePath, "Blocks"); } }

        public string ExcelTemplatePath { get { return Path.Combine(BasePath, "ExcelTemplates"); } }

        public string ReportTemplatesPath { get { return Path.Combine(BasePath, "ReportTemplates"); } }

        public string HelpFilePath { get { return Path.Combine(BasePath, "Help", "Help.pdf"); } }

        public string ImprovementProgramPath { get { return Path.Combine(BasePath, "ImprovementProgram.xml"); } }

        public string SyndicationFilePath { get { return Path.Combine(BasePath, "Syndication.xml"); } }

        public string EcorealTemplateFileName { get { return Path.Combine(BasePath, "ExcelTemplates", "Ecoreal.xlsx"); } }

        public string EcorealSettingsFilePath { get { return Path.Combine(BasePath, "EcorealSettings.xml"); } }

        public string NeutralFilePath { get { return Path.Combine(UserDataPath, "NeutralFile.xml"); } }

        public string RecentProjectsFilePath { get { return Path.Combine(UserDataPath, "RecentProjects.txt"); } }

        /// <summary>
        /// Unlike the other user files, this one sits in a Projects subfolder, which has to exist
        /// before anything can be written there.
        /// </summary>
        public string ElmProjectFileName { get { return Path.Combine(UserDataPath, "Projects", "ElmProjects.xml"); } }
    }
}
