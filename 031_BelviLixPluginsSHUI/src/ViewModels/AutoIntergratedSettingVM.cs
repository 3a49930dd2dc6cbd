/*
 * Holds seven numeric settings as bindable properties with preset defaults. It centers its window
 * in the work area when that window loads, and exposes a command that opens the clamp installation
 * dialog modally. The window stored in Window_Loaded is shared state: OnClampBatchClicked uses it
 * as the dialog's owner, so ownership only takes effect once the load handler has run with a
 * Window sender. When SHCommonSettings.SHResourceManager is null at construction, setup stops
 * early and no command is created.
 */
using BelviLix.Plugins.SH.UI.ViewModels;
using BelviLix.Plugins.SH.UI.Views;
using System.Collections.Generic;
using System.Windows;
using BrabeRex;
using System.Windows.Input;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class AutoIntergratedSettingVM : CBaseViewModel
    {
        /// <summary>
        /// These starting values are returned by the properties until a binding or caller writes
        /// new ones, and the setters below enforce no range on them.
        /// </summary>
        private double m_dLT = 100;
        private double m_dRT = 100;
        private double m_dVT = 50;
        private double m_dLenArm = 25;
        private double m_dLenRod = 25;
        private double m_dCutWidth = 100;
        private double m_dCutDepth = 100;

        private RelayCommand m_ClampCommand;
        private Window m_installWnd;

        private Dictionary<string, List<BrabeRex.SHInstance>> m_allClampSHInstaces = new Dictionary<string, List<SHInstance>>();
        private Dictionary<string, List<string>> m_allClampPipetypes = new Dictionary<string, List<string>>();

        public AutoIntergratedSettingVM()
        {
            // This early return leaves m_ClampCommand null, so ClampSettingCmd then returns null.
            if (BrabeRex.SHCommonSettings.SHResourceManager == null)
            {
                return;
            }
            InitialDialog();
            m_ClampCommand = new RelayCommand(param => this.OnClampBatchClicked());
        }


        private void InitialDialog()
        {

        }

        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A sender that is not a Window leaves the field null, which skips the centering below
            // and leaves the clamp dialog without an owner.
            m_installWnd = sender as Window;
            Rect workArea = SystemParameters.WorkArea;
            if (m_installWnd != null)
            {
                // Only the work area's size is used, so the window lands halfway into the spare
                // space; for example, a 1920 by 1040 work area and a 600 by 400 window give Left
                // 660 and Top 320.
                m_installWnd.Left = (workArea.Width - m_installWnd.Width) / 2;
                m_installWnd.Top = (workArea.Height - m_installWnd.Height) / 2;
                m_installWnd.Activate();
            }
        }

        public void OnClampBatchClicked()
        {
            XceedDeploymentLicense.SetLicense();
            InstallClampSetting dlgSetting = new InstallClampSetting();

            List<string> allPipeNums = null;
            // The dialog's view model receives null for its first argument, a null pipe-number
            // list and the InstallClamp usage flag.
            InstallClampSettingVM  vmOpen = new InstallClampSettingVM(null, allPipeNums, SHUsageFlag.InstallClamp);
            if (m_installWnd != null)
            {
                dlgSetting.Owner = m_installWnd;
            }
            dlgSetting.DataContext = vmOpen;

            // ShowDialog blocks until the dialog closes and returns a nullable bool.
            var ret = dlgSetting.ShowDialog();

            // Only an explicit true clears the two maps, while false or null leaves them as they
            // were.
            if (ret != null && ret == true)
            {
                m_allClampSHInstaces.Clear();
                m_allClampPipetypes.Clear();
            }
        }

        public System.Windows.Input.ICommand ClampSettingCmd
        {
            get
            {
                return m_ClampCommand;
            }
        }

        #region "Properties"

        public double DistanceLT
        {
            get
            {
                return m_dLT;
            }
            set
            {
                // Every assignment calls OnPropertyChanged, even when the value is unchanged, and
                // the other six properties follow the same pattern.
                m_dLT = value;
                OnPropertyChanged("DistanceLT");
            }
        }

        public double DistanceRT
        {
            get
            {
                return m_dRT;
            }
            set
            {
                m_dRT = value;
                OnPropertyChanged("DistanceRT");
            }
        }

        public double DistanceVT
        {
            get
            {
                return m_dVT;
            }
            set
            {
                m_dVT = value;
                OnPropertyChanged("DistanceVT");
            }
        }

        public double LengthCrossArm
        {
            get
            {
                return m_dLenArm;
            }
            set
            {
                m_dLenArm = value;
                OnPropertyChanged("LengthCrossArm");
            }
        }

        public double LengthVerticalRod
        {
            get
            {
                return m_dLenRod;
            }
            set
            {
                m_dLenRod = value;
                OnPropertyChanged("LengthVerticalRod");
            }
        }

        public double CuttingWidth
        {
            get
            {
                return m_dCutWidth;
            }
            set
            {
                m_dCutWidth = value;
                OnPropertyChanged("CuttingWidth");
            }
        }

        public double CuttingDepth
        {
            get
            {
                return m_dCutDepth;
            }
            set
            {
                m_dCutDepth = value;
                OnPropertyChanged("CuttingDepth");
            }
        }


        #endregion
    }
}
