/*
 * Wraps a search property model as a removable parameter box, exposing its display name, its sub
 * name and a delete command. The command can always run and passes the model to the DDeleteParam
 * delegate supplied by the owner.
 */
using BrowserControlLib.WPF.ViewModels;
using QProductBrowse.Properties;
using System.ComponentModel;

namespace QProductBrowse.QProductBrowserForm
{
    /* View model for a search parameter container given to the WPF view
    * */
    internal class CSearchParamContainerVM : CBaseViewModel
    {
        private ISearchPropertyModel m_Model;
        private RelayCommand m_DeleteCmd;
        private DDeleteParam m_DeleteParamDelegate;

        public ISearchPropertyModel Model { get => m_Model; set => m_Model = value; }

        public string Name => m_Model.SearchProp.DisplayName;
        public string SubName => m_Model.SearchProp.DisplaySubName;

        public System.Windows.Input.ICommand DeleteCmd { get => m_DeleteCmd; }


        public CSearchParamContainerVM(ISearchPropertyModel pModel, DDeleteParam pDeleteDelegate)
        {
            m_Model = pModel;
            m_DeleteParamDelegate = pDeleteDelegate;

            // Both lambdas ignore the command parameter; the model sent for deletion is whatever
            // Model holds when the command runs.
            m_DeleteCmd = new RelayCommand(
                param => this.DeleteCommandExecute(),
                param => this.AlwaysCanExecute()
            );

        }     

        private void DeleteCommandExecute()
        {
            m_DeleteParamDelegate(Model);
        }

        private bool AlwaysCanExecute()
        {
            return true;
        }
    }
}
