/*
 * Turns grouped instances into a list of install points and shows them in a table that can be
 * exported to CSV. The constructor walks every instance and skips repeats and child instances. It
 * runs the root install calculation for each one and builds a base list of named points in
 * internal-origin coordinates. Each of the three coordinate flags rebuilds a current list from
 * that base list and then refills the DataTable behind DrillPointsView. The export handler writes
 * the current list to a file. Window_Loaded must run first, because Cancel and Export can only
 * close the window it captures.
 */
using BelviLix.Plugins.SH.UI.Views;
using ZalveZo;
using BeldeNia;
using BrabeRex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using MessageBox = System.Windows.Forms.MessageBox;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// One exported point: a running index, a generated name such as "Bolt 3", a location label,
    /// coordinates and the element id; the constructor copies its arguments into the properties
    /// unchanged.
    /// </summary>
    public class InstallPointItem
    {
        public InstallPointItem(string sHRunningIndex, string pointName, string pointDes, Point3D pointCoord, string strElementID)
        {
            SHRunningIndex = sHRunningIndex;
            PointName = pointName;
            PointDes = pointDes;
            Coordination = pointCoord;
            ElementID = strElementID;
        }

        public string SHRunningIndex { get; set; }
        public string PointName { get; set; }
        public string PointDes { get; set; }
        /// <summary>
        /// In the base list this is the point as the root install calculation gives it; in the
        /// current list it is that point after the transform chosen by the coordinate flags.
        /// </summary>
        public Point3D Coordination { get; set; }
        public string ElementID { get; set; }
    }

    public class ExportInstallationPointVM : CBaseViewModel
    {
        private Window m_installWnd;
        /// <summary>
        /// Three levels deep: each key maps to a list of instance lists, and the constructor walks
        /// all three levels in order.
        /// </summary>
        private Dictionary<string, List<List<SHInstance>>> m_factoryToSHs;

        /// <summary>
        /// Holds five string columns built by InitDrillPointsTable; the view wraps this same table,
        /// so rows added here appear through DrillPointsView.
        /// </summary>
        private DataTable m_drillPointsData;
        private DataView m_drillPointsView;
        public DataView DrillPointsView
        {
            get { return m_drillPointsView;}
            set{m_drillPointsView = value;OnPropertyChanged("DrillPointsView");}
        }

        private List<InstallPointItem> m_InstallPointBaseItemList;    // 开孔点底图
        /// <summary>
        /// Rebuilt on every flag change, while the base list is filled only in the constructor and
        /// is never changed by the code here.
        /// </summary>
        private List<InstallPointItem> m_InstallPointCurrentItemList; // 针对当前坐标系下的开孔点

        /// <summary>
        /// The three flags are separate booleans and nothing here clears the others when one is
        /// set; UpdateInstallPointsByCoordinateSystem decides which one wins.
        /// </summary>
        private bool m_IsProjectBasePoint;
        private bool m_IsInternalOrigin;
        private bool m_IsSurveyPoint;
        public bool IsProjectBasePoint
        {
            get { return m_IsProjectBasePoint; }
            set
            {
                // The value is stored before the refresh because the refresh reads the flags; the
                // notification comes after the table has been refilled.
                m_IsProjectBasePoint = value;
                RefreshInstallPointCoordinate();
                OnPropertyChanged("IsProjectBasePoint");
            }
        }
        public bool IsInternalOrigin
        {
            get { return m_IsInternalOrigin; }
            set
            {
                m_IsInternalOrigin = value;
                RefreshInstallPointCoordinate();
                OnPropertyChanged("IsInternalOrigin");
            }
        }
        public bool IsSurveyPoint
        {
            get { return m_IsSurveyPoint; }
            set
            {
                m_IsSurveyPoint = value;
                RefreshInstallPointCoordinate();
                OnPropertyChanged("IsSurveyPoint");
            }
        }
        private void RefreshInstallPointCoordinate()
        {
            // The list is recomputed first because UpdateInstallPointUI reads only the current
            // list.
            UpdateInstallPointsByCoordinateSystem();
            UpdateInstallPointUI();
        }
        /// <summary>
        /// Priority is survey point, then project base point, then the untransformed base list.
        /// Each transform lookup fills destCoord by ref and returns false on failure, and a failure
        /// falls through to the next case. For example, with IsSurveyPoint and IsProjectBasePoint
        /// both true and the survey lookup failing, the project transform is used. Only coordinates
        /// change; name, label, running index and element id are carried over.
        /// </summary>
        public void UpdateInstallPointsByCoordinateSystem()
        {
            if (null != m_InstallPointCurrentItemList)
            {
                m_InstallPointCurrentItemList.Clear();
            }
            else
            {
                m_InstallPointCurrentItemList = new List<InstallPointItem>();
            }
            CoordSystem destCoord = new CoordSystem();
            if (IsSurveyPoint && SHCalculateRootInstallInfo.GetTransformFromInternalOriginToSurveyPoint(ref destCoord))
            {
                foreach (var installPointItem in m_InstallPointBaseItemList)
                {
                    Point3D pt3D = SHCalculateRootInstallInfo.Point3DTransTo(installPointItem.Coordination, destCoord);
                    m_InstallPointCurrentItemList.Add(new InstallPointItem(installPointItem.SHRunningIndex, installPointItem.PointName, installPointItem.PointDes, pt3D, installPointItem.ElementID));
                }
            }
            else if (IsProjectBasePoint && SHCalculateRootInstallInfo.GetTransformFromInternalOriginToProjectPoint(ref destCoord))
            {
                foreach (var installPointItem in m_InstallPointBaseItemList)
                {
                    Point3D pt3D = SHCalculateRootInstallInfo.Point3DTransTo(installPointItem.Coordination, destCoord);
                    m_InstallPointCurrentItemList.Add(new InstallPointItem(installPointItem.SHRunningIndex, installPointItem.PointName, installPointItem.PointDes, pt3D, installPointItem.ElementID));
                }
            }
            else
            {
                // The new list holds the same item objects as the base list, so the two lists
                // share those items in this case.
                m_InstallPointCurrentItemList = new List<InstallPointItem>(m_InstallPointBaseItemList);
            }
        }

        #region 开孔点设置
        /// <summary>
        /// Column order here is the grid's column order: number, instance, point name, coordinate,
        /// description; every column holds strings.
        /// </summary>
        private void InitDrillPointsTable()
        {
            m_drillPointsData = new DataTable(TK.SH_DRILL_POINT_TABLE_NAME);

            DataColumn column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = TK.SH_DRILL_POINT_NO;
            m_drillPointsData.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = TK.SH_DRILL_SH_NAME;
            m_drillPointsData.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = TK.SH_DRILL_POINT_NAME;
            m_drillPointsData.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = TK.SH_DRILL_POINT_COORDINATE;
            m_drillPointsData.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = TK.SH_DRILL_POINT_DESCRIPTION;
            m_drillPointsData.Columns.Add(column);

            // Going through the property raises the change notification for the new view.
            DrillPointsView = new DataView(m_drillPointsData);
        }

        public ExportInstallationPointVM(Dictionary<string, List<List<SHInstance>>> factoryToSHs)
        {
            // Without the resource manager the constructor stops here, so no table, no base list
            // and no flag is set.
            if (SHCommonSettings.SHResourceManager == null)
            {
                return;
            }

            InitDrillPointsTable();

            m_factoryToSHs = factoryToSHs;
            m_InstallPointBaseItemList = new List<InstallPointItem>();
            // drillPointNo numbers bolts across all instances. connectorNo is shared by welds and
            // clamps, so a first weld is "Welding 1" and a following clamp is "Clamp 2".
            int shIndex      = 0;
            int drillPointNo = 0;
            int connectorNo  = 0;
            string boltName     = "Bolt ";
            string weldingName  = "Welding ";
            string clampName    = "Clamp ";
            // Keys recorded are the instance id, with the link id appended when one is present,
            // plus every child id reported for a resolved instance. An entry is skipped if its
            // plain id or its combined key is already recorded.
            HashSet<string> hasContainSH = new HashSet<string>();
            foreach (var element in factoryToSHs)
            {
                var shsListList = element.Value;
                foreach (var shsList in shsListList)
                {
                    foreach (var sh in shsList)
                    {
                        string recordUseSHInstanceID = sh.InstanceID;
                        if (!string.IsNullOrWhiteSpace(sh.InstanceLinkId))
                        {
                            recordUseSHInstanceID += sh.InstanceLinkId;
                        }
                        if (hasContainSH.Contains(sh.InstanceID) || hasContainSH.Contains(recordUseSHInstanceID))
                            continue;
                        hasContainSH.Add(recordUseSHInstanceID);
                        SHInstance SHInstance_temp = null;
                        HashSet<string> childInstanceIdList = null;
                        // Resolves the instance and its child ids by ref; the children are added
                        // to the set even when the instance itself comes back null.
                        SHCommonLogic.getSHInstance(sh.InstanceID, true, ref SHInstance_temp, ref childInstanceIdList);
                        if(null != childInstanceIdList)
                        {
                            foreach (string childInstanceId in childInstanceIdList)
                            {
                                hasContainSH.Add(childInstanceId);
                            }
                        }
                        
                        if (null != SHInstance_temp)
                        {
                            shIndex++;
                            string SHShow = SHCommonLogic.GetInstanceRunningIndex(SHInstance_temp);
                            var elementID = SHCommonLogic.GetInstanceElementID(SHInstance_temp);
                            // When there is no running index the element id stands in, and the
                            // label then gets an "S&H " prefix. For example, element "123" with no
                            // index gives "S&H 123 / P1", and index "R5" gives "R5 / P1".
                            string sSHID = SHShow ?? elementID;
                            SHCalculateRootInstallInfo sHCalcRootTool = new SHCalculateRootInstallInfo(SHInstance_temp);
                            // ShRootInstallInfoList is read only after this calculation reports
                            // success; a failure or a null list adds no points for this instance.
                            if (sHCalcRootTool.CalRootInstallInfo())
                            {
                                var rootInstallInfoList = SHInstance_temp.ShRootInstallInfoList;
                                if (null != rootInstallInfoList)
                                {
                                    // P numbers restart at zero for each instance. They advance
                                    // once per drill entry that has a point list and once per weld
                                    // or clamp entry; any other connection mode adds nothing.
                                    int drillPointGroupIndex = 0;
                                    foreach (ShRootInstallInfo rootInstallInfoIns in rootInstallInfoList)
                                    {
                                        string strTypeName = "";
                                        var connectionMode = rootInstallInfoIns.m_RootInstallInfo.CurConnectionMode;
                                        if (connectionMode == InstallConnectionMode.Drill)
                                        {
                                            strTypeName = boltName;
                                            if (null != rootInstallInfoIns.DrillPointsList)
                                            {
                                                drillPointGroupIndex++;
                                                // Each drill point becomes its own item sharing the
                                                // group label. Two points in the first group and
                                                // three in the second give Bolt 1 to Bolt 5,
                                                // labelled P1, P1, P2, P2, P2.
                                                for (int i = 0; i < rootInstallInfoIns.DrillPointsList.Count; i++)
                                                {
                                                    drillPointNo++;
                                                    var p3d = rootInstallInfoIns.DrillPointsList[i];
                                                    string shLocation = null;
                                                    if (sSHID == elementID)
                                                    {
                                                        shLocation = "S&H " + sSHID + " / P" + drillPointGroupIndex;
                                                    }
                                                    else
                                                    {
                                                        shLocation = sSHID + " / P" + drillPointGroupIndex;
                                                    }

                                                    string sPointName = strTypeName + drillPointNo;
                                                    m_InstallPointBaseItemList.Add(new InstallPointItem(SHShow, sPointName, shLocation, p3d, elementID));
                                                }
                                            }
                                        }
                                        else if (connectionMode == InstallConnectionMode.Welding)
                                        {
                                            drillPointGroupIndex++;
                                            strTypeName = weldingName;
                                            connectorNo++;
                                            string sPointName = strTypeName + connectorNo;
                                            string shLocation = null;
                                            if (sSHID == elementID)
                                            {
                                                shLocation = "S&H " + sSHID + " / P" + drillPointGroupIndex;
                                            }
                                            else
                                            {
                                                shLocation = sSHID + " / P" + drillPointGroupIndex;
                                            }
                                            // Welds and clamps give one item each, placed at the
                                            // entry's single base point.
                                            var p3d = rootInstallInfoIns.Basepoint;

                                            m_InstallPointBaseItemList.Add(new InstallPointItem(SHShow, sPointName, shLocation, p3d, elementID));
                                        }
                                        else if (connectionMode == InstallConnectionMode.PowerClamp)
                                        {
                                            drillPointGroupIndex++;
                                            strTypeName = clampName;
                                            connectorNo++;
                                            string sPointName = strTypeName + connectorNo;
                                            string shLocation = null;
                                            if (sSHID == elementID)
                                            {
                                                shLocation = "S&H " + sSHID + " / P" + drillPointGroupIndex;
                                            }
                                            else
                                            {
                                                shLocation = sSHID + " / P" + drillPointGroupIndex;
                                            }
                                            var p3d = rootInstallInfoIns.Basepoint;

                                            m_InstallPointBaseItemList.Add(new InstallPointItem(SHShow, sPointName, shLocation, p3d, elementID));
                                        }
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }
            }//end for
            
            //init with internal origin point coordination system
            IsInternalOrigin = true;
        }

        /// <summary>
        /// An empty or missing current list returns before the clear, so the table keeps whatever
        /// rows it had.
        /// </summary>
        private void UpdateInstallPointUI()
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            if (resourceManager == null)
            {
                return;
            }
            if (null == m_InstallPointCurrentItemList ||
                m_InstallPointCurrentItemList.Count < 1)
            {
                return;
            }

            //update installpoints coordinate
            m_drillPointsData.Clear();
            DataRow dataRow;

            int iPointNo = 0;
            string SHIDTitle = "S&H ID";
            string strDrillSHTitle = resourceManager.GetString("BOMBL_BOMTitle_RI");
            foreach (var installInfo in m_InstallPointCurrentItemList)
            {
                iPointNo++;
                dataRow = m_drillPointsData.NewRow();
                // Row numbers count from 1 in list order and are separate from the bolt, weld and
                // clamp numbers in the point names.
                dataRow[TK.SH_DRILL_POINT_NO] = iPointNo;

                string strCell = "";
                // The cell shows the element id, not the running index.
                strCell = SHIDTitle + ": " + installInfo.ElementID;
                dataRow[TK.SH_DRILL_SH_NAME] = strCell;

                dataRow[TK.SH_DRILL_POINT_NAME] = installInfo.PointName;
                Point3D p3d = installInfo.Coordination;
                // Rounding to two decimals is for display only, and concatenation formats with the
                // current culture. For example, 1234.5678 shows as 1234.57, while the CSV keeps
                // full precision.
                strCell = "(" + " " + (Math.Round(p3d.X, 2)) + ", " + (Math.Round(p3d.Y, 2)) + ", " + (Math.Round(p3d.Z, 2)) + " )";
                dataRow[TK.SH_DRILL_POINT_COORDINATE] = strCell;

                dataRow[TK.SH_DRILL_POINT_DESCRIPTION] = installInfo.PointDes;
                m_drillPointsData.Rows.Add(dataRow);
            }

            //display drillpoints ui
            OnPropertyChanged("DrillPointsView");
        }
        #endregion 开孔点设置
        #region 消息响应
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Stays null if the sender is not a Window, and then Cancel and Export leave the
            // window open.
            m_installWnd = sender as Window;
        }
        public void CancelDrillPointsCommand(object sender, RoutedEventArgs e)
        {
            if (m_installWnd != null)
            {
                m_installWnd.Close();
            }
        }
        public void ExportInstallationPointCommand(object sender, RoutedEventArgs e)
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            if (resourceManager == null)
            {
                return;
            }

            string csvPath = null;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "CSV|*.csv";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;

            if (saveFileDialog.ShowDialog() != DialogResult.OK) 
            {
                return;
            }

            // After an OK result, the name is checked for null before writing.
            csvPath = saveFileDialog.FileName.ToString();
            if (null == csvPath)
            {
                MessageBox.Show(resourceManager.GetString("UI_EmptySelectedPath"), resourceManager.GetString("UI_WaringTitle"));
                return;
            }

            // Explorer opens and the window closes only if the write returned true.
            if (OutPutDrillPoints(csvPath))
            {
                // The folder is cut at the last backslash, so "C:\out\points.csv" opens "C:\out".
                string path = csvPath.Substring(0, csvPath.LastIndexOf(@"\"));
                Process.Start("explorer.exe", path);
                if(m_installWnd != null)
                {
                    m_installWnd.Close();
                }
            }
        }

        /// <summary>
        /// FileMode.Create creates the file or overwrites an existing one. An error opening it is
        /// shown in a message box and returns false. Rows come from the current list, so the
        /// exported coordinates follow the active coordinate flag.
        /// </summary>
        public bool OutPutDrillPoints(string csvPath)
        {
            FileStream fs = null;
            StreamWriter sw = null;

            try
            {
                fs = new FileStream(csvPath, FileMode.Create);
                sw = new StreamWriter(fs);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }

            var resourceManager = SHCommonSettings.SHResourceManager;
            if (null == resourceManager)
                return false;
            string point_no = resourceManager.GetString("UI_InstallInfo_PointNo");
            string description = resourceManager.GetString("UI_InstallInfo_PointDescription");
            string SHIDTitle = "S&H ID";
            // The header columns are point, X, Y, Z, description and S&H ID, matching the order of
            // each row below; lines end with "\n".
            string str = point_no + "," + "X" + "," + "Y" + "," + "Z" + "," + description + "," + SHIDTitle + "\n";
            sw.Write(str);
            foreach (var iPointItem in m_InstallPointCurrentItemList)
            {
                str = "";
                // The first column is the generated point name such as "Bolt 3", not the grid's
                // row number.
                str += iPointItem.PointName;
                str += ",";
                // Invariant culture always writes a '.' decimal point, so the commas between
                // fields are the only commas these numbers add.
                str += iPointItem.Coordination.X.ToString(CultureInfo.InvariantCulture);
                str += ",";
                str += iPointItem.Coordination.Y.ToString(CultureInfo.InvariantCulture);
                str += ",";
                str += iPointItem.Coordination.Z.ToString(CultureInfo.InvariantCulture);
                str += ",";
                str += iPointItem.PointDes;
                str += ",";
                str += iPointItem.ElementID;
                str += "\n";
                sw.Write(str);
            }
            // Closing the writer flushes its buffered text to the stream before the stream itself
            // is closed.
            sw.Close();
            fs.Close();
            return true;
        }
        #endregion 消息响应
    }
}
