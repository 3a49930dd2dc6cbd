/*
 * Per-user plug-in settings on ApplicationSettingsBase: each property reads and writes the stored
 * entry of its own name. When nothing is saved, the DefaultSettingValue text is converted to the
 * property's type, so Local and PROD must name members of AdapterEnumeration and
 * DeploymentEnvironment.
 */
using System.Configuration;
using JaldeMex.EAP.Adapter;
using JaldeMex.SRP.Integration.Core;

namespace JaldeMex.EAP.Plugin.Helpers
{
    /// <summary>
    /// The plug-in's user settings. PRMRegistration "Yes" asks for the user's registration before a calculation.
    /// </summary>
    public class EAPSettings : ApplicationSettingsBase
    {
        [UserScopedSetting]
        [DefaultSettingValue("Local")]
        public AdapterEnumeration AdapterType
        {
            get { return (AdapterEnumeration)this["AdapterType"]; }
            set { this["AdapterType"] = value; }
        }

        /// <summary>
        /// Stored as the text Yes or No, not as a bool, like PRMRegistration.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("No")]
        public string ImprovementProgram
        {
            get { return (string)this["ImprovementProgram"]; }
            set { this["ImprovementProgram"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("PROD")]
        public DeploymentEnvironment IntegrationEnvironment
        {
            get { return (DeploymentEnvironment)this["IntegrationEnvironment"]; }
            set { this["IntegrationEnvironment"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Yes")]
        public string PRMRegistration
        {
            get { return (string)this["PRMRegistration"]; }
            set { this["PRMRegistration"] = value; }
        }

        /// <summary>
        /// Passed as RegulationArea in every property-container request.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("EuropeCenlac")]
        public string RegulationArea
        {
            get { return (string)this["RegulationArea"]; }
            set { this["RegulationArea"] = value; }
        }

        /// <summary>
        /// Application-scoped, so it has no setter and the user cannot change it.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("1.7")]
        public string Version
        {
            get { return (string)this["Version"]; }
        }

        /// <summary>
        /// Read anew by each GetCalculationService call, so a changed address applies to the next
        /// client created.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8733/CalculationService")]
        public string CalculationServiceAddress
        {
            get { return (string)this["CalculationServiceAddress"]; }
            set { this["CalculationServiceAddress"] = value; }
        }
    }
}
