using System;
using System.Collections.Generic;
using System.Windows.Interop;
using BelviLix.Plugins.SH.UI.ViewModels;
using BelviLix.Plugins.SH.UI.Views;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// The batch arrangement dialog: the sample support and the arrangement settings; after it is
    /// accepted, the supports to place along the services (one per position) come from its view
    /// model, each recalculated where it goes.
    /// </summary>
    public class BatchArrangementDirector
    {
        private BatchArrangementSHVM m_viewModel;

        public bool showDialog(MEPModelData pipeData, Point3D pipeDir, IntPtr parentWnd)
        {
            m_viewModel = new BatchArrangementSHVM(pipeData, pipeDir);
            var window = new BatchArrangementSH { DataContext = m_viewModel };
            window.Loaded += m_viewModel.Window_Loaded;
            if (parentWnd != IntPtr.Zero)
                new WindowInteropHelper(window).Owner = parentWnd;
            return window.ShowDialog() == true;
        }

        /// <summary>The supports, services and positions of the arrangement computed from the accepted settings.</summary>
        public int OnInstallSHInstance()
        {
            return m_viewModel.OnInstallSHInstance();
        }

        public List<SHInstance> InstalledSHInstance => m_viewModel.InstalledSHInstance;

        public List<MEPDataList> AllMEPDataList => m_viewModel.m_AllMEPDataList;

        public List<Point3D> AllInsertPoint => m_viewModel.m_AllInsertPoint;

        public bool IsIgnoreSelected => m_viewModel.IsIgnoreSelected;

        public bool CalculatedEverySH(MEPDataList meps, ref SHInstance sh, Point3D at)
        {
            return m_viewModel.CalculatedEverySH(meps, ref sh, at);
        }

        /// <summary>How many supports are placed: every computed position, in order.</summary>
        public int uiselectionCount()
        {
            return InstalledSHInstance == null ? 0 : InstalledSHInstance.Count;
        }

        public int selectionIndex(int j)
        {
            return j;
        }
    }
}
