/*
 * Reads a medium-voltage template in the same way as the LV reader, with a wider source row.
 * ReadTemplate flattens header row 2 and value row 3 of "EcodialSource" into _sourceDictionary.
 * From it, ReadSource builds the MV network source, an MV protection, the MV cable, the
 * transformer, and the LV wiring and switchgear behind them. The base class adds the busbar
 * distribution and outgoer loads, which go to PowerSumCalculation.ValidateModel. Every source
 * builder indexes _sourceDictionary, so it must be filled before ReadSource runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.FunctionalBlockBuilder.Adapters
{
  public class MvExcelTemplateReader : ExcelTemplateReader, IExcelTemplateReader
  {
    #region Fields

    /// <summary>
    /// Filled by PopulateSourceDictionary; read by every source builder in this class.
    /// </summary>
    private Dictionary<string, string> _sourceDictionary;

    #endregion Fields

    #region Constructors

    public MvExcelTemplateReader(DataSet ds)
      : base(ds)
    {

    }

    #endregion Constructors

    #region Public methods
    /// <summary>
    /// The source dictionary must be filled before ReadSource, and the loads are read before
    /// ValidateModel receives them with the flag true.
    /// </summary>
    public ModelDataInfo ReadTemplate()
    {
      PopulateSourceDictionary();
      var modeldataInfo = new ModelDataInfo();
      modeldataInfo.Source = ReadSource();
      modeldataInfo.Distribution = ReadDistribution();
      modeldataInfo.Loads = ReadPassiveLoad();
      PowerSumCalculation _powersum = new PowerSumCalculation();
      _powersum.ValidateModel(modeldataInfo.Loads, true);
      return modeldataInfo;
    }
    #endregion Public methods

    #region Private methods
    /// <summary>
    /// Uses the same layout as the LV reader, but over 17 columns (0 to 16), which must hold the MV
    /// and transformer keys read below. With fewer than 4 rows the dictionary stays empty and
    /// lookups throw KeyNotFoundException.
    /// </summary>
    private void PopulateSourceDictionary()
    {
      int headerIndex = 2;
      int totalrows = 17;
      DataTable dt1 = ds.Tables["EcodialSource"];
      _sourceDictionary = new Dictionary<string, string>();
      if (!(dt1.Rows.Count < 4))
      {
        DataRow header = dt1.Rows[headerIndex];
        DataRow current = dt1.Rows[headerIndex + 1];
        for (int Columnvalue = 0; Columnvalue < totalrows; Columnvalue++)
        {
          string val = current[Columnvalue].ToString();
          _sourceDictionary.Add(header[Columnvalue].ToString(), val);
        }
      }
    }

    /// <summary>
    /// The MV parts come first, then the LV wiring and switchgear, all read from the one source
    /// row.
    /// </summary>
    internal override SourceBunch ReadSource()
    {
      var _MVSourceBunch = new MVSourceBunch();
      _MVSourceBunch.Source = ReadMVSource();
      _MVSourceBunch.MvProtection = ReadMVProtection();
      _MVSourceBunch.MvWiring = ReadMVCable();
      _MVSourceBunch.Transformer = ReadTransformer();
      
      _MVSourceBunch.Wiring = ReadWiring();
      _MVSourceBunch.Switchgear = ReadSwitchGear();
      return _MVSourceBunch;
    }
    /// <summary>
    /// Returns a new NetMVProtection; nothing is read from the sheet for it.
    /// </summary>
    private MVProtectionComponent ReadMVProtection()
    {
      var _MVProtection1 = new NetMVProtection();
      return _MVProtection1;
    }
    /// <summary>
    /// Only "CB" and "Fuse" are accepted; other protection types throw GenericException. RCD texts
    /// other than exactly "YES" or "NO" are kept as written.
    /// </summary>
    private ProtectionComponent ReadSwitchGear()
    {
      if (_sourceDictionary["ProtectionType"] == "CB")
      {
        var _circuitbreaker = new NetCircuitBreaker();
        _circuitbreaker.ComponentChoice = "CircuitBreaker";
        _circuitbreaker.HasRcd = _sourceDictionary["RCD"];

        //"YES" and "NO" are taken as "Yes" and "No"
        if (_circuitbreaker.HasRcd == "YES")
        {
          _circuitbreaker.HasRcd = "Yes";
        }
        else if (_circuitbreaker.HasRcd == "NO")
        {
          _circuitbreaker.HasRcd = "No";
        }
        return _circuitbreaker;
      }
      else if (_sourceDictionary["ProtectionType"] == "Fuse")
      {
        var _fuse = new NetFuseCombinationUnit();
        _fuse.ComponentChoice = "FuseCombinationUnit";
        _fuse.HasRcd = _sourceDictionary["RCD"];

        //"YES" and "NO" are taken as "Yes" and "No"
        if (_fuse.HasRcd == "YES")
        {
          _fuse.HasRcd = "Yes";
        }
        else if (_fuse.HasRcd == "NO")
        {
          _fuse.HasRcd = "No";
        }
        return _fuse;
      }
      throw new GenericException(string.Format("{0} is an unsupported"
          + " Switch gear component", (_sourceDictionary["ProtectionType"])));
    }

    private WiringComponent ReadWiring()
    {
      if (_sourceDictionary["LiveConductorType"] == "Singlecore Cable"
        || _sourceDictionary["LiveConductorType"] == "Multicore Cable")
      {
        var _cable = new NetCable();
        _cable.ComponentChoice = "Cable";
        if (_sourceDictionary["LiveConductorType"] == "Multicore Cable")
        {
          _cable.LiveConductorType = "Multi_core";
        }
        else if (_sourceDictionary["LiveConductorType"] == "Singlecore Cable")
        {
          _cable.LiveConductorType = "Single_core";
        }
        _cable.NeutralConductorCore = _sourceDictionary["PhaseConductorCore"];
        _cable.PEConductorCore = _sourceDictionary["PhaseConductorCore"];
        _cable.PhaseConductorCore = _sourceDictionary["PhaseConductorCore"];
        _cable.DeltaUMax = _sourceDictionary["DeltaUMax"];
        _cable.Length = _sourceDictionary["Length"];
        _cable.Insulation = _sourceDictionary["Insulation"];
        // Only "PVC" and "XLPE" are translated; any other insulation text is kept as read.
        if (_sourceDictionary["Insulation"] == "PVC")
        {
          _cable.Insulation = "Pvc";
        }
        else if (_sourceDictionary["Insulation"] == "XLPE")
        {
          _cable.Insulation = "PR";
        }
        return _cable;
      }
      else if (_sourceDictionary["LiveConductorType"] == "BTS")
      {
        var _bts = new NetBts();
        _bts.ComponentChoice = "Bts";
        _bts.Length = _sourceDictionary["Length"];
        _bts.PhaseConductorCore = _sourceDictionary["PhaseConductorCore"];
        return _bts;
      }
      throw new GenericException(string.Format("{0} is an unsupported"
          + " Wiring component", (_sourceDictionary["LiveConductorType"])));
    }
    /// <summary>
    /// Sea keeps the raw earthing text, while SystemEarthingArrangement takes it with hyphens
    /// removed. Enum.Parse matches case-sensitively and throws ArgumentException if the result
    /// names no member.
    /// </summary>
    private TransformerComponent ReadTransformer()
    {
      var _tr = new NetPowerTransformer();
      _tr.Insulation = _sourceDictionary["TransformerInsulation"];
      _tr.Vr = _sourceDictionary["TransformerVr"];
      _tr.Sea = _sourceDictionary["Type of system Earthing"];
      _tr.SystemEarthingArrangement 
        = (SystemEarthingArrangementEnumeration) Enum.Parse(typeof (SystemEarthingArrangementEnumeration), 
        _sourceDictionary["Type of system Earthing"].Replace("-", ""));
      return _tr;
    }

    /// <summary>
    /// An MVLiveConductorType other than the two cable texts leaves LiveConductorType unset rather
    /// than throwing.
    /// </summary>
    private MVWiringComponent ReadMVCable()
    {
      var cable = new NetMVCable();

      cable.Length = _sourceDictionary["MVLength"];

      if (_sourceDictionary["MVLiveConductorType"] == "Multicore Cable")
      {
        cable.LiveConductorType = "Multi_core";
      }
      else if (_sourceDictionary["MVLiveConductorType"] == "Singlecore Cable")
      {
        cable.LiveConductorType = "Single_core";
      }
      cable.PhaseConductorCore = _sourceDictionary["MVPhaseConductorCore"];
      
      return cable;
    }
    /// <summary>
    /// Vr is multiplied by 1000, and Sk3max and Sk3min by 1,000,000, so Vr 20 becomes "20000" and
    /// Sk3max 500 becomes "500000000".
    /// </summary>
    private SourceComponent ReadMVSource()
    {
      var _mvNetwork = new NetSource();
      double _vr = Convert.ToDouble(_sourceDictionary["Vr"]);
      double _sk3max = Convert.ToDouble(_sourceDictionary["Sk3max"]);
      double _sk3min = Convert.ToDouble(_sourceDictionary["Sk3min"]);
      _vr *= 1000;
      _sk3max *= 1000000;
      _sk3min *= 1000000;
      _mvNetwork.Vr = _vr.ToString();
      _mvNetwork.Sk3max = _sk3max.ToString();
      _mvNetwork.Sk3min = _sk3min.ToString();
      return _mvNetwork;
    }

    #endregion Private methods
  }
}
