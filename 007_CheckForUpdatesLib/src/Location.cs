/*
 * A named update location that maps list names to their feed URLs.
 */
using System;
using System.Collections.Generic;

namespace CheckForUpdatesLib
{
    public class Location
    {
        public String Name { get; set; }
        public Dictionary<String, String> ListURLs { get; set; }
    }
}
