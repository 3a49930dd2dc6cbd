/*
 * Serializable data classes describe a sub-part: its resource IDs, parameter maps and an assembly
 * string. SHSubPartProperty parses JointPointMatchStr into point matches or a bracketed root code,
 * and parses SHRootPointDefine into section/point lists; from those results it derives the
 * sub-part type and the file type. SHSubPartED keeps one AVSHFamilyED per family code.
 * UpdateAVSHFamilyED saves a property's family-specific fields under its PartFamily, and
 * GetAVSHFamilyEDInfo writes a stored entry back into a property, so one property can be switched
 * between families. OptionalField marks let data serialized before those fields existed still
 * deserialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace BrabeRex
{
    /// <summary>
    /// Holds one sub-part's settings. Most results are computed on demand from the string fields
    /// rather than cached, so editing JointPointMatchStr or PartFamily changes GetSubpartType and
    /// IsNeedAssemblePart at once.
    /// </summary>
    [Serializable]
    public class SHSubPartProperty
    {
        public int ID;              // Qsh in QSHLIB or Qstl in QSTLLIB
        public string NameResID;
        public string CategoryNameResID;
        public string UnitResID;
        public bool IsSpecEditable;
        public bool IsVisibleInBOM;

        public string PartFamily;
        public string PartManufacturerCode;
        public Dictionary<string, string> ParametersMap;

        public string SLengthMapName;
        public string SWidthMapName;
        public int ClampNo; // max number of pipe/or other part that could be clamped to this
        public bool IsPartManuCodeInit;

        [OptionalField(VersionAdded = 2)]
        public int UserDef1;                    //user definition first item , -1:unspecified 0:for qsh 1:for qstl
        [OptionalField(VersionAdded = 2)]
        public string UserDef2;                 // user definition second item, not used
        [OptionalField(VersionAdded = 2)]
        public double UserDef3;                  // user definition third item ,not used
        [OptionalField(VersionAdded = 3)]
        public string JointPointMatchStr;       //string of joint point parameter map
        [OptionalField(VersionAdded = 3)]
        public Dictionary<string, string> SHToPartParametersMap;    // SH root parameter - Part current Family parameter mapping
        [OptionalField(VersionAdded = 3)]
        public Vector3D SecondAxisLocal;
        [OptionalField(VersionAdded = 3)]
        public Vector3D SecondAxisInParent;
        /// <summary>
        /// Not serialized, so after deserialization it is null and ParseSHRootPointDefine returns
        /// null until it is set again, for example by GetAVSHFamilyEDInfo.
        /// </summary>
        [NonSerialized]
        public string SHRootPointDefine;                    // SH root point define JointPointMatchStr, for input assembly fitting

        /// <summary>
        /// The parametersMap entries are copied into a new dictionary, so parametersMap must not be
        /// null. The userdef2 argument is stored in JointPointMatchStr; UserDef2, SecondAxisLocal
        /// and SecondAxisInParent are not set here.
        /// </summary>
        public SHSubPartProperty(int id, string nameResID, string catResID, string unitResID,
                     [MarshalAs(UnmanagedType.U1)]bool isSpecEditable, [MarshalAs(UnmanagedType.U1)] bool isVisibleInBom, string partfamily,
                     string partManuCode, string sLengthMapName, string sWidthMapName, int clampNo, [MarshalAs(UnmanagedType.U1)] bool isPartManuCodeInit,
                     Dictionary<string, string> parametersMap, int userdef1, string userdef2 ,double userdef3,string rootPointDefine)
        {
            ID = id;
            NameResID = nameResID;
            CategoryNameResID = catResID;
            UnitResID = unitResID;
            IsSpecEditable = isSpecEditable;
            IsVisibleInBOM = isVisibleInBom;

            PartFamily = partfamily;
            SLengthMapName = sLengthMapName;
            SWidthMapName = sWidthMapName;
            ParametersMap = new Dictionary<string, string>();
            foreach(var item in parametersMap)
            {
                ParametersMap.Add(item.Key, item.Value);
            }

            PartManufacturerCode = partManuCode;
            ClampNo = clampNo;
            IsPartManuCodeInit = isPartManuCodeInit;

            UserDef1 = userdef1;
            JointPointMatchStr = userdef2;
            UserDef3 = userdef3;

            SHRootPointDefine = rootPointDefine;
            SHToPartParametersMap = new Dictionary<string, string>();
        }

        /// <summary>
        /// Both dictionaries are rebuilt as new instances, so later edits to one object's maps do
        /// not reach the other; a null map in the source becomes an empty one here.
        /// </summary>
        public SHSubPartProperty(SHSubPartProperty subPartPP)
        {
            ID = subPartPP.ID;
            NameResID = subPartPP.NameResID;
            CategoryNameResID = subPartPP.CategoryNameResID;
            UnitResID = subPartPP.UnitResID;
            IsSpecEditable = subPartPP.IsSpecEditable;
            IsVisibleInBOM = subPartPP.IsVisibleInBOM;

            PartFamily = subPartPP.PartFamily;
            PartManufacturerCode = subPartPP.PartManufacturerCode;
            if (subPartPP.ParametersMap != null)
                ParametersMap = new Dictionary<string, string>(subPartPP.ParametersMap);
            else
                ParametersMap = new Dictionary<string, string>();

            SLengthMapName = subPartPP.SLengthMapName;
            SWidthMapName = subPartPP.SWidthMapName;

            ClampNo = subPartPP.ClampNo;
            IsPartManuCodeInit = subPartPP.IsPartManuCodeInit;

            UserDef1 = subPartPP.UserDef1;
            UserDef2 = subPartPP.UserDef2;
            UserDef3 = subPartPP.UserDef3;

            SHRootPointDefine = subPartPP.SHRootPointDefine;
            JointPointMatchStr = subPartPP.JointPointMatchStr;
            if(subPartPP.SHToPartParametersMap != null)
                SHToPartParametersMap = new Dictionary<string, string>(subPartPP.SHToPartParametersMap);
            else
                SHToPartParametersMap = new Dictionary<string, string>();
            SecondAxisLocal = subPartPP.SecondAxisLocal;
            SecondAxisInParent = subPartPP.SecondAxisInParent;
        }

        /// <summary>
        /// UserDef1 = -1 makes GetFileType fall through to the manufacturer-code checks.
        /// ParametersMap is left null, so it must be assigned before GetSpecMapCombineStr is
        /// called.
        /// </summary>
        public SHSubPartProperty()
        {
            IsPartManuCodeInit = false;
            UserDef1 = -1;
            UserDef3 = 0;

            SHToPartParametersMap = new Dictionary<string, string>();
        }

        /// <summary>
        /// Builds a key signature that ignores insertion order and values: the keys are sorted,
        /// then joined with no separator. For keys "W" and "L", the result is "LW". An empty map
        /// returns null, not an empty string.
        /// </summary>
        public string GetSpecMapCombineStr()
        {
            string specStr = null;

            // compare by stable sorting
            SortedSet<string> keyList = new SortedSet<string>();
            foreach (var item in ParametersMap)
            {
                keyList.Add(item.Key);
            }

            foreach (var key in keyList)
            {
                specStr += key;
            }

            return specStr;
        }

        /// <summary>
        /// Checks run in a fixed priority order. First an explicit UserDef1 of 0 or 1 decides.
        /// Otherwise an uninitialised manufacturer code gives QSTL. Otherwise "GB", "EN" or either
        /// steel code from SHCommonSettings gives QSTL. Anything else is QSH. For example, UserDef1
        /// = -1 with code "GB" gives QSTL.
        /// </summary>
        public FileType GetFileType()
        {
            switch(UserDef1)
            {
                case 0:
                    return FileType.QSH;
                case 1:
                    return FileType.QSTL;
                default:
                    break;
            }

            if (!IsPartManuCodeInit)
            {
                return FileType.QSTL;
            }

            if (PartManufacturerCode == "GB" ||
                PartManufacturerCode == "EN")
            {
                return FileType.QSTL;
            }

            if (PartManufacturerCode == SHCommonSettings.GBSteelCode ||
                PartManufacturerCode == SHCommonSettings.ENSteelCode)
            {
                return FileType.QSTL;
            }

            return FileType.QSH;
        }

        /// <summary>
        /// Parses records of the form "id.index-id.index;" into a map keyed by this part's own
        /// point index. For example, with ID 5, "5.1-7.2;8.3-5.0;" yields 1→(7,2) and 0→(8,3). The
        /// method returns null if the string is null or lacks ';' or '-'.
        /// </summary>
        public Dictionary<int, PointMatch> ParserAssemblyPointMatch()
        {
            if (JointPointMatchStr == null)
                return null;

            if (JointPointMatchStr.Contains(";") && JointPointMatchStr.Contains("-"))
            {
                Dictionary<int, PointMatch> retMap = new Dictionary<int, PointMatch>();
                string tmp = JointPointMatchStr;
                int startPos = -1;

                // A string that begins with ';' skips the loop and returns an empty map.
                int index1 = tmp.IndexOf(";", 0);
                if (index1 != 0)
                {
                    // Only text that ends in ';' is read, so a final record with no trailing ';'
                    // is ignored.
                    while (index1 >= 0)
                    {
                        // Takes the text between the previous ';' (startPos, which starts at -1)
                        // and the current one.
                        string oneRecord = tmp.Substring(startPos + 1, index1 - startPos - 1);
                        int index = oneRecord.IndexOf("-", 0);
                        if (index >= 0)
                        {
                            string record1 = oneRecord.Substring(0, index);
                            string record2 = oneRecord.Substring(index + 1);

                            int index3 = record1.IndexOf(".", 0);
                            int index4 = record2.IndexOf(".", 0);
                            if (index3 >= 0 && index4 >= 0)
                            {
                                // Convert.ToInt32 throws on non-numeric parts; nothing here
                                // catches that.
                                int ID1 = System.Convert.ToInt32(record1.Substring(0, index3));
                                int Index1 = System.Convert.ToInt32(record1.Substring(index3 + 1));
                                int ID2 = System.Convert.ToInt32(record2.Substring(0, index4));
                                int Index2 = System.Convert.ToInt32(record2.Substring(index4 + 1));

                                int currentID = ID;
                                // A record is kept only when exactly one side names this part.
                                // Records linking two other parts, or this part to itself, are
                                // dropped. A repeated local index makes Add throw.
                                if (ID1 == currentID && ID2 != currentID)
                                    retMap.Add(Index1, new PointMatch(ID2, Index2));
                                else if (ID1 != currentID && ID2 == currentID)
                                    retMap.Add(Index2, new PointMatch(ID1, Index1));
                            }
                        }

                        startPos = index1;

                        index1 = tmp.IndexOf(";", index1 + 1);
                        if (index1 == 0)
                            break;
                    }
                }//index1! =0
                return retMap;
            }

            return null;
        }

        /// <summary>
        /// Returns the text between the first '[' and the first ']'. For example, "[0-1]" gives
        /// "0-1". Empty brackets, or a ']' that comes before the '[', give null.
        /// </summary>
        public string ParserAssemblyRootCode()
        {
            if (JointPointMatchStr == null)
                return null;

            if (JointPointMatchStr.Contains("[") && JointPointMatchStr.Contains("]"))
            {
                int startPos;

                string tmp = JointPointMatchStr;
                startPos = tmp.IndexOf("[", 0);
                int endPos = tmp.IndexOf("]", 0);
                int len = endPos - startPos - 1;
                if (startPos >= 0 && endPos >= 0 && len >= 1)
                {
                    return tmp.Substring(startPos + 1, len);
                }
            }

            return null;
        }

        /// <summary>
        /// Accessory and Unknown parts need no assembly; every other type does.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsNeedAssemblePart()
        {
            switch (GetSubpartType())
            {
                case SHSubpartType.Unknown:
                case SHSubpartType.Accessory:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Tests run in order, and the first match wins. Non-empty point matches give PipeConnector
        /// when ClampNo &gt; 0, or AxisPart otherwise. Failing that, a bracketed root code gives
        /// RootPart. Failing that, a family alone gives Accessory. So a string holding both
        /// "5.1-7.2;" and "[0-1]" is classified by its point matches.
        /// </summary>
        public SHSubpartType GetSubpartType()
        {
            if (string.IsNullOrWhiteSpace(JointPointMatchStr) && string.IsNullOrWhiteSpace(PartFamily))
            {
                return SHSubpartType.Unknown;
            }

            var jointPointMatch = ParserAssemblyPointMatch();
            if (jointPointMatch != null && jointPointMatch.Count > 0)
            {
                if (ClampNo > 0)
                    return SHSubpartType.PipeConnector;
                else
                    return SHSubpartType.AxisPart;
            }

            var rootPointCode = ParserAssemblyRootCode();
            if (!string.IsNullOrWhiteSpace(rootPointCode))
            {
                return SHSubpartType.RootPart;
            }

            if (string.IsNullOrWhiteSpace(PartFamily))
                return SHSubpartType.Unknown;
            else
                return SHSubpartType.Accessory;
        }

        /// <summary>
        /// Parses "section:point,point;..." into lists keyed by section code. For example,
        /// "12:13,14;15:16" gives 12→[13,14] and 15→[16]. A repeated section code keeps its first
        /// list.
        /// </summary>
        public Dictionary<int,List<int>> ParseSHRootPointDefine()
        {
            if (string.IsNullOrWhiteSpace(SHRootPointDefine))
                return null;

            // A missing final ';' is appended to the field itself, so the stored string is changed
            // by this call.
            if (SHRootPointDefine.Substring(SHRootPointDefine.Length - 1) != ";")
            {
                SHRootPointDefine += ";";
            }

            int startPos = -1;
            int index;
            string oneRecord;
            Dictionary<int, List<int>> pointDefines =  null;
            try
            {
                while (true)
                {
                    index = SHRootPointDefine.IndexOf(";", startPos + 1);
                    // A string that begins with ';' ends the loop at once and leads to a null
                    // result.
                    if (index == 0 || index < 0)
                        break;
                    else
                    {
                        oneRecord = SHRootPointDefine.Substring(startPos + 1, index - startPos - 1);//record=>12:13,14
                                                                                                    //find number position
                        int numberPosition = oneRecord.IndexOf(":", 0);
                        // A record with no ':' makes Substring throw; the catch below stops
                        // parsing and keeps the sections already read.
                        string secCode = oneRecord.Substring(0, numberPosition);//12
                        string strPoints = oneRecord.Substring(numberPosition + 1);//13,14
                        string[] allPointsStr = strPoints.Split(',');
                        if (secCode != null && allPointsStr != null && allPointsStr.Length >= 1)
                        {
                            int intSecCode = System.Convert.ToInt32(secCode);
                            List<int> intPoints = new List<int>();
                            foreach (var point in allPointsStr)
                            {
                                intPoints.Add(System.Convert.ToInt32(point));
                            }
                            if (pointDefines == null)
                            {
                                pointDefines = new Dictionary<int, List<int>>();
                            }
                            
                            if (!pointDefines.ContainsKey(intSecCode))
                            {
                                pointDefines.Add(intSecCode, intPoints);
                            }

                            // startPos moves on only after a record is stored, which is how the
                            // next IndexOf resumes after it.
                            startPos = index;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On malformed input, debug builds stop at this assert. Release builds fall
                // through and return the partial map, or null.
                Debug.Assert(false, "ParseAHUFrameDef failed:" + e.Message);
            }

            if (pointDefines == null || pointDefines.Count < 1)
            {
                Debug.Assert(false, "ParseAHUFrameDef failed");
            }

            return pointDefines;
        }

        /// <summary>
        /// True only for an editable spec that has no part family.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsNeedManualInput()
        {
            return IsSpecEditable && string.IsNullOrEmpty(PartFamily);
        }
    }

    /// <summary>
    /// Snapshot of the family-dependent fields of a SHSubPartProperty, stored per family in
    /// SHSubPartED.
    /// </summary>
    [Serializable]
    public class AVSHFamilyED
    {
        public string FamilyCode;           //Part Family
        public string JointPointMatchStr;   //AssemblyRoot mark "[0-1]"
        public Dictionary<string, string> SHToPartParametersMap;    // SH root parameter - Part current Family parameter mapping
        public Vector3D SecondAxisLocal;
        public Vector3D SecondAxisInParent;
        public int MatchID; // partID that pipe mate to
        public string MatchCondition;   // for multiple family, record which condiction for future match

        [OptionalField(VersionAdded = 4)]
        public string RootPointDefine;                    //SH root point define JointPointMatchStr

        /// <summary>
        /// SHToPartParametersMap starts as null rather than empty; GetAVSHFamilyEDInfo turns null
        /// into an empty map when copying back. RootPointDefine also stays null.
        /// </summary>
        public AVSHFamilyED()
        {
            string emptyStr = "";
            FamilyCode = emptyStr;
            JointPointMatchStr = emptyStr;
            SHToPartParametersMap = null;
            MatchID = -1;
            MatchCondition = emptyStr;
        }
    }

    /// <summary>
    /// Maps a family code to its saved family data; IsMultipleFamily counts these entries.
    /// </summary>
    [Serializable]
    public class SHSubPartED
    {
        public Dictionary<string, AVSHFamilyED> avPartFamilyEDList;  // <familycode, AVSHFamilyED)

        /// <summary>
        /// A shallow copy: a new dictionary, but holding the same AVSHFamilyED objects, so changing
        /// an entry through one SHSubPartED changes it in the other.
        /// </summary>
        public SHSubPartED(SHSubPartED subpartED)
        {
            avPartFamilyEDList = new Dictionary<string, AVSHFamilyED>();
            if (subpartED.avPartFamilyEDList != null)
            {
                foreach (var item in subpartED.avPartFamilyEDList)
                {
                    avPartFamilyEDList.Add(item.Key, item.Value);
                }
            }
        }

        public SHSubPartED()
        {
            avPartFamilyEDList = new Dictionary<string, AVSHFamilyED>();
        }

        /// <summary>
        /// Creates or overwrites the entry keyed by the property's PartFamily, so PartFamily must
        /// not be null. MatchID and MatchCondition of an existing entry are left unchanged.
        /// </summary>
        public void UpdateAVSHFamilyED(SHSubPartProperty subPartInfo)
        {
            if (subPartInfo != null)
            {
                if (avPartFamilyEDList == null)
                    avPartFamilyEDList = new Dictionary<string, AVSHFamilyED>();

                AVSHFamilyED familyED;
                if(!avPartFamilyEDList.ContainsKey(subPartInfo.PartFamily))
                {
                    familyED = new AVSHFamilyED();
                    avPartFamilyEDList.Add(subPartInfo.PartFamily, familyED);
                }else
                {
                    familyED = avPartFamilyEDList[subPartInfo.PartFamily];
                }

                familyED.FamilyCode = subPartInfo.PartFamily;
                familyED.JointPointMatchStr = subPartInfo.JointPointMatchStr;
                // The dictionary reference is stored, not copied, so later edits to the property's
                // map also change this entry.
                familyED.SHToPartParametersMap = subPartInfo.SHToPartParametersMap;
                familyED.SecondAxisInParent = subPartInfo.SecondAxisInParent;
                familyED.SecondAxisLocal = subPartInfo.SecondAxisLocal;
                familyED.RootPointDefine = subPartInfo.SHRootPointDefine;
            }
        }

        /// <summary>
        /// Removes the entry for the property's current PartFamily; a null property or an absent
        /// code does nothing.
        /// </summary>
        public void RemoveAVSHFamilyED(SHSubPartProperty subPartInfo)
        {
            if (subPartInfo == null)
                return;

            string familyCode = subPartInfo.PartFamily;

            if (avPartFamilyEDList != null &&
                avPartFamilyEDList.ContainsKey(familyCode))
            {
                avPartFamilyEDList.Remove(familyCode);
            }
        }

        /// <summary>
        /// Copies a stored entry into the property and returns true. If the code is absent, it
        /// returns false and leaves the property untouched. The parameter map is copied, so edits
        /// on the property do not alter the stored entry.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetAVSHFamilyEDInfo(SHSubPartProperty subPartInfo, string familyCode)
        {
            if (subPartInfo != null)
            {
                if (avPartFamilyEDList != null && avPartFamilyEDList.ContainsKey(familyCode))
                {
                    AVSHFamilyED theFamilyED = avPartFamilyEDList[familyCode];
                    subPartInfo.PartFamily = theFamilyED.FamilyCode;
                    subPartInfo.JointPointMatchStr = theFamilyED.JointPointMatchStr;
                    if (theFamilyED.SHToPartParametersMap != null)
                        subPartInfo.SHToPartParametersMap = new Dictionary<string, string>(theFamilyED.SHToPartParametersMap);
                    else
                        subPartInfo.SHToPartParametersMap = new Dictionary<string, string>();
                    subPartInfo.SecondAxisInParent = theFamilyED.SecondAxisInParent;
                    subPartInfo.SecondAxisLocal = theFamilyED.SecondAxisLocal;
                    subPartInfo.SHRootPointDefine = theFamilyED.RootPointDefine;

                    return true;
                }
            }

            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsContainFamilyCode(string familyCode)
        {
            if (avPartFamilyEDList == null)
                return false;

            return avPartFamilyEDList.ContainsKey(familyCode);
        }

        /// <summary>
        /// True only with two or more stored families.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsMultipleFamily()
        {
            if (avPartFamilyEDList == null)
                return false;
            return (avPartFamilyEDList.Count > 1) ? true : false;
        }

        /// <summary>
        /// Keyed by familyED.FamilyCode. An existing entry is never replaced; in that case the call
        /// returns false and familyED is not stored.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddAvSHFamilyED(AVSHFamilyED familyED)
        {
            if (avPartFamilyEDList == null)
                avPartFamilyEDList = new Dictionary<string, AVSHFamilyED>();

            if (!avPartFamilyEDList.ContainsKey(familyED.FamilyCode))
            {
                avPartFamilyEDList.Add(familyED.FamilyCode, familyED);
                return true;
            }
            return false;
        }
    }
}
