/*
 * Reads the command-line arguments into a solution, an issue filter, an admin flag, version
 * strings, a UI culture and a custom 2D path, stores them in Application.Current.Properties and
 * then opens the main UpdateItemsWPF window. If no four-character year argument starting with "20"
 * is given, McRev.FindCorrectMcRevVersionYear supplies both version values instead. Any exception
 * during this setup is shown in an ErrorDialogWPF, with stack details only when a registry Trace
 * value parses as true, and the application then shuts down.
 */
using System;
using System.Data;
using System.Windows;
using System.Globalization;
using System.Threading;
using System.Windows.Interop;
using System.Net;

using CheckForUpdates;
using CheckForUpdates.Views;
using CheckForUpdatesLib;

using Microsoft.Win32;

namespace CheckForUpdates
{
   /// <summary>
   /// Interaction logic for App.xaml
   /// </summary>
   public partial class App : Application
   {
      protected override void OnStartup(StartupEventArgs e)
      {
         // TLS 1.2 is selected before any window is created, so it applies to later web requests
         // made through ServicePointManager.
         ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

         base.OnStartup(e);

         string[] args = Environment.GetCommandLineArgs();
         for (int j = 0; j < args.Length; j++)
            Console.WriteLine("Arg[{0}] = [{1}]", j, args[j]);

         string solution = "all_solutions";
         string issue = "all_issues";
         string admin = "not_admin";
         string mcrevVersion = string.Empty;
         string revitVersion = string.Empty;
         string twoDPath = string.Empty;
         string cultureInfo = string.Empty;

         foreach (string commandLineArg in args)
         {
            // The first character of every argument is dropped, so "/mcrev" and "-mcrev" both
            // become "mcrev"; args[0], the executable path, is handled the same way and normally
            // matches nothing.
            string s = commandLineArg.Substring(1);

            // A year such as "/2023" gives s = "2023", firstTwo "20" and secondTwo "23"; "23"
            // converts, so s becomes mcrevVersion. A value like "20ab" fails conversion and falls
            // through to the remaining checks.
            if (s.Length == 4)
            {
               string firstTwo = s.Substring(0, 2);
               string secondTwo = s.Substring(2, 2);
               if (firstTwo.Equals("20"))
               {
                  try
                  {
                     _ = Convert.ToInt32(secondTwo);
                     mcrevVersion = s;
                     continue;
                  }
                  catch (Exception) { }
               }
            }
            // Prefixed values need at least one character after the prefix, e.g. "/CI:fi-FI" sets
            // cultureInfo to "fi-FI"; a bare "CI:" is not matched here.
            if (s.Length > 4)
            {
               string firstThree = s.Substring(0, 3);
               if (firstThree == "CI:")
               {
                  cultureInfo = s.Substring(3);
                  continue;
               }
               if (firstThree == "RV:")
               {
                  revitVersion = s.Substring(3);
                  continue;
               }
            }

            if (s == "mcaca" || s == "mcrev" || s == "mcbrx")
            {
               solution = s;
            }
            else
            if (s == "productdatabases" || s == "belvilixupdates" || s == "2dsymbols" || s == "localizations")
            {
               issue = s;
            }
            else
            {
               // These two checks are independent, and an argument of exactly "2DPATH:" sets an
               // empty path.
               if (s == "admin")
               {
                  admin = s;
               }
               if (s.Length >= 7 && s.Substring(0, 7) == "2DPATH:")
               {
                  twoDPath = s.Substring(7);
               }
            }
         }

         // Without a specific solution, any issue argument is discarded and all issues are
         // checked.
         if (solution == "all_solutions")
         {
            issue = "all_issues";
         }

         try
         {
            if (cultureInfo != string.Empty)
            {
               // An unknown culture name is ignored and the thread keeps its current UI culture.
               try
               {
                  Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureInfo);
               }
               catch { }
            }

            Application.Current.Properties["Solution"] = solution;
            Application.Current.Properties["Issue"] = issue;
            Application.Current.Properties["SelectedCultureInfo"] = cultureInfo;
            Application.Current.Properties["Admin"] = admin;
            Application.Current.Properties["RevitVersion"] = revitVersion;
            Application.Current.Properties["CustomTwoDPath"] = twoDPath;

            // When the version is looked up, the RevitVersion property set from an "RV:" argument
            // above is overwritten with the found value.
            if (mcrevVersion.Equals(string.Empty))
            {
               string foundMcrevVersion = string.Empty;
               string foundRevitVersion = string.Empty;
               McRev.FindCorrectMcRevVersionYear(ref foundMcrevVersion, ref foundRevitVersion);
               Application.Current.Properties["McrevVersion"] = foundMcrevVersion;
               Application.Current.Properties["RevitVersion"] = foundRevitVersion;
            }
            else
            {
               Application.Current.Properties["McrevVersion"] = mcrevVersion;
            }

            UpdateItemsWPF updateItemsWPF = new UpdateItemsWPF();
            updateItemsWPF.Show();
         }
         catch (Exception ex)
         {
            bool trace = false;

            // A missing key, a missing Trace value or text that is not "true"/"false" all leave
            // trace false.
            RegistryKey rkItems = Registry.CurrentUser.OpenSubKey("Software\\Welvidor Oy\\CheckForUpdates");
            if (rkItems != null)
            {
               try
               {
                  trace = bool.Parse((string)rkItems.GetValue("Trace"));
               }
               catch (Exception) { }
            }

            string m = ex.Message;
            string st = ex.StackTrace;
            string s = ex.Source;
            Exception ie = ex.InnerException;
            string iem = string.Empty;
            if (ie != null)
            {
               iem = ie.Message;
            }
            ErrorDialogWPF exErrorDialog = new ErrorDialogWPF();
            exErrorDialog.Topmost = true;
            exErrorDialog.AtTextBox.Text = DateTime.Now.ToString("dd.MM.yyyy  HH:mm:ss");
            if (trace)
            {
               // Full detail: message, stack trace, source and inner message, separated by blank
               // lines.
               exErrorDialog.MessagetextBlock.Text = m + "\r\n\n" + st + "\r\n\n" + s + "\r\n\n" + iem;
            }
            else
            {
               exErrorDialog.MessagetextBlock.Text = m;
            }
            exErrorDialog.ShowDialog();
            // The main window was not shown, so the application is ended once the error dialog is
            // closed.
            Application.Current.Shutdown();
         }
      }
   }
}
