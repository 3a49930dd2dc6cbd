namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductComponentDescriptorCharacteristics {
        
        private System.Collections.Generic.List<ProductComponentDescriptorCharacteristicsCharacteristic> characteristicField;
        
        public ProductComponentDescriptorCharacteristics() {
            this.characteristicField = new System.Collections.Generic.List<ProductComponentDescriptorCharacteristicsCharacteristic>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Characteristic", Order=0)]
        public System.Collections.Generic.List<ProductComponentDescriptorCharacteristicsCharacteristic> Characteristic {
            get {
                return this.characteristicField;
            }
            set {
                this.characteristicField = value;
            }
        }


			    private static System.Xml.Serialization.XmlSerializer serializer;
			
			    private static System.Xml.Serialization.XmlSerializer Serializer
			    {
			        get
			        {
			            if ((ProductComponentDescriptorCharacteristics.serializer == null)) 
			            {
			                ProductComponentDescriptorCharacteristics.serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProductComponentDescriptorCharacteristics));
			            }
			            return ProductComponentDescriptorCharacteristics.serializer;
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
			
			    public static bool Deserialize(string xml, out ProductComponentDescriptorCharacteristics obj, out System.Exception exception)
			    {
			        exception = null;
			        obj = null;
			        try
			        {
			            obj = ProductComponentDescriptorCharacteristics.Deserialize(xml);
			            return true;
			        }
			        catch (System.Exception ex)
			        {
			            exception = ex;
			            return false;
			        }
			    }
			
			    public static bool Deserialize(string xml, out ProductComponentDescriptorCharacteristics obj)
			    {
			        System.Exception exception = null;
			        return ProductComponentDescriptorCharacteristics.Deserialize(xml, out obj, out exception);
			    }
			
			    public static ProductComponentDescriptorCharacteristics Deserialize(string xml)
			    {
			        using (System.IO.StringReader stringReader = new System.IO.StringReader(xml))
			        {
			            return ((ProductComponentDescriptorCharacteristics)(Serializer.Deserialize(System.Xml.XmlReader.Create(stringReader))));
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
			
			    public static bool LoadFromFile(string fileName, out ProductComponentDescriptorCharacteristics obj, out System.Exception exception)
			    {
			        exception = null;
			        obj = null;
			        try
			        {
			            obj = ProductComponentDescriptorCharacteristics.LoadFromFile(fileName);
			            return true;
			        }
			        catch (System.Exception ex)
			        {
			            exception = ex;
			            return false;
			        }
			    }
			
			    public static bool LoadFromFile(string fileName, out ProductComponentDescriptorCharacteristics obj)
			    {
			        System.Exception exception = null;
			        return ProductComponentDescriptorCharacteristics.LoadFromFile(fileName, out obj, out exception);
			    }
			
			    public static ProductComponentDescriptorCharacteristics LoadFromFile(string fileName)
			    {
			        using (System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			        using (System.IO.StreamReader sr = new System.IO.StreamReader(file))
			        {
			            string xml = sr.ReadToEnd();
			            sr.Close();
			            file.Close();
			            return ProductComponentDescriptorCharacteristics.Deserialize(xml);
			        }
			    }
			}
}
