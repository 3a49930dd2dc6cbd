/*
 * Backs a sign-in window: LoginCommand sends the bound account and password to
 * SHAccount.PrivateDBFromServer. A successful result is copied into the shared SHCommonSettings
 * state, the credentials are saved if RememberChecked is set, and the dialog closes with a true
 * result. A failure marks the session as logged out and shows a localized warning. Any failure
 * other than a network error also opens the login page address in the system's default handler.
 * The window passed to the constructor is the one that gets closed.
 */
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using System.Resources;
using System.Collections.Generic;
using System.Windows.Forms;

using BelviLix.Cloud.Account.Client;

using ZalveZo;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class CloudCalculateLoginVM : CBaseViewModel
    {
        /// <summary>
        /// Static, so it can be read without an instance; LoginCommandExecute uses it to open the
        /// login page after a failed sign-in.
        /// </summary>
        public static string MCAuthLoginApiBase
        {
            get { return "https://authentication.accounts.example/account/login";}
        }

        public string MCAuthSignupApiBase 
        {
            get { return "https://registration.accounts.example/register/registrationdata"; }
        }


        #region   Member

        private string m_AccountStr = "";

        private string m_PasswordStr = "";

        private RelayCommand m_LoginCommand;

        /// <summary>
        /// Window given to the constructor; LoginCommandExecute sets its result and closes it after
        /// a successful sign-in.
        /// </summary>
        private Window m_myWnd;

        private string m_aboutTooltip = null;

        #endregion

        #region   Constructors

        /// <summary>
        /// Defaults the remember option to on, so credentials are saved unless the user clears it
        /// before signing in.
        /// </summary>
        public CloudCalculateLoginVM(Window myWnd)
        {
            m_myWnd = myWnd;
            RememberChecked = true;
            InitCommands();
        }

        #endregion

        #region   Properties

        /// <summary>
        /// account
        /// </summary>
        public string AccountStr
        {
            get
            {
                return m_AccountStr;
            }
            set
            {
                m_AccountStr = value;
                OnPropertyChanged("AccountStr");
            }
        }

        /// <summary>
        /// password
        /// </summary>
        public string PasswordStr
        {
            get
            {
                return m_PasswordStr;
            }
            set
            {
                m_PasswordStr = value;
                OnPropertyChanged("PasswordStr");
            }
        }

        /// <summary>
        /// Remember checkbox
        /// </summary>
        public bool RememberChecked
        {
            // Auto property that raises no change notification, so values set from code after
            // binding do not reach the view.
            get;
            set;
        }

        public string AboutTooltip
        {
            get
            {
                // Looked up once and cached. If the resource lookup returns null, the field stays
                // null and the lookup repeats on the next read.
                if (m_aboutTooltip == null)
                {
                    ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
                    m_aboutTooltip = resourceManager.GetString("UI_CloudAboutToolTip");
                }

                return m_aboutTooltip;
            }
        }

        #endregion

        #region   Commands

        public ICommand LoginCommand
        {
            get
            {
                return m_LoginCommand;
            }
        }

        #endregion

        #region Public functions

        /// <summary>
        /// 初始化   
        /// </summary>
        private void InitCommands()
        {
            //login 
            m_LoginCommand = new RelayCommand(param => this.LoginCommandExecute(),
                                      param => this.CanRestore());
        }

        /// <summary>
        /// Always true, so LoginCommand stays enabled even when the account or password is empty.
        /// </summary>
        public bool CanRestore()
        {
            return true;
        }

        public void LoginCommandExecute()
        {
            ResourceManager resMan = SHCommonSettings.SHResourceManager;

            List<string> manufacturerCodes = new List<string>();
            bool isPrivate;
            string userID = null;
            string sESessionToken = null;

            // The call fills manufacturerCodes and the three out values; they are only used when
            // it reports Success.
            ResponseStatus res = SHAccount.PrivateDBFromServer(AccountStr, PasswordStr, manufacturerCodes, out isPrivate, out userID, out sESessionToken);
            if (res == ResponseStatus.Success)
            {
                // Process-wide settings, so any code reading SHCommonSettings afterwards sees this
                // user, token and the authorized manufacturer codes.
                SHCommonSettings.ManuCodeAuthorized = manufacturerCodes;
                SHCommonSettings.IsLogIn = true;
                SHCommonSettings.SupportUploadCloud = isPrivate;
                SHCommonSettings.CloudUserID = userID;
                SHCommonSettings.CloudTokenID = sESessionToken;
                SHCommonSettings.CloudUserName = AccountStr;

                if (RememberChecked)
                {
                    // Saved together with the machine hash from SHTelemetrySettings.
                    SHAccount.Serialize(new SHAccount(SHTelemetrySettings.sMACHashCode, AccountStr, PasswordStr));
                }

                // Setting DialogResult only works on a window shown with ShowDialog, and WPF
                // throws otherwise; setting it already ends the dialog, and Close follows it.
                m_myWnd.DialogResult = true;
                m_myWnd.Close();
            }
            else
            {
                // Only this flag is reset; the other cloud settings keep whatever values they held
                // before.
                SHCommonSettings.IsLogIn = false;

                if (res == ResponseStatus.NetworkError)
                {
                    System.Windows.Forms.MessageBox.Show
                      (resMan.GetString("Warning_NetworkConnectionError"),
                      resMan.GetString("UI_WaringTitle"));
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show
                     (resMan.GetString("UI_LoginFailed"),
                       resMan.GetString("UI_WaringTitle"));

                    // Runs after the user dismisses the modal message box, and opens the login
                    // page address with its default handler.
                    ProcessStartInfo loginUrl = new ProcessStartInfo(MCAuthLoginApiBase);
                    Process.Start(loginUrl);
                }
            }
        }
        #endregion
    }
}
