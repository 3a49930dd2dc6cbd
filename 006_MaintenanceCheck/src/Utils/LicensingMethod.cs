/*
 * Declares LicensingMethod, an enum of two modes whose DescriptionAttribute text, "Stand Alone"
 * and "Network", gives a readable name for SLM and NLM.
 */
using System.ComponentModel;

using System.Runtime.CompilerServices;

using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using System.Linq.Expressions;

using System.Xml.Serialization;
using System.Xml.Schema;

using log4net;

using FnoConnection;
using FnoLineItemData;
using LicenseCheckUtils;
using MaintenanceCheck.Models;
using MaintenanceCheck.Properties;
using System.Net.NetworkInformation;

namespace MaintenanceCheck.Utils
{
    #region licensing enums

    public enum LicensingMethod
    {
        /// <summary>
        /// SLM is 0 and so is default(LicensingMethod); an unset value therefore reads as SLM,
        /// described as Stand Alone.
        /// </summary>
        [Description("Stand Alone")]
        SLM = 0,
        [Description("Network")]
        NLM = 1,
    }
    #endregion
}
