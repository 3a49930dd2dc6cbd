/*
 * CSizeParamVM edits a CSizeProperty through two CSizeDimension children: a width field and a
 * height-or-diameter field, both in millimetres. Each child calls UpdateModel whenever its value
 * is set, and UpdateModel copies both values into the model. The selected connection shape index
 * decides whether width is shown, which caption the second field gets and which shape value the
 * model stores. The model validates the two fields, while each dimension also rejects values of
 * zero or less while visible.
 */
using BrowserControlLib.WPF.ViewModels;
using QProductBrowse.Properties;
using System.Collections.Generic;

namespace QProductBrowse.QProductBrowserForm
{
    /* View model given to the WPF view
     * Handles logic for updating the size property model
     */
    internal class CSizeParamVM : CBaseViewModel
    {
        private CSizeProperty m_Model;
        private int m_SelectedIndex;
        private bool m_ShowDiameter = true;
        public CSizeParamVM(CSizeProperty pModel)
        {
            m_Model = pModel;
            // Both dimensions must exist before ShowDiameter or SelectedIndex is set below, since
            // those setters use them.
            Width = new CSizeDimension(Resources.Dimensions_Width, Units.Units_Millimeter_Short, this.UpdateModel);
            HeightOrDiameter = new CSizeDimension(Resources.Dimensions_Height, Units.Units_Millimeter_Short, this.UpdateModel);
            // Without connection shapes the caption becomes Height and SelectedIndex is never set,
            // so Width stays visible and the model's SelectedShape is left as it was.
            ShowDiameter = pModel.ConnectionShapes.Count > 0;

            if (pModel.ConnectionShapes.Count > 0)
            {
                SelectedIndex = 0;
            }
        }

        public bool ComboBoxVisible => m_Model.ConnectionShapes.Count > 0;
        public CSizeDimension Width { get; set; }
        public CSizeDimension HeightOrDiameter { get; set; }
        public List<string> ConnectionShapes => m_Model.ConnectionShapes;
        public int SelectedIndex
        {
            get => m_SelectedIndex;
            set
            {
                m_SelectedIndex = value;
                // Index 1 shows Width, captions the second field Height and stores shape 2; any
                // other index hides Width, shows Diameter and stores shape 1.
                Width.Visible = m_SelectedIndex == 1;
                ShowDiameter = !Width.Visible;
                int connsel = (ShowDiameter) ? 1 : 2;
                m_Model.SelectedShape = (ConnectionShape)connsel;
                OnPropertyChanged("SelectedIndex");
                // Re-raising Value makes the width field be checked again, since its rule depends
                // on Visible.
                Width.Refresh();  
            }
        }
        public bool ShowDiameter
        {
            get => m_ShowDiameter;
            set
            {
                m_ShowDiameter = value;
                if (m_ShowDiameter)
                    HeightOrDiameter.Caption = Resources.Dimensions_Diameter;
                else
                    HeightOrDiameter.Caption = Resources.Dimensions_Height;

                OnPropertyChanged("ShowDiameter");
            }
        }
        /// <summary>
        /// Both values are copied each time either dimension changes.
        /// </summary>
        public void UpdateModel()
        {
            m_Model.Width = Width.Value;
            m_Model.Height = HeightOrDiameter.Value;
        }

        /// <summary>
        /// Width and HeightOrDiameter are checked by the model, and its message is returned
        /// whatever the bool result.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            if (!(propertyName.Equals("Width") || propertyName.Equals("HeightOrDiameter")))
                return base.OnValidate(propertyName);

            string str; 
            bool isValid = m_Model.ValidateValues(out str);

            return str;
        }
    }

    /* View model for a single size dimension given to the WPF view
     * Updates the size property model through a delegate
     */
    internal class CSizeDimension : CBaseViewModel
    {
        private int m_Value = 0;
        private bool m_Visible = true;
        private string m_Caption = "";
        public CSizeDimension(string pCaption, string pUnit, DUpdateModel pUpdateModelDelegate)
        {
            Caption = pCaption;
            Unit = pUnit;
            UpdateModelDelegate = pUpdateModelDelegate;
        }

        // Delegates
        public DUpdateModel UpdateModelDelegate { get; set; }

        public int Value
        {
            get => m_Value;
            set
            {
                m_Value = value;
                // The model is updated before the change is announced; the delegate must be set,
                // as CSizeParamVM does in its constructor.
                UpdateModelDelegate();

                OnPropertyChanged("Value");
            }
        }

        public string Unit { get; set; }
        public bool Visible
        {
            get => m_Visible;
            set
            {
                m_Visible = value;
                OnPropertyChanged("Visible");
            }
        }
        public string Caption
        {
            get => m_Caption;
            set
            {
                m_Caption = value;
                OnPropertyChanged("Caption");
            }
        }
        public void Refresh()
        {
            OnPropertyChanged("Value");
        }

        protected override string OnValidate(string propertyName)
        {
            if (!propertyName.Equals("Value"))
                return base.OnValidate(propertyName);

            string msg = string.Empty;
            // A hidden dimension is always valid; a visible one still at its initial 0 shows
            // Search_Invalid_Value until a positive number is entered.
            if (Visible && Value <= 0)
                msg = Resources.Search_Invalid_Value;

            return msg;
        }
    }
}
