/*
 * Works like LocalizedDescriptionAttribute, but for ToolTip. Each read looks the key up for the
 * current UI culture, and a missing or empty entry shows as the key in square brackets, so an
 * untranslated tooltip stays visible.
 */
using System;
using System.Resources;

namespace LicenseCheckUtils
{
    /// <summary>
    /// Tooltip text of an enum member, read from resources on each read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizedToolTipAttribute : Attribute
    {
        private readonly string _resourceKey;
        private readonly ResourceManager _resource;

        public LocalizedToolTipAttribute(string resourceKey, Type resourceType)
        {
            _resource = new ResourceManager(resourceType);
            _resourceKey = resourceKey;
        }

        public string ToolTip
        {
            get
            {
                string displayName = _resource.GetString(_resourceKey);
                return string.IsNullOrEmpty(displayName) ? string.Format("[{0}]", _resourceKey) : displayName;
            }
        }
    }
}
