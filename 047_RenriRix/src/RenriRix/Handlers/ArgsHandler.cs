/*
 * Converts the various argument interfaces into DalneNexConnectionInfo objects and fills in a
 * default application and language wherever the caller gave none. Search arguments that are not
 * already a DalneNexConnectionInfo are copied property by property through reflection. Each copied
 * value passes through GetControllerEquivalentClone, which recursively replaces objects
 * implementing mapped interfaces with new instances of this assembly's own classes.
 * Product-properties and custom-browse arguments are instead built into fresh objects tagged with
 * the matching feature key from ControllerFeatureHandler.
 */
using RenriRix.Interfaces;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using RenriRix.Utils;
using RenriRix.Args;
using RenriRix.Data;
using RenriRix.Data.Cloud;

namespace RenriRix.Handlers
{
    internal static class ArgsHandler
    {
        /// <summary>
        /// Maps each interface to the concrete class that GetControllerEquivalentClone builds in
        /// place of another implementation; Activator.CreateInstance needs that class to have a
        /// public parameterless constructor.
        /// </summary>
        private static Dictionary<Type, Type> InterfaceToControllerEquivalentClassDictionary { get; } = new Dictionary<Type, Type>
        {
            { typeof(IPresentationUnits), typeof(PresentationUnits) },
            { typeof(IRadiatorPresentationUnits), typeof(RadiatorPresentationUnits) },
            { typeof(IDalneNexBelviLixDatasetInfo), typeof(BelviLixDatasetInfo) },
        };

        private static string DefaultApplication => "belvilix";

        /// <summary>
        /// Read on each access, so it follows the current thread's UI culture at call time, e.g.
        /// "de-DE".
        /// </summary>
        private static string CurrentLanguage => CultureInfo.CurrentUICulture.Name;

        /// <summary>
        /// A DalneNexConnectionInfo passed in is returned as is. Any other implementation is
        /// copied property by property into a new one.
        /// </summary>
        internal static DalneNexConnectionInfo ToDalneNexConnectionInfo(IDalneNexSearchProductsArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            var inputInfo = args as DalneNexConnectionInfo;
            if (inputInfo == null)
            {
                {
                    inputInfo = new DalneNexConnectionInfo();
                    // Only properties declared directly on IDalneNexSearchProductsArgs are listed,
                    // because GetProperties on an interface type leaves out members of the
                    // interfaces it extends; a property with no same-named target is skipped by
                    // the null-conditional set.
                    foreach (var p in typeof(IDalneNexSearchProductsArgs).GetProperties())
                    {
                        var targetProperty = typeof(DalneNexConnectionInfo).GetProperty(p.Name);
                        var value = p.GetValue(args);
                        value = GetControllerEquivalentClone(value);
                        targetProperty?.SetValue(inputInfo, value);
                    }
                }
            }
            return inputInfo;
        }

        private static object GetControllerEquivalentClone(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            var type = obj.GetType();

            // Value types and framework types such as string or List<T> come back unchanged, so
            // for a List<IPresentationUnits> the elements are not converted.
            if (type.IsValueType)
            {
                return obj;
            }

            if (type.Namespace != null)
            {
                if (type.Namespace == "System" ||
                    type.Namespace.StartsWith("System.") ||
                    type.Namespace.StartsWith("Microsoft."))
                {
                    return obj;
                }
            }

            var interfaces = type.GetInterfaces();
            // The first implemented interface found in the dictionary decides the target class. An
            // object already of that class is kept; otherwise a new instance receives the
            // interface's property values, each cloned recursively. Objects that match no mapped
            // interface are returned unchanged.
            foreach (var iface in interfaces)
            {
                if (InterfaceToControllerEquivalentClassDictionary.TryGetValue(iface, out var controllerEquivalentClassType))
                {
                    if (type == controllerEquivalentClassType)
                    {
                        return obj;
                    }
                    var controllerEquivalentClassObj = Activator.CreateInstance(controllerEquivalentClassType);
                    foreach (var p in iface.GetProperties())
                    {
                        var targetProperty = controllerEquivalentClassType.GetProperty(p.Name);
                        var value = p.GetValue(obj);
                        value = GetControllerEquivalentClone(value);
                        targetProperty?.SetValue(controllerEquivalentClassObj, value);
                    }

                    return controllerEquivalentClassObj;
                }
            }
            return obj;
        }

        internal static DalneNexConnectionInfo ToDalneNexConnectionInfo(IDalneNexProductPropertiesArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // GetPermalink receives Application and Language exactly as passed, possibly null; the
            // defaults below apply only to the returned fields. Platform is lowered with the
            // current culture, and a null platform stays null.
            var permalink = DalneNexUtils.GetPermalink(args.PartClassId, args.FamilyQpdId, args.VariantQpdId, args.Application, args.Language);
            return new DalneNexConnectionInfo
            {
                FeatureKey = ControllerFeatureHandler.PureControllerPropertiesFeature.Key,
                Application = args.Application ?? DefaultApplication,
                AppVersion = args.AppVersion,
                Platform = args.Platform?.ToLower(),
                Language = args.Language ?? CurrentLanguage,
                LandingPageUrl = permalink,
                IsCustom = true,
                OperationData = args.OperationData,
            };
        }

        internal static DalneNexConnectionInfo ToDalneNexConnectionInfo(IDalneNexCustomBrowseArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }
            // A null or empty Url is rejected because it becomes the landing page.
            if (string.IsNullOrEmpty(args.Url))
            {
                throw new ArgumentNullException("args.Url");
            }

            return new DalneNexConnectionInfo
            {
                FeatureKey = ControllerFeatureHandler.PureControllerCustomBrowseFeature.Key,
                Application = args.Application ?? DefaultApplication,
                AppVersion = args.AppVersion,
                Platform = args.Platform?.ToLower(),
                Language = args.Language ?? CurrentLanguage,
                LandingPageUrl = args.Url,
                IsCustom = true,
            };
        }

        internal static DalneNexConnectionInfo CreateConnectionInfoForCustomBrowse(string url)
        {
            // FeatureKey, AppVersion and Platform are left unset, and the url is taken without
            // checks.
            return new DalneNexConnectionInfo
            {
                Application = DefaultApplication,
                Language = CurrentLanguage,
                LandingPageUrl = url,
                IsCustom = true,
            };
        }

        [Obsolete]
        internal static DalneNexProductPropertiesArgs ToDalneNexProductPropertiesArgs(IDalneNexProductPropertiesArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // An argument already of the concrete type is returned as the same instance; otherwise
            // the interface's property values are copied across as they are, without the cloning
            // used for search arguments.
            var dalneNexProductPropertiesArgs = args as DalneNexProductPropertiesArgs;
            if (dalneNexProductPropertiesArgs == null)
            {
                dalneNexProductPropertiesArgs = new DalneNexProductPropertiesArgs();
                foreach (var p in typeof(IDalneNexProductPropertiesArgs).GetProperties())
                {
                    p.SetValue(dalneNexProductPropertiesArgs, p.GetValue(args));
                }
            }

            return dalneNexProductPropertiesArgs;
        }
    }
}
