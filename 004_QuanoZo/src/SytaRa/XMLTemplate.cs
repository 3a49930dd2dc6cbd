using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
namespace SytaRa
{
    /// <summary>
    /// One report template of the BOM config file: its columns (Headers), row filters and the
    /// columns rows are merged and sorted by. ReportType is one of the three type names below.
    /// </summary>
    public class XMLTemplate
    {
        public static string GeneralType = "General";
        public static string SummaryType = "Summary";
        public static string DetailedType = "Detailed";

        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string ReportType { get; set; }
        [XmlAttribute] public string ManufacturerCode { get; set; }
        [XmlAttribute] public string Language { get; set; }
        [XmlElement(ElementName = "Header")] public List<XMLHeader> Headers { get; set; } = new List<XMLHeader>();
        [XmlElement(ElementName = "Filter")] public List<XMLFilter> Filters { get; set; } = new List<XMLFilter>();
        [XmlElement(ElementName = "MergeAndSort")] public List<XMLMergeAndSort> MergeAndSorts { get; set; } = new List<XMLMergeAndSort>();

        public XMLTemplate() { }

        /// <summary>A copy whose lists hold copies, so editing the copy's headers leaves the source alone.</summary>
        public XMLTemplate(XMLTemplate src)
        {
            Name = src.Name; ReportType = src.ReportType; ManufacturerCode = src.ManufacturerCode; Language = src.Language;
            Headers = src.Headers.Select(h => new XMLHeader { Name = h.Name, Value = h.Value, MergeOP = h.MergeOP, GroupOp = h.GroupOp, IsReadOnly = h.IsReadOnly, Description = h.Description, TypeDesc = h.TypeDesc }).ToList();
            Filters = src.Filters.Select(f => new XMLFilter { Name = f.Name, Condition = f.Condition }).ToList();
            MergeAndSorts = src.MergeAndSorts.Select(m => new XMLMergeAndSort { Name = m.Name, SortOp = m.SortOp }).ToList();
        }

        /// <summary>The language a template's Language text names; empty or unknown text gives Language.None.</summary>
        public static BrabeRex.Language ConvertToEnum(string language)
        {
            BrabeRex.Language result;
            if (string.IsNullOrEmpty(language) || !Enum.TryParse(language, true, out result))
                return BrabeRex.Language.None;
            return result;
        }
    }

    /// <summary>A report column: its title (Name) and the parameter expression it shows (Value, e.g. "[PartName]*[PartSpec]").</summary>
    public class XMLHeader
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Value { get; set; }
        [XmlAttribute] public int MergeOP { get; set; }
        [XmlAttribute] public int GroupOp { get; set; }
        [XmlAttribute] public int IsReadOnly { get; set; }
        [XmlAttribute] public string Description { get; set; }
        [XmlAttribute] public string TypeDesc { get; set; }
    }

    /// <summary>A row filter: rows whose parameter Name does not meet Condition (e.g. "[PartName]!=123") are left out.</summary>
    public class XMLFilter
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Condition { get; set; }
    }

    /// <summary>A column rows are merged by and sorted on; SortOp 1 sorts up.</summary>
    public class XMLMergeAndSort
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public int GroupOp { get; set; }
        [XmlAttribute] public int SortOp { get; set; }
    }
}
