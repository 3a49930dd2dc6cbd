// Own view (the part's windows were not in the first commit): the cloud sign-in window of the stress calculation.
using System.Windows;
using BrabeRex;
using BelviLix.Plugins.SH.UI.ViewModels;

namespace BelviLix.Plugins.SH.UI.Views
{
    /// <summary>
    /// Signs in through the cloud sign-in view model; after a successful sign-in the session's
    /// token and user name are those it stored.
    /// </summary>
    public partial class DalneNexLogin : Window
    {
        public DalneNexLogin()
        {
            Title = "DalneNexLogin";
            DataContext = new CloudCalculateLoginVM(this);
        }

        public string AuthID => SHCommonSettings.CloudTokenID;

        public string AuthUserName => SHCommonSettings.CloudUserName;
    }
}
