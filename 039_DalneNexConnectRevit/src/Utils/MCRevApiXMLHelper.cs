/*
 * Collects optional product attribute values and turns them into the XML text of a
 * CRevDatasetAttributeProductData document. ToString appends one CRevDatasetAttributeItem block
 * per non-null property, each with a fixed attribute name, id and data type. It wraps the blocks
 * in the array and root elements and parses the result with XmlDocument before returning its
 * OuterXml. When HasData is false it returns an empty string instead.
 */
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Security;
using System.Xml;

namespace DalneNex.Connect.Revit.Utils
{
    /// <summary>
    /// A plain property bag: nothing is validated when set, and the XML is rebuilt from the current
    /// values on every ToString call.
    /// </summary>
    public class MCRevApiXMLHelper
    {
        #region Properties
        /// <summary>
        /// Every property is optional; null leaves the attribute out of the XML, while an empty
        /// string still writes an element with an empty value.
        /// </summary>
        public String RFAFilename { get; set; }
        public String Symbol { get; set; }
        public String AdditionalSymbol { get; set; }
        public String UserCode { get; set; }
        public String Description { get; set; }
        public String NationalCode { get; set; }
        public String URLAddress { get; set; }
        public String ProductVariable1 { get; set; }
        public String ProductVariable2 { get; set; }
        public String ProductVariable3 { get; set; }
        public String ProductVariable4 { get; set; }
        public String ProductVariable5 { get; set; }
        /// <summary>
        /// Nullable so an unset level can be told apart from 0; a value of 0 is still written.
        /// </summary>
        public float? DeviceInstallationLevel { get; set; }

        /// <summary>
        /// True when any attribute other than RFAFilename is set. RFAFilename alone leaves it
        /// false, and ToString then returns an empty string without writing the file name.
        /// </summary>
        public Boolean HasData
        {
            get
            {
                return Symbol != null ||
                       AdditionalSymbol != null ||
                       UserCode != null ||
                       Description != null ||
                       NationalCode != null ||
                       URLAddress != null ||
                       ProductVariable1 != null ||
                       ProductVariable2 != null ||
                       ProductVariable3 != null ||
                       ProductVariable4 != null ||
                       ProductVariable5 != null ||
                       DeviceInstallationLevel != null;
            }
        }
        #endregion Properties

        #region Methods
        private void Test()
        {
            CRevDatasetAttributeItemArray cRevDatasetAttributeItemArray = new CRevDatasetAttributeItemArray
            {
                datasetAttributeItemSet = new List<CRevDatasetAttributeItem>()
            };

            CRevDatasetAttributeItem cRevDatasetAttributeItemName = new CRevDatasetAttributeItem();
            CRevDatasetAttributeItem cRevDatasetAttributeItemNationalCode = new CRevDatasetAttributeItem();
            CRevDatasetAttributeItem cRevDatasetAttributeItemProductVar1 = new CRevDatasetAttributeItem();

            cRevDatasetAttributeItemName.id = 1508;
            cRevDatasetAttributeItemName.name = "AID_NAMEUTF8";
            cRevDatasetAttributeItemName.attributeValueString = "Kuvaus1";
            cRevDatasetAttributeItemName.dataType = AttributeDataTypeEnum.DataTypeString;

            cRevDatasetAttributeItemNationalCode.id = 1566;
            cRevDatasetAttributeItemNationalCode.name = "AID_QPDNATIONALCODE";
            cRevDatasetAttributeItemNationalCode.attributeValueString = "Finland";
            cRevDatasetAttributeItemNationalCode.dataType = AttributeDataTypeEnum.DataTypeString;

            cRevDatasetAttributeItemProductVar1.id = 1570;
            cRevDatasetAttributeItemProductVar1.name = "AID_QPDPRODUCTVAR1";
            cRevDatasetAttributeItemProductVar1.attributeValueString = "Tuotevariaabeli";
            cRevDatasetAttributeItemProductVar1.dataType = AttributeDataTypeEnum.DataTypeString;

            cRevDatasetAttributeItemArray.datasetAttributeItemSet.Add(cRevDatasetAttributeItemName);
            cRevDatasetAttributeItemArray.datasetAttributeItemSet.Add(cRevDatasetAttributeItemNationalCode);
            cRevDatasetAttributeItemArray.datasetAttributeItemSet.Add(cRevDatasetAttributeItemProductVar1);

            CXmlSerializeUtils.SerializeObject(cRevDatasetAttributeItemArray);
        }

