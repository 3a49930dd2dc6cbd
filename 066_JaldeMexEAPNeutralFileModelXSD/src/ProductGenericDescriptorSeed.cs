namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    public class ProductGenericDescriptorSeed {
        
        private string nameField;
        
        private string typeField;
        
        private string groupIdField;
        
        private string itemIdField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string GroupId {
            get {
                return this.groupIdField;
            }
            set {
                this.groupIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ItemId {
            get {
                return this.itemIdField;
            }
            set {
                this.itemIdField = value;
            }
        }


			    private static System.Xml.Serialization.XmlSerializer serializer;
			
			    private static System.Xml.Serialization.XmlSerializer Serializer
			    {
			        get
			        {
			            if ((ProductGenericDescriptorSeed.serializer == null)) 
			            {
			                ProductGenericDescriptorSeed.serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProductGenericDescriptorSeed));
			            }
			            return ProductGenericDescriptorSeed.serializer;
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
			
			    public static bool Deserialize(string xml, out ProductGenericDescriptorSeed obj, out System.Exception exception)
			    {
			        exception = null;
			        obj = null;
			        try
			        {
			            obj = ProductGenericDescriptorSeed.Deserialize(xml);
			            return true;
			        }
			        catch (System.Exception ex)
			        {
			            exception = ex;
			            return false;
			        }
			    }
			
			    public static bool Deserialize(string xml, out ProductGenericDescriptorSeed obj)
			    {
			        System.Exception exception = null;
			        return ProductGenericDescriptorSeed.Deserialize(xml, out obj, out exception);
			    }
			
			    public static ProductGenericDescriptorSeed Deserialize(string xml)
			    {
			        using (System.IO.StringReader stringReader = new System.IO.StringReader(xml))
			        {
			            return ((ProductGenericDescriptorSeed)(Serializer.Deserialize(System.Xml.XmlReader.Create(stringReader))));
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
			
			    public static bool LoadFromFile(string fileName, out ProductGenericDescriptorSeed obj, out System.Exception exception)
			    {
			        exception = null;
			        obj = null;
			        try
			        {
			            obj = ProductGenericDescriptorSeed.LoadFromFile(fileName);
			            return true;
			        }
			        catch (System.Exception ex)
			        {
			            exception = ex;
			            return false;
			        }
			    }
			
			    public static bool LoadFromFile(string fileName, out ProductGenericDescriptorSeed obj)
			    {
			        System.Exception exception = null;
			        return ProductGenericDescriptorSeed.LoadFromFile(fileName, out obj, out exception);
			    }
			
			    public static ProductGenericDescriptorSeed LoadFromFile(string fileName)
			    {
			        using (System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			        using (System.IO.StreamReader sr = new System.IO.StreamReader(file))
			        {
			            string xml = sr.ReadToEnd();
			            sr.Close();
			            file.Close();
			            return ProductGenericDescriptorSeed.Deserialize(xml);
			        }
			    }
			}
}
