/*
 * Compares parameter values, groups and orders collections, fills in install defaults, and
 * computes heights and drawing positions. The methods share no state and can be called in any
 * order. Each one works only on its arguments. ModifyConnectionDefaultModeToBothCC replaces
 * entries in the caller's dictionary. SortFileToIndexList sorts the caller's own index lists in
 * place and puts those same list objects into its result.
 */
using BrabeRex;
using Qdraw;
using System;
using System.Collections.Generic;


namespace SytaRa
{
    public static class Converting
    {
        /// <summary>
        /// Values are compared only when both parameters have the same value type; mismatched or
        /// unlisted types give false. Doubles are equal when their fixed-point text matches, so
        /// with Precision 2, 1.004 and 1.001 both format as "1.00" and count as equal.
        /// </summary>
        public static bool IsEqualValue(SHBOMParameter param1, SHBOMParameter param2, int Precision)
        {
            string strFormat = null;
            List<byte> val1 = null;
            List<byte> val2 = null;
            bool bIsEqual = true;

            if (param1.Type == ValueType.IntType && param2.Type == ValueType.IntType)
            {
                bIsEqual = param1.GetIntValue() == param2.GetIntValue();
            }
            else if (param1.Type == ValueType.DoubleType && param2.Type == ValueType.DoubleType)
            {
                // Both values are formatted with the same culture, so the decimal separator cannot
                // cause a mismatch.
                strFormat = string.Format("F{0}", Precision);
                double dVal1 = param1.GetDoubleValue();
                double dVal2 = param2.GetDoubleValue();
                bIsEqual = dVal1.ToString(strFormat) == dVal2.ToString(strFormat);
            }
            else if (param1.Type == ValueType.StringType && param2.Type == ValueType.StringType)
            {
                bIsEqual = param1.GetStringValue() == param2.GetStringValue();
            }
            else if (param1.Type == ValueType.BoolType && param2.Type == ValueType.BoolType)
            {
                bIsEqual = param1.GetBoolValue() == param2.GetBoolValue();
            }
            else if (param1.Type == ValueType.BinType && param2.Type == ValueType.BinType)
            {
                val1 = param1.GetBinaryValue();
                val2 = param2.GetBinaryValue();
                // Lengths must match before the byte-by-byte check, and two empty lists are equal.
                if (val1.Count == val2.Count)
                {
                    for (int i = 0; i < val1.Count; i++)
                    {
                        if (val1[i] != val2[i])
                        {
                            bIsEqual = false;
                            break;
                        }
                    }
                }
                else
                {
                    bIsEqual = false;
                }
            }
            else
            {
                bIsEqual = false;
            }

            return bIsEqual;
        }

        /// <summary>
        /// Each inner list is keyed by its first element's manufacturer code; the other elements'
        /// codes are not checked. Empty inner lists are skipped, and lists under one key keep their
        /// input order.
        /// </summary>
        public static Dictionary<string, List<List<SHInstance>>> SortCuShtByManufacture(List<List<SHInstance>> groupSHList)
        {
            Dictionary<string, List<List<SHInstance>>> dicCuShtByManufacture = null;
            string strManufacturerCode = null;
            List<SHInstance> listCopperObjs = null;

            dicCuShtByManufacture = new Dictionary<string, List<List<SHInstance>>>();
            foreach (var cushts in groupSHList)
            {
                listCopperObjs = cushts;
                if (listCopperObjs.Count == 0)
                {
                    continue;
                }

                strManufacturerCode = listCopperObjs[0].FamilyData.ManufacturerCode;
                if (!dicCuShtByManufacture.ContainsKey(strManufacturerCode))
                {
                    dicCuShtByManufacture.Add(strManufacturerCode, new List<List<SHInstance>>());
                }

                dicCuShtByManufacture[strManufacturerCode].Add(listCopperObjs);
            }

            return dicCuShtByManufacture;
        }

