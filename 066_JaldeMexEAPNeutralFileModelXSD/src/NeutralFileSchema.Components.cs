/*
 * Maps the components part of the exchange format onto classes that the XmlSerializer reads and
 * writes. Each role wrapper (source, transmission, distribution, switch, load) holds one concrete
 * device in an object Item, and the serializer picks the element name for it from the runtime
 * type. Item is followed by a Properties element, which the constructor creates in advance.
 * Optional numeric elements are paired with XmlIgnore'd ...Specified flags, which decide whether
 * the value is written and are set when it is read. Because members use Order, every serialized
 * member of a class needs an Order value, and elements are written in that sequence.
 */
namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Live conductors present at a terminal.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public enum TerminalPolarity {
        /// <summary>
        /// Members are written by name as the element text, so renaming one changes the format, and
        /// text that matches no member makes deserialization fail.
        /// </summary>
        ThreePhases,
        ThreePhasesNeutral,
        TwoPhases,
        TwoPhasesNeutral,
        OnePhaseNeutral,
    }

    /// <summary>
    /// Inline (anonymous) schema type for the source's Properties element; StandardTypeOf is left
    /// out of the output when it is null.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentSourceProperties {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string StandardTypeOf { get; set; }
    }

    /// <summary>
    /// The source part of a component: the kind of source in Item.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentSource {

        /// <summary>
        /// Creating Properties in advance means a new source always writes an empty Properties
        /// element, and the property stays non-null when a read finds none.
        /// </summary>
        public ElectricalComponentSource() {
            this.Properties = new ElectricalComponentSourceProperties();
        }

        /// <summary>
        /// Only an ElectricalComponent_MvLvTransformer or an ElectricalComponent_LvLvTransformer
        /// can be serialized here. The serializer writes MvLvTransformer or LvLvTransformer
        /// according to the object's type and throws for any other type. Null writes no element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("MvLvTransformer", typeof(ElectricalComponent_MvLvTransformer), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("LvLvTransformer", typeof(ElectricalComponent_LvLvTransformer), Order=0)]
        public object Item { get; set; }

        /// <summary>
        /// Order=1 places Properties after the device element in the written sequence.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ElectricalComponentSourceProperties Properties { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentTransmissionProperties {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string StandardTypeOf { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ConductorCore_Elec PhaseConductorCore { get; set; }

        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML; the serializer writes PhaseConductorCore
        /// only when the flag is true, and sets it true when that element is read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PhaseConductorCoreSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ConductorCore_Elec NeutralConductorCore { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NeutralConductorCoreSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ConductorCore_Elec PEConductorCore { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PEConductorCoreSpecified { get; set; }

        /// <summary>
        /// A double cannot be null, so presence depends on DeltaUMaxSpecified: setting DeltaUMax to
        /// 3.0 with the flag left false writes no element, and reading a file without it leaves 0
        /// with the flag false.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public double DeltaUMax { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeltaUMaxSpecified { get; set; }
    }

    /// <summary>
    /// The transmission part of a component (cable or busway) in Item, with its conductor choices.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentTransmission {

        /// <summary>
        /// As in the other role wrappers, Properties starts non-null, so conductor choices can be
        /// set without creating it first.
        /// </summary>
        public ElectricalComponentTransmission() {
            this.Properties = new ElectricalComponentTransmissionProperties();
        }

        /// <summary>
        /// Busway is allowed both here and in ElectricalComponentDistribution.Item, so the same
        /// device class can fill either role; any type other than these two fails at serialization.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Cable", typeof(ElectricalComponent_Cable), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Busway", typeof(ElectricalComponent_Busway), Order=0)]
        public object Item { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ElectricalComponentTransmissionProperties Properties { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentDistributionProperties {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string StandardTypeOf { get; set; }
    }

    /// <summary>
    /// The distribution part of a component (busbar or busway) in Item.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentDistribution {

        /// <summary>
        /// Creating Properties in advance keeps it non-null after a read that finds no Properties
        /// element.
        /// </summary>
        public ElectricalComponentDistribution() {
            this.Properties = new ElectricalComponentDistributionProperties();
        }

        /// <summary>
        /// The element name follows the runtime type: an ElectricalComponent_Busbar is written as
        /// Busbar, and an ElectricalComponent_Busway as Busway.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Busbar", typeof(ElectricalComponent_Busbar), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Busway", typeof(ElectricalComponent_Busway), Order=0)]
        public object Item { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ElectricalComponentDistributionProperties Properties { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentSwitchProperties {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string StandardTypeOf { get; set; }
    }

    /// <summary>
    /// The switching part of a component in Item; StandardTypeOf tells an MV switch ("MVSwitch") from the others.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentSwitch {

        public ElectricalComponentSwitch() {
            this.Properties = new ElectricalComponentSwitchProperties();
        }

        /// <summary>
        /// Only one type is allowed, yet the property is declared as object; anything other than
        /// ElectricalComponent_Switch or null cannot be serialized.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Switch", typeof(ElectricalComponent_Switch), Order=0)]
        public object Item { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ElectricalComponentSwitchProperties Properties { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentLoadProperties {

        /// <summary>
        /// Sr and Ir have no Specified flags, so both are always written, as 0 if never set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double Sr { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double Ir { get; set; }
    }

    /// <summary>
    /// The load part of a component (passive load or motor) in Item, with its apparent power Sr (VA) and rated current Ir (A).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentLoad {

        /// <summary>
        /// Because Properties is created in advance, a new load writes Sr and Ir as 0 before any
        /// value is assigned.
        /// </summary>
        public ElectricalComponentLoad() {
            this.Properties = new ElectricalComponentLoadProperties();
        }

        /// <summary>
        /// PassiveLoad and Motor elements map to ElectricalComponent_PassiveLoad and
        /// ElectricalComponent_Motor respectively.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("PassiveLoad", typeof(ElectricalComponent_PassiveLoad), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Motor", typeof(ElectricalComponent_Motor), Order=0)]
        public object Item { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ElectricalComponentLoadProperties Properties { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_MvLvTransformerProperties {

        /// <summary>
        /// ShortCircuitVoltage is written only when ShortCircuitVoltageSpecified is true; a new
        /// transformer has the flag false, so its Properties element is written empty.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double ShortCircuitVoltage { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShortCircuitVoltageSpecified { get; set; }
    }

    /// <summary>
    /// An MV/LV transformer.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_MvLvTransformer {

        public ElectricalComponent_MvLvTransformer() {
            this.Properties = new ElectricalComponent_MvLvTransformerProperties();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ElectricalComponent_MvLvTransformerProperties Properties { get; set; }
    }

    /// <summary>
    /// An LV/LV transformer.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_LvLvTransformer {

        /// <summary>
        /// Reuses the MV/LV properties class, so both transformer kinds carry the same optional
        /// ShortCircuitVoltage element.
        /// </summary>
        public ElectricalComponent_LvLvTransformer() {
            this.Properties = new ElectricalComponent_MvLvTransformerProperties();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ElectricalComponent_MvLvTransformerProperties Properties { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_CableInstallationMethod {

        /// <summary>
        /// Both values are strings written as given, with no check; a null value leaves its element
        /// out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string InstallationMethodNumber { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ReferenceMethod { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_CableProperties {

        /// <summary>
        /// InstallationMethod is created in advance, so a new cable writes an empty
        /// InstallationMethod element ahead of Length.
        /// </summary>
        public ElectricalComponent_CableProperties() {
            this.InstallationMethod = new ElectricalComponent_CableInstallationMethod();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ElectricalComponent_CableInstallationMethod InstallationMethod { get; set; }

        /// <summary>
        /// Length has no Specified flag, so it is always written; a cable whose length was never
        /// set writes 0.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double Length { get; set; }
    }

    /// <summary>
    /// A cable, with its length and installation method.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_Cable {

        public ElectricalComponent_Cable() {
            this.Properties = new ElectricalComponent_CableProperties();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ElectricalComponent_CableProperties Properties { get; set; }
    }

    /// <summary>
    /// A busway (busbar trunking) run.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_Busway {

        /// <summary>
        /// Like the cable's length, always written, 0 by default.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double Length { get; set; }
    }

    /// <summary>
    /// A switchboard busbar.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_Busbar {

        /// <summary>
        /// Rating is always written, 0 unless set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double Rating { get; set; }
    }

    /// <summary>
    /// A switching device.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_Switch {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double Rating { get; set; }
    }

    /// <summary>
    /// A passive load.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_PassiveLoad {

        /// <summary>
        /// Pr is always written; the load role's Sr and Ir are held in
        /// ElectricalComponentLoadProperties, not here.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double Pr { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_MotorProperties {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double RatedMechanicalPower { get; set; }
    }

    /// <summary>
    /// A motor.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent_Motor {

        /// <summary>
        /// Properties is created in advance, so RatedMechanicalPower can be set straight away; it
        /// is always written, 0 by default.
        /// </summary>
        public ElectricalComponent_Motor() {
            this.Properties = new ElectricalComponent_MotorProperties();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ElectricalComponent_MotorProperties Properties { get; set; }
    }

}
