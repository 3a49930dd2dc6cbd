/*
 * Reads and writes an element's wire conductor settings (core materials, conductor types,
 * insulation) through the extensible storage schema that GetSchema finds or builds. Every value is
 * stored as a string under its property name. Each getter maps the stored string back to an enum
 * value and falls back to a fixed default when the string is empty. Each setter writes the enum's
 * string form. The name properties turn those enum values into localized display text, which is
 * never stored.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.ExtStorage;
using static QuateZo.ElectricalLocalizations;

namespace Welvidor.BelviLix.Electrical.Element
{
  public class WireConductorData
    : ElementSettings, IElementBased, IWireConductorProperties
  {
    /// <summary>
    /// Fixed id that Schema.Lookup uses to find the registered schema; changing it would leave data
    /// already stored under the old id unreachable.
    /// </summary>
    private static readonly Guid SchemaId =
        Guid.Parse("A992698A-50F0-42A0-8164-9B323D170503");

    /// <summary>
    /// GetSchema runs for every new instance, but it only builds the schema the first time;
    /// afterwards it reuses the registered one.
    /// </summary>
    public WireConductorData(Autodesk.Revit.DB.Element element)
        : base(element, GetSchema())
    {
    }

    public Autodesk.Revit.DB.Element ApiElement
    {
      get { return Elem; }
    }

    public CoreMaterialIdentifiers PEConductorCore
    {
      // An empty or missing value reads as "Copper", so an element with no stored data reports
      // copper. A non-empty string that matches no material string throws ArgumentException in
      // MaterialId.
      get { var mis = GetValue("PEConductorCore"); return MaterialId(string.IsNullOrEmpty(mis) ? "Copper" : mis); }
      set { SetValue("PEConductorCore", MaterialIdString(value)); }
    }

    public CoreMaterialIdentifiers PhaseConductorCore
    {
      get { var mis = GetValue("PhaseConductorCore"); return MaterialId(string.IsNullOrEmpty(mis) ? "Copper" : mis); }
      set { SetValue("PhaseConductorCore", MaterialIdString(value)); }
    }

    public CoreMaterialIdentifiers NeutralConductorCore
    {
      get { var mis = GetValue("NeutralConductorCore"); return MaterialId(string.IsNullOrEmpty(mis) ? "Copper" : mis); }
      set { SetValue("NeutralConductorCore", MaterialIdString(value)); }
    }

    public ConductorTypeIdentifiers PEConductorType
    {
      // Falls back to "IncludedPE" when nothing is stored; an unknown stored string throws in
      // ConductorTypeId.
      get { var cti = GetValue("PEConductorType"); return ConductorTypeId(string.IsNullOrEmpty(cti) ? "IncludedPE" : cti); }
      set { SetValue("PEConductorType", ConductorTypeIdString(value)); }
    }

    public ConductorTypeIdentifiers LiveConductorType
    {
      // The "Multi_core" default must match the string ConductorTypeIdString writes for MultiCore
      // exactly, because the lookup is ordinal.
      get { var cti = GetValue("LiveConductorType"); return ConductorTypeId(string.IsNullOrEmpty(cti) ? "Multi_core" : cti); }
      set { SetValue("LiveConductorType", ConductorTypeIdString(value)); }
    }

    public InsulationIdentifiers Insulation
    {
      // The default "PR" is the stored form of Xlpe, so an element without a stored value reports
      // Xlpe insulation.
      get { var iis = GetValue("Insulation"); return InsulationId(string.IsNullOrEmpty(iis) ? "PR" : iis); }
      set { SetValue("Insulation", InsulationIdString(value)); }
    }

    public string InsulationName
    {
      // Built from Insulation, so it follows the same default and throws on the same bad stored
      // value.
      get { return InsulationNameString(Insulation); }
    }

    public string PhaseMaterialName
    {
      get { return ConductorMaterialNameString(PhaseConductorCore); }
    }

    public string PEMaterialName
    {
      get { return ConductorMaterialNameString(PEConductorCore); }
    }

    public string NeutralMaterialName
    {
      get { return ConductorMaterialNameString(NeutralConductorCore); }
    }
    /// <summary>
    /// Returns the raw stored string for any key, with no default and no enum conversion; an empty
    /// value is returned as it is.
    /// </summary>
    public string PropertyValueOf(string propName)
    {
      return GetValue(propName);
    }

    /// <summary>
    /// Reloads the stored values through the base class, so later getters read what is currently
    /// stored.
    /// </summary>
    public void Refresh()
    {
      ReadData();
    }

    /// <summary>
    /// Lookup comes first so the schema is built only once; if SchemaBuilder.Finish throws, the
    /// method returns null.
    /// </summary>
    private static Schema GetSchema()
    {
      Schema schema = Schema.Lookup(SchemaId);
      if (schema == null)
      {
        // If the schema is not found, create it
        SchemaBuilder schemaBuilder = new SchemaBuilder(SchemaId);
        const string schemaName = "BelviLix_Wire_Conductor_Data";
        const string vendorID = "MAGI";
        const string documentation = "BelviLix electrical wire conductor data.";

        schemaBuilder.SetSchemaName(schemaName);
        schemaBuilder.SetVendorId(vendorID);
        schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
        schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
        schemaBuilder.SetDocumentation(documentation);

        // Add a field to the schema
        FieldBuilder fieldBuilder = schemaBuilder.AddMapField("values", typeof(string), typeof(string));
        // The single string-to-string map field "values" holds every property, which is why each
        // setter converts its enum to a string.
        fieldBuilder.SetDocumentation("Data values");

        try
        {
          schema = schemaBuilder.Finish();
        }
        catch (Exception)
        {
          schema = null;
        }
      }

      return schema;
    }

    /// <summary>
    /// Scans every enum value and compares its stored string ordinally, so matching is
    /// case-sensitive: "copper" matches nothing and throws.
    /// </summary>
    private static CoreMaterialIdentifiers MaterialId(string mis)
    {
      foreach (CoreMaterialIdentifiers item in Enum.GetValues(typeof(CoreMaterialIdentifiers)))
      {
        if (string.Equals(MaterialIdString(item), mis, StringComparison.Ordinal))
        {
          return item;
        }
      }

      throw new ArgumentException("Invalid material identifier", "mis");
    }

    /// <summary>
    /// These strings are what gets persisted; renaming one would stop existing stored values from
    /// converting back.
    /// </summary>
    private static string MaterialIdString(CoreMaterialIdentifiers mi)
    {
      switch (mi)
      {
        case CoreMaterialIdentifiers.Aluminium:
          return "Aluminium";
        case CoreMaterialIdentifiers.Copper:
          return "Copper";
        default:
          throw new ArgumentOutOfRangeException("mi", mi, null);
      }
    }

    /// <summary>
    /// Same reverse scan as MaterialId, over ConductorTypeIdString.
    /// </summary>
    private static ConductorTypeIdentifiers ConductorTypeId(string ais)
    {
      foreach (ConductorTypeIdentifiers item in Enum.GetValues(typeof(ConductorTypeIdentifiers)))
      {
        if (string.Equals(ConductorTypeIdString(item), ais, StringComparison.Ordinal))
        {
          return item;
        }
      }

      throw new ArgumentException("Invalid conductor type identifier", "ais");
    }

    private static string ConductorTypeIdString(ConductorTypeIdentifiers ai)
    {
      switch (ai)
      {
        case ConductorTypeIdentifiers.SingleCore:
          return "Single_core";
        case ConductorTypeIdentifiers.MultiCore:
          return "Multi_core";
        case ConductorTypeIdentifiers.Insulated:
          return "Insulated";
        case ConductorTypeIdentifiers.IncludedPE:
          return "IncludedPE";
        case ConductorTypeIdentifiers.SeparatedPE:
          return "SeparatedPE";
        default:
          throw new ArgumentOutOfRangeException("ai", ai, null);
      }
    }

    /// <summary>
    /// Same reverse scan as MaterialId, over InsulationIdString; "PR" resolves to Xlpe.
    /// </summary>
    private static InsulationIdentifiers InsulationId(string iis)
    {
      foreach (InsulationIdentifiers item in Enum.GetValues(typeof(InsulationIdentifiers)))
      {
        if (string.Equals(InsulationIdString(item), iis, StringComparison.Ordinal))
        {
          return item;
        }
      }

      throw new ArgumentException("Invalid conductor insulation identifier", "iis");
    }

    /// <summary>
    /// The stored form of Xlpe is "PR", not the enum's name, so the mapping can't be replaced with
    /// Enum.ToString.
    /// </summary>
    private static string InsulationIdString(InsulationIdentifiers ii)
    {
      switch (ii)
      {
        case InsulationIdentifiers.Xlpe:
          return "PR";
        case InsulationIdentifiers.Pvc:
          return "Pvc";
        case InsulationIdentifiers.HalogenFree70C:
          return "Halogenfree70";
        case InsulationIdentifiers.HalogenFree90C:
          return "Halogenfree90";
        case InsulationIdentifiers.Rubber70C:
          return "Rubber70";
        case InsulationIdentifiers.Rubber85C:
          return "Rubber85";
        default:
          throw new ArgumentOutOfRangeException("ii", ii, null);
      }
    }

    /// <summary>
    /// Returns localized display text for reports; it is never written to storage, so it can change
    /// without affecting stored data.
    /// </summary>
    private static string InsulationNameString(InsulationIdentifiers ii)
    {
      switch (ii)
      {
        case InsulationIdentifiers.Xlpe:
          return EcodialParamValue_PR;
        case InsulationIdentifiers.Pvc:
          return EcodialParamValue_Pvc;
        case InsulationIdentifiers.HalogenFree70C:
          return EcodialParamValue_Halogenfree70;
        case InsulationIdentifiers.HalogenFree90C:
          return EcodialParamValue_Halogenfree90;
        case InsulationIdentifiers.Rubber70C:
          return EcodialParamValue_Rubber70;
        case InsulationIdentifiers.Rubber85C:
          return EcodialParamValue_Rubber85;
        default:
          throw new ArgumentOutOfRangeException("ii", ii, null);
      }
    }

    /// <summary>
    /// Display counterpart of MaterialIdString; used by all three material-name properties.
    /// </summary>
    private static string ConductorMaterialNameString(CoreMaterialIdentifiers ii)
    {
      switch (ii)
      {
        case CoreMaterialIdentifiers.Aluminium:
          return EcodialParamValue_Aluminium;
        case CoreMaterialIdentifiers.Copper:
          return EcodialParamValue_Copper;
        default:
          throw new ArgumentOutOfRangeException("ii", ii, null);
      }
    }
  }
}
