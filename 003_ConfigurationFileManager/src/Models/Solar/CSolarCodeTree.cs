/*
 * Roots a hierarchy of disciplines, categories and sub-categories under a SolarComputer element
 * with version, format and application attributes. New trees are seeded with default attribute
 * values and four disciplines. Loading, removal and saving are handed to CXmlSerializer and the
 * discipline classes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ConfigurationFileManager.Models.Solar
{
    [XmlRoot(ElementName = "SolarComputer")]
    public class CSolarCodeTree : IXmlObjectTree
    {
        public CSolarCodeTree()
        {
            Disciplines = new List<CSolarDiscipline>();
        }

        /// <summary>
        /// Only new trees get defaults. The parameterless constructor used by deserialization
        /// leaves everything to the file.
        /// </summary>
        protected CSolarCodeTree(Boolean isNew):this()
        {
            if (isNew)
            {
                Version = "131";
                Format = "121";
                Application = "MRV";
                
                CreateDefaultDisciplines();
            }
        }

        [XmlAttribute]
        public String Version { get; set; }
        [XmlAttribute]
        public String Format { get; set; }
        [XmlAttribute]
        public String Application { get; set; }

        [XmlElement(ElementName = "Discipline", IsNullable = false)]
        public List<CSolarDiscipline> Disciplines { get; set; }

        [XmlIgnore]
        public IList<IXmlObject> Items 
        { 
            get
            {
                IList<IXmlObject> newList = new List<IXmlObject>();
                foreach (CSolarDiscipline subItem in Disciplines)
                {
                    newList.Add(subItem);
                }
                return newList;
            }
        }

        /// <summary>
        /// An existing .mrs file that deserializes gives the loaded tree. Any other existing file
        /// throws, and otherwise a fresh default tree is returned.
        /// </summary>
        public static CSolarCodeTree FromFile(String fileName, out Boolean readStatus)
        {
            readStatus = false;
            IXmlObjectTree tree;

            if (File.Exists(fileName) && Path.GetExtension(fileName) == ".mrs" && CXmlSerializer.DeserializeFromXML(out tree, typeof(CSolarCodeTree), fileName))
            {
                readStatus = true;
                return (CSolarCodeTree)tree;
            }
            else if (!String.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                throw new InvalidOperationException("Deserialization failed");
            }
            else
            {
                return new CSolarCodeTree(true);
            }
        }

        public static CSolarCodeTree Create()
        {
            CSolarCodeTree tree = new CSolarCodeTree(true);
            return tree;
        }

        /// <summary>
        /// A discipline is removed from the top list directly. Anything else goes to each
        /// discipline's Remove, which throws for non-categories, so such an argument throws unless
        /// the list is empty, in which case the result is false.
        /// </summary>
        public Boolean RemoveObject(IXmlObject toRemove)
        {
            if (toRemove is CSolarDiscipline)
            {
                CSolarDiscipline discipline = toRemove as CSolarDiscipline;
                return Disciplines.Remove(discipline);
            }

            foreach (CSolarDiscipline item in Disciplines)
            {
                if (item.Remove(toRemove))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// No rules are enforced; every tree passes.
        /// </summary>
        public Boolean Validate(out String error)
        {
            error = String.Empty;
            return true;
        }

        /// <summary>
        /// Returns true whenever serialization does not throw.
        /// </summary>
        public Boolean SaveToFile(String fileName)
        {
            CXmlSerializer.SerializeToXML(this, fileName);
            return true;
        }

        /// <summary>
        /// Ids "1" to "4" are fixed; only the descriptions come from localized strings.
        /// </summary>
        private void CreateDefaultDisciplines()
        {
            Disciplines.Add(new CSolarDiscipline("1", App.LocalStr("Discipline_Ventilation")));
            Disciplines.Add(new CSolarDiscipline("2", App.LocalStr("Discipline_Heating")));
            Disciplines.Add(new CSolarDiscipline("3", App.LocalStr("Discipline_Water")));
            Disciplines.Add(new CSolarDiscipline("4", App.LocalStr("Discipline_sewer")));
        }
    }
}
