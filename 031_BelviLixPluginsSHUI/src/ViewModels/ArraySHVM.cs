using System;
using System.Windows;
using System.Windows.Interop;
using BelviLix.Plugins.SH.UI.Views;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// The array of supports' modeless window: how many copies, how far apart (mm) and whether
    /// the array goes on across fittings. One window at a time; the command picks while it shows.
    /// </summary>
    public class ArraySHVM : CBaseViewModel
    {
        /// <summary>The most copies one array places.</summary>
        public const ushort MaxArrayNum = 1000;

        private static ArraySHVM s_instance;
        private ArraySH m_window;
        private ushort m_arrayNum = 1;
        private double m_arrayOffset = 1000;
        private bool m_acrossFittingsFlag;

        public static ArraySHVM getInstance()
        {
            return s_instance ?? (s_instance = new ArraySHVM());
        }

        public ushort ArrayNum
        {
            get { return m_arrayNum; }
            set { m_arrayNum = value; OnPropertyChanged("ArrayNum"); }
        }

        public double ArrayOffset
        {
            get { return m_arrayOffset; }
            set { m_arrayOffset = value; OnPropertyChanged("ArrayOffset"); }
        }

        public bool AcrossFittingsFlag
        {
            get { return m_acrossFittingsFlag; }
            set { m_acrossFittingsFlag = value; OnPropertyChanged("AcrossFittingsFlag"); }
        }

        /// <summary>At least one copy, and no more than MaxArrayNum.</summary>
        public bool ArrayNumDataValid()
        {
            return m_arrayNum >= 1 && m_arrayNum <= MaxArrayNum;
        }

        /// <summary>The copies can't stand on top of each other.</summary>
        public bool ArrayOffsetDataValid()
        {
            return Math.Abs(m_arrayOffset) > 1e-6;
        }

        public void showUI(IntPtr parentWnd)
        {
            if (m_window == null)
            {
                m_window = new ArraySH { DataContext = this, Title = SHCommonSettings.SHResourceManager?.GetString("UI_ArraySHTitle") ?? "ArraySH" };
                m_window.Closed += (s, e) => m_window = null;
                if (parentWnd != IntPtr.Zero)
                    new WindowInteropHelper(m_window).Owner = parentWnd;
            }
            m_window.Show();
        }

        public bool isUIVisible()
        {
            return m_window != null && m_window.IsVisible;
        }

        public void closeUI()
        {
            m_window?.Close();
            m_window = null;
        }

        /// <summary>The window placed with its top and left where the host's view leaves room (GetModelessWindowPos).</summary>
        public void adjustUIPos(double top, double left)
        {
            if (m_window == null)
                return;
            m_window.Left = left;
            m_window.Top = top;
        }
    }
}
