using System.Collections.Generic;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// One row of the batch stress calculation: a group of merged supports (Father) or one support
    /// of it, with the view model that calculated it and the result text shown.
    /// </summary>
    class SHCalculateInfo : CBaseViewModel
    {
        private string m_calResult;

        public SHInstance SH { get; set; }

        public SHStressCalculateVM SHCalculateVM { get; set; }

        public SHCalculateInfo Father { get; set; }

        public List<SHCalculateInfo> Children { get; } = new List<SHCalculateInfo>();

        /// <summary>Whether this is the first support of its group (the one the group's sizes come from).</summary>
        public bool IsFirstChild => Father != null && Father.Children.Count > 0 && Father.Children[0] == this;

        public string CalResult
        {
            get { return m_calResult; }
            set { m_calResult = value; OnPropertyChanged("CalResult"); }
        }
    }
}
