/*
 * Maps the functions part of the exchange format: a list of functions, each naming its components
 * as strings and carrying optional source, converter and receiver types. Each function also holds
 * one set of calculated results per exploitation mode. Constructors create every child object and
 * list in advance, so a new object graph can be filled in without null checks and is written with
 * empty elements wherever nothing was set. Per-phase results and the function types use
 * XmlIgnore'd ...Specified flags to choose what is written.
 */
namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalFunctions {

        public ElectricalFunctions() {
            // Non-null from the start, so functions can be added directly.
            this.Function = new List<ElectricalFunction>();
        }

        /// <summary>
        /// A list marked with XmlElementAttribute is written as repeated Function elements directly
        /// inside this element, with no extra wrapper; an empty list writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Function", Order=0)]
        public List<ElectricalFunction> Function { get; set; }
    }

    /// <summary>
    /// An electrical function (source, converter, receiver...) of a group of components, with the values calculated for it.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalFunction {

        /// <summary>
        /// All five members start non-null, so a new function writes empty SourceFunction,
        /// ConverterFunction, ReceiverFunction and ExploitationModes elements even when only
        /// Components is filled.
        /// </summary>
        public ElectricalFunction() {
            this.Components = new List<string>();
            this.SourceFunction = new ElectricalFunctionSource();
            this.ConverterFunction = new ElectricalFunctionConverter();
            this.ReceiverFunction = new ElectricalFunctionReceiver();
            this.ExploitationModes = new ExploitationModes();
        }

        /// <summary>
        /// Each string becomes one Component element, in list order; a read yields one entry per
        /// Component element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Component", Order=0)]
        public List<string> Components { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ElectricalFunctionSource SourceFunction { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ElectricalFunctionConverter ConverterFunction { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ElectricalFunctionReceiver ReceiverFunction { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ExploitationModes ExploitationModes { get; set; }

        /// <summary>
        /// The attribute is named id in lower case, as it stands; a null id is left out.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalFunctionSource {

        /// <summary>
        /// The enum value is written only when TypeSpecified is true, so a new function writes an
        /// empty SourceFunction element until the flag is set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ElectricalFunction_SourceType Type { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalFunctionConverter {

        /// <summary>
        /// Same flag rule as SourceFunction.Type: Type holds the enum's default value but is not
        /// written while TypeSpecified is false.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ElectricalFunction_ConverterType Type { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalFunctionReceiver {

        /// <summary>
        /// ReceiverFunction.Type follows the same rule, and reading the element sets TypeSpecified
        /// to true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ElectricalFunction_ReceiverType Type { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ExploitationModes {

        /// <summary>
        /// Starts empty; each entry is written as a repeated Properties element, one per
        /// exploitation mode.
        /// </summary>
        public ExploitationModes() {
            this.Properties = new List<ExploitationModeProperties>();
        }

        [System.Xml.Serialization.XmlElementAttribute("Properties", Order=0)]
        public List<ExploitationModeProperties> Properties { get; set; }
    }

    /// <summary>
    /// The values calculated for one exploitation mode.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ExploitationModeProperties {

        /// <summary>
        /// All four result groups are created in advance, so a new entry writes every group, with
        /// ThreePhases and the short-circuit values as 0.
        /// </summary>
        public ExploitationModeProperties() {
            this.CurrentDemand = new PhaseValues();
            this.InnerVoltageDrop = new PhaseValues();
            this.CumulatedVoltageDrop = new PhaseValues();
            this.ShortCircuitCurrent = new ShortCircuitCurrents();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public PhaseValues CurrentDemand { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public PhaseValues InnerVoltageDrop { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public PhaseValues CumulatedVoltageDrop { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ShortCircuitCurrents ShortCircuitCurrent { get; set; }

        /// <summary>
        /// Attribute naming the mode these results belong to; a null value writes no attribute, and
        /// nothing here prevents two entries from sharing a mode.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ExploitationMode { get; set; }
    }

    /// <summary>
    /// A value per phase (currents in A, voltage drops in %).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class PhaseValues {

        /// <summary>
        /// ThreePhases has no flag and is always written; each of the six per-phase values below
        /// appears only when its own flag is true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double ThreePhases { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double Phase1 { get; set; }

        /// <summary>
        /// Example: Phase1 = 12.5 with Phase1Specified true and every other flag false writes
        /// ThreePhases and then Phase1 only.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Phase1Specified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double Phase2 { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Phase2Specified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public double Phase3 { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Phase3Specified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public double Phase1Neutral { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Phase1NeutralSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public double Phase2Neutral { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Phase2NeutralSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public double Phase3Neutral { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Phase3NeutralSpecified { get; set; }
    }

    /// <summary>
    /// Short-circuit currents in A.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ShortCircuitCurrents {

        /// <summary>
        /// All three currents are always written, in the order IK3Max, IK1Min, If, as 0 when unset.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double IK3Max { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double IK1Min { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public double If { get; set; }
    }

}
