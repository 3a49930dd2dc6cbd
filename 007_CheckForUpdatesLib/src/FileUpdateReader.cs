/*
 * Downloads an XML product feed and turns it into FileUpdate records. ReadFileUpdates sends the
 * shared User-Agent header and deserializes a ProductArray with an empty default namespace. It
 * passes each product through FileUpdateUrlConversion, which trims and decodes the three URL
 * fields in place. Connection failures and parse failures are rethrown as ApplicationException,
 * each with its own resource message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using CheckForUpdatesLib.Properties;

namespace CheckForUpdatesLib
{
    public class FileUpdateReader
    {

        public static List<FileUpdate> ReadFileUpdates(String url)
        {
            List<FileUpdate> fileUpdates = new List<FileUpdate>();

            using (WebClient client = new WebClient()) // To support http 1.1
            {
                client.Headers.Add(Commons.UserAgent, Commons.UserAgentValue);
                XmlSerializer productArraySerializer = new XmlSerializer(typeof(ProductArray), "");
                Stream stream = null;
                try
                {
                    // Only connection errors reach this handler, and they are reported as
                    // CouldNotConnectToServer.
                    stream = client.OpenRead(url);
                }
                catch (WebException e)
                {
                    throw new ApplicationException(Resources.CouldNotConnectToServer, e);
                }

                XmlReader reader = XmlReader.Create(stream);
                
                try
                {
                    ProductArray productArray = (ProductArray)productArraySerializer.Deserialize(reader);
                    // A feed with no products yields an empty list rather than an error.
                    if (productArray.products != null)
                    {
                        foreach (FileUpdate fileUpdate in productArray.products)
                        {
                            fileUpdates.Add(FileUpdateUrlConversion(fileUpdate));
                        }
                    }
                    stream.Close();
                    reader.Close();
                }
                catch (Exception e)
                {
                    stream.Close();
                    reader.Close();
                    // Any deserialization error, including malformed XML, is reported as
                    // CanNotGetRequiredDataFromServer, with the cause kept as the inner exception.
                    throw new ApplicationException(Resources.CanNotGetRequiredDataFromServer, e);
                }
            }
            
            return fileUpdates;
        }

        /// <summary>
        /// Changes and returns the same object; URL fields that are null stay null.
        /// </summary>
        private static FileUpdate FileUpdateUrlConversion(FileUpdate fileUpdate)
        {
            String url = fileUpdate.URL;
            if (url != null)
            {
                fileUpdate.URL = Utility.HttpUrlDecode(url.Trim());
            }

            String documentUrl = fileUpdate.DocumentURL;
            if (documentUrl != null)
            {
                fileUpdate.DocumentURL = Utility.HttpUrlDecode(documentUrl.Trim());
            }

            String logUrl = fileUpdate.LogoURL;
            if (logUrl != null)
            {
                fileUpdate.LogoURL = Utility.HttpUrlDecode(logUrl.Trim());
            }

            return fileUpdate;
        }
    }
}
