/*
 * Serializable containers for expected heights: a single value in RegionData, or a string-keyed
 * dictionary in RegionDataGroup that starts empty.
 */
using System;
using Autodesk.Revit.DB;

namespace ZenvaTo
{
    [Serializable]
    class RegionData
    {
        public double ExpectedHeight;
    }

    [Serializable]
    class RegionDataGroup
    {
        public System.Collections.Generic.Dictionary<string, double> ExpectedHeightList;

        public RegionDataGroup()
        {
            ExpectedHeightList = new System.Collections.Generic.Dictionary<string, double>();
        }
    }
}
