using System;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Adds or renames a label; OK asks the label check given by the label manager.
    /// </summary>
    public class CRevLabelItemEditDlgVM : CRevStringValueEditDlgVM
    {
        public CRevLabelItemEditDlgVM(Func<string, bool, bool> labelCheck) : base(labelCheck)
        {
        }
    }
}
