using System;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// A message about a value the editor rejected.
    /// </summary>
    public class ValidationEventArgs : EventArgs
    {
        public ValidationEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
