/*
 * Loads and saves selections by file path, reporting success, with a change event.
 */
using System;

namespace Welvidor.BelviLix.ViewModels
{
    public interface IRevSelectionApplicableVM
    {
        event EventHandler SelectionsChanged;

        bool LoadSelection(string selFilePath);
        bool SaveSelection(string selFilePath);
    }
}
