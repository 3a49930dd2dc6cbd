/*
 * Maps material entries from a Config XML root, one CheckConfig element each. The manufacturer,
 * description, material name and language come from attributes, and the strengths and moduli from
 * child elements. ConvertToEnum turns the LANGUAGE attribute's text into BrabeRex.Language,
 * ignoring case.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using BrabeRex;

namespace QuanoZo
{
    public class XMLCheckMaterial
    {
        private string m_manufacturerCode;
        private string m_manufacturerDesc;
        private string m_materialName;
        private string m_Language;
        private double m_fYieldStress;
        private double m_fBendingStress;
        private double m_fShearingStress;
        private double m_fElasticModulus;
        private double m_fShearModulus;

        public XMLCheckMaterial()
        {
            // XmlSerializer only sets values found in the XML, so a missing strength or modulus
            // element reads as -1 and a missing name or LANGUAGE attribute as null.
            MaterialName = null;
            YieldStrength = -1;
            BendingStrength = -1;
            ShearingStrength = -1;
            ElasticModulus = -1;
            ShearModulus = -1;
            Language = null;
        }
        [XmlAttribute(AttributeName = "Manufacturer")]
        public string ManufacturerCode { get => m_manufacturerCode; set => m_manufacturerCode = value; }

        [XmlAttribute(AttributeName = "ManufacturerDesc")]
        public string ManufacturerDesc
        {
            get
            {
                return m_manufacturerDesc;
            }
            set
            {
                m_manufacturerDesc = value;
            }
        }
        [XmlAttribute(AttributeName = "MaterialName")]
        public string MaterialName
        {
            get
            {
                return m_materialName;
            }
            set
            {
                m_materialName = value;
            }
        }
        [XmlAttribute(AttributeName = "LANGUAGE")]
        public string Language
        {
            get
            {
                return m_Language;
            }
            set
            {
                m_Language = value;
            }
        }
        /// <summary>
        /// The YieldStrength element is stored in m_fYieldStress; the XML names, not the field
        /// names, decide the file format.
        /// </summary>
        [XmlElement(ElementName = "YieldStrength")]
        public double YieldStrength
        {
            get
            {
                return m_fYieldStress;
            }
            set
            {
                m_fYieldStress = value;
            }
        }
        [XmlElement(ElementName = "BendingStrength")]
        public double BendingStrength
        {
            get
            {
                return m_fBendingStress;
            }
            set
            {
                m_fBendingStress = value;
            }
        }
        [XmlElement(ElementName = "ShearingStrength")]
        public double ShearingStrength
        {
            get
            {
                return m_fShearingStress;
            }
            set
            {
                m_fShearingStress = value;
            }
        }
        [XmlElement(ElementName = "ElasticModulus")]
        public double ElasticModulus
        {
            get
            {
                return m_fElasticModulus;
            }
            set
            {
                m_fElasticModulus = value;
            }
        }
        [XmlElement(ElementName = "ShearModulus")]
        public double ShearModulus
        {
            get
            {
                return m_fShearModulus;
            }
            set
            {
                m_fShearModulus = value;
            }
        }

        /// <summary>
        /// Tests the seven LNG tags in turn with a case-insensitive string.Compare, and the first
        /// match decides the result. For example, "lngChinese" gives LanguageChinese.
        /// </summary>
        public static Language ConvertToEnum(string lang)
        {
            Language language = default(Language);
            // string.Compare with a null second argument returns a nonzero value, so a null lang
            // matches no tag and reaches the final branch.
            if (string.Compare("LNGENGLISH", lang, true) == 0)
            {
                language = BrabeRex.Language.LanguageEnglish;
            }
            else if (string.Compare("LNGCHINESE", lang, true) == 0)
            {
                language = BrabeRex.Language.LanguageChinese;
            }
            else if (string.Compare("LNGGERMAN", lang, true) == 0)
            {
                language = BrabeRex.Language.LanguageGerman;
            }
            else if (string.Compare("LNGFRENCH", lang, true) == 0)
            {
                language = BrabeRex.Language.LanguageFrench;
            }
            else if (string.Compare("LNGRUSSIAN", lang, true) == 0)
            {
                language = BrabeRex.Language.LanguageRussian;
            }
            else if (string.Compare("LNGSPANISH", lang, true) == 0)
            {
                language = BrabeRex.Language.LanguageSpanish;
            }
            else if (string.Compare("LNGITALIAN", lang, true) == 0)
            {
                language = BrabeRex.Language.LanguageItalian;
            }
            else
            {
                // Unknown or null text gives default(Language), the enum's zero value, not an
                // error.
                language = default(Language);
            }

            return language;
        }
    }

    [XmlRoot("Config")]
    public partial class XMLCheckMaterialConfig
    {
        private List<XMLCheckMaterial> m_checkConfigs;

        public XMLCheckMaterialConfig()
        {
            // A new config starts with an empty list, so entries can be added before anything is
            // serialized.
            CheckConfigs = new List<XMLCheckMaterial>();
        }
        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckMaterial> CheckConfigs { get => m_checkConfigs; set => m_checkConfigs = value; }
    }
}