        /// <summary>
        /// Blocks are appended in a fixed order, RFA file name first and installation level last,
        /// regardless of the order in which properties were set. Each block is a verbatim string,
        /// so its indentation and line breaks become part of the output.
        /// </summary>
        public override string ToString()
        {
            // Returns before any XML is built, so callers get an empty string rather than a
            // document with an empty attribute array.
            if (!HasData)
                return string.Empty;

            // Opens the root element with the XML Schema and schema-instance namespace
            // declarations plus the array element; the matching closing tags are appended at the
            // end.
            String xmlDocument = @"<CRevDatasetAttributeProductData xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""> 
   <CRevDatasetAttributeItemArray> 
"; //!Common lines
            // RFAFilename is written when set, but only if some other attribute has already made
            // HasData true.
            if (RFAFilename != null)
            {
                // Values are escaped before concatenation, so characters such as '<' or '&' keep
                // the built string well formed for LoadXml below.
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(RFAFilename) + @"</attributeValueString> 
         <name>AID_QPDRFAFILENAME</name> 
         <id>1563</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![RFAFilename]

            // Each string attribute follows the same pattern: the escaped value, then the
            // attribute name, its numeric id and DataTypeString; only the value varies per
            // instance.
            if (Symbol != null)
            {
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(Symbol) + @"</attributeValueString> 
         <name>AID_REF2DSYMBOL_</name> 
         <id>1567</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![Symbol]

            if (AdditionalSymbol != null)
            {
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(AdditionalSymbol) + @"</attributeValueString> 
         <name>AID_ADDITIONALSYMBOL</name> 
         <id>1599</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![AdditionalSymbol]


            // The names written in the XML identify the attribute, not the property names:
            // UserCode goes out as AID_CODEUTF8 and Description as AID_NAMEUTF8.
            if (UserCode != null)
            {
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(UserCode) + @"</attributeValueString> 
         <name>AID_CODEUTF8</name> 
         <id>1576</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![UserCode]

            if (Description != null)
            {
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(Description) + @"</attributeValueString> 
         <name>AID_NAMEUTF8</name> 
         <id>1508</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![Description]

            if (NationalCode != null)
            {
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(NationalCode) + @"</attributeValueString> 
         <name>AID_QPDNATIONALCODE</name> 
         <id>1566</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![NationalCode]

            // The URL is escaped like the other strings, so an '&' in a query string is written as
            // &amp; and reads back as '&' once parsed.
            if (URLAddress != null)
            {
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(URLAddress) + @"</attributeValueString> 
         <name>AID_QPDWEBLINK</name> 
         <id>8529</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![URLAddress]

            // The five product variables map one to one to AID_QPDPRODUCTVAR1 through
            // AID_QPDPRODUCTVAR5, with consecutive ids 1570 through 1574.
            if (ProductVariable1 != null)
            {
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(ProductVariable1) + @"</attributeValueString> 
         <name>AID_QPDPRODUCTVAR1</name> 
         <id>1570</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![ProductVariable1]

            if (ProductVariable2 != null)
            {
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(ProductVariable2) + @"</attributeValueString> 
         <name>AID_QPDPRODUCTVAR2</name> 
         <id>1571</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![ProductVariable2]

            if (ProductVariable3 != null)
            {
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(ProductVariable3) + @"</attributeValueString> 
         <name>AID_QPDPRODUCTVAR3</name> 
         <id>1572</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![ProductVariable3]

            if (ProductVariable4 != null)
            {
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(ProductVariable4) + @"</attributeValueString> 
         <name>AID_QPDPRODUCTVAR4</name> 
         <id>1573</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![ProductVariable4]

            if (ProductVariable5 != null)
            {
                xmlDocument += @"      <CRevDatasetAttributeItem> 
         <attributeValueString>" + SecurityElement.Escape(ProductVariable5) + @"</attributeValueString> 
         <name>AID_QPDPRODUCTVAR5</name> 
         <id>1574</id> 
         <dataType>DataTypeString</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![ProductVariable5]

            // The only non-string attribute uses attributeValueFloat and DataTypeFloat; for
            // example 2.75f produces <attributeValueFloat>2.75</attributeValueFloat>.
            if (DeviceInstallationLevel != null)
            {
                // String.Format uses the invariant culture, so 1.5 is always written as "1.5".
                xmlDocument += @"      <CRevDatasetAttributeItem> 
" + String.Format(CultureInfo.InvariantCulture, @"         <attributeValueFloat>{0}</attributeValueFloat> 
", DeviceInstallationLevel) +
@"         <name>AID_DEVICEH</name> 
         <id>1306</id> 
         <dataType>DataTypeFloat</dataType> 
      </CRevDatasetAttributeItem> 
";
            }//![DeviceInstallationLevel]

            // Closes the array and root elements opened at the top; the string is not well formed
            // until this is appended.
            xmlDocument += @"   </CRevDatasetAttributeItemArray> 
</CRevDatasetAttributeProductData> 
";

            // PreserveWhitespace keeps the newlines and indentation from the literals in OuterXml;
            // without it the returned text would lose them.
            XmlDocument xmlDoc = new XmlDocument
            {
                PreserveWhitespace = true
            };

            // load xml from string    
            xmlDoc.LoadXml(xmlDocument);

            // Passing the text through XmlDocument makes malformed text throw XmlException here
            // rather than be returned. OuterXml carries no XML declaration, since the source
            // string has none.
            return xmlDoc.OuterXml;
        }
        #endregion Methods
    }
}
