/*
 * Backs a WPF dialog that edits clash settings. It loads a ConfigureData into bindable colours,
 * flags, a phase choice and length strings, lets the user pick colours through a Windows Forms
 * colour dialog, and on OK parses everything into a new ConfigureData. The constructor must build
 * commands, images and the phase list before it applies saved values, because the saved phase
 * index is compared with the highest phase sequence number in the document. Saved lengths are
 * multiplied by 304.8 and rounded to three places for display, then divided by 304.8 when saved
 * back. The result appears in m_configureData only after a successful OK, and a parse error keeps
 * the window open.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using Autodesk.Revit.DB;
using System.Windows.Media.Imaging;
using RalreRen;

namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    class ClashConfigureVM: CBaseViewModel
    {
        /// <summary>
        /// Set only by a successful OK, to a freshly built ConfigureData that the caller reads
        /// after the dialog closes. The constructor argument is never stored here, so this stays
        /// null after cancel.
        /// </summary>
        public RalreRen.ConfigureData m_configureData;
        /// <summary>
        /// Both colour fields always hold SolidColorBrush instances, because every assignment in
        /// this class either creates one or uses a Brushes member. The colour-picker and OK
        /// handlers rely on that when they cast.
        /// </summary>
        Brush m_HardClashColor;
        Brush m_SoftClashColor;
        /// <summary>
        /// The length fields are strings so the text boxes can hold unparsed input; they are parsed
        /// only in MCConfigureOKBtn_Click.
        /// </summary>
        string m_VentilationClearance;
        string m_PipingClearance;
        string m_PipingLessThan;
        string m_ConduitClearance;
        string m_ConduitLessThan;
        string m_ElectricalClearanceZoneA;
        string m_ElectricalClearanceZoneB;
        string m_ElectricalClearanceZoneC;
        string m_HardClashTolerance;

        public Brush HardClashColor
        {
            get { return m_HardClashColor; }
            set
            {
                m_HardClashColor = value;
                OnPropertyChanged("HardClashColor");
            }
        }

        public Brush SoftClashColor
        {
            get { return m_SoftClashColor; }
            set
            {
                m_SoftClashColor = value;
                OnPropertyChanged("SoftClashColor");
            }
        }
        /// <summary>
        /// This property and the phase properties below are plain auto-properties that raise no
        /// change notification, so a change made in code after binding does not reach the view.
        /// </summary>
        public bool IsIgnoreClashCoveredByBuildersworkOpenings { get; set;}


        /// <summary>
        /// Keyed by phase sequence number, which also sets the order, with the phase name as the
        /// value.
        /// </summary>
        public SortedDictionary<int, string> ClashPhases{ get; set;}
        /// <summary>
        /// Despite the name, this holds a phase sequence number, a key of ClashPhases, and not a
        /// list position. It is -1 when no phase has a sequence number.
        /// </summary>
        public int SelectedClashPhaseIndex{ get; set;}
        public bool IsRunOnlyInSelectedPhase{ get; set;}

        public string VentilationClearance
        {
            get { return m_VentilationClearance; }
            set
            {
                m_VentilationClearance = value;
                OnPropertyChanged("VentilationClearance");
            }
        }

        public string PipingClearance
        {
            get { return m_PipingClearance; }
            set
            {
                m_PipingClearance = value;
                OnPropertyChanged("PipingClearance");
            }
        }
        public string PipingLessThan
        {
            get { return m_PipingLessThan; }
            set
            {
                m_PipingLessThan = value;
                OnPropertyChanged("PipingLessThan");
            }
        }

        public string ConduitClearance
        {
            get { return m_ConduitClearance; }
            set
            {
                m_ConduitClearance = value;
                OnPropertyChanged("ConduitClearance");
            }
        }

        public string ConduitLessThan
        {
            get { return m_ConduitLessThan; }
            set
            {
                m_ConduitLessThan = value;
                OnPropertyChanged("ConduitLessThan");
            }
        }

        public string ElectricalClearanceZoneA
        {
            get { return m_ElectricalClearanceZoneA; }
            set
            {
                m_ElectricalClearanceZoneA = value;
                OnPropertyChanged("ElectricalClearanceZoneA");
            }
        }

        public string ElectricalClearanceZoneB
        {
            get { return m_ElectricalClearanceZoneB; }
            set
            {
                m_ElectricalClearanceZoneB = value;
                OnPropertyChanged("ElectricalClearanceZoneB");
            }
        }

        public string ElectricalClearanceZoneC
        {
            get { return m_ElectricalClearanceZoneC; }
            set
            {
                m_ElectricalClearanceZoneC = value;
                OnPropertyChanged("ElectricalClearanceZoneC");
            }
        }

        public string HardClashTolerance
        {
            get { return m_HardClashTolerance; }
            set
            {
                m_HardClashTolerance = value;
                OnPropertyChanged("HardClashTolerance");
            }
        }

        public System.Windows.Media.Imaging.BitmapImage VentillationTollancePic { get; set; }
        public System.Windows.Media.Imaging.BitmapImage PipingTollancePic { get; set; }
        public System.Windows.Media.Imaging.BitmapImage ConduitTollancePic { get; set; }
        public System.Windows.Media.Imaging.BitmapImage ElectricalTollancePic { get; set; }

        Window m_myWnd;
        Autodesk.Revit.DB.Document m_doc;
        public RelayCommand m_SoftClashColorBordCommand;
        public RelayCommand m_HardClashColorBordCommand;
        public RelayCommand m_ConfigureOKCommand;
        public RelayCommand m_ConfigureCancelCommand;
        /// <summary>
        /// Order matters here: initPhasesData sets SelectedClashPhaseIndex to the highest sequence
        /// number, and the saved index is compared against it below. When configureData is null,
        /// the red and yellow defaults stay and the length strings stay null.
        /// </summary>
        public ClashConfigureVM(RalreRen.ConfigureData configureData, Window myWnd, Autodesk.Revit.DB.Document doc)
        {
            m_myWnd = myWnd;
            m_doc = doc;
            initCommandData();
            InitPictureData();
            initPhasesData();

            HardClashColor = Brushes.Red;
            SoftClashColor = Brushes.Yellow;

            if (configureData != null)
            {
                System.Windows.Media.SolidColorBrush scbHard = 
                new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromRgb(configureData.m_hardClashColorR, configureData.m_hardClashColorG, configureData.m_hardClashColorB));
                System.Windows.Media.SolidColorBrush scbSoft = 
                new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromRgb(configureData.m_softClashColorR, configureData.m_softClashColorG, configureData.m_softClashColorB));

                HardClashColor = scbHard;
                SoftClashColor = scbSoft;
                
                IsIgnoreClashCoveredByBuildersworkOpenings = configureData.m_bIsIgnoreClashCoveredByBuildersworkOpenings;
                // A saved index replaces the default only when it is lower than the highest
                // sequence number. Example: phases numbered 1, 2 and 3 give a default of 3, so a
                // saved 2 is taken and a saved 3 or 5 leaves 3.
                if (configureData.m_SelectPhaseIndex < SelectedClashPhaseIndex)
                {
                    SelectedClashPhaseIndex = configureData.m_SelectPhaseIndex;
                }
                
                IsRunOnlyInSelectedPhase = configureData.m_bIsRunOnlyInSelectedPhase;

                VentilationClearance = Math.Round(ConvertMetricValue(configureData.m_softClashToleranceOfVentilation),3).ToString();
                PipingClearance = Math.Round(ConvertMetricValue(configureData.m_softClashToleranceOfPiping),3).ToString();
                PipingLessThan = Math.Round(ConvertMetricValue(configureData.m_softClashPipingLessThan),3).ToString();
                ConduitClearance = Math.Round(ConvertMetricValue(configureData.m_softClashToleranceOfConduit),3).ToString();
                ConduitLessThan = Math.Round(ConvertMetricValue(configureData.m_softClashConduitLessThan),3).ToString();
                ElectricalClearanceZoneA = Math.Round(ConvertMetricValue(configureData.m_softClashToleranceOfElectrical_a),3).ToString();
                ElectricalClearanceZoneB = Math.Round(ConvertMetricValue(configureData.m_softClashToleranceOfElectrical_b),3).ToString();
                ElectricalClearanceZoneC = Math.Round(ConvertMetricValue(configureData.m_softClashToleranceOfElectrical_c),3).ToString();

                HardClashTolerance = Math.Round(ConvertMetricValue(configureData.m_hardClashTolerance), 3).ToString();
            }

        }

        /// <summary>
        /// Collects every Phase element in m_doc and keys it by its PHASE_SEQUENCE_NUMBER
        /// parameter. Phases that lack the parameter, or whose value is -1, are skipped.
        /// SortedDictionary.Add throws if two phases share a sequence number.
        /// </summary>
        void initPhasesData()
        {
            ClashPhases = new SortedDictionary<int, string>();
            int maxPhaseSeq = -1;
            ElementClassFilter phaseFilter = new ElementClassFilter(typeof(Phase));
            FilteredElementCollector phaseCollector = new FilteredElementCollector(m_doc).WherePasses(phaseFilter);
            foreach (Phase phase in phaseCollector)
            {
                int nSeq = -1;
                Parameter parameter = phase.get_Parameter(BuiltInParameter.PHASE_SEQUENCE_NUMBER);
                if (parameter != null)
                {
                    nSeq = parameter.AsInteger();
                }
			    if(nSeq != -1)
				{
					ClashPhases.Add(nSeq, phase.Name);
					if(nSeq > maxPhaseSeq)
					{
						maxPhaseSeq = nSeq;
					}
				}
            }
			// Defaults the selection to the phase with the highest sequence number, or to -1 when
			// none was added; the constructor may lower it from saved data.
			SelectedClashPhaseIndex = maxPhaseSeq;
			// Only the dictionary is announced, because SelectedClashPhaseIndex does not notify.
			OnPropertyChanged("ClashPhases");
        }

        /// <summary>
        /// Each command wraps one handler below and is created with only an execute delegate.
        /// </summary>
        void initCommandData()
        {
            m_SoftClashColorBordCommand = new RelayCommand(param => this.SoftClashColorBord_MouseDown()
                );
            m_HardClashColorBordCommand = new RelayCommand(param => this.HardClashColorBord_MouseDown()
                );
            m_ConfigureOKCommand = new RelayCommand(param=>this.MCConfigureOKBtn_Click()
                    );
            m_ConfigureCancelCommand = new RelayCommand(param=>this.MCConfigureCancelBtn_Click()
                    );

        }

        /// <summary>
        /// Read-only ICommand views of the public command fields, for XAML binding.
        /// </summary>
        public ICommand SoftClashColorBordCommand
        {
            get { return m_SoftClashColorBordCommand; }
        }
        public ICommand HardClashColorBordCommand
        {
            get { return m_HardClashColorBordCommand; }
        }
        public ICommand ConfigureOKCommand
        {
            get { return m_ConfigureOKCommand; }
        }
        public ICommand ConfigureCancelCommand
        {
            get { return m_ConfigureCancelCommand; }
        }

        /// <summary>
        /// Passes each resource bitmap through CommonFunction.BitmapToBitmapImage so it can be
        /// bound as an image source.
        /// </summary>
        void InitPictureData()
        {
            VentillationTollancePic = CommonFunction.BitmapToBitmapImage(BelviLix.Plugins.Clash.UI.MCClashRes.VentillationTollancePic);
            PipingTollancePic = CommonFunction.BitmapToBitmapImage(BelviLix.Plugins.Clash.UI.MCClashRes.PipingTollancePic);
            ConduitTollancePic = CommonFunction.BitmapToBitmapImage(BelviLix.Plugins.Clash.UI.MCClashRes.PipingTollancePic);
            ElectricalTollancePic = CommonFunction.BitmapToBitmapImage(BelviLix.Plugins.Clash.UI.MCClashRes.ElectricalTollancePic);
        }

        /// <summary>
        /// Opens a Windows Forms colour picker seeded with the current hard clash colour. Only OK
        /// replaces the brush, and the property setter then raises HardClashColor so that bound
        /// controls update.
        /// </summary>
        public void HardClashColorBord_MouseDown()
        {
            System.Windows.Forms.ColorDialog colorDlg = new System.Windows.Forms.ColorDialog();

            // FromArgb with three components gives an opaque colour, so any alpha in the brush is
            // dropped, and the new brush is built from RGB only.
            colorDlg.Color = System.Drawing.Color.FromArgb(((System.Windows.Media.SolidColorBrush)HardClashColor).Color.R,
                ((System.Windows.Media.SolidColorBrush)HardClashColor).Color.G,
                ((System.Windows.Media.SolidColorBrush)HardClashColor).Color.B);

            if (colorDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Windows.Media.SolidColorBrush scbColor = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromRgb(colorDlg.Color.R, colorDlg.Color.G, colorDlg.Color.B));
                this.HardClashColor = scbColor;
            }
        }
        /// <summary>
        /// Follows the same flow as the hard clash picker, applied to SoftClashColor.
        /// </summary>
        public void SoftClashColorBord_MouseDown()
        {
            System.Windows.Forms.ColorDialog colorDlg = new System.Windows.Forms.ColorDialog();
            colorDlg.Color = System.Drawing.Color.FromArgb(((System.Windows.Media.SolidColorBrush)SoftClashColor).Color.R,
                ((System.Windows.Media.SolidColorBrush)SoftClashColor).Color.G,
                ((System.Windows.Media.SolidColorBrush)SoftClashColor).Color.B);

            if (colorDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Windows.Media.SolidColorBrush scbColor = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromRgb(colorDlg.Color.R, colorDlg.Color.G, colorDlg.Color.B));
                this.SoftClashColor = scbColor;
            }
        }

        /// <summary>
        /// Builds a new ConfigureData instead of editing the one given to the constructor, so the
        /// caller sees no change unless every length parses.
        /// </summary>
        public void MCConfigureOKBtn_Click()
        {
            ConfigureData configData = new ConfigureData();

            configData.m_bIsIgnoreClashCoveredByBuildersworkOpenings = IsIgnoreClashCoveredByBuildersworkOpenings;
            configData.m_bIsRunOnlyInSelectedPhase = IsRunOnlyInSelectedPhase;
            configData.m_SelectPhaseIndex = SelectedClashPhaseIndex;

            try
            {

            // Each entry is divided by 304.8, which reverses ConvertMetricValue; for example 152.4
            // becomes 0.5.
            configData.m_softClashToleranceOfVentilation = ConvertInchValue(Convert.ToDouble(VentilationClearance));
            configData.m_softClashToleranceOfPiping = ConvertInchValue(Convert.ToDouble(PipingClearance));
            configData.m_softClashToleranceOfConduit = ConvertInchValue(Convert.ToDouble(ConduitClearance));
            configData.m_softClashToleranceOfElectrical_a = ConvertInchValue(Convert.ToDouble(ElectricalClearanceZoneA));
            configData.m_softClashToleranceOfElectrical_b = ConvertInchValue(Convert.ToDouble(ElectricalClearanceZoneB));
            configData.m_softClashToleranceOfElectrical_c = ConvertInchValue(Convert.ToDouble(ElectricalClearanceZoneC));
            configData.m_softClashPipingLessThan = ConvertInchValue(Convert.ToDouble(PipingLessThan));
            configData.m_softClashConduitLessThan = ConvertInchValue(Convert.ToDouble(ConduitLessThan));

            // These casts rely on the brushes always being SolidColorBrush, and the alpha channel
            // is not saved.
            configData.m_hardClashColorR = ((System.Windows.Media.SolidColorBrush)HardClashColor).Color.R;
            configData.m_hardClashColorG = ((System.Windows.Media.SolidColorBrush)HardClashColor).Color.G;
            configData.m_hardClashColorB = ((System.Windows.Media.SolidColorBrush)HardClashColor).Color.B;
            configData.m_softClashColorR = ((System.Windows.Media.SolidColorBrush)SoftClashColor).Color.R;
            configData.m_softClashColorG = ((System.Windows.Media.SolidColorBrush)SoftClashColor).Color.G;
            configData.m_softClashColorB = ((System.Windows.Media.SolidColorBrush)SoftClashColor).Color.B;

            configData.m_hardClashTolerance = ConvertInchValue(Convert.ToDouble(HardClashTolerance));
            }
            catch (FormatException)
            {
                // Shows the warning owned by this window and returns without closing, so the user
                // can correct the value while m_configureData keeps its previous value.
                MessageBox.Show(m_myWnd, MCClashRes.UI_WarningInvalidDataFormat);
                return;
            }

            // Assigned before closing so the caller can read it once the dialog reports a true
            // result.
            m_configureData = configData;
            m_myWnd.DialogResult = true;
            m_myWnd.Close();
        }

        /// <summary>
        /// Closes with a false result and leaves m_configureData untouched.
        /// </summary>
        public void MCConfigureCancelBtn_Click()
        {
            m_myWnd.DialogResult = false;
            m_myWnd.Close();

        }

        /// <summary>
        /// Multiplies by 304.8 for display, and ConvertInchValue undoes it; for example 1 gives
        /// 304.8.
        /// </summary>
        double ConvertMetricValue(double val)
        {
            double feet = 304.8 * val;
            return feet;
        }
        /// <summary>
        /// Divides by 304.8 when saving, which reverses ConvertMetricValue; for example 304.8 gives
        /// 1 and 25.4 gives about 0.0833.
        /// </summary>
        double ConvertInchValue(double val)
        {
            double meter = val / 304.8;
            return meter;
        }
    }
}
