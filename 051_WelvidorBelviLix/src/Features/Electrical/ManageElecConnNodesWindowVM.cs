using System;
using System.Collections.Generic;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// The connection node manager: the nodes of the project and its linked projects, the node
    /// catalogue, and the views a node can be shown in. Its commands zoom to a node, apply the
    /// nodes' pending actions to the project, and refresh a node from the dataset.
    /// </summary>
    internal class ManageElecConnNodesWindowVM : WindowVM, IDisposable
    {
        private readonly Action<long, string> zoomToElement;
        private readonly Action<List<ElecConnNodeVM>> applyToProject;
        private readonly Action<ElecConnNodeVM, string> updateNodeFromDataset;

        public ManageElecConnNodesWindowVM(List<string> projectNames, List<View> views, List<ElecConnNodeTemplateVM> nodeTemplates, List<ElecConnNodeVM> nodes,
            Action<long, string> zoomToElement, Action<List<ElecConnNodeVM>> applyToProject, Action<ElecConnNodeVM, string> updateNodeFromDataset)
        {
            this.zoomToElement = zoomToElement;
            this.applyToProject = applyToProject;
            this.updateNodeFromDataset = updateNodeFromDataset;
            ProjectNames = projectNames;
            Views = views;
            SelectedView = views.Count > 0 ? views[0] : null;
            NodeTemplates = nodeTemplates;
            Nodes = nodes;
            NodesView = new ListCollectionView(nodes);
            IsEnabled = true;
            ZoomCommand = new RelayCommand(param => Zoom(param as ElecConnNodeVM));
            ApplyCommand = new RelayCommand(param => this.applyToProject(Nodes), param => IsEnabled);
            UpdateFromDatasetCommand = new RelayCommand(param => UpdateFromDataset(param as ElecConnNodeVM));
        }

        public List<string> ProjectNames { get; }

        public List<View> Views { get; }

        public View SelectedView
        {
            get => PropertyValue(() => SelectedView);
            set => SetPropertyValue(() => SelectedView, value);
        }

        public List<ElecConnNodeTemplateVM> NodeTemplates { get; }

        public List<ElecConnNodeVM> Nodes { get; }

        public ListCollectionView NodesView { get; }

        /// <summary>
        /// False while an action runs on the project.
        /// </summary>
        public bool IsEnabled
        {
            get => PropertyValue(() => IsEnabled);
            set => SetPropertyValue(() => IsEnabled, value);
        }

        public RelayCommand ZoomCommand { get; }

        public RelayCommand ApplyCommand { get; }

        public RelayCommand UpdateFromDatasetCommand { get; }

        public void Dispose()
        {
            NodeTemplates.Clear();
            Nodes.Clear();
        }

        private void Zoom(ElecConnNodeVM node)
        {
            string uniqueId = node?.Attachment?.NodeInstance?.UniqueId ?? node?.Attachment?.HostInstance?.UniqueId;
            if (uniqueId != null && SelectedView != null)
                zoomToElement(SelectedView.Id.Value, uniqueId);
        }

        /// <summary>
        /// Takes the node's symbol again from the dataset, under the family (rfa) name it has.
        /// </summary>
        private void UpdateFromDataset(ElecConnNodeVM node)
        {
            if (node?.Attachment != null)
                updateNodeFromDataset(node, node.Attachment.RfaName);
        }
    }
}
