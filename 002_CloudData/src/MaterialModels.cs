/*
 * Defines the XML shape of material lists. CloudXMLMaterial is one material, with name, id and
 * density as attributes. CloudXMLTypeMaterial groups materials under a language token and a
 * material type, inside a Materials element. The token is text such as "LNGENGLISH", and the two
 * static converters map it to and from the BrabeRex Language enum.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using BrabeRex;
using System.Security.Cryptography;

namespace CloudData
{
    public class CloudXMLMaterial
    {
        private string mName;
        private string mUniqueID;
        private double mDensity;

        /// <summary>
        /// Density is stored as given; the empty constructor, which XmlSerializer uses, leaves it
        /// 0.0 and both strings null.
        /// </summary>
        public CloudXMLMaterial(string uniqueID, string name, double density)
        {
            mUniqueID = uniqueID;
            mName = name;
            mDensity = density;
        }

        public CloudXMLMaterial()
        {
            mDensity = 0.0;
            mName = null;
            mUniqueID = null;
        }

        [XmlAttribute(AttributeName = "Name")]
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        [XmlAttribute(AttributeName = "UniqueID")]
        public string UniqueID
        {
            get
            {
                return mUniqueID;
            }
            set
            {
                mUniqueID = value;
            }
        }

        [XmlAttribute(AttributeName = "Density")]
        public double Density
        {
            get
            {
                return mDensity;
            }
            set
            {
                mDensity = value;
            }
        }
    }

    public class CloudXMLTypeMaterial
    {
        private string mLANGUAGE;
        private string mMaterialType;
        private List<CloudXMLMaterial> mMaterials;

        public CloudXMLTypeMaterial()
        {
            mLANGUAGE = null;
            mMaterialType = null;
            mMaterials = new List<CloudXMLMaterial>();
        }

        [XmlAttribute(AttributeName = "LANGUAGE")]
        public string Language
        {
            get
            {
                return mLANGUAGE;
            }
            set
            {
                mLANGUAGE = value;
            }
        }

        [XmlAttribute(AttributeName = "MaterialType")]
        public string MaterialType
        {
            get
            {
                return mMaterialType;
            }
            set
            {
                mMaterialType = value;
            }
        }

        [XmlArray("Materials")]
        [XmlArrayItem("Material")]
        public List<CloudXMLMaterial> Materials
        {
            get
            {
                return mMaterials;
            }
            set
            {
                mMaterials = value;
            }
        }
        
        /// <summary>
        /// Case-insensitive match, so "lngchinese" and "LNGCHINESE" both give Chinese; a null or
        /// unrecognised token gives Language_UnknownLanguage rather than a default language.
        /// </summary>
        public static BrabeRex.Language ConvertToEnum(string lang)
        {
            if (String.Compare("LNGENGLISH", lang, true) == 0)
            {
                return BrabeRex.Language.Language_English;
            }
            else if (String.Compare("LNGCHINESE", lang, true) == 0)
            {
                return BrabeRex.Language.Language_Chinese;
            }
            else if (String.Compare("LNGGERMAN", lang, true) == 0)
            {
                return BrabeRex.Language.Language_German;
            }
            else if (String.Compare("LNGFRENCH", lang, true) == 0)
            {
                return BrabeRex.Language.Language_French;
            }
            else if (String.Compare("LNGRUSSIAN", lang, true) == 0)
            {
                return BrabeRex.Language.Language_Russian;
            }
            return BrabeRex.Language.Language_UnknownLanguage;
        }

        /// <summary>
        /// Inverse of ConvertToEnum, returning upper-case tokens, so "lngFrench" goes to French and
        /// back to "LNGFRENCH"; Language_UnknownLanguage and any other value give an empty string.
        /// </summary>
        public static string ConvertToString(BrabeRex.Language eLang)
        {
            if (BrabeRex.Language.Language_English == eLang)
            {
                return "LNGENGLISH";
            }
            else if (BrabeRex.Language.Language_Chinese == eLang)
            {
                return "LNGCHINESE";
            }
            else if (BrabeRex.Language.Language_German == eLang)
            {
                return "LNGGERMAN";
            }
            else if (BrabeRex.Language.Language_French == eLang)
            {
                return "LNGFRENCH";
            }
            else if (BrabeRex.Language.Language_Russian == eLang)
            {
                return "LNGRUSSIAN";
            }
            return "";
        }
    }
}
