// BelviLix element and calculation layer (Welvidor.BelviLix): one node of the connection node catalogue: its family (rfa) name, type name, texts, category, system, symbol and the parameter values its type and instances get.
using System.Collections.Generic;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class ElecConnNodeDefinition
    {
        [XmlAttribute] public string RfaName { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string UserCode { get; set; }
        [XmlAttribute] public string Description { get; set; }
        [XmlAttribute] public string DefaultSystem { get; set; }
        [XmlAttribute] public BuiltInCategory Category { get; set; } = BuiltInCategory.OST_ElectricalFixtures;
        [XmlAttribute] public MEPSystemClassification SystemClassification { get; set; }
        [XmlAttribute] public string SymbolId { get; set; }

        /// <summary>The family file of the node's 2D symbol, beside the catalogue unless a full path; empty for none.</summary>
        [XmlAttribute] public string SymbolRfa { get; set; }

        /// <summary>The picture of the node's symbol, beside the catalogue unless a full path; empty for none.</summary>
        [XmlAttribute] public string SymbolImage { get; set; }

        [XmlElement(ElementName = "TypeParameter")]
        public List<ElecConnNodeParameterValue> TypeParameters { get; set; } = new List<ElecConnNodeParameterValue>();

        [XmlElement(ElementName = "InstanceParameter")]
        public List<ElecConnNodeParameterValue> InstanceParameters { get; set; } = new List<ElecConnNodeParameterValue>();
    }
}
