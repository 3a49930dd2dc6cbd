/*
 * Represents one electrical connection node: a placed family instance in the current document
 * paired with a connector on a host element, which may sit in a linked document. Either side can
 * be absent, as the three constructors show. InitStatus compares the two sides and sets
 * StatusFlags, and Status, Action, StatusResultType, IsStatusRemove and IsNodeSelectionAllowed
 * turn those flags into text and decisions. CreateLink stores the pairing in the node's
 * ElecConnNodeSettings and copies host connector values onto the node. IsHostUpdated later
 * compares the same values to detect drift, while DeleteNode and MoveNode act on the node through
 * the Revit document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Features.Electrical
{
	public class ElecConnNode : IElecConnNodeData
	{
		/// <summary>
		/// Wrapper of the document that holds the node; Document, Level and ProjectName read from
		/// it.
		/// </summary>
		private CRevDocument document;

		/// <summary>
		/// Placed node instance; null for a host-only node until CreateLink supplies one, and null
		/// again after DeleteNode succeeds.
		/// </summary>
		private CRevElement nodeElem;

		/// <summary>
		/// Connector on the host element; null when the node's host could not be found, which
		/// InitStatus reports as HostMissing or DocumentNotLoaded.
		/// </summary>
		private CRevConnector linkedConnector;

		/// <summary>
		/// Element owning linkedConnector, possibly from another document; set whenever a connector
		/// is given to a constructor.
		/// </summary>
		private CRevElement linkedElem;

		/// <summary>
		/// Cached classification in which zero means not yet known, so the getter reads it from the
		/// connector on first use.
		/// </summary>
		private MEPSystemClassification systemClassification;

		/// <summary>
		/// Cached category, filled lazily from SystemClassification while still null.
		/// </summary>
		private Category category;

		public Autodesk.Revit.DB.Document Document => document.document;

		public FamilyInstance NodeInstance => nodeElem?.famInstance;

		public ElectricalSystem Circuit
		{
			get
			{
				if (NodeInstance == null)
				{
					return null;
				}
				return ElectricalUtils.GetElectricalSystem(NodeInstance);
			}
		}

		public FamilyInstance HostInstance => linkedElem?.famInstance;

		/// <summary>
		/// True only when neither side exists, for example after DeleteNode on a node built without
		/// a connector.
		/// </summary>
		public bool IsNodeDeleted => nodeElem == null && linkedConnector == null;

		public ElecConnNodeStatus StatusFlags { get; set; }

		public bool IsStatusRemove
		{
			get
			{
				// Any of HostMissing, DocumentNotLoaded or InvalidData marks the node for removal;
				// these are the same flags that make Action return Remove, unless NotEditable is
				// also set.
				if (!StatusFlags.HasFlag(ElecConnNodeStatus.HostMissing) && !StatusFlags.HasFlag(ElecConnNodeStatus.DocumentNotLoaded))
				{
					return StatusFlags.HasFlag(ElecConnNodeStatus.InvalidData);
				}
				return true;
			}
		}

		public bool IsNodeSelectionAllowed
		{
			get
			{
				// Selection needs none of the removal flags and needs edit permission.
				if (!StatusFlags.HasFlag(ElecConnNodeStatus.HostMissing) && !StatusFlags.HasFlag(ElecConnNodeStatus.DocumentNotLoaded) && !StatusFlags.HasFlag(ElecConnNodeStatus.InvalidData))
				{
					return !StatusFlags.HasFlag(ElecConnNodeStatus.NotEditable);
				}
				return false;
			}
		}

		public XYZ Location
		{
			get
			{
				// The node's own point wins; without a node, the host connector origin is where a
				// new node would go.
				if (nodeElem != null)
				{
					return nodeElem.locationPoint;
				}
				return linkedConnector.connector.Origin;
			}
		}

		public Level Level
		{
			get
			{
				if (nodeElem != null)
				{
					return nodeElem.level;
				}
				// A host in the same document supplies its level directly. A host from a linked
				// document has the levels of another model, so the level is solved in this
				// document from the connector's elevation.
				if (linkedElem.OwnerDocument.Equals(document.document))
				{
					return linkedElem.level;
				}
				return CRevDocumentUtil.solveLevelOfElevation(document, linkedConnector.connector.Origin.Z);
			}
		}

		public string Status
		{
			get
			{
				// Create and SelectNode each produce their text alone. Otherwise every set flag
				// adds its text in this order, joined with commas; for example HostMoved plus
				// HostUpdated gives "Host element in different location, Parameters of host
				// element updated". With no flag the result is an empty string.
				if (StatusFlags.HasFlag(ElecConnNodeStatus.Create))
				{
					return CRevString.localStr(69654, "New");
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.SelectNode))
				{
					return CRevString.localStr(69656, "New, select node");
				}
				List<string> list = new List<string>();
				if (StatusFlags.HasFlag(ElecConnNodeStatus.NotEditable))
				{
					list.Add(CRevString.localStr(69658, "No permission to edit"));
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.NoChanges))
				{
					list.Add(CRevString.localStr(69660, "No changes"));
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.Replace))
				{
					list.Add(CRevString.localStr(69662, "Replace existing node"));
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.HostMissing))
				{
					list.Add(CRevString.localStr(69664, "Host element missing"));
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.DocumentNotLoaded))
				{
					list.Add(CRevString.localStr(69666, "Document of host element not loaded"));
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.InvalidData))
				{
					list.Add(CRevString.localStr(69668, "Node has missing or invalid data"));
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.HostMoved))
				{
					list.Add(CRevString.localStr(69670, "Host element in different location"));
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.HostUpdated))
				{
					list.Add(CRevString.localStr(69672, "Parameters of host element updated"));
				}
				return string.Join(", ", list);
			}
		}

		public CRevResultMessage.ResultType StatusResultType
		{
			get
			{
				// Warnings are checked before the error, so NotEditable together with InvalidData
				// reports a warning.
				if (StatusFlags.HasFlag(ElecConnNodeStatus.NotEditable))
				{
					return CRevResultMessage.ResultType.warning;
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.HostMissing))
				{
					return CRevResultMessage.ResultType.warning;
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.DocumentNotLoaded))
				{
					return CRevResultMessage.ResultType.warning;
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.InvalidData))
				{
					return CRevResultMessage.ResultType.error;
				}
				return CRevResultMessage.ResultType.none;
			}
		}

		public string Action
		{
			get
			{
				// Without edit permission no action is offered, whatever else is set. Create,
				// Replace and Remove each stand alone, while Move and Update can combine, for
				// example "Move, Update".
				if (StatusFlags.HasFlag(ElecConnNodeStatus.NotEditable))
				{
					return string.Empty;
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.Create))
				{
					return CRevString.localStr(69644, "Create");
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.Replace))
				{
					return CRevString.localStr(69646, "Replace");
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.DocumentNotLoaded) || StatusFlags.HasFlag(ElecConnNodeStatus.HostMissing) || StatusFlags.HasFlag(ElecConnNodeStatus.InvalidData))
				{
					return CRevString.localStr(69648, "Remove");
				}
				List<string> list = new List<string>();
				if (StatusFlags.HasFlag(ElecConnNodeStatus.HostMoved))
				{
					list.Add(CRevString.localStr(69650, "Move"));
				}
				if (StatusFlags.HasFlag(ElecConnNodeStatus.HostUpdated))
				{
					list.Add(CRevString.localStr(69652, "Update"));
				}
				return string.Join(", ", list);
			}
		}

		public string Name { get; set; }

		public string RfaName { get; set; }

		public string UserCode { get; set; }

		public string Description { get; set; }

		public string DefaultSystem { get; set; }

		public Category Category
		{
			get
			{
				// Only classification 30 picks electrical fixtures; any other value, including an
				// unset zero, picks communication devices. A category given through the setter is
				// kept as is.
				if (category == null && linkedConnector != null)
				{
					if (SystemClassification == (MEPSystemClassification)30)
					{
						category = Document.Settings.Categories.get_Item(BuiltInCategory.OST_ElectricalFixtures);
					}
					else
					{
						category = Document.Settings.Categories.get_Item(BuiltInCategory.OST_CommunicationDevices);
					}
				}
				return category;
			}
			set
			{
				category = value;
			}
		}

		public MEPSystemClassification SystemClassification
		{
			get
			{
				// The raw connector value is cached, and a stored 6 is reported as 30, so a
				// connector classified 6 reads back as 30. InitStatus applies the same mapping
				// before comparing.
				if (systemClassification == (MEPSystemClassification)0 && linkedConnector != null)
				{
					systemClassification = (MEPSystemClassification)linkedConnector.systemClassification();
				}
				if (systemClassification == (MEPSystemClassification)6)
				{
					return (MEPSystemClassification)30;
				}
				return systemClassification;
			}
			set
			{
				systemClassification = value;
			}
		}

		public string SymbolId { get; set; }

		public Image SymbolImage { get; set; }

		public string ProjectName
		{
			get
			{
				// Without a host, the node's own document title is shown.
				if (linkedElem == null)
				{
					return document.title;
				}
				return linkedElem.OwnerDocument.Title;
			}
		}

		public string LevelName
		{
			get
			{
				string levelName = string.Empty;
				if (nodeElem != null)
				{
					levelName = ((Element)nodeElem.level).Name;
				}
				else if (linkedElem != null)
				{
					levelName = ((Element)linkedElem.level).Name;
				}
				return levelName;
			}
		}

		public string LinkedElemCategory
		{
			get
			{
				string result = string.Empty;
				// The class name looked up from a nonzero PartTypeQpd is preferred; a zero value
				// or a failed lookup falls back to the API category name.
				if (linkedElem != null && (linkedElem.PartTypeQpd == 0L || !QpdUtils.getClassName(linkedElem.PartTypeQpd, ref result)))
				{
					result = ((ElementBase)linkedElem).ApiElement.Category.Name;
				}
				return result;
			}
		}

		public string LinkedElemTypeName
		{
			get
			{
				string result = string.Empty;
				if (linkedElem != null)
				{
					result = ((Element)linkedElem.famInstance.Symbol).Name;
				}
				return result;
			}
		}

		public string LinkedElemDescription
		{
			get
			{
				string result = string.Empty;
				if (linkedElem != null)
				{
					((ElementBase)linkedElem).TypeParameters.tryGetValue((BuiltInParameter)(-1010103), ref result);
				}
				return result;
			}
		}

		public string SystemType
		{
			get
			{
				// The connector value of the node, or of the host when there is no node, is used
				// only when SystemClassification is zero.
				MEPSystemClassification connectorClassification = (MEPSystemClassification)((nodeElem != null) ? nodeElem.electricalConnector.systemClassification() : linkedConnector.systemClassification());
				switch ((SystemClassification != (MEPSystemClassification)0) ? SystemClassification : connectorClassification)
				{
				// Any classification without its own case, including zero, shows as Power.
				default:
					return CRevString.localStr(69601, "Power");
				case (MEPSystemClassification)14:
					return CRevString.localStr(69604, "Communication");
				case (MEPSystemClassification)13:
					return CRevString.localStr(69606, "Controls");
				case (MEPSystemClassification)5:
					return CRevString.localStr(69608, "Data");
				case (MEPSystemClassification)11:
					return CRevString.localStr(69610, "FireAlarm");
				case (MEPSystemClassification)12:
					return CRevString.localStr(69612, "NurseCall");
				case (MEPSystemClassification)10:
					return CRevString.localStr(69614, "Security");
				case (MEPSystemClassification)9:
					return CRevString.localStr(69616, "Telephone");
				case (MEPSystemClassification)6:
				case (MEPSystemClassification)7:
				case (MEPSystemClassification)8:
					return CRevString.localStr(69601, "Power");
				}
			}
		}

		public string ObjectId
		{
			get
			{
				string result = string.Empty;
				// The host's value is preferred; the node's own value is read only when the host
				// gives none.
				linkedElem?.Parameters.tryGetValue<string>(CSharedParamId.HankkeenOsaAlikohdeID2, ref result);
				if (nodeElem != null && string.IsNullOrEmpty(result))
				{
					((ElementBase)nodeElem).Parameters.tryGetValue<string>(CSharedParamId.HankkeenOsaAlikohdeID2, ref result);
				}
				return result;
			}
		}

		public double Power_W
		{
			get
			{
				if (linkedConnector == null)
				{
					return 0.0;
				}
				double result = 0.0;
				// Only the classifications 30, 31 and 6 are read; any other value, like a missing
				// connector, gives 0.
				if (linkedConnector.systemClassification() == 30 || linkedConnector.systemClassification() == 31 || linkedConnector.systemClassification() == 6)
				{
					MEPFamilyConnectorInfo connectorInfo = linkedConnector.connector.GetMEPConnectorInfo() as MEPFamilyConnectorInfo;
					if (connectorInfo != null)
					{
						DoubleParameterValue apparentLoad = connectorInfo.GetConnectorParameterValue(new ElementId((BuiltInParameter)(-1140004))) as DoubleParameterValue;
						DoubleParameterValue powerFactor = connectorInfo.GetConnectorParameterValue(new ElementId((BuiltInParameter)(-1140008))) as DoubleParameterValue;
						if (apparentLoad != null && powerFactor != null)
						{
							// A zero factor counts as 1, so the load is used unchanged. For
							// example, 1200 and 0.8 give 960 and 1200 and 0 give 1200, before
							// conversion from internal units to watts.
							if (powerFactor.Value == 0.0)
							{
								powerFactor.Value = 1.0;
							}
							result = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(apparentLoad.Value * powerFactor.Value, UnitTypeId.Watts);
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Node found without a reachable host; unless its settings are invalid, InitStatus reports
		/// it through the missing-connector branch.
		/// </summary>
		public ElecConnNode(FamilyInstance nodeInstance)
		{
			document = CRevDocument.get(((Element)nodeInstance).Document);
			nodeElem = new CRevElement((Element)nodeInstance);
		}

		/// <summary>
		/// Node paired with its host connector; the host element is wrapped from the connector's
		/// owner.
		/// </summary>
		public ElecConnNode(FamilyInstance nodeInstance, CRevConnector linkedConnector)
		{
			document = CRevDocument.get(((Element)nodeInstance).Document);
			nodeElem = new CRevElement((Element)nodeInstance);
			this.linkedConnector = linkedConnector;
			linkedElem = new CRevElement(linkedConnector.owner);
		}

		/// <summary>
		/// Host connector without a node yet; InitStatus reports Create or SelectNode depending on
		/// RfaName.
		/// </summary>
		public ElecConnNode(Autodesk.Revit.DB.Document document, CRevConnector linkedConnector)
		{
			this.document = CRevDocument.get(document);
			this.linkedConnector = linkedConnector;
			linkedElem = new CRevElement(linkedConnector.owner);
		}

		public void Refresh()
		{
			if (nodeElem != null)
			{
				nodeElem.refresh();
			}
			// The connector is refreshed against the host's own document, which may be a linked
			// one.
			if (linkedElem != null && linkedConnector != null)
			{
				linkedElem.refresh();
				linkedConnector.refresh(linkedElem.OwnerDocument);
			}
		}

		public void AddStatusFlag(ElecConnNodeStatus flag)
		{
			StatusFlags |= flag;
		}

		public void InitStatus(Dictionary<string, Autodesk.Revit.DB.Document> linkedDocuments)
		{
			// Flags are rebuilt on each call, because AddStatusFlag only ORs values in.
			StatusFlags = ElecConnNodeStatus.Undefined;
			if (nodeElem == null)
			{
				if (!string.IsNullOrEmpty(RfaName))
				{
					AddStatusFlag(ElecConnNodeStatus.Create);
				}
				else
				{
					AddStatusFlag(ElecConnNodeStatus.SelectNode);
				}
				return;
			}
			// NotEditable does not stop the checks, so it can combine with the flags added later.
			if (!((ElementBase)nodeElem).PermissionToEdit)
			{
				AddStatusFlag(ElecConnNodeStatus.NotEditable);
			}
			ElecConnNodeSettings nodeSettings = new ElecConnNodeSettings(nodeElem.famInstance);
			// Settings must exist and name this very instance; otherwise the node counts as
			// invalid and checking stops.
			if (nodeSettings.IsEmpty || !nodeSettings.NodeElementId.Equals(((Element)nodeElem.famInstance).UniqueId))
			{
				AddStatusFlag(ElecConnNodeStatus.InvalidData);
				return;
			}
			if (linkedConnector == null)
			{
				// DocumentNotLoaded needs the stored document id to be a key that maps to null; an
				// unknown id or a loaded document leads to HostMissing.
				if (!nodeSettings.IsEmpty && linkedDocuments.Keys.Contains(nodeSettings.LinkedElementDocumentId) && linkedDocuments[nodeSettings.LinkedElementDocumentId] == null)
				{
					AddStatusFlag(ElecConnNodeStatus.DocumentNotLoaded);
				}
				else
				{
					AddStatusFlag(ElecConnNodeStatus.HostMissing);
				}
				return;
			}
			// Connector value 6 is expected as 30 to match the SystemClassification getter's
			// mapping. For example, connector 6 with a stored 30 passes, while a stored 31 fails.
			int expectedClassification = ((linkedConnector.systemClassification() == 6) ? 30 : linkedConnector.systemClassification());
			if ((int)SystemClassification != expectedClassification)
			{
				AddStatusFlag(ElecConnNodeStatus.InvalidData);
				return;
			}
			if (!((ElementType)nodeElem.famInstance.Symbol).FamilyName.Equals(RfaName))
			{
				AddStatusFlag(ElecConnNodeStatus.Replace);
			}
			// The node must lie within the tolerance 1.0 of the connector origin, as
			// isAlmostEqualPoint judges it.
			if (!CRevGeomUtils.isAlmostEqualPoint(nodeElem.locationPoint, linkedConnector.connector.Origin, 1.0))
			{
				AddStatusFlag(ElecConnNodeStatus.HostMoved);
			}
			if (IsHostUpdated())
			{
				AddStatusFlag(ElecConnNodeStatus.HostUpdated);
			}
			// Zero here means no Replace, HostMoved, HostUpdated or NotEditable flag was added, so
			// the node matches its host.
			if (StatusFlags == 0)
			{
				AddStatusFlag(ElecConnNodeStatus.NoChanges);
			}
		}

		/// <summary>
		/// nodeElem is set first because CopyParametersFromLinkedElement throws without it;
		/// linkedConnector must already be set, since it is dereferenced below.
		/// </summary>
		public void CreateLink(FamilyInstance nodeInstance, Dictionary<string, Autodesk.Revit.DB.Document> linkedDocuments)
		{
			nodeElem = new CRevElement((Element)nodeInstance);
			ElecConnNodeSettings nodeSettings = new ElecConnNodeSettings(nodeInstance);
			if (linkedElem != null)
			{
				// The linked document key is found by matching path names. With no match,
				// FirstOrDefault yields a default pair whose Key is null, and that null is stored.
				KeyValuePair<string, Autodesk.Revit.DB.Document> keyValuePair = linkedDocuments.Where((KeyValuePair<string, Autodesk.Revit.DB.Document> kvp) => kvp.Value?.PathName.Equals(linkedElem.OwnerDocument.PathName) ?? false).FirstOrDefault();
				nodeSettings.LinkedElementDocumentId = keyValuePair.Key;
			}
			// The node's own UniqueId is stored so that InitStatus can later detect settings that
			// name another instance.
			nodeSettings.LinkedElementId = linkedConnector.owner.UniqueId;
			nodeSettings.LinkedConnectorId = linkedConnector.connector.Id;
			nodeSettings.NodeElementId = ((Element)nodeInstance).UniqueId;
			nodeSettings.SaveSettings();
			CopyParametersFromLinkedElement();
		}

		public bool DeleteNode()
		{
			if (nodeElem == null)
			{
				throw new InvalidOperationException("element is null");
			}
			// On failure nodeElem is kept, so the node still counts as present.
			ICollection<ElementId> deletedIds = document.document.Delete(((ElementBase)nodeElem).ElemID);
			if (deletedIds == null || deletedIds.Count == 0)
			{
				return false;
			}
			nodeElem = null;
			return true;
		}

		public bool MoveNode()
		{
			if (linkedConnector == null || nodeElem == null)
			{
				throw new InvalidOperationException("element is null");
			}
			Level level = null;
			if (linkedElem.OwnerDocument.Equals(document.document))
			{
				level = linkedElem.level;
			}
			else
			{
				level = CRevDocumentUtil.solveLevelOfElevation(document, linkedConnector.connector.Origin.Z);
			}
			// The level is assigned before moveTo, and only the result of moveTo decides the
			// return value.
			nodeElem.level = level;
			if (!nodeElem.moveTo(linkedConnector.connector.Origin))
			{
				return false;
			}
			return true;
		}

		public void CopyParametersFromLinkedElement()
		{
			if (linkedConnector == null || nodeElem == null)
			{
				throw new InvalidOperationException("element is null");
			}
			// Only classifications 30, 31 and 6 carry these connector values; others copy just the
			// object id.
			if (linkedConnector.systemClassification() == 30 || linkedConnector.systemClassification() == 31 || linkedConnector.systemClassification() == 6)
			{
				MEPFamilyConnectorInfo connectorInfo = linkedConnector.connector.GetMEPConnectorInfo() as MEPFamilyConnectorInfo;
				if (connectorInfo != null)
				{
					DoubleParameterValue doubleValue = connectorInfo.GetConnectorParameterValue(new ElementId((BuiltInParameter)(-1140004))) as DoubleParameterValue;
					// Zero values are skipped, so existing node values stay, except the second
					// value, which falls back to 1.0.
					if (doubleValue != null && doubleValue.Value != 0.0)
					{
						((ElementBase)nodeElem).Parameters.setValue<double>(CSharedParamId.ElecConnNodeIndicatedLoadRating, doubleValue.Value);
					}
					doubleValue = (connectorInfo.GetConnectorParameterValue(new ElementId((BuiltInParameter)(-1140008))) as DoubleParameterValue);
					if (doubleValue != null && doubleValue.Value != 0.0)
					{
						((ElementBase)nodeElem).Parameters.setValue<double>(CSharedParamId.ElecConnNodeApparentCurrent, doubleValue.Value);
					}
					else
					{
						((ElementBase)nodeElem).Parameters.setValue<double>(CSharedParamId.ElecConnNodeApparentCurrent, 1.0);
					}
					// The last two values are copied only while the node has no circuit of its
					// own.
					if (Circuit == null)
					{
						doubleValue = (connectorInfo.GetConnectorParameterValue(new ElementId((BuiltInParameter)(-1140002))) as DoubleParameterValue);
						if (doubleValue != null && doubleValue.Value != 0.0)
						{
							((ElementBase)nodeElem).Parameters.setValue<double>(CSharedParamId.ElecConnNodeApparentPower, doubleValue.Value);
						}
						IntegerParameterValue integerValue = connectorInfo.GetConnectorParameterValue(new ElementId((BuiltInParameter)(-1140001))) as IntegerParameterValue;
						if (integerValue != null && integerValue.Value != 0)
						{
							((ElementBase)nodeElem).Parameters.setValue<int>(CSharedParamId.ElecConnNodePolesCount, integerValue.Value);
						}
					}
				}
			}
			string result = string.Empty;
			// An empty host id leaves the node's value untouched.
			if (linkedElem.Parameters.tryGetValue<string>(CSharedParamId.HankkeenOsaAlikohdeID2, ref result) && !string.IsNullOrEmpty(result))
			{
				((ElementBase)nodeElem).Parameters.setValue<string>(CSharedParamId.HankkeenOsaAlikohdeID2, result);
			}
		}

		/// <summary>
		/// Mirrors CopyParametersFromLinkedElement: each nonzero host value is compared exactly
		/// with the node's stored value, and the first difference returns true. Zero host values
		/// are skipped, so the 1.0 default stored for a zero second value never counts as a change.
		/// </summary>
		public bool IsHostUpdated()
		{
			if (linkedConnector == null || nodeElem == null)
			{
				throw new InvalidOperationException("element is null");
			}
			if (linkedConnector.systemClassification() == 30 || linkedConnector.systemClassification() == 31 || linkedConnector.systemClassification() == 6)
			{
				MEPFamilyConnectorInfo connectorInfo = linkedConnector.connector.GetMEPConnectorInfo() as MEPFamilyConnectorInfo;
				if (connectorInfo != null)
				{
					DoubleParameterValue doubleValue = connectorInfo.GetConnectorParameterValue(new ElementId((BuiltInParameter)(-1140004))) as DoubleParameterValue;
					if (doubleValue != null && doubleValue.Value != 0.0)
					{
						double loadRating = 0.0;
						((ElementBase)nodeElem).Parameters.tryGetValue<double>(CSharedParamId.ElecConnNodeIndicatedLoadRating, ref loadRating);
						if (doubleValue.Value != loadRating)
						{
							return true;
						}
					}
					doubleValue = (connectorInfo.GetConnectorParameterValue(new ElementId((BuiltInParameter)(-1140008))) as DoubleParameterValue);
					if (doubleValue != null && doubleValue.Value != 0.0)
					{
						double apparentCurrent = 0.0;
						((ElementBase)nodeElem).Parameters.tryGetValue<double>(CSharedParamId.ElecConnNodeApparentCurrent, ref apparentCurrent);
						if (doubleValue.Value != apparentCurrent)
						{
							return true;
						}
					}
					// As in the copy, the circuit-dependent values are checked only when the node
					// has no circuit.
					if (Circuit == null)
					{
						doubleValue = (connectorInfo.GetConnectorParameterValue(new ElementId((BuiltInParameter)(-1140002))) as DoubleParameterValue);
						if (doubleValue != null && doubleValue.Value != 0.0)
						{
							double apparentPower = 0.0;
							((ElementBase)nodeElem).Parameters.tryGetValue<double>(CSharedParamId.ElecConnNodeApparentPower, ref apparentPower);
							if (doubleValue.Value != apparentPower)
							{
								return true;
							}
						}
						IntegerParameterValue integerValue = connectorInfo.GetConnectorParameterValue(new ElementId((BuiltInParameter)(-1140001))) as IntegerParameterValue;
						if (integerValue != null && integerValue.Value != 0)
						{
							int polesCount = 0;
							((ElementBase)nodeElem).Parameters.tryGetValue<int>(CSharedParamId.ElecConnNodePolesCount, ref polesCount);
							if (integerValue.Value != polesCount)
							{
								return true;
							}
						}
					}
				}
			}
			// The object id counts only when the host has a non-empty one; for example, host "A"
			// with node "" counts as updated, while host "" never does.
			string hostObjectId = string.Empty;
			if (linkedElem.Parameters.tryGetValue<string>(CSharedParamId.HankkeenOsaAlikohdeID2, ref hostObjectId) && !string.IsNullOrEmpty(hostObjectId))
			{
				string nodeObjectId = string.Empty;
				((ElementBase)nodeElem).Parameters.tryGetValue<string>(CSharedParamId.HankkeenOsaAlikohdeID2, ref nodeObjectId);
				if (!hostObjectId.Equals(nodeObjectId))
				{
					return true;
				}
			}
			return false;
		}
	}
}
