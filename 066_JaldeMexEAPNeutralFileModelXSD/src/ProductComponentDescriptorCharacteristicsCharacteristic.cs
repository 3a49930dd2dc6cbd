namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductComponentDescriptorCharacteristicsCharacteristic {
        
        private string idField;
        
        private string nameField;
        
        private ProductComponentDescriptorCharacteristicsCharacteristicSetValues setValuesField;
        
        private ProductComponentDescriptorCharacteristicsCharacteristicClientDefinedValues clientDefinedValuesField;
        
        public ProductComponentDescriptorCharacteristicsCharacteristic() {
            this.clientDefinedValuesField = new ProductComponentDescriptorCharacteristicsCharacteristicClientDefinedValues();
            this.setValuesField = new ProductComponentDescriptorCharacteristicsCharacteristicSetValues();
        }
        
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public ProductComponentDescriptorCharacteristicsCharacteristicSetValues SetValues {
            get {
                return this.setValuesField;
            }
            set {
                this.setValuesField = value;
            }
        }
        
        public ProductComponentDescriptorCharacteristicsCharacteristicClientDefinedValues ClientDefinedValues {
            get {
                return this.clientDefinedValuesField;
            }
            set {
                this.clientDefinedValuesField = value;
            }
        }


			    private static System.Xml.Serialization.XmlSerializer serializer;
			
			    private static System.Xml.Serialization.XmlSerializer Serializer
			    {
			        get
			        {
			            if ((ProductComponentDescriptorCharacteristicsCharacteristic.serializer == null)) 
			            {
			                ProductComponentDescriptorCharacteristicsCharacteristic.serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProductComponentDescriptorCharacteristicsCharacteristic));
			            }
			            return ProductComponentDescriptorCharacteristicsCharacteristic.serializer;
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
			
			    public static bool Deserialize(string xml, out ProductComponentDescriptorCharacteristicsCharacteristic obj, out System.Exception exception)
			    {
			        exception = null;
			        obj = null;
			        try
			        {
			            obj = ProductComponentDescriptorCharacteristicsCharacteristic.Deserialize(xml);
			            return true;
			        }
			        catch (System.Exception ex)
			        {
			            exception = ex;
			            return false;
			        }
			    }
			
			    public static bool Deserialize(string xml, out ProductComponentDescriptorCharacteristicsCharacteristic obj)
			    {
			        System.Exception exception = null;
			        return ProductComponentDescriptorCharacteristicsCharacteristic.Deserialize(xml, out obj, out exception);
			    }
			
			    public static ProductComponentDescriptorCharacteristicsCharacteristic Deserialize(string xml)
			    {
			        using (System.IO.StringReader stringReader = new System.IO.StringReader(xml))
			        {
			            return ((ProductComponentDescriptorCharacteristicsCharacteristic)(Serializer.Deserialize(System.Xml.XmlReader.Create(stringReader))));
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
			
			    public static bool LoadFromFile(string fileName, out ProductComponentDescriptorCharacteristicsCharacteristic obj, out System.Exception exception)
			    {
			        exception = null;
			        obj = null;
			        try
			        {
			            obj = ProductComponentDescriptorCharacteristicsCharacteristic.LoadFromFile(fileName);
			            return true;
			        }
			        catch (System.Exception ex)
			        {
			            exception = ex;
			            return false;
			        }
			    }
			
			    public static bool LoadFromFile(string fileName, out ProductComponentDescriptorCharacteristicsCharacteristic obj)
			    {
			        System.Exception exception = null;
			        return ProductComponentDescriptorCharacteristicsCharacteristic.LoadFromFile(fileName, out obj, out exception);
			    }
			
			    public static ProductComponentDescriptorCharacteristicsCharacteristic LoadFromFile(string fileName)
			    {
			        using (System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			        using (System.IO.StreamReader sr = new System.IO.StreamReader(file))
			        {
			            string xml = sr.ReadToEnd();
			            sr.Close();
			            file.Close();
			            return ProductComponentDescriptorCharacteristicsCharacteristic.Deserialize(xml);
			        }
			    }
			}
}
