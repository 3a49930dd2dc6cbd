// BelviLix element and calculation layer (Welvidor.BelviLix): the data of electrical connection nodes: the catalogue of nodes (ElecConnNodes.xml beside the project's electrical configuration) and what the nodes placed in the project carry.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Features.Electrical;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevElecConnNodeDataProvider
    {
        private readonly Document document;
        private readonly string catalogPath;
        private readonly ElecConnNodeCatalog catalog;

        public CRevElecConnNodeDataProvider(Document document)
        {
            this.document = document;
            catalogPath = Path.Combine(Path.GetDirectoryName(CRevDocumentUtil.getConfFilePath(document, ConfFolderId.BelviLix_Electrical)) ?? string.Empty, "ElecConnNodes.xml");
            catalog = ElecConnNodeCatalog.Create(catalogPath) ?? new ElecConnNodeCatalog();
        }

        /// <summary>The family names of the catalogue's nodes; false when it has none.</summary>
        public bool getNodeRfaNames(ref List<string> rfaNames)
        {
            rfaNames.AddRange(catalog.Nodes.Select(n => n.RfaName).Where(n => !string.IsNullOrEmpty(n)));
            return rfaNames.Count > 0;
        }

        /// <summary>Fills the node data from the catalogue's node of the family name; false when there is none.</summary>
        public bool initNodeDataFromDataset(string rfaName, ref IElecConnNodeData nodeData)
        {
            ElecConnNodeDefinition definition = find(rfaName);
            if (definition == null)
                return false;
            nodeData.RfaName = definition.RfaName;
            nodeData.Name = definition.Name;
            nodeData.UserCode = definition.UserCode;
            nodeData.Description = definition.Description;
            nodeData.DefaultSystem = definition.DefaultSystem;
            nodeData.Category = Category.GetCategory(document, definition.Category);
            nodeData.SystemClassification = definition.SystemClassification;
            nodeData.SymbolId = definition.SymbolId;
            string image = besideCatalog(definition.SymbolImage);
            nodeData.SymbolImage = image != null && File.Exists(image) ? Image.FromFile(image) : null;
            return true;
        }

        /// <summary>
        /// Fills the node data from a node placed in the project (its family, type and their
        /// values); the message tells when the node's family is not in the catalogue.
        /// </summary>
        public bool initNodeDataFromProject(FamilyInstance node, ref IElecConnNodeData nodeData, ref CRevResultMessage resultMessage)
        {
            FamilySymbol symbol = node.Symbol;
            nodeData.RfaName = symbol.FamilyName;
            nodeData.Name = symbol.Name;
            string value = string.Empty;
            nodeData.UserCode = CElementParameters.tryGetValue(symbol, CSharedParamId.UserCode, ref value) ? value : string.Empty;
            value = string.Empty;
            nodeData.Description = CElementParameters.tryGetValue(symbol, BuiltInParameter.ALL_MODEL_DESCRIPTION, ref value) ? value : string.Empty;
            nodeData.Category = node.Category;
            nodeData.SymbolId = new CMagiProductData(symbol.Family).symbolId;
            CRevConnector connector = new CRevElement(node).electricalConnector;
            if (connector != null)
                nodeData.SystemClassification = connector.SystemClassification;
            ElecConnNodeDefinition definition = find(symbol.FamilyName);
            if (definition == null)
            {
                resultMessage = new CRevResultMessage("Connection node is not in the node catalogue", -1, CRevResultMessage.ResultType.Warning);
                return false;
            }
            nodeData.DefaultSystem = definition.DefaultSystem;
            return true;
        }

        /// <summary>
        /// The catalogue's node for the connector: one of its system classification whose default
        /// system is the connector's system, else the first one of its classification.
        /// </summary>
        public bool findMatchingNode(CRevConnector connector, ref string rfaName)
        {
            MEPSystemClassification classification = connector.SystemClassification;
            string systemName = connector.connector.MEPSystem?.Name;
            List<ElecConnNodeDefinition> candidates = catalog.Nodes.Where(n => n.SystemClassification == classification).ToList();
            ElecConnNodeDefinition match = candidates.FirstOrDefault(n => n.DefaultSystem == systemName) ?? candidates.FirstOrDefault();
            if (match == null)
                return false;
            rfaName = match.RfaName;
            return true;
        }

        /// <summary>
        /// The catalogue's properties of the node: true with its family name when the node is in the
        /// catalogue. New nodes are not made here: they are added to the catalogue file.
        /// </summary>
        public bool showDatasetProperties(IntPtr owner, bool createNew, int systemClassification, ref string rfaName)
        {
            if (createNew)
            {
                MTrace.WriteLine(MTrace.Note, "New connection nodes are added to the node catalogue " + catalogPath);
                return false;
            }
            return find(rfaName) != null;
        }

        /// <summary>The family file of the node's 2D symbol; false when the node has none or the file is missing.</summary>
        public bool getSymbolRfaPath(ElecConnNode node, ref string rfaPath)
        {
            string path = besideCatalog(find(node.RfaName)?.SymbolRfa);
            if (path == null || !File.Exists(path))
                return false;
            rfaPath = path;
            return true;
        }

        /// <summary>Draws a marker body (a short upright cylinder at the origin) into the node's family, in place of a 2D symbol.</summary>
        public GeometryObject placeSymbolTo3DRFA(ElecConnNode node, Document familyDocument)
        {
            Solid body = new Cylinder(XYZ.Zero, XYZ.BasisZ, 0.1, 0.2).CreateSolid(familyDocument);
            using (Transaction transaction = new Transaction(familyDocument, "Node symbol"))
            {
                transaction.Start();
                DirectShape shape = DirectShape.CreateElement(familyDocument, new ElementId(node.Category?.Id.GetCategoryValue() ?? BuiltInCategory.OST_ElectricalFixtures));
                shape.SetShape(new List<GeometryObject> { body });
                transaction.Commit();
            }
            return body;
        }

        /// <summary>Gives the type the catalogue node's texts and type parameter values; false when one can't be set.</summary>
        public bool applyTypeParameterValues(ElecConnNode node, FamilySymbol symbol)
        {
            var parameters = new CElementParameters(symbol);
            bool ok = parameters.setValue(CSharedParamId.UserCode, node.UserCode ?? string.Empty)
                      & parameters.setValue(BuiltInParameter.ALL_MODEL_DESCRIPTION, node.Description ?? string.Empty);
            return apply(parameters, find(node.RfaName)?.TypeParameters) && ok;
        }

        /// <summary>Gives the instance the catalogue node's instance parameter values; false when one can't be set.</summary>
        public bool applyInstanceParameterValues(ElecConnNode node, FamilyInstance instance)
            => apply(new CElementParameters(instance), find(node.RfaName)?.InstanceParameters);

        private static bool apply(CElementParameters parameters, List<ElecConnNodeParameterValue> values)
        {
            bool ok = true;
            foreach (ElecConnNodeParameterValue value in values ?? new List<ElecConnNodeParameterValue>())
                ok &= parameters.parameter(value.Name)?.setValueString(value.Value) == true;
            return ok;
        }

        private ElecConnNodeDefinition find(string rfaName) => catalog.Nodes.FirstOrDefault(n => n.RfaName == rfaName);

        private string besideCatalog(string file)
            => string.IsNullOrEmpty(file) ? null : Path.IsPathRooted(file) ? file : Path.Combine(Path.GetDirectoryName(catalogPath) ?? string.Empty, file);
    }
}
