/*
 * Holds the five most recent warning messages as bindable strings, with the newest in
 * FirstWarningTips. The constructor sets all five to empty. AddNewWarningMessage pushes each new
 * message in at the top, so the window shows a rolling list of the last five.
 */
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevBranchToolsWarningTipsVM : ModelessWindowVM
    {
        public string FirstWarningTips
        {
            get { return PropertyValue(() => FirstWarningTips); }
            set { SetPropertyValue(() => FirstWarningTips, value); }
        }

        public string SecondWarningTips
        {
            get { return PropertyValue(() => SecondWarningTips); }
            set { SetPropertyValue(() => SecondWarningTips, value); }
        }

        public string ThirdWarningTips
        {
            get { return PropertyValue(() => ThirdWarningTips); }
            set { SetPropertyValue(() => ThirdWarningTips, value); }
        }

        public string FourthWarningTips
        {
            get { return PropertyValue(() => FourthWarningTips); }
            set { SetPropertyValue(() => FourthWarningTips, value); }
        }

        public string FifthWarningTips
        {
            get { return PropertyValue(() => FifthWarningTips); }
            set { SetPropertyValue(() => FifthWarningTips, value); }
        }

        public CRevBranchToolsWarningTipsVM()
        {
            FirstWarningTips = string.Empty;
            SecondWarningTips = string.Empty;
            ThirdWarningTips = string.Empty;
            FourthWarningTips = string.Empty;
            FifthWarningTips = string.Empty;
        }

        public void AddNewWarningMessage(string warningTips)
        {
            // The shifts run from the oldest slot upward, so each value is copied before it is
            // overwritten, and the value in the fifth slot is dropped. For example, after adding
            // "A" through "F" in order, First holds "F" and Fifth holds "B".
            FifthWarningTips = FourthWarningTips;
            FourthWarningTips = ThirdWarningTips;
            ThirdWarningTips = SecondWarningTips;
            SecondWarningTips = FirstWarningTips;
            FirstWarningTips = warningTips;
        }
    }
}
