/*
 * Three dialog windows whose OK buttons close them; the error dialog also adds a fixed prefix to
 * its title.
 */
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace CheckForUpdates.Views
{
   public partial class ErrorDialogWPF : Window
   {
      public ErrorDialogWPF()
      {
         InitializeComponent();

         // The file version is read from the running assembly's file on disk.
         FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
         int major = version.FileMajorPart;
         int minor = version.FileMinorPart;

         // The fixed text and run of spaces are placed before whatever title the XAML assigned, so
         // the XAML title appears further along the title bar.
         this.Title = "Check for Updates" + "                                                           " + Title;
      }

      private void OkButton_Click(object sender, RoutedEventArgs e)
      {
         Close();
      }
   }

   public partial class ErrorListDialogWPF : Window
   {
      public ErrorListDialogWPF()
      {
         InitializeComponent();
      }

      private void OkButton_Click(object sender, RoutedEventArgs e)
      {
         Close();
      }
   }

   public partial class DownloadResultDialogWPF : Window
   {
      public DownloadResultDialogWPF()
      {
         InitializeComponent();
      }

      private void OkButton_Click(object sender, RoutedEventArgs e)
      {
         Close();
      }
   }
}
