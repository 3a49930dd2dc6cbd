/*
 * Runs a storey-settings dialog for a clash and clearance tool. FloorSettingsVM reads every Revit
 * level and turns each elevation into a band in metres, with a bottom, a top and a height. It
 * shows these bands both as a DataView of checked storeys and as a list of Line objects for
 * drawing. Ticking or unticking a Line calls CheckChangeNode, which keeps one checked storey per
 * elevation and moves the tops and heights of neighbouring checked rows to match. OkCommandExecute
 * then copies the final check states into a dictionary the caller reads. The other classes are
 * Revit external event handlers, whose Execute uses only what UpdateParameter last stored, plus a
 * plain row model for region details.
 */
using RalreRen;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Data;
using System.Globalization;
using System.Windows.Input;
using BelviLix.Plugins.Clash.UI.Views;
using Data = System.Data;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    /// <summary>
    /// Column names shared by InitLevelDataView, the filter expressions in CheckChangeNode and
    /// OkCommandExecute. The sort in InitLevelDataView spells out "BottomLevelDouble" directly, so
    /// changing StoreySettings_BottmLevelDouble's value would stop that sort from finding the
    /// column.
    /// </summary>
    public class TableKey
    {
        public static string StoreySettings_LevelID = "LevelID";
        public static string StoreySettings_FloorName = "StoreyName";
        public static string StoreySettings_StoryHeight = "StoreyHeight";
        public static string StoreySettings_BottmLevel = "BottomLevel";
        public static string StoreySettings_BottmLevelDouble = "BottomLevelDouble";
        public static string StoreySettings_TopLevel = "TopLevel";
        public static string StoreySettings_IsChecked = "IsChecked";
    }

    /// <summary>
    /// One storey band in metres. BottomLevel is the level's own elevation and TopLevel is the next
    /// higher distinct elevation. Double.MaxValue marks the open top of the highest level, and
    /// Double.MinValue marks the open bottom of the base row.
    /// </summary>
    public class LevelInformations
    {
        public string LevelName;
        public double StoryHeight;
        public double BottomLevel;
        public double TopLevel;
        public Boolean IsSelected;

        public LevelInformations()
        {
        }


        /// <summary>
        /// Copies all five fields, so the new instance can be changed without touching levelInfo.
        /// </summary>
        public LevelInformations(LevelInformations levelInfo)
        {
            BottomLevel = levelInfo.BottomLevel;
            IsSelected = levelInfo.IsSelected;
            LevelName = levelInfo.LevelName;
            StoryHeight = levelInfo.StoryHeight;
            TopLevel = levelInfo.TopLevel;
        }
    }


    public class FloorSettingsVM : CBaseViewModel
    {
        /// <summary>
        /// Set only by OkCommandExecute. It maps each real level's UniqueId to its final check
        /// state, and it stays null until OK runs.
        /// </summary>
        public Dictionary<string, bool> m_levelIdAndCheckStatusDic;
        /// <summary>
        /// Keyed by UniqueId for real levels, plus one entry keyed by the base-level resource
        /// string. GetAllLevels rebuilds it in place.
        /// </summary>
        private Dictionary<string, LevelInformations> m_revitLevelInfoDict;
        private double m_wdHeight;
        private FloorSettings m_wd;
        private Document m_doc;
        /// <summary>
        /// The table behind this view holds every row, while the view's RowFilter hides unchecked
        /// rows. Code that needs all rows therefore goes through .Table.
        /// </summary>
        private Data.DataView m_levelInfoDataView;
        private RelayCommand m_onOkButton;
        /// <summary>
        /// One Line per real level, highest first. CheckChangeNode matches their Name against the
        /// StoreyName column and reads m_isChecked.
        /// </summary>
        private List<Line> m_lines;
        private List<double> m_bottomLevels;
        private string BASE_LEVEL_NAME;
        public Data.DataView StoreySettingsDataView
        {
            get { return m_levelInfoDataView; }
            set
            {
                m_levelInfoDataView = value;
                OnPropertyChanged("StoreySettingsDataView");
            }
        }

        public List<Line> Lines   //Use for binding UI.
        {
            get { return m_lines; }
        }

        /// <summary>
        /// Height available for the level lines, in layout units. Only InitLevelList reads it, and
        /// that runs once in the constructor, so a later change does not redo the layout.
        /// </summary>
        public double Height
        {
            set
            {
                m_wdHeight = value;
                OnPropertyChanged("Height");
            }
            get { return m_wdHeight; }
        }


        int m_heightUnitDigit = 3;
        /// <summary>
        /// The call order matters. Height is set to 600 before InitLevelList because that method
        /// lays out line heights from m_wdHeight. InitLevelList runs before InitLevelDataView for
        /// two reasons: it clears duplicate-elevation selections that the table then copies, and
        /// InitLevelDataView calls CheckChangeNode, which walks m_lines.
        /// </summary>
        public FloorSettingsVM(Document doc, Dictionary<string, bool> levelIdAndCheckStatusDic, FloorSettings wd)
        {
            m_doc = doc;
            GetAllLevels(doc, levelIdAndCheckStatusDic, ref m_revitLevelInfoDict);
            BASE_LEVEL_NAME = MCClashRes.FloorSetting_BaseLevel;
            m_wd = wd;
            Height = 600;
            m_heightUnitDigit = 3;
            InitLevelList();
            InitLevelDataView();
            OnPropertyChanged("Lines");
            m_onOkButton = new RelayCommand(param => this.OkCommandExecute());           
        }

        /// <summary>
        /// Refills allLevelInfo with one band per Revit level plus the base row, and returns true.
        /// If doc is null it returns false and leaves the dictionary untouched. If the document has
        /// no levels it returns false with the dictionary empty.
        /// </summary>
        private bool GetAllLevels(Document doc, Dictionary<string, bool> levelIdAndCheckStatusDic, ref Dictionary<string, LevelInformations> allLevelInfo)
        {
            if (doc == null)
            {
                return false;
            }
            if (allLevelInfo == null)
            {
                allLevelInfo = new Dictionary<string, LevelInformations>();
            }
            else
            {
                allLevelInfo.Clear();
            }

            FilteredElementCollector collector = new FilteredElementCollector(doc);
            System.Collections.Generic.IList<Element> levels = collector.OfClass(typeof(Level)).ToElements();

            if (levels.Count <= 0)
            {
                return false;
            }

            List<double> allLevelBottom = new List<double>();
            foreach (Element ele in levels)
            {
                Level level = (Level)ele;
                string levelId = level.UniqueId;
                LevelInformations info = new LevelInformations();
                info.LevelName = level.Name;
                // ProjectElevation is in Revit's internal feet. Multiplying by 304.8 gives
                // millimetres and dividing by 1000 gives metres, so 10 ft becomes 3.048.
                double bottomLevelDouble = level.ProjectElevation * 304.8 / 1000;
                info.BottomLevel = bottomLevelDouble;
                info.IsSelected = true;

                // A stored check state may be keyed by UniqueId or by level name. The name lookup
                // runs second, so it wins when both keys exist; the rebuild in CheckChangeNode
                // passes names.
                if (levelIdAndCheckStatusDic.ContainsKey(levelId))
                {
                    info.IsSelected = levelIdAndCheckStatusDic[levelId];
                }
                if (levelIdAndCheckStatusDic.ContainsKey(level.Name))
                {
                    info.IsSelected = levelIdAndCheckStatusDic[level.Name];
                }

                // Only distinct elevations are kept, so levels sharing an elevation share one
                // band.
                if (!allLevelBottom.Contains(bottomLevelDouble))
                {
                    allLevelBottom.Add(bottomLevelDouble);
                }
                if (!allLevelInfo.ContainsKey(levelId))
                {
                    allLevelInfo.Add(levelId, info);
                }
            }
            allLevelBottom.Sort();
            // Example: elevations 0, 3.5, 3.5 and 7 sort to [0, 3.5, 7]. The level at 0 gets top
            // 3.5 and height 3.5. Both levels at 3.5 get top 7 and height 3.5. The level at 7 sits
            // at the last index, so its top and height become Double.MaxValue.
            foreach (KeyValuePair<string, LevelInformations> kvp in allLevelInfo)
            {
                double bottomLevel = kvp.Value.BottomLevel;
                int index = allLevelBottom.IndexOf(bottomLevel);
                if (index != allLevelBottom.Count - 1)
                {
                    double topLevel = allLevelBottom[index + 1];
                    allLevelInfo[kvp.Key].TopLevel = topLevel;
                    allLevelInfo[kvp.Key].StoryHeight = topLevel - bottomLevel;
                }
                else
                {
                    allLevelInfo[kvp.Key].TopLevel = Double.MaxValue; //maxValue: infinity 无穷
                    allLevelInfo[kvp.Key].StoryHeight = Double.MaxValue;
                }
            }

            // Synthetic band below every real level, always selected. Its top is the lowest
            // elevation, and allLevelBottom has at least one entry here because the empty case
            // returned earlier.
            LevelInformations item = new LevelInformations();
            item.LevelName = MCClashRes.FloorSetting_BaseLevel;
            item.TopLevel = allLevelBottom[0];
            item.BottomLevel = Double.MinValue;
            item.StoryHeight = Double.MinValue;
            item.IsSelected = true;

            if (!allLevelInfo.ContainsKey(item.LevelName))
            {
                allLevelInfo.Add(item.LevelName, item);
            }
            return true;
        }

        /// <summary>
        /// Builds the storey table. Names and displayed elevations are strings formatted to
        /// m_heightUnitDigit decimals, so a cell can also hold "+∞" or "-∞". BottomLevelDouble
        /// keeps the raw number for numeric sorting and filters. IsChecked drives the view's
        /// RowFilter.
        /// </summary>
        private void InitLevelDataView()
        {
            DataTable levelInfoTable = new DataTable();
            DataColumn column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = TableKey.StoreySettings_LevelID;
            levelInfoTable.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = TableKey.StoreySettings_FloorName;
            levelInfoTable.Columns.Add(column);


            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = TableKey.StoreySettings_StoryHeight;
            levelInfoTable.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = TableKey.StoreySettings_TopLevel;
            levelInfoTable.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = TableKey.StoreySettings_BottmLevel;
            levelInfoTable.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = TableKey.StoreySettings_BottmLevelDouble;
            levelInfoTable.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Boolean");
            column.ColumnName = TableKey.StoreySettings_IsChecked;
            levelInfoTable.Columns.Add(column);

            m_bottomLevels = new List<double>();

            List<string> allUncheckedLevel = new List<string>();
            // Ordering by TopLevel descending puts the highest level, whose top is
            // Double.MaxValue, first and the base row last. The LevelID column receives the
            // dictionary key, which is either a UniqueId or the base-level name.
            foreach (KeyValuePair<string, LevelInformations> kvp in m_revitLevelInfoDict.OrderByDescending(k => k.Value.TopLevel))
            {
                DataRow row = levelInfoTable.NewRow();
                LevelInformations levelInfo = kvp.Value;
                row[TableKey.StoreySettings_FloorName] = levelInfo.LevelName;
                // The top-level test runs first. The base row, whose top is finite, falls to the
                // second branch and shows "-∞" below and "+∞" as its height.
                if (levelInfo.TopLevel == Double.MaxValue)
                {
                    row[TableKey.StoreySettings_StoryHeight] = string.Format("+∞");
                    row[TableKey.StoreySettings_TopLevel] = string.Format("+∞");
                    row[TableKey.StoreySettings_BottmLevel] = levelInfo.BottomLevel.ToString(string.Format("F{0}", m_heightUnitDigit));
                }
                else if (levelInfo.BottomLevel == double.MinValue)
                {
                    row[TableKey.StoreySettings_StoryHeight] = string.Format("+∞");
                    row[TableKey.StoreySettings_BottmLevel] = string.Format("-∞");
                    row[TableKey.StoreySettings_TopLevel] = levelInfo.TopLevel.ToString(string.Format("F{0}", m_heightUnitDigit));
                }
                else
                {
                    row[TableKey.StoreySettings_StoryHeight] = levelInfo.StoryHeight.ToString(string.Format("F{0}", m_heightUnitDigit));
                    row[TableKey.StoreySettings_TopLevel] = levelInfo.TopLevel.ToString(string.Format("F{0}", m_heightUnitDigit));
                    row[TableKey.StoreySettings_BottmLevel] = levelInfo.BottomLevel.ToString(string.Format("F{0}", m_heightUnitDigit));
                }
                row[TableKey.StoreySettings_LevelID] = kvp.Key;
                row[TableKey.StoreySettings_BottmLevelDouble] = levelInfo.BottomLevel;
                row[TableKey.StoreySettings_IsChecked] = levelInfo.IsSelected;
                if (!levelInfo.IsSelected)
                {
                    allUncheckedLevel.Add(levelInfo.LevelName);
                }
                //限高范围排除无穷小
                if (levelInfo.IsSelected && levelInfo.BottomLevel != double.MinValue)
                {
                    m_bottomLevels.Add(levelInfo.BottomLevel);
                }

                levelInfoTable.Rows.Add(row);
            }
            m_bottomLevels.Sort();
            // The RowFilter shows only rows with IsChecked true. Sorting on the numeric column
            // keeps 10.000 above 9.000, which a text sort of the string column would not do.
            StoreySettingsDataView = new Data.DataView(levelInfoTable, "", null, Data.DataViewRowState.CurrentRows);
            StoreySettingsDataView.RowFilter = string.Format("{0} = {1}", TableKey.StoreySettings_IsChecked, true);
            StoreySettingsDataView.Sort = "BottomLevelDouble Desc";

            // Replays each unchecked level as an uncheck so that checked neighbours stretch over
            // its band. The same tmp is passed by ref to every call, so a top value set by one
            // call is the starting value for the next. Because tmp starts as "", a top that cannot
            // be resolved on the first call becomes "+∞".
            string tmp = "";
            foreach (string nodeName in allUncheckedLevel)
            {
                CheckChangeNode(nodeName, false, ref tmp);
            }
        }

        /// <summary>
        /// Builds m_lines from every level except the base row, then sizes each line to fill
        /// Height. It also changes IsSelected in m_revitLevelInfoDict, which the table built
        /// afterwards copies.
        /// </summary>
        private void InitLevelList()
        {
            m_lines = new List<Line>();
            List<LevelInformations> allLevelInfo = new List<LevelInformations>();
            bool hasAllUnchecked = true;
            // Among selected levels, only the first one met at each elevation, in dictionary
            // order, stays selected. Later levels at the same elevation are unselected, so one
            // storey covers each band.
            HashSet<double> checkedBottomLevelSet = new HashSet<double>();
            foreach (KeyValuePair<string, LevelInformations> kvp in m_revitLevelInfoDict)
            {
                if (!kvp.Key.Equals(BASE_LEVEL_NAME))
                {
                    if (kvp.Value.IsSelected)
                    {
                        hasAllUnchecked = false;
                        if (checkedBottomLevelSet.Contains(kvp.Value.BottomLevel))
                        {
                            kvp.Value.IsSelected = false;
                        }
                        else
                        {
                            kvp.Value.IsSelected = true;
                            checkedBottomLevelSet.Add(kvp.Value.BottomLevel);
                        }
                    }
                    allLevelInfo.Add(kvp.Value);
                }
            }
            // If nothing was selected, a second pass selects the first level met at each
            // elevation, so the dialog never starts with every level unchecked.
            if (hasAllUnchecked)
            {
                allLevelInfo.Clear();
                foreach (KeyValuePair<string, LevelInformations> kvp in m_revitLevelInfoDict)
                {
                    if (!kvp.Key.Equals(BASE_LEVEL_NAME))
                    {
                        if (checkedBottomLevelSet.Contains(kvp.Value.BottomLevel))
                        {
                            kvp.Value.IsSelected = false;
                        }
                        else
                        {
                            kvp.Value.IsSelected = true;
                            checkedBottomLevelSet.Add(kvp.Value.BottomLevel);
                        }
                        allLevelInfo.Add(kvp.Value);
                    }
                }
            }

            // Lines are ordered highest first. Each Line starts with StoryHeight × 10 as its drawn
            // height. For the top level, Double.MaxValue × 10 overflows to positive infinity,
            // which the layout step below replaces.
            List<LevelInformations> allLevelInfoList = allLevelInfo.OrderByDescending(o => o.BottomLevel).ToList();
            foreach (LevelInformations levelInfo in allLevelInfoList)
            {
                String LevelName = levelInfo.LevelName;
                String BottomLevel = levelInfo.BottomLevel.ToString(string.Format("F{0}", m_heightUnitDigit));
                Line line = new Line(LevelName, BottomLevel, levelInfo.StoryHeight * 10);
                line.CheckBoxChangeDelegate = new DHandleCheckBoxChange(CheckChangeNode);
                line.m_isChecked = levelInfo.IsSelected;
                m_lines.Add(line);
            }
            //Update levelLine's height
            double MaxHeight = m_wdHeight - 150;
            double lineMargin = 30;

            if (m_lines.Count == 1)
            {
                m_lines[0].LevelHeight = MaxHeight - lineMargin;
            }
            else if (m_lines.Count > 1)
            {
                m_lines[0].LevelHeight = 20;
                for (int i = 1; i < m_lines.Count; i++)
                {
                    if (double.IsInfinity(m_lines[i].LevelHeight))
                    {
                        m_lines[i].LevelHeight = m_lines[0].LevelHeight;
                    }
                }
                double usedheight = m_lines[0].LevelHeight + lineMargin;
                double tmpHeight = 0;
                for (int i = 1; i < m_lines.Count; i++)
                {
                    usedheight += m_lines[i].LevelHeight + lineMargin;
                    tmpHeight += m_lines[i].LevelHeight;
                }
                if (MaxHeight > usedheight)
                {
                    double zoomRatio = (tmpHeight + MaxHeight - usedheight) / tmpHeight;
                    for (int i = 1; i < m_lines.Count; i++)
                    {
                        m_lines[i].LevelHeight *= zoomRatio;
                    }
                }
            }
        }

        /// <summary>
        /// Invoked through each Line's CheckBoxChangeDelegate and by InitLevelDataView. It updates
        /// the table rows for the level named levelName and recomputes the tops and heights of
        /// affected neighbours. newTopLevel carries the top chosen for the row below when a level
        /// is removed.
        /// </summary>
        private void CheckChangeNode(string levelName, bool isChecked, ref string newTopLevel)
        {
            double bottomLevel = 0.0;
            if (!isChecked)
            {//取消选择节点
                // Refuses to leave no line checked: if every Line is already unchecked, the one
                // just unticked is re-checked without touching the table, and the method returns.
                bool allUnchecked = true;
                Line uncheckLine = null;
                foreach (Line L in m_lines)
                {
                    if (L.Name == levelName)//找到取消选择的节点的line对象
                    {
                        uncheckLine = L;
                    }
                    if (L.m_isChecked)
                    {
                        allUnchecked = false;
                    }

                }
                if (allUnchecked)
                {//如果是取消的全部选项 
                    uncheckLine.CheckedWithoutUpdateTable(true);
                    return;
                }
            }
            // Single quotes are doubled because DataTable filter literals are quoted with them, so
            // a name A'B is written as 'A''B'.
            string escapedLevelName = levelName == null ? levelName : levelName.Replace("'", "''");
            try
            {
                if (!isChecked)
                {//取消选择节点
                    string row_filter = string.Format("{0} = '{1}'", TableKey.StoreySettings_FloorName, escapedLevelName);
                    DataRow[] foundRows = StoreySettingsDataView.Table.Select(row_filter);
                    if (foundRows.Length != 0)
                    {
                        foundRows[0][TableKey.StoreySettings_IsChecked] = isChecked; //取消选择

                        // Elevations are compared as formatted text from here on. Two levels at
                        // 3.5 and 3.5004 both read "3.500" and therefore count as the same
                        // elevation.
                        string deletedBottomLevel = foundRows[0][TableKey.StoreySettings_BottmLevel] as string;
                        string deletedTopLevel = foundRows[0][TableKey.StoreySettings_TopLevel] as string;

                        // If another checked level has the same bottom, it still covers the band,
                        // so no neighbour needs to change.
                        row_filter = string.Format("{0} = '{1}' AND {2} = {3}", TableKey.StoreySettings_BottmLevel, deletedBottomLevel, TableKey.StoreySettings_IsChecked, true);
                        DataRow[] replacements = StoreySettingsDataView.Table.Select(row_filter);
                        if (replacements.Length != 0)
                        {
                            //有可替代的
                            return;
                        }
                        // The next checked level up starts where the removed band ended, so its
                        // bottom becomes the new top for the band below.
                        row_filter = string.Format("{0} = '{1}' AND {2} = {3}", TableKey.StoreySettings_BottmLevel, deletedTopLevel, TableKey.StoreySettings_IsChecked, true);
                        foundRows = StoreySettingsDataView.Table.Select(row_filter);
                        if (foundRows.Length != 0)
                        {
                            newTopLevel = foundRows[0][TableKey.StoreySettings_BottmLevel] as string; // 寻找被取消楼层上一层楼层的底部标高，作为被取消楼层的顶部标高
                        }
                        else
                        {
                            row_filter = string.Format("{0} = '{1}' AND {2} = {3}", TableKey.StoreySettings_BottmLevel, deletedBottomLevel, TableKey.StoreySettings_IsChecked, true);
                            foundRows = StoreySettingsDataView.Table.Select(row_filter);
                            if (foundRows.Length != 0)
                            {
                                newTopLevel = deletedBottomLevel;
                            }
                            else
                            {
                                if (newTopLevel == "")
                                {
                                    newTopLevel = string.Format("+∞");
                                }
                            }
                        }

                        // The checked row whose top was the removed level's bottom is stretched up
                        // to newTopLevel. Example: with 0, 3.5 and 7 checked, unticking 3.5 gives
                        // the row at 0 a top of "7.000" and a height of "7.000". The base row
                        // keeps its "+∞" height text.
                        row_filter = string.Format("{0} = '{1}' AND {2} = {3}", TableKey.StoreySettings_TopLevel, deletedBottomLevel, TableKey.StoreySettings_IsChecked, true);
                        foundRows = StoreySettingsDataView.Table.Select(row_filter);
                        if (foundRows.Length != 0)
                        {
                            foundRows[0][TableKey.StoreySettings_TopLevel] = newTopLevel;
                            if (newTopLevel == string.Format("+∞"))
                            {
                                foundRows[0][TableKey.StoreySettings_StoryHeight] = string.Format("+∞");
                            }
                            else if (!((string)foundRows[0][TableKey.StoreySettings_LevelID]).Equals(BASE_LEVEL_NAME))
                            {
                                double storyHeight = Convert.ToDouble(newTopLevel) - (double)foundRows[0][TableKey.StoreySettings_BottmLevelDouble];
                                foundRows[0][TableKey.StoreySettings_StoryHeight] = storyHeight.ToString(string.Format("F{0}", m_heightUnitDigit));
                            }
                        }
                    }
                }
                else
                {//选中
                    // Checking a level. If another checked storey sits at the same elevation, that
                    // storey is unchecked in both the Line list and the table, and the new row
                    // takes over its top. Otherwise the band below is split.
                    string row_filter = string.Format("{0} = '{1}'", TableKey.StoreySettings_FloorName, escapedLevelName);
                    DataRow[] foundRows = StoreySettingsDataView.Table.Select(row_filter);
                    if (foundRows.Length != 0)
                    {
                        string deleteBottomLevel = foundRows[0][TableKey.StoreySettings_BottmLevel] as string;
                        bottomLevel = (double)foundRows[0][TableKey.StoreySettings_BottmLevelDouble];
                        row_filter = string.Format("{0} = '{1}' AND {2} = {3}", TableKey.StoreySettings_BottmLevel, deleteBottomLevel, TableKey.StoreySettings_IsChecked, true);
                        DataRow[] deleteBottomLevelRow = StoreySettingsDataView.Table.Select(row_filter);
                        if (deleteBottomLevelRow.Length != 0)
                        {
                            foreach (Line L in m_lines)
                            {
                                if (L.Name == deleteBottomLevelRow[0][TableKey.StoreySettings_FloorName] as string)
                                {
                                    L.IsChecked = false;
                                    break;
                                }
                            }
                            deleteBottomLevelRow[0][TableKey.StoreySettings_IsChecked] = !isChecked;
                            string newTopLev = deleteBottomLevelRow[0][TableKey.StoreySettings_TopLevel] as string;
                            foundRows[0][TableKey.StoreySettings_TopLevel] = newTopLev;
                            if (newTopLev == string.Format("+∞"))
                            {
                                foundRows[0][TableKey.StoreySettings_StoryHeight] = string.Format("+∞");
                            }
                            else
                            {
                                double storyHeight = Convert.ToDouble(newTopLev) - (double)foundRows[0][TableKey.StoreySettings_BottmLevelDouble];
                                foundRows[0][TableKey.StoreySettings_StoryHeight] = storyHeight.ToString(string.Format("F{0}", m_heightUnitDigit));
                            }
                            foundRows[0][TableKey.StoreySettings_IsChecked] = isChecked;   //将被选择楼层设置为被选择状态
                        }
                        else
                        {
                            // InvariantCulture writes bottomLevel with a dot, which DataTable
                            // expressions require whatever the UI culture is. The ascending sort
                            // makes the first result the nearest checked level above.
                            row_filter = string.Format(CultureInfo.InvariantCulture, "{0} > {1} AND {2} = {3}", TableKey.StoreySettings_BottmLevelDouble, bottomLevel, TableKey.StoreySettings_IsChecked, true);
                            DataRow[] nextNextLevels = StoreySettingsDataView.Table.Select(row_filter, TableKey.StoreySettings_BottmLevelDouble + " ASC");
                            string topLevel = "";
                            if (nextNextLevels.Length != 0)
                            {
                                topLevel = nextNextLevels[0][TableKey.StoreySettings_BottmLevel] as string;
                            }
                            else
                            {
                                topLevel = string.Format("+∞");
                            }
                            // The checked row that currently ends at topLevel is the band spanning
                            // the new level, so its top is cut to the new level's bottom. Example:
                            // with 0 and 7 checked, ticking 3.5 gives the row at 0 a top of
                            // "3.500" and a height of "3.500", and the new row 7.000 − 3.5 =
                            // "3.500".
                            row_filter = string.Format("{0} = '{1}' AND {2} = {3}", TableKey.StoreySettings_TopLevel, topLevel, TableKey.StoreySettings_IsChecked, true);
                            double storyHeight = 0;
                            DataRow[] nextLevelRows = StoreySettingsDataView.Table.Select(row_filter);
                            if (nextLevelRows.Length != 0)
                            {
                                nextLevelRows[0][TableKey.StoreySettings_TopLevel] = deleteBottomLevel;
                                if (!((string)nextLevelRows[0][TableKey.StoreySettings_LevelID]).Equals(BASE_LEVEL_NAME))
                                {
                                    storyHeight = Convert.ToDouble(deleteBottomLevel) - (double)nextLevelRows[0][TableKey.StoreySettings_BottmLevelDouble];
                                    nextLevelRows[0][TableKey.StoreySettings_StoryHeight] = storyHeight.ToString(string.Format("F{0}", m_heightUnitDigit));
                                }
                            }
                            foundRows[0][TableKey.StoreySettings_TopLevel] = topLevel;      // 设置被选择楼层的顶部标高
                            if (topLevel == string.Format("+∞"))
                            {
                                foundRows[0][TableKey.StoreySettings_StoryHeight] = string.Format("+∞");
                            }
                            else
                            {
                                storyHeight = Convert.ToDouble(topLevel) - (double)foundRows[0][TableKey.StoreySettings_BottmLevelDouble];
                                foundRows[0][TableKey.StoreySettings_StoryHeight] = storyHeight.ToString(string.Format("F{0}", m_heightUnitDigit));
                            }
                            foundRows[0][TableKey.StoreySettings_IsChecked] = isChecked;
                        }
                    }
                }
                // Reapplying RowFilter makes the view pick up the IsChecked values changed above.
                StoreySettingsDataView.RowFilter = string.Format("{0} = {1}", TableKey.StoreySettings_IsChecked, true);
                OnPropertyChanged("Lines");
                OnPropertyChanged("StoreySettingsDataView");
            }
            catch (Exception)
            {
            }
            finally
            {
                // Consistency check. The filtered view should hold the checked Lines plus the
                // always-checked base row. When the difference is not exactly one, the levels and
                // table are rebuilt from Revit using a name-to-state map taken from the Lines,
                // which GetAllLevels reads through its level-name lookup. m_lines itself is not
                // rebuilt.
                Dictionary<string, bool> levelIdAndChecked = new Dictionary<string, bool>();
                int sum = 0;
                foreach (Line ot in m_lines)
                {
                    if (ot.m_isChecked) { sum++; }
                    if (!levelIdAndChecked.ContainsKey(ot.Name))
                    {
                        levelIdAndChecked.Add(ot.Name, ot.m_isChecked);
                    }
                }
                if (StoreySettingsDataView.ToTable().Rows.Count - sum != 1)
                { //存在底层的时候
                    GetAllLevels(m_doc, levelIdAndChecked, ref m_revitLevelInfoDict);
                    InitLevelDataView();
                }
            }
        }

        public ICommand OkCommand
        {
            get
            {
                return m_onOkButton;
            }
        }


        /// <summary>
        /// Walks every table row, including rows hidden by the filter. For each real level it
        /// copies the check state into m_revitLevelInfoDict and m_levelIdAndCheckStatusDic, keyed
        /// by UniqueId. For the base row it only parses its displayed TopLevel text back into a
        /// number.
        /// </summary>
        public void OkCommandExecute()
        {
            m_levelIdAndCheckStatusDic = new Dictionary<string, bool>();
            foreach (DataRow row in m_levelInfoDataView.Table.Rows)
            {
                string levelId = row[TableKey.StoreySettings_LevelID] as string;
                bool isCheck = (bool)row[TableKey.StoreySettings_IsChecked];
                if (m_revitLevelInfoDict.ContainsKey(levelId) && !levelId.Equals(BASE_LEVEL_NAME))
                {
                    m_revitLevelInfoDict[levelId].IsSelected = isCheck;
                    m_levelIdAndCheckStatusDic.Add(levelId, isCheck);
                }
                if (levelId.Equals(BASE_LEVEL_NAME))
                {
                    m_revitLevelInfoDict[levelId].TopLevel = Convert.ToDouble((string)row[TableKey.StoreySettings_TopLevel]);
                }
            }
        }
    }

    /// <summary>
    /// Revit runs Execute only after the owning external event is raised. UpdateParameter must
    /// therefore store the view box, colours, target element and mode first, and Execute always
    /// works with the values from the last UpdateParameter call.
    /// </summary>
    public class SectionBoxExecuteEvent : IExternalEventHandler
    {
        private bool BOnlyZoom;
        private ElementId m_eleId;
        private ColorWithTransparency ExpectPlaneColor;
        private ColorWithTransparency ObjectColor;
        private Dictionary<string, List<string>> m_colorObjects;
        private double m_expectHeight;
        private BoundingBoxXYZ m_viewBox;
        private Autodesk.Revit.UI.UIDocument m_uiDocment;
        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
           // When only zooming, no section view is drawn and only the target element is
           // highlighted. In both modes the highlight is skipped for a null or invalid element id.
           if(BOnlyZoom)
            {
                if(!Welvidor.RevitAPI.Element.ElemId.IsNullOrInvalid(m_eleId))
                {
                    RalreRen.ClearanceInteractionManager.highlightObject(m_uiDocment, m_eleId);
                }
            }
           else
            {
                String viewName = MCClashRes.ClearanceViewWithSectionBox;
                RalreRen.ClearanceInteractionManager.DrawClearanceSectionView(m_uiDocment, viewName, m_viewBox, m_expectHeight, ExpectPlaneColor, m_colorObjects, ObjectColor);
                if (!Welvidor.RevitAPI.Element.ElemId.IsNullOrInvalid(m_eleId))
                {
                    RalreRen.ClearanceInteractionManager.highlightObject(m_uiDocment, m_eleId);
                }
            }

        }
        public String GetName()
        {
            return "Draw Clearance View";
        }
        public void UpdateParameter(Autodesk.Revit.UI.UIDocument uiDocment, BoundingBoxXYZ viewBox, double expectHeight,
            ColorWithTransparency expectPlaneColor, Dictionary<string, List<string>> colorObjects, ColorWithTransparency objectColor, bool bOnlyZoom, ElementId eleId )
        {
            this.m_viewBox = viewBox;
            this.m_uiDocment = uiDocment;
            this.m_expectHeight = expectHeight;
            this.m_colorObjects = colorObjects;
            this.ExpectPlaneColor = expectPlaneColor;
            this.ObjectColor = objectColor;
            this.m_eleId = eleId;
            this.BOnlyZoom = bOnlyZoom;

        }
    }


    /// <summary>
    /// Stores region changes through UpdateParameter so that Execute can pass them to the clash
    /// manager inside Revit's API context.
    /// </summary>
    public class UpdateRegionExecuteEvent : IExternalEventHandler
    {
        private Autodesk.Revit.UI.UIDocument m_uiDocment;
        private RalreRen.RevitClashManager ClearanceManager;
        Dictionary<string, List<string>> UpdatedRegions;
        Dictionary<string, List<string>> DeletedRegions;
        Dictionary<string, Dictionary<string, double>> RegionClearanceHeight;
        Dictionary<string, HashSet<string>> SelectedRegionIds;
        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            // Execute does nothing while no manager has been supplied.
            if(ClearanceManager != null)
            {
                ClearanceManager.UpdateColorRegionAndHeightText(m_uiDocment.Document, UpdatedRegions, DeletedRegions, 
                                                                RegionClearanceHeight, true);
            }
        }
        public String GetName()
        {
            return "Update Region";
        }
        public void UpdateParameter(Autodesk.Revit.UI.UIDocument uiDocment, RalreRen.RevitClashManager clearanceManager,
                                    Dictionary<string, List<string>> updatedRegions, Dictionary<string, List<string>> deletedRegions,
                                    Dictionary<string, Dictionary<string, double>> regionClearanceHeight, Dictionary<string, HashSet<string>> selectedRegionIds)
        {
            this.m_uiDocment = uiDocment;
            this.ClearanceManager = clearanceManager;
            this.UpdatedRegions = updatedRegions;
            this.DeletedRegions = deletedRegions;
            this.RegionClearanceHeight = regionClearanceHeight;
            this.SelectedRegionIds = selectedRegionIds;
        }
    }


    /// <summary>
    /// Runs the dialog's closing work inside Revit's API context with the document, manager and
    /// heights last given to UpdateParameter.
    /// </summary>
    public class CloseUIExecuteEvent : IExternalEventHandler
    {
        private Autodesk.Revit.UI.UIDocument m_uiDocment;
        private RalreRen.RevitClashManager ClearanceManager;
        Dictionary<string, Dictionary<string, double>> ModifiedExpectedHeights;
        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            // The section-view drawing is cleared first, and only then are the modified expected
            // heights written into the document.
            RalreRen.ClearanceInteractionManager.ClearDrawingInSectionView(m_uiDocment);

            ClearanceManager.StoreExpectHeightToRevit(m_uiDocment.Document, ModifiedExpectedHeights);

        }
        public String GetName()
        {
            return "Close UI";
        }
        public void UpdateParameter(Autodesk.Revit.UI.UIDocument uiDocment, RalreRen.RevitClashManager clearanceManager, 
            Dictionary<string, Dictionary<string, double>> modifiedExpectedHeights)
        {
            this.m_uiDocment = uiDocment;
            this.ClearanceManager = clearanceManager;
            this.ModifiedExpectedHeights = modifiedExpectedHeights;
        }
    }


    /// <summary>
    /// Row model for region details. The Column_ members are properties because WPF data binding
    /// reads properties, not fields; the three public fields only carry the Revit identities of the
    /// object.
    /// </summary>
    public class RegionDetailInfo
    {
        /// <summary>
        /// Revit Link Element Id
        /// </summary>
        public string RvtLinkId;

        /// <summary>
        /// Revit Object Unique Id
        /// </summary>
        public string RvtObjectId;

        /// <summary>
        /// Object Element Id
        /// </summary>
        public ElementId RvtElementID;

        public int Column_No
        {
            get;
            set;
        }

        public string Column_Name
        {
            get;
            set;
        }

        public double Column_MinHeight
        {
            get;
            set;
        }

    }
}
