/*
 * Drives PRM registration when the plugin starts. It decides whether the user must register, runs
 * the OAuth login window, validates the returned token against the user endpoint, and finally
 * obtains the activation service for the resulting Token. ManagePrmRegistration is the entry point
 * and must run before GetActivationService returns anything but null. The handler created in the
 * constructor supplies the URLs and the registration file check, and outcomes are shown through
 * modal CalculationError dialogs.
 */
using System;
using System.IO;
using System.Net;
using Autodesk.AutoCAD.ApplicationServices;
using JaldeMex.CustomerSoftware.IdqsFoundations.CS.Registration;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Views;

namespace JaldeMex.EAP.Plugin
{
    public class PrmRegistrationManager
    {
        private readonly string _appName;
        private readonly string _appVersion;
        private readonly string _appSlogan;
        private readonly PRMRegistrationHandler _registrationHandler;
        private IActivationService _activationService;

        private string _userName = "";
        /// <summary>
        /// Set only on the unregistered path, so the login success message appears once, for a
        /// first registration, and is cleared after it is shown.
        /// </summary>
        private bool _showRegistrationDialog = false;

        public string Token { get; set; }
        internal PrmRegistrationManager()
        {
            SetApplicationInformation(out _appName, out _appVersion, out _appSlogan);
            _registrationHandler = new PRMRegistrationHandler();
        }
        
        private static void SetApplicationInformation(out string appName, out string appVersion, out string appSlogan)
        {
            appName = "Auto";
            appVersion = "1";
            appSlogan = "g";
        }

        public bool IsRegistered()
        {
            // Flag PRM registration Yes/No
            return !LazySingleton<EAPSettings>.Instance.PRMRegistration.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) || _registrationHandler.IsUserRegistered();
        }

        public IActivationService GetActivationService()
        {
            return _activationService;
        }

        public void ManagePrmRegistration()
        {
            if (!_registrationHandler.IsUserRegistered())
            {
                // is not registered yet
                _showRegistrationDialog = true;
                // Shows the registration prompt first; if the user declines, it throws
                // InvalidLicenseException, which leaves this method before the activation service
                // is obtained.
                HandleRegistrationRequired();
                if (PRMRegistrationHandler.IsInternetAvailable())
                {
                    if (PluginManager.Instance.IsOkToRegistration)
                    {
                        UserLoginAndValidation(false);
                    }
                }
                else
                {
                    HandleNoInternetConnection();
                }
            }
            else
            {
                //it is registered
                if (PRMRegistrationHandler.IsInternetAvailable())
                {
                    UserLoginAndValidation(true);
                }
                else
                {
                    // A registered user who is offline still gets the resLetItPass resource string
                    // as Token, so the flow continues without a login.
                    Token = CompositeApplicationResource.resLetItPass;
                }   
            }

            // Token is null here when an unregistered user had no Internet, was not allowed to
            // register, or did not pass validation.
            _activationService = ActivationServices.Instance.GetActivationService(Token);
        }


        private void ShowLoginInfoDialog(string message)
        {
            // Login success dialog
            CalculationError loginWindow = new CalculationError(message, MsgType.Information, false, "Yes");
            loginWindow.txtTitle.Text = CompositeApplicationResource.resLoginSuccess;
            Application.ShowModalWindow(loginWindow);
        }


        private void UserLoginAndValidation(bool isUserRegistered)
        {
            OAuthWindow logInDialog = new OAuthWindow(_registrationHandler, isUserRegistered);
            Application.ShowModalWindow(logInDialog);
            // An empty token means the window closed without reaching the redirect, either through
            // the 30-second timeout for registered users or because the user closed it.
            if (!string.IsNullOrEmpty(logInDialog.AuthenticationToken))
            {
                // User is logged in; get the token; store user details
                if (ValidateUser(logInDialog.AuthenticationToken))
                    Token = logInDialog.AuthenticationToken;
                
                if (_showRegistrationDialog)
                {
                    ShowLoginInfoDialog(string.Format(CompositeApplicationResource.Msg_LoginSuccess, _userName));
                    _showRegistrationDialog = false;
                }
            }
            else
            {
                if (isUserRegistered)
                {
                    Token = CompositeApplicationResource.resLetItPass;
                }
                else
                {
                    ShowErrorDialog();
                }
            }
        }

        private void ShowErrorDialog()
        {
            CalculationError errorWindow = new CalculationError(CompositeApplicationResource.Msg_ValidationFailed,
                                                                MsgType.Information, false, "Yes");
            errorWindow.txtTitle.Text = CompositeApplicationResource.resValidationFailed;
            Application.ShowModalWindow(errorWindow);
        }

        private bool ValidateUser(string token)
        {
            try
            {
                WebRequest request = WebRequest.Create(_registrationHandler.OAuthUserUrl);
                // The raw token is sent as the Authorization header value with no scheme prefix.
                request.Headers.Add("Authorization", token);
                using(WebResponse response = request.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        string content = reader.ReadToEnd();
                        // StoreRegistration writes the profile into the registration file and
                        // returns the first name used in the success message.
                        _userName = _registrationHandler.StoreRegistration(content);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, whether in the request or in parsing, is reported only to the
                // console and turns into false.
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        private void HandleRegistrationRequired()
        {
            CalculationError registrationRequired = new CalculationError(CompositeApplicationResource.Msg_RegistrationRequired, MsgType.Information, false, "Yes");
            registrationRequired.txtTitle.Text = CompositeApplicationResource.resRegistrationRequired;
            registrationRequired.btnCancel.Visibility = System.Windows.Visibility.Visible;
            Application.ShowModalWindow(registrationRequired);
            if (!registrationRequired.isOk)
            {
                // isOk is set back to true on the dialog before the exception ends the
                // registration flow.
                registrationRequired.isOk = true;
                throw new InvalidLicenseException();
            }
        }

        private void HandleNoInternetConnection()
        {
            CalculationError noInternet = new CalculationError(CompositeApplicationResource.Msg_NoInternet, MsgType.Error, false, "Yes");
            noInternet.txtTitle.Text = CompositeApplicationResource.resNoInternet;
            Application.ShowModalWindow(noInternet);
        }
    }
}
