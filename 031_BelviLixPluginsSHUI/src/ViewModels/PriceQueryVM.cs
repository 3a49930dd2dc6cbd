/*
 * Holds contact details for a price query form, restoring them from a saved XML file on
 * construction and writing them back when the OK command executes. The OK command is enabled only
 * while the mail address passes IsEmail, and output joins all fields into a labeled multi-line
 * text.
 */
using System.Windows.Input;


namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class PriceQueryVM : CBaseViewModel
    {
        public string mailaddress { get; set; }
        public string name { get; set; }
        public string company { get; set; }
        public string tel { get; set; }
        public string QQ { get; set; }
        public string Skype { get; set; }
        public string note { get; set; }
        public string WarningString { get; set; }


        private RelayCommand m_OkCommand;

        private BelviLix.Plugins.SH.UI.XmlSerialization.ReportPriceQueryUIXml m_uiXml;
        public PriceQueryVM()
        {
            // Saved values load first; WarningString is read from the resources on every
            // construction.
            readDataFromXml();
            System.Resources.ResourceManager appResMgr = BrabeRex.SHCommonSettings.SHResourceManager;
            WarningString = appResMgr.GetString("UI_QueryPriceWarningString");
            m_OkCommand = new RelayCommand(
                param => this.OkCommandExecute(),
                param => this.CanOk()
                );

        }
        private void readDataFromXml()
        {
            m_uiXml = BelviLix.Plugins.SH.UI.XmlSerialization.ReportPriceQueryUIXmlUtility.ReadXml();

            // When ReadXml returns null all fields stay null until they are entered.
            if (m_uiXml != null)
            {
                mailaddress = m_uiXml.mailaddress;
                name = m_uiXml.name;
                company = m_uiXml.company;
                tel = m_uiXml.tel;
                QQ = m_uiXml.QQ;
                Skype = m_uiXml.Skype;
                note = m_uiXml.note;

            }
        }
        /// <summary>
        /// Reuses the loaded object when there is one, else creates a new one, then copies every
        /// field and writes the file.
        /// </summary>
        private void saveUItoXml()
        {
            if (m_uiXml == null)
            {
                m_uiXml = new BelviLix.Plugins.SH.UI.XmlSerialization.ReportPriceQueryUIXml();
            }
            m_uiXml.mailaddress = mailaddress;
            m_uiXml.name = name;
            m_uiXml.company = company;
            m_uiXml.tel = tel;
            m_uiXml.QQ = QQ;
            m_uiXml.Skype = Skype;
            m_uiXml.note = note;
            BelviLix.Plugins.SH.UI.XmlSerialization.ReportPriceQueryUIXmlUtility.WriteXml(m_uiXml);
        }
        public string output()
        {
            // Null fields appear as empty text after their labels, because string concatenation
            // treats null as empty; entries are separated by \n.
            return "E-Mail: " + mailaddress + "\nName: " + name + "\nCompany: " + company + "\nTel: " + tel + "\nQQ: " + QQ + "\nSkype: " + Skype + "\nNote: " + note;
        }


        public ICommand OkCommand
        {
            get { return m_OkCommand; }
        }
        public void OkCommandExecute()
        {
            saveUItoXml();
        }
        /// <summary>
        /// Null or empty fails; otherwise the whole string must match: a local part of word
        /// characters, hyphens and dots, an @, then either a bracketed dotted numeric prefix or one
        /// or more dot-terminated labels, ending in at least two letters or one to three digits,
        /// with an optional closing bracket.
        /// </summary>
        private bool IsEmail(string str_Email)
        {

            if (string.IsNullOrEmpty(str_Email))
            {
                return false;
            }

            return System.Text.RegularExpressions.Regex.IsMatch(str_Email, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$");
        }
        /// <summary>
        /// Used as the OK command's CanExecute, so OK stays disabled until the address matches.
        /// </summary>
        public bool CanOk()
        {
            return IsEmail(mailaddress);
        }
    }
}
