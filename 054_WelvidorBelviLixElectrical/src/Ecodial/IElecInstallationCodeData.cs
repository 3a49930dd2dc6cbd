namespace Welvidor.BelviLix.Electrical.Ecodial
{
    using System.Collections.Generic;

    /// <summary>
    /// Installation codes of the active installation standard, handed to EcodialParameterManager by the add-in.
    /// </summary>
    public interface IElecInstallationCodeData
    {
        /// <summary>Gives the resource name of the standard's installation code map; returns the standard.</summary>
        string GetInstallationCodeMapXMLFilePath(out string filePath);

        void GetInstallationCodes(out List<string> codes);

        bool GetActiveInstallationMethods(string installationCode, int conductorArrangement, ref string installationMethod, ref string referenceMethod, ref bool enhancedMethodInUse, bool useEnhancedMethod);
    }
}
