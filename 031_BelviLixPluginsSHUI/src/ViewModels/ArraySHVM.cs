using System;
using System.Windows.Interop;
using BelviLix.Plugins.SH.UI.Views;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// The array dialog (one, kept open while supports are picked): the spacing and number of the
    /// copies, and whether they go across fittings.
    /// </summary>
    public class ArraySHVM : CBaseViewModel
    {
        /// <summary>The most copies one array makes.</summary>
        public const int MaxArrayNum = 1000;

        private static ArraySHVM s_instance;
        private ArraySH m_view;

        public static ArraySHVM getInstance() => s_instance ?? (s_instance = new ArraySHVM());

        public double ArrayOffset { get; set; } = 1000;

        public int ArrayNum { get; set; } = 1;

        public bool AcrossFittingsFlag { get; set; }

        /// <summary>A spacing of zero would put the copies on the support.</summary>
        public bool ArrayOffsetDataValid() => Math.Abs(ArrayOffset) > 1e-6;

        public bool ArrayNumDataValid() => ArrayNum >= 1 && ArrayNum <= MaxArrayNum;

        public void showUI(IntPtr hwnd)
        {
            if (m_view == null)
            {
                m_view = new ArraySH { DataContext = this };
                m_view.Closed += (s, e) => m_view = null;
            }
            if (hwnd != IntPtr.Zero)
                new WindowInteropHelper(m_view).Owner = hwnd;
            m_view.Show();
        }

        /// <summary>Puts the dialog at the host's place for modeless windows (its top, then its left, as the host gives them).</summary>
        public void adjustUIPos(double top, double left)
        {
            if (m_view == null)
                return;
            m_view.Top = top;
            m_view.Left = left;
        }

        public bool isUIVisible() => m_view != null && m_view.IsVisible;

        public void closeUI() => m_view?.Close();
    }
}
