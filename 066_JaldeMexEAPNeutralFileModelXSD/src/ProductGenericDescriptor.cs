namespace JaldeMex.EAP.NeutralFileModel.XSD {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.jaldemex.com/electrical-distribution/exchange-format", IsNullable=true)]
    public class ProductGenericDescriptor {
        
        private string nameField;
        
        private ProductGenericDescriptorSeed seedField;
        
        private ProductComponentDescriptor contentField;
        
        private PartAssembly selectedPartAssemblyField;
        
        private Entity_ExtensionList extensionsField;
        
        private string idField;
        
        public ProductGenericDescriptor() {
            this.extensionsField = new Entity_ExtensionList();
            this.selectedPartAssemblyField = new PartAssembly();
            this.contentField = new ProductComponentDescriptor();
            this.seedField = new ProductGenericDescriptorSeed();
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        public ProductGenericDescriptorSeed Seed {
            get {
                return this.seedField;
            }
            set {
                this.seedField = value;
            }
        }

        public ProductComponentDescriptor Content {
            get {
                return this.contentField;
            }
            set {
                this.contentField = value;
            }
        }

        public PartAssembly SelectedPartAssembly {
            get {
                return this.selectedPartAssemblyField;
            }
            set {
                this.selectedPartAssemblyField = value;
            }
        }

        public Entity_ExtensionList Extensions {
            get {
                return this.extensionsField;
            }
            set {
                this.extensionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="ID")]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }


			    private static System.Xml.Serialization.XmlSerializer serializer;
			
			    private static System.Xml.Serialization.XmlSerializer Serializer
			    {
			        get
			        {
			            if ((ProductGenericDescriptor.serializer == null)) 
			            {
			                ProductGenericDescriptor.serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProductGenericDescriptor));
			            }
			            return ProductGenericDescriptor.serializer;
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
			
			    public static bool Deserialize(string xml, out ProductGenericDescriptor obj, out System.Exception exception)
			    {
			        exception = null;
			        obj = null;
			        try
			        {
			            obj = ProductGenericDescriptor.Deserialize(xml);
			            return true;
			        }
			        catch (System.Exception ex)
			        {
			            exception = ex;
			            return false;
			        }
			    }
			
			    public static bool Deserialize(string xml, out ProductGenericDescriptor obj)
			    {
			        System.Exception exception = null;
			        return ProductGenericDescriptor.Deserialize(xml, out obj, out exception);
			    }
			
			    public static ProductGenericDescriptor Deserialize(string xml)
			    {
			        using (System.IO.StringReader stringReader = new System.IO.StringReader(xml))
			        {
			            return ((ProductGenericDescriptor)(Serializer.Deserialize(System.Xml.XmlReader.Create(stringReader))));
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
			
			    public static bool LoadFromFile(string fileName, out ProductGenericDescriptor obj, out System.Exception exception)
			    {
			        exception = null;
			        obj = null;
			        try
			        {
			            obj = ProductGenericDescriptor.LoadFromFile(fileName);
			            return true;
			        }
			        catch (System.Exception ex)
			        {
			            exception = ex;
			            return false;
			        }
			    }
			
			    public static bool LoadFromFile(string fileName, out ProductGenericDescriptor obj)
			    {
			        System.Exception exception = null;
			        return ProductGenericDescriptor.LoadFromFile(fileName, out obj, out exception);
			    }
			
			    public static ProductGenericDescriptor LoadFromFile(string fileName)
			    {
			        using (System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			        using (System.IO.StreamReader sr = new System.IO.StreamReader(file))
			        {
			            string xml = sr.ReadToEnd();
			            sr.Close();
			            file.Close();
			            return ProductGenericDescriptor.Deserialize(xml);
			        }
			    }
			}
}
