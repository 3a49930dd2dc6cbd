/*
 * Exposes a calculation engine as a WCF service. Every operation is a thin wrapper: it either
 * takes typed contract objects directly or takes JSON strings, deserializes them into the same
 * types and forwards to the typed twin. Each call builds a fresh CalculationEngine, so no engine
 * state carries over between requests. The only state kept on the service instance is the stop
 * callback, which the hosting code supplies. JSON input that carries embedded type names is
 * resolved through the nested binder, which rejects any type outside an allow list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using EcodialCalculationEngine;
using Newtonsoft.Json;
using JaldeMex.CustomerSoftware.SRP.CurveAccessor;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Common;
using System.ServiceModel;
using System.Windows;
using DiscriminationResult = JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationResult;

namespace EcodialCalculationServer
{
    // With InstanceContextMode.Single, WCF routes every client call to this one object for the
    // life of the host. Anything stored on it, such as StopServiceEvent, is therefore shared
    // across all sessions, while per-call work lives only in locals.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    #region
    /// <summary>
    /// This class implements methods in service contract and represents the actual service functionality
    /// </summary>
    #endregion
    public class CalculationService : ICalculationService
    {
        #region Events

        /// <summary>
        /// Callback that the hosting code sets so that a client request through StopService can
        /// shut the host down. It stays null until assigned, and StopService checks for that case.
        /// </summary>
        public Action StopServiceEvent { get; set; }

        #endregion

        /// <summary>
        /// Calculates the project
        /// </summary>
        /// <param name="eapProject">EAP project</param>
        /// <returns>EngineResult</returns>
        public EngineResult Calculate(ElectricalProject eapProject)
        {
            // A new engine per request means no results or settings from a previous call can leak
            // into this one, at the cost of constructing it every time.
            var engine = new CalculationEngine();

            // The neutral file path comes from a shared singleton, so every Calculate call writes
            // to and reads from the same location. The engine receives the path, and the file is
            // read back from that same path afterwards.
            string neutralFilePath = PathFinder.Instance.NeutralFilePath;
            var eResult = engine.Calculate(eapProject, neutralFilePath);

            // The neutral file is only read on success. A failed calculation returns its result
            // with NeutralFileXml left as the engine set it, and File.ReadAllText is never
            // reached, so a missing or partial file cannot throw here.
            if (eResult.IsCalculationSuccess)
            {
                eResult.NeutralFileXml = File.ReadAllText(neutralFilePath);
            }
            return eResult;
        }

        /// <summary>
        /// Gets switchgear solutions as string collection
        /// </summary>
        public List<string> GetSwitchGearSolutions(ElectricalProject eapProject, string switchgearName)
        {
            // The switchgear name selects which part of the project the engine lists solutions
            // for. The engine's list is returned unchanged.
            var engine = new CalculationEngine();

            var result = engine.GetSwitchGearSolutions(eapProject, switchgearName);
            return result;
        }

        /// <summary>
        /// Gets switchgear solutions as string collection with json serializer
        /// </summary>
        public List<string> JsonGetSwitchGearSolutions(string eapJSONProject, string switchgearName)
        {
            // TypeNameHandling.Auto makes the deserializer honour "$type" properties wherever the
            // JSON value's type differs from the declared member type. The binder set next decides
            // which of those named types may actually be created.
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            // Once deserialized, the project follows exactly the same path as a typed client call,
            // so both entry points return identical results for equivalent input.
            var eapProject = JsonConvert.DeserializeObject<ElectricalProject>(eapJSONProject, settings);
            var result = GetSwitchGearSolutions(eapProject, switchgearName);
            return result;
        }

        /// <summary>
        /// Forwards to the engine's debug entry point on a fresh engine. Nothing is returned and no
        /// service state changes.
        /// </summary>
        public void DebugEngine()
        {
            var engine = new CalculationEngine();
            engine.DebugEngine();
        }

        /// <summary>
        /// Returns the Stream the engine produces. WCF reads it into the reply, so the engine's
        /// stream is handed to the transport as is.
        /// </summary>
        public Stream ExportToEcodialDesktop(ElectricalProject eapProject)
        {
            var engine = new CalculationEngine();
            var result = engine.ExportToEcodialDesktop(eapProject);
            return result;
        }

        public Stream ExportToEcodialReport(ElectricalProject eapProject)
        {
            var engine = new CalculationEngine();
            var result = engine.ExportToEcodialReport(eapProject);
            return result;
        }

        public Stream ExportToEcodialLightViewer(ElectricalProject eapProject)
        {
            var engine = new CalculationEngine();
            var result = engine.ExportToEcodialLightViewer(eapProject);
            return result;
        }

        /// <summary>
        /// GetPropertyContainer and GetProjectParameter take the same parameter type but call
        /// different engine methods. The caller chooses which lookup runs by which operation it
        /// invokes.
        /// </summary>
        public PropertyContainer GetPropertyContainer(PropertyContainerParam param)
        {      
            var engine = new CalculationEngine();
            var result = engine.GetPropertyContainer(param);
            return result;
        }

        public PropertyContainer GetProjectParameter(PropertyContainerParam param)
        {
            var engine = new CalculationEngine();
            var result = engine.GetProjectParameter(param);
            return result;
        }

        public string PrintNameFunc(string name)
        {
            // String concatenation in C# treats a null name as empty, so a null argument yields
            // the fixed prefix alone rather than an exception.
            string response = "Your name is " + name;
            return response;
        }

        /// <summary>
        /// Stops the service
        /// </summary>
        public void StopService()
        {
            // When no host has assigned the callback, a stop request is silently ignored instead
            // of throwing a NullReferenceException.
            if (StopServiceEvent != null)
            {
                StopServiceEvent();
            }
        }

        /// <summary>
        /// Transformer sizing and the catalogue and solution queries below all follow the same
        /// pattern: a config object in, the engine's answer out, on a fresh engine.
        /// </summary>
        public PropertyContainer GetTransformerSizing(TransformerSizingParameter param)
        {
            var engine = new CalculationEngine();
            var result = engine.GetTransformerSizing(param);
            return result;
        }

        public PropertyContainer GetCircuitBreakerEntireCatalogue(CircuitBreakerSolutionConfig param)
        {
            var engine = new CalculationEngine();
            var result = engine.GetCircuitBreakerEntireCatalogue(param);
            return result;
        }

        public List<string> GetCircuitBreakerSolutionValues(CircuitBreakerSolutionConfig param)
        {
            var engine = new CalculationEngine();
            var result = engine.GetCircuitBreakerSolutionValues(param);
            return result;
        }

        public List<string> GetFuseCombinationUnitSolutionValues(FuseCombinationUnitSolutionConfig param)
        {
            var engine = new CalculationEngine();
            var result = engine.GetFuseCombinationUnitSolutionValues(param);
            return result;
        }

        public List<string> GetSwitchSolutionValues(SwitchSolutionConfig param)
        {
            var engine = new CalculationEngine();
            var result = engine.GetSwitchSolutionValues(param);
            return result;
        }

        /// <summary>
        /// Takes no input, so the returned list depends only on what the engine itself holds.
        /// </summary>
        public List<string> GetSwitchRangeValues()
        {
            var engine = new CalculationEngine();
            var result = engine.GetSwitchRangeValues();
            return result;
        }

        #region With Json
        /// <summary>
        /// Deserializes with the allow-list binder, then runs the full Calculate path, including
        /// the neutral file read on success.
        /// </summary>
        public EngineResult JsonCalculate(string eapJSONProject)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            var eapProject = JsonConvert.DeserializeObject<ElectricalProject>(eapJSONProject, settings);
            var result = Calculate(eapProject);
            return result;
        }

        /// <summary>
        /// Uses the same binder-guarded settings as JsonCalculate before delegating to the typed
        /// export.
        /// </summary>
        public Stream JsonExportToEcodialDesktop(string eapProject)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            var eapProject1 = JsonConvert.DeserializeObject<ElectricalProject>(eapProject, settings);

            var result = ExportToEcodialDesktop(eapProject1);
            return result;
        }

        /// <summary>
        /// Deserializes with the library's default settings, with no custom type-name handling or
        /// binder, then delegates to the typed report export.
        /// </summary>
        public Stream jsonExportToEcodialReport(string eapProject)
        {
            ElectricalProject eapProject1 = JsonConvert.DeserializeObject<ElectricalProject>(eapProject);
            var result = ExportToEcodialReport(eapProject1);
            return result;
        }

        public Stream jsonExportToEcodialLightViewer(string eapProject)
        {
            ElectricalProject eapProject1 = JsonConvert.DeserializeObject<ElectricalProject>(eapProject);
            var result = ExportToEcodialLightViewer(eapProject1);
            return result;
        }

        /// <summary>
        /// The JSON variants for property containers, project parameters, transformer sizing and
        /// the full catalogue deserialize with default settings and then call their typed twins.
        /// </summary>
        public PropertyContainer JsonGetPropertyContainer(string param)
        {
            PropertyContainerParam param1 = JsonConvert.DeserializeObject<PropertyContainerParam>(param);
            PropertyContainer result = GetPropertyContainer(param1);
            return result;
        }

        public PropertyContainer JsonGetProjectParameter(string param)
        {
            PropertyContainerParam param1 = JsonConvert.DeserializeObject<PropertyContainerParam>(param);
            PropertyContainer result = GetProjectParameter(param1);
            return result;
        }

        public PropertyContainer JsonGetTransformerSizing(string param)
        {
            TransformerSizingParameter param1 = JsonConvert.DeserializeObject<TransformerSizingParameter>(param);
            PropertyContainer result = GetTransformerSizing(param1);
            return result;
        }

        public PropertyContainer JsonGetCircuitBreakerEntireCatalogue(string param)
        {
            var param1 = JsonConvert.DeserializeObject<CircuitBreakerSolutionConfig>(param);
            PropertyContainer result = GetCircuitBreakerEntireCatalogue(param1);
            return result;
        }

        /// <summary>
        /// Returns true unconditionally. A caller learns the host is up simply because the reply
        /// arrives; a stopped host produces a communication failure instead of false.
        /// </summary>
        public bool IsEngineServiceRunning()
        {
            return true;
        }

        /// <summary>
        /// Point here is the System.Windows structure, so the engine's curve comes back as a list
        /// of x/y pairs, in whatever order the engine produced them.
        /// </summary>
        public List<Point> GetCurvePointsList(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            return engine.GetCurvePointsList(circuitBreaker);
        }
        /// <summary>
        /// Upstream and downstream discrimination queries both take a single breaker. The engine
        /// finds the related devices; the service only chooses which direction to ask for.
        /// </summary>
        public List<DiscriminationCB> GetDiscriminationUpStreamCb(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            return engine.GetDiscriminationUpStreamCb(circuitBreaker);
        }
        public List<DiscriminationCB> GetDiscriminationDownStreamCb(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            return engine.GetDiscriminationDownStreamCb(circuitBreaker);
        }

        /// <summary>
        /// The cascading queries mirror the discrimination pair but return the engine's string list
        /// instead of DiscriminationCB objects.
        /// </summary>
        public List<string> GetCascadingUpStreamCb(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            return engine.GetCascadingUpStreamCb(circuitBreaker);
        }
        public List<string> GetCascadingDownStreamCb(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            return engine.GetCascadingDownStreamCb(circuitBreaker);
        }

        /// <summary>
        /// All the single-breaker JSON operations share one shape: build binder-guarded settings,
        /// deserialize a NetCircuitBreaker, and call the typed method of the same name. A "$type"
        /// naming a disallowed type stops the call with a JsonSerializationException before the
        /// engine is reached.
        /// </summary>
        public List<Point> JsonGetCurvePointsList(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            List<Point> Result = GetCurvePointsList(circuitBreaker);
            return Result;
        }
        public List<DiscriminationCB> JsonGetDiscriminationDownStreamCb(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            List<DiscriminationCB> Result = GetDiscriminationDownStreamCb(circuitBreaker);
            return Result;
        }
        public List<DiscriminationCB> JsonGetDiscriminationUpStreamCb(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            List<DiscriminationCB> Result = GetDiscriminationUpStreamCb(circuitBreaker);
            return Result;
        }
        public List<string> JsonGetCascadingDownStreamCb(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            List<string> Result = GetCascadingDownStreamCb(circuitBreaker);
            return Result;
        }
        public List<string> JsonGetCascadingUpStreamCb(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            List<string> Result = GetCascadingUpStreamCb(circuitBreaker);
            return Result;
        }


        /// <summary>
        /// Returns the engine's usage collection unchanged.
        /// </summary>
        public Collection<UsageTypes> GetCircuitBreakerUsages()
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerUsages();
        }
        /// <summary>
        /// Despite the Json prefix it takes no JSON, since there is nothing to deserialize. It
        /// simply returns what GetCircuitBreakerUsages returns.
        /// </summary>
        public Collection<UsageTypes> JsonGetCircuitBreakerUsages()
        {
            Collection<UsageTypes> result = this.GetCircuitBreakerUsages();
            return result;
        }

        /// <summary>
        /// First step of the breaker selection chain: ranges for a type. Each later step adds the
        /// previous choice as a parameter (range, then breaker designation, rating, pole and
        /// protection), so a client narrows the catalogue one level per call. The optional project,
        /// compatibility flag, switchgear name and voltage are forwarded with their defaults
        /// unchanged.
        /// </summary>
        public Collection<string> GetCircuitBreakerRanges(string typeOf, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerRanges(typeOf, eapProject, compatible, switchgearName, voltage);
        }
        /// <summary>
        /// The project JSON defaults to an empty string and is handed to the deserializer as given.
        /// Whatever that yields is passed on as the optional project argument.
        /// </summary>
        public Collection<string> JsonGetCircuitBreakerRanges(string typeOf, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();
            var eapProject = JsonConvert.DeserializeObject<ElectricalProject>(eapJSONProject, settings);

            var result = GetCircuitBreakerRanges(typeOf, eapProject, compatible, switchgearName, voltage);
            return result;
        }
        /// <summary>
        /// This overload answers from a whole breaker description instead of separate criteria. The
        /// engine reads the selection from the breaker object itself.
        /// </summary>
        public Collection<string> GetCircuitBreakerRanges(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerRanges(circuitBreaker);
        }

        public Collection<string> JsonGetCircuitBreakerRanges(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            Collection<string> result = GetCircuitBreakerRanges(circuitBreaker);
            return result;
        }

        /// <summary>
        /// Second level of the chain: the breaker designations available for a chosen type and
        /// range.
        /// </summary>
        public Collection<string> GetCircuitBreakerBreakers(string typeOf, string range, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerBreakers(typeOf, range, eapProject, compatible, switchgearName, voltage);
        }
        /// <summary>
        /// Same pattern as JsonGetCircuitBreakerRanges, with the range added. Positional order must
        /// match the typed overload, because every criterion is a plain string.
        /// </summary>
        public Collection<string> JsonGetCircuitBreakerBreakers(string typeOf, string range, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();
            var eapProject = JsonConvert.DeserializeObject<ElectricalProject>(eapJSONProject, settings);

            var result = GetCircuitBreakerBreakers(typeOf, range, eapProject, compatible, switchgearName, voltage);
            return result;
        }
        public Collection<string> GetCircuitBreakerBreakers(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerBreakers(circuitBreaker);
        }

        public Collection<string> JsonGetCircuitBreakerBreakers(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            Collection<string> result = GetCircuitBreakerBreakers(circuitBreaker);
            return result;
        }

        /// <summary>
        /// Ratings come back as doubles, and the chosen value is fed as the rating argument of the
        /// pole and protection queries further down the chain.
        /// </summary>
        public Collection<double> GetCircuitBreakerRatings(string typeOf, string range, string breakerDesignation, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerRatings(typeOf, range, breakerDesignation, eapProject, compatible, switchgearName, voltage);
        }
        public Collection<double> JsonGetCircuitBreakerRatings(string typeOf, string range, string breakerDesignation, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();
            var eapProject = JsonConvert.DeserializeObject<ElectricalProject>(eapJSONProject, settings);

            var result = GetCircuitBreakerRatings(typeOf, range, breakerDesignation, eapProject, compatible, switchgearName, voltage);
            return result;
        }
        public Collection<double> GetCircuitBreakerRatings(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerRatings(circuitBreaker);
        }

        public Collection<double> JsonGetCircuitBreakerRatings(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            Collection<double> result = GetCircuitBreakerRatings(circuitBreaker);
            return result;
        }

        /// <summary>
        /// Poles are returned as PoleTypes values, yet the next step, GetCircuitBreakerProtections,
        /// takes the pole as a string. Callers convert between the two forms.
        /// </summary>
        public Collection<PoleTypes> GetCircuitBreakerPoles(string typeOf, string range, string breakerDesignation, double rating, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerPoles(typeOf, range, breakerDesignation, rating, eapProject, compatible, switchgearName, voltage);
        }
        public Collection<PoleTypes> JsonGetCircuitBreakerPoles(string typeOf, string range, string breakerDesignation, double rating, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();
            var eapProject = JsonConvert.DeserializeObject<ElectricalProject>(eapJSONProject, settings);

            var result = GetCircuitBreakerPoles(typeOf, range, breakerDesignation, rating, eapProject, compatible, switchgearName, voltage);
            return result;
        }
        public Collection<PoleTypes> GetCircuitBreakerPoles(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerPoles(circuitBreaker);
        }

        public Collection<PoleTypes> JsonGetCircuitBreakerPoles(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            Collection<PoleTypes> result = GetCircuitBreakerPoles(circuitBreaker);
            return result;
        }

        /// <summary>
        /// Fifth level: protections available once type, range, breaker, rating and pole are fixed.
        /// </summary>
        public Collection<string> GetCircuitBreakerProtections(string typeOf, string range, string breakerDesignation, double rating, string pole, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerProtections(typeOf, range, breakerDesignation, rating, pole, eapProject, compatible, switchgearName, voltage);
        }
        public Collection<string> JsonGetCircuitBreakerProtections(string typeOf, string range, string breakerDesignation, double rating, string pole, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();
            var eapProject = JsonConvert.DeserializeObject<ElectricalProject>(eapJSONProject, settings);

            var result = GetCircuitBreakerProtections(typeOf, range, breakerDesignation, rating, pole, eapProject, compatible, switchgearName, voltage);
            return result;
        }
        public Collection<string> GetCircuitBreakerProtections(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerProtections(circuitBreaker);
        }

        public Collection<string> JsonGetCircuitBreakerProtections(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            Collection<string> result = GetCircuitBreakerProtections(circuitBreaker);
            return result;
        }

        /// <summary>
        /// Last level of the chain. It returns numeric ratings for the chosen protection, filtered
        /// by every earlier choice plus the optional project context.
        /// </summary>
        public Collection<double> GetCircuitBreakerProtectionRatings(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerProtectionRatings(typeOf, range, breakerDesignation, rating, pole, protection, eapProject, compatible, switchgearName, voltage);
        }
        public Collection<double> JsonGetCircuitBreakerProtectionRatings(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();
            var eapProject = JsonConvert.DeserializeObject<ElectricalProject>(eapJSONProject, settings);

            var result = GetCircuitBreakerProtectionRatings(typeOf, range, breakerDesignation, rating, pole, protection, eapProject, compatible, switchgearName, voltage);
            return result;
        }
        public Collection<double> GetCircuitBreakerProtectionRatings(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            return engine.GetCircuitBreakerProtectionRatings(circuitBreaker);
        }

        public Collection<double> JsonGetCircuitBreakerProtectionRatings(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            Collection<double> result = GetCircuitBreakerProtectionRatings(circuitBreaker);
            return result;
        }
        /// <summary>
        /// Returns the engine's complete solution set for the breaker in one call, as an
        /// alternative to walking the criteria chain step by step.
        /// </summary>
        public CircuitBreakerCurveSolutions GetCircuitBreakerSolutions(NetCircuitBreaker circuitBreaker)
        {
            var engine = new CalculationEngine();
            CircuitBreakerCurveSolutions result = engine.GetCircuitBreakerSolutions(circuitBreaker);
            return result;
        }
        public CircuitBreakerCurveSolutions JsonGetCircuitBreakerSolutions(string strCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker circuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strCircuitBreaker, settings);
            CircuitBreakerCurveSolutions result = GetCircuitBreakerSolutions(circuitBreaker);
            return result;
        }
        public DiscriminationResult GetDiscriminationResult(NetCircuitBreaker upstreamCircuitBreaker, NetCircuitBreaker downstreamCircuitBreaker)
        {
            var engine = new CalculationEngine();
            DiscriminationResult result = engine.GetDiscriminationResult(upstreamCircuitBreaker, downstreamCircuitBreaker);
            return result;
        }
        /// <summary>
        /// Both breakers are deserialized with the same binder-guarded settings. If either JSON
        /// names a disallowed type, the call fails before any engine is created.
        /// </summary>
        public DiscriminationResult JsonGetDiscriminationResult(string strUpstreamCircuitBreaker, string strDownstreamCircuitBreaker)
        {
            var settings = new JsonSerializerSettings();
            settings.TypeNameHandling = TypeNameHandling.Auto;
            settings.SerializationBinder = new KnownTypeBinder();

            NetCircuitBreaker upstreamCircuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strUpstreamCircuitBreaker, settings);
            NetCircuitBreaker downstreamCircuitBreaker = JsonConvert.DeserializeObject<NetCircuitBreaker>(strDownstreamCircuitBreaker, settings);
            // Arguments are positional, so swapping the two strings reverses which breaker the
            // engine treats as upstream.
            DiscriminationResult result = GetDiscriminationResult(upstreamCircuitBreaker, downstreamCircuitBreaker);
            return result;
        }

        /// <summary>
        /// Forwards the range and locale strings and returns the engine's string reply unchanged.
        /// </summary>
        public string InsertCbRangeIntoSql(string cbRange, string locale)
        {
            var engine = new CalculationEngine();
            return engine.InsertCbRangeIntoSql(cbRange, locale);
        }

        #endregion

        /// <summary>
        /// Restricts which CLR types a "$type" entry in incoming JSON may instantiate. It resolves
        /// the name through the default binder first, then accepts the type only if the allow list
        /// passes. Deserialization settings that omit this binder do not apply the check.
        /// </summary>
        private sealed class KnownTypeBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Name resolution is left to the base binder, so the check below always runs on an
                // actual Type rather than on the raw string.
                var type = base.BindToType(assemblyName, typeName);
                // Rejection throws instead of returning null, which aborts the whole
                // deserialization. The exception carries the requested name so the offending type
                // can be identified.
                if (!IsKnownType(type))
                {
                    throw new JsonSerializationException("Type is not allowed: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Recursive allow-list test. Arrays and generics are unwrapped, and every component
            /// must itself be allowed. For example, List&lt;NetCircuitBreaker&gt; passes because
            /// its argument comes from a contract assembly and List&lt;&gt; lives in
            /// System.Collections.Generic, while Dictionary&lt;string, Guid&gt; fails on Guid.
            /// </summary>
            private static bool IsKnownType(Type type)
            {
                // An array is judged only by its element type: double[] passes because double is
                // primitive, and jagged arrays recurse once per level.
                if (type.IsArray)
                {
                    return IsKnownType(type.GetElementType());
                }
                // Generic arguments are checked first. A single disallowed argument rejects the
                // whole type even when the container itself would be allowed.
                if (type.IsGenericType)
                {
                    foreach (var argument in type.GetGenericArguments())
                    {
                        if (!IsKnownType(argument)) return false;
                    }
                    // From here on the generic type definition stands in for the constructed type,
                    // so the namespace and assembly checks below look at List<>, not List<X>.
                    type = type.GetGenericTypeDefinition();
                    // Nullable<> and the standard generic collection namespaces are accepted
                    // outright once their arguments have passed. For example, Nullable<double> and
                    // Collection<string> both return true here.
                    if (type == typeof(Nullable<>) || type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections.ObjectModel")
                        return true;
                }
                // Primitives, string, decimal and DateTime are allowed. Other framework value
                // types such as Guid or TimeSpan fall through to the assembly test and fail it.
                if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                    return true;
                // Anything left must come from one of the three assemblies that define the
                // contract and engine types, or sit in a namespace beginning with the ordinal
                // prefix shown. A generic definition that reached here without matching a
                // collection namespace is judged by this same test.
                return type.Assembly == typeof(ElectricalProject).Assembly
                    || type.Assembly == typeof(NetCircuitBreaker).Assembly
                    || type.Assembly == typeof(CalculationEngine).Assembly
                    || (type.Namespace != null && type.Namespace.StartsWith("JaldeMex.", StringComparison.Ordinal));
            }
        }
    }
}
