/*
 * Defines the classes that XmlSerializer maps to and from the network section of the exchange
 * format. A Network owns four list containers: devices, components, power connections and
 * functions. Components hold terminals, and connections join two terminals by their string ids.
 * Devices list component references as strings. Nothing in these classes resolves or checks those
 * references, so linking is up to the code that reads or writes the model. Every container is
 * created in its constructor, so a new model serializes with empty wrapper elements and callers
 * can add items at once.
 */
namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// The electrical network: devices, components with their terminals, the connections between terminals, and the functions.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Network {

        /// <summary>
        /// All four containers are created here, so a fresh Network writes four empty child
        /// elements rather than omitting them. Callers can also add devices, components or
        /// connections without null checks.
        /// </summary>
        public Network() {
            this.Devices = new Devices();
            this.Components = new ElectricalComponents();
            this.PowerConnections = new PowerConnections();
            this.Functions = new ElectricalFunctions();
        }

        /// <summary>
        /// XmlSerializer needs an Order on every element member once any member has one, so a new
        /// property here needs the next free number. The numbers fix the sequence in which the
        /// elements are written.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Devices Devices { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ElectricalComponents Components { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public PowerConnections PowerConnections { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ElectricalFunctions Functions { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Devices {

        public Devices() {
            this.Device = new List<Device>();
        }

        /// <summary>
        /// Naming the element on a List makes each item a sibling Device element directly inside
        /// Devices, with no extra wrapper. An empty list writes nothing between the Devices tags.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Device", Order=0)]
        public List<Device> Device { get; set; }
    }

    /// <summary>
    /// A device of the network (breaker, cable, transformer...): the components it is made of and the product instance chosen for it.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Device {

        public Device() {
            this.Components = new List<string>();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FunctionalName { get; set; }

        /// <summary>
        /// Each string becomes its own Component element holding that text. Nothing here checks
        /// that the text matches an ElectricalComponent id.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Component", Order=1)]
        public List<string> Components { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ProductInstance { get; set; }

        /// <summary>
        /// Written as an XML attribute, not an element, and a null value leaves the attribute out.
        /// Uniqueness among devices is not enforced here.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponents {

        public ElectricalComponents() {
            this.Component = new List<ElectricalComponent>();
        }

        [System.Xml.Serialization.XmlElementAttribute("Component", Order=0)]
        public List<ElectricalComponent> Component { get; set; }
    }

    /// <summary>
    /// One component of the network. Exactly one of the Source, Transmission, Distribution, Switch and Load parts is filled.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponent {

        public ElectricalComponent() {
            this.Terminals = new ElectricalComponentTerminals();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FunctionalName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ElectricalComponentTerminals Terminals { get; set; }

        /// <summary>
        /// The five component parts start out null and are omitted from the XML while null. The
        /// serializer writes every one that is set, so nothing in this class enforces that only one
        /// is filled.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ElectricalComponentSource SourceComponent { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ElectricalComponentTransmission TransmissionComponent { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ElectricalComponentDistribution DistributionComponent { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ElectricalComponentSwitch SwitchComponent { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public ElectricalComponentLoad LoadComponent { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

    /// <summary>
    /// AnonymousType maps this class to a type declared inline inside its parent element, not a
    /// named schema type.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentTerminals {

        public ElectricalComponentTerminals() {
            this.Terminal = new List<ElectricalComponentTerminal>();
        }

        [System.Xml.Serialization.XmlElementAttribute("Terminal", Order=0)]
        public List<ElectricalComponentTerminal> Terminal { get; set; }
    }

    /// <summary>
    /// A terminal of a component, where connections end.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentTerminal {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public TerminalPolarity Polarity { get; set; }

        /// <summary>
        /// As a double, Voltage is always written, so an unset terminal reads back as 0 rather than
        /// as absent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double Voltage { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public EarthingSystem SystemEarthingManagement { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class PowerConnections {

        public PowerConnections() {
            this.Connection = new List<ElectricalComponentConnection>();
        }

        [System.Xml.Serialization.XmlElementAttribute("Connection", Order=0)]
        public List<ElectricalComponentConnection> Connection { get; set; }
    }

    /// <summary>
    /// A connection from terminal EndpointA to terminal EndpointB (terminal ids).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ElectricalComponentConnection {

        /// <summary>
        /// Endpoints are plain strings; nothing here checks that they name existing terminals or
        /// that A and B differ.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string EndpointA { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string EndpointB { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

}
