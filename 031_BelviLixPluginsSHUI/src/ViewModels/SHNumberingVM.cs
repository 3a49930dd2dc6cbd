/*
 * A numbering dialog copies the settings of an SHNumberingData into its own fields and exposes
 * them as bindable properties. It writes them back to that same object only when one of the three
 * action buttons is clicked. While the user edits, every change to the prefix, hanger or support
 * type, or any of the three numbering options rebuilds a preview from a separate scratch
 * SHNumberingData, so the caller's object stays unchanged until a button is clicked. The range
 * choice and a level list box decide which levels GetBuildngLevels reports, and RetType records
 * which button closed the dialog. The file also holds the radio-button converter and the
 * Name/Value item used by the list boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Collections.ObjectModel;
using System.Resources;
using System.Windows.Documents;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using ZalveZo;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class SHNumberingVM : CBaseViewModel
    {
        public SHNumberingVM(SHNumberingData shNumberingData, List<string> Levels, bool ObjectSelected, RangeEnum rangeEnum)
        {
            m_SHNumberingData = shNumberingData;
           
              // A preselection made before the dialog opened always wins and forces
              // SelectedObjects. Otherwise the passed choice is used, except that SelectedObjects
              // becomes SelectObjects.
              if (SHCommonLogic.hasPreselectedSH())
            {
                m_RangeOption = RangeEnum.SelectedObjects;
            }
            else
            {
                 m_RangeOption = rangeEnum;
                if (m_RangeOption == RangeEnum.SelectedObjects)
                {
                    m_RangeOption = RangeEnum.SelectObjects;
                }
            }
            
           
            // Combined with the manual-numbering state in IsSelectedObjectsEnabled.
            m_IsSelectedObjectsEnabled = ObjectSelected;

            // Set through the field, not the property, so no change notification is raised during
            // construction.
            m_isRangeListBoxEnabled = m_RangeOption == RangeEnum.SelectProjects || m_RangeOption == RangeEnum.SelectLevels;

            m_RangeLevels = new ObservableCollection<ListBoxData>();
            foreach (var level in Levels)
            {
                m_RangeLevels.Add(new ListBoxData() { Name = level, Value = level });
            }

            m_RangeSelectedLevels = new List<ListBoxData>();
            // The first level is selected by default, so GetBuildngLevels returns it even if the
            // user never touches the list. With no levels, the selection stays empty.
            if (m_RangeLevels.Count > 0)
            {
                m_RangeSelectedLevels.Add(m_RangeLevels.ElementAt(0));
            }
            // The fields must be filled before UpdatePreviewText runs, because the preview is
            // built from them.
            InitBySHNumberingData();
            UpdatePreviewText();
        }


        private void InitBySHNumberingData()
        {
            m_IsNumberingManully = m_SHNumberingData.IsNumberingManully;
            m_StartNumberChecked = m_SHNumberingData.StartNumberChecked;
            m_SameNumberForSameSHChecked = m_SHNumberingData.SameNumberForSameSHChecked;
            m_NumberByFloorChecked = m_SHNumberingData.NumberByFloorChecked;
            m_TagIn2DViewChecked = m_SHNumberingData.TagIn2DViewChecked;
            m_NumberingOption1 = m_SHNumberingData.NumberingOption1;
            m_NumberingOption2 = m_SHNumberingData.NumberingOption2;
            m_NumberingOption3 = m_SHNumberingData.NumberingOption3;
            m_Perfix = m_SHNumberingData.Perfix;
            m_TypeOfHanger = m_SHNumberingData.TypeOfHanger;
            m_TypeOfSupport = m_SHNumberingData.TypeOfSupport;
            m_StartNumber = m_SHNumberingData.StartNumber;
        }

        /// <summary>
        /// Copies the current values into the given object. It serves both the scratch object used
        /// for the preview and the caller's object when a button is clicked.
        /// </summary>
        private void SaveToSHNumberingData(SHNumberingData shNumberingData)
        {
            shNumberingData.IsNumberingManully = IsNumberingManully;
            shNumberingData.StartNumberChecked = StartNumberChecked;
            shNumberingData.SameNumberForSameSHChecked = SameNumberForSameSHChecked;
            shNumberingData.NumberByFloorChecked = NumberByFloorChecked;
            shNumberingData.TagIn2DViewChecked = TagIn2DViewChecked;
            shNumberingData.NumberingOption1 = NumberingOption1;
            shNumberingData.NumberingOption2 = NumberingOption2;
            shNumberingData.NumberingOption3 = NumberingOption3;
            shNumberingData.Perfix = Perfix;
            shNumberingData.TypeOfHanger = TypeOfHanger;
            shNumberingData.TypeOfSupport = TypeOfSupport;
            shNumberingData.StartNumber = m_StartNumber;
        }

        /// <summary>
        /// Returns the Value of each stored level item in stored order. The list holds the default
        /// first level until a selection change replaces it.
        /// </summary>
        public List<string> GetBuildngLevels()
        {
            var LevelsSelected = new List<string>();
            foreach (ListBoxData item in m_RangeSelectedLevels)
            {
                LevelsSelected.Add(item.Value);
            }
            return LevelsSelected;
        }

        public RangeEnum EnumProperty
        {
            get
            {
                return m_RangeOption;
            }
            set
            {
                // Only the project and level choices use the list box. Switching to either enables
                // it and re-raises RangListBoxItems so the view refreshes the items.
                m_RangeOption = value;
                if (m_RangeOption == RangeEnum.SelectProjects || m_RangeOption == RangeEnum.SelectLevels)
                {
                    IsRangListBoxEnabled = true;

                    OnPropertyChanged("RangListBoxItems");
                }
                else
                {
                    IsRangListBoxEnabled = false;
                }

            }
        }

        /// <summary>
        /// Always the level list, whichever range option is chosen.
        /// </summary>
        public ObservableCollection<ListBoxData> RangListBoxItems
        {
            get
            {
                return m_RangeLevels;
            }
        }

        public void RangeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            if (listBox == null || !IsRangListBoxEnabled)
            {
                return;
            }
            // An empty selection is ignored, so the previously stored levels are kept rather than
            // cleared.
            if (listBox.SelectedItems.Count == 0)
            {
                return;
            }
            // The stored selection is replaced, not added to. Under SelectProjects it is cleared
            // and nothing is added back.
            m_RangeSelectedLevels.Clear();
            if (m_RangeOption == RangeEnum.SelectLevels)
            {
                for (int i = 0; i < listBox.SelectedItems.Count; i++)
                {
                    m_RangeSelectedLevels.Add((ListBoxData)listBox.SelectedItems[i]);
                }
            }
        }

        public bool IsRangListBoxEnabled
        {
            get
            {
                return m_isRangeListBoxEnabled;
            }
            set
            {
                m_isRangeListBoxEnabled = value;
                OnPropertyChanged("IsRangListBoxEnabled");
            }
        }

        public bool IsSelectedObjectsEnabled
        {
            get
            {
                // Choosing selected objects is offered only when numbering is not manual and
                // objects were selected at construction.
                return !IsNumberingManully && m_IsSelectedObjectsEnabled;
            }
        }


        public bool IsNumberingManully
        {
            get
            {
                return m_IsNumberingManully;
            }
            set
            {
                m_IsNumberingManully = value;
                OnPropertyChanged("IsNumberingManully");
                // Raised here because IsSelectedObjectsEnabled has no setter and derives its value
                // from this flag.
                OnPropertyChanged("IsSelectedObjectsEnabled");
            }
        }

        public bool StartNumberChecked
        {
            get
            {
                return m_StartNumberChecked;
            }
            set
            {
                m_StartNumberChecked = value; OnPropertyChanged("StartNumberChecked");
            }
        }

        public int StartNumber
        {
            get
            {
                return m_StartNumber;
            }
            set
            {
                m_StartNumber = value; OnPropertyChanged("StartNumber");
            }
        }

        public bool SameNumberForSameSHChecked
        {
            get
            {
                return m_SameNumberForSameSHChecked;
            }
            set
            {
                m_SameNumberForSameSHChecked = value; OnPropertyChanged("SameNumberForSameSHChecked");
            }
        }

        public bool NumberByFloorChecked
        {
            get
            {
                return m_NumberByFloorChecked;
            }
            set
            {
                m_NumberByFloorChecked = value; OnPropertyChanged("NumberByFloorChecked");
            }
        }

        public bool TagIn2DViewChecked
        {
            get
            {
                return m_TagIn2DViewChecked;
            }
            set
            {
                m_TagIn2DViewChecked = value;
                OnPropertyChanged("TagIn2DViewChecked");
            }
        }

        public string Perfix
        {
            get
            {
                return m_Perfix;
            }
            set
            {
                m_Perfix = value;
                OnPropertyChanged("Perfix");
                // Each text and option setter calls UpdatePreviewText after notifying, so the
                // preview follows every edit.
                UpdatePreviewText();
            }
        }

        public string TypeOfSupport
        {
            get
            {
                return m_TypeOfSupport;
            }
            set
            {
                m_TypeOfSupport = value;
                OnPropertyChanged("TypeOfSupport");
                UpdatePreviewText();
            }
        }

        public string TypeOfHanger
        {
            get
            {
                return m_TypeOfHanger;
            }
            set
            {
                m_TypeOfHanger = value;
                OnPropertyChanged("TypeOfHanger");
                UpdatePreviewText();
            }
        }

        public string Preview
        {
            get
            {
                return m_Preview;
            }
            set
            {
                m_Preview = value;
                OnPropertyChanged("Preview");
            }
        }

        public IDictionary<SHNumberingOption, String> ArrayNumberingValue
        {
            get
            {
                // A new dictionary is built on each read, mapping each of the four numbering
                // options to its localized label.
                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                return new Dictionary<SHNumberingOption, String>()
                    {
                        {SHNumberingOption.Prefix, resourceManager.GetString("SHNumberingOption_Prefix")},
                        {SHNumberingOption.SHClassification, resourceManager.GetString("SHNumberingOption_SHType")},
                        {SHNumberingOption.ByFloor, resourceManager.GetString("SHNumberingOption_Floor")},
                        {SHNumberingOption.None, resourceManager.GetString("SHNumberingOption_None")},
                    };
            }
        }

        public SHNumberingOption NumberingOption1
        {
            get
            {
                return m_NumberingOption1;
            }
            set
            {
                m_NumberingOption1 = value;

                OnPropertyChanged("NumberingOption1");
                UpdatePreviewText();
            }
        }

        public SHNumberingOption NumberingOption2
        {
            get
            {
                return m_NumberingOption2;
            }
            set
            {
                m_NumberingOption2 = value;
                OnPropertyChanged("NumberingOption2");
                UpdatePreviewText();
            }
        }

        public SHNumberingOption NumberingOption3
        {
            get
            {
                return m_NumberingOption3;
            }
            set
            {
                m_NumberingOption3 = value;
                OnPropertyChanged("NumberingOption3");
                UpdatePreviewText();
            }
        }


        private void UpdatePreviewText()
        {
            // Values go into m_SHNumberingDataTmp, never into the caller's object, so editing in
            // the dialog leaves the saved settings untouched until a button is clicked.
            SaveToSHNumberingData(m_SHNumberingDataTmp);
            string preview = m_SHNumberingDataTmp.ConvertToWholePrefix("F1", true);
            // When no hanger type is set, the prefix is rebuilt with the second argument false.
            // The sample number -001 is then appended, so a built prefix X shows as X-001.
            if (string.IsNullOrEmpty(m_SHNumberingDataTmp.TypeOfHanger))
            {
                preview = m_SHNumberingDataTmp.ConvertToWholePrefix("F1", false);
            }
            Preview = preview + "-001";
        }

        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Stores the window so the button handlers can close it. If this is not wired, the
            // handlers still set RetType and save the values but leave the window open.
            m_installWnd = sender as Window;
        }

        /// <summary>
        /// OK, Clear and Show differ only in the RetType they record. Each one closes the window
        /// with DialogResult true and then copies the edited values into the caller's
        /// SHNumberingData.
        /// </summary>
        public void OnOkClicked(object sender, RoutedEventArgs e)
        {
            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
            RetType = ReturnType.AddNumber;
            SaveToSHNumberingData(m_SHNumberingData);
        }

        public void OnClearClicked(object sender, RoutedEventArgs e)
        {
            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
            RetType = ReturnType.ClearNumber;
            SaveToSHNumberingData(m_SHNumberingData);
        }

        public void OnShowClicked(object sender, RoutedEventArgs e)
        {
            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
            RetType = ReturnType.ShowNumber;
            SaveToSHNumberingData(m_SHNumberingData);
        }

        private SHNumberingData m_SHNumberingData;
        private RangeEnum m_RangeOption;
        private bool m_isRangeListBoxEnabled;
        private ObservableCollection<ListBoxData> m_RangeLevels;
        private List<ListBoxData> m_RangeSelectedLevels;
        /// <summary>
        /// Keeps its default value until one of the three button handlers sets it.
        /// </summary>
        public ReturnType RetType;
        private Window m_installWnd;

        private bool m_IsSelectedObjectsEnabled;
        private bool m_IsNumberingManully;
        private bool m_StartNumberChecked;
        private int m_StartNumber;
        private bool m_SameNumberForSameSHChecked;
        private bool m_NumberByFloorChecked;
        private bool m_TagIn2DViewChecked;

        private string m_Preview = "";
        private string m_Perfix;
        private string m_TypeOfSupport;
        private string m_TypeOfHanger;
        private SHNumberingOption m_NumberingOption1;
        private SHNumberingOption m_NumberingOption2;
        private SHNumberingOption m_NumberingOption3;

        /// <summary>
        /// Scratch object used only for the preview. The field initializer creates it, so it exists
        /// before the constructor calls UpdatePreviewText.
        /// </summary>
        private SHNumberingData m_SHNumberingDataTmp = new SHNumberingData();
    }

   
    public class RadioButtonCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns true when the bound value equals the converter parameter, so each radio
            // button is checked for exactly one value.
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A button that becomes checked writes its parameter back to the source. Unchecking
            // returns Binding.DoNothing, so the button losing its check does not overwrite the
            // value the newly checked button wrote.
            return (value.Equals(true)) ? parameter : Binding.DoNothing;
        }
    }

    /// <summary>
    /// Name is what the list shows, and Value is what GetBuildngLevels and GetProjectsPath return.
    /// For levels, both hold the level name.
    /// </summary>
    internal class ListBoxData
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
