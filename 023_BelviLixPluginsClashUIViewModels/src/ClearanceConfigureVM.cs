/*
 * Backs the clearance configuration dialog with three types. ColorRegionItemValue holds one
 * height-to-colour row, and PositiveDoubleValidateRule checks typed heights against zero and
 * RevitCommon.MaxClearanceHeight. ClearanceConfigureVM exposes the settings and commands the view
 * binds to. The view model is built from a ClearanceConfigureData: stored lengths are multiplied
 * by 304.8 and become display strings, and region rows are copied into ColorRegionSetting. The
 * colour, add and delete commands edit that state in place, and nothing is written back until OK.
 * OK parses the strings back, sorts the rows, stores the result in m_clearanceConfigureData, saves
 * it as XML under the user's application data folder and closes with DialogResult true, while
 * Cancel closes with false and leaves m_clearanceConfigureData as it was.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalreRen;
using Binding = System.Windows.Data.Binding;
using Point = System.Windows.Point;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    /// <summary>
    /// Notation: data model structure. Each items responsible unique color and the valid height region.
    /// </summary>
    public class ColorRegionItemValue
    {
        // clearance height of current region. unit mm
        private double m_clearanceHeight;
        /// <summary>
        /// A row whose height is above RevitCommon.MaxClearanceHeight is treated in this file as
        /// the open-ended top row: IsEnableDelete refuses to delete it, and OnAddColorItemClicked
        /// inserts before it, at index 0, instead of after it.
        /// </summary>
        public double ClearanceHeight
        {
            get { return m_clearanceHeight; }
            set 
            {
                if (m_clearanceHeight <= RevitCommon.MaxClearanceHeight)
                {
                    m_clearanceHeight = value;
                }
            }
        }

        // color of current region
        public SolidColorBrush ColorBrush { get; set; }

        /// <summary>
        /// Notation: last region height always is infinity, therefore, the clearance height should to be override but in unsaved data.
        /// </summary>
        public bool IsLastRowEditable { get; set; }

        /// <summary>
        /// IsLastRowEditable is derived from the height read back after assignment: true for a row
        /// at or below RevitCommon.MaxClearanceHeight, false for a row above it.
        /// </summary>
        public ColorRegionItemValue(double clearanceHeight, SolidColorBrush colorBrush)
        {
            ClearanceHeight = clearanceHeight;
            ColorBrush = colorBrush;

            if (ClearanceHeight <= RevitCommon.MaxClearanceHeight)
                IsLastRowEditable = true;
            else
                IsLastRowEditable = false;
        }

    }

    /// <summary>
    /// Notation: custom rule for positive double value.
    /// </summary>
    public class PositiveDoubleValidateRule : ValidationRule
    {
        // override validation rule function.
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double checkVal = 0;

            // The value is cast to string, so the rule expects the raw text from the binding; a
            // null or unparsable entry gets the format warning before any range check runs.
            if (value == null || !double.TryParse((string)value, out checkVal))
                return new ValidationResult(false, MCClashRes.UI_WarningInvalidDataFormat);

            // should greater than 0 and less than infinity.
            if (checkVal < 0 || checkVal > RevitCommon.MaxClearanceHeight)
                return new ValidationResult(false, MCClashRes.UI_WarningPositiveData);

            // Both bounds are inclusive, so "0" and the maximum itself pass, while "-1" gets the
            // positive-data warning.
            return ValidationResult.ValidResult;
        }
    }

	/// <summary>
	/// ClearanceConfigureVM.xaml VM
	/// This class are view-model which connect to Clearance configure view model.
	/// </summary>
	class ClearanceConfigureVM : CBaseViewModel
	{
        /// <summary>
        /// Notation: custom configure data.
        /// </summary>
        public ClearanceConfigureData m_clearanceConfigureData;

        // clearance analysis color
        private Brush m_clearanceColor;
        /// <summary>
        /// Held as a Brush but cast to SolidColorBrush in the colour dialog handler and in the OK
        /// handler, so only solid brushes may be assigned; the constructor and the colour dialog
        /// only ever produce those.
        /// </summary>
        public Brush ClearanceColor 
        {
            get { return m_clearanceColor; }
            set
            {
                m_clearanceColor = value;
                OnPropertyChanged("ClearanceColor");
            }
        }

        /// <summary>
        /// Notation: kv pair of Color & Clearance Height's list.
        /// </summary>
        public ObservableCollection<ColorRegionItemValue> ColorRegionSetting { get; set; }

        // used to store current selected color & height and data. in datagrid.
        private ColorRegionItemValue m_selectedColorRegionItem;
        /// <summary>
        /// Setting the selection also raises IsEnableDelete, because that computed property depends
        /// on the selected row and has no setter of its own to notify.
        /// </summary>
        public ColorRegionItemValue SelectedColorRegionItem 
        {
            get { return m_selectedColorRegionItem; }
            set
            {
                m_selectedColorRegionItem = value;
                OnPropertyChanged("SelectedColorRegionItem");

                OnPropertyChanged("IsEnableDelete");
            }
        }

        /// <summary>
        /// Enable add or not, depends on have been select some valid items or not.
        /// </summary>
        public bool IsEnableDelete
        {
            get 
            {
                // Delete needs at least two rows, a selection, and a selected height not above
                // MaxClearanceHeight. With rows 1000, 2000 and an over-max top row, selecting 2000
                // enables delete, selecting the top row does not, and a lone row can never be
                // deleted.
                return (ColorRegionSetting.Count >= 2) 
                    && SelectedColorRegionItem != null 
                    && SelectedColorRegionItem.ClearanceHeight <= RevitCommon.MaxClearanceHeight;
            }
        }

        // ignore value.
        private string m_ignoreHeight;
        public string IgnoreHeightForClearance
        {
            get { return m_ignoreHeight; }
            set
            {
                m_ignoreHeight = value;
                OnPropertyChanged("IgnoreHeightForClearance");
            }
        }

        /// <summary>
        /// "is enable to use rise fall floor"
        /// </summary>
        private bool m_isEnableRiseFallFloor;
        public bool EnableRiseFallFloor
        {
            get { return m_isEnableRiseFallFloor; }
            set
            {
                m_isEnableRiseFallFloor = value;
                OnPropertyChanged("EnableRiseFallFloor");
            }
        }

        /// <summary>
        /// Rise: highest floor needs rise.
        /// </summary>
        private string m_highestRiseFloor;
        /// <summary>
        /// Same text round trip as IgnoreHeightForClearance, for the stored m_highestRiseFloor
        /// value; LowestFallFloor works the same way.
        /// </summary>
        public string HighestRiseFloor
        {
            get { return m_highestRiseFloor; }
            set
            {
                m_highestRiseFloor = value;
                OnPropertyChanged("HighestRiseFloor");
            }
        }

        /// <summary>
        /// Fall: lowest floor needs fall.
        /// </summary>
        private string m_lowestFallFloor;
        public string LowestFallFloor
        {
            get { return m_lowestFallFloor; }
            set
            {
                m_lowestFallFloor = value;
                OnPropertyChanged("LowestFallFloor");
            }
        }

        /// <summary>
        /// dialog handle
        /// </summary>
        private Window m_myWnd;

        #region clearance configure init

        /// <summary>
        /// Commands are created first, so the ICommand getters are non-null before anything reads
        /// them. With null data, the clearance colour stays red, the three texts stay unset and the
        /// region list is empty.
        /// </summary>
        public ClearanceConfigureVM(ClearanceConfigureData clearanceConfigureData, Window myWnd)
        {
            m_myWnd = myWnd;

            initCommandData();

            ClearanceColor = Brushes.Red;
            ColorRegionSetting = new ObservableCollection<ColorRegionItemValue>();

            if (clearanceConfigureData != null)
            {
                // Stored colours are plain RGB bytes, so the brush built from them is fully
                // opaque.
                SolidColorBrush tmpColor = new SolidColorBrush(Color.FromRgb(clearanceConfigureData.m_clearanceColorR, clearanceConfigureData.m_clearanceColorG, clearanceConfigureData.m_clearanceColorB));
                ClearanceColor = tmpColor;

                // Clearance Configure Item Initialize.
                IgnoreHeightForClearance = Math.Round(ConvertMetricValue(clearanceConfigureData.m_ignoreHeightForClearance), 3).ToString();

                EnableRiseFallFloor = clearanceConfigureData.m_bIsEnableRiseFallFloor;

                HighestRiseFloor = Math.Round(ConvertMetricValue(clearanceConfigureData.m_highestRiseFloor), 3).ToString();
                LowestFallFloor = Math.Round(ConvertMetricValue(clearanceConfigureData.m_lowestFallFloor), 3).ToString();

                // Color List Initialize.
                ColorRegionSetting = new ObservableCollection<ColorRegionItemValue>();
                // Region heights are copied as stored, without the 304.8 factor, and the OK
                // handler writes them back the same way, so the region list keeps its own unit.
                for (int i = 0; i < clearanceConfigureData.m_colorRegionValues.Count; i++)
                {
                    ColorRegionData tmpRegionState = clearanceConfigureData.m_colorRegionValues[i];
                    SolidColorBrush tmpRegionColor = new SolidColorBrush(Color.FromRgb(tmpRegionState.m_colorR, tmpRegionState.m_colorG, tmpRegionState.m_colorB));
                    ColorRegionItemValue tmpRegionSt = new ColorRegionItemValue(tmpRegionState.m_clearanceHeight, tmpRegionColor);
                    ColorRegionSetting.Add(tmpRegionSt);
                }
            }
        }

        /// <summary>
        /// These public fields back the read-only ICommand properties below and are assigned once,
        /// in initCommandData.
        /// </summary>
        public RelayCommand m_ClearanceColorBordCommand;

        public RelayCommand m_ConfigureOKCommand;

        public RelayCommand m_ConfigureCancelCommand;

        public RelayCommand m_OnGridColorClicked_MouseLeftCommand;

        public RelayCommand m_OnAddColorItemCommand;

        public RelayCommand m_OnDeleteColorItemCommand;

        /// <summary>
        /// The grid colour command is the only one that passes its parameter on, as the clicked
        /// element; the others ignore it. None of them is given a can-execute check.
        /// </summary>
        private void initCommandData()
        {
            m_ClearanceColorBordCommand = new RelayCommand(param => this.ClearanceColorBord_MouseDown());

            m_ConfigureOKCommand = new RelayCommand(param => this.MCConfigureOKBtn_Click());

            m_ConfigureCancelCommand = new RelayCommand(param => this.MCConfigureCancelBtn_Click());
            
            m_OnGridColorClicked_MouseLeftCommand = new RelayCommand(param => this.OnGridColorClicked_MouseLeftButtonUp(param));

            m_OnAddColorItemCommand = new RelayCommand(param => this.OnAddColorItemClicked());

            m_OnDeleteColorItemCommand = new RelayCommand(param => this.OnDeleteColorItemClicked());
        }

        public ICommand ClearanceColorBordCommand
        {
            get
            {
                return m_ClearanceColorBordCommand;
            }
        }

        public ICommand ConfigureOKCommand
        {
            get
            {
                return m_ConfigureOKCommand;
            }
        }

        public ICommand ConfigureCancelCommand
        {
            get
            {
                return m_ConfigureCancelCommand;
            }
        }

        public ICommand OnGridColorClicked_MouseLeftCommand
        {
            get
            {
                return m_OnGridColorClicked_MouseLeftCommand;
            }
        }

        public ICommand OnAddColorItemCommand
        {
            get
            {
                return m_OnAddColorItemCommand;
            }
        }

        public ICommand OnDeleteColorItemCommand
        {
            get
            {
                return m_OnDeleteColorItemCommand;
            }
        }

        /// <summary>
        /// when select a color, color dialog will be opened.
        /// </summary>
        public void ClearanceColorBord_MouseDown()
        {
            //默认自带的Color控件
            System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();

            //设置当前色
            colorDialog.Color = System.Drawing.Color.FromArgb(((SolidColorBrush)ClearanceColor).Color.R, ((SolidColorBrush)ClearanceColor).Color.G, ((SolidColorBrush)ClearanceColor).Color.B);

            //弹出属性框
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The dialog's alpha is dropped; the new opaque brush replaces ClearanceColor,
                // which raises PropertyChanged. Cancelling the dialog leaves the colour unchanged.
                SolidColorBrush selectedColorBrush = new SolidColorBrush(Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B));

                ClearanceColor = selectedColorBrush;
            }
        }

        /// <summary>
        /// color grid item. 
        /// </summary>
        /// <param name="sender"></param>
        public void OnGridColorClicked_MouseLeftButtonUp(object sender)
        {
            // The command parameter is expected to be the clicked Label; any other object ends the
            // call before any dialog opens.
            Label selColorUnit = sender as Label;

            if (selColorUnit == null)
            {
                return;
            }

            // This cast assumes the label's Background is a SolidColorBrush.
            SolidColorBrush oldColor = (SolidColorBrush)selColorUnit.Background;

            //默认自带的Color控件
            System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();

            //设置当前色
            colorDialog.Color = System.Drawing.Color.FromArgb(oldColor.Color.R, oldColor.Color.G, oldColor.Color.B);

            //弹出属性框
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SolidColorBrush selectedColorBrush = new SolidColorBrush(Color.FromRgb(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B));

                // Only the label's Background is changed here; this method touches no
                // ColorRegionItemValue in ColorRegionSetting.
                selColorUnit.Background = selectedColorBrush;
            }
        }

        /// <summary>
        /// "add new color item" btn click.
        /// </summary>
        public void OnAddColorItemClicked()
        {
            // insert a new data unit in the selected region height, if not selected, then insert it at end.
            double clearanceHeight = 0;

            // With nothing selected, the new row is appended with height 0; with a selection, it
            // goes right after the selected row and copies that row's height.
            int insertIndex = ColorRegionSetting.Count;
            if (SelectedColorRegionItem != null)
            {
                insertIndex = ColorRegionSetting.IndexOf(SelectedColorRegionItem) + 1;

                clearanceHeight = SelectedColorRegionItem.ClearanceHeight;
            }
            
            // here the height data might be valid, if the first data not max height, then there will be a invalid input situation. 
            if(clearanceHeight > RevitCommon.MaxClearanceHeight)
            {
                // The selected row is above MaxClearanceHeight, so the new row goes to index 0
                // with height 0. Example: with rows 1000, 2000 and an over-max row, selecting the
                // over-max row puts 0 at the front, while selecting 2000 puts another 2000 at
                // index 2.
                ColorRegionItemValue tmpItemValue = new ColorRegionItemValue(0, Brushes.Red);

                ColorRegionSetting.Insert(0, tmpItemValue);

                SelectedColorRegionItem = tmpItemValue;
            }
            else
            {
                ColorRegionItemValue tmpItemValue = new ColorRegionItemValue(clearanceHeight, Brushes.Red);

                ColorRegionSetting.Insert(insertIndex, tmpItemValue);

                // Selecting the new row also refreshes IsEnableDelete through the
                // SelectedColorRegionItem setter.
                SelectedColorRegionItem = tmpItemValue;
            }
        }

        /// <summary>
        /// delete color region height item
        /// </summary>
        public void OnDeleteColorItemClicked()
        {
            // delete selected one.
            if(SelectedColorRegionItem != null)
            {
                // This method does not check IsEnableDelete itself. After removal, the selection
                // moves to the first remaining row, or to null when the list is empty.
                ColorRegionSetting.Remove(SelectedColorRegionItem);

                // set selected item to first one.
                if (ColorRegionSetting.Count > 0)
                {
                    SelectedColorRegionItem = ColorRegionSetting[0];
                }
                else
                {
                    SelectedColorRegionItem = null;
                }
            }

        }
        #endregion

        #region ClearanceConfigureVM

        /// <summary>
        /// The three text fields are parsed first; a FormatException shows the warning over the
        /// dialog and returns with the window still open and nothing saved or published.
        /// </summary>
        public void MCConfigureOKBtn_Click()
        {
            ClearanceConfigureData tmpConfigData = new ClearanceConfigureData();

            try
            {

            // Text is turned back into stored units by dividing by 304.8, so "152.4" becomes 0.5.
            tmpConfigData.m_ignoreHeightForClearance = ConvertInchValue(Convert.ToDouble(IgnoreHeightForClearance));

            tmpConfigData.m_bIsEnableRiseFallFloor = EnableRiseFallFloor;

            tmpConfigData.m_highestRiseFloor = ConvertInchValue(Convert.ToDouble(HighestRiseFloor));
            tmpConfigData.m_lowestFallFloor = ConvertInchValue(Convert.ToDouble(LowestFallFloor));
            }
            catch (FormatException)
            {
                MessageBox.Show(m_myWnd, MCClashRes.UI_WarningInvalidDataFormat);
                return;
            }

            tmpConfigData.m_clearanceColorR = ((SolidColorBrush)ClearanceColor).Color.R;
            tmpConfigData.m_clearanceColorG = ((SolidColorBrush)ClearanceColor).Color.G;
            tmpConfigData.m_clearanceColorB = ((SolidColorBrush)ClearanceColor).Color.B;

            // Rows are rebuilt from ColorRegionSetting in list order and then sorted with
            // ColorRegionDataComparer, so the order in which rows were added does not reach the
            // stored data.
            tmpConfigData.m_colorRegionValues.Clear();
            for(int i = 0; i < ColorRegionSetting.Count; ++i)
            {
                ColorRegionItemValue tmpMCColorRegionItem = ColorRegionSetting[i];

                double tmpHeight = tmpMCColorRegionItem.ClearanceHeight;
                byte tmpColorR = tmpMCColorRegionItem.ColorBrush.Color.R;
                byte tmpColorG = tmpMCColorRegionItem.ColorBrush.Color.G;
                byte tmpColorB = tmpMCColorRegionItem.ColorBrush.Color.B;

                tmpConfigData.m_colorRegionValues.Add(new ColorRegionData(tmpHeight, tmpColorR, tmpColorG, tmpColorB));
            }

            tmpConfigData.m_colorRegionValues.Sort(new ColorRegionDataComparer());

            // unsaved data.
            tmpConfigData.m_headerTextHeight = MCClashRes.ClearanceHeight;
            tmpConfigData.m_headerTextColor = MCClashRes.ColorText;

            // The result is published in the public field before saving and closing, so it can be
            // read from the view model after a true DialogResult.
            m_clearanceConfigureData = tmpConfigData;

            SaveConfigureData(tmpConfigData);

            m_myWnd.DialogResult = true;
            m_myWnd.Close();
        }

        public void MCConfigureCancelBtn_Click()
        {
            m_myWnd.DialogResult = false;
            m_myWnd.Close();
        }

        /// <summary>
        /// Multiplies by 304.8, the millimetres in a foot (25.4 × 12); for example, 2 becomes
        /// 609.6. ConvertInchValue divides by the same factor.
        /// </summary>
        private double ConvertMetricValue(double val)
        {
            var mmPerInch = 25.4;
            var mmUnit = mmPerInch * 12.0;

            var valMM = mmUnit * val;

            return valMM;
        }
        /// <summary>
        /// Divides by 304.8, so 609.6 becomes 2; a value shown via ConvertMetricValue round-trips
        /// apart from the three-place rounding.
        /// </summary>
        private double ConvertInchValue(double val)
        {
            var mmPerInch = 25.4;
            var inchUnit = mmPerInch * 12.0;

            var valMM = val / inchUnit;

            return valMM;
        }

        /// <summary>
        /// Writes ConfigureDataFileName under ApplicationData\BelviLix Group\Clearance analysis\
        /// through XMLTreeFilterAndConfig_Clearance.SerializeConfigureData. Any exception from
        /// folder creation or serialisation is caught and dropped, so the OK handler still closes
        /// with a true result.
        /// </summary>
        private void SaveConfigureData(ClearanceConfigureData clearanceConfigureData)
        {
            try
            {
                string androidDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                string tmpDataFolder = androidDataFolder + "\\BelviLix Group\\Clearance analysis\\";

                // Clearance Data folder existence check.
                string clearDataFolderStr = tmpDataFolder.Substring(0, tmpDataFolder.LastIndexOf("\\"));
                // The Substring up to the last backslash strips the trailing separator before the
                // existence check; Directory.CreateDirectory also creates any missing parent
                // folders.
                if (!Directory.Exists(clearDataFolderStr))
                {
                    Directory.CreateDirectory(clearDataFolderStr);
                }

                string dataFilePath = tmpDataFolder + ClearanceConfigureData.ConfigureDataFileName;
                XMLTreeFilterAndConfig_Clearance.SerializeConfigureData(dataFilePath, clearanceConfigureData);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
