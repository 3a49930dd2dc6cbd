/*
 * Handles the help-related ribbon commands. It opens the help file, About, license and
 * improvement-program dialogs, and starts the support and survey links read from application
 * settings. Only Call_ImprovementProgram keeps state across calls. It reads the "Yes"/"No" setting
 * from the EAPSettings singleton and saves it back only when the user confirms a change.
 */
using Autodesk.AutoCAD.ApplicationServices;
using JaldeMex.EAP.Plugin.Properties;
using JaldeMex.EAP.Plugin.ViewModels;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.IO;
using System.Diagnostics;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.Plugin.Ribbon.Ecodial
{
    /// <summary>
    /// Defines the <see cref="EcodialHelp" />
    /// </summary>
    internal class EcodialHelp
    {
        /// <summary>
        /// Message shown after a changed improvement-program choice has been saved.
        /// </summary>
        static readonly string changesMadeToImprovementProgramSettingsIsSuccessful = "Changes made to improvement program settings is successful";
        /// <summary>
        /// Gets or sets the EcodialRibbon
        /// </summary>
        private EcodialPanel EcodialRibbon { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcodialHelp"/> class.
        /// </summary>
        /// <param name="er">The <see cref="EcodialPanel"/></param>
        public EcodialHelp(EcodialPanel er)
        {
            // Used to reach the ribbon's error and information message methods.
            EcodialRibbon = er;
        }

        /// <summary>
        /// The Call_Help
        /// </summary>
        internal void Call_Help()
        {
            string helpFullPath5 = PathFinder.Instance.HelpFilePath;
            // Process.Start receives the help file path rather than an executable.
            Process.Start(helpFullPath5);
        }

        /// <summary>
        /// The Call_About
        /// </summary>
        public void Call_About()
        {
            About about = new About();
            about.DataContext = new AboutViewModel();
            // Shown modally through AutoCAD, so the About window blocks the editor until it
            // closes.
            Application.ShowModalWindow(about);
        }

        /// <summary>
        /// The Call_LicenseAgreement
        /// </summary>
        internal void Call_LicenseAgreement()
        {
            LicenseAgreement licenseAgreement = new LicenseAgreement();
            // Shown non-modally, so this method returns while the license window stays open.
            licenseAgreement.Show();
        }

        /// <summary>
        /// The Call_ImprovementProgram
        /// </summary>
        internal void Call_ImprovementProgram()
        {
            string improvementProgramPath = PathFinder.Instance.ImprovementProgramPath;

            // A missing settings file stops the command with an error message, before any dialog
            // opens.
            if (!File.Exists(improvementProgramPath))
            {
                // file does not exist
                string msg = string.Format("{0} file does not exist!", improvementProgramPath);
                EcodialRibbon.Ribbon.ShowErrorMessage(msg, MsgType.Error);
                return;
            }
                
            ImprovementProgramView improvementProgramView = new ImprovementProgramView();
            // Any value other than "Yes", compared case-insensitively, counts as disabled, so
            // "yes" or "YES" enables it while "No" or other text disables it.
            bool isImprovementProgramEnabled = LazySingleton<Helpers.EAPSettings>.Instance.ImprovementProgram.Equals("Yes", StringComparison.InvariantCultureIgnoreCase)?true:false;
            improvementProgramView.ImprovementProgramEnabled = isImprovementProgramEnabled;

            improvementProgramView.ShowDialog();
            // DialogResult is read as a nullable bool; the setting is saved only when the dialog
            // returns true and the checkbox differs from the starting value, so confirming without
            // a change writes nothing.
            if ((improvementProgramView.DialogResult.Value) && (isImprovementProgramEnabled != improvementProgramView.ImprovementProgramEnabled))
            {
                LazySingleton<Helpers.EAPSettings>.Instance.ImprovementProgram = improvementProgramView.ImprovementProgramEnabled ? "Yes" : "No";
                // Save runs after the new "Yes"/"No" value is assigned, so that value is what gets
                // persisted.
                LazySingleton<Helpers.EAPSettings>.Instance.Save();
                string msg = changesMadeToImprovementProgramSettingsIsSuccessful;
                EcodialRibbon.Ribbon.ShowInformationMessage(msg, MsgType.Information);
            }
        }

        /// <summary>
        /// The Call_ContactSupport
        /// </summary>
        internal void Call_ContactSupport()
        {
            // The support URL comes from Settings.Default and is opened through ProcessStartInfo.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Settings.Default.CustomerSupportUrl));
        }

        /// <summary>
        /// The Call_TakeSurvery
        /// </summary>
        internal void Call_TakeSurvery()
        {
            // Works like Call_ContactSupport, but uses the TakeSurveryUrl setting.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Settings.Default.TakeSurveryUrl));
        }
    }
}
