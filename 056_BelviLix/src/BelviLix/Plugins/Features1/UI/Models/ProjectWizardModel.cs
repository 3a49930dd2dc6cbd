/*
 * Models the levels shown in a project wizard, together with level-creation settings and naming
 * helpers. ElevationBase and ProjectWizardLevel read values from Revit base points and levels and
 * convert internal lengths to millimeters. ProjectWizardLevel keeps its initial name, elevation,
 * storey flag and scope box, captured by recordInitMembers, so HasChanged can compare against them
 * and restoreLevel can roll back to them. Its setters call shared static callbacks for reordering,
 * uniqueness checks and button state. ProjectWizardLevelUtility finds the next free name by
 * incrementing a number in a name, and ProjectWizardCreateLevelsM builds zero-padded numbered
 * names.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;

namespace BelviLix.Plugins.Features1.UI.Models
{
    /// <summary>
    /// Describes one base point's elevation reference: its category name, a code of 1 for the
    /// shared point or 0 otherwise, and its elevation in millimeters.
    /// </summary>
    public class ElevationBase
    {
        public string ShowString { get; set; }

        public int Code { get; set; }

        public double BaseElevation { get; set; }

        public ElevationBase(BasePoint basePoint)
        {
            // A null point leaves all members at their defaults: a null string, code 0 and
            // elevation 0.
            if (basePoint == null) { return; }

            this.ShowString = basePoint.Category.Name;

            // The shared point is stored with zero elevation, and no parameter lookup is made for
            // it.
            if (basePoint.IsShared)
            {
                this.Code = 1;
                this.BaseElevation = 0;
                return;
            }

            this.Code = 0;
            Parameter baseElev = basePoint.get_Parameter(BuiltInParameter.BASEPOINT_ELEVATION_PARAM);
            if (baseElev != null)
            {
                // Multiplying by the millimeter length of one internal unit converts to
                // millimeters; with feet as Revit's internal unit, a stored 10 becomes 3048.
                this.BaseElevation = baseElev.AsDouble() * UnitUtils.ConvertFromInternalUnits(1.0, DisplayUnitType.DUT_MILLIMETERS);
            }
        }
    }

    [LinkInstanceClass(Catecgory = BuiltInCategory.OST_Levels, Title = "Inherit levels", GridTitle = "Link levels", StyleName = "LevelsFromLinkedModel")]
    public class ProjectWizardLevel : ScopeBoxData
    {
        private double m_elevation;

        private bool m_storey;

        //逻辑属性
        public bool IsLevelInCurrProj;

        //初始值
        private string m_initName;

        private double m_initElevation;

        private bool m_initStorey;

        /// <summary>
        /// Static callbacks shared by every instance; each setter invokes them, so the host list
        /// can react to an edit of any level.
        /// </summary>
        public static Action<ProjectWizardLevel, string> CheckIsNameUniqueAction;
        public static Action OrderByElevationAction;
        public static Action UpdateBtnStatus;
        public static Action<ProjectWizardLevel> UpdateMultiScopeBox;
        public static Action<bool> UpdateMultiBuildCheck;

        /// <summary>
        /// Runs when the scope box changes: it refreshes button state first, then passes this level
        /// to the multi-selection scope box update.
        /// </summary>
        public override void ScopeBoxActionInvoke()
        {
            UpdateBtnStatus?.Invoke();
            UpdateMultiScopeBox?.Invoke(this);
        }

        public string ElevationBase { get; set; }

        /// <summary>
        /// Reads the integer elevation base from the level's type; returns 0 when the level, its
        /// type or an integer-typed parameter is missing.
        /// </summary>
        public static int GetElevationBaseCode(Level level)
        {
            int elevBase = 0;
            if (level == null) { return elevBase; }

            LevelType levelType = level.Document.GetElement(level.GetTypeId()) as LevelType;
            if (levelType == null) { return elevBase; }

            Parameter para = levelType.get_Parameter(BuiltInParameter.LEVEL_DATUM_PARAM);
            if (para != null && StorageType.Integer == para.StorageType)
            {
                elevBase = para.AsInteger();
            }

            return elevBase;
        }

        public Document LinkDoc
        {
            get
            {
                // Null when there is no link instance or when the instance returns no document.
                return LinkInstance?.GetLinkDocument();
            }
        }

        public RevitLinkInstance LinkInstance { get; set; }

        /// <summary>
        /// For a level, copies its values and records them as the initial state before the
        /// elevation base text is read; for any other element, only the enabled flags and the link
        /// instance are set.
        /// </summary>
        public override void SetOtherData(RevitLinkInstance linkInstance, Element element)
        {
            if (element is Level level)
            {
                this.m_elevation = level.Elevation * UnitUtils.ConvertFromInternalUnits(1.0, DisplayUnitType.DUT_MILLIMETERS);
                this.m_name = level.Name;
                this.IsEnable = !level.Pinned;
                Parameter enabled = level.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY);
                // A nonzero integer value of the building story parameter counts as a storey.
                this.m_storey = System.Convert.ToBoolean(enabled.AsInteger());
                this.LevelElementId = element.Id;
                ElevationBaseCode = GetElevationBaseCode(level);
                recordInitMembers();

                // Display text of the same elevation base parameter whose integer value is held in
                // ElevationBaseCode.
                ElevationBase = level.Document.GetElement(level.GetTypeId()).get_Parameter(BuiltInParameter.LEVEL_DATUM_PARAM).AsValueString();
            }
            // Runs for every element, so DefaultEnable, which restoreLevel returns to, reflects
            // whether the element is unpinned.
            IsEnable = !element.Pinned;
            DefaultEnable = IsEnable;
            this.LinkInstance = linkInstance;
        }

        /// <summary>
        /// Loads a level from the given document; if the element is not a level, the name stays
        /// empty and no other data is set.
        /// </summary>
        public ProjectWizardLevel(Document document, ElementId elementId, bool isInCurrentProj)
        {
            m_name = "";
            var elem = document.GetElement(elementId);
            var level = elem as Level;
            if (level != null)
            {
                Element = elem;
                IsEnable = !level.Pinned;
                DefaultEnable = IsEnable;
                this.m_elevation = level.Elevation * UnitUtils.ConvertFromInternalUnits(1.0, DisplayUnitType.DUT_MILLIMETERS);
                this.m_name = level.Name;
                Parameter enabled = level.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY);
                this.m_storey = System.Convert.ToBoolean(enabled.AsInteger());
                IsLevelInCurrProj = isInCurrentProj;
                LevelElementId = elementId;
                // The scope box data is initialized before recordInitMembers, so the initial scope
                // box captured there is the level's own.
                InitScopeBoxData(level);
                ElevationBaseCode = GetElevationBaseCode(level);
                recordInitMembers();
            }
        }

        private string m_name = "";

        //copy constructor
        public ProjectWizardLevel(ProjectWizardLevel projWizalevel, ObservableCollection<ProjectWizardLevel> listOfLevels)
        {
            // Creates a duplicate under a new name: the source name is incremented until no level
            // in the list uses it. LevelElementId is not copied, and the copy's current values
            // become its initial state.
            projWizalevel.CopyScopeBoxTo(this);
            this.m_elevation = projWizalevel.Elevation;
            this.m_name = ProjectWizardLevelUtility.AutoNamingWithDetect(projWizalevel.Name, listOfLevels);
            this.m_storey = projWizalevel.Storey;
            this.LinkInstance = projWizalevel.LinkInstance;
            this.IsLevelInCurrProj = projWizalevel.IsLevelInCurrProj;
            ElevationBaseCode = projWizalevel.ElevationBaseCode;
            recordInitMembers();
        }

        public ProjectWizardLevel()
        {
        }

        // copy paste in special return copies
        public ProjectWizardLevel(ProjectWizardLevel projWizalevel)
        {
            // Copies every value, including the element id and the unchanged name, then records
            // them as this copy's initial state.
            this.IsEnable = projWizalevel.IsEnable;
            this.m_elevation = projWizalevel.m_elevation;
            this.m_name = projWizalevel.m_name;
            this.m_storey = projWizalevel.Storey;
            this.IsLevelInCurrProj = projWizalevel.IsLevelInCurrProj;
            this.LevelElementId = projWizalevel.LevelElementId;
            ElevationBaseCode = projWizalevel.ElevationBaseCode;
            this.LinkInstance = projWizalevel.LinkInstance;
            CopyScopeBoxFrom(projWizalevel);
            recordInitMembers();
        }

        // return created levels 
        public ProjectWizardLevel(double elevation, string name, int iElevationBaseCode, bool storey = true)
        {
            // Builds a level that is not tied to any element, so LevelElementId stays null.
            m_elevation = elevation;
            m_name = name;
            m_storey = storey;
            ElevationBaseCode = iElevationBaseCode;
            recordInitMembers();
        }

        public double Elevation
        {
            get { return m_elevation; }
            set
            {
                // Stores the value without a change notification, then asks the host to reorder
                // levels by elevation and refresh button state.
                m_elevation = value;
                OrderByElevationAction?.Invoke();
                UpdateBtnStatus?.Invoke();
            }
        }

        /// <summary>
        /// Sets the name directly and skips the uniqueness callback and button refresh that the
        /// Name setter runs.
        /// </summary>
        public void restoreName(string name)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                // Null or empty names are ignored; otherwise the new name is stored before the
                // callback runs, and the callback receives the previous name. No change
                // notification is raised here.
                if (!string.IsNullOrEmpty(value))
                {
                    string strOldName = m_name;
                    m_name = value;
                    CheckIsNameUniqueAction?.Invoke(this, strOldName);
                    UpdateBtnStatus?.Invoke();
                }
            }
        }

        public bool Storey
        {
            get
            {
                return m_storey;
            }
            set
            {
                // Only a real change notifies and calls the callbacks.
                if (m_storey != value)
                {
                    m_storey = value;
                    OnPropertyChanged("Storey");
                    UpdateMultiBuildCheck?.Invoke(value);
                    UpdateBtnStatus?.Invoke();
                }
            }
        }
        public ElementId LevelElementId { get; set; }

        public int ElevationBaseCode { get; set; }

        /// <summary>
        /// Switches the elevation reference between the project origin (code 0) and another base,
        /// shifting by the project base elevation. Example: at 3000 with a base elevation of 500,
        /// switching to code 0 gives 2500, and switching back gives 3000. An unchanged code leaves
        /// everything as is. The value is assigned through Elevation, so reordering runs.
        /// </summary>
        public void SetElevationBase(int iElevationBaseCode, double dProjectBaseElevation)
        {
            if (ElevationBaseCode != iElevationBaseCode)
            {
                ElevationBaseCode = iElevationBaseCode;
                if (ElevationBaseCode == 0) // new base is project origin
                {
                    Elevation = m_elevation - dProjectBaseElevation;
                }
                else
                {
                    Elevation = m_elevation + dProjectBaseElevation;
                }
            }
        }

        public bool HasChanged()
        {
            // True when the scope box, name or storey flag differs from the recorded value, or
            // when the elevation has moved by 1e-6 or more.
            return HasScopeBoxChanged() || m_initName != Name || m_initStorey != m_storey ||
                !(Math.Abs(m_initElevation - m_elevation) < 1e-6);
        }

        /// <summary>
        /// Puts the recorded values back through the fields, so no callbacks fire, and resets the
        /// enabled state to DefaultEnable.
        /// </summary>
        public void restoreLevel()
        {
            this.m_name = m_initName;
            this.m_elevation = m_initElevation;
            this.m_storey = m_initStorey;
            this.IsEnable = DefaultEnable;
            this.SetScopeBox(m_initScopeBox);
        }

        /// <summary>
        /// Must run after the values are set; HasChanged and restoreLevel compare against, and
        /// return to, what is captured here.
        /// </summary>
        public void recordInitMembers()
        {
            this.m_initName = this.m_name;
            this.m_initElevation = this.m_elevation;
            this.m_initStorey = this.m_storey;
            this.m_initScopeBox = ScopeBox;
        }
    }

    public class ProjectWizardLevelUtility
    {
        /// <summary>
        /// Applies AutoNaming repeatedly until no level in the list has the result. The first
        /// candidate is always incremented, so the given name itself is never returned. Example:
        /// "L1" with "L2" present gives "L3".
        /// </summary>
        public static string AutoNamingWithDetect(string tempName, ObservableCollection<ProjectWizardLevel> listOfLevels)
        {
            string newName = tempName;
            while (true)
            {
                newName = AutoNaming(newName);
                if (!DetectDuplicateName(newName, listOfLevels))
                {
                    break;
                }
            }
            return newName;
        }

        /// <summary>
        /// Increments the number at the end of the name, or the one at the start when there is none
        /// at the end, keeping its zero padding; a name without digits gets 1 appended. Examples:
        /// "Level 09" gives "Level 10", "007" gives "008", "2F" gives "3F", "Roof" gives "Roof1". A
        /// digit run beyond the int range makes int.Parse throw.
        /// </summary>
        public static string AutoNaming(String name)
        {
            string prefix = Regex.Match(name, @"^\d+").Value;
            string suffix = Regex.Match(name, @"\d+$").Value;
            string number = suffix;

            bool isFirstNumber = false;
            string sRestString = "";
            // A leading number is moved to the end so the same suffix logic applies, and it is
            // moved back to the front at the end.
            if (number == "" && prefix != "")
            {
                number = prefix;
                isFirstNumber = true;
                sRestString = name.Substring(number.Length, name.Length - number.Length);
                name = sRestString + number;
            }

            int i = 0;
            i++;
            if (number == "")
            {
                name = name + Convert.ToString(i);
            }
            else
            {
                string preChar = name.Substring(0, name.Length - number.Length);
                int innum = int.Parse(number);
                int outnum = innum + i;
                string newSufChar = Convert.ToString(outnum);
                if (number.Length > newSufChar.Length)
                {
                    int padzero = number.Length - newSufChar.Length;
                    string lead = Convert.ToString(0);
                    // One zero is added before the loop, so the loop adds the remaining padzero
                    // minus one zeros; padding "7" to three digits gives "00".
                    for (int j = 1; j < padzero; j++)
                    {
                        lead += Convert.ToString(0);
                    }
                    name = preChar + lead + newSufChar;
                }
                else
                {
                    name = preChar + newSufChar;
                }
            }

            if (isFirstNumber)
            {
                name = name.Substring(sRestString.Length, name.Length - sRestString.Length) + sRestString;
            }
            return name;
        }

        /// <summary>
        /// Compares exactly, with case sensitivity, against each level's current Name; returns
        /// false for an empty list.
        /// </summary>
        public static bool DetectDuplicateName(string name, ObservableCollection<ProjectWizardLevel> listOfLevels)
        {
            bool hasDuplicateName = false;
            foreach (var level in listOfLevels)
            {
                if (name == level.Name)
                {
                    hasDuplicateName = true;
                    break;
                }
            }
            return hasDuplicateName;
        }
    }

    public class ProjectWizardM
    {
    }

    /// <summary>
    /// Settings for creating a run of levels: count, bottom elevation, height step, and the pieces
    /// of the generated names. Each naming setting also refreshes PreviewName when it changes.
    /// </summary>
    public class ProjectWizardCreateLevelsM : NotifyPropertyChanged
    {
        private int m_numbersOfLevels = 1;
        private double m_bottomLevelElev = 0.0;
        private double m_levelHeight = 3500.0;

        // 数字位数
        private int m_iNumberOfDigits = 2;
        public int NumbersOfLevels
        {
            get { return m_numbersOfLevels; }
            set
            {
                m_numbersOfLevels = value;
                OnPropertyChanged("NumbersOfLevels");
            }
        }

        public double BottomLevelElev
        {
            get { return m_bottomLevelElev; }
            set
            {
                m_bottomLevelElev = value;
                OnPropertyChanged("BottomLevelElev");
            }
        }
        public double LevelHeight
        {
            get { return m_levelHeight; }
            set
            {
                m_levelHeight = value;
                OnPropertyChanged("LevelHeight");
            }
        }
        public bool IsTextEnable
        {
            get { 
                return false; 
            }
        }

        public int NumberOfDigits
        {
            get { return m_iNumberOfDigits; }
            set
            {
                if (m_iNumberOfDigits != value)
                {
                    m_iNumberOfDigits = value;
                    OnPropertyChanged("NumberOfDigits");
                    OnPropertyChanged("PreviewName");
                }
            }
        }
        /// <summary>
        /// Values of 1 or less give 0, which the D format treats as no padding; larger values are
        /// returned unchanged.
        /// </summary>
        public int GetVaildNumberOfDigits()
        {
            if (m_iNumberOfDigits <= 1)
            {
                return 0;
            }
            else
            {
                return m_iNumberOfDigits;
            }
        }

        private int m_iFirstNumber = 1;
        public int FirstNumber
        {
            get { return m_iFirstNumber; }
            set
            {
                if (m_iFirstNumber != value)
                {
                    m_iFirstNumber = value;
                    OnPropertyChanged("FirstNumber");
                    OnPropertyChanged("PreviewName");
                }
            }
        }

        private bool m_isUsePrefix = false;

        public bool IsUsePrefix
        {
            get { return m_isUsePrefix; }
            set
            {
                if (m_isUsePrefix != value)
                {
                    m_isUsePrefix = value;
                    OnPropertyChanged("IsUsePrefix");
                    OnPropertyChanged("PreviewName");
                }
            }
        }

        private string m_nameAffix = "Floor";
        public string NameAffix
        {
            get { return m_nameAffix; }
            set
            {
                if (m_nameAffix != value)
                {
                    m_nameAffix = value;
                    OnPropertyChanged("NameAffix");
                    OnPropertyChanged("PreviewName");
                }
            }
        }

        /// <summary>
        /// The name the first created level would get, built from FirstNumber and the current
        /// naming settings.
        /// </summary>
        public string PreviewName
        {
            get
            {
                return AutoNaming(m_iFirstNumber);
            }
        }

        /// <summary>
        /// Pads the number with zeros to the valid digit count and joins it with the affix, putting
        /// the number first when IsUsePrefix is set. Example: number 1, two digits and affix
        /// "Floor" give "Floor01", or "01Floor" with IsUsePrefix.
        /// </summary>
        public string AutoNaming(int iNumber)
        {
            string newName = string.Empty;
            var iNumberOfDigits = GetVaildNumberOfDigits();
            if (m_isUsePrefix)
            {
                newName = iNumber.ToString(string.Format("D{0}", iNumberOfDigits)) + m_nameAffix;
            }
            else
            {
                newName = m_nameAffix + iNumber.ToString(string.Format("D{0}", iNumberOfDigits));
            }
            return newName;
        }
    }
}
