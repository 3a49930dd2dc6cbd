/*
 * Turns each SHRootInfo of an SH instance into editable Property rows for a property grid, and
 * writes edits back into that root info. ConvertToProperties builds one category per root, named
 * from the root category text plus an index. Each category holds a root-type combo. User-defined
 * roots also get one of three sets: a reference level with an offset, an angle with an offset, or
 * a signed offset. Every row is wired to ConvertToRootInfo through PropertyChangedReaction, so
 * setting any Value makes it pick the field by name prefix and move the user-defined plane's
 * origin or normal. When other instances of the same family are passed in, values that differ
 * between them show the multiple-value text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using ZalveZo;
using BrabeRex;
using RenroTix;

namespace BelviLix.Plugins.SH.UI
{
    class CRootPropertys
    {
        /// <summary>
        /// Name prefixes: each property name is one of these plus the root index, and
        /// ConvertToRootInfo tells rows apart by checking which prefix the name contains.
        /// </summary>
        public static string AvailableRootsName = "AvailableRoots";
        public static string ReferenceLevelName = "ReferenceLevel";
        public static string OffsetName = "Offset";
        public static string AngleName = "Angle";

        public CRootPropertys()
        { 
        }

        /// <summary>
        /// Places a plane with a fixed +Z normal (not upDir) through the current RefPoint and asks
        /// SHCommonLogic.GetPipeBoundingBox for the pipes' box along upDir; only the _MaxPt output
        /// is kept. Both the vertical-pipe branch of ConvertToProperties and the Angle edit in
        /// ConvertToRootInfo use it to refresh RefPoint.
        /// </summary>
        private static Point3D GetVerticalPipeRefPoint(SHRootInfo rootInfo, Vector3D upDir)
        {
            Point3D RefPt = new Point3D();
            Point3D _MinPt = new Point3D();
            Point3D _MaxPt = new Point3D();
            Point3D NewPt = new Point3D();
            Vector3D updir = new Vector3D(0.0, 0.0, 1);
            Plane plane = new Plane(rootInfo.RefPoint, updir);
            SHCommonLogic.GetPipeBoundingBox(rootInfo.PipeDatas, plane, upDir, true, ref RefPt, ref _MinPt, ref _MaxPt, ref NewPt);
            //_MaxPt is the cross point, NewPt is a projection point on the wall.
            return _MaxPt;
        }

        /// <summary>
        /// Maps a root type code to its localized label from the SH resource table. Returns null
        /// when no resource manager is set or when the code matches no case; the sentinel
        /// MutipleRootTypeValue yields the shared multiple-value text instead.
        /// </summary>
        public static string GetRootPartStr(int rootType)
        {
            System.Resources.ResourceManager resourceManager = BrabeRex.SHCommonSettings.SHResourceManager;
            if (resourceManager == null)
            {
                return null;
            }

            if (rootType == (int)RootPartType.ROOTTYPE_BEAM)
            {
                return resourceManager.GetString("Beam");
            }
            else if (rootType == (int)RootPartType.ROOTTYPE_CEILING)
            {
                return resourceManager.GetString("Ceiling");
            }
            else if (rootType == (int)RootPartType.ROOTTYPE_COLUMN)
            {
                return resourceManager.GetString("Column");
            }
            else if (rootType == (int)RootPartType.ROOTTYPE_FLOOR)
            {
                return resourceManager.GetString("Floor");
            }
            else if (rootType == (int)RootPartType.ROOTTYPE_WALL)
            {
                return resourceManager.GetString("Wall");
            }
            else if (rootType == (int)RootPartType.ROOTTYPE_ROOF)
            {
                return resourceManager.GetString("Roof");
            }
            else if (rootType == (int)RootPartType.ROOTTYPE_USER_DEFINE)
            {
                return resourceManager.GetString("UserDefined");
            }
            else if (rootType == (int)RootPartType.ROOTTYPE_SH)
            {
                return resourceManager.GetString("SHRoot");
            }
            else if (rootType == MutipleRootTypeValue)
            {
                return CProductPropertys.MultipleValueString();
            }
            return null;
        }

        /// <summary>
        /// Returns null when the resource manager is missing. For each root, in input order, the
        /// list holds the AvailableRoots combo first and then any level, offset or angle rows, all
        /// with that root's category so the grid groups them.
        /// </summary>
        public static List<Property> ConvertToProperties(List<SHRootInfo> rootInfos, SHInstance shInstance, List<SHInstance> otherSHList)
        {
            System.Resources.ResourceManager resourceManager = BrabeRex.SHCommonSettings.SHResourceManager;
            if (resourceManager == null)
            {
                return null;
            }

            List<Property> retPropertys = new List<Property>();
            string strCategory = resourceManager.GetString("RootCategory");
            // Builds a fixed-point format from MMPrecInUI, e.g. precision 2 gives "F2"; every
            // length shown or compared below uses it.
            string formatStr = string.Format("F{0}", BrabeRex.SHCommonSettings.MMPrecInUI);
            bool isMutilpleMode = false;
            // Multiple mode needs other instances, and the first of them must have the same family
            // ID as shInstance; the remaining instances' families are not compared.
            if ((otherSHList != null) && (otherSHList.Count != 0))
            {
                isMutilpleMode = otherSHList[0].FamilyData.ID == shInstance.FamilyData.ID;
            }

            // rootIndex carries over between iterations, and nameIndex collects every index handed
            // out so far.
            int rootIndex = 0;
            List<int> nameIndex = new List<int>();
            foreach (SHRootInfo rootInfo in rootInfos)
            {
                string rootName= strCategory;
                //get the index of the root
                if (rootInfo.RootPt.Code.Length == 3)
                {
                    rootIndex = rootInfo.RootPt.Code[2] - 48;
                }
                else
                {
                    if (nameIndex.Count > 0)
                    {
                        nameIndex.Sort();
                        rootIndex = nameIndex[nameIndex.Count - 1];
                    }
                    rootIndex = rootIndex + 1;
                }
                
                nameIndex.Add(rootIndex);
                rootName += " " + rootIndex;

                Property ptAvaRoot = null;

                ConnectTypeCode typeCode = rootInfo.RootPt.RootType;
                //Get the current root type.
                int curRootType = (int)rootInfo.CurRootType;
                // In multiple mode the root type becomes the sentinel as soon as one other
                // instance has a root plane with the same code but a different type. Instances
                // without that code are skipped.
                if (isMutilpleMode)
                {
                    foreach (SHInstance otherInstance in otherSHList)
                    {
                        if (otherInstance.InstanceData.RootPlanes.ContainsKey(rootInfo.RootPt.Code))
                        {
                            if (otherInstance.InstanceData.RootPlanes[rootInfo.RootPt.Code].RootType != rootInfo.CurRootType)
                            {
                                curRootType = MutipleRootTypeValue;
                                break;
                            }
                        }
                    }
                }

                //获取所属的根
                ptAvaRoot = new Property(AvailableRootsName + rootIndex, curRootType, false, true, rootInfo);
                ptAvaRoot.Category = rootName;
                ptAvaRoot.DisplayName = resourceManager.GetString("AvailableRoots");
                // The reaction receives rootInfo as its source, so any later Value assignment on
                // this row edits rootInfo directly.
                ptAvaRoot.PropertyChangedReaction = ConvertToRootInfo;

                Hashtable hashTable = new Hashtable();
                // In multiple mode the combo offers only the shared type, or the sentinel shown as
                // the multiple-value text, plus UserDefined. The guard stops UserDefined from
                // being added twice, which Hashtable.Add would reject with an exception. Otherwise
                // the combo lists every plane type this root has.
                if (isMutilpleMode)
                {
                    if (curRootType != (int)RootPartType.ROOTTYPE_USER_DEFINE)
                    {
                        hashTable.Add(curRootType, GetRootPartStr(curRootType));
                    }
                    hashTable.Add((int)RootPartType.ROOTTYPE_USER_DEFINE, GetRootPartStr((int)RootPartType.ROOTTYPE_USER_DEFINE));

                    // Reference-connected roots are locked only in multiple mode.
                    if (typeCode == ConnectTypeCode.CONNECTTYPE_REFERENCECONNECT)
                    {
                        ptAvaRoot.ReadOnly = true;
                    }
                }
                else
                {
                    foreach (KeyValuePair<RootPartType, PlaneReference> couple in rootInfo.AvRootPlanes)
                    {
                        hashTable.Add((int)couple.Key, GetRootPartStr((int)couple.Key));
                    }
                }
                
                ptAvaRoot.Converter = new ComboBoxItemTypeConvert(hashTable);

                retPropertys.Add(ptAvaRoot);
                // Extra rows are built only when the root type is UserDefined, so a root whose
                // type became the sentinel gets just its combo.
                if (curRootType == (int)RootPartType.ROOTTYPE_USER_DEFINE)
                {
                    // Height-connected roots show a reference level and the plane height above it.
                    if ((typeCode == ConnectTypeCode.CONNECTTYPE_HEIGHTCONNECT_MORETHAN) || (typeCode == ConnectTypeCode.CONNECTTYPE_HEIGHTCONNECT_LESSTHAN))
                    {
                        // Both values start as the user-defined plane origin's Z. baseLevel
                        // switches to the stored RefLevel once that is initialized, so the
                        // nearest-level search starts from the level chosen earlier.
                        double lastHeight = rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].GetOrginalPt().Z;
                        double baseLevel = rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].GetOrginalPt().Z;
                        if (rootInfo.IsRefLevelInit())
                        {
                            baseLevel = rootInfo.RefLevel;
                        }
                        //Use dependent level as default
                        double nDefaultLevelFeet = 0.0;
                        //参考标高
                        Property ptLevel = new Property(ReferenceLevelName + rootIndex, 0, false, true, rootInfo);
                        ptLevel.Category = rootName;
                        ptLevel.DisplayName = resourceManager.GetString("ReferenceLevel");
                        ptLevel.PropertyChangedReaction = ConvertToRootInfo;
                        Hashtable hashTableLevel = new Hashtable();
                        Dictionary<double, string> listLevels = SHCommonLogic.GetAllLevels();
                        //Key-Level in feet, Value-Level Name
                        foreach (KeyValuePair<double, string> levelPair in listLevels)
                        {
                            // Level heights are rounded half away from zero to whole numbers, e.g.
                            // 9.7 gives 10 and -2.5 gives -3. When several levels round to the
                            // same key, the first name is kept.
                            int key = 0;
                            if (levelPair.Key < 0)
                            {
                                key = (int)(levelPair.Key - 0.5);
                            }
                            else
                            {
                                key = (int)(levelPair.Key + 0.5);
                            }

                            // The first level becomes the initial default. A later level replaces
                            // it when its unrounded height is closer to baseLevel than the current
                            // rounded default. Example: levels 0.2 and 9.7 with baseLevel 8 first
                            // give default 0; then |8-9.7| = 1.7 < |8-0| = 8, so the default
                            // becomes 10.
                            if ((hashTableLevel.Count == 0) || (Math.Abs(baseLevel - levelPair.Key) < Math.Abs(baseLevel - nDefaultLevelFeet)))
                            {
                                nDefaultLevelFeet = key;
                            }
                            if (!hashTableLevel.ContainsKey(key))
                            {
                                hashTableLevel.Add(key, levelPair.Value);
                            }
                        }
                        ptLevel.Converter = new ComboBoxItemTypeConvert(hashTableLevel);
                        // Assigning Value already runs ConvertToRootInfo, which stores the level
                        // into RefLevel; the next line stores the same number again directly.
                        ptLevel.Value = (int)nDefaultLevelFeet;
                        retPropertys.Add(ptLevel);
                        rootInfo.RefLevel = nDefaultLevelFeet;

                        // The offset is the plane height above the chosen level, e.g. origin Z
                        // 12.5 over level 10 gives 2.5.
                        double lenth = lastHeight - nDefaultLevelFeet;
                        string lenthStr = lenth.ToString(formatStr);
                        // The text turns into the multiple-value placeholder as soon as one other
                        // user-defined plane with this code has a different formatted height above
                        // the same level.
                        if (isMutilpleMode)
                        {
                            foreach (SHInstance otherInstance in otherSHList)
                            {
                                PlaneReference oPlane = null;
                                if (otherInstance.InstanceData.RootPlanes.TryGetValue(rootInfo.RootPt.Code, out oPlane))
                                {
                                    if (oPlane.RootType == RootPartType.ROOTTYPE_USER_DEFINE)
                                    {
                                        double realLenth = oPlane.GetOrginalPt().Z - nDefaultLevelFeet;
                                        if (realLenth.ToString(formatStr) != lenthStr)
                                        {
                                            lenthStr = CProductPropertys.MultipleValueString();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // lowestLevel is the reference point's height above the chosen level. It
                        // becomes the bound the offset must exceed for MORETHAN, or stay under for
                        // LESSTHAN.
                        double lowestLevel = rootInfo.RefPoint.Z - nDefaultLevelFeet;

                        // The value is a string and may be the placeholder, so ValueType Double
                        // makes the grid reject non-numeric input before it reaches
                        // ConvertToRootInfo.
                        Property ptPro = new Property(OffsetName + rootIndex, lenthStr, false, true, rootInfo);
                        ptPro.ValueType = Property.ValueTypeEnum.Double;
                        ptPro.Category = rootName;
                        ptPro.PropertyChangedReaction = ConvertToRootInfo;

                        if (typeCode == ConnectTypeCode.CONNECTTYPE_HEIGHTCONNECT_MORETHAN)
                        {
                            ptPro.DisplayName = resourceManager.GetString("Offset") + "(>" + lowestLevel.ToString(formatStr) + ")";
                            ptPro.Condition = new DoubleConditionMatch(Operator.Greater, lowestLevel);
                            ptPro.ConditionStr = ">" + lowestLevel.ToString(formatStr);
                        }
                        else
                        {
                            ptPro.DisplayName = resourceManager.GetString("Offset") + "(<" + lowestLevel.ToString(formatStr) + ")";
                            ptPro.Condition = new DoubleConditionMatch(Operator.Less, lowestLevel);
                            ptPro.ConditionStr = "<" + lowestLevel.ToString(formatStr);
                        }
                        retPropertys.Add(ptPro);
                    }
                    else if (!isMutilpleMode)
                    {
                        // Non-height user-defined roots get rows only when a single instance is
                        // shown.
                        Plane planeLast = rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].GeometryPlane;
                        // Vertical pipes get an angle and a positive offset. The angle is the XY
                        // direction of the reversed plane normal.
                        if ((planeLast != null) && rootInfo.MEPDirctionType == MEPSystemDirection.MEPSYSTEM_VERTICAL)
                        {
                            double lastDirX = -planeLast.Normal.X;
                            double lastDirY = -planeLast.Normal.Y;
                            // Acos of the reversed normal's XY direction gives 0..180, rounded to
                            // whole degrees. Directions with negative Y take 360 minus that, e.g.
                            // (0,-1) gives 270.
                            double varAngle = Math.Round(Math.Acos(lastDirX / Math.Sqrt((lastDirX * lastDirX) + (lastDirY * lastDirY))) * (180 / System.Math.PI), 0);
                            // The % 360 turns 360 back into 0, which happens when lastDirY is
                            // negative and the acos rounds to 0, so the value stays inside
                            // [0,360).
                            if (lastDirY < 0)
                            {
                                varAngle = (360.0 - varAngle) % 360.0;
                            }

                            Property angleValue = new Property(AngleName + rootIndex, varAngle, false, true, rootInfo);
                            angleValue.Category = rootName;
                            angleValue.PropertyChangedReaction = ConvertToRootInfo;
                            angleValue.DisplayName = resourceManager.GetString("Angle") + "[0,360)";
                            angleValue.Condition = new LogicalAndconditionMatch(new DoubleConditionMatch(Operator.GreaterOrEqual, 0), new DoubleConditionMatch(Operator.Less, 360));
                            angleValue.ConditionStr = "[0,360)";
                            retPropertys.Add(angleValue);

                            // RefPoint is refreshed from GetVerticalPipeRefPoint before the
                            // distance is measured, and the refreshed point stays stored in
                            // rootInfo.
                            if (rootInfo.PipeDatas != null && rootInfo.PipeDatas.Count > 0)
                            {
                                Vector3D upDir = new Vector3D(-planeLast.Normal.X, -planeLast.Normal.Y, -planeLast.Normal.Z);
                                rootInfo.RefPoint = GetVerticalPipeRefPoint(rootInfo, upDir);
                            }

                            double lenth = SHGeometryUitl.Distance(rootInfo.RefPoint, planeLast);
                            // Formatting and parsing the distance back rounds it to MMPrecInUI
                            // decimals, e.g. with "F1" the value 12.345 becomes 12.3.
                            lenth = Convert.ToDouble(lenth.ToString(formatStr));

                            double lowestValue = 0.0;
                            Property offsetValue = new Property(OffsetName + rootIndex, lenth, false, true, rootInfo);
                            offsetValue.Category = rootName;
                            offsetValue.PropertyChangedReaction = ConvertToRootInfo;
                            offsetValue.DisplayName = resourceManager.GetString("Offset") + "(>" + lowestValue.ToString(formatStr) + ")";
                            offsetValue.Condition = new DoubleConditionMatch(Operator.Greater, lowestValue);
                            offsetValue.ConditionStr = ">0";
                            retPropertys.Add(offsetValue);
                        }
                        else if (rootInfo.RootPt.WithInsertDirection != DirectionRelation.DIRECTION_SAME
                            && rootInfo.RootPt.WithInsertDirection != DirectionRelation.DIRECTION_SAMEANDOPPOSITE)
                        {
                            //create offset property
                            if (planeLast == null)
                                continue;

                            // Other roots whose connection is neither the same as nor
                            // same-and-opposite to the insert direction, and that have a plane,
                            // show a signed offset. The sign encodes the side: the distance is
                            // negated when IsLeftDirectionXY rejects the reversed normal flattened
                            // to XY.
                            double lenth = SHGeometryUitl.Distance(rootInfo.RefPoint, planeLast);
                            lenth = Convert.ToDouble(lenth.ToString(formatStr));
                            bool isLeftDir = SHGeometryUitl.IsLeftDirectionXY(new Vector3D(-planeLast.Normal.X, -planeLast.Normal.Y, 0));
                            if (!isLeftDir)
                            {
                                lenth = -lenth;
                            }

                            Property ptPro = new Property(OffsetName+rootIndex, lenth, false, true, rootInfo);
                            ptPro.Category = rootName;
                            ptPro.PropertyChangedReaction = ConvertToRootInfo;
                            double lowestValue = 0.0;
                            // The allowed range keeps the current sign. A positive offset must
                            // stay positive, and a zero or negative one falls into the "<0"
                            // branch.
                            if (lenth>0)
                            {
                                ptPro.DisplayName = resourceManager.GetString("Offset") + "(>0)";
                                ptPro.Condition = new DoubleConditionMatch(Operator.Greater, lowestValue);
                                ptPro.ConditionStr = ">0";
                            }
                            else
                            {
                                ptPro.DisplayName = resourceManager.GetString("Offset") + "(<0)";
                                ptPro.Condition = new DoubleConditionMatch(Operator.Less, lowestValue);
                                ptPro.ConditionStr = "<0";
                            }
                            retPropertys.Add(ptPro);
                        }
                    }
                }
            }
            return retPropertys;
        }

        /// <summary>
        /// This is the reaction that Property.Value's setter calls. Sources that are not SHRootInfo
        /// are ignored. The user-defined plane is looked up before the prefix is checked, so that
        /// lookup runs for every edit, even a root type change.
        /// </summary>
        private static void ConvertToRootInfo(Object obj, Property property)
        {
            if (obj is SHRootInfo)
            {
                SHRootInfo rootInfo = obj as SHRootInfo;
                Plane planeLast = rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].GeometryPlane;
                ConnectTypeCode typeCode = rootInfo.RootPt.RootType;

                if (property.Name.Contains(AvailableRootsName))
                {
                    // Casts the combo key straight back to RootPartType.
                    rootInfo.CurRootType = (RootPartType)property.Value;
                }
                else if (property.Name.Contains(ReferenceLevelName))
                {
                    // Level keys are whole numbers, so RefLevel is stored as a rounded level.
                    rootInfo.RefLevel = (int)property.Value;
                }
                else if (property.Name.Contains(OffsetName))
                {
                    double nLenth = Convert.ToDouble(property.Value);
                    //Caculate
                    if ((typeCode == ConnectTypeCode.CONNECTTYPE_HEIGHTCONNECT_MORETHAN) ||
                        (typeCode == ConnectTypeCode.CONNECTTYPE_HEIGHTCONNECT_LESSTHAN))
                    {

                        // Height roots keep the origin's X and Y and set Z to level plus offset,
                        // the inverse of how ConvertToProperties derives the offset; e.g. level 10
                        // and offset 2.5 give Z 12.5.
                        Point3D preOrg = rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].GetOrginalPt();
                        Point3D newOrg = new Point3D(preOrg.X, preOrg.Y, rootInfo.RefLevel + nLenth);
                        rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].SetOrginalPt(newOrg);
                    }
                    else
                    {
                        // Vertical pipes move the origin from RefPoint along the reversed plane
                        // normal by the signed offset, and the normal is left unchanged.
                        if (rootInfo.MEPDirctionType == MEPSystemDirection.MEPSYSTEM_VERTICAL)
                        {
                            //垂直的管道，调整参考点的位置
                            //判断方向
                            {
                                Vector3D upDir = new Vector3D(-planeLast.Normal.X, -planeLast.Normal.Y, -planeLast.Normal.Z);
                                rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].SetOrginalPt(SHGeometryUitl.MovePoint(rootInfo.RefPoint, upDir, nLenth));
                            }
                        }
                        else
                        {
                            {
                                Vector3D normal = new Vector3D(-planeLast.Normal.X, -planeLast.Normal.Y, -planeLast.Normal.Z);

                                // A positive offset moves along the reversed normal when
                                // IsLeftDirectionXY accepts it, and along its XY negation
                                // otherwise; a negative offset does the opposite. The point then
                                // moves by the absolute value.
                                bool isLeftDir = SHGeometryUitl.IsLeftDirectionXY(normal);
                                //非垂直管道
                                if (nLenth > 0)
                                {
                                    if (!isLeftDir)
                                    {
                                        normal = new Vector3D(-normal.X, -normal.Y, 0.0);
                                    }
                                }
                                else
                                {
                                    if (isLeftDir)
                                    {
                                        normal = new Vector3D(-normal.X, -normal.Y, 0.0);
                                    }
                                }

                                Point3D preOrg = rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].GetOrginalPt();
                                Point3D newPt = SHGeometryUitl.MovePoint(rootInfo.RefPoint, normal, Math.Abs(nLenth));
                                rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].SetOrginalPt(newPt);
                                // The stored normal is the move direction reversed with Z dropped,
                                // so the plane faces back toward RefPoint.
                                rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].SetNormal(new Vector3D(-normal.X, -normal.Y, 0.0));
                            }
                        }
                    }
                }
                else if (property.Name.Contains(AngleName))
                {
                    //Calculate the root plane.
                    double angle = (double)(property.Value) * System.Math.PI / 180;

                    //Use the normal of org condition
                    double lenth = SHGeometryUitl.Distance(rootInfo.RefPoint, planeLast);
                    // The angle in radians becomes a horizontal unit direction, e.g. 90 degrees
                    // gives about (0,1,0). The old RefPoint-to-plane distance is measured before
                    // RefPoint may be refreshed and is reused, so only the plane's direction
                    // changes.
                    Vector3D dirVec = new Vector3D(Math.Cos(angle), Math.Sin(angle), 0);
                    if (rootInfo.PipeDatas != null)
                    {
                        if (rootInfo.PipeDatas != null && rootInfo.PipeDatas.Count > 0)
                        {
                            rootInfo.RefPoint = GetVerticalPipeRefPoint(rootInfo, dirVec);
                        }
                    }
                    // The new origin is RefPoint moved along the direction by the kept distance.
                    // The normal is set to that direction reversed, which matches
                    // ConvertToProperties deriving the angle from the reversed normal.
                    rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].SetOrginalPt(SHGeometryUitl.MovePoint(rootInfo.RefPoint, dirVec, lenth));

                    Vector3D newNormal = new Vector3D(-dirVec.X, -dirVec.Y, -dirVec.Z);
                    rootInfo.AvRootPlanes[RootPartType.ROOTTYPE_USER_DEFINE].SetNormal(newNormal);
                }
            }
        }

        /// <summary>
        /// Sentinel root type for instances whose types disagree. It serves as both the row value
        /// and its combo key, so GetRootPartStr shows the multiple-value text for it.
        /// </summary>
        static int MutipleRootTypeValue = -100;
    }
}
