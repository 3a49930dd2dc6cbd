/*
 * Turns a DataSet read from an Excel template into the project's parameter and network objects.
 * The constructor keeps the DataSet and fills a polarity map. ReadProjectParameters flattens the
 * first 32 rows of the "EcodialProjParams" table into a name/value dictionary, then hands that
 * dictionary to one builder per parameter group. ReadPassiveLoad walks the "EcodialLoad" table
 * while column 1 reads "Outgoer", rebuilding the shared _loadDictionary for each row before
 * ReadLoads turns it into a load, wiring and switchgear bunch. ReadDistribution yields a busbar
 * whose Ks comes from a fixed cell, and subclasses supply ReadSource.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JaldeMex.EAP.Common;
namespace JaldeMex.EAP.FunctionalBlockBuilder.Adapters
{
  public abstract class ExcelTemplateReader
  {
    #region Public enums

    #endregion Public enums

    #region Fields

    /// <summary>
    /// Holds the template sheets by name. Subclasses read their own tables from it, and every
    /// reader here looks tables up by fixed names.
    /// </summary>
    internal DataSet ds = null;
    /// <summary>
    /// Maps the template's polarity codes to the names given to loads. It is filled in the
    /// constructor and read by ReadLoad, where a code outside the four keys throws
    /// KeyNotFoundException.
    /// </summary>
    readonly Dictionary<string, string> _polarityMap = new Dictionary<string, string>();
    /// <summary>
    /// Name/value pairs of the outgoer row being read. PopulateLoad replaces it for each row, and
    /// ReadLoad, ReadWiring and ReadSwitchgear read it, so they must run after PopulateLoad for the
    /// same row.
    /// </summary>
    private Dictionary<string, string> _loadDictionary;
    /// <summary>
    /// Set by ReadPassiveLoad to the "EcodialLoad" table before PopulateLoad uses it.
    /// </summary>
    private DataTable _loadDataTable;
    #endregion Fields

    #region Constructors
    protected ExcelTemplateReader(DataSet ds)
    {
      this.ds = ds;
      _polarityMap.Add("3P","ThreePhases");
      _polarityMap.Add("3P+N","ThreePhasesNeutral");
      _polarityMap.Add("2P","TwoPhases");
      _polarityMap.Add("1P+N","OnePhase");
    }
    public Dictionary<string, string> PolarityMap
    {
      get
      {
        return _polarityMap;
      }
    }


    #endregion Constructors



    #region Public methods

    #endregion Public methods

    #region Internal methods

    internal abstract SourceBunch ReadSource();

    /// <summary>
    /// Returns null when the DataSet has no "EcodialProjParams" table. Otherwise every group is
    /// built from the same dictionary, and a key absent from the sheet throws KeyNotFoundException
    /// in its builder.
    /// </summary>
    internal ProjectParameters ReadProjectParameters()
    {
      var aProjectParameters = new ProjectParameters();
      Dictionary<string, string> aParamsDictionary = PopulateProjectParams();
      if (aParamsDictionary != null)
      {
        aProjectParameters.ElectricalNetworkParameters = LoadElectricalNetworkParameters(aParamsDictionary);
        aProjectParameters.SurgeProtectionParameters = LoadSurgeProtectionDevices(aParamsDictionary);
        aProjectParameters.SwitchgearParameters = LoadSwitchParameters(aParamsDictionary);
        aProjectParameters.FuseCombinationUnitParameters = LoadFuseCombUnitParameters(aParamsDictionary);
        aProjectParameters.CablesParameters = LoadCablesParameters(aParamsDictionary);
        aProjectParameters.BTSParameters = LoadBTSParameters(aParamsDictionary);
        aProjectParameters.LoadParameters = LoadloadParameters(aParamsDictionary);
        return aProjectParameters;
      }
      else
      {
        return null;
      }
    }

    private LoadParameters LoadloadParameters(Dictionary<string, string> _paramsDictionary)
    {
      var _loadParameters = new LoadParameters();
      _loadParameters.LightingsMaxDeltaU = Convert.ToDouble(_paramsDictionary["LightingsMaxDeltaU"].ToString());
      _loadParameters.MotorsMaxDeltaU = Convert.ToDouble(_paramsDictionary["MotorsMaxDeltaU"].ToString());
    
      _loadParameters.PassiveLoadsMaxDeltaU = Convert.ToDouble(_paramsDictionary["PassiveLoadsMaxDeltaU"].ToString());
      
      _loadParameters.SockectsMaxDeltaU = Convert.ToDouble(_paramsDictionary["SockectsMaxDeltaU"].ToString());
      return _loadParameters;
    }
    private BTSParameters LoadBTSParameters(Dictionary<string, string> _paramsDictionary)
    {
      var _btsparameters = new BTSParameters();
      _btsparameters.BtsAirAmbientTemperature = Convert.ToDouble(_paramsDictionary["BtsAirAmbientTemperature"].ToString());
      _btsparameters.BtsMaxDeltaU = Convert.ToDouble(_paramsDictionary["BtsMaxDeltaU"].ToString());
      return _btsparameters;
    }
    
    private CablesParameters LoadCablesParameters(Dictionary<string, string> _paramsDictionary)
    {
      var _cAblesParameters = new CablesParameters();
      // The sheet value is divided by 1,000,000, so 240 becomes 0.00024.
      _cAblesParameters.CablesMaxCsaRequested =Convert.ToDouble(_paramsDictionary["CablesMaxCsaRequested"].ToString())/1000000;
      // Kept as the raw cell text, unlike the numeric fields around it.
      _cAblesParameters.CablesNeutralPhaseCsaRequested = _paramsDictionary["CablesNeutralPhaseCsaRequested"].ToString();
      _cAblesParameters.CablesMaxDeltaU = Convert.ToDouble(_paramsDictionary["CablesMaxDeltaU"].ToString());
      _cAblesParameters.CablesAirAmbientTemperature = Convert.ToDouble(_paramsDictionary["CablesAirAmbientTemperature"].ToString());
      _cAblesParameters.CablesGroundAmbientTemperature = Convert.ToDouble(_paramsDictionary["CablesGroundAmbientTemperature"].ToString());
      return _cAblesParameters;
    }
    
    private FuseCombinationUnitParameters LoadFuseCombUnitParameters(Dictionary<string, string> _paramsDictionary)
    {
      var _fuseParameters = new FuseCombinationUnitParameters();
      _fuseParameters.FuseTechnology = _paramsDictionary["FuseTechnology"];
      // Only "With fuse carrier", in any letter case, gives false; every other text, empty
      // included, gives true.
      if(_paramsDictionary["IsFuseSizedAlone"].ToString().ToUpper()== "WITH FUSE CARRIER")
      {
        _fuseParameters.IsFuseSizedAlone = false;
      }
      else
      {
        _fuseParameters.IsFuseSizedAlone = true;
      }
      return _fuseParameters;
    }
    #region Individual Parameters Sheet

    private ElectricalNetworkParameters LoadElectricalNetworkParameters(Dictionary<string, string> _paramsDictionary)
    {
      var _electricalNetworkParameters = new ElectricalNetworkParameters();
      // The cell text is parsed as a whole number.
      _electricalNetworkParameters.Frequency =Convert.ToInt32(_paramsDictionary["Frequency"]);
      // Multiplied by 1000, so 25 becomes 25000.
      _electricalNetworkParameters.ReactivePowerForCompensationThreshold =Convert.ToDouble(_paramsDictionary["ReactivePowerForCompensationThreshold"])*1000;
      _electricalNetworkParameters.TargetCosPhi =Convert.ToDouble(_paramsDictionary["TargetCosPhi"]);
      return _electricalNetworkParameters;
    }
    
    private SwitchgearParameters LoadSwitchParameters(Dictionary<string, string> _paramsDictionary)
    {
      var _switchgearParameters = new SwitchgearParameters();
      // Only "NO", in any letter case, disables cascading; any other text, empty included, enables
      // it.
      if (_paramsDictionary["SwitchgearIsCascadingAllowed"].ToString().ToUpper() == "NO")
      {
        _switchgearParameters.SwitchgearIsCascadingAllowed = false;
      }
      else
      {
        _switchgearParameters.SwitchgearIsCascadingAllowed = true;
      }
      return _switchgearParameters;
    }
    
    private SurgeProtectionParameters LoadSurgeProtectionDevices(Dictionary<string, string> _paramsDictionary)
    {
      var _surgeProtectionParameters = new SurgeProtectionParameters();
      // Only "NO", in any letter case, turns surge protection off; any other text turns it on.
      if (_paramsDictionary["SurgeProtectionIsEnabled"].ToString().ToUpper() == "NO")
      {
        _surgeProtectionParameters.SurgeProtectionIsEnabled = false;
      }     
      else
      {
        _surgeProtectionParameters.SurgeProtectionIsEnabled = true;
      }
      return _surgeProtectionParameters;
    }
    #endregion Individual Parameters Sheet

    /// <summary>
    /// Reads rows 0 to 31, taking column 0 as the key and column 1 as the value, and skips rows
    /// with an empty key. The table must have at least 32 rows, and a key repeated in column 0
    /// makes Dictionary.Add throw ArgumentException. Returns null when the table is absent.
    /// </summary>
    private Dictionary<string, string> PopulateProjectParams()
    {
      Dictionary<string, string> _paramsDictionary = new Dictionary<string, string>();
      DataTable dt = ds.Tables["EcodialProjParams"];
      int totalrows = 32;
      if (dt != null)
      {
        //Parse the info from excel sheet to a dictionary
        for (int i = 0; i < totalrows; i++)
        {
          DataRow header = dt.Rows[i];
          if (!(string.IsNullOrEmpty(header[0].ToString())))
          {
            _paramsDictionary.Add(header[0].ToString(), header[1].ToString());
          }
        }
        return _paramsDictionary;

      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Starting at row 9, each consecutive row whose column 1 reads "Outgoer" becomes one bunch, in
    /// sheet order. The first row with other text ends the loop, so a row must exist after the last
    /// outgoer or the Rows indexer throws. If row 9 is not an outgoer, the list is empty.
    /// </summary>
    internal List<LoadBunch> ReadPassiveLoad()
    {
      int startRowIndex = 9;
      int idColumnIndex = 1;
      List<LoadBunch> loadBunchList = new List<LoadBunch>();
      
      _loadDataTable = ds.Tables["EcodialLoad"];
      DataRow headerRow = _loadDataTable.Rows[startRowIndex];
      while (headerRow[idColumnIndex].ToString() == "Outgoer")
      {
        // Must run before ReadLoads, which reads _loadDictionary for this row.
        PopulateLoad(startRowIndex);
        loadBunchList.Add(ReadLoads(startRowIndex));
        startRowIndex++;
        headerRow = _loadDataTable.Rows[startRowIndex]; 
      }

      return loadBunchList;
    }
    #endregion Internal methods

    #region Private methods
   
    /// <summary>
    /// Keys come from table row 7 (the index held in keyColumnIndex) and values come from the given
    /// row, over columns 1 to 24; column 0 is not read. A repeated header text throws
    /// ArgumentException.
    /// </summary>
    private  void PopulateLoad(int startRowIndex)
    {
      int totalrows = 25;
      int keyColumnIndex = 7; 
      _loadDictionary = new Dictionary<string,string>();
      DataRow header = _loadDataTable.Rows[keyColumnIndex];
      DataRow current = _loadDataTable.Rows[startRowIndex];
      for (int Columnvalue = 1; Columnvalue < totalrows; Columnvalue++)
      {
        string val = current[Columnvalue].ToString();
        _loadDictionary.Add(header[Columnvalue].ToString(), val);
      }
    }
    /// <summary>
    /// Both bunch types are created, but only the one matching the load kind is filled and
    /// returned. A NetSocket goes into a SocketLoadBunch and anything else into a PassiveLoadBunch;
    /// wiring and switchgear are read the same way for both.
    /// </summary>
    private LoadBunch ReadLoads(int startRowIndex)
    {
      var _passiveLoadBunch = new PassiveLoadBunch();
      var _socketBunch = new SocketLoadBunch();
      LoadComponent iLoad = ReadLoad(startRowIndex);
      if (iLoad is NetSocket)
      {
        _socketBunch.Load = iLoad;
        _socketBunch.Wiring = ReadWiring();
        _socketBunch.Switchgear = ReadSwitchgear();
        return _socketBunch;
      }
      else
      {
        _passiveLoadBunch.Load = iLoad;
        _passiveLoadBunch.Wiring = ReadWiring();
        _passiveLoadBunch.Switchgear = ReadSwitchgear();
        return _passiveLoadBunch;
      }
    }
    /// <summary>
    /// Maps ProtectionType "CB", "Fuse" or "Inhibit" to its component, matching case-sensitively.
    /// Any other value throws GenericException naming it.
    /// </summary>
    private ProtectionComponent ReadSwitchgear()
    {
      if (_loadDictionary["ProtectionType"] == "CB")
      {
        var _circuitbreaker = new NetCircuitBreaker();
        _circuitbreaker.ComponentChoice = "CircuitBreaker";
        // RCD texts other than exactly "YES" or "NO" are kept as written.
        _circuitbreaker.HasRcd = _loadDictionary["RCD"];
        //"YES" and "NO" are taken as "Yes" and "No"
        if (_circuitbreaker.HasRcd=="YES")
        {
          _circuitbreaker.HasRcd = "Yes";
        }
        else if(_circuitbreaker.HasRcd=="NO")
        {
          _circuitbreaker.HasRcd = "No";
        }
        _circuitbreaker.Sea = "TNS";//Defaulting to TNS
        return _circuitbreaker;
      }
      else if (_loadDictionary["ProtectionType"] == "Fuse")
      {
        var _fuse = new NetFuseCombinationUnit();
        _fuse.ComponentChoice = "FuseCombinationUnit";
        
        _fuse.HasRcd = _loadDictionary["RCD"];
        //"YES" and "NO" are taken as "Yes" and "No"
        if (_fuse.HasRcd=="YES")
        {
          _fuse.HasRcd = "Yes";
        }
        else if(_fuse.HasRcd=="NO")
        {
          _fuse.HasRcd = "No";
        }
        _fuse.Sea = "TNS";//Defaulting to TNS
        return _fuse;
      }
      else if (_loadDictionary["ProtectionType"] == "Inhibit")
      {
        // The inhibit choice gets no RCD or earthing value.
        var _noProtection = new NetInhibit();
        _noProtection.ComponentChoice = "NoProtection";
        return _noProtection;
      }
      throw new GenericException(string.Format("{0} is an unsupported"
          +" Switch gear component", (_loadDictionary["ProtectionType"])));
    }
    
    /// <summary>
    /// "Singlecore Cable" and "Multicore Cable" give a NetCable, "BTS" gives a NetBts, and "Direct
    /// Link" gives a NetDirectLink carrying only its choice. Any other text throws
    /// GenericException.
    /// </summary>
    private WiringComponent ReadWiring()
    {
      if (_loadDictionary["LiveConductorType"] == "Singlecore Cable" 
        || _loadDictionary["LiveConductorType"] == "Multicore Cable")
      {
         var _cable = new NetCable();
         _cable.ComponentChoice = "Cable";
        if (_loadDictionary["LiveConductorType"] == "Multicore Cable")
        {
          _cable.LiveConductorType = "Multi_core";
        }
        else
        {
         _cable.LiveConductorType = "Single_core";
        }
         // The neutral, PE and phase cores all take the PhaseConductorCore value.
         _cable.NeutralConductorCore = _loadDictionary["PhaseConductorCore"];
         _cable.PEConductorCore = _loadDictionary["PhaseConductorCore"];
         _cable.PhaseConductorCore = _loadDictionary["PhaseConductorCore"];
         _cable.DeltaUMax = _loadDictionary["DeltaUMax"];
         _cable.Length = _loadDictionary["Length"];
         _cable.Insulation = _loadDictionary["Insulation"];
        // Any insulation other than exactly "PVC" becomes "PR", so the raw value assigned just
        // above is always replaced.
        if (_loadDictionary["Insulation"] == "PVC")
        {
          _cable.Insulation = "Pvc";
        }
        else
        {
          _cable.Insulation = "PR";
        }
         return _cable;
      }
      else if (_loadDictionary["LiveConductorType"] == "BTS")
      {
        var _bts = new NetBts();
        _bts.ComponentChoice = "Bts";
        _bts.Length = _loadDictionary["Length"];
        _bts.PhaseConductorCore = _loadDictionary["PhaseConductorCore"];
        return _bts;
      }
      else if (_loadDictionary["LiveConductorType"] == "Direct Link")
      {
        var _directlink = new NetDirectLink();
        _directlink.ComponentChoice = "DirectLink";
        return _directlink;
      }
      throw new GenericException(string.Format("{0} is an unsupported Wiring"
          +" component", (_loadDictionary["LiveConductorType"])));
    }
    /// <summary>
    /// "PassiveLoad" gives a NetLoad and every other Application Type gives a NetSocket; both take
    /// the same fields. Pr is multiplied by 1000 and stored as text, so "7.5" becomes "7500".
    /// </summary>
    private LoadComponent ReadLoad(int startRowIndex)
    {
      string _loadType = _loadDictionary["Application Type"];
      
      if (_loadType == "PassiveLoad")
      {
        var _passiveload = new NetLoad();
        _passiveload.Pr = (Convert.ToDouble(_loadDictionary["Pr"]) * 1000).ToString();
        _passiveload.Polarity = PolarityMap[_loadDictionary["Polarity"]];
        _passiveload.LoadsNumber = _loadDictionary["LoadsNumber"];
        _passiveload.Ku = _loadDictionary["Ku"];
        _passiveload.CosPhiRated = _loadDictionary["CosPhiRated"];
        
        // The name comes from column 13 of the "Load List" sheet, six rows above the outgoer's
        // "EcodialLoad" row, so the first outgoer at row 9 reads Load List row 3. Without that
        // table the name stays unset.
        DataTable dt1 = ds.Tables["Load List"];
        if (dt1 != null)
        {
            DataRow header = dt1.Rows[startRowIndex - 6];
            string val = header[13].ToString();
            _passiveload.Name = val;
        }
        return _passiveload;
      }
      else 
      {
        var _netsocket = new NetSocket();
        _netsocket.Pr = (Convert.ToDouble(_loadDictionary["Pr"]) * 1000).ToString();
        _netsocket.Polarity = PolarityMap[_loadDictionary["Polarity"]];
        _netsocket.LoadsNumber = _loadDictionary["LoadsNumber"];
        _netsocket.Ku = _loadDictionary["Ku"];
        _netsocket.CosPhiRated = _loadDictionary["CosPhiRated"];
        
        DataTable dt1 = ds.Tables["Load List"];
        if (dt1 != null)
        {
            DataRow header = dt1.Rows[startRowIndex - 6];
            string val = header[13].ToString();
            _netsocket.Name = val;
        }
        return _netsocket;
      }
    
    }

    /// <summary>
    /// Always returns a busbar distribution; only its Ks is read from the sheet.
    /// </summary>
    internal DistributionBunch ReadDistribution()
    {
      var _busbarDistributionBunch = new BusbarDistributionBunch();
      var _busbar = new NetBusbar();
      
        
      _busbar.Ks =PopulateKs() ;
      
      _busbarDistributionBunch.Distribution = _busbar;
      return _busbarDistributionBunch;
    }

    /// <summary>
    /// Returns the text of row 5, column 2 of "EcodialLoad".
    /// </summary>
    public string PopulateKs()
    {
      DataTable dt = ds.Tables["EcodialLoad"];
      DataRow header = dt.Rows[5];
      return header[2].ToString();
    }

    #endregion Private methods



  }
}
