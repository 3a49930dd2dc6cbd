/*
 * View model for a dialog that adds a duct thickness entry for a shape and a diameter range. OK
 * checks the range and the thickness, rejects an exact shape/min/max match already in the
 * collection with a warning, and otherwise closes the dialog with DialogResult true.
 */
using BrabeRex;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Resources;
using System.Windows;
using System.Windows.Input;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class AddDuctThicknessVM : CBaseViewModel
    {
        private Window m_myWnd;
        private ObservableCollection<DuctThicknessData> m_existValueList;
        private uint m_MinDiameter;
        private uint m_MaxDiameter;
        public RelayCommand m_OKCommand;
        /// <summary>
        /// A new dictionary is built on each get, mapping 0 to round duct and 1 to rectangular
        /// duct, with localized labels.
        /// </summary>
        public IDictionary<int, string> ArrayShapeValue
        {
            get
            {
                ResourceManager appMgr = SHCommonSettings.SHResourceManager;

                return new Dictionary<int, string>
                {
                    {0,appMgr.GetString("UI_RoundDuct")},
                    {1,appMgr.GetString("UI_RectangularDuct")},
                };

            }
        }
        public int Shape
        {
            get
            {
                return m_Shape;
            }
            set
            {
                m_Shape = value;
                OnPropertyChanged("Shape");
            }
        }
        public uint MinDiameter
        {
            get
            {
                return m_MinDiameter;
            }
            set
            {
                m_MinDiameter = value;
                OnPropertyChanged("MinDiameter");
            }
        }
        public uint MaxDiameter
        {
            get
            {
                return m_MaxDiameter;
            }
            set
            {
                m_MaxDiameter = value;
                OnPropertyChanged("MaxDiameter");
            }
        }
        
        public double Thickness
        {
            get
            {
                return m_Thickness;
            }
            set
            {
                m_Thickness = value;
                OnPropertyChanged("Thickness");
            }
        }

        /// <summary>
        /// Shape 1 means the rectangular entry is preselected; thickness starts at 0.1.
        /// </summary>
        private int m_Shape = 1;
        private double m_Thickness = 0.1;
       
        public AddDuctThicknessVM(ObservableCollection<DuctThicknessData> existValueList, Window myWnd)
        {
            this.m_existValueList = existValueList;
            m_myWnd = myWnd;
            m_OKCommand = new RelayCommand((param) => this.OKBtn_Click());
        }

        public ICommand OKCommand
        {
            get
            {
                return m_OKCommand;
            }
        }

        public void OKBtn_Click()
        {
            // A zero maximum diameter or a thickness of zero or less closes nothing and shows no
            // message.
            if (MinDiameter < 0 || MaxDiameter <= 0 || Thickness <= 0)
            {
                return;
            }
            // Equal bounds are allowed; e.g. 100 to 100 passes, while 200 to 100 returns silently.
            if (MinDiameter>MaxDiameter)
            {
                return;
            }
            if (m_existValueList != null )
            {
                foreach(DuctThicknessData duct in m_existValueList)
                {
                    // Only an exact match on all three fields counts as a duplicate; e.g. an
                    // existing round 100–200 entry does not block a round 150–250 entry.
                    if (duct.Shape == Shape && duct.MinDiameter == MinDiameter && duct.MaxDiameter == MaxDiameter)
                    {
                        System.Resources.ResourceManager appMgr = SHCommonSettings.SHResourceManager;
                        System.Windows.Forms.MessageBox.Show(appMgr.GetString("UIElectricSizeDuplicated"), appMgr.GetString("UI_WaringTitle"));
                        return;
                    }
                }                    
            }
            m_myWnd.DialogResult = true;
            m_myWnd.Close();
        }

    }    
}
