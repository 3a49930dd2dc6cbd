namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductComponentDescriptorCharacteristicsCharacteristicSetValues {
        
        private System.Collections.Generic.List<CsticValueDescriptor> valueField;
        
        public ProductComponentDescriptorCharacteristicsCharacteristicSetValues() {
            this.valueField = new System.Collections.Generic.List<CsticValueDescriptor>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Value", Order=0)]
        public System.Collections.Generic.List<CsticValueDescriptor> Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }


			    private static System.Xml.Serialization.XmlSerializer serializer;
			
			    private static System.Xml.Serialization.XmlSerializer Serializer
			    {
			        get
			        {
			            if ((ProductComponentDescriptorCharacteristicsCharacteristicSetValues.serializer == null)) 
			            {
			                ProductComponentDescriptorCharacteristicsCharacteristicSetValues.serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProductComponentDescriptorCharacteristicsCharacteristicSetValues));
			            }
			            return ProductComponentDescriptorCharacteristicsCharacteristicSetValues.serializer;
			        }
			    }
			
			    public virtual string Serialize()
			    {
			        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			        {
			            Serializer.Serialize(memoryStream, this);
			            memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
			            using (System.IO.StreamReader streamReader = new System.IO.StreamReader(memoryStream))
			            {
			                return streamReader.ReadToEnd();
			            }
			        }
			    }
			
			    public static bool Deserialize(string xml, out ProductComponentDescriptorCharacteristicsCharacteristicSetValues obj, out System.Exception exception)
			    {
			        exception = null;
			        obj = null;
			        try
			        {
			            obj = ProductComponentDescriptorCharacteristicsCharacteristicSetValues.Deserialize(xml);
			            return true;
			        }
			        catch (System.Exception ex)
			        {
			            exception = ex;
			            return false;
			        }
			    }
			
			    public static bool Deserialize(string xml, out ProductComponentDescriptorCharacteristicsCharacteristicSetValues obj)
			    {
			        System.Exception exception = null;
			        return ProductComponentDescriptorCharacteristicsCharacteristicSetValues.Deserialize(xml, out obj, out exception);
			    }
			
			    public static ProductComponentDescriptorCharacteristicsCharacteristicSetValues Deserialize(string xml)
			    {
			        using (System.IO.StringReader stringReader = new System.IO.StringReader(xml))
			        {
			            return ((ProductComponentDescriptorCharacteristicsCharacteristicSetValues)(Serializer.Deserialize(System.Xml.XmlReader.Create(stringReader))));
			        }
			    }
			
			    public virtual bool SaveToFile(string fileName, out System.Exception exception)
			    {
			        exception = null;
			        try
			        {
			            this.SaveToFile(fileName);
			            return true;
			        }
			        catch (System.Exception ex)
			        {
			            exception = ex;
			            return false;
			        }
			    }
			
			    public virtual void SaveToFile(string fileName)
			    {
			        string xmlString = this.Serialize();
			        System.IO.FileInfo xmlFile = new System.IO.FileInfo(fileName);
			        using (System.IO.StreamWriter streamWriter = xmlFile.CreateText())
			        {
			            streamWriter.WriteLine(xmlString);
			            streamWriter.Close();
			        }
			    }
			
			    public static bool LoadFromFile(string fileName, out ProductComponentDescriptorCharacteristicsCharacteristicSetValues obj, out System.Exception exception)
			    {
			        exception = null;
			        obj = null;
			        try
			        {
			            obj = ProductComponentDescriptorCharacteristicsCharacteristicSetValues.LoadFromFile(fileName);
			            return true;
			        }
			        catch (System.Exception ex)
			        {
			            exception = ex;
			            return false;
			        }
			    }
			
			    public static bool LoadFromFile(string fileName, out ProductComponentDescriptorCharacteristicsCharacteristicSetValues obj)
			    {
			        System.Exception exception = null;
			        return ProductComponentDescriptorCharacteristicsCharacteristicSetValues.LoadFromFile(fileName, out obj, out exception);
			    }
			
			    public static ProductComponentDescriptorCharacteristicsCharacteristicSetValues LoadFromFile(string fileName)
			    {
			        using (System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			        using (System.IO.StreamReader sr = new System.IO.StreamReader(file))
			        {
			            string xml = sr.ReadToEnd();
			            sr.Close();
			            file.Close();
			            return ProductComponentDescriptorCharacteristicsCharacteristicSetValues.Deserialize(xml);
			        }
			    }
			}
}
