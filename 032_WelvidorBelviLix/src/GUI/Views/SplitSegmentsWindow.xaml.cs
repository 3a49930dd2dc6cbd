/*
 * Shows a modal dialog for the segment-splitting settings. The dialog covers a range, levels and
 * three discipline tabs (ventilation, piping, electrical), each with its own coupling modes,
 * lengths and a list of series holding up to five cut lengths. OnLoaded copies the shared
 * SplitSegmentsWindowData into the controls through DataToControls. Switching series in a list
 * stores the previous series' text boxes and loads the new one's. On OK, ControlsToData validates
 * and writes back the settings first, then AssignCutLengths commits the cut lengths of the active
 * tab's selected series before DialogResult closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class SplitSegmentsWindow : Window
    {
        /// <summary>
        /// Static, so every instance of the window reads and writes the same settings object, and
        /// the values survive from one opening of the dialog to the next; assigning Data replaces
        /// it for all instances.
        /// </summary>
        private static SplitSegmentsWindowData data = new SplitSegmentsWindowData();
        /// <summary>
        /// Index of the series whose cut lengths are currently shown in the text boxes, or -1 when
        /// none is. It is updated only by SeriesSelectionChanged, so it still names the previous
        /// series while a selection change is being handled.
        /// </summary>
        private int ventSeriesSelIdx = -1;
        private int pipeSeriesSelIdx = -1;
        private int eleSeriesSelIdx = -1;
        /// <summary>
        /// Each array holds the five cut-length boxes of one tab. Array position i matches
        /// CutLengths[i] of the selected series, so the order here must match the order of the
        /// boxes on screen.
        /// </summary>
        private TextBox[] ventCutLengths;
        private TextBox[] pipeCutLengths;
        private TextBox[] eleCutLengths;

        public SplitSegmentsWindow()
        {
            this.InitializeComponent();

            ventCutLengths = new TextBox[] { this.txtVentCutLength1, this.txtVentCutLength2, this.txtVentCutLength3, this.txtVentCutLength4, this.txtVentCutLength5 };
            pipeCutLengths = new TextBox[] { this.txtPipeCutLength1, this.txtPipeCutLength2, this.txtPipeCutLength3, this.txtPipeCutLength4, this.txtPipeCutLength5 };
            eleCutLengths = new TextBox[] { this.txtEleCutLength1, this.txtEleCutLength2, this.txtEleCutLength3, this.txtEleCutLength4, this.txtEleCutLength5 };
        }

        /// <summary>
        /// Only this constructor wires the event handlers. A window built with the parameterless
        /// constructor alone never loads its data and does nothing on OK.
        /// </summary>
        public SplitSegmentsWindow(IntPtr wndOwner) : this()
        {
            // A zero handle means no owner. Otherwise the native handle becomes the Win32 owner,
            // so the dialog stays above that window.
            if (wndOwner != IntPtr.Zero)
            {
                WindowInteropHelper helper = new WindowInteropHelper(this);
                helper.Owner = wndOwner;
            }

            this.Loaded += OnLoaded;
            this.btnOK.Click += OnOK;

            this.lboVentSeries.SelectionChanged += OnVentSeriesSelectionChanged;
            this.lboPipeSeries.SelectionChanged += OnPipeSeriesSelectionChanged;
            this.lboEleSeries.SelectionChanged += OnEleSeriesSelectionChanged;

            this.btnVentAssign.Click += OnVentAssign;
            this.btnPipeAssign.Click += OnPipeAssign;
            this.btnEleAssign.Click += OnEleAssign;
        }

        public SplitSegmentsWindowData Data
        {
            get { return data; }
            set { data = value; }
        }

        #region Event handlers

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.DataToControls();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // ControlsToData must run first, because it sets SelDiscipline from the current tab,
            // and AssignCutLengths uses that to choose which series to commit. On any failure the
            // method returns without setting DialogResult, so the dialog stays open with the
            // offending box focused.
            if (ControlsToData() == false)
                return;

            if (AssignCutLengths() == false)
                return;

            this.DialogResult = true;
        }

        private void OnVentSeriesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The returned series, or null when nothing is selected, becomes the remembered
            // selection that DataToControls restores next time by comparing Text2.
            this.Data.VentSelSeries = SeriesSelectionChanged(ref ventSeriesSelIdx, this.Data.VentSeries, this.lboVentSeries, this.ventCutLengths);
        }

        private void OnPipeSeriesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Data.PipeSelSeries = SeriesSelectionChanged(ref pipeSeriesSelIdx, this.Data.PipeSeries, this.lboPipeSeries, this.pipeCutLengths);
        }

        private void OnEleSeriesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Data.EleSelSeries = SeriesSelectionChanged(ref eleSeriesSelIdx, this.Data.EleSeries, this.lboEleSeries, this.eleCutLengths);
        }

        private void OnVentAssign(object sender, RoutedEventArgs e)
        {
            // Applies the typed cut lengths to the selected series right away without closing the
            // dialog. The bool result is not needed here because any error was already shown to
            // the user.
            AssignCutLengths(this.ventSeriesSelIdx, this.Data.VentSeries, this.lboVentSeries, this.ventCutLengths);
        }

        private void OnPipeAssign(object sender, RoutedEventArgs e)
        {
            AssignCutLengths(this.pipeSeriesSelIdx, this.Data.PipeSeries, this.lboPipeSeries, this.pipeCutLengths);
        }

        private void OnEleAssign(object sender, RoutedEventArgs e)
        {
            AssignCutLengths(this.eleSeriesSelIdx, this.Data.EleSeries, this.lboEleSeries, this.eleCutLengths);
        }

        #endregion


        /// <summary>
        /// Initializes UI controls using data currently in this.Data object
        /// </summary>
        private void DataToControls()
        {
            // If Range holds a value not covered by these cases, no radio button is checked.
            // ControlsToData then leaves Range unchanged.
            switch (this.Data.Range)
            {
                case SplitSegmentsWindowData.RangeType.Project:
                    this.rdoRangeProject.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.RangeType.SelectObjects:
                    this.rdoRangeSelObjects.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.RangeType.CurrentView:
                    this.rdoRangeCurView.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.RangeType.SelectedObjects:
                    this.rdoRangeSeldObjects.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.RangeType.Network:
                    this.rdoRangeNetwork.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.RangeType.SelectedLevels:
                    this.rdoRangeSelLevels.IsChecked = true;
                    break;
            }

            // The set gives fast lookups while the available levels are listed. Selected levels
            // that are not in AvailLevels are dropped from the list, and ControlsToData later
            // overwrites SelLevels with only the items actually selected.
            HashSet<string> selectedLevelsSet = new HashSet<string>();
            foreach (string level in Data.SelLevels)
                selectedLevelsSet.Add(level);

            this.lboLevels.Items.Clear();
            foreach (string level in Data.AvailLevels)
            {
                this.lboLevels.Items.Add(level);

                if (selectedLevelsSet.Contains(level) == true)
                    this.lboLevels.SelectedItems.Add(level);
            }

            // Tab positions are fixed: 0 is ventilation, 1 is piping, 2 is electrical.
            // ControlsToData uses the same mapping in reverse.
            switch (this.Data.SelDiscipline)
            {
                case SplitSegmentsWindowData.Discipline.Ventilation:
                    this.tabDisciplines.SelectedIndex = 0;
                    break;

                case SplitSegmentsWindowData.Discipline.Piping:
                    this.tabDisciplines.SelectedIndex = 1;
                    break;

                case SplitSegmentsWindowData.Discipline.Electrical:
                    this.tabDisciplines.SelectedIndex = 2;
                    break;
            }

            switch (this.Data.VentRoundCouplings)
            {
                case SplitSegmentsWindowData.SplitMode.Insert:
                    this.rdoVentRoundCouplingsInsert.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.SplitMode.Leave:
                    this.rdoVentRoundCouplingsLeave.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.SplitMode.Erase:
                    this.rdoVentRoundCouplingsErase.IsChecked = true;
                    break;
            }

            switch (this.Data.VentRectCouplings)
            {
                case SplitSegmentsWindowData.SplitMode.Insert:
                    this.rdoVentRectCouplingsInsert.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.SplitMode.Leave:
                    this.rdoVentRectCouplingsLeave.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.SplitMode.Erase:
                    this.rdoVentRectCouplingsErase.IsChecked = true;
                    break;
            }

            this.txtVentTolBeforeTap.Text = this.Data.VentToleranceBeforeTap.ToString();
            this.txtVentMinSplitLength.Text = this.Data.VentMinSplitLength.ToString();
            this.txtVentConstLength.Text = this.Data.VentConstLength.ToString();

            this.chkVentUseConstLength.IsChecked = this.Data.VentUseConstLength;

            this.chkVentAdjustLastToStdLength.IsChecked = this.Data.VentAdjustLastToStdLength;

            {
                // The loop has no break, so if several series share the Text2 of the saved
                // selection, the last one wins. Setting SelectedIndex raises SelectionChanged.
                // Because ventSeriesSelIdx is still -1 at that point, SeriesSelectionChanged saves
                // nothing and only fills the cut-length boxes from that series.
                int selIdx = -1;
                this.lboVentSeries.ItemsSource = this.Data.VentSeries;
                for (int i = 0; i < Data.VentSeries.Count; i++)
                {
                    SplitSegmentsWindowData.Series s = Data.VentSeries[i];
                    if (Data.VentSelSeries != null && IsSameSeries(s, Data.VentSelSeries) == true)
                        selIdx = i;
                }

                if (selIdx != -1)
                    this.lboVentSeries.SelectedIndex = selIdx;
            }

            switch (this.Data.PipeCouplings)
            {
                case SplitSegmentsWindowData.SplitMode.Insert:
                    this.rdoPipeCouplingsInsert.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.SplitMode.Leave:
                    this.rdoPipeCouplingsLeave.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.SplitMode.Erase:
                    this.rdoPipeCouplingsErase.IsChecked = true;
                    break;
            }

            this.txtPipeTolBeforeTap.Text = this.Data.PipeToleranceBeforeTap.ToString();
            this.txtPipeMinSplitLength.Text = this.Data.PipeMinSplitLength.ToString();
            this.txtPipeConstLength.Text = this.Data.PipeConstLength.ToString();

            this.chkPipeUseConstLength.IsChecked = this.Data.PipeUseConstLength;

            {
                int selIdx = -1;
                this.lboPipeSeries.ItemsSource = this.Data.PipeSeries;
                for (int i = 0; i < Data.PipeSeries.Count; i++)
                {
                    SplitSegmentsWindowData.Series s = Data.PipeSeries[i];
                    if (Data.PipeSelSeries != null && IsSameSeries(s, Data.PipeSelSeries) == true)
                        selIdx = i;
                }

                if (selIdx != -1)
                    this.lboPipeSeries.SelectedIndex = selIdx;
            }

            switch (this.Data.EleCouplings)
            {
                case SplitSegmentsWindowData.SplitMode.Insert:
                    this.rdoEleCouplingsInsert.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.SplitMode.Leave:
                    this.rdoEleCouplingsLeave.IsChecked = true;
                    break;

                case SplitSegmentsWindowData.SplitMode.Erase:
                    this.rdoEleCouplingsErase.IsChecked = true;
                    break;
            }

            // Electrical has no tolerance-before-tap field, unlike the other two tabs.
            this.txtEleMinSplitLength.Text = this.Data.EleMinSplitLength.ToString();
            this.txtEleConstLength.Text = this.Data.EleConstLength.ToString();

            this.chkEleUseConstLength.IsChecked = this.Data.EleUseConstLength;

            {
                int selIdx = -1;
                this.lboEleSeries.ItemsSource = this.Data.EleSeries;
                for (int i = 0; i < Data.EleSeries.Count; i++)
                {
                    SplitSegmentsWindowData.Series s = Data.EleSeries[i];
                    if (Data.EleSelSeries != null && IsSameSeries(s, Data.EleSelSeries) == true)
                        selIdx = i;
                }

                if (selIdx != -1)
                    this.lboEleSeries.SelectedIndex = selIdx;
            }
        }

        /// <summary>
        /// Update data inside this.Data from values given by user
        /// </summary>
        private bool ControlsToData()
        {
            // In each radio chain, if no button is checked, the stored value is kept as it was.
            if (this.rdoRangeProject.IsChecked == true)
                this.Data.Range = SplitSegmentsWindowData.RangeType.Project;
            else if (this.rdoRangeSelObjects.IsChecked == true)
                this.Data.Range = SplitSegmentsWindowData.RangeType.SelectObjects;
            else if (this.rdoRangeCurView.IsChecked == true)
                this.Data.Range = SplitSegmentsWindowData.RangeType.CurrentView;
            else if (this.rdoRangeSeldObjects.IsChecked == true)
                this.Data.Range = SplitSegmentsWindowData.RangeType.SelectedObjects;
            else if (this.rdoRangeNetwork.IsChecked == true)
                this.Data.Range = SplitSegmentsWindowData.RangeType.Network;
            else if (this.rdoRangeSelLevels.IsChecked == true)
                this.Data.Range = SplitSegmentsWindowData.RangeType.SelectedLevels;

            List<string> selectedLevels = new List<string>();
            foreach (string level in this.lboLevels.SelectedItems)
            {
                selectedLevels.Add(level);
            }
            this.Data.SelLevels = selectedLevels;

            // Only the fields of the active tab are validated. On the other tabs, invalid text is
            // silently ignored and the previous stored value stays. Any index outside 0..2 falls
            // back to ventilation.
            int discType = this.tabDisciplines.SelectedIndex;
            bool checkVent = false, checkPipe = false, checkEle = false;
            switch (discType)
            {
                case 0:
                    this.Data.SelDiscipline = SplitSegmentsWindowData.Discipline.Ventilation;
                    checkVent = true;
                    break;

                case 1:
                    this.Data.SelDiscipline = SplitSegmentsWindowData.Discipline.Piping;
                    checkPipe = true;
                    break;

                case 2:
                    this.Data.SelDiscipline = SplitSegmentsWindowData.Discipline.Electrical;
                    checkEle = true;
                    break;

                default:
                    this.Data.SelDiscipline = SplitSegmentsWindowData.Discipline.Ventilation;
                    checkVent = true;
                    break;
            }

            if (this.rdoVentRoundCouplingsInsert.IsChecked == true)
                this.Data.VentRoundCouplings = SplitSegmentsWindowData.SplitMode.Insert;
            else if (this.rdoVentRoundCouplingsLeave.IsChecked == true)
                this.Data.VentRoundCouplings = SplitSegmentsWindowData.SplitMode.Leave;
            else if (this.rdoVentRoundCouplingsErase.IsChecked == true)
                this.Data.VentRoundCouplings = SplitSegmentsWindowData.SplitMode.Erase;

            if (this.rdoVentRectCouplingsInsert.IsChecked == true)
                this.Data.VentRectCouplings = SplitSegmentsWindowData.SplitMode.Insert;
            else if (this.rdoVentRectCouplingsLeave.IsChecked == true)
                this.Data.VentRectCouplings = SplitSegmentsWindowData.SplitMode.Leave;
            else if (this.rdoVentRectCouplingsErase.IsChecked == true)
                this.Data.VentRectCouplings = SplitSegmentsWindowData.SplitMode.Erase;

            string txt = this.txtVentTolBeforeTap.Text.Trim();
            // IsValidDecimal has already ruled out signs, separators and overflow, so int.Parse
            // cannot throw here. For example, "250" is stored as 250, while "12.5" or "-5" is
            // rejected when this tab is active.
            if (IsValidDecimal(txt) == true)
                this.Data.VentToleranceBeforeTap = int.Parse(txt);
            else if (checkVent == true)
            {
                ReportInvalidNumber(txtVentTolBeforeTap);
                return false;
            }

            txt = this.txtVentMinSplitLength.Text.Trim();
            if (IsValidDecimal(txt) == true)
                this.Data.VentMinSplitLength = int.Parse(txt);
            else if (checkVent == true)
            {
                ReportInvalidNumber(txtVentMinSplitLength);
                return false;
            }


            this.Data.VentUseConstLength = (this.chkVentUseConstLength.IsChecked == true);
            // When the checkbox is cleared, the constant length is reset to 0, so the value last
            // typed is lost and shows as 0 the next time the dialog opens.
            if (this.Data.VentUseConstLength == true)
            {
                txt = this.txtVentConstLength.Text.Trim();
                if (IsValidDecimal(txt) == true)
                    this.Data.VentConstLength = int.Parse(txt);
                else if (checkVent == true)
                {
                    ReportInvalidNumber(txtVentConstLength);
                    return false;
                }
            }
            else
                this.Data.VentConstLength = 0;

            this.Data.VentAdjustLastToStdLength = (this.chkVentAdjustLastToStdLength.IsChecked == true);

            if (this.rdoPipeCouplingsInsert.IsChecked == true)
                this.Data.PipeCouplings = SplitSegmentsWindowData.SplitMode.Insert;
            else if (this.rdoPipeCouplingsLeave.IsChecked == true)
                this.Data.PipeCouplings = SplitSegmentsWindowData.SplitMode.Leave;
            else if (this.rdoPipeCouplingsErase.IsChecked == true)
                this.Data.PipeCouplings = SplitSegmentsWindowData.SplitMode.Erase;

            txt = this.txtPipeTolBeforeTap.Text.Trim();
            if (IsValidDecimal(txt) == true)
                this.Data.PipeToleranceBeforeTap = int.Parse(txt);
            else if (checkPipe == true)
            {
                ReportInvalidNumber(txtPipeTolBeforeTap);
                return false;
            }

            txt = this.txtPipeMinSplitLength.Text.Trim();
            if (IsValidDecimal(txt) == true)
                this.Data.PipeMinSplitLength = int.Parse(txt);
            else if (checkPipe == true)
            {
                ReportInvalidNumber(txtPipeMinSplitLength);
                return false;
            }


            this.Data.PipeUseConstLength = (this.chkPipeUseConstLength.IsChecked == true);
            if (this.Data.PipeUseConstLength == true)
            {
                txt = this.txtPipeConstLength.Text.Trim();
                if (IsValidDecimal(txt) == true)
                    this.Data.PipeConstLength = int.Parse(txt);
                else if (checkPipe == true)
                {
                    ReportInvalidNumber(txtPipeConstLength);
                    return false;
                }
            }
            else
                this.Data.PipeConstLength = 0;

            if (this.rdoEleCouplingsInsert.IsChecked == true)
                this.Data.EleCouplings = SplitSegmentsWindowData.SplitMode.Insert;
            else if (this.rdoEleCouplingsLeave.IsChecked == true)
                this.Data.EleCouplings = SplitSegmentsWindowData.SplitMode.Leave;
            else if (this.rdoEleCouplingsErase.IsChecked == true)
                this.Data.EleCouplings = SplitSegmentsWindowData.SplitMode.Erase;

            txt = this.txtEleMinSplitLength.Text.Trim();
            if (IsValidDecimal(txt) == true)
                this.Data.EleMinSplitLength = int.Parse(txt);
            else if (checkEle == true)
            {
                ReportInvalidNumber(txtEleMinSplitLength);
                return false;
            }

            this.Data.EleUseConstLength = (this.chkEleUseConstLength.IsChecked == true);
            if (this.Data.EleUseConstLength == true)
            {
                txt = this.txtEleConstLength.Text.Trim();
                if (IsValidDecimal(txt) == true)
                    this.Data.EleConstLength = int.Parse(txt);
                else if (checkEle == true)
                {
                    ReportInvalidNumber(txtEleConstLength);
                    return false;
                }
            }
            else
                this.Data.EleConstLength = 0;

            return true;
        }

        /// <summary>
        /// Called after the list's selection has already changed, while selIdx still holds the old
        /// index. The old series first receives the raw, unvalidated text of all five boxes,
        /// including blanks. Then the boxes are cleared and refilled from the newly selected
        /// series. The boxes are cleared first so a series with fewer than five entries leaves the
        /// remaining boxes empty.
        /// </summary>
        private SplitSegmentsWindowData.Series SeriesSelectionChanged(ref int selIdx, List<SplitSegmentsWindowData.Series> seriesList, ListBox lboSeries, TextBox[] txtCutLength)
        {
            SplitSegmentsWindowData.Series rv = null;

            if (selIdx != -1)
            {
                // This range check keeps an index that no longer fits the list, for example after
                // Data was replaced, from throwing.
                if (selIdx >= 0 && selIdx < seriesList.Count)
                {
                    List<string> cutLengths = new List<string>();
                    foreach (TextBox textBox in txtCutLength)
                    {
                        cutLengths.Add(textBox.Text);
                    }

                    var series = seriesList[selIdx];
                    series.CutLengths = cutLengths;
                }
            }

            foreach (TextBox textBox in txtCutLength)
            {
                textBox.Text = string.Empty;
            }

            selIdx = System.Convert.ToInt32(lboSeries.SelectedIndex);
            if (selIdx != -1)
            {
                if (selIdx >= 0 && selIdx < seriesList.Count)
                {
                    var series = seriesList[selIdx];
                    // At most five values are shown. Extra entries in CutLengths stay in the
                    // series but have no box.
                    for (int i = 0, n = Math.Min(series.CutLengths.Count, txtCutLength.Length); i < n; i++)
                    {
                        txtCutLength[i].Text = series.CutLengths[i];
                    }

                    rv = series;
                }
            }

            return rv;
        }

        /// <summary>
        /// Returns true when nothing is selected, because there is nothing to commit. An index
        /// outside the list returns false without a message, which keeps the dialog open on OK. The
        /// five boxes are validated in order, and the first bad box stops the commit before the
        /// series is touched.
        /// </summary>
        private bool AssignCutLengths(int selIdx, List<SplitSegmentsWindowData.Series> seriesList, ListBox lboSeries, TextBox[] txtCutLength)
        {
            if (selIdx == -1)
                return true;

            if (selIdx < 0 || selIdx >= seriesList.Count)
                return false;

            List<string> cutLengths = new List<string>();
            foreach (TextBox textBox in txtCutLength)
            {
                string tmp = textBox.Text.Trim();

                // Blank boxes are allowed and simply mean no cut length. A non-empty box must be a
                // plain non-negative integer and at least 100: "99" is rejected with the
                // cut-length message, while "100" is accepted.
                if (String.IsNullOrEmpty(tmp) == false)
                {
                    if (IsValidDecimal(tmp) == false)
                    {
                        ReportInvalidNumber(textBox);
                        return false;
                    }

                    int value = int.Parse(tmp);
                    if (value < 100)
                    {
                        ReportInvalidCutLength(textBox);
                        return false;
                    }
                }

                // Blanks are kept in this list so the stored strings match box positions until the
                // list is rebuilt below.
                cutLengths.Add(tmp);
            }

            var series = seriesList[selIdx];

            // Store UI values to series object
            series.CutLengths = cutLengths;


            // Prepare new cut length values
            List<double> newCutLengths = new List<double>();
            // Blanks are skipped and the values are sorted in descending order. For example, boxes
            // "300", "", "1200", "500", "" give 1200, 500, 300.
            foreach (string tmp in cutLengths)
            {
                if (String.IsNullOrEmpty(tmp) == false)
                {
                    int value = int.Parse(tmp);
                    newCutLengths.Add((double)value);
                }
            }
            newCutLengths.Sort();
            newCutLengths.Reverse();

            // The settings object receives the sorted list together with the series' Tag, which
            // identifies the series to it.
            data.AssignCutLengths(series.Tag, newCutLengths);

            // Update UI after assign call (in case something was filtered out during the process)
            List<string> updatedCutLengths = new List<string>();
            // The series' strings are rebuilt from the list after the call. Blanks disappear and
            // the values move to the front in descending order, so the example above becomes
            // "1200", "500", "300". The int cast is exact because every value came from int.Parse.
            foreach (double cutLength in newCutLengths)
            {
                updatedCutLengths.Add(((int)cutLength).ToString());
            }
            series.CutLengths = updatedCutLengths;
            // The boxes themselves are not rewritten here. They show the new order only after the
            // series is selected again.
            series.PropsChanged();

            return true;
        }

        /// <summary>
        /// Assigns cut lengths for currently selected categories
        /// </summary>
        private bool AssignCutLengths()
        {
            // Only the series selected on the active tab is committed on OK. Text typed on other
            // tabs is kept in their series only if the selection changed there, or if their Assign
            // button was used.
            switch (this.Data.SelDiscipline)
            {
                case SplitSegmentsWindowData.Discipline.Ventilation:
                    return AssignCutLengths(this.ventSeriesSelIdx, this.Data.VentSeries, this.lboVentSeries, this.ventCutLengths);

                case SplitSegmentsWindowData.Discipline.Piping:
                    return AssignCutLengths(this.pipeSeriesSelIdx, this.Data.PipeSeries, this.lboPipeSeries, this.pipeCutLengths);

                case SplitSegmentsWindowData.Discipline.Electrical:
                    return AssignCutLengths(this.eleSeriesSelIdx, this.Data.EleSeries, this.lboEleSeries, this.eleCutLengths);

                default:
                    // A discipline value outside the three cases makes OK fail silently.
                    return false;
            }
        }

        /// <summary>
        /// Series are matched only by Text2, using String.Compare, which compares case-sensitively
        /// and according to the current culture. A null on either side never matches.
        /// </summary>
        private bool IsSameSeries(SplitSegmentsWindowData.Series s1, SplitSegmentsWindowData.Series s2)
        {
            if (s1 == null || s2 == null)
                return false;

            if (String.Compare(s1.Text2, s2.Text2) != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Despite the name, this accepts only a non-empty run of digits with no sign, spaces or
        /// separator, such as "0" or "1500". Char.IsDigit also accepts non-ASCII digits, but
        /// int.TryParse rejects those, and it also rejects values above int.MaxValue such as
        /// "99999999999".
        /// </summary>
        private bool IsValidDecimal(string str)
        {
            int value;
            return String.IsNullOrEmpty(str) == false && str.All(Char.IsDigit) && int.TryParse(str, out value);
        }

        /// <summary>
        /// Shows the message text held by the shared settings object and puts keyboard focus on the
        /// box so the user can correct it.
        /// </summary>
        private void ReportInvalidNumber(TextBox txtBox)
        {
            MessageBox.Show(data.MsgInvalidNumber);
            if (txtBox != null)
                Keyboard.Focus(txtBox);
        }

        private void ReportInvalidCutLength(TextBox txtBox)
        {
            MessageBox.Show(data.MsgInvalidCutLength);
            if (txtBox != null)
                Keyboard.Focus(txtBox);
        }
    }
}
