/*
 * Fills in missing locale values of a ConfigParameter from the current culture and region and
 * stamps it with this assembly's version; failures other than MCCException are rethrown, wrapped
 * with the connection-info error code.
 */
using RenriRix.Enums;
using RenriRix.Data.Config;
using RenriRix.Exceptions;
using RenriRix.Factories;
using RenriRix.Utils;
using System;
using System.Globalization;

namespace RenriRix.Handlers
{
    /// <summary>
    /// Handles the <see cref="ConfigParameter"/> instances.
    /// </summary>
    public static class ConfigParameterHandler
    {
        /// <summary>
        /// Completes the <see cref="ConfigParameter"/>'s default values.
        /// </summary>
        /// <param name="parameter">Target <see cref="ConfigParameter"/>.</param>
        public static void CompleteConfigParameter(ConfigParameter parameter)
        {
            try
            {
                // Only a null or empty Language is replaced, for example with "en-US" under an
                // English (United States) culture; a value set by the caller is kept.
                if (string.IsNullOrEmpty(parameter.Language))
                {
                    parameter.Language = CultureInfo.CurrentCulture.Name;
                }

                if (string.IsNullOrEmpty(parameter.MarketArea))
                {
                    // RegionInfo.CurrentRegion gives a three-letter code such as "USA".
                    parameter.MarketArea = RegionInfo.CurrentRegion.ThreeLetterISORegionName;
                }

                // Unlike the other two fields, the version is overwritten on every call.
                parameter.ControllerVersion = AssemblyInfoHandler.AssemblyVersion;
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorCompleteConnectionInfoFailed, ex, "An exception occurred when attempting to CompleteConfigParameter.");
            }
        }
    }
}
