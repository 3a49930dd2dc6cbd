namespace JaldeMex.EAP.NeutralFileModel.Validators {
    using System;
    using System.IO;
    using System.Xml;
    using JaldeMex.EAP.NeutralFileModel.XSD;

    /// <summary>
    /// A neutral file conforms when it is well-formed XML whose root is the ElectricalProject
    /// element of the exchange-format namespace and the model reads it without error. (The XSD
    /// files of the format are not shipped, so no schema validation is done.)
    /// </summary>
    public class NeutralFileXmlValidator : INeutralFileXmlValidator {

        private const string ExchangeFormatNamespace = "http://www.jaldemex.com/electrical-distribution/exchange-format";

        public bool Validate(string neutralFileXml) {
            if (string.IsNullOrEmpty(neutralFileXml)) {
                return false;
            }
            try {
                XmlDocument document = new XmlDocument();
                document.LoadXml(neutralFileXml);
                if (document.DocumentElement.LocalName != "ElectricalProject" || document.DocumentElement.NamespaceURI != ExchangeFormatNamespace) {
                    return false;
                }
                ElectricalProject.Deserialize(neutralFileXml);
                return true;
            }
            catch (XmlException) {
                return false;
            }
            catch (InvalidOperationException) {
                return false;
            }
        }
    }
}
