/*
 * Looks up installation methods, reference methods and their parameters in a table read from XML,
 * grouped by live conductor type. Every query first throws InvalidOperationException if Groups is
 * null. The per-arrangement queries pick the first group whose LiveConductorType equals the
 * arrangement's enum name, compared ordinally and case-sensitively. The All variants scan every
 * group and ignore arrangement. Each query returns whether it found anything and passes its result
 * out; the out values are null on failure, except in GetRelatedParameters, where the out value is
 * an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    [XmlRoot(ElementName = "InstallationCodeMap")]
    public class EcodialInstallationCodeMap : SerializeXmlBase
    {
        [XmlElement (ElementName = "InstallationCodeGroup")]
        public List<EcodialInstallationCodeGroup> Groups { get; set; }

        /// <summary>
        /// Gets installation methods
        /// </summary>
        public bool GetInstallationMethods(EcodialConductorArrangement conductorArrangement, out List<string> installationMethods)
        {
            if (Groups == null)
            {
                throw new InvalidOperationException("item list is not initialized.");
            }

            List<EcodialInstallationCodeItem> items = null;
            // Because the match uses conductorArrangement.ToString(), the XML attribute must spell
            // the enum member name exactly, and each group needs the attribute, since Equals on a
            // null LiveConductorType throws.
            EcodialInstallationCodeGroup group =
                Groups.Where((g) => g.LiveConductorType.Equals(conductorArrangement.ToString(), StringComparison.Ordinal)).FirstOrDefault();
            if (group != null)
            {
                items = group.Items;
            }

            // No matching group, a missing Items element and an empty list all end in false with a
            // null list.
            if (items?.Count > 0) {
                // Distinct keeps the order in which values are first seen; for example, method
                // numbers A, B, A give A, B.
                installationMethods = items.Select(item => item.InstallationMethodNumber).Distinct().ToList();
                return true;
            }

            installationMethods = null;
            return false;
        }

        /// <summary>
        /// Gets all available installation methods
        /// </summary>
        public bool GetAllInstallationMethods(out List<string> installationMethods)
        {
            if (Groups == null)
            {
                throw new InvalidOperationException("item list is not initialized.");
            }

            List<EcodialInstallationCodeItem> items = new List<EcodialInstallationCodeItem>();
            foreach (EcodialInstallationCodeGroup group in Groups)
            {
                // Every group must have a non-null Items list here, because AddRange throws on
                // null.
                items.AddRange(group.Items);
            }

            // items is never null at this point, so this only tests whether any group held items.
            if (items?.Count > 0)
            {
                installationMethods = items.Select(item => item.InstallationMethodNumber).Distinct().ToList();
                return true;
            }

            installationMethods = null;
            return false;
        }

        /// <summary>
        /// Gets the default installation method.
        /// </summary>
        /// <returns>true: default method found, false: otherwise</returns>
        public bool GetDefaultMethod(EcodialConductorArrangement conductorArrangement, out string installationMethod, out string referenceMethod)
        {
            if (Groups == null)
            {
                throw new InvalidOperationException("item list is not initialized.");
            }

            List<EcodialInstallationCodeItem> items = null;
            EcodialInstallationCodeGroup group = Groups.Where(g => g.LiveConductorType.Equals(conductorArrangement.ToString(), StringComparison.Ordinal)).FirstOrDefault();
            if (group != null)
            {
                items = group.Items;
            }

            if (items?.Count > 0)
            {
                // Takes the first item flagged IsDefault. If the group has items but none is
                // flagged, the method still returns false.
                EcodialInstallationCodeItem item = items.Where(i => i.IsDefault).FirstOrDefault();
                if (item != null)
                {
                    {
                        installationMethod = item.InstallationMethodNumber;
                        referenceMethod = item.ReferenceMethod;
                        return true;
                    }
                }
            }

            installationMethod = null;
            referenceMethod = null;
            return false;
        }

        /// <summary>
        /// Gets reference method(s) corresponding to installation method.
        /// </summary>
        public bool GetReferenceMethods(EcodialConductorArrangement conductorArrangement, string installationMethod, out List<string> referenceMethods)
        {
            if (Groups == null)
            {
                throw new InvalidOperationException("item list is not initialized.");
            }

            List<EcodialInstallationCodeItem> items = null;
            EcodialInstallationCodeGroup group =
                Groups.Where((g) => g.LiveConductorType.Equals(conductorArrangement.ToString(), StringComparison.Ordinal)).FirstOrDefault();
            if (group != null)
            {
                items = group.Items;
            }

            if (items?.Count > 0)
            {
                // Returns true whenever the group has items, even when none matches
                // installationMethod, so the list can be empty; check its count as well as the
                // result. Unlike the other lists, duplicates are kept.
                referenceMethods = items.Where(item => item.InstallationMethodNumber.Equals(installationMethod, StringComparison.Ordinal)).Select(item => item.ReferenceMethod).ToList();
                return true;
            }

            referenceMethods = null;
            return false;
        }

        /// <summary>
        /// Get (per value) all reference methods
        /// </summary>
        public bool GetAllReferenceMethods(out List<string> referenceMethods)
        {
            if (Groups == null)
            {
                throw new InvalidOperationException("item list is not initialized.");
            }

            List<EcodialInstallationCodeItem> items = new List<EcodialInstallationCodeItem>();
            foreach (EcodialInstallationCodeGroup group in Groups)
            {
                items.AddRange(group.Items);
            }

            if (items?.Count > 0)
            {
                // Deduplicated across all groups, so a reference method shared by several
                // conductor types appears once.
                referenceMethods = items.Select(item => item.ReferenceMethod).Distinct().ToList();
                return true;
            }

            referenceMethods = null;
            return false;
        }

        /// <summary>
        /// Gets a parameter corresponds to a given values.
        /// </summary>
        public bool GetRelatedParameter(EcodialConductorArrangement conductorArrangement, string installationMethod, string referenceMethod, string name, out EcodialInstallationCodeParam parameter)
        {
            if (Groups == null)
            {
                throw new InvalidOperationException("item list is not initialized.");
            }

            List<EcodialInstallationCodeItem> items = null;
            EcodialInstallationCodeGroup group =
                Groups.Where((g) => g.LiveConductorType.Equals(conductorArrangement.ToString(), StringComparison.Ordinal)).FirstOrDefault();
            if (group != null)
            {
                items = group.Items;
            }

            if (items?.Count > 0)
            {
                // An item must match both the method number and the reference method exactly; the
                // first match wins.
                EcodialInstallationCodeItem item = items.Where(
                    i => (i.InstallationMethodNumber.Equals(installationMethod, StringComparison.Ordinal) &&
                          i.ReferenceMethod.Equals(referenceMethod, StringComparison.Ordinal))).FirstOrDefault();
                if (item != null)
                {
                    // The parameter name is matched ordinally, and the first parameter with that
                    // name is returned.
                    parameter = item.Parameters.Where(p => p.Name.Equals(name, StringComparison.Ordinal)).FirstOrDefault();
                    if (parameter != null)
                    {
                        return true;
                    }
                }
            }

            parameter = null;
            return false;
        }

        /// <summary>
        /// Gets related Ecodial parameters.
        /// </summary>
        public bool GetRelatedParameters(
            EcodialConductorArrangement conductorArrangement, 
            string installationMethod, 
            string referenceMethod,
            out Dictionary<string, string> parameters)
        {
            if (Groups == null)
            {
                throw new InvalidOperationException("item list is not initialized.");
            }

            // It is filled up later on.
            parameters = new Dictionary<string, string>();
            List<EcodialInstallationCodeItem> items = null;
            EcodialInstallationCodeGroup group =
                Groups.Where((g) => g.LiveConductorType.Equals(conductorArrangement.ToString(), StringComparison.Ordinal)).FirstOrDefault();
            if (group != null)
            {
                items = group.Items;
            }

            // On every failure path the out dictionary stays the empty one created above, not
            // null, unlike the other lookups.
            if (items?.Count > 0)
            {
                EcodialInstallationCodeItem item = items.Where(
                    i => (i.InstallationMethodNumber.Equals(installationMethod, StringComparison.Ordinal) &&
                          i.ReferenceMethod.Equals(referenceMethod, StringComparison.Ordinal))).FirstOrDefault();
                if (item != null)
                {
                    // Maps each parameter Name to its DefaultValue; ToDictionary throws if one
                    // item lists the same parameter name twice.
                    parameters = item.Parameters.ToDictionary(x => x.Name, x => x.DefaultValue);
                    if (parameters != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
