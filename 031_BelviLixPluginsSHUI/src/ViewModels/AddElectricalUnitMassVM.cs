/*
 * View model for a dialog that adds an electrical tray size with its tray mass, filling rate and
 * cable data. OK checks that the values are positive and that the width/height pair is not already
 * listed, then closes the dialog with DialogResult true.
 */
using BrabeRex;
using System.Collections.Generic;
using System.Resources;
using System.Windows;
using System.Windows.Input;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class AddElectricalUnitMassVM : CBaseViewModel
    {
        private Window m_myWnd;
        /// <summary>
        /// Each pair holds an existing width as Key and height as Value.
        /// </summary>
        private List<KeyValuePair<int, int>> m_existValueList;
        /// <summary>
        /// Has no initializer, so it starts at 0; that value passes validation because only
        /// negative rates are rejected.
        /// </summary>
        private double m_FillingRate;
        public RelayCommand m_OKCommand;
        public int WidthValue
        {
            get
            {
                return m_WidthValue;
            }
            set
            {
                m_WidthValue = value;
                // WidthValue변경시 UI에 반영되도록 
                OnPropertyChanged("WidthValue");
            }
        }
        public int HeightValue
        {
            get
            {
                return m_HeightValue;
            }
            set
            {
                m_HeightValue = value;
                // HeightValue변경시 UI에 반영되도록 
                OnPropertyChanged("HeightValue");
            }
        }
        public double TrayUnitMass
        {
            get
            {
                return m_TrayUnitMass;
            }
            set
            {
                m_TrayUnitMass = value;
                OnPropertyChanged("TrayUnitMass");
            }
        }
        public double FillingRate
        {
            get
            {
                return m_FillingRate;
            }
            set
            {
                m_FillingRate = value;
                OnPropertyChanged("FillingRate");
            }
        }
        public double CableUnitMass
        {
            get
            {
                return m_CableUnitMass;
            }
            set
            {
                m_CableUnitMass = value;
                // CableUnitMass변경시 UI에 반영되도록 
                OnPropertyChanged("CableUnitMass");
            }
        }
        public double CableDiameter
        {
            get
            {
                return m_CableDiameter;
            }
            set
            {
                m_CableDiameter = value;
                // CableDiameter변경시 UI에 반영되도록 
                OnPropertyChanged("CableDiameter");
            }
        }
        /// <summary>
        /// These all start at 1, so the dialog opens with values that pass validation.
        /// </summary>
        private int m_WidthValue = 1;
        private int m_HeightValue = 1;
        private double m_TrayUnitMass = 1;
        private double m_CableUnitMass = 1;
        private double m_CableDiameter = 1;
       
        public AddElectricalUnitMassVM(List<KeyValuePair<int,int>> existValueList, Window myWnd)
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
            // Every value must be positive except FillingRate, which may be zero; a failing value
            // returns silently.
            if (WidthValue <= 0 || HeightValue <= 0 || FillingRate < 0  || CableDiameter <= 0 || CableUnitMass <= 0 || TrayUnitMass<= 0)
            {
                return;
            }
            if (m_existValueList != null )
            {
                foreach(KeyValuePair<int,int> keyValue in m_existValueList)
                {
                    // The pair must match in order; e.g. with existing (200, 100), width 200 and
                    // height 100 warns, but width 100 and height 200 is accepted.
                    if (keyValue.Key == WidthValue && keyValue.Value == HeightValue)
                    {
                        ResourceManager appMgr = SHCommonSettings.SHResourceManager;
                        System.Windows.Forms.MessageBox.Show(appMgr.GetString("UIElectricSizeDuplicated"), appMgr.GetString("UI_WaringTitle"));
                        return;
                    }
                }                    
            }
            // The window closes only after both checks pass, so a warning leaves the dialog open
            // for correction.
            m_myWnd.DialogResult = true;
            m_myWnd.Close();
        }

    }    
}