        /// <summary>
        /// An entry in BothCC mode with no bolt layout is replaced by a new info whose layout is
        /// OnCC. A null dictionary is ignored.
        /// </summary>
        public static void ModifyConnectionDefaultModeToBothCC(Dictionary<string, RootInstallInfo> installInfoList)
        {
            List<string> keyList = null;
            RootInstallInfo info = null;

            if (installInfoList == null) { return; }

            // Keys are copied first because assigning installInfoList[key] while enumerating the
            // same dictionary would invalidate the enumerator.
            keyList = new List<string>();
            foreach (var keyValue in installInfoList)
            {
                keyList.Add(keyValue.Key);
            }

            foreach (var key in keyList)
            {
                info = installInfoList[key];
                if (info.CurConnectionMode == InstallConnectionMode.BothCC && info.CurBoltLayout == null)
                {
                    BoltLayoutMode curBoltLayout = BoltLayoutMode.OnCC;
                    installInfoList[key] = new RootInstallInfo(InstallConnectionMode.BothCC, curBoltLayout);
                }
            }
        }

        /// <summary>
        /// Floor heights are summed from numFloor down to floor 2, and floor 1 is never added. For
        /// each floor, nameToValues wins over allParams, and a floor found in neither adds nothing.
        /// For example, numFloor 3 adds floors 3 and 2, and numFloor 1 or less returns 0.
        /// </summary>
        public static double GetNumbOfFloorsHeightLevel(Dictionary<string, double> nameToValues, Dictionary<string, double> allParams, int numFloor)
        {
            double dAccHight = 0.0;

            for (int i = numFloor; i > 1; i--)
            {
                if (nameToValues.ContainsKey(SHPredefinedParam.pFHFloor(i)))
                {
                    dAccHight += nameToValues[SHPredefinedParam.pFHFloor(i)];
                }
                else if (allParams.ContainsKey(SHPredefinedParam.pFHFloor(i)))
                {
                    dAccHight += allParams[SHPredefinedParam.pFHFloor(i)];
                }
            }

            return dAccHight;
        }

        /// <summary>
        /// The result is a copy of bottomleftPt moved up by half the height of the rows this row
        /// lacks, which centres a shorter row against the tallest. For example, maxRowNum 5,
        /// CurrRowNum 3 and rowH 10 give an offset of (5-3)*10*0.5 = 10.
        /// </summary>
        public static C3dPoint GetCenteredRowBottomLeft(int maxRowNum, int CurrRowNum, C3dPoint bottomleftPt, double rowH)
        {
            C3dPoint ptResult = new C3dPoint();
            ptResult.set(bottomleftPt.x, bottomleftPt.y, bottomleftPt.z);

            // A row as tall as or taller than the maximum gets no shift, so the offset is never
            // negative.
            if (maxRowNum <= CurrRowNum)
            {
                return ptResult;
            }

            double dOffsetY = (maxRowNum - CurrRowNum) * rowH * 0.5;
            ptResult.set(bottomleftPt.x, bottomleftPt.y + dOffsetY, bottomleftPt.z);

            return ptResult;
        }

        /// <summary>
        /// Files are added in ascending name order, and each index list is sorted descending as
        /// text. For example, ["2","10","9"] sorts to ["10","2","9"] and reverses to
        /// ["9","2","10"].
        /// </summary>
        public static Dictionary<string, List<string>> SortFileToIndexList(Dictionary<string, List<string>> fileToIndexList)
        {
            Dictionary<string, List<string>> dicSorted = null;
            List<string> listFiles = null;
            List<string> listIndexes = null;

            dicSorted = new Dictionary<string, List<string>>();
            listFiles = new List<string>(fileToIndexList.Keys);
            listFiles.Sort();

            foreach (var strFile in listFiles)
            {
                if (!fileToIndexList.ContainsKey(strFile))
                {
                    continue;
                }

                listIndexes = new List<string>();
                // TryGetValue replaces the new empty list with the stored one, so the caller's
                // list is the one sorted and reused.
                if (fileToIndexList.TryGetValue(strFile, out listIndexes))
                {
                    listIndexes.Sort();
                    listIndexes.Reverse();
                }

                dicSorted.Add(strFile, listIndexes);
            }

            return dicSorted;
        }

        /// <summary>
        /// The CrossedSteel check is an exact, case-sensitive match against "None".
        /// </summary>
        public static bool IsSingleMEPWithoutCrossedSteel(SHInstance sh)
        {
            return sh.FamilyData.MEPCount == 1
                && sh.FamilyData.SystemShapeType != MEPSystemShape.None
                && sh.FamilyData.CrossedSteel == "None";
        }
    }
}
