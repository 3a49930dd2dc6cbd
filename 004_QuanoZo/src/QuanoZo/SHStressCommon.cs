/*
 * Defines the data classes that XmlSerializer maps to and from several configuration files, plus
 * an axis-aligned bounding box built from 3D points. Each configuration file has a root element
 * named Config. Each root class has a static Deserialize that opens the file read-only,
 * deserializes it and returns null if anything fails. The electrical unit mass and duct thickness
 * roots also have a Serialize that writes the whole object back, overwriting the file. Language
 * attribute strings are mapped to the BrabeRex.Language enum in one place,
 * XMLDenTem.ConvertToEnum, and the later template classes reuse it. The SH*Comfig partial classes
 * each keep one template object handed to their constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using BrabeRex;
using System.Windows.Forms;
using TordaRen;
using System.Resources;
using BelviLixPluginsBelviLixUtil;
using AlveVia;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace QuanoZo
{
    /// <summary>
    /// 三维点包围盒
    /// </summary>
    public partial class CBoundingBox
    {
        /// <summary>
        /// Lower corner of the box, holding the smallest X, Y and Z seen. Each axis is tracked on
        /// its own, so the corner need not be one of the input points.
        /// </summary>
        private Point3D m_minPnt;
        private Point3D m_maxPnt;

        /// <summary>
        /// 根据三维点集合计算包围盒
        /// </summary>
        /// <param name="PntList"></param>
        public CBoundingBox(List<Point3D> PntList)
        {
            // The assert only runs in debug builds. In a release build an empty list fails at
            // PntList[0] with ArgumentOutOfRangeException, and a null list fails on Count.
            Debug.Assert(PntList.Count > 0);
            // Both corners start at the first point rather than at extreme sentinel values, so a
            // single-point list yields a zero-size box exactly at that point.
            m_minPnt.X = PntList[0].X;
            m_minPnt.Y = PntList[0].Y;
            m_minPnt.Z = PntList[0].Z;
            m_maxPnt.X = PntList[0].X;
            m_maxPnt.Y = PntList[0].Y;
            m_maxPnt.Z = PntList[0].Z;
            // The loop starts at index 1 because point 0 already seeded both corners. Example:
            // points (0,5,1) and (3,2,4) give min (0,2,1) and max (3,5,4), since each axis is
            // compared separately.
            for (int i = 1; i < PntList.Count; ++i)
            {
                // The min and max tests are independent ifs, so one point can move both corners on
                // the same axis.
                if (PntList[i].X < m_minPnt.X)
                {
                    m_minPnt.X = PntList[i].X;
                }
                if (PntList[i].Y < m_minPnt.Y)
                {
                    m_minPnt.Y = PntList[i].Y;
                }
                if (PntList[i].Z < m_minPnt.Z)
                {
                    m_minPnt.Z = PntList[i].Z;
                }
                if (PntList[i].X > m_maxPnt.X)
                {
                    m_maxPnt.X = PntList[i].X;
                }
                if (PntList[i].Y > m_maxPnt.Y)
                {
                    m_maxPnt.Y = PntList[i].Y;
                }
                if (PntList[i].Z > m_maxPnt.Z)
                {
                    m_maxPnt.Z = PntList[i].Z;
                }
            }
        }

        /// <summary>
        /// Takes the corners directly through SetBox instead of scanning points, so nothing in this
        /// constructor checks that minPnt is below maxPnt on each axis.
        /// </summary>
        public CBoundingBox(Point3D minPnt, Point3D maxPnt)
        {
            SetBox(minPnt, maxPnt);
            
        }
    } 
    /// <summary>
    /// One material entry, written as a Material element whose Name, UniqueID and Density are XML
    /// attributes rather than child elements.
    /// </summary>
    public class XMLMaterial
    {
        private string m_name;
        private string m_uniqueID;
        private double m_density;

        [XmlAttribute(AttributeName = "Name")]
        public string Name
        {
            get { return this.m_name; }
            set { this.m_name = value; }
        }

        [XmlAttribute(AttributeName = "UniqueID")]
        public string UniqueID
        {
            get { return this.m_uniqueID; }
            set { this.m_uniqueID = value; }
        }

        [XmlAttribute(AttributeName = "Density")]
        public double Density
        {
            get { return this.m_density; }
            set { this.m_density = value; }
        }
        /// <summary>
        /// 带参构造
        /// </summary>
        /// <param name="uniqueID">uniqueID</param>
        /// <param name="name">name</param>
        /// <param name="density"></param>
        public XMLMaterial(string uniqueID, string name, double density)
        {
            this.UniqueID = uniqueID;
            this.Name = name;
            this.Density = density;          
        }
        /// <summary>
        /// The serializer needs this parameterless constructor. Attributes missing from the file
        /// leave these starting values, so an absent Density reads as 0 and absent strings as null.
        /// </summary>
        public XMLMaterial()
        {
            this.Density = 0;
            this.Name = null;
            this.UniqueID = null;           
        }

    }
    /// <summary>
    /// One Template element: a LANGUAGE code, a MaterialType string, and a Materials wrapper
    /// element containing Material items.
    /// </summary>
    public class XMLDenTem
    {
        private string m_Language;
        private string m_MaterialType;
        private List<XMLMaterial> m_Materials;

        [XmlAttribute(AttributeName = "LANGUAGE")]
        public string Language
        {
            get { return this.m_Language; }
            set { this.m_Language = value; }
        }

        [XmlAttribute(AttributeName = "MaterialType")]
        public string MaterialType
        {
            get { return this.m_MaterialType; }
            set { this.m_MaterialType = value; }
        }

        [XmlArray("Materials"), XmlArrayItem("Material")]
        public List<XMLMaterial> Materials
        {
            get { return this.m_Materials; }
            set { this.m_Materials = value; }
        }
        /// <summary>
        /// Materials starts as an empty list, so a template built in code can take Add calls
        /// immediately. Language and MaterialType stay null until set.
        /// </summary>
        public XMLDenTem()
        {
            this.Language = null;
            this.MaterialType = null;
            this.Materials = new List<XMLMaterial>();
        }

        /// <summary>
        /// The comparison ignores case (third argument true), so "lngChinese" maps to Chinese. A
        /// null or unrecognised string matches none of the seven codes and gives Language.None.
        /// </summary>
        public static BrabeRex.Language ConvertToEnum(string lang)
        {
            if (String.Compare("LNGENGLISH", lang, true) == 0)
                return BrabeRex.Language.English;
            else if (String.Compare("LNGCHINESE", lang, true) == 0)
                return BrabeRex.Language.Chinese;
            else if (String.Compare("LNGGERMAN", lang, true) == 0)
                return BrabeRex.Language.German;
            else if (String.Compare("LNGFRENCH", lang, true) == 0)
                return BrabeRex.Language.French;
            else if (String.Compare("LNGRUSSIAN", lang, true) == 0)
                return BrabeRex.Language.Russian;
            else if (String.Compare("LNGSPANISH", lang, true) == 0)
                return BrabeRex.Language.Spanish;
            else if (String.Compare("LNGITALIAN", lang, true) == 0)
                return BrabeRex.Language.Italian;
            else
                return BrabeRex.Language.None;
        }

        /// <summary>
        /// Inverse of ConvertToEnum. None or any other value gives an empty string, which
        /// ConvertToEnum maps back to None, so the round trip holds for the seven named languages
        /// and None.
        /// </summary>
        public static string ConvertToString(BrabeRex.Language eLang)
        {
            if(eLang == BrabeRex.Language.English)
                return "LNGENGLISH";
            else if (eLang == BrabeRex.Language.Chinese)
                return "LNGCHINESE";
            else if (eLang == BrabeRex.Language.German)
                return "LNGGERMAN";
            else if (eLang == BrabeRex.Language.French)
                return "LNGFRENCH";
            else if (eLang == BrabeRex.Language.Russian)
                return "LNGRUSSIAN";
            else if (eLang == BrabeRex.Language.Spanish)
                return "LNGSPANISH";
            else if (eLang == BrabeRex.Language.Italian)
                return "LNGITALIAN";
            else
                return "";
        }
    }

    /// <summary>
    /// Root of the material density file. The templates appear as repeated Template elements
    /// directly under Config, because XmlElement on a list means no wrapper element.
    /// </summary>
    [XmlRoot("Config")]
    public class XMLDenfig
    {
        private List<XMLDenTem> m_Templates;

        [XmlElement(ElementName = "Template")]
        public List<XMLDenTem> Templates
        {
            get { return this.m_Templates; }
            set { this.m_Templates = value; }
        }
        public XMLDenfig()
        {
            this.Templates = new List<XMLDenTem>();
        }
        /// <summary>
        /// The XMLDenfig created first is replaced by the deserialized object on success, and is
        /// never returned on failure. Any error, such as a missing file, no read access, malformed
        /// XML or a value that does not parse, ends in the catch and gives null. Callers must test
        /// for null rather than expect an exception.
        /// </summary>
        public static XMLDenfig Deserialize(string xmlPath)
        {
            XMLDenfig o = null;
            FileStream readStream = null;
            try
            {
                o = new XMLDenfig(); 
                readStream = null;

                // A new serializer is built on every call, so each load pays the setup cost again.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLDenfig));
                readStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                // The result is cast from object to XMLDenfig. The root element must be Config for
                // deserialization to succeed.
                o = (XMLDenfig)xmlSerializer.Deserialize(readStream);

                // The stream is closed before returning on success. The catch closes it on failure
                // only if the FileStream constructor had already succeeded.
                readStream.Close();
                return o;
            }
            catch (Exception)
            {
                if (readStream != null)
                {
                    readStream.Close();
                }
            }
            return null;
        }
    }
   
    public partial class SHDenComfig
    {
        private XMLDenTem m_xmlTemplate;
        /// <summary>
        /// Keeps the reference it is given, not a copy. Later changes to the template object are
        /// seen through this instance.
        /// </summary>
        public SHDenComfig(XMLDenTem xmlTemplate)
        {
            this.m_xmlTemplate = xmlTemplate;
        }
    }

    /// <summary>
    /// A specification entry: Width and Height plus two further values, OutPara1 and OutPara2, all
    /// stored as XML attributes.
    /// </summary>
    public class XMLSpecificationPro
    {
        private double m_Width;
        private double m_Height;
        private double m_OutPara1;
        private double m_OutPara2;

        [XmlAttribute(AttributeName = "Width")]
        public double Width
        {
            get { return this.m_Width; }
            set { this.m_Width = value; }
        }

        [XmlAttribute(AttributeName = "Height")]
        public double Height
        {
            get { return this.m_Height; }
            set { this.m_Height = value; }
        }

        [XmlAttribute(AttributeName = "OutPara1")]
        public double OutPara1
        {
            get { return this.m_OutPara1; }
            set { this.m_OutPara1 = value; }
        }

        [XmlAttribute(AttributeName = "OutPara2")]
        public double OutPara2
        {
            get { return this.m_OutPara2; }
            set { this.m_OutPara2 = value; }
        }
        /// <summary>
        /// OutPara1 and OutPara2 are zeroed here, so a specification built from width and height
        /// alone starts with both extra values at 0.
        /// </summary>
        public XMLSpecificationPro(double width, double height)
        {
            this.Width = width;
            this.Height = height;
            this.OutPara1 = 0;
            this.OutPara2 = 0;
        }
        public XMLSpecificationPro()
        {
            this.Width = 0;
            this.Height = 0;
            this.OutPara1 = 0;
            this.OutPara2 = 0;
        }
    }
    /// <summary>
    /// A DefaultData element: an integer Shape attribute and a SpecificationPropertys wrapper
    /// holding SpecificationProperty items.
    /// </summary>
    public class XMLDefaultData
    {
        private int m_Shape;
        private List<XMLSpecificationPro> m_SpecificationPropertys;

        [XmlAttribute(AttributeName = "Shape")]
        public int Shape
        {
            get { return this.m_Shape; }
            set { this.m_Shape = value; }
        }

        [XmlArray("SpecificationPropertys"), XmlArrayItem("SpecificationProperty")]
        public List<XMLSpecificationPro> SpecificationPropertys
        {
            get { return this.m_SpecificationPropertys; }
            set { this.m_SpecificationPropertys = value; }
        }
        /// <summary>
        /// The list is left null rather than empty. Code building one by hand must assign
        /// SpecificationPropertys before adding items.
        /// </summary>
        public XMLDefaultData()
        {
            this.SpecificationPropertys = null;       
        }
    }
    /// <summary>
    /// A DefaultTemplate element carrying three identifier strings as attributes and a DefaultDatas
    /// wrapper. Every member starts null.
    /// </summary>
    public class XMLDefaDenTem
    {
        private string m_DefinedGuid;
        private string m_MaterialGuid;
        private string m_OtherGuid;
        private List<XMLDefaultData> m_DefaultDatas;

        [XmlAttribute(AttributeName = "DefinedGuid")]
        public string DefinedGuid
        {
            get { return this.m_DefinedGuid; }
            set { this.m_DefinedGuid = value; }
        }

        [XmlAttribute(AttributeName = "MaterialGuid")]
        public string MaterialGuid
        {
            get { return this.m_MaterialGuid; }
            set { this.m_MaterialGuid = value; }
        }

        [XmlAttribute(AttributeName = "OtherGuid")]
        public string OtherGuid
        {
            get { return this.m_OtherGuid; }
            set { this.m_OtherGuid = value; }
        }

        [XmlArray("DefaultDatas"), XmlArrayItem("DefaultData")]
        public List<XMLDefaultData> DefaultDatas
        {
            get { return this.m_DefaultDatas; }
            set { this.m_DefaultDatas = value; }
        }
        public XMLDefaDenTem()
        {
            this.DefinedGuid = null;
            this.MaterialGuid = null;
            this.DefaultDatas = null;
            this.OtherGuid = null;           
        }
    }

    /// <summary>
    /// Root of the default template file. Its children are repeated DefaultTemplate elements with
    /// no wrapper.
    /// </summary>
    [XmlRoot("Config")]
    public class XMLDefaDenfig
    {
        private List<XMLDefaDenTem> m_Templates;

        [XmlElement(ElementName = "DefaultTemplate")]
        public List<XMLDefaDenTem> Templates
        {
            get { return this.m_Templates; }
            set { this.m_Templates = value; }
        }
        public XMLDefaDenfig()
        {
            this.Templates = new List<XMLDefaDenTem>();
        }
        /// <summary>
        /// Same load pattern as XMLDenfig.Deserialize: read-only open, one deserialize call, and
        /// null on any exception.
        /// </summary>
        public static XMLDefaDenfig Deserialize(string xmlPath)
        {
            XMLDefaDenfig o = null;
            FileStream readStream = null;
            try
            {
                o = new XMLDefaDenfig();
                readStream = null;

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLDefaDenfig));
                readStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                o = (XMLDefaDenfig)xmlSerializer.Deserialize(readStream);

                readStream.Close();
                return o;
            }
            catch (Exception)
            {
                if (readStream != null)
                {
                    readStream.Close();
                }
            }
            return null;
        }


    }
   
    public partial class SHDefaDenComfig
    {
        private XMLDefaDenTem m_xmlTemplate;
        /// <summary>
        /// Stores the default template reference passed in. No validation is done and null is
        /// accepted.
        /// </summary>
        public SHDefaDenComfig(XMLDefaDenTem xmlTemplate)
        {
            this.m_xmlTemplate = xmlTemplate;
        }
    }

    /// <summary>
    /// A MepLoadTemplate element: an MepElementId string, a UserDefineValue number, and a Materials
    /// wrapper reusing the XMLMaterial entry type.
    /// </summary>
    public class XMLMepLoadTem
    {
        private string m_MepElementId;
        private double m_UserDefineValue;
        private List<XMLMaterial> m_Materials;

        /// <summary>
        /// Only Materials is initialised. MepElementId stays null and UserDefineValue stays 0 until
        /// set or read from the file.
        /// </summary>
        public XMLMepLoadTem()
        {
            this.Materials = new List<XMLMaterial>();
        }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "MepElementId")]
        public string MepElementId
        {
            get { return this.m_MepElementId; }
            set { this.m_MepElementId = value; }
        }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "UserDefineValue")]
        public double UserDefineValue
        {
            get { return this.m_UserDefineValue; }
            set { this.m_UserDefineValue = value; }
        }

        [System.Xml.Serialization.XmlArray("Materials"), System.Xml.Serialization.XmlArrayItem("Material")]
        public List<XMLMaterial> Materials
        {
            get { return this.m_Materials; }
            set { this.m_Materials = value; }
        }
    }

    /// <summary>
    /// Root of the MEP load file. Its children are repeated MepLoadTemplate elements directly under
    /// Config.
    /// </summary>
    [XmlRoot("Config")]
    public class XMLMepLoadfig
    {
        private List<XMLMepLoadTem> m_MepLoadTemplate;

        public XMLMepLoadfig()
        {
            this.MepLoadTemplate = new List<XMLMepLoadTem>();
        }

        [XmlElement(ElementName = "MepLoadTemplate")]
        public List<XMLMepLoadTem> MepLoadTemplate
        {
            get { return this.m_MepLoadTemplate; }
            set { this.m_MepLoadTemplate = value; }
        }

        /// <summary>
        /// Returns null instead of throwing when the file cannot be opened or parsed, and closes
        /// the stream on both paths.
        /// </summary>
        public static XMLMepLoadfig Deserialize(string xmlPath)
        {
            XMLMepLoadfig o = null;
            FileStream readStream = null;
            try
            {
                o = new XMLMepLoadfig();
                readStream = null;

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLMepLoadfig));
                readStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                o = (XMLMepLoadfig)xmlSerializer.Deserialize(readStream);

                readStream.Close();
                return o;
            }
            catch (Exception)
            {
                if (readStream != null)
                {
                    readStream.Close();
                }
            }
            return null;
        }


    }

    public partial class SHMepLoadComfig
    {
        private XMLMepLoadTem m_xmlTemplate;
        public SHMepLoadComfig(XMLMepLoadTem xmlTemplate)
        {
            this.m_xmlTemplate = xmlTemplate;
        }
    }
    /// <summary>
    /// 管道长度计算规则-前台
    /// </summary>
    public class XMLPipeLength
    {
        private int m_Type;
        private double m_DefLength;
        private double m_Factor;
        private double m_Length;

        [XmlAttribute(AttributeName = "Type")]
        public int Type
        {
            get { return this.m_Type; }
            set { this.m_Type = value; }
        }

        [XmlAttribute(AttributeName = "DefLength")]
        public double DefLength
        {
            get { return this.m_DefLength; }
            set { this.m_DefLength = value; }
        }

        [XmlAttribute(AttributeName = "Factor")]
        public double Factor
        {
            get { return this.m_Factor; }
            set { this.m_Factor = value; }
        }

        [XmlAttribute(AttributeName = "Length")]
        public double Length
        {
            get { return this.m_Length; }
            set { this.m_Length = value; }
        }
        /// <summary>
        /// DefLength and Length both take the same length argument, so a new rule starts with its
        /// current length equal to its default. Example: new XMLPipeLength(1, 0.5, 6.0) gives Type
        /// 1, Factor 0.5, DefLength 6.0 and Length 6.0.
        /// </summary>
        public XMLPipeLength(int type, double factor, double length)
        {
            this.Type = type;
            this.DefLength = length;
            this.Factor = factor;
            this.Length = length;
        }
        /// <summary>
        /// Used by the serializer. Every field keeps its default of 0 until the matching attribute
        /// is read.
        /// </summary>
        public XMLPipeLength()
        {
           
        }
    }

    /// <summary>
    /// 管线的规格及其对应长度信息
    /// </summary>
    public class PipeLineInfo
    {
        private string m_pipeId;
        private double m_OriUnitMass;
        private List<XMLPipeLength> m_ValueList;

        [XmlAttribute(AttributeName = "PipeId")]
        public string PipeId
        {
            get { return this.m_pipeId; }
            set { this.m_pipeId = value; }
        }

        [XmlAttribute(AttributeName = "OriUnitMass")]
        public double OriUnitMass
        {
            get { return this.m_OriUnitMass; }
            set { this.m_OriUnitMass = value; }
        }


        [XmlElement(ElementName = "ValueList")]
        public List<XMLPipeLength> ValueList
        {
            get { return this.m_ValueList; }
            set { this.m_ValueList = value; }
        }

        /// <summary>
        /// Both constructors create an empty ValueList, so rules can be added to any PipeLineInfo
        /// without a null check.
        /// </summary>
        public PipeLineInfo(string pipeId)
        {
            this.PipeId = pipeId;
            this.ValueList = new List<XMLPipeLength>();
        }

        public PipeLineInfo()
        {
            this.ValueList = new List<XMLPipeLength>();
        }
    }

    /// <summary>
    /// 一根管道的规则信息-前台
    /// </summary>
    public class XMLMepLengthTem
    {
        private string m_SHElementId;
        private List<PipeLineInfo> m_PipeLengthInfos;

        [XmlAttribute(AttributeName = "SHElementId")]
        public string SHElementId
        {
            get { return this.m_SHElementId; }
            set { this.m_SHElementId = value; }
        }

        [XmlElement(ElementName = "PipeLineInfo")]
        public List<PipeLineInfo> PipeLengthInfos
        {
            get { return this.m_PipeLengthInfos; }
            set { this.m_PipeLengthInfos = value; }
        }

        public XMLMepLengthTem(string SHId)
        {
            this.SHElementId = SHId;
            this.PipeLengthInfos = new List<PipeLineInfo>();
        }

        /// <summary>
        /// Unlike the string constructor, this one leaves PipeLengthInfos null. An instance made
        /// this way in code needs the list assigned before use.
        /// </summary>
        public XMLMepLengthTem()
        {

        }
    }

    public partial class SHMepLengthComfig
    {
        private XMLMepLengthTem m_xmlTemplate;
        /// <summary>
        /// Keeps the given length template by reference, with no copy or check.
        /// </summary>
        public SHMepLengthComfig(XMLMepLengthTem xmlTemplate)
        {
            this.m_xmlTemplate = xmlTemplate;
        }
    }


    /// <summary>
    /// Root of the MEP length file. It holds repeated MepLengthTemplate elements directly under
    /// Config.
    /// </summary>
    [XmlRoot("Config")]
    public class XMLMepLengthfig
    {
        private List<XMLMepLengthTem> m_MepLengthTemplate;

        public XMLMepLengthfig()
        {
            this.MepLengthTemplate = new List<XMLMepLengthTem>();
        }

        [XmlElement(ElementName = "MepLengthTemplate")]
        public List<XMLMepLengthTem> MepLengthTemplate
        {
            get { return this.m_MepLengthTemplate; }
            set { this.m_MepLengthTemplate = value; }
        }

        /// <summary>
        /// Follows the shared load pattern: null on any failure, with the stream closed on both
        /// paths.
        /// </summary>
        public static XMLMepLengthfig Deserialize(string xmlPath)
        {
            XMLMepLengthfig o = null;
            FileStream readStream = null;
            try
            {
                o = new XMLMepLengthfig();
                readStream = null;

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLMepLengthfig));
                readStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                o = (XMLMepLengthfig)xmlSerializer.Deserialize(readStream);

                readStream.Close();
                return o;
            }
            catch (Exception)
            {
                if (readStream != null)
                {
                    readStream.Close();
                }
            }
            return null;
        }
    }

    /// <summary>
    /// One row of an electrical unit mass table. Width and Height are int attributes, so a value
    /// such as 1.5 in the file makes deserialization fail, and the whole Deserialize call then
    /// returns null.
    /// </summary>
    public class XMLElectricalUnitMassItem
    {
        private int m_Width;
        private int m_Height;
        private double m_TrayUnitMass;
        private double m_FillingRate;
        private double m_CableDiameter;
        private double m_CableUnitMass;

        [XmlAttribute(AttributeName = "Width")]
        public int Width
        {
            get { return this.m_Width; }
            set { this.m_Width = value; }
        }

        [XmlAttribute(AttributeName = "Height")]
        public int Height
        {
            get { return this.m_Height; }
            set { this.m_Height = value; }
        }

        [XmlAttribute(AttributeName = "TrayUnitMass")]
        public double TrayUnitMass
        {
            get { return this.m_TrayUnitMass; }
            set { this.m_TrayUnitMass = value; }
        }

        [XmlAttribute(AttributeName = "FillingRate")]
        public double FillingRate
        {
            get { return this.m_FillingRate; }
            set { this.m_FillingRate = value; }
        }

        [XmlAttribute(AttributeName = "CableDiameter")]
        public double CableDiameter
        {
            get { return this.m_CableDiameter; }
            set { this.m_CableDiameter = value; }
        }

        [XmlAttribute(AttributeName = "CableUnitMass")]
        public double CableUnitMass
        {
            get { return this.m_CableUnitMass; }
            set { this.m_CableUnitMass = value; }
        }
        public XMLElectricalUnitMassItem(int width, int height, double trayUnitMass, double fillingRate, double cableDiameter, double cableUnitMass)
        {
            this.Width = width;
            this.Height = height;
            this.TrayUnitMass = trayUnitMass;
            this.FillingRate = fillingRate;
            this.CableDiameter = cableDiameter;
            this.CableUnitMass = cableUnitMass;
        }
        /// <summary>
        /// Copy constructor. All six members are value types, so the copy is fully independent of
        /// other.
        /// </summary>
        public XMLElectricalUnitMassItem(XMLElectricalUnitMassItem other)
        {
            this.Width = other.Width;
            this.Height = other.Height;
            this.TrayUnitMass = other.TrayUnitMass;
            this.FillingRate = other.FillingRate;
            this.CableDiameter = other.CableDiameter;
            this.CableUnitMass = other.CableUnitMass;
        }
        public XMLElectricalUnitMassItem()
        {
            this.Width = 0;
            this.Height = 0;
            this.TrayUnitMass = 0;
            this.FillingRate = 0;
            this.CableDiameter = 0;
            this.CableUnitMass = 0;
        }
        
    }
    
    /// <summary>
    /// An electrical Template element: a LANGUAGE code, a Name, and a UnitMasss wrapper containing
    /// UnitMass items. There is no explicit constructor, so UnitMassList is null until assigned or
    /// deserialized.
    /// </summary>
    public class XMLElectricalUnitMass
    {
        private string m_Language;       
        private string m_Name;
        private List<XMLElectricalUnitMassItem> m_UnitMassList;

        [XmlAttribute(AttributeName = "LANGUAGE")]
        public string Language
        {
            get { return this.m_Language; }
            set { this.m_Language = value; }
        }

        [XmlAttribute(AttributeName = "Name")]
        public string Name
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }

        [XmlArray("UnitMasss")]
        [XmlArrayItem("UnitMass")]
        public List<XMLElectricalUnitMassItem> UnitMassList
        {
            get { return this.m_UnitMassList; }
            set { this.m_UnitMassList = value; }
        }

        /// <summary>
        /// Delegates to XMLDenTem.ConvertToEnum, so electrical templates accept the same
        /// case-insensitive language codes and map unknown codes to None.
        /// </summary>
        public static BrabeRex.Language ConvertToEnum(string lang)
        {
            return XMLDenTem.ConvertToEnum(lang);
        }
    }

    [XmlRoot("Config")]
    public class XMLElectricalUnitMassConfig
    {
        private List<XMLElectricalUnitMass> m_Templates;

        [XmlElement(ElementName = "Template")]
        public List<XMLElectricalUnitMass> Templates
        {
            get { return this.m_Templates; }
            set { this.m_Templates = value; }
        }

        /// <summary>
        /// Templates starts empty, so a configuration built in code can be filled and passed
        /// straight to Serialize.
        /// </summary>
        public XMLElectricalUnitMassConfig()
        {
            Templates = new List<XMLElectricalUnitMass>();
        }

        /// <summary>
        /// Load counterpart of Serialize. It returns null on any read or parse failure rather than
        /// throwing.
        /// </summary>
        public static XMLElectricalUnitMassConfig Deserialize(string xmlPath)
        {
            FileStream readStream = null;
            XMLElectricalUnitMassConfig o = null;
            try
            {
                o = new XMLElectricalUnitMassConfig();
                readStream = null;

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLElectricalUnitMassConfig));
                readStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                o = (XMLElectricalUnitMassConfig)xmlSerializer.Deserialize(readStream);

                readStream.Close();
                return o;
            }
            catch (Exception)
            {
                if (readStream != null)
                {
                    readStream.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// A null config gives false without touching the disk. Otherwise the method either returns
        /// true after writing the file or lets the exception reach the caller. So false only ever
        /// means the config argument was null.
        /// </summary>
        public static bool Serialize(XMLElectricalUnitMassConfig config, string xmlPath)
        {
            ResourceManager resman = null;

            FileStream writeStream = null;
            string targetDir = null;
            string noWrite = null;
            
            if(config == null)
            {
                return false;
            }
        
            // The resource string is fetched outside the try. A failure here propagates directly
            // and no directory is created.
            resman = SHCommonSettings.SHResourceManager;
            writeStream = null;
            // xmlPath must contain a directory part. For a bare file name, GetDirectoryName
            // returns an empty string and the CreateDirectory step throws.
            targetDir = Path.GetDirectoryName(xmlPath);
            noWrite = string.Format(resman.GetString("Warning_NoWriteAccess"), targetDir);
            try
            {
                // The folder is created first because opening a FileStream does not create missing
                // directories.
                if (!Directory.Exists(targetDir))
                    Directory.CreateDirectory(targetDir);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLElectricalUnitMassConfig));
                // FileMode.Create replaces any existing file, so the whole configuration is
                // rewritten from config each time.
                writeStream = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                xmlSerializer.Serialize(writeStream, config);

                writeStream.Close();

                return true;
            }
            catch (Exception e)
            {
                // The exception is passed on instead of being converted to false. If the throw
                // happens after the stream opened, that stream is not closed in this method.
                throw e;
            }
        }
    }

    /// <summary>
    /// One duct thickness rule: an integer Shape, an integer diameter range from MinDiameter to
    /// MaxDiameter, and the Thickness that applies, all as attributes.
    /// </summary>
    public class XMLDuctThicknessItem
    {
        private int m_Shape;
        private int m_MinDiameter;
        private int m_MaxDiameter;        
        private double m_Thickness;

        [XmlAttribute(AttributeName = "Shape")]
        public int Shape
        {
            get { return this.m_Shape; }
            set { this.m_Shape = value; }
        }

        [XmlAttribute(AttributeName = "MinDiameter")]
        public int MinDiameter
        {
            get { return this.m_MinDiameter; }
            set { this.m_MinDiameter = value; }
        }

        [XmlAttribute(AttributeName = "MaxDiameter")]
        public int MaxDiameter
        {
            get { return this.m_MaxDiameter; }
            set { this.m_MaxDiameter = value; }
        }

        [XmlAttribute(AttributeName = "Thickness")]
        public double Thickness
        {
            get { return this.m_Thickness; }
            set { this.m_Thickness = value; }
        }
        public XMLDuctThicknessItem(int shape, int minDiameter, int maxDiameter, double thickness)
        {
            this.Shape = shape;
            this.MinDiameter = minDiameter;
            this.MaxDiameter = maxDiameter;
            this.Thickness = thickness;
        }
        /// <summary>
        /// Copies all four values. They are value types, so the copy does not share state with
        /// other.
        /// </summary>
        public XMLDuctThicknessItem(XMLDuctThicknessItem other)
        {
            this.Shape = other.Shape;
            this.MinDiameter = other.MinDiameter;
            this.MaxDiameter = other.MaxDiameter;
            this.Thickness = other.Thickness;
        }
        /// <summary>
        /// Parameterless constructor for the serializer. Every value is 0 until read from the file.
        /// </summary>
        public XMLDuctThicknessItem()
        {            
        }        
    }
    /// <summary>
    /// A duct Template element: a LANGUAGE code, a Name, and a Thicknesses wrapper of Thickness
    /// items. ThicknessList is null until assigned.
    /// </summary>
    public class XMLDuctThickness
    {
        private string m_Language;        
        private string m_Name;
        private List<XMLDuctThicknessItem> m_ThicknessList;

        [XmlAttribute(AttributeName = "LANGUAGE")]
        public string Language
        {
            get { return this.m_Language; }
            set { this.m_Language = value; }
        }

        [XmlAttribute(AttributeName = "Name")]
        public string Name
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }

        [XmlArray("Thicknesses")]
        [XmlArrayItem("Thickness")]
        public List<XMLDuctThicknessItem> ThicknessList
        {
            get { return this.m_ThicknessList; }
            set { this.m_ThicknessList = value; }
        }

        /// <summary>
        /// Shares the language mapping with the other template types through
        /// XMLDenTem.ConvertToEnum.
        /// </summary>
        public static BrabeRex.Language ConvertToEnum(string lang)
        {
            return XMLDenTem.ConvertToEnum(lang);
        }
    }

    [XmlRoot("Config")]
    public class XMLDuctThicknessConfig
    {
        private List<XMLDuctThickness> m_Templates;

        [XmlElement(ElementName = "Template")]
        public List<XMLDuctThickness> Templates
        {
            get { return this.m_Templates; }
            set { this.m_Templates = value; }
        }

        /// <summary>
        /// Unlike XMLElectricalUnitMassConfig, this constructor leaves Templates null. A
        /// configuration built in code must assign the list before adding templates.
        /// </summary>
        public XMLDuctThicknessConfig()
        {
        }

        /// <summary>
        /// Returns the parsed duct configuration, or null if the file is missing, unreadable or
        /// malformed.
        /// </summary>
        public static XMLDuctThicknessConfig Deserialize(string xmlPath)
        {
            XMLDuctThicknessConfig o = null;
            FileStream readStream = null;
            try
            {
                o = new XMLDuctThicknessConfig();
                readStream = null;

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLDuctThicknessConfig));
                readStream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                o = (XMLDuctThicknessConfig)xmlSerializer.Deserialize(readStream);

                readStream.Close();
                return o;
            }
            catch (Exception)
            {
                if (readStream != null)
                {
                    readStream.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// Same write path as the electrical Serialize: false only for a null config, the directory
        /// created if absent, the file overwritten, and any exception passed to the caller.
        /// </summary>
        public static bool Serialize(XMLDuctThicknessConfig config, string xmlPath)
        {
            ResourceManager resman = null;
            FileStream writeStream = null;
            string targetDir = null;
            string noWrite = null;

            if (config == null)
            {
                return false;
            }
          
            resman = SHCommonSettings.SHResourceManager;
            writeStream = null;
            targetDir = Path.GetDirectoryName(xmlPath);
            noWrite = string.Format(resman.GetString("Warning_NoWriteAccess"), targetDir);
            try
            {
                if (!Directory.Exists(targetDir))
                    Directory.CreateDirectory(targetDir);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLDuctThicknessConfig));
                // The file is truncated or created before serialization starts. A failure partway
                // through can therefore leave an incomplete file on disk.
                writeStream = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                xmlSerializer.Serialize(writeStream, config);

                writeStream.Close();

                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }

    /// <summary>
    /// Has only an empty parameterless constructor and holds no state.
    /// </summary>
    public class SHStressCommon
    {
        public SHStressCommon()
        {
        }
    }
}
