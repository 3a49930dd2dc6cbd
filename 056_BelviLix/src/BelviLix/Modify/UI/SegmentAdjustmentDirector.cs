/*
 * Opens and closes the modeless segment adjustment window around one static settings object shared
 * by every director. The first director constructed loads that object through SerializationUtil.
 * Each showModeless wraps the same object in a new view model, and closeModeless writes it back
 * before closing the window.
 */
using BelviLix.Modify.UI.Serialization;
using BelviLix.Modify.UI.ViewModels;
using BelviLix.Modify.UI.Views;
namespace BelviLix.Modify.UI
{
    public class SegmentAdjustmentDirector
    {
        private SegmentAdjustmentVM m_viewModel;
        private SegmentAdjustmentV m_frameUI;
        /// <summary>
        /// Static, so edits survive between windows; it is loaded only while still null.
        /// </summary>
        public static SegmentAdjustmentData segmentAdjustmentData;

        public SegmentAdjustmentDirector()
        {
            if(segmentAdjustmentData == null)
            {
                SerializationUtil.Instance.Deserialize(out SegmentAdjustmentData adjustmentData);
                segmentAdjustmentData = adjustmentData;
            }
        }

        public void showModeless(double topPos, double leftPos)
        {
            m_frameUI = new SegmentAdjustmentV();

            m_viewModel = new SegmentAdjustmentVM(segmentAdjustmentData);
            m_frameUI.DataContext = m_viewModel;

            m_frameUI.Top = topPos;
            m_frameUI.Left = leftPos;
            m_frameUI.Show();
            m_frameUI.Activate();
        }

        public void closeModeless()
        {
            // Saved first, even when no window was ever shown.
            SerializationUtil.Instance.Serialize(segmentAdjustmentData);

            if (m_frameUI != null)
            {
                m_frameUI.Close();
            }
        }
    }
}
