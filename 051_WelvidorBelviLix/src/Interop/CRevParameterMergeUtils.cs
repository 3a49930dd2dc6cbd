// BelviLix element and calculation layer (Welvidor.BelviLix): where a project's parameter merge configurations lie, and reading them.
using System;
using System.IO;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static class CRevParameterMergeUtils
    {
        public const string ConfigFileName = "MergeParameters.xml";

        /// <summary>
        /// The path of the project's merge configuration file (beside its other configuration
        /// files). confs gets the file's configurations, null when the file can't be read as
        /// such, or an empty set when there is no file.
        /// </summary>
        public static string getConfig(CRevDocument document, ref CRevParameterConfigs confs)
        {
            string folder = Path.GetDirectoryName(CRevDocumentUtil.getConfFilePath(document.document, ConfFolderId.Config));
            if (string.IsNullOrEmpty(folder))
                return null;
            string path = Path.Combine(folder, ConfigFileName);
            if (!File.Exists(path))
            {
                confs = new CRevParameterConfigs();
                return path;
            }
            try
            {
                confs = CRevSerializeXmlBase.fromXmlFile<CRevParameterConfigs>(path);
            }
            catch (InvalidOperationException)
            {
                confs = null;
            }
            return path;
        }
    }
}
