/*
 * Keeps batch-arrangement inputs as bindable properties with preset defaults: a length plus a
 * width or DN each for ducts, pipes and Cabetray, three Acce widths and an ignore flag. Each
 * setter stores its value and calls OnPropertyChanged with the property's own name, with no range
 * check and no equality test. Window_Loaded centers the hosting window in the work area and keeps
 * a reference to it. When SHCommonSettings.SHResourceManager is null at construction, the
 * constructor returns before InitialDialog.
 */
using BelviLix.Plugins.SH.UI.ViewModels;
using BrabeRex;
using System.Collections.Generic;
using System.Windows;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class BatchArrangementSettingVM : CBaseViewModel
    {
        private Window m_installWnd;

        /// <summary>
        /// The three lengths default to 1000.
        /// </summary>
        private double m_dDuctLength = 1000;
        private double m_dPipeLength = 1000;
        private double m_dCabetrayLength = 1000;

        /// <summary>
        /// Ducts and Cabetray start with a width of 100, while pipes are sized by a DN that starts
        /// at 50.
        /// </summary>
        private double m_dDuctWidth = 100;
        private double m_dPipeDn = 50;
        private double m_dCabetrayWidth = 100;

        /// <summary>
        /// The Acce widths default to 200 for ducts and Cabetray and to 100 for pipes.
        /// </summary>
        private double m_dDuctAcceWidth = 200;
        private double m_dCabetrayAcceWidth = 200;
        private double m_dPipeAcceWidth = 100;

        /// <summary>
        /// Because this starts true, IsIgnoreSelected reads true until something sets it otherwise.
        /// </summary>
        bool m_isIgnore = true;
 
        private Dictionary<string, List<BrabeRex.SHInstance>> m_allClampSHInstaces = new Dictionary<string, List<SHInstance>>();
        private Dictionary<string, List<string>> m_allClampPipetypes = new Dictionary<string, List<string>>();

        public BatchArrangementSettingVM()
        {
            // With no resource manager the constructor stops here, but the field initializers have
            // already run, so every property still returns its default.
            if (BrabeRex.SHCommonSettings.SHResourceManager == null)
            {
                return;
            }
            InitialDialog();
        }


        private void InitialDialog()
        {

        }

        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A sender that is not a Window leaves the field null and skips the centering below.
            m_installWnd = sender as Window;
            Rect workArea = SystemParameters.WorkArea;
            if (m_installWnd != null)
            {
                // Each coordinate is half the leftover space; for example, a 1366 by 728 work area
                // and a 500 by 300 window give Left 433 and Top 214.
                m_installWnd.Left = (workArea.Width - m_installWnd.Width) / 2;
                m_installWnd.Top = (workArea.Height - m_installWnd.Height) / 2;
                m_installWnd.Activate();
            }
        }

        public double DuctAcceWidth
        {
            get
            {
                return m_dDuctAcceWidth;
            }
            set
            {
                m_dDuctAcceWidth = value;
                OnPropertyChanged("DuctAcceWidth");
            }
        }

        public double CabetrayAcceWidth
        {
            get
            {
                return m_dCabetrayAcceWidth;
            }
            set
            {
                m_dCabetrayAcceWidth = value;
                OnPropertyChanged("CabetrayAcceWidth");
            }
        }

        /// <summary>
        /// This property sits outside the Properties region but follows the same store-then-notify
        /// pattern as the others.
        /// </summary>
        public bool IsIgnoreSelected
        {
            get
            {
                return m_isIgnore;
            }
            set
            {
                m_isIgnore = value;
                OnPropertyChanged("IsIgnoreSelected");
            }
        }

        public double PipeAcceWidth
        {
            get
            {
                return m_dPipeAcceWidth;
            }
            set
            {
                m_dPipeAcceWidth = value;
                OnPropertyChanged("PipeAcceWidth");
            }
        }

        #region "Properties"

        public double DuctLength
        {
            get
            {
                return m_dDuctLength;
            }
            set
            {
                m_dDuctLength = value;
                OnPropertyChanged("DuctLength");
            }
        }

        public double DuctWidth
        {
            get
            {
                return m_dDuctWidth;
            }
            set
            {
                m_dDuctWidth = value;
                OnPropertyChanged("DuctWidth");
            }
        }

        public double PipeLength
        {
            get
            {
                return m_dPipeLength;
            }
            set
            {
                m_dPipeLength = value;
                OnPropertyChanged("PipeLength");
            }
        }

        public double PipeDn
        {
            get
            {
                return m_dPipeDn;
            }
            set
            {
                m_dPipeDn = value;
                OnPropertyChanged("PipeDn");
            }
        }

        public double CabetrayLength
        {
            get
            {
                return m_dCabetrayLength;
            }
            set
            {
                m_dCabetrayLength = value;
                OnPropertyChanged("CabetrayLength");
            }
        }

        public double CabetrayWidth
        {
            get
            {
                return m_dCabetrayWidth;
            }
            set
            {
                m_dCabetrayWidth = value;
                OnPropertyChanged("CabetrayWidth");
            }
        }

        #endregion
    }
}
