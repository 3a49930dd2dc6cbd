using System;
using System.Collections.Generic;
using System.Windows.Interop;
using BelviLix.Plugins.SH.UI.ViewModels;
using BelviLix.Plugins.SH.UI.Views;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// Opens the batch arrangement dialog for a service and hands the supports it placed back to
    /// the command, which installs them one by one (every placed support, in order).
    /// </summary>
    public class BatchArrangementDirector
    {
        private BatchArrangementSHVM m_viewModel;

        public List<SHInstance> InstalledSHInstance => m_viewModel.InstalledSHInstance;

        public List<MEPDataList> AllMEPDataList => m_viewModel.AllMEPDataList;

        public List<Point3D> AllInsertPoint => m_viewModel.AllInsertPoint;

        public bool IsIgnoreSelected => m_viewModel.IsIgnoreSelected;

        public bool showDialog(MEPModelData pipeData, Point3D outPipePt, IntPtr parentWnd)
        {
            XceedDeploymentLicense.SetLicense();
            m_viewModel = new BatchArrangementSHVM(pipeData, outPipePt);
            var view = new BatchArrangementSH { DataContext = m_viewModel };
            if (parentWnd != IntPtr.Zero)
                new WindowInteropHelper(view).Owner = parentWnd;
            return view.ShowDialog() == true;
        }

        /// <summary>Places the supports along the service as the dialog set them (see the view model).</summary>
        public int OnInstallSHInstance() => m_viewModel.OnInstallSHInstance();

        /// <summary>How many of the placed supports are to be installed: all of them.</summary>
        public int uiselectionCount() => InstalledSHInstance?.Count ?? 0;

        /// <summary>The index of the j-th support to install among those placed.</summary>
        public int selectionIndex(int j) => j;

        public bool CalculatedEverySH(MEPDataList meps, ref SHInstance sh, Point3D pickPt) => m_viewModel.CalculatedEverySH(meps, ref sh, pickPt);
    }
}
