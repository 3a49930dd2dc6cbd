/*
 * Roots a description tree under a DescriptionTool element that carries a minimum tool version
 * attribute and flags, and adds loading, creation, validation and saving. FromFile and Create
 * start empty trees. Validate checks the version before handing the code rules to the base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ConfigurationFileManager.Models.Description
{
    [XmlRoot(ElementName = "DescriptionTool")]
    public class CDescriptionTree : CDescription, IXmlObjectTree
    {
        public CDescriptionTree()
            : base()
        {
        }

        /// <summary>
        /// New trees take the version from the static minToolVer field. Deserialization uses the
        /// parameterless constructor and keeps whatever the file holds.
        /// </summary>
        protected CDescriptionTree(Boolean isNew):this()
        {
            if (isNew)
            {
                MinToolVer = minToolVer;
            }
        }

        [XmlAttribute]
        public String MinToolVer{ get; set; }

        public CXmlFlags Flags { get; set; }

        [XmlIgnore]
        public IList<IXmlObject> Items { get { return SubItems; } }

        /// <summary>
        /// Returns the loaded tree only for an existing .mcd file that deserializes. An existing
        /// file with another extension or bad content throws. A missing file or a null name gives a
        /// new empty tree with readStatus false.
        /// </summary>
        public static CDescriptionTree FromFile(String fileName, out Boolean readStatus)
        {
            readStatus = false;
            IXmlObjectTree tree;

            if (File.Exists(fileName) && Path.GetExtension(fileName) == ".mcd" && CXmlSerializer.DeserializeFromXML(out tree, typeof(CDescriptionTree), fileName))
            {
                readStatus = true;
                return (CDescriptionTree)tree;
            }
            else if (!String.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                throw new InvalidOperationException("Deserialization failed");
            }
            else
            {
                return new CDescriptionTree(true);
            }
        }

        public static CDescriptionTree Create()
        {
            CDescriptionTree tree = new CDescriptionTree(true);
            // Overrides the default set by the constructor with the running tool's version.
            tree.MinToolVer = App.ToolVersion;
            return tree;
        }

        public Boolean RemoveObject(IXmlObject toRemove)
        {
            return Remove(toRemove);
        }

        public Boolean Validate(out String error)
        {
            if (String.IsNullOrEmpty(MinToolVer))
            {
                error = App.LocalStr("Error_MinToolVerMissing") + "\n\n";
                return false;
            }
            else
            {
                // Both versions must parse as integers. MinToolVer "1301" against an application
                // version "1300" fails as insufficient, and a non-numeric value on either side
                // fails as invalid.
                Int32 minTool, appVersion;

                // Check that minimum tool version is valid
                if (Int32.TryParse(MinToolVer, out minTool) && Int32.TryParse(App.ToolVersion, out appVersion))
                {
                    // Check that the application version is greater than or equal to the minimum required
                    if (minTool > appVersion)
                    {
                        error = App.LocalStr("Error_MinToolVerInsufficient") + "\n\n";
                        return false;
                    }
                }
                else
                {
                    error = App.LocalStr("Error_MinToolVerInvalid") + "\n\n";
                    return false;
                }
            }

            List<String> validatedCode = new List<String>();
            return Validate(this, out error, validatedCode);
        }

        public Boolean SaveToFile(String fileName)
        {
            // Whatever MinToolVer holds, the saved file carries the minToolVer value.
            MinToolVer = minToolVer;
            CXmlSerializer.SerializeToXML(this, fileName);
            return true;
        }

        private static String minToolVer = "1301";
    }
}
