/*
 * Describes a parameter definition read from XML attributes and elements, extending
 * ParameterReference. Its value list is kept as one string in one of two forms, plain "a;b;c" or
 * map "k1|v1;k2|v2", and ValueList and ValueMap parse it on each read. Relationships are parsed
 * the same way from "name|Type" pairs into EcodialParameterRelationship objects. Identity members
 * from the base class are overridden and kept out of the XML.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Welvidor.BelviLix.Common.Data.Parameters;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
  public class EcodialParameterReference : ParameterReference
  {
    [XmlAttribute(AttributeName = "ResourceId")]
    public string ResourceId { set; get; }

    [XmlAttribute(AttributeName = "GroupId")]
    public string GroupId { set; get; }

    [XmlAttribute(AttributeName = "CalculationMethod")]
    public int CalculationMethod { set; get; }

    [XmlAttribute(AttributeName = "ParameterHostElementType")]
    public int HostElementType { set; get; }

    [XmlAttribute(AttributeName = "ReadOnly")]
    public bool ReadOnly { set; get; }

    [XmlAttribute(AttributeName = "IsMandatory")]
    public bool IsMandatory { set; get; }

    [XmlAttribute(AttributeName = "SortId")]
    public int SortId { set; get; }

    [XmlAttribute(AttributeName = "DefaultValue")]
    public virtual string DefaultValue { set; get; }

    [XmlAttribute(AttributeName = "MinValue")]
    public virtual string MinValue { set; get; }

    [XmlAttribute(AttributeName = "MaxValue")]
    public virtual string MaxValue { set; get; }

    [XmlElement(ElementName = "ValueList", IsNullable = true)]
    public string ValueListString { get; set; }

    [XmlElement(ElementName = "Relationships", IsNullable = true)]
    public string RelationshipsString { get; set; }

    [XmlAttribute(AttributeName = "ParameterType")]
    public string ParameterTypeString { set; get; }

    [XmlAttribute(AttributeName = "StorageType")]
    public string StorageTypeString { set; get; }

    [XmlAttribute(AttributeName = "UnitType")]
    public string UnitTypeString { get; set; }

    [XmlAttribute(AttributeName = "Unit")]
    public string UnitString { get; set; }

    [XmlAttribute(AttributeName = "UIUnit")]
    public string UIUnitString { get; set; }

    [XmlAttribute(AttributeName = "SecondaryTargetDef")]
    public int SecondaryReferenceId { get; set; }

    /// <summary>
    /// Returns Name from the base class, as IdentifierString does too.
    /// </summary>
    [XmlIgnore]
    public string UIName
    {
      get { return Name; }
    }

    [XmlIgnore()]
    public List<string> ValueList
    {
      get
      {
        if (!string.IsNullOrEmpty(ValueListString))
        {
          // A single '|' anywhere switches to map form; "low;mid;high" gives three entries, while
          // "a|1;b|2" gives the keys a and b.
          if (!ValueListString.Contains("|"))
          {
            return ValueListString.Split(';').ToList();
          }

          // In map form, the list is the map's keys, or null if the map cannot be read.
          var map = ValueMap;
          return map != null ? map.Keys.ToList() : null;
        }

        return null;
      }
    }

    [XmlIgnore()]
    public Dictionary<string, string> ValueMap
    {
      get
      {
        if (!string.IsNullOrEmpty(ValueListString))
        {
          if (ValueListString.Contains("|"))
          {
            var returnMap = new Dictionary<string, string>();
            var valueList = ValueListString.Split(';').ToList();
            foreach (var mapString in valueList)
            {
              var items = mapString.Split('|').ToList();
              // Any entry without exactly one '|' makes the whole map null rather than partial,
              // e.g. "a|1;b" yields null.
              if (items.Count != 2)
              {
                return null;
              }

              // Dictionary.Add throws ArgumentException when a key repeats, so "a|1;a|2" does not
              // return a map.
              returnMap.Add(items[0], items[1]);
            }

            if (returnMap.Count > 0)
            {
              return returnMap;
            }
          }
        }

        return null;
      }
    }

    [XmlIgnore()]
    public List<EcodialParameterRelationship> Relationships
    {
      get
      {
        if (!string.IsNullOrEmpty(RelationshipsString))
        {
          var returnList = new List<EcodialParameterRelationship>();
          var items = RelationshipsString.Split(';').ToList();
          foreach (var item in items)
          {
            var values = item.Split('|').ToList();
            if (values.Count != 2)
            {
              return null;
            }
            // Enum.Parse throws when the second part is not a RelationshipType name; entries
            // without exactly one '|' make the whole result null.
            returnList.Add(new EcodialParameterRelationship(values[0], (RelationshipType)System.Enum.Parse(typeof(RelationshipType), values[1])));
          }
          if (returnList.Count > 0)
          {
            return returnList;
          }
        }
        return null;
      }
    }

    [XmlIgnore]
    public override bool IsInstance
    {
      get;
      set;
    }

    [XmlIgnore]
    public override bool IsShared
    {
      get;
      set;
    }

    [XmlIgnore]
    public override string IdentifierString
    {
      get { return Name; }
    }

    [XmlIgnore]
    public override string GuidStr
    {
      get; set;
    }

    /// <summary>
    /// Joins the values with ';' and no trailing separator, so [x, y] becomes "x;y" and an empty
    /// list gives an empty string; values containing '|' are later read as map entries.
    /// </summary>
    public void SetValueList(List<string> values)
    {
      ValueListString = string.Empty;
      for (var i = 0; i < values.Count; i++)
      {
        ValueListString += values[i];
        if (i != (values.Count - 1))
        {
          ValueListString += ";";
        }
      }
    }
  }
}
