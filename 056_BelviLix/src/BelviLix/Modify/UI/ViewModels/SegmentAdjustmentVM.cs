/*
 * Binds the segment adjustment options to a SegmentAdjustmentData object through pass-through
 * properties. Every getter reads that object, and every setter writes to it at once and then
 * raises the change notification. Nothing is buffered here, so anyone else holding the same object
 * sees each edit as soon as it is made. QuitView is the only action.
 */
using BelviLix.Plugins.Features1.UI.Models;
using SelvaLin;

namespace BelviLix.Modify.UI.ViewModels
{
    /// <summary>
    /// The segment adjustment options window's view model: each option reads and writes the shared settings object
    /// that the running command reads on each pick round.
    /// </summary>
    public class SegmentAdjustmentVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Setters assign its members through a readonly field, which compiles only when the type
        /// is a class. The view model therefore edits the caller's own object, not a copy.
        /// </summary>
        private readonly SegmentAdjustmentData m_data;

        public SegmentAdjustmentVM(SegmentAdjustmentData data)
        {
            m_data = data;
        }

        /// <summary>
        /// Every setter raises the notification even when the new value equals the old one, so
        /// bound controls may refresh without cause but never miss a change.
        /// </summary>
        public bool IsCheckDucts { get => m_data.IsCheckDucts; set { m_data.IsCheckDucts = value; OnPropertyChanged(); } }
        public bool IsCheckPipes { get => m_data.IsCheckPipes; set { m_data.IsCheckPipes = value; OnPropertyChanged(); } }
        public bool IsCheckCableTrays { get => m_data.IsCheckCableTrays; set { m_data.IsCheckCableTrays = value; OnPropertyChanged(); } }
        public bool IsCheckConduits { get => m_data.IsCheckConduits; set { m_data.IsCheckConduits = value; OnPropertyChanged(); } }

        public bool IsCheckedAlignment { get => m_data.IsCheckedAlignment; set { m_data.IsCheckedAlignment = value; OnPropertyChanged(); } }
        public AlignmentOptionEnum AlignmentOption { get => m_data.AlignmentOption; set { m_data.AlignmentOption = value; OnPropertyChanged(); } }
        public bool IsElevationChecked { get => m_data.IsElevationChecked; set { m_data.IsElevationChecked = value; OnPropertyChanged(); } }
        public double CustomizedHeight { get => m_data.CustomizedHeight; set { m_data.CustomizedHeight = value; OnPropertyChanged(); } }
        public bool IsWithInsulationChecked { get => m_data.IsWithInsulationChecked; set { m_data.IsWithInsulationChecked = value; OnPropertyChanged(); } }

        public bool IsCheckedSpacing { get => m_data.IsCheckedSpacing; set { m_data.IsCheckedSpacing = value; OnPropertyChanged(); } }
        public bool IsCenterToCenterChecked { get => m_data.IsCenterToCenterChecked; set { m_data.IsCenterToCenterChecked = value; OnPropertyChanged(); } }
        /// <summary>
        /// Both spacing values are kept as entered text; this class neither parses nor checks them.
        /// </summary>
        public string CenterToCenterValue { get => m_data.CenterToCenterValue; set { m_data.CenterToCenterValue = value; OnPropertyChanged(); } }
        public string EdgeToEdgeValue { get => m_data.EdgeToEdgeValue; set { m_data.EdgeToEdgeValue = value; OnPropertyChanged(); } }
        public bool IsRoundChecked { get => m_data.IsRoundChecked; set { m_data.IsRoundChecked = value; OnPropertyChanged(); } }
        public short RoundValue { get => m_data.RoundValue; set { m_data.RoundValue = value; OnPropertyChanged(); } }

        /// <summary>
        /// The window is closing: Escape ends the command's pending pick, and with the options unchanged the command
        /// ends.
        /// </summary>
        public void QuitView()
        {
            RevitRubberPick.SendESC(ESCPurpose.Manual);
        }
    }
}
