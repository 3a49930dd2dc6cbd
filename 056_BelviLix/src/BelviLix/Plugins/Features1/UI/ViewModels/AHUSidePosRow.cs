/*
 * Holds one row of checkbox state in a WPF view model: five checked flags, each paired with an
 * enabled flag. Every checked setter stores its value, raises PropertyChanged and then calls
 * CheckEvent, so one subscriber hears about a toggle in any of the five columns. The enabled
 * setters only raise PropertyChanged and do not call CheckEvent. All enabled flags start true and
 * all checked flags start false.
 */
using System;
using Welvidor.RevitAPI.View;
using Autodesk.Revit.DB;
using System.Windows;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// AHU + 4 checkbuttons
    /// </summary>
    public class AHUSidePosRow : CBaseViewModel
    {
        /// <summary>
        /// Public delegate field invoked with no arguments after any of the five checked values is
        /// set. It is called on every set, even when the new value equals the old one, and at most
        /// one handler chain is stored here.
        /// </summary>
        public CheckEventHandler CheckEvent;

        /// <summary>
        /// Object of the parameter 
        /// </summary>
        public bool IfCheckedColum1
        {
            get { return m_IfCheckedColum1;}
            set
            { 
                m_IfCheckedColum1 = value;
                OnPropertyChanged("IfCheckedColum1");
                // PropertyChanged is raised before CheckEvent, so the handler reads the value
                // already stored in the field.
                OnCheckUpdate();
            }
        }

        private bool m_IfCheckedColum1;
        /// <summary>
        /// Defaults to true, so a column's checkbox is enabled until the owner turns it off.
        /// </summary>
        private bool m_IfCheckedColum1Enabled = true;
        public bool IfCheckedColum1Enabled
        {
            get { return m_IfCheckedColum1Enabled; }
            set
            {
                m_IfCheckedColum1Enabled = value;
                OnPropertyChanged("IfCheckedColum1Enabled");
            }
        }

        public bool IfCheckedColum2
        {
            get { return m_IfCheckedColum2;}
            set
            {   m_IfCheckedColum2 = value;
                OnPropertyChanged("IfCheckedColum2");
                OnCheckUpdate();
            }
        }

        private bool m_IfCheckedColum2;
        private bool m_IfCheckedColum2Enabled = true;
        public bool IfCheckedColum2Enabled
        {
            get { return m_IfCheckedColum2Enabled; }
            set
            {
                m_IfCheckedColum2Enabled = value;
                OnPropertyChanged("IfCheckedColum2Enabled");
            }
        }

        public bool IfCheckedColum3
        {
            get { return m_IfCheckedColum3;}
            set
            {   m_IfCheckedColum3 = value;
                OnPropertyChanged("IfCheckedColum3");
                OnCheckUpdate();
            }
        }
        
        private bool m_IfCheckedColum3;
        private bool m_IfCheckedColum3Enabled = true;
        public bool IfCheckedColum3Enabled
        {
            get { return m_IfCheckedColum3Enabled; }
            set
            {
                m_IfCheckedColum3Enabled = value;
                OnPropertyChanged("IfCheckedColum3Enabled");
            }
        }

        public bool IfCheckedColum4
        {
            get { return m_IfCheckedColum4; }
            set
            { 
                m_IfCheckedColum4 = value;
                OnPropertyChanged("IfCheckedColum4");
                OnCheckUpdate();
            }
        }

        private bool m_IfCheckedColum4;
        private bool m_IfCheckedColum4Enabled = true;
        public bool IfCheckedColum4Enabled
        {
            get { return m_IfCheckedColum4Enabled; }
            set
            {
                m_IfCheckedColum4Enabled = value;
                OnPropertyChanged("IfCheckedColum4Enabled");
            }
        }

        public bool IfCheckedColum5
        {
            get { return m_IfCheckedColum5; }
            set
            {   m_IfCheckedColum5 = value;
                OnPropertyChanged("IfCheckedColum5");
                OnCheckUpdate();
            }
        }

        private bool m_IfCheckedColum5;
        private bool m_IfCheckedColum5Enabled = true;
        public bool IfCheckedColum5Enabled
        {
            get { return m_IfCheckedColum5Enabled; }
            set
            {
                m_IfCheckedColum5Enabled = value;
                OnPropertyChanged("IfCheckedColum5Enabled");
            }
        }

        /// <summary>
        /// With no subscriber this does nothing, so rows work before CheckEvent is assigned.
        /// </summary>
        private void OnCheckUpdate()
        {
            if (CheckEvent != null)
            { CheckEvent(); }
        }


    }



}
