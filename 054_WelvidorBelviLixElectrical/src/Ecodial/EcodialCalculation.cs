/*
 * Connects Revit electrical panels to a remote Ecodial calculation web service, and holds the
 * circuit-breaker choices a user makes one parameter at a time. EcodialCalculation builds an
 * ElectricalProject from the main panels through one EcodialNetworkManager per document. It then
 * either only validates that project, sends it for calculation and hands the results to the
 * manager, or streams a service export into a file. Validate, Calculate, the two exports and
 * GetProtDeviceParamValues report through an EcodialResult; all except Validate also catch
 * exceptions into it. EcodialProtDeviceData keeps one breaker's current values, the option lists
 * the service returned, and the settings lists derived from the chosen curve solution. The enums
 * and interfaces give the ids and the element contract these classes pass around.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Electrical.EcodialService;
using Welvidor.BelviLix.Common.Utility;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitCommonUtils.Trace;
using Welvidor.BelviLix.Common.Utility.Services;

using QuateZo;
using System.Linq;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    using Element = Autodesk.Revit.DB.Element;

    /// <summary>
    /// Entry point for network operations on one Revit document. Every operation that needs the
    /// project calls InitCalculation first, and stops with the messages already in the result when
    /// that returns false.
    /// </summary>
    public class EcodialCalculation
    {

        #region Members

        private Document document;
        /// <summary>
        /// Created once in the constructor and shared by every call, so project building, defect
        /// collection and result reading all go through the same manager instance.
        /// </summary>
        private EcodialNetworkManager networkManager;
        
        #endregion

        #region Construction

        /// <summary>
        /// The document is given to both the calculation and its network manager, and
        /// InitCalculation uses the stored copy to build the EcodialProject whose parameter group
        /// it loads.
        /// </summary>
        public EcodialCalculation(Document doc)
        {
            document = doc;
            this.networkManager = new EcodialNetworkManager(document);
        }

        #endregion
        /// <summary>
        /// Get Ecodial calculation service
        /// </summary>
        /// <returns></returns>
        public ICalculationService GetCalculationService()
        {
            string executableFolder = Path.GetDirectoryName(GetType().Assembly.Location);
            // The client configuration file is looked up next to the loaded assembly, not in the
            // working folder, so it must be deployed beside this DLL.
            string configPath = Path.Combine(executableFolder, @"EcodialWcfClient.config");

            try
            {
            }
            catch (Exception e)
            {
                MTrace.WriteLine(MTrace.Error, e.Message);
                throw new FileNotFoundException(configPath);
            }

            try
            {

                // The endpoint name picks the client section in the config file. The address and
                // binding are then replaced below, so only the remaining endpoint settings from
                // the file stay in effect.
                CustomClientChannel<ICalculationService> channel = new CustomClientChannel<ICalculationService>("WSWeb_EndPoint", configPath);
                // The address always comes from the currently selected calculation engine, so
                // switching engines redirects later calls without any change to the config file.
                channel.Endpoint.Address = new EndpointAddress(EcodialParameterManager.Instance.CurrentCalculationEngine.ServiceAddress);

                // Message and buffer limits are raised to int.MaxValue because whole projects,
                // calculation results and export streams travel in single messages; smaller
                // defaults could reject large networks.
                BasicHttpBinding binding = new BasicHttpBinding();
                binding.MaxReceivedMessageSize = int.MaxValue;
                binding.MaxBufferSize = int.MaxValue;
                binding.MaxBufferPoolSize = int.MaxValue;
                // Send and receive wait up to ten minutes each, which leaves room for long engine
                // calculations before the channel times out.
                binding.SendTimeout = new TimeSpan(0, 10, 0);
                binding.ReceiveTimeout = new TimeSpan(0, 10, 0);
                channel.Endpoint.Binding = binding;

                ICalculationService calculationService = channel.CreateChannel();
                // Creating a channel does not contact the server, so the IsEngineServiceRunning
                // round trip is what proves the engine answers. A false reply falls through to the
                // null return.
                if (calculationService != null && calculationService.IsEngineServiceRunning())
                {
                    return calculationService;
                }

            }
            catch (EndpointNotFoundException)
            {
            }

            // Null is returned both when the engine reports it is not running and when no endpoint
            // answers (EndpointNotFoundException is swallowed). Other communication exceptions
            // reach the caller, and the callers here catch them.
            return null;
        }

        /// <summary>
        /// Prepares everything an operation needs and reports success as a bool, with the reason
        /// written into result. First the project parameter group is loaded, then the service is
        /// connected for calculations only, and finally the network manager fills a fresh
        /// ElectricalProject. The ref arguments are overwritten, so a project the caller passes in
        /// is replaced.
        /// </summary>
        public bool InitCalculation(List<EcodialPanel> mainPanels, NetworkOperationType operationType, ref ICalculationService calcService, ref ElectricalProject ecodialProject, ref EcodialResult result)
        {
            EcodialProject epProject = new EcodialProject(document);
            EcodialParameterGroup projectParameters;
            if (!EcodialParameterManager.Instance.GetProjectParameterGroup(epProject, out projectParameters))
            {
                result.AddMessage(EcodialResultCriticality.Error, ElectricalLocalizations.Error_MissingProjectParameters);
                return false;
            }

            // Validation skips the connection, so calcService stays null for validation and
            // callers must not use it after a Validation init.
            if (operationType == NetworkOperationType.Calculation)
            {
                calcService = GetCalculationService();
                if (calcService == null)
                {
                    result.AddMessage(EcodialResultCriticality.Error, ElectricalLocalizations.Error_ConnectionFailure);
                    return false;
                }
            }

            ecodialProject = new ElectricalProject();
            // A false return means the manager has already added its own messages to result, so
            // none is added here.
            if (!networkManager.CreateCalculationProject(mainPanels, projectParameters, operationType, ref ecodialProject, ref result))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks that the panels can be turned into a calculation project without contacting the
        /// service. The information message is added only when InitCalculation succeeds. This
        /// method has no try block, so exceptions thrown while building the project reach the
        /// caller.
        /// </summary>
        public EcodialResult Validate(List<EcodialPanel> mainPanels)
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                EcodialResult result = new EcodialResult();

                ElectricalProject ecodialProject = new ElectricalProject();
                ICalculationService calcService = null;
                if (!InitCalculation(mainPanels, NetworkOperationType.Validation, ref calcService, ref ecodialProject, ref result))
                {
                    return result;
                }

                result.AddMessage(EcodialResultCriticality.Information, ElectricalLocalizations.ResultMessage_ValidationCompleted);

                return result;
            }
        }

        /// <summary>
        /// Builds the project, sends it to the engine and passes defects and results to the network
        /// manager. Any exception, including a connection failure inside InitCalculation, becomes
        /// an error message with only its text. The stack trace goes to the trace log.
        /// </summary>
        public EcodialResult Calculate(List<EcodialPanel> mainPanels)
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                EcodialResult result = new EcodialResult();

                ElectricalProject ecodialProject = new ElectricalProject();
                ICalculationService calcService = null;

                Document doc = mainPanels != null && mainPanels.Count() > 0 ? mainPanels[0].ApiElement.Document : null;

                try
                {
                    if (!InitCalculation(mainPanels, NetworkOperationType.Calculation, ref calcService, ref ecodialProject, ref result))
                    {
                        return result;
                    }

                    // AddHandleFlag is set to true only for the calculation; both exports set it
                    // to false before sending the same kind of project.
                    ecodialProject.AddHandleFlag = true;
                    EngineResult engineResult = calcService.Calculate(ecodialProject);

                    // Defects are collected before checking IsCalculationSuccess, so the messages
                    // of a failed calculation still reach the result. A failed calculation adds no
                    // further message of its own here.
                    networkManager.GetCalculationDefects(ecodialProject, engineResult, result);

                    if (engineResult.IsCalculationSuccess)
                    {
                        //Results analysis and writing in Revit project.
                        if (!networkManager.GetCalculationResults(engineResult, result))
                        {
                            result.AddMessage(EcodialResultCriticality.Error, ElectricalLocalizations.Error_CouldNotReturnResults);
                        }
                        else
                        {
                            // The completion message names the engine taken from the parameter
                            // manager at this moment, which is the same engine
                            // GetCalculationService connected to unless the selection changed
                            // during the call.
                            result.AddMessage(EcodialResultCriticality.Information, ElectricalLocalizations.ResultMessage_CalculationCompleted + ": " + EcodialParameterManager.Instance.CurrentCalculationEngine.UIName); 
                        }
                    }
                }
                catch (Exception e)
                {
                    string err = e.Message;
                    err += Environment.NewLine;
                    err += e.StackTrace;
                    MTrace.WriteLine(MTrace.Error, err);
                    result.AddMessage(EcodialResultCriticality.Error, e.Message);
                }

                return result;
            }
        }

        /// <summary>
        /// Sends the built project to the service's desktop export and writes the returned stream
        /// to filePath. The init uses the Calculation operation because the export needs a live
        /// service connection, which validation does not open.
        /// </summary>
        public EcodialResult ExportEAC(List<EcodialPanel> mainPanels, string filePath)
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                EcodialResult result = new EcodialResult();

                ElectricalProject ecodialProject = new ElectricalProject();
                ICalculationService calcService = null;
                try
                {
                    if (!InitCalculation(mainPanels, NetworkOperationType.Calculation, ref calcService, ref ecodialProject, ref result))
                    {
                        return result;
                    }

                    ecodialProject.AddHandleFlag = false;
                    Stream outStream = calcService.ExportToEcodialDesktop(ecodialProject);

                    // File.Create overwrites any existing file at filePath. An exception while
                    // copying is caught below and reported as an error message.
                    using (FileStream fileStream = File.Create(filePath))
                    {
                        outStream.CopyTo(fileStream);
                    }
                }
                catch (Exception e)
                {
                    string err = e.Message;
                    err += Environment.NewLine;
                    err += e.StackTrace;
                    MTrace.WriteLine(MTrace.Error, err);
                    result.AddMessage(EcodialResultCriticality.Error, e.Message);
                }

                return result;
            }
        }

        /// <summary>
        /// Same flow as ExportEAC, but writes the service's report export. The init, AddHandleFlag
        /// false and overwrite behaviour are identical.
        /// </summary>
        public EcodialResult ExportReport(List<EcodialPanel> mainPanels, string filePath)
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                EcodialResult result = new EcodialResult();

                ElectricalProject ecodialProject = new ElectricalProject();
                ICalculationService calcService = null;
                try
                {
                    if (!InitCalculation(mainPanels, NetworkOperationType.Calculation, ref calcService, ref ecodialProject, ref result))
                    {
                        return result;
                    }

                    ecodialProject.AddHandleFlag = false;
                    Stream outStream = calcService.ExportToEcodialReport(ecodialProject);
                    using (FileStream fileStream = File.Create(filePath))
                    {
                        outStream.CopyTo(fileStream);
                    }
                }
                catch (Exception e)
                {
                    string err = e.Message;
                    err += Environment.NewLine;
                    err += e.StackTrace;
                    MTrace.WriteLine(MTrace.Error, err);
                    result.AddMessage(EcodialResultCriticality.Error, e.Message);
                }

                return result;
            }
        }

        /// <summary>
        /// Fills one option list (or the curve solution) of protDeviceData from the service, chosen
        /// by the exact, case-sensitive paramName. An unknown name, or a Range list that is already
        /// filled, returns a result with no messages. An empty or null reply adds an error and
        /// leaves the previous list untouched.
        /// </summary>
        public EcodialResult GetProtDeviceParamValues(string paramName, ref EcodialProtDeviceData protDeviceData)
        {
            using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                EcodialResult result = new EcodialResult();

                try
                {
                    // The service queries need a standard type, so an empty one is reset to the
                    // same default the constructor sets.
                    if (string.IsNullOrEmpty(protDeviceData.CircuitBreaker.StandardTypeOf))
                        protDeviceData.CircuitBreaker.StandardTypeOf = "Industrial";

                    // A new channel and a running check are made on every call, even when the
                    // Range cache below makes the query unnecessary.
                    ICalculationService calcService = GetCalculationService();
                    if (calcService == null)
                    {
                        result.AddMessage(EcodialResultCriticality.Error, ElectricalLocalizations.Error_ConnectionFailure);
                        return result;
                    }

                    if (paramName.Equals("Range"))
                    {
                        // Only ranges are cached. Breaker designations, ratings, poles, curves and
                        // trip-unit ratings are always fetched again, because they depend on
                        // choices made after the range.
                        if (protDeviceData.RangeValues != null && protDeviceData.RangeValues.Count > 0) return result;

                        var ranges = calcService.GetCircuitBreakerRanges(protDeviceData.CircuitBreaker);
                        if (ranges != null && ranges.Length > 0)
                        {
                            protDeviceData.RangeValues = ranges.ToList();
                        }
                        else
                        {
                            result.AddMessage(EcodialResultCriticality.Error, ElectricalLocalizations.Error_CouldNotReturnProductData);
                        }
                    }
                    else if (paramName.Equals("BreakerDesignation"))
                    {
                        var breakers = calcService.GetCircuitBreakerBreakers(protDeviceData.CircuitBreaker);
                        if (breakers != null && breakers.Length > 0)
                        {
                            protDeviceData.BreakerDesignationValues = breakers.ToList();
                        }
                        else
                        {
                            result.AddMessage(EcodialResultCriticality.Error, ElectricalLocalizations.Error_CouldNotReturnProductData);
                        }
                    }
                    else if (paramName.Equals("Rating"))
                    {
                        var ratings = calcService.GetCircuitBreakerRatings(protDeviceData.CircuitBreaker);
                        if (ratings != null && ratings.Length > 0)
                        {
                            protDeviceData.RatingValues = ratings.ToList();
                        }
                        else
                        {
                            result.AddMessage(EcodialResultCriticality.Error, ElectricalLocalizations.Error_CouldNotReturnProductData);
                        }
                    }
                    else if (paramName.Equals("Pole"))
                    {
                        var poles = calcService.GetCircuitBreakerPoles(protDeviceData.CircuitBreaker);
                        if (poles != null && poles.Length > 0)
                        {
                            protDeviceData.PoleValues = poles.ToList();
                        }
                        else
                        {
                            result.AddMessage(EcodialResultCriticality.Error, ElectricalLocalizations.Error_CouldNotReturnProductData);
                        }
                    }
                    else if (paramName.Equals("Curve"))
                    {
                        var curves = calcService.GetCircuitBreakerProtections(protDeviceData.CircuitBreaker);
                        if (curves != null && curves.Length > 0)
                        {
                            protDeviceData.CurveValues = curves.ToList();
                        }
                        else
                        {
                            result.AddMessage(EcodialResultCriticality.Error, ElectricalLocalizations.Error_CouldNotReturnProductData);
                        }
                    }
                    else if (paramName.Equals("TripUnitRating"))
                    {
                        var tripRatings = calcService.GetCircuitBreakerProtectionRatings(protDeviceData.CircuitBreaker);
                        if (tripRatings != null && tripRatings.Length > 0)
                        {
                            protDeviceData.TripUnitRatingValues = tripRatings.ToList();
                        }
                        else
                        {
                            result.AddMessage(EcodialResultCriticality.Error, ElectricalLocalizations.Error_CouldNotReturnProductData);
                        }
                    }
                    else if (paramName.Equals("CurveSolution"))
                    {
                        // The solution query reads the curve through CtcDesignation, so the chosen
                        // curve is copied there first, as SetParamValue also does for Curve.
                        protDeviceData.CircuitBreaker.CtcDesignation = protDeviceData.CircuitBreaker.Curve;
                        // The prefix check keeps this step idempotent. A pole such as 3P becomes
                        // Poles_3P once, and a value already set through SetParamValue keeps its
                        // single prefix. A null Pole throws inside the try and is reported as an
                        // error message.
                        if (!protDeviceData.CircuitBreaker.Pole.Contains("Poles_"))
                        {
                            protDeviceData.CircuitBreaker.Pole = "Poles_" + protDeviceData.CircuitBreaker.Pole;
                        }

                        CircuitBreakerCurveSolutions curveSolutions = calcService.GetCircuitBreakerSolutions(protDeviceData.CircuitBreaker);
                        // A solution without a protection curve counts as no data, because every
                        // curve and settings list below is read from CBProtectionCurve.
                        if (curveSolutions != null && curveSolutions.CBProtectionCurve != null)
                        {
                            protDeviceData.CurveSolutions = curveSolutions;
                        }
                        else
                        {
                            result.AddMessage(EcodialResultCriticality.Error, ElectricalLocalizations.Error_CouldNotReturnProductData);
                        }
                    }
                }
                catch (Exception e)
                {
                    string err = e.Message;
                    err += Environment.NewLine;
                    err += e.StackTrace;
                    MTrace.WriteLine(MTrace.Error, err);
                    result.AddMessage(EcodialResultCriticality.Error, e.Message);
                }
                return result;
            }
        }

    }

    /// <summary>
    /// Holds the state of one protective device while its breaker is chosen step by step.
    /// CircuitBreaker carries the current selections, the *Values lists hold service options, and
    /// the setting properties write straight through to CircuitBreaker.
    /// </summary>
    public class EcodialProtDeviceData
    {
        /// <summary>
        /// The constructor sets a standard type so the first service query has one. Init later
        /// replaces the whole breaker with one built from the element.
        /// </summary>
        public EcodialProtDeviceData()
        {
            CircuitBreaker = new NetCircuitBreaker();
            CircuitBreaker.StandardTypeOf = "Industrial";
        }

        #region Members

        public NetCircuitBreaker CircuitBreaker { get; set; }

        public string Description
        {
            get { return CircuitBreaker.Name + " " + CircuitBreaker.Range; }
        }

        public string TripUnitDescription
        {
            get { return CircuitBreaker.Curve + " - " + CircuitBreaker.TripUnitRating; }
        }

        public CircuitBreakerCurveSolutions CurveSolutions { get; set; }

        public List<string> RangeValues { get; set; }
        public List<string> BreakerDesignationValues { get; set; }
        public List<double> RatingValues { get; set; }
        public List<PoleTypes> PoleValues { get; set; }
        public List<string> CurveValues { get; set; }
        public List<double> TripUnitRatingValues { get; set; }
        /// <summary>
        /// Converts the curve's low points into (X, Y) tuples. It returns null, not an empty list,
        /// when no curve solution is loaded, unlike the settings lists below.
        /// </summary>
        public List<Tuple<double, double>> CurveLowPoints
        {
            get
            {
                if (CurveSolutions?.CBProtectionCurve != null)
                {
                    return CurveSolutions.CBProtectionCurve.LowPoints.Select(p => Tuple.Create(p.X, p.Y)).ToList();
                }
                return null;
            }
        }
        public List<Tuple<double, double>> CurveHighPoints
        {
            get
            {
                if (CurveSolutions?.CBProtectionCurve != null)
                {
                    return CurveSolutions.CBProtectionCurve.HighPoints.Select(p => Tuple.Create(p.X, p.Y)).ToList();
                }
                return null;
            }
        }


        /// <summary>
        /// Set only by Init, from the cable group's Ib parameter. It stays 0 when the parameter is
        /// missing or does not parse.
        /// </summary>
        public double Ib { get; set; }

        /// <summary>
        /// Init fills Ik3max for three-pole elements and Ik1max otherwise, and fills Ik1min only
        /// for one-pole elements. The other values keep 0 for the same element.
        /// </summary>
        public double Ik1max { get; set; }
        public double Ik1min { get; set; }
        public double Ik3max { get; set; }
        public double Iefmin { get; set; }

        public string LongTime
        {
            get { return CircuitBreaker.LongTime; }
            set { CircuitBreaker.LongTime = value; }
        }
        /// <summary>
        /// Returns an empty list when the thermal long-delay current does not apply or no solution
        /// is loaded. Values are formatted with the current culture and then commas become dots, so
        /// 0,9 in a comma culture is listed as 0.9. The five lists below follow the same pattern.
        /// </summary>
        public List<string> LongTimeValues
        {
            get
            {
                if (CurveSolutions?.CBProtectionCurve?.Settings?.CBThermalSettings?.IsILongDelayApplicable == true)
                {
                    return CurveSolutions.CBProtectionCurve.Settings.CBThermalSettings.ILongDelayValues.Select(x => x.ToString().Replace(",", ".")).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        public string LongTimeDelay
        {
            get { return CircuitBreaker.LongTimeDelay; }
            set { CircuitBreaker.LongTimeDelay = value; }
        }
        public List<string> LongTimeDelayValues
        {
            get
            {
                if (CurveSolutions?.CBProtectionCurve?.Settings?.CBThermalSettings?.IsTLongDelayApplicable == true)
                {
                    return CurveSolutions.CBProtectionCurve.Settings.CBThermalSettings.TLongDelayValues.Select(x => x.ToString().Replace(",", ".")).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        public string ShortTime
        {
            get { return CircuitBreaker.ShortTime; }
            set { CircuitBreaker.ShortTime = value; }
        }
        /// <summary>
        /// Read from the magnetic settings rather than the thermal ones; the applicability flag
        /// decides between the values list and an empty list.
        /// </summary>
        public List<string> ShortTimeValues
        {
            get
            {
                if (CurveSolutions?.CBProtectionCurve?.Settings?.CBMagneticSettings?.IsIShortDelayApplicable == true)
                {
                    return CurveSolutions.CBProtectionCurve.Settings.CBMagneticSettings.IShortDelayValues.Select(x => x.ToString().Replace(",", ".")).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        public string ShortTimeDelay
        {
            get { return CircuitBreaker.ShortTimeDelay; }
            set { CircuitBreaker.ShortTimeDelay = value; }
        }
        public List<string> ShortTimeDelayValues
        {
            get
            {
                if (CurveSolutions?.CBProtectionCurve?.Settings?.CBMagneticSettings?.IsTShortDelayApplicable == true)
                {
                    return CurveSolutions.CBProtectionCurve.Settings.CBMagneticSettings.TShortDelayValues.Select(x => x.ToString().Replace(",", ".")).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        public string Li
        {
            get { return CircuitBreaker.Li; }
            set { CircuitBreaker.Li = value; }
        }
        /// <summary>
        /// Options for Li come from the instantaneous settings. Setting Li writes CircuitBreaker.Li
        /// directly, with no check that the value is in this list.
        /// </summary>
        public List<string> LiValues
        {
            get
            {
                if (CurveSolutions?.CBProtectionCurve?.Settings?.CBInstantaneousSettings?.IsIInstantaneousApplicable == true)
                {
                    return CurveSolutions.CBProtectionCurve.Settings.CBInstantaneousSettings.IInstantaneousValues.Select(x => x.ToString().Replace(",", ".")).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        public string Ti
        {
            get { return CircuitBreaker.Ti; }
            set { CircuitBreaker.Ti = value; }
        }
        public List<string> TiValues
        {
            get
            {
                if (CurveSolutions?.CBProtectionCurve?.Settings?.CBInstantaneousSettings?.IsTInstantaneousApplicable == true)
                {
                    return CurveSolutions.CBProtectionCurve.Settings.CBInstantaneousSettings.TInstantaneousValues.Select(x => x.ToString().Replace(",", ".")).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the breaker from the element's protective-device parameters and then reads the
        /// currents used to check it. If the factory reports failure, CircuitBreaker and all
        /// currents stay unchanged and the result carries the factory's messages.
        /// </summary>
        public EcodialResult Init(IEcodialNetworkElement elem)
        {
            EcodialResult result = new EcodialResult();
            EcodialComponentFactory componentFactory = new EcodialComponentFactory(elem, NetworkOperationType.Calculation);
            NetComponent component = componentFactory.Create(EcodialParameterGroupId.ProtectiveDevice, ComponentTypeId.NetCircuitBreaker, result);
            if (result.IsSuccess)
            {
                // The as cast yields null if the factory returns another component type, and later
                // property reads on CircuitBreaker would then throw.
                CircuitBreaker = component as NetCircuitBreaker;

                double dblValue = 0;
                EcodialParameter res = null;
                // Only the first group with a matching id is used, so a duplicated group's later
                // copies are ignored.
                EcodialParameterGroup pg = elem.ParameterGroups.Where(x => x.GroupId == EcodialParameterGroupId.Cable).FirstOrDefault();
                if (pg != null)
                {
                    if (pg.GetParameter("Ib", elem.CableComponentType.Id, ref res))
                    {
                        // Values are parsed with the invariant culture, so 12.5 parses while 12,5
                        // fails, and a failed parse leaves the property unchanged.
                        if (double.TryParse(res.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dblValue))
                        {
                            Ib = dblValue;
                        }
                    }
                }

                // Panels read their short-circuit values from the switchboard group under the
                // busbar component type. Other elements use the load group and their own load
                // component type.
                EcodialParameterGroupId groupId = elem.IsPanel ? EcodialParameterGroupId.Switchboard : EcodialParameterGroupId.Load;
                pg = elem.ParameterGroups.Where(x => x.GroupId == groupId).FirstOrDefault();
                if (pg != null)
                {
                    ComponentTypeId compType = elem.IsPanel ? ComponentTypeId.NetBusbar : elem.LoadComponentType.Id;

                    if (pg.GetParameter("Ikmax", compType, ref res))
                    {
                        if (double.TryParse(res.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dblValue))
                        {
                            // Only exactly three poles go to Ik3max. One, two or four poles all
                            // store the value in Ik1max.
                            if (elem.NumberOfPoles == 3) Ik3max = dblValue;
                            else Ik1max = dblValue;
                        }
                    }

                    // Ikmin is read only for single-pole elements; for any other pole count Ik1min
                    // keeps its earlier value.
                    if (elem.NumberOfPoles == 1)
                    {
                        if (pg.GetParameter("Ikmin", compType, ref res))
                        {
                            if (double.TryParse(res.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dblValue))
                            {
                                Ik1min = dblValue;
                            }
                        }
                    }

                    if (pg.GetParameter("Ief", compType, ref res))
                    {
                        if (double.TryParse(res.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dblValue))
                        {
                            Iefmin = dblValue;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Stores a user's choice in the matching CircuitBreaker field, converting display text to
        /// the form the service queries expect. Unknown names change nothing.
        /// </summary>
        public void SetParamValue(string paramName, string value)
        {
            if (paramName.Equals("Rating") || paramName.Equals("TripUnitRating"))             
               
            {
                // Make sure value separator is dot and trailing zeroes are removed
                string separ = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                // The separator is forced to the current culture's one. In a dot culture, 16,50
                // becomes 16.50; in a comma culture, 16.50 becomes 16,50.
                if (separ.Equals("."))
                {
                    value = value.Replace(",", ".");
                }
                else
                {
                    value = value.Replace(".", ",");
                }

                // Zeros are trimmed only after a separator, so 16.50 becomes 16.5 and 16.00
                // becomes 16, while 100 keeps its zeros instead of becoming 1.
                if (value.Contains(separ))
                {
                    value = value.TrimEnd('0').TrimEnd(separ.ToCharArray());
                }
            }

            if (paramName.Equals("Range"))
            {
                CircuitBreaker.Range = value;
            }
            else if (paramName.Equals("BreakerDesignation"))
            {
                CircuitBreaker.BreakerDesignation = value;
            }
            else if (paramName.Equals("Rating"))
            {
                CircuitBreaker.Rating = value;
            }
            else if (paramName.Equals("Pole"))
            {
                // The plus sign that GetValueList adds for display is removed and the service
                // prefix restored, so 3P+N is stored as Poles_3PN.
                CircuitBreaker.Pole = "Poles_" + value.Replace("+", "");
            }
            else if (paramName.Equals("Curve"))
            {
                // The curve is also copied to CtcDesignation, the field the curve solution query
                // reads.
                CircuitBreaker.Curve = value;
                CircuitBreaker.CtcDesignation = value;
            }
            else if (paramName.Equals("TripUnitRating"))
            {
                CircuitBreaker.TripUnitRating = value;
            }
        }

        /// <summary>
        /// Gives the option list for paramName as display strings and returns true only when that
        /// list exists. Range, BreakerDesignation and Curve return the stored list objects
        /// themselves, so changes by the caller alter this instance.
        /// </summary>
        public bool GetValueList(string paramName, out List<string> values)
        {
            values = null;
            if (paramName.Equals("Range"))
            {
                values = RangeValues;
            }
            else if (paramName.Equals("BreakerDesignation"))
            {
                values = BreakerDesignationValues;
            }
            else if (paramName.Equals("Rating"))
            {
                // Ratings use two decimals with a dot: 16 becomes 16.00. SetParamValue trims that
                // back to 16 in a dot culture when it is chosen.
                values = RatingValues?.Select(x => x.ToString("F2").Replace(",", ".")).ToList();
            }
            else if (paramName.Equals("Pole"))
            {
                if (PoleValues != null)
                {
                    values = new List<string>();
                    foreach (PoleTypes p in PoleValues)
                    {
                        string poleVal = p.ToString();
                        // A plus is inserted before the first N, then everything up to the first
                        // underscore is dropped, so a name like Poles_3PN is shown as 3P+N. A name
                        // without an underscore is kept whole, since IndexOf returns -1.
                        if (poleVal.Contains("N"))
                        {
                            poleVal = poleVal.Insert(poleVal.IndexOf("N"), "+");
                        }
                        values.Add(poleVal.Substring(poleVal.IndexOf("_") + 1));
                    }
                }
            }
            else if (paramName.Equals("Curve"))
            {
                values = CurveValues;
            }
            else if (paramName.Equals("TripUnitRating"))
            {
                values = TripUnitRatingValues?.Select(x => x.ToString("F2").Replace(",", ".")).ToList();
            }

            return (values != null);
        }

        #endregion

    }


    /// <summary>
    /// EcodialServer has no explicit value and so takes 3, the next after Circuits.
    /// </summary>
    public enum CalculationMethod
    {
        Undefined = 0,
        EstimatedLoads = 1,
        Circuits = 2,
        EcodialServer
    }
    public enum ComponentTypeId
    {
        /// <summary>
        /// Undefined and NetInhibit both have the value 0, so a stored 0 cannot tell them apart.
        /// The other ids are explicit and not in declaration order.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Unknown: Component type cannot be determend yet.
        /// </summary>
        NetInhibit = 0,

        /// <summary>
        /// N/A, Conventional, G
        /// SocketConventionalType
        /// </summary>
        NetSocket = 201,

        /// <summary>
        /// N/A
        /// MVToLVType
        /// </summary>
        NetLVNetworkFeeder = 16,

        /// <summary>
        /// N/A
        /// ToolboxSourceType
        /// </summary>
        NetSource = 12,

        /// <summary>
        /// N/A
        /// SynchronousMachineType
        /// </summary>
        NetSynchronousGenerator = 14,

        /// <summary>
        /// N/A
        /// EuropeanTransformerType
        /// </summary>
        NetPowerTransformer = 11,

        /// <summary>
        /// N/A
        /// ToolBoxMVCableType
        /// </summary>
        NetMVCable = 20,

        /// <summary>
        /// N/A
        /// ToolBoxMVProtectionType
        /// </summary>
        NetMVProtection = 21,

        /// <summary>
        /// N/A
        /// </summary>
        NetBusbar = 4,

        /// <summary>
        /// N/A
        /// </summary>
        NetCircuitBreaker = 6,

        /// <summary>
        /// N/A
        /// </summary>
        NetFuseCombinationUnit = 7,

        /// <summary>
        /// N/A
        /// LVCableType
        /// </summary>
        NetCable = 5,

        /// <summary>
        /// Real-BTS
        /// </summary>
        NetBts = 1,

        /// <summary>
        /// Load-LV
        /// </summary>
        NetLoad = 8,

        /// <summary>
        /// N/A
        /// </summary>
        NetSwitch = 13
    }
    public enum EcodialConductorArrangement
    {
        Multi_core = 1,
        Single_core = 2,
        Insulated = 3
    }

    /// <summary>
    /// TieLine takes 22 implicitly, following ProductSelection = 21.
    /// </summary>
    public enum EcodialParameterGroupId
    {
        Undefined = 0,
        Source = 1,
        Switchboard = 2,
        ProtectiveDevice = 3,
        Cable = 4,
        Load = 5,
        Project = 20,
        ProductSelection = 21,
        TieLine
    }
    /// <summary>
    /// The numbers follow declaration order, not severity: Error is 2 and Warning is 3.
    /// </summary>
    public enum EcodialResultCriticality
    {
        Unknown = 0,
        Information,
        Error,
        Warning
    }
    public enum EcodialResultType
    {
        Unknown = 0,
        Sizing,
        Discrimination,
        Cascading
    }

    /// <summary>
    /// Contract for panels and circuits in a network. Init uses IsPanel, NumberOfPoles,
    /// ParameterGroups and the cable and load component types to pick which groups and component
    /// types it reads.
    /// </summary>
    public interface IEcodialNetworkElement : IEcodialParameterApplicable, Welvidor.BelviLix.Common.Element.IElementBased
    {
        string Name { get; }
        string OwnerName { get; }

        string CircuitNumber { get; }
        bool IsPanel { get; }
        bool IsCircuit { get; }

        int NumberOfPoles { get; }

        List<EcodialParameterGroup> ParameterGroups { get; set; }
        List<EcodialParameterGroupId> ParameterGroupIds { get; }

        EcodialComponentType LoadComponentType { get; }
        EcodialComponentType CableComponentType { get; }
        EcodialComponentType ProtectiveDeviceComponentType { get; }

        // Sub elements
        bool HasSubElements { get; }
        List<IEcodialNetworkElement> SubElements { get; }

        bool GetParametersByComponentType(ComponentTypeId componentType, ref List<EcodialParameter> parameters);
    }

    public interface IEcodialParameterApplicable : Welvidor.BelviLix.Common.Element.IElementBased
    {
        EcodialStorage Storage { get; }
        bool RevitParameterBased(EcodialParameter ep);
        CParameter RevitParameter(EcodialParameter ep);
        Element ParameterHostElement(EcodialParameter ep);
        bool IsCircuitParameter(EcodialParameter ep);
    }

    /// <summary>
    /// Chooses whether InitCalculation connects to the service: only Calculation does, and
    /// Validation builds the project offline.
    /// </summary>
    public enum NetworkOperationType
    {
        Undefined = 0,
        Calculation,
        Validation
    }
    public enum ParameterHostElementType
    {
        Undefined = 0,
        Panel,
        Circuit
    }

    public enum ParameterOperationStatus
    {
        Success = 0,
        Failed_WorkSharing,
        Failed_RevitParamErr,
        Failed_MissingParam,
        Failed_InvalidElement,
        Failed_InvalidValue
    }



    /// <summary>
    /// Category ids start at 101 and run up to 108 in declaration order.
    /// </summary>
    public enum ProjectParameterCategoryId
    {
        Undefined = 0,
        PrjElectricalNetwork = 101,
        PrjSurgeProtection = 102, 
        PrjSwitchgear = 103,      
        PrjFuseCombinationUnit = 104, 
        PrjCables = 105,         
        PrjBts = 106,            
        PrjLoad = 107,           
        PrjCalculationStandard = 108,
    }
}
