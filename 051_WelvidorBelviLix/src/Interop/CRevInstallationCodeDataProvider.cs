// BelviLix element and calculation layer (Welvidor.BelviLix): the installation codes that the electrical calculation offers for a project.
// The code lists and code maps of the standards are not in the code base: no code is offered, and the map is named under 054's resources.
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Electrical.Ecodial;

namespace Welvidor.BelviLix
{
    public class CRevInstallationCodeDataProvider : IElecInstallationCodeData
    {
        private readonly Document m_document;

        public CRevInstallationCodeDataProvider(Document document)
        {
            m_document = document;
        }

        public string GetInstallationCodeMapXMLFilePath(out string filePath)
        {
            filePath = "Welvidor.BelviLix.Electrical.Resources.InstallationCodeMap.xml";
            return string.Empty;
        }

        public void GetInstallationCodes(out List<string> codes)
        {
            codes = new List<string>();
        }

        public bool GetActiveInstallationMethods(string installationCode, int conductorArrangement, ref string installationMethod, ref string referenceMethod, ref bool enhancedMethodInUse, bool useEnhancedMethod)
        {
            return false;
        }
    }
}
