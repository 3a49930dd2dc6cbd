/*
 * Runs a modal dialog for picking an electrical connection node template from a list filtered by a
 * system classification and sorted by Text1. InitDialog sets the classification and reapplies the
 * filter. Until it is called, only templates whose Role is 0 are shown. Property requests raised
 * by any template, and by the "new" command, go through OnDatasetPropertyRequest. That method
 * opens an external UI and, on OK, puts the returned node in the list and makes it current.
 * Closing with OK records the current item in SelectedNode. Dispose detaches the per-template
 * handlers.
 */
using Welvidor.BelviLix.Features.Electrical;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    internal class SelectElecConnNodeVM : ModalDlgVM, IRevSelectElecConnNodeDlgVM, IDisposable
    {
        public SelectElecConnNodeVM(List<ElecConnNodeTemplateVM> nodeTemplates) 
        {
            DatasetPropertiesOnDoubleCmd = new RelayCommand(DatasetPropertiesOnDoubleCmdExecute, CanDatasetPropertiesOnDoubleCmdExecute);
            DatasetPropertiesNewCmd = new RelayCommand(DatasetPropertiesNewCmdExecute, CanDatasetPropertiesNewCmdExecute);

            // The template list must not be null, because CreateNodeList enumerates it directly.
            NodeList = CreateNodeList(nodeTemplates);
        }

        public virtual void Dispose()
        {
            // Walks SourceCollection rather than the filtered view, so hidden templates are
            // detached too.
            if (NodeList?.SourceCollection != null)
            {
                foreach (object item in NodeList.SourceCollection)
                {
                    ElecConnNodeTemplateVM elecConnNodeTemplateVM = item as ElecConnNodeTemplateVM;
                    if (elecConnNodeTemplateVM != null)
                        elecConnNodeTemplateVM.DatasetPropertiesRequested -= OnDatasetPropertyRequest;
                }
            }
        }

        #region Properties

        public ListCollectionView NodeList
        {
            get { return this.PropertyValue(() => this.NodeList); }
            set { this.SetPropertyValue(() => this.NodeList, value); }
        }

        public ElecConnNodeTemplateVM SelectedNode { get; set; }

        public RelayCommand DatasetPropertiesNewCmd { get; set; }

        public RelayCommand DatasetPropertiesOnDoubleCmd { get; set; }

        #endregion

        public void InitDialog(int systemClassification)
        {
            systemClassificationFilter = systemClassification;
            // Refresh is needed because the filter reads the field only when the view
            // re-evaluates.
            NodeList.Refresh();
        }

        protected override void ExecuteOKCloseCommand()
        {
            base.ExecuteOKCloseCommand();

            SelectedNode = NodeList.CurrentItem as ElecConnNodeTemplateVM;
        }

        /// <summary>
        /// NodeList.Count is the filtered count, so OK stays disabled when no template matches the
        /// classification or none is current.
        /// </summary>
        protected override bool CanExecuteOKCloseCOmmand()
        {
            if (NodeList == null || NodeList.Count == 0)
                return false;

            return NodeList.CurrentItem != null;
        }

        #region Private methods

        /// <summary>
        /// Every template is subscribed before the view is built. The view wraps the caller's list,
        /// so later adds and removes change that list too.
        /// </summary>
        private ListCollectionView CreateNodeList(List<ElecConnNodeTemplateVM> nodeTemplates)
        {
            foreach (ElecConnNodeTemplateVM elecConnNodeTemplateVM in nodeTemplates)
            {
                elecConnNodeTemplateVM.DatasetPropertiesRequested += OnDatasetPropertyRequest;
            }

            ListCollectionView lst = new ListCollectionView(nodeTemplates);
            lst.Filter = new System.Predicate<object>(NodeFilter);
            lst.SortDescriptions.Add(new SortDescription(nameof(ElecConnNodeTemplateVM.Text1), ListSortDirection.Ascending));

            return lst;
        }

        private void DatasetPropertiesOnDoubleCmdExecute(object param)
        {
            // The double-clicked row arrives as the parameter and is forwarded to that row's own
            // properties command.
            if (param != null)
            {
                ElecConnNodeTemplateVM elecConnNodeTemplateVM = param as ElecConnNodeTemplateVM;
                if (elecConnNodeTemplateVM != null)
                    elecConnNodeTemplateVM.DatasetPropertiesCmd.Execute(param);
            }
        }

        private bool CanDatasetPropertiesOnDoubleCmdExecute(object param)
        {
            if (!this.InUse)
                return false;

            return true;
        }

        private void DatasetPropertiesNewCmdExecute(object param)
        {
            // Builds a create-new request with the current classification filter and no existing
            // node.
            ElecConnNodeSelectionAction elecNodeAction = new ElecConnNodeSelectionAction(true, systemClassificationFilter, null);
            OnDatasetPropertyRequest(elecNodeAction);
        }

        private bool CanDatasetPropertiesNewCmdExecute(object param)
        {
            if (!this.InUse)
                return false;

            return true;
        }

        /// <summary>
        /// Shared by "new" requests and by edit requests from individual templates.
        /// </summary>
        private void OnDatasetPropertyRequest(ElecConnNodeSelectionAction action)
        {
            ExternalDialogAction = action;
            // Setting the flag to true and straight back to false makes every request a fresh
            // false-to-true change. ExternalDialogResult is read immediately afterwards, so it
            // must already be set while the true change is handled.
            ExecuteShowExternalUI = true;
            ExecuteShowExternalUI = false;

            if (ExternalDialogResult == (int)RevExternalDialogResult.OK && action.NodeVM != null)
            {
                ElecConnNodeTemplateVM newNode = action.NodeVM;
                ElecConnNodeTemplateVM toRemove = null;

                // For an edit, the first visible node with the same RfaName is marked for
                // replacement. Nodes hidden by the filter are not searched.
                if (!action.CreateNew)
                {
                    foreach (object listItem in NodeList)
                    {
                        ElecConnNodeTemplateVM node = listItem as ElecConnNodeTemplateVM;
                        if (node != null && newNode.RfaName.Equals(node.RfaName))
                        {
                            toRemove = node;
                            break;
                        }
                    }
                }

                // The returned node is subscribed so that its own later requests also come here.
                newNode.DatasetPropertiesRequested += OnDatasetPropertyRequest;
                // AddNewItem followed by CommitNew inserts the node into the source list.
                // MoveCurrentTo then makes it the current item, which is what OK reads.
                NodeList.AddNewItem(newNode);
                NodeList.CommitNew();
                NodeList.MoveCurrentTo(newNode);

                // The old node is removed only after the new one is current, so the selection
                // lands on the replacement.
                if (toRemove != null)
                    NodeList.Remove(toRemove);
            }
        }

        private bool NodeFilter(object node)
        {
            ElecConnNodeTemplateVM nodeVM = node as ElecConnNodeTemplateVM;
            if (nodeVM == null)
                return false;

            // Only templates whose Role equals the classification set by InitDialog pass.
            if (this.systemClassificationFilter == nodeVM.Role)
                return true;

            return false;
        }
        #endregion

        private int systemClassificationFilter = 0;

    }
}
