/*
 * Holds a list of name/value settings that XmlSerializer writes under a "Settings" root, one
 * "Setting" element per entry with Name and Value attributes. SHSettingsConfig is a plain set of
 * public fields with their starting values, and SHSettingsLogic is an empty partial class.
 * SHBinder is a serialization binder that resolves each type by matching the simple assembly name
 * against the assemblies already loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZalveZo
{
    #region xml settings
    [XmlRoot("Settings")]
    public class XMLSettings
    {
        private List<XMLSetting> settingList;

        public XMLSettings()
        {
            // The list is created here, so SettingList is not null after construction even when
            // the XML has no Setting elements.
            SettingList = new List<XMLSetting>();
        }

        /// <summary>
        /// XmlElement on a list writes each item as a repeated Setting element directly under
        /// Settings, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "Setting")]
        public List<XMLSetting> SettingList
        { 
            get { return settingList; }
            set { settingList = value; }
        }
    }

    public class XMLSetting
    {
        private string name;
        private string value;

        public XMLSetting(string name, string value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create items while reading.
        /// </summary>
        public XMLSetting()
        {
        }

        [XmlAttribute(AttributeName = "Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlAttribute(AttributeName = "Value")]
        public string Value
        {
            get { return value; }
            // "this.value" names the field, because a bare "value" here is the setter's argument.
            set { this.value = value; }
        }
    }
    #endregion

    #region SHSettingsConfig

    public class SHSettingsConfig
    {
        public double distToBeam;
        public double distToColumn;
        public double defLevelHeight;
        public bool PickAssemblySHWholeFlag;
        public bool CanChangeManuSpecFlag;
        public string CurrentSteelStd;
        public int CurrentCheckCode;
        public string CurrentCheckMaterial;
        public bool SHUpdateAutoFlag;     // whether Revit update auto
        public bool SHContinuouslyInstall; // whether Revit continuously install the same supporting/hanger
        public bool InsulationCanBeIgnored; // whether insulation can be ignored for supporting/hanger
        public bool InstallClampsAutomatically; // Automatically install pipe clamps, only when attaching to pipe
        public bool ConnectCloud;
        public bool SeismicCalculate;
        public string CloudTokenID;
        public string CloudUserName;

        public SHSettingsConfig()
        {
            this.distToBeam = -1;
            this.distToColumn = -1;
            this.defLevelHeight = -1;
            this.CurrentSteelStd = null;
            this.PickAssemblySHWholeFlag = true;
            this.CanChangeManuSpecFlag = true;
            this.CurrentCheckCode = -1;
            this.CurrentCheckMaterial = null;
            this.SHUpdateAutoFlag = false;
            this.SHContinuouslyInstall = false;
            this.InsulationCanBeIgnored = false;
            this.InstallClampsAutomatically = true;
            this.SeismicCalculate = true;
            this.ConnectCloud = false;
            this.CloudTokenID = null;
            this.CloudUserName = null;
        }
    }
    #endregion

    #region SHSettingsLogic

    public partial class SHSettingsLogic
    {
        public SHSettingsLogic()
        {
        }        
    }
    #endregion

    #region customized binder

    public class SHBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            Type typeToDeserialize = null;
            System.Reflection.Assembly currentAssembly = null;

            System.Reflection.Assembly[] assemblyArray;

            string exeAssembly = assemblyName.Split(',')[0];

            assemblyArray = AppDomain.CurrentDomain.GetAssemblies();
            // The first loaded assembly with a matching simple name is used, and break stops the
            // search there.
            foreach (System.Reflection.Assembly assembly in assemblyArray)
            {
                if (exeAssembly == assembly.FullName.Split(',')[0])
                {
                    typeToDeserialize = assembly.GetType(typeName);
                    break;
                }
            }
            // Null is returned when no loaded assembly matches or when that assembly has no type
            // named typeName.
            return typeToDeserialize;
        }
    }

    #endregion


}
