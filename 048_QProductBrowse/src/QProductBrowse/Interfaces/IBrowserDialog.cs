using System;

namespace QProductBrowse.Interfaces
{
    /// <summary>
    /// The product browser dialog; settingsUpdated tells the browser that the user changed the settings.
    /// </summary>
    public interface IBrowserDialog
    {
        event Action settingsUpdated;

        bool showDialog(CBrowseSettings settings);
    }
}
