/*
 * An attribute that stores a resource key and a ResourceManager built from the given type; each
 * read of ToolTip looks the key up again for the current UI culture.
 */
using System;
using System.Resources;

namespace LicenseManagementUtility.Utils
{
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

                // A null or empty lookup result falls back to the key in square brackets, so key
                // "SaveTip" with no entry yields "[SaveTip]".
                return string.IsNullOrEmpty(displayName) ? string.Format("[{0}]", _resourceKey) : displayName;
            }
        }
    }
}
