/*
 * Shows a message window with an icon, a heading, the message text and one or two buttons, and
 * records the user's choice. Each constructor stores the message and hooks Loaded. The
 * parameterless constructor takes its message from PluginManager.Error_Msg. Positioning, icon and
 * texts are therefore applied only once the window has loaded. The OK and Cancel handlers write
 * IsOkToRegistration and IsOkToUpdate on the shared PluginManager.Instance, which is where callers
 * read the outcome; the close button instead clears the public isOk field.
 */
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Plugin.Resources;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class CalculationError : Window
    {
        private readonly string _message;
        private MsgType _type;
        private String _heading = "Alert Window";
        /// <summary>
        /// Starts true and is cleared only by the close button, so a caller can tell a close apart
        /// from the other exits.
        /// </summary>
        public bool isOk = true;

        public CalculationError(string message, MsgType type, bool isOkCancelRequired = false, string btnContent = "Yes")
        {
            InitializeComponent();
            _message = message;
            _type = type;
            // With the flag set, Cancel appears labelled No, pairing with the OK button's default
            // Yes; for Information and Error types the Loaded handler later replaces the OK text
            // with the localized OK.
            if (isOkCancelRequired) {
                btnCancel.Content = "No";
                btnCancel.Visibility = Visibility.Visible;
            }
            btnOk.Content = btnContent;
            Loaded += CalculationError_Loaded;
        }

        public CalculationError(string message, MsgType type, string heading)
        {
            InitializeComponent();
            _message = message;
            _type = type;
            _heading = heading;
            Loaded += CalculationError_Loaded;
        }

        public CalculationError(string message)
        {
            InitializeComponent();
            _message = message;
            Loaded += CalculationError_Loaded;
        }

        public CalculationError()
        {
            InitializeComponent();
            _message = PluginManager.Error_Msg;
            this.Loaded += CalculationError_Loaded;
        }
        
        private void CalculationError_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Centers the window in the work area: a 1920-wide area and a 400-wide window give
                // Left = 960 - 200 = 760.
                Rect rect = SystemParameters.WorkArea;
                Left= (rect.Width / 2 - this.Width / 2);
                Top= (rect.Height / 2 - this.Height / 2);
                // Plain messages get no icon.
                if (_type != MsgType.Plain)
                {
                    SetImagepath();
                }
                if (_type == MsgType.Information)
                {
                    txtTitle.Text = "Information";
                    btnOk.Content = UIResources.txtOK;
                }
                else if (_type == MsgType.Question)
                {
                    txtTitle.Text = "Ecodial Plugin";
                }
                else if (_type == MsgType.Error)
                {
                    btnOk.Content = UIResources.txtOK;
                }
                Msg_Error.Text = _message;
                txtTitle.Text = _heading;
                // Either of these two messages forces the localized OK text onto the button,
                // whatever the type.
                if (PluginManager.Error_Msg == "The selected file is being used by another application.\nPlease close the file to continue" || _message == CompositeApplicationResource.Msg_RegistrationRequired)
                {
                    btnOk.Content = UIResources.txtOK;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Loads the icon from a pack URI into this assembly's Images resources, choosing the file
        /// by _type. BeginInit and EndInit bracket the setting of UriSource, and any exception from
        /// EndInit is caught and shown by the Loaded handler.
        /// </summary>
        private void SetImagepath()
        {
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            if (_type==MsgType.Error)
            {
                bmp.UriSource = new Uri("pack://application:,,,/JaldeMex.EAP.Plugin;component/Images/error.png");
            }
            else if (_type == MsgType.Information)
            {
                bmp.UriSource = new Uri("pack://application:,,,/JaldeMex.EAP.Plugin;component/Images/info.png");
            }
            else if (_type == MsgType.Warning)
            {
                bmp.UriSource = new Uri("pack://application:,,,/JaldeMex.EAP.Plugin;component/Images/warning.png");
            }
            else if (_type == MsgType.Question)
            {
                bmp.UriSource = new Uri("pack://application:,,,/JaldeMex.EAP.Plugin;component/Images/Question.png");
            }
            bmp.EndInit();
            mark.Source = bmp;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            isOk = false;
            Window window = Window.GetWindow(this);
            window.Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            PluginManager.Instance.IsOkToRegistration = true;
            // Setting DialogResult closes a window opened with ShowDialog; the two flags are what
            // other code reads afterward.
            DialogResult = true;
            PluginManager.Instance.IsOkToUpdate = true;
        }

        private void Window_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        /// <summary>
        /// Clears both shared flags before closing, so a No answer cancels both registration and
        /// update.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            PluginManager.Instance.IsOkToRegistration = false;
            PluginManager.Instance.IsOkToUpdate = false;
            Close();
        }
    }
}
