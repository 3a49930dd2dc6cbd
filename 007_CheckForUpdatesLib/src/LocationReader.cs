/*
 * Finds the update locations for one program. ReadLocations takes the location list URL from the
 * machine registry, or the built-in default, and downloads the XML. For each Location element with
 * a Name, it stores the map from list name to URL of the Program entry that matches the Program
 * property. GetLocation and GetLocations only read what the last ReadLocations call stored, so
 * Program must be set and ReadLocations called first.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Xml;
using CheckForUpdatesLib.Properties;
using Microsoft.Win32;

namespace CheckForUpdatesLib
{
    public class LocationReader
    {
        private IList<Location> locations = new List<Location>();

        /// <summary>
        /// Compared exactly with each ProgramName in the location XML.
        /// </summary>
        public String Program { get; set; }

        public void ReadLocations()
        {
            if (Program == null)
            {
                throw new ApplicationException(Resources.ProgramNameNotInitialized);
            }

            locations = new List<Location>();

            RegistryKey key = Registry.LocalMachine.OpenSubKey(Commons.CheckForUpdatesRegKey);
            String locationUrl = null;
            if (key != null)
            {
                // GetValue returns the default when the value is missing; the check below covers a
                // missing key.
                locationUrl = (String)key.GetValue(Commons.LocationListURLRegValue, Commons.LocationListURLDefault);
                key.Close();
            }
            if (locationUrl == null)
            {
                locationUrl = Commons.LocationListURLDefault;
            }
            ReadLocationsFromUrl(locationUrl);
        }

        public Location GetLocation(String name)
        {
            foreach (Location location in locations)
            {
                // Names must match exactly, including case; the first location with the name wins,
                // and null means there is none.
                if (location.Name.Equals(name))
                {
                    return location;
                }
            }
            return null;
        }

        public List<String> GetLocations()
        {
            List<String> list = new List<String>();
            
            foreach (Location location in locations)
            {
                list.Add(location.Name);
            }

            return list;
        }
        
        private void ReadLocationsFromUrl(String url)
        {
            
            WebClient client = new WebClient();
            client.Headers.Add(Commons.UserAgent, Commons.UserAgentValue);

            Stream stream = null;
            try
            {
                stream = client.OpenRead(url);
            }
            catch (WebException e)
            {
                throw new ApplicationException(Resources.CouldNotConnectToServer, e);
            }

            XmlReader reader = XmlReader.Create(stream);
            try
            {
                if (reader.ReadToFollowing("Locations"))
                {
                        
                    while (reader.ReadToFollowing("Location"))
                    {
                        // ReadSubtree keeps the Name and Program searches inside this Location so
                        // they cannot run into the next one, and closing it moves the outer reader
                        // past the element.
                        XmlReader locationNode = reader.ReadSubtree();
                        // Name must come before the Program elements because the searches only
                        // move forward; a Location without a Name is skipped.
                        if (locationNode.ReadToFollowing("Name"))
                        {
                            Location location = new Location();
                            location.Name = locationNode.ReadElementContentAsString().Trim();
                            location.ListURLs = ReadProgramUpdateLists(locationNode);
                            locations.Add(location);
                        }
                        locationNode.Close();
                    }
                }
                reader.Close();
                stream.Close();
            }
            catch (XmlException e)
            {
                reader.Close();
                stream.Close();
                // Only malformed XML is wrapped here; other exceptions reach the caller unwrapped.
                throw new ApplicationException(Resources.CanNotGetRequiredDataFromServer, e);
            }
        }

        private Dictionary<String, String> ReadProgramUpdateLists(XmlReader reader)
        {
            Dictionary<String, String> urls = new Dictionary<String, String>();
            
            // The first Program whose ProgramName equals Program supplies the lists; with no
            // match, the location keeps an empty map.
            while (reader.ReadToFollowing("Program"))
            {
                XmlReader programNode = reader.ReadSubtree();
                if (programNode.ReadToDescendant("ProgramName"))
                {
                    String programName = programNode.ReadElementContentAsString().Trim();
                    if (programName.Equals(Program))
                    {
                        // The program subtree is closed before the break so that the outer
                        // Location reader is positioned past it.
                        urls = ReadUpdateLists(programNode);
                        programNode.Close();
                        break;
                    }
                }
                programNode.Close();
            }

            return urls;

        }

        private Dictionary<String, String> ReadUpdateLists(XmlReader reader)
        {
            Dictionary<String, String> urlsMap = new Dictionary<String, String>();
            String list = null;
            String url = null;

            // Each List needs a ListName followed by a sibling URL, and the URL is stored after
            // Utility.HttpUrlDecode. A repeated ListName makes Dictionary.Add throw
            // ArgumentException.
            while (reader.ReadToFollowing("List"))
            {
                if (reader.ReadToFollowing("ListName"))
                {
                    list = reader.ReadElementContentAsString().Trim();
                    if (reader.ReadToNextSibling("URL"))
                    {
                        url = reader.ReadElementContentAsString().Trim();
                        urlsMap.Add(list, Utility.HttpUrlDecode(url));
                    }
                }
            }
            return urlsMap;
        }
    } 
}
