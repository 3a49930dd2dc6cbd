/*
 * Reads a low-voltage template. ReadTemplate first flattens header row 2 and value row 3 of the
 * "EcodialSource" table into _sourceDictionary, then builds an LV source bunch from it: network
 * feeder, wiring and switchgear. It adds the base class's busbar distribution and outgoer loads
 * and passes the loads to PowerSumCalculation.ValidateModel. The source builders only index
 * _sourceDictionary, so PopulateSourceDictionary must run first, and any missing key throws
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JaldeMex.EAP.Common;
namespace JaldeMex.EAP.FunctionalBlockBuilder.Adapters
{
  public class LvTemplateReader : ExcelTemplateReader, IExcelTemplateReader
  {
    #region Enums

    #endregion Enum

    #region Fields

    /// <summary>
    /// Filled by PopulateSourceDictionary from "EcodialSource"; every source builder here reads it.
    /// </summary>
    private Dictionary<string, string> _sourceDictionary;

    #endregion Fields

    #region Constructors

    public LvTemplateReader(DataSet ds)
      : base(ds)
    {

    }

    #endregion Constructors


    #region Internal methods
    /// <summary>
    /// Feeder, wiring and switchgear are all built from _sourceDictionary, so it must be filled
    /// before this call.
    /// </summary>
    internal override SourceBunch ReadSource()
    {
      var _LVSourceBunch = new LVSourceBunch();
      _LVSourceBunch.Source = PopulateLVSource();
      _LVSourceBunch.Wiring = PopulateLVWiring();
      _LVSourceBunch.Switchgear = PopulateLVSwitchGear();
      return _LVSourceBunch;
    }
    #endregion Internal methods

    #region Private methods
    /// <summary>
    /// Only "CB" and "Fuse" are accepted, and no earthing value is set; the outgoer reader's
    /// "Inhibit" is not handled here and throws GenericException like any other type.
    /// </summary>
    private ProtectionComponent PopulateLVSwitchGear()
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
    /// <summary>
    /// Ik3max, Ik1min and If are parsed and multiplied by 1000 before being stored as text, so 25
    /// becomes "25000". Vr, CosPhiShortCircuit and VoltageDropPercentage are copied as written.
    /// </summary>
    private NetLvNetworkFeeder PopulateLVSource()
    {
      var _lvnetwork = new NetLvNetworkFeeder();
      double _ik3max = Convert.ToDouble(_sourceDictionary["Ik3max"]);
      double _ik1min = Convert.ToDouble(_sourceDictionary["Ik1min"]);
      double _if = Convert.ToDouble(_sourceDictionary["If"]);
      _ik3max *= 1000;
      _ik1min *= 1000;
      _if *= 1000;
      _lvnetwork.Vr = _sourceDictionary["Vr"];
      _lvnetwork.CosPhiShortCircuit = _sourceDictionary["CosPhiShortCircuit"];
      _lvnetwork.Ik3max = _ik3max.ToString();
      _lvnetwork.Ik1min = _ik1min.ToString();
      _lvnetwork.If = _if.ToString();
      _lvnetwork.VoltageDropPercentage = _sourceDictionary["VoltageDropPercentage"];

      _lvnetwork.Sea = _sourceDictionary["Type of system Earthing"];
      // Hyphens are removed from the earthing text, so "TN-S" becomes "TNS".
      _lvnetwork.Sea = _lvnetwork.Sea.Replace("-", "");
      return _lvnetwork;
    }
    private WiringComponent PopulateLVWiring()
    {
      //Populate the wiring component,wiring type is cable or BTSx section of the cable and wiring section of the BTS  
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
      throw new GenericException(string.Format("{0} is an unsupported"+
        " wiring component", (_sourceDictionary["LiveConductorType"])));
    }
    /// <summary>
    /// Keys come from row 2 and values from row 3, over columns 0 to 13. With fewer than 4 rows the
    /// dictionary stays empty and later lookups throw KeyNotFoundException. A repeated header text
    /// throws ArgumentException.
    /// </summary>
    private void PopulateSourceDictionary()
    {
      int headerIndex = 2;
      int totalrows = 14;
      DataTable dt1 = ds.Tables["EcodialSource"];
      _sourceDictionary = new Dictionary<string, string>();
      if (dt1.Rows.Count >= 4)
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

    #endregion Private methods

    #region Public methods

    /// <summary>
    /// Order matters: the source dictionary is filled before ReadSource, and the loads are read
    /// before ValidateModel receives them with the flag true.
    /// </summary>
    public ModelDataInfo ReadTemplate()
    {
      PopulateSourceDictionary();
      var modeldataInfo = new ModelDataInfo();
      
      modeldataInfo.Source = ReadSource();
      modeldataInfo.Distribution = ReadDistribution();
     
      modeldataInfo.Loads = ReadPassiveLoad();
      PowerSumCalculation _powersum = new PowerSumCalculation();
     _powersum.ValidateModel(modeldataInfo.Loads,true);
      return modeldataInfo;
    }

    #endregion Public methods

  }
}
