/*
 * Wizard page that shows where the project's dataset comes from and offers buttons that post
 * BelviLix add-in commands for options, modifying and managing datasets. SetDatasetSource reads
 * the document's dataset reference and fills DatasetSource, IsConnected and InternalDataset. It
 * runs on InitData, on Refresh and right after the manage command is posted. The page holds no
 * editable state, so its button status, apply and undo methods change nothing.
 */
using System.Collections.Generic;
using Autodesk.Revit.UI;
using SelvaLin;
using BelviLix.Plugins.Features1.UI.ViewModels;
using BelviLix.Plugins.Features1.UI.Models;
using System.Windows.Input;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// First page in the wizard's order; NextVm in ProjectWizardVm uses Order to step between
    /// pages.
    /// </summary>
    [ProjectWizardVm(Name = "BelviLix Settings", Order = 1, StyleName = "BelviLixSettingStyle",IsApplyButtonVisibile = false)]
    class BelviLixSettingVM : ProjectWizardBaseVm
    {
        public RelayCommand m_onBelviLixSettingsCommand;
        public RelayCommand m_onManageDatasetCommand;
        private RelayCommand m_onModifyDatasetCommand;

        /// <summary>
        /// Backing fields for the three bound properties that SetDatasetSource fills; their setters
        /// raise change notification by string name.
        /// </summary>
        private string m_strDatasetSource;
        private bool isConnected;
        private bool isInternalDataset;

        public BelviLixSettingVM()
        {
            initCommandData();
        }

        /// <summary>
        /// All three commands ignore their parameter and post a BelviLix add-in command by name.
        /// </summary>
        private void initCommandData()
        {
            m_onBelviLixSettingsCommand = new RelayCommand((param) => { BelviLixSettingsBtn_Click(); });
            m_onModifyDatasetCommand = new RelayCommand((param) => { ModifyDatasetBtn_Click(); });
            m_onManageDatasetCommand = new RelayCommand((param) => { ManageDatasetBtn_Click(); });
        }

        public ICommand OnBelviLixSettingsCommand
        {
            get { return m_onBelviLixSettingsCommand; }
        }

        public ICommand OnManageDatasetCommand
        {
            get { return m_onManageDatasetCommand; }
        }

        public ICommand OnModifyDatasetCommand
        {
            get { return m_onModifyDatasetCommand; }
        }

        /// <summary>
        /// Passes one-item lists naming the BelviLix add-in and its CExtBelviLixOptions command to
        /// InvokeCommand, together with UIDoc's application, so UIDoc must be set first. The two
        /// handlers below follow the same pattern with their own command names.
        /// </summary>
        public void BelviLixSettingsBtn_Click()
        {
            List<string> allAddinNames = new List<string>();
            allAddinNames.Add("BelviLix");
            List<string> commandNames = new List<string>();
            commandNames.Add("CExtBelviLixOptions");
            InvokeCommand.Invoke(UIDoc.Application, allAddinNames, commandNames);
        }

        public void ModifyDatasetBtn_Click()
        {
            List<string> allAddinNames = new List<string>();
            allAddinNames.Add("BelviLix");
            List<string> commandNames = new List<string>();
            commandNames.Add("CExtModifyDataset");
            InvokeCommand.Invoke(UIDoc.Application, allAddinNames, commandNames);
        }

        public void ManageDatasetBtn_Click()
        {
            List<string> allAddinNames = new List<string>();
            allAddinNames.Add("BelviLix");
            List<string> commandNames = new List<string>();
            commandNames.Add("CExtManageDataset");
            InvokeCommand.Invoke(UIDoc.Application, allAddinNames, commandNames);
            // Refreshes the dataset fields as soon as the manage command has been posted.
            SetDatasetSource();
        }


        public string DatasetSource
        {
            get { return m_strDatasetSource; }
            set
            {
                m_strDatasetSource = value;
                OnPropertyChanged("DatasetSource");
            }
        }
        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                isConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }

        public bool InternalDataset
        {
            get { return isInternalDataset; }
            set
            {
                isInternalDataset = value;
                OnPropertyChanged("InternalDataset");
            }
        }

        void SetDatasetSource()
        {
            // ReadDatasetRefString fills name from the document; whether that name is used depends
            // on the connection kind checked next.
            Welvidor.BelviLix.Common.Project.DatasetDocumentReference datasetDocReference = new Welvidor.BelviLix.Common.Project.DatasetDocumentReference(UIDoc.Document);
            string name = "";
            Welvidor.BelviLix.Common.Project.DatasetDocumentReference.ReadDatasetRefString(UIDoc.Document, out name);

            // Three cases: a disconnected document shows an empty source, a file-based one shows
            // the stored string as read, and otherwise the name comes from a dataset reference.
            if (!datasetDocReference.IsConnected)
            {
                DatasetSource = "";
            }
            else if (datasetDocReference.IsFileBased)
            {
                DatasetSource = name;
            }
            else
            {
                // An empty stored name falls back to looking the reference up from the document; a
                // non-empty one builds the reference from that name.
                Welvidor.BelviLix.Common.Project.DatasetReference datasetReference =
                    string.IsNullOrEmpty(name)
                        ? Welvidor.BelviLix.Common.Project.DatasetReference.GetDatasetReference(UIDoc.Document, false)
                        : new Welvidor.BelviLix.Common.Project.DatasetReference(false, name);
                name = datasetReference.Name;
                DatasetSource = name;
            }

            IsConnected = datasetDocReference.IsConnected;
            // InternalDataset is the inverse of IsFileBased and is set even when the document is
            // not connected.
            InternalDataset = !datasetDocReference.IsFileBased;
        }

        public override void InitData()
        {
            SetDatasetSource();
        }

        /// <summary>
        /// Nothing on this page is editable, so button state is left as is and IsEdited keeps its
        /// default false, which never blocks wizard navigation.
        /// </summary>
        public override void UpdateBtnStatus()
        {
            return;
        }

        public override void Refresh(object param)
        {
            SetDatasetSource();
        }

        /// <summary>
        /// Apply and undo have nothing to act on and both report false.
        /// </summary>
        public override bool ApplyChanges(object param)
        {
            return false;
        }

        public override bool UndoChanges(object param)
        {
            return false;
        }
    }
}
