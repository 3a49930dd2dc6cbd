using System;
using System.Collections.Generic;

namespace JaldeMex.EAP.Plugin.Views
{
    /// <summary>
    /// This interface is implemented by editors that contain hyperlinks.
    /// </summary>
    internal interface IHyperlinkEditor
    {
        /// <summary>
        /// Dictionary with hyperlink value in property definition as keys and functions that represents the execution for each link
        /// </summary>
        Dictionary<string, Action> GetHyperlinkDelegates();
    }
}
