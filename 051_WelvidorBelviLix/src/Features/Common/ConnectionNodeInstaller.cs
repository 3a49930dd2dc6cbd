/*
 * Places a connection-node family instance in one of two ways: at an open connector of an existing
 * element, or at a point copied from a reference instance that may belong to another document.
 * Both public paths first set the shared projectDocument field and then call CreateNodeFamily.
 * That method picks a template file and type name through GetNodeTemplateName, reuses a family of
 * that name already in the project or builds one from the template, and writes connector
 * parameters through SetFamilyParams. Placement, rotation, system membership and sizing then run
 * inside one transaction, and failures come back as a false return with an error
 * CRevResultMessage.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using MagiQpdSrv;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// The only state is the target document, which each CreateNode call overwrites before
    /// CreateNodeFamily reads it, so the field always belongs to the call in progress.
    /// </summary>
    public class ConnectionNodeInstaller
    {
        /// <summary>
        /// Read by CreateNodeFamily to search for and load node families, so it must be assigned
        /// before that method runs.
        /// </summary>
        Document projectDocument;

        public ConnectionNodeInstaller()
        {
        }

        /// <summary>
        /// Takes the system type from the host connector itself; the cast assumes the integer from
        /// systemTypeQpd(true) matches a systemTypeId value.
        /// </summary>
        public bool CreateNode(CRevConnector hostConnector, out FamilyInstance createdNode, out CRevResultMessage result)
        {
            systemTypeId systemTypeQpd = (systemTypeId)hostConnector.systemTypeQpd(true);
            return CreateNode(hostConnector, systemTypeQpd, out createdNode, out result);
        }

        /// <summary>
        /// Returns true and sets createdNode only after the transaction commits; on every other
        /// return createdNode is null and result carries the message and code. An already connected
        /// host connector is rejected before any family work, so nothing is loaded into the project
        /// in that case.
        /// </summary>
        public bool CreateNode(CRevConnector hostConnector, systemTypeId systemTypeQpd, out FamilyInstance createdNode, out CRevResultMessage result)
        {
            if (hostConnector is null)
            {
                throw new ArgumentNullException("hostConnector is null");
            }

            createdNode = null;
            result = CRevResultMessage.empty;

            // Taken from the host's owner element so the node is created in the same document as
            // the connector it attaches to.
            projectDocument = hostConnector.owner.Document;

            if (hostConnector.connector.IsConnected)
            {
                result = new CRevResultMessage("Connector is already connected", 72102, CRevResultMessage.ResultType.error);
                return false;
            }

            // The node family is chosen by the host connector's domain and shape together with the
            // system type, and its connector is given the host's system classification.
            FamilySymbol family = CreateNodeFamily(hostConnector.connector.Domain, hostConnector.connector.Shape, hostConnector.connector.SystemClassification, systemTypeQpd, ref result);
            if (family is null)
            {
                // CreateNodeFamily fills result for the failures it recognizes; this generic
                // message covers a null return it left unexplained.
                if (result.isEmpty)
                {
                    result = new CRevResultMessage("Family creation failed", 72104, CRevResultMessage.ResultType.error);
                }
                return false;
            }

            // Returning from inside this block leaves the transaction uncommitted, and disposing
            // an uncommitted Revit transaction rolls back the placement and connection work done
            // here.
            using (Transaction tran = new Transaction(projectDocument, "Create node"))
            {
                tran.Start();
                // Renames the family to its symbol's name; CreateNodeFamily looks up existing
                // families by the node name passed as nodeRfaName.
                family.Family.Name = family.Name;

                CRevCurveElement owner = new CRevCurveElement(hostConnector.owner);
                // The node is hosted on the owner's level, so an owner without one is rejected;
                // the null-conditional also covers a null wrapper.
                if (owner?.level == null)
                {
                    result = new CRevResultMessage("Host element is invalid", 72106, CRevResultMessage.ResultType.error);
                    return false;
                }

                FamilyInstance newInstance = projectDocument.NewFamilyInstance(hostConnector.connector.Origin, family, owner.level, StructuralType.NonStructural);
                if (newInstance is null)
                {
                    result = new CRevResultMessage("Instance creation failed", 72108, CRevResultMessage.ResultType.error);
                    return false;
                }
                // Regenerating lets the new instance's connectors reflect its placed geometry
                // before they are read and aligned.
                projectDocument.Regenerate();

                CRevDetailedElement crvInstance = new CRevDetailedElement(newInstance);

                // Only the first mechanical end connector of the node is used; a family without
                // one is reported as invalid.
                CRevConnector ownerConnector = crvInstance.endConnectorsMechanical.connectorAt(0);
                if (ownerConnector is null)
                {
                    result = new CRevResultMessage("Connection node family is invalid", 72110, CRevResultMessage.ResultType.error);
                    return false;
                }

                // Turns the node so its connector faces the host connector before the two are
                // joined.
                crvInstance.rotate(ownerConnector, hostConnector);

                // A host without a system skips this step, and the node is still connected below.
                if (hostConnector.system != null) { hostConnector.system.add(ownerConnector); }

                // Copies size settings from the owner curve element so the node's profile matches
                // the host.
                crvInstance.size = new CRevConnectorsPropertiesStorage(owner);

                // The physical connection is made last, after the node is placed, oriented, added
                // to the system and sized.
                hostConnector.connector.ConnectTo(ownerConnector.connector);

                // A failed commit reuses the same code as a failed instance creation.
                if (tran.Commit() != TransactionStatus.Committed)
                {
                    result = new CRevResultMessage("Instance creation failed", 72108, CRevResultMessage.ResultType.error);
                    return false;
                }

                createdNode = newInstance;
            }

            return true;
        }

        /// <summary>
        /// Creates a node in doc that mirrors a reference instance, which may sit in another
        /// document. Position, orientation and connector size come from the reference's first
        /// non-electrical end connector, and the node joins the given system instead of being
        /// connected. A missing refInstance or connector throws instead of returning false.
        /// </summary>
        public bool CreateNode(Document doc, FamilyInstance refInstance, MEPSystem system, systemTypeId systemTypeQpd, out FamilyInstance createdNode, out CRevResultMessage result)
        {
            if (refInstance is null)
            {
                throw new ArgumentNullException("refInstance is null");
            }

            CRevDetailedElement fromInstance = new CRevDetailedElement(refInstance);
            CRevConnector fromConnector = fromInstance.endConnectorsNonElectrical.connectorAt(0);
            if (fromConnector is null)
            {
                throw new ArgumentNullException("refInstance doesn't contain connector");
            }

            Domain domain = fromConnector.connector.Domain;
            ConnectorProfileType shape = fromConnector.connector.Shape;
            MEPSystemClassification systemClassification = fromConnector.connector.SystemClassification;

            createdNode = null;
            result = CRevResultMessage.empty;

            // The target document, not refInstance.Document, is where the family is looked up,
            // loaded and placed.
            projectDocument = doc;

            FamilySymbol family = CreateNodeFamily(domain, shape, systemClassification, systemTypeQpd, ref result);
            if (family is null)
            {
                if (result.isEmpty)
                {
                    result = new CRevResultMessage("Family creation failed", 72104, CRevResultMessage.ResultType.error);
                }
                return false;
            }
            using (Transaction tran = new Transaction(projectDocument, "Create node"))
            {
                tran.Start();
                family.Family.Name = family.Name;

                // The point passes through the inverse of the reference document's location
                // transform and then the target document's transform; when both documents share
                // the same transform, for example when doc is refInstance.Document, the two steps
                // cancel and transformedPoint equals the reference location point.
                var transform = refInstance.Document.ActiveProjectLocation.GetTotalTransform();
                //This should represent point on connector absolute world coordinates
                XYZ point = transform.Inverse.OfPoint(fromInstance.locationPoint);
                var transform2 = doc.ActiveProjectLocation.GetTotalTransform();
                //This point should match with connector local point on new document.
                XYZ transformedPoint = transform2.OfPoint(point);

                // Without a level from the active view, the overload that takes no level is used.
                Level level = doc?.ActiveView?.GenLevel;
                FamilyInstance newInstance = null;
                if (level == null)
                {
                    newInstance = projectDocument.NewFamilyInstance(transformedPoint, family, StructuralType.NonStructural);
                }
                else
                {
                    newInstance = projectDocument.NewFamilyInstance(transformedPoint, family, level, StructuralType.NonStructural);
                }

                if (newInstance is null)
                {
                    result = new CRevResultMessage("Instance creation failed", 72108, CRevResultMessage.ResultType.error);
                    return false;
                }
                // Regenerating makes the new instance's connectors available before the first one
                // is read.
                projectDocument.Regenerate();

                CRevDetailedElement crvInstance = new CRevDetailedElement(newInstance);
                
                // Uses the same connector category as the reference, the first non-electrical end
                // connector, so the size copied below refers to matching connectors.
                CRevConnector crvToConnector = crvInstance.endConnectorsNonElectrical.connectorAt(0);
                if (crvToConnector is null)
                {
                    result = new CRevResultMessage("Connection node family is invalid", 72110, CRevResultMessage.ResultType.error);
                    return false;
                }
                //This direction should point same way than fromInstance direction without/with slope.
                XYZ transformedDirection = transform.Inverse.OfVector(fromInstance.direction.Negate());
                //This direction should match with transformed fromConnector direction on new document.
                XYZ xDirection = transform2.OfVector(transformedDirection);

                // The normal goes through the same inverse-then-forward pair as the direction, so
                // both orientation axes are expressed in the target document's coordinates.
                XYZ refDirhhh = transform.Inverse.OfVector(fromInstance.normal);
                XYZ normalDirection = transform2.OfVector(refDirhhh);

                // Moving after rotating places the node back on transformedPoint, wherever the
                // rotation left its origin.
                crvInstance.rotate(xDirection, normalDirection);
                crvInstance.moveTo(transformedPoint);


                // The node joins the supplied system directly; unlike the first overload, no
                // connector is connected here.
                CRevSystem crvSystem = CRevSystem.create(system);
                crvSystem.add(crvToConnector);

                //Copy profile size from reference connector
                crvToConnector.size = fromConnector.size;

                // A failed commit reuses the same code as a failed instance creation.
                if (tran.Commit() != TransactionStatus.Committed)
                {
                    result = new CRevResultMessage("Instance creation failed", 72108, CRevResultMessage.ResultType.error);
                    return false;
                }

                createdNode = newInstance;
            }

            return true;
        }

        /// <summary>
        /// Returns a family symbol for the node, either reused from projectDocument or built from a
        /// template file. On a recognized failure it sets result and returns null, and it leaves
        /// result untouched on success.
        /// </summary>
        FamilySymbol CreateNodeFamily(Domain domain, ConnectorProfileType shape, MEPSystemClassification systemClassification, systemTypeId systemTypeQpd, ref CRevResultMessage result)
        {
            string nodeTemplateName;
            string nodeRfaName;

            if (!GetNodeTemplateName(domain, shape, systemTypeQpd, out nodeTemplateName, out nodeRfaName))
            {
                result = new CRevResultMessage("System classification is not supported", 72112, CRevResultMessage.ResultType.error);
                return null;
            }

            // A family already loaded under the node name is reused, so the template is opened
            // only the first time a given node type is needed in the project.
            Family nodeFamily = ElementIter.Family(projectDocument, BuiltInCategory.OST_MechanicalEquipment, nodeRfaName);
            if (nodeFamily != null)
            {
                return nodeFamily.LookupSymbol();
            }
            string assemblyLocation = CRevAppUtils.contentFolder();
            // For example, a round supply-air HVAC connector resolves to the content folder, then
            // Controls, then vent_connection_node_round_template.rfa.
            string contentLocation = System.IO.Path.Combine(CRevAppUtils.contentFolder(), "Controls", nodeTemplateName);

            if (!System.IO.File.Exists(contentLocation))
            {
                result = new CRevResultMessage("Family template missing", 72114, CRevResultMessage.ResultType.error);
                return null;
            }

            CRevFamilyDocument crfDocument = new CRevFamilyDocument(projectDocument, contentLocation);
            if (!crfDocument.open())
            {
                result = new CRevResultMessage("Could not open family template", 72116, CRevResultMessage.ResultType.error);
                return null;
            }

            // The family document needs its own transaction; the new type is named after
            // nodeRfaName, and SetFamilyParams runs inside the same transaction.
            using (Transaction family = new Transaction(crfDocument.document, "Update family"))
            {
                family.Start();
                crfDocument.document.FamilyManager.NewType(nodeRfaName);

                SetFamilyParams(crfDocument.document, systemClassification, systemTypeQpd);

                family.Commit();
            }

            // A loaded family without a symbol counts as a load failure, so the caller always
            // receives a usable symbol or null.
            Family loadedFamily = crfDocument.loadDocumentAndClose();
            if (loadedFamily is null || loadedFamily.LookupSymbol() is null)
            {
                result = new CRevResultMessage("Could not load node family to project", 72118, CRevResultMessage.ResultType.error);
                return null;
            }
            return loadedFamily.LookupSymbol();
        }

        /// <summary>
        /// Maps domain, shape and system type to a template file and a node type name. HVAC needs
        /// both a matching system type and a Round or Rectangular shape; for example,
        /// EC_VENTTAOMANF with Rectangular gives the return-air rectangular name and the rect
        /// template, while any other shape leaves both outputs null. Every non-HVAC domain uses the
        /// pipe template, and the name depends only on the system type.
        /// </summary>
        bool GetNodeTemplateName(Domain domain, ConnectorProfileType shape, systemTypeId systemTypeQpd, out string nodeTemplateName, out string nodeRfaName)
        {
            nodeTemplateName = null;
            nodeRfaName = null;
            if (domain == Domain.DomainHvac)
            {
                if ((systemTypeQpd == systemTypeId.EC_VENTJATOIMANF || systemTypeQpd == systemTypeId.EC_VENTTULOMANF) && shape == ConnectorProfileType.Round)
                {
                    nodeRfaName = "MC Project Link Supply Air Round";
                    nodeTemplateName = "vent_connection_node_round_template.rfa";
                }
                else if ((systemTypeQpd == systemTypeId.EC_VENTJATOIMANF || systemTypeQpd == systemTypeId.EC_VENTTULOMANF) && shape == ConnectorProfileType.Rectangular)
                {
                    nodeRfaName = "MC Project Link Supply Air Rectangular";
                    nodeTemplateName = "vent_connection_node_rect_template.rfa";
                }
                else if (systemTypeQpd == systemTypeId.EC_VENTTAOMANF && shape == ConnectorProfileType.Round)
                {
                    nodeRfaName = "MC Project Link Return Air Round";
                    nodeTemplateName = "vent_connection_node_round_template.rfa";
                }
                else if (systemTypeQpd == systemTypeId.EC_VENTTAOMANF && shape == ConnectorProfileType.Rectangular)
                {
                    nodeRfaName = "MC Project Link Return Air Rectangular";
                    nodeTemplateName = "vent_connection_node_rect_template.rfa";
                }
                else if (systemTypeQpd == systemTypeId.EC_VENTHUUM && shape == ConnectorProfileType.Round)
                {
                    nodeRfaName = "MC Project Link Outdoor Exhaust Air Round";
                    nodeTemplateName = "vent_connection_node_round_template.rfa";
                }
                else if (systemTypeQpd == systemTypeId.EC_VENTHUUM && shape == ConnectorProfileType.Rectangular)
                {
                    nodeRfaName = "MC Project Link Outdoor Exhaust Air Rectangular";
                    nodeTemplateName = "vent_connection_node_rect_template.rfa";
                }
                else if (systemTypeQpd == systemTypeId.EC_VENTOTUL && shape == ConnectorProfileType.Round)
                {
                    nodeRfaName = "MC Project Link Outdoor Supply Air Round";
                    nodeTemplateName = "vent_connection_node_round_template.rfa";
                }
                else if (systemTypeQpd == systemTypeId.EC_VENTOTUL && shape == ConnectorProfileType.Rectangular)
                {
                    nodeRfaName = "MC Project Link Outdoor Supply Air Rectangular";
                    nodeTemplateName = "vent_connection_node_rect_template.rfa";
                }
            }
            else
            {
                // The pipe template is assigned before the type check, so an unmatched system type
                // still returns false through the empty name below.
                nodeTemplateName = "pipe_connection_node_template.rfa";
                if (systemTypeQpd == systemTypeId.H_VIEMARI)
                {
                    nodeRfaName = "MC Project Link Sewer";
                }
                else if (systemTypeQpd == systemTypeId.H_LAMMITYS)
                {
                    nodeRfaName = "MC Project Link Hydronic Supply";
                }
                else if (systemTypeQpd == systemTypeId.H_LAMPAALU)
                {
                    nodeRfaName = "MC Project Link Hydronic Return";
                }
                else if (systemTypeQpd == systemTypeId.H_KYLMVESI)
                {
                    nodeRfaName = "MC Project Link Domestic Cold";
                }
                else if (systemTypeQpd == systemTypeId.H_KHLMVESI)
                {
                    nodeRfaName = "MC Project Link Domestic Hot";
                }
                else if (systemTypeQpd == systemTypeId.H_KAASUUN)
                {
                    nodeRfaName = "MC Project Link Gas";
                }
                else if (systemTypeQpd == systemTypeId.H_PALOVETI)
                {
                    nodeRfaName = "MC Project Link Fire Protection Wet";
                }
            }
            // Success depends only on the name; for example, a non-HVAC call with H_VIEMARI yields
            // the pipe template and the sewer name and returns true.
            return !String.IsNullOrEmpty(nodeRfaName);
        }

        /// <summary>
        /// Gives the connector flow direction written into the family for each system type; for
        /// example, H_LAMPAALU and H_VIEMARI give Out, while H_LAMMITYS gives In.
        /// </summary>
        FlowDirectionType FlowDirection(systemTypeId systemTypeQpd)
        {
            switch (systemTypeQpd)
            {
                case systemTypeId.H_LAMMITYS:
                case systemTypeId.H_KYLMVESI:
                case systemTypeId.H_KHLMVESI:
                case systemTypeId.H_PALOVETI:
                case systemTypeId.H_KAASUUN:
                case systemTypeId.EC_VENTJATOIMANF:
                case systemTypeId.EC_VENTHUUM:
                    return FlowDirectionType.In;
                case systemTypeId.H_LAMPAALU:
                case systemTypeId.H_VIEMARI:
                case systemTypeId.EC_VENTTAOMANF:
                case systemTypeId.EC_VENTOTUL:
                    return FlowDirectionType.Out;
                // Any system type not listed, including one GetNodeTemplateName would reject,
                // falls back to In.
                default:
                    return FlowDirectionType.In;
            }
        }

        /// <summary>
        /// Configures the template's connector inside the transaction opened by CreateNodeFamily.
        /// It sets the system classification and flow direction, adds shared family parameters
        /// linked to the connector's abbreviation parameters, and adds a base point parameter.
        /// </summary>
        void SetFamilyParams(Document familyDocument, MEPSystemClassification sysClass, systemTypeId systemTypeQpd)
        {
            List<Element> elements = ElementIter.Elements(familyDocument, BuiltInCategory.OST_Connections);
            // Only the first connection element of the template is configured, so each template is
            // expected to carry a single connector.
            ConnectorElement connectorElement = elements.FirstOrDefault() as ConnectorElement;
            connectorElement.SystemClassification = sysClass;

            CParameterManager manager = new CParameterManager(familyDocument);
            var paramsDefinitions = CParamDefs.instance(familyDocument.Application);

            // The branch follows the template connector's own domain; the template was picked by
            // the caller's domain, so the two normally agree.
            if (connectorElement.Domain == Domain.DomainHvac)
            {
                Parameter flowDir = connectorElement.get_Parameter(BuiltInParameter.RBS_DUCT_FLOW_DIRECTION_PARAM);
                // The enum value is written as an integer; for EC_VENTTAOMANF this stores
                // FlowDirectionType.Out in the duct flow direction parameter.
                flowDir.Set((int)FlowDirection(systemTypeQpd));
                FamilyParameter famParameterRef = manager.addSharedFamilyParameter(CSharedParamId.SystemAbbreviaation, BuiltInCategory.INVALID, 13);
                familyDocument.FamilyManager.AssociateElementParameterToFamilyParameter(connectorElement.get_Parameter(BuiltInParameter.RBS_CTC_SERVICE_ABBREVIATION_PARAM), famParameterRef);
                famParameterRef = manager.addSharedFamilyParameter(CSharedParamId.FlowConfiguration, BuiltInCategory.INVALID, 13);
                familyDocument.FamilyManager.AssociateElementParameterToFamilyParameter(connectorElement.get_Parameter(BuiltInParameter.RBS_CTC_FLOW_CONFIGURATION_PARAM), famParameterRef);
            }
            else
            {
                Parameter flowDir = connectorElement.get_Parameter(BuiltInParameter.RBS_PIPE_FLOW_DIRECTION_PARAM);
                flowDir.Set((int)FlowDirection(systemTypeQpd));
                CSharedParamId servicesAbbreviationId = CSharedParamId.ServiceAbbreviation;
                CSharedParamId localfunctionAbbrId = CSharedParamId.LocalFunctionAbbreviation;
                // Power-circuit and undefined classifications swap both shared parameter ids for
                // their alternate variants before either parameter is added.
                if (connectorElement.SystemClassification == MEPSystemClassification.PowerCircuit || connectorElement.SystemClassification == MEPSystemClassification.UndefinedSystemClassification)
                {
                    servicesAbbreviationId = CSharedParamId.ServiceAbbreviationEcosystem;
                    localfunctionAbbrId = CSharedParamId.LocalFunctionAbbreviationEcosys;
                }
                FamilyParameter famParameterRef = manager.addSharedFamilyParameter(servicesAbbreviationId, BuiltInCategory.INVALID, 13);
                familyDocument.FamilyManager.AssociateElementParameterToFamilyParameter(connectorElement.get_Parameter(BuiltInParameter.RBS_PIPE_SERVICE_ABBREVIATION_PARAM), famParameterRef);

                // The local function abbreviation parameter is added only for classifications
                // other than cable tray/conduit, power circuit and undefined; the service
                // abbreviation above is added in all non-HVAC cases.
                if (connectorElement.SystemClassification != MEPSystemClassification.CableTrayConduit && connectorElement.SystemClassification != MEPSystemClassification.PowerCircuit && connectorElement.SystemClassification != MEPSystemClassification.UndefinedSystemClassification)
                {
                    famParameterRef = manager.addSharedFamilyParameter(localfunctionAbbrId, BuiltInCategory.INVALID, 13);
                    familyDocument.FamilyManager.AssociateElementParameterToFamilyParameter(connectorElement.get_Parameter(BuiltInParameter.RBS_PIPE_LOCAL_FUNCTION_ABBREVIATION_PARAM), famParameterRef);
                }
            }

            // Adds the base point parameter for every node family, whatever its domain, and sets
            // it to a fixed string value.
            FamilyParameter basepoint = manager.addFamilyParameter(paramsDefinitions.definition(CParamId.BasePoint), (FamilySymbol)null);
            familyDocument.FamilyManager.Set(basepoint, "2022.1");
        }
    }
}
