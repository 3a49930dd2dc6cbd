// BelviLix element and calculation layer (Welvidor.BelviLix): links between a model element and its schematic symbol, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Each linked element keeps, in its element settings, the project id and unique id of its pair,
    /// which may lie in another open project.
    /// </summary>
    public static partial class CRevSchematicUtils
    {
        /// <summary>The element settings' field that holds the link.</summary>
        private const string LinkStorageName = "MC Schematic Link Element";

        public enum SchematicLinkCreationStatus
        {
            success = 0,
            elementNotFound = 1,
            pinSelectionCancelled = 2,
            alreadyLinked = 3,
        }

        public enum SchematicLinkValidity
        {
            linkValidityNoData = 0,
            linkValid = 1,
            linkedElementNotFound = 2,
            linkNotMutual = 3,
        }

        /// <summary>The model categories whose elements take part in schematic links.</summary>
        public static List<BuiltInCategory> modelCategories => new List<BuiltInCategory>
        {
            BuiltInCategory.OST_ElectricalEquipment, BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_LightingFixtures,
            BuiltInCategory.OST_LightingDevices, BuiltInCategory.OST_CommunicationDevices, BuiltInCategory.OST_FireAlarmDevices,
            BuiltInCategory.OST_MechanicalEquipment, BuiltInCategory.OST_DuctTerminal, BuiltInCategory.OST_DuctAccessory,
            BuiltInCategory.OST_PipeAccessory, BuiltInCategory.OST_PlumbingFixtures, BuiltInCategory.OST_DuctCurves,
            BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_ElectricalCircuit,
        };

        /// <summary>The drafting categories of the schematic symbols and lines.</summary>
        public static List<BuiltInCategory> schemaCategories => new List<BuiltInCategory>
        {
            BuiltInCategory.OST_DetailComponents, BuiltInCategory.OST_GenericAnnotation, BuiltInCategory.OST_Lines,
        };

        /// <summary>The link stored in the element; empty when it has none.</summary>
        public static ObjectId linkIdFromElement(this Element element)
        {
            var xml = settings(element).GetValue(LinkStorageName);
            var linked = string.IsNullOrEmpty(xml) ? null : SerializeXmlBase.FromXmlString<LinkedElement>(xml);
            return linked == null ? new ObjectId(string.Empty, string.Empty) : new ObjectId(linked.ProjectId, linked.UniqueId);
        }

        /// <summary>
        /// The linked element: looked up in the document when the link names no project or the
        /// document's own, else in the open project of that id. Null when not found.
        /// </summary>
        public static Element elementByLinkId(Document doc, ObjectId linkId)
        {
            if (doc == null || linkId.IsEmpty)
                return null;
            if (!string.IsNullOrEmpty(linkId.ProjectId) && linkId.ProjectId != doc.ProjectInformation?.UniqueId)
                doc = doc.Application.Documents.Cast<Document>().FirstOrDefault(d => !d.IsFamilyDocument && d.ProjectInformation?.UniqueId == linkId.ProjectId);
            return doc?.GetElement(linkId.UniqueId);
        }

        /// <summary>
        /// Links the two elements to each other (in the callers' transactions). An element already
        /// linked to a third, still existing element is not relinked.
        /// </summary>
        public static bool createLink(Element element1, Element element2, ref SchematicLinkCreationStatus status1, ref SchematicLinkCreationStatus status2)
        {
            status1 = linkedElsewhere(element1, element2) ? SchematicLinkCreationStatus.alreadyLinked : SchematicLinkCreationStatus.success;
            status2 = linkedElsewhere(element2, element1) ? SchematicLinkCreationStatus.alreadyLinked : SchematicLinkCreationStatus.success;
            if (status1 != SchematicLinkCreationStatus.success || status2 != SchematicLinkCreationStatus.success)
                return false;
            store(element1, element2.GetObjectId());
            store(element2, element1.GetObjectId());
            return true;
        }

        /// <summary>
        /// Removes the element's link, and the pair's link back to it when alsoLinked is set.
        /// False when the element had no link.
        /// </summary>
        public static bool unlink(Element element, bool alsoLinked)
        {
            var linkId = linkIdFromElement(element);
            if (linkId.IsEmpty)
                return false;
            if (alsoLinked)
            {
                var pair = elementByLinkId(element.Document, linkId);
                if (pair != null && pair.IsValidObject && linkIdFromElement(pair).UniqueId == element.UniqueId)
                    clear(pair);
            }
            clear(element);
            return true;
        }

        /// <summary>True when the two elements are linked to each other.</summary>
        public static bool isLinkValid(this Element element, Element linked)
            => linked != null && linkIdFromElement(element).UniqueId == linked.UniqueId && linkIdFromElement(linked).UniqueId == element.UniqueId;

        /// <summary>True when the element's link leads to an element that links back; that element is given out.</summary>
        public static bool isLinkValid(Element element, ref Element existLink, ref SchematicLinkValidity validity, ref string errDescription)
        {
            existLink = null;
            var linkId = linkIdFromElement(element);
            if (linkId.IsEmpty)
            {
                validity = SchematicLinkValidity.linkValidityNoData;
                errDescription = "The element has no link.";
                return false;
            }
            var linked = elementByLinkId(element.Document, linkId);
            if (linked == null || !linked.IsValidObject)
            {
                validity = SchematicLinkValidity.linkedElementNotFound;
                errDescription = "Linked element not found.";
                return false;
            }
            existLink = linked;
            if (!isLinkValid(element, linked))
            {
                validity = SchematicLinkValidity.linkNotMutual;
                errDescription = "The linked element is linked to another element.";
                return false;
            }
            validity = SchematicLinkValidity.linkValid;
            errDescription = string.Empty;
            return true;
        }

        /// <summary>True when any element of the group is linked.</summary>
        public static bool isGroupLinked(Document doc, ElementGroup group)
            => group.DeviceList.Select(d => doc.GetElement(d.UniqueId)).Any(e => e != null && !linkIdFromElement(e).IsEmpty);

        /// <summary>The product database's name of the part class, or its number when it has none.</summary>
        public static string getPartClassName(int partClassId) => CRevUtil.getPartClassName(partClassId);

        public static string getStatusText(SchematicLinkCreationStatus status)
        {
            switch (status)
            {
                case SchematicLinkCreationStatus.success: return "Link created.";
                case SchematicLinkCreationStatus.elementNotFound: return "Linked element not found.";
                case SchematicLinkCreationStatus.pinSelectionCancelled: return "No element to link.";
                default: return "The element is already linked to another element.";
            }
        }

        private static bool linkedElsewhere(Element element, Element other)
        {
            var linkId = linkIdFromElement(element);
            if (linkId.IsEmpty || linkId.UniqueId == other.UniqueId)
                return false;
            var linked = elementByLinkId(element.Document, linkId);
            return linked != null && linked.IsValidObject;
        }

        private static ElementSettings settings(Element element)
            => new ElementSettings(element, CSchemaFactory.GetSchema(CSchemaFactory.SchemaId_ElementSettings));

        private static void store(Element element, ObjectId linkId)
        {
            var elementSettings = settings(element);
            var linked = new LinkedElement { ProjectId = linkId.ProjectId, UniqueId = linkId.UniqueId };
            linked.SaveToString(out var xml);
            elementSettings.SetValue(LinkStorageName, xml);
            elementSettings.SaveSettings();
        }

        private static void clear(Element element)
        {
            var elementSettings = settings(element);
            elementSettings.ClearValue(LinkStorageName);
            elementSettings.SaveSettings();
        }
    }
}
