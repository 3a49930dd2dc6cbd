/*
 * Downloads an install feed and returns its packs with URLs decoded and GUIDs normalized.
 * ReadUpdates deserializes an InstallPackArray and passes each pack through
 * LocalizationUpdateConversion. That method trims and decodes the URL fields and rewrites Id and
 * Replaces into the upper-case form in braces that InstallPackCompare compares with registry
 * subkey names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Net;
using System.IO;
using CheckForUpdatesLib.Properties;

namespace CheckForUpdatesLib
{
    public class InstallPackReader
    {
        public static IList<InstallPack> ReadUpdates(String url)
        {
            IList<InstallPack> list = new List<InstallPack>();

            using (WebClient client = new WebClient()) // To support http 1.1
            {
                client.Headers.Add(Commons.UserAgent, Commons.UserAgentValue);
                XmlSerializer productArraySerializer = new XmlSerializer(typeof(InstallPackArray), "");

                // Unlike errors in the deserialization below, connection errors here are not
                // wrapped and reach the caller as WebException.
                Stream stream = client.OpenRead(url);

                InstallPackArray productArray = null;
                try
                {
                    productArray = (InstallPackArray)productArraySerializer.Deserialize(stream);
                }
                catch (Exception e)
                {
                    stream.Close();
                    // Deserialization failures become an ApplicationException with the cause as
                    // the inner exception.
                    throw new ApplicationException(Resources.CanNotGetRequiredDataFromServer, e);
                }

                foreach (InstallPack localization in productArray.products)
                {
                    list.Add(LocalizationUpdateConversion(localization));
                }
                stream.Close();
            }
            return list;
        }

        private static InstallPack LocalizationUpdateConversion(InstallPack localization)
        {
            String url = localization.URL;
            if (url != null)
            {
                localization.URL = Utility.HttpUrlDecode(url.Trim());
            }

            String documentUrl = localization.DocumentURL;
            if (documentUrl != null)
            {
                localization.DocumentURL = Utility.HttpUrlDecode(documentUrl.Trim());
            }

            String logUrl = localization.LogoURL;
            if (logUrl != null)
            {
                localization.LogoURL = Utility.HttpUrlDecode(logUrl.Trim());
            }

            // id
            String guid = localization.Id.Trim();

            if (guid != null)
            {
                // The text null, in any case, marks a pack with no Id.
                if (guid.ToLower().Equals("null"))
                {
                    guid = null;
                }
                else
                {
                    guid = guid.ToUpper().Trim();
                    // A bare 36-character GUID is wrapped in braces to reach the 38-character form
                    // used by registry subkeys; one already in braces passes unchanged.
                    if (guid.Length == 36)
                    {
                        guid = "{" + guid + "}";
                    }
                }
            }

            // Any value that does not end up 38 characters long is discarded as null, and
            // CheckPlugins and CheckLocalizations skip such packs.
            if (guid != null && guid.Length == 38)
            {
                localization.Id = guid;
            }
            else
            {
                localization.Id = null;
            }

            List<String> list = new List<String>();
            // Replaces gets the same normalization, except that invalid entries are left out of
            // the new list rather than set to null.
            foreach (String replacesId in localization.Replaces)
            {
                guid = replacesId.ToUpper().Trim();
                if (guid.Length == 36)
                {
                    guid = "{" + guid + "}";
                }
                if (guid.Length == 38)
                {
                    list.Add(guid);
                }
            }
            localization.Replaces = list;

            return localization;
        }
    }
}
