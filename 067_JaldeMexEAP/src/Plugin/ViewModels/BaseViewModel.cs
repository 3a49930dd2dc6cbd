using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using JaldeMex.EAP.Plugin.Views;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    /// <summary>
    /// Base of the plug-in's view models: tells the view when a property changes, and tells the user (alert
    /// dialog, command line).
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets the field and tells the view, when the value differs.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        internal void ShowErrorMessage(string message, MsgType msgType = MsgType.Error)
        {
            Application.ShowAlertDialog(message);
        }

        /// <summary>The alert dialog has one button, so a caller's cancel flag and button text are not shown.</summary>
        internal void ShowInformationMessage(string message, MsgType msgType = MsgType.Information, bool showCancel = false, string okText = null)
        {
            Application.ShowAlertDialog(message);
        }

        /// <summary>
        /// Writes to the command line of the active drawing.
        /// </summary>
        internal void LogToConsole(string message)
        {
            var document = Application.DocumentManager.MdiActiveDocument;
            if (document != null)
            {
                document.Editor.WriteMessage(message);
            }
        }
    }
}
