/*
 * Object model for the electrical-distribution exchange format, read and written with
 * XmlSerializer. ElectricalProject is the root: Serialize turns the whole tree into an XML string
 * and Deserialize rebuilds it, both through one cached serializer. Each property's attribute fixes
 * its element or attribute name and its place in the sequence. Elements link to one another
 * through string id attributes held in EntityReference objects rather than by nesting.
 * Constructors create child objects and lists up front, so code building a project can add to them
 * without null checks.
 */
namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;

    /// <summary>
    /// Root of the neutral file: the project's description and contacts, its electrical network,
    /// the equipments (switchboards) and the selected products.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format", IsNullable=false)]
    public class ElectricalProject {

        /// <summary>
        /// Shared by every instance and filled on the first Serialize or Deserialize call through
        /// the Serializer property.
        /// </summary>
        private static XmlSerializer serializer;

        /// <summary>
        /// Description and id stay null, so XmlSerializer leaves them out of the output until they
        /// are set; the four children are non-null and so are always written as elements.
        /// </summary>
        public ElectricalProject() {
            this.Contacts = new List<object>();
            this.Network = new Network();
            this.Equipments = new Equipments();
            this.Products = new Products();
        }

        /// <summary>
        /// XmlSerializer requires that once one member of a type sets Order, every serialized
        /// element member does, so a new property here needs its own Order value.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ProjectDescription Description { get; set; }

        /// <summary>
        /// Each entry is written inside Contacts as a Person or Company element according to its
        /// runtime type; an object of any other type makes Serialize throw.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Order=1)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Person", typeof(Person), IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Company", typeof(Company), IsNullable=false)]
        public List<object> Contacts { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public Network Network { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public Equipments Equipments { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public Products Products { get; set; }

        /// <summary>
        /// Written as an attribute of the root element; other elements carry ids the same way, and
        /// EntityReference points at them by that value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }

        /// <summary>
        /// Building an XmlSerializer for a type generates serialization code, which is costly, so
        /// it is made once on first use and reused.
        /// </summary>
        private static XmlSerializer Serializer {
            get {
                if (serializer == null) {
                    serializer = new XmlSerializer(typeof(ElectricalProject));
                }
                return serializer;
            }
        }

        /// <summary>
        /// Writes this project as neutral-file XML.
        /// </summary>
        public virtual string Serialize() {
            // Because a StringWriter reports UTF-16, the XML declaration in the returned string
            // names utf-16 as its encoding.
            using (StringWriter writer = new StringWriter()) {
                Serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Reads a project from neutral-file XML.
        /// </summary>
        public static ElectricalProject Deserialize(string xml) {
            // Throws if xml is null, and throws InvalidOperationException if the text is not
            // well-formed or its root is not ElectricalProject in this namespace.
            using (StringReader reader = new StringReader(xml)) {
                return (ElectricalProject)Serializer.Deserialize(reader);
            }
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProjectDescription {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Number { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public Address Site { get; set; }

        /// <summary>
        /// Customer and Contractor carry only an id that is matched against the id of another
        /// element in the file, not a copy of that element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public EntityReference Customer { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public EntityReference Contractor { get; set; }
    }

    /// <summary>
    /// Points at another element of the file by its id.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class EntityReference {

        /// <summary>
        /// Written as an attribute, so a reference serializes as an empty element, such as
        /// Customer, with only an id attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Address {

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Street { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string PostalCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string City { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Country { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Person {

        public Person() {
            this.PhoneNumbers = new PhoneNumberList();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FirstName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string MiddleName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string LastName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public PhoneNumberList PhoneNumbers { get; set; }

        /// <summary>
        /// Links the person to a Company contact by id instead of nesting the company inside the
        /// person.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public EntityReference Company { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Company {

        public Company() {
            this.PhoneNumbers = new PhoneNumberList();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public Address Address { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public PhoneNumberList PhoneNumbers { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Website { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class PhoneNumberList {

        public PhoneNumberList() {
            this.Phone = new List<PhoneNumberListPhone>();
        }

        /// <summary>
        /// There is no wrapper element: each entry becomes its own Phone element directly under the
        /// list's element, and an empty list writes nothing inside it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Phone", Order=0)]
        public List<PhoneNumberListPhone> Phone { get; set; }
    }

    /// <summary>
    /// AnonymousType means this class maps to a type declared inline in the schema, not a named
    /// one; the same holds for the other classes marked this way.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class PhoneNumberListPhone {

        /// <summary>
        /// A non-nullable enum, so the attribute is always written; an object whose Kind was never
        /// set writes Phone, the enum's first member.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PhoneNumberListPhoneKind Kind { get; set; }

        /// <summary>
        /// The number itself becomes the element's text content, next to the Kind attribute.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public enum PhoneNumberListPhoneKind {
        /// <summary>
        /// Member names are the literal attribute values in the XML, so renaming one changes the
        /// format, and a value not listed here fails deserialization.
        /// </summary>
        Phone,
        Mobile,
        Fax,
        TollFreeNumber,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Equipments {

        public Equipments() {
            this.Equipment = new List<Equipment>();
        }

        /// <summary>
        /// Written without a wrapper: each equipment is a repeated Equipment element under
        /// Equipments.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Equipment", Order=0)]
        public List<Equipment> Equipment { get; set; }
    }

    /// <summary>
    /// A switchboard or enclosure, and the electrical functions it holds.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Equipment {

        public Equipment() {
            this.Electrical = new EquipmentElectrical();
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public EquipmentElectrical Electrical { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class EquipmentElectrical {

        public EquipmentElectrical() {
            this.Functions = new List<string>();
            this.Properties = new EquipmentElectricalProperties();
        }

        /// <summary>
        /// Unlike Equipment's list, this one has a wrapper: the strings appear as Function elements
        /// inside a Functions element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Function", IsNullable=false)]
        public List<string> Functions { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public EquipmentElectricalProperties Properties { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class EquipmentElectricalProperties {

        /// <summary>
        /// A double cannot be null, so Rating is always written and reads as 0 when never set;
        /// XmlSerializer formats it culture-independently.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public double Rating { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class Products {

        public Products() {
            this.ProductList1 = new ProductList();
        }

        /// <summary>
        /// The attribute names the XML element ProductList, so renaming the ProductList1 property
        /// does not change the file format.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ProductList", Order=0)]
        public ProductList ProductList1 { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductList {

        public ProductList() {
            this.Pack = new List<ProductPack>();
        }

        /// <summary>
        /// Each pack is a repeated Pack element with no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Pack", Order=0)]
        public List<ProductPack> Pack { get; set; }
    }

    /// <summary>
    /// The products chosen for one device, and the device instances that use them.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPack {

        public ProductPack() {
            this.Instances = new ProductPackInstances();
            this.Product = new ProductPackProduct();
        }

        /// <summary>
        /// Instance holds only the ids of the elements that use the pack; the products themselves
        /// sit in Product.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ProductPackInstances Instances { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ProductPackProduct Product { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackInstances {

        public ProductPackInstances() {
            this.Instance = new List<EntityReference>();
        }

        [System.Xml.Serialization.XmlElementAttribute("Instance", Order=0)]
        public List<EntityReference> Instance { get; set; }
    }

    /// <summary>
    /// The products of a pack; Items holds one ProductPackProduct* object per product.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductPackProduct {

        public ProductPackProduct() {
            this.Items = new List<object>();
        }

        /// <summary>
        /// On read, the element name picks the class; on write, the runtime class picks the element
        /// name, so a ProductPackProductCable object is written as Cable. All share Order 0, so the
        /// kinds may appear in any mix and sequence. A new kind needs its own attribute line here.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("BTS", typeof(ProductPackProductBTS), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Cable", typeof(ProductPackProductCable), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Capacitor", typeof(ProductPackProductCapacitor), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("CircuitBreaker", typeof(ProductPackProductCircuitBreaker), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Contactor", typeof(ProductPackProductContactor), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("FuseCombinationUnit", typeof(ProductPackProductFuseCombinationUnit), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("ResidualCurrentDevice", typeof(ProductPackProductResidualCurrentDevice), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("SurgeArrester", typeof(ProductPackProductSurgeArrester), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Switch", typeof(ProductPackProductSwitch), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("ThermalRelay", typeof(ProductPackProductThermalRelay), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Transformer", typeof(ProductPackProductTransformer), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("UPS", typeof(ProductPackProductUPS), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("VariableSpeedDrive", typeof(ProductPackProductVariableSpeedDrive), Order=0)]
        public List<object> Items { get; set; }
    }
}
