/*
 * Holds per-element calculation results: section positions, plus offsets and section forces listed
 * per load case. They are read as JSON from calRes.out in the GSapFile folder under
 * CloudCommonSettings.ModelTempPath().
 */
using System;
using System.IO;
using BrabeRex;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace CloudData
{
    public class CloudElementCalResult
    {
        /// <summary>
        /// Positions along the element; the per-load-case lists are indexed alongside.
        /// </summary>
        public List<double> SecPosList;
        public Dictionary<string, List<Vector3D>> LoadCaseToSecOffset;
        public Dictionary<string, List<SectionForce>> LoadCaseToSecForce;

        public CloudElementCalResult()
        {
            SecPosList = new List<double>();
            LoadCaseToSecOffset = new Dictionary<string, List<Vector3D>>();
            LoadCaseToSecForce = new Dictionary<string, List<SectionForce>>();
        }
    }

    public class CloudCalculationResult
    {
        /// <summary>
        /// Keyed by element key as a string.
        /// </summary>
        public Dictionary<string, CloudElementCalResult> EleCalResults;

        public CloudCalculationResult()
        {
            EleCalResults = new Dictionary<string, CloudElementCalResult>();
        }

        /// <summary>
        /// Returns the same path that Deserialize reads.
        /// </summary>
        public static string FilePath()
        {
            string strInfoFilePath = String.Format("{0}GSapFile\\calRes.out", CloudCommonSettings.ModelTempPath());
            return strInfoFilePath;
        }

        /// <summary>
        /// Returns null when the file does not exist; otherwise parses the whole file with
        /// JavaScriptSerializer.
        /// </summary>
        public static CloudCalculationResult Deserialize()
        {
            CloudCalculationResult calRes = null;
            string strInfoFilePath = String.Format("{0}GSapFile\\calRes.out", CloudCommonSettings.ModelTempPath());
            if (File.Exists(strInfoFilePath))
            {
                string strSavedSetting = System.IO.File.ReadAllText(strInfoFilePath);
                var jss = new JavaScriptSerializer();

                calRes = (CloudCalculationResult)jss.Deserialize(strSavedSetting, typeof(CloudCalculationResult));
            }
            return calRes;
        }
    }
}
