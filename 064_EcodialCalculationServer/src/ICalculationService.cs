/*
 * Declares the WCF contract of the calculation server. Each method is one operation with a fixed
 * SOAP action and reply action, made of the contract namespace, interface name and operation name,
 * with Response appended for the reply. Most operations come twice: once taking typed objects such
 * as ElectricalProject or NetCircuitBreaker, and once, prefixed Json, taking them as strings.
 * Exports answer a Stream, catalogue lookups answer lists or collections, and the circuit breaker
 * selection queries form a chain in which each step takes the previous step's inputs plus one
 * more. The alias fixes DiscriminationResult to the FunctionalBlockBuilder type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.ServiceModel;
using System.Windows;
using DiscriminationResult = JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationResult;
using JaldeMex.CustomerSoftware.SRP.CurveAccessor;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace EcodialCalculationServer
{
    /// <summary>
    /// The service contract CalculationService serves. Its operations and action names are those the plug-in's
    /// client proxies call (one operation per action; the project overloads are named "...Compatible" on the wire).
    /// </summary>
    [ServiceContract]
    public interface ICalculationService
    {
        /// <summary>
        /// The dispatcher picks the operation by the Action header, so a client must send exactly
        /// this string; the reply carries ReplyAction.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/Calculate", ReplyAction = "http://tempuri.org/ICalculationService/CalculateResponse")]
        EngineResult Calculate(ElectricalProject eapProject);

        /// <summary>
        /// Takes the whole project and a switchgear name; JsonGetSwitchGearSolutions below asks the
        /// same with the project as a string.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetSwitchGearSolutions", ReplyAction = "http://tempuri.org/ICalculationService/GetSwitchGearSolutionsResponse")]
        List<string> GetSwitchGearSolutions(ElectricalProject eapProject, string switchgearName);

        /// <summary>
        /// The reply type matches GetSwitchGearSolutions. The contract only sees a string, so
        /// nothing here checks that the text is a valid project.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetSwitchGearSolutions", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetSwitchGearSolutionsResponse")]
        List<string> JsonGetSwitchGearSolutions(string eapJSONProject, string switchgearName);

        /// <summary>
        /// Returns nothing, but without IsOneWay WCF still sends an empty reply, so the caller
        /// waits for the operation to finish.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/DebugEngine", ReplyAction = "http://tempuri.org/ICalculationService/DebugEngineResponse")]
        void DebugEngine();

        /// <summary>
        /// The three exports answer a Stream for the client to read. Whether the transfer is
        /// buffered or streamed is set by the binding, not by this contract.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/ExportToEcodialDesktop", ReplyAction = "http://tempuri.org/ICalculationService/ExportToEcodialDesktopResponse")]
        Stream ExportToEcodialDesktop(ElectricalProject eapProject);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/ExportToEcodialReport", ReplyAction = "http://tempuri.org/ICalculationService/ExportToEcodialReportResponse")]
        Stream ExportToEcodialReport(ElectricalProject eapProject);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/ExportToEcodialLightViewer", ReplyAction = "http://tempuri.org/ICalculationService/ExportToEcodialLightViewerResponse")]
        Stream ExportToEcodialLightViewer(ElectricalProject eapProject);

        /// <summary>
        /// Both this and GetProjectParameter take a PropertyContainerParam and answer a
        /// PropertyContainer; only their action and name tell them apart.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetPropertyContainer", ReplyAction = "http://tempuri.org/ICalculationService/GetPropertyContainerResponse")]
        PropertyContainer GetPropertyContainer(PropertyContainerParam param);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetProjectParameter", ReplyAction = "http://tempuri.org/ICalculationService/GetProjectParameterResponse")]
        PropertyContainer GetProjectParameter(PropertyContainerParam param);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/PrintNameFunc", ReplyAction = "http://tempuri.org/ICalculationService/PrintNameFuncResponse")]
        string PrintNameFunc(string name);

        /// <summary>
        /// Like DebugEngine, a void two-way operation: the caller's call returns when the empty
        /// reply arrives or the channel faults.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/StopService", ReplyAction = "http://tempuri.org/ICalculationService/StopServiceResponse")]
        void StopService();

        /// <summary>
        /// Its Json twin, JsonGetTransformerSizing, takes the parameter as a string and answers the
        /// same PropertyContainer.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetTransformerSizing", ReplyAction = "http://tempuri.org/ICalculationService/GetTransformerSizingResponse")]
        PropertyContainer GetTransformerSizing(TransformerSizingParameter param);

        /// <summary>
        /// GetCircuitBreakerSolutionValues below takes the same CircuitBreakerSolutionConfig but
        /// answers a List of strings instead of a PropertyContainer.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerEntireCatalogue", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerEntireCatalogueResponse")]
        PropertyContainer GetCircuitBreakerEntireCatalogue(CircuitBreakerSolutionConfig param);

        /// <summary>
        /// Takes the config as a string but answers the same PropertyContainer as the typed
        /// version.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerEntireCatalogue", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerEntireCatalogueResponse")]
        PropertyContainer JsonGetCircuitBreakerEntireCatalogue(string param);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionValues", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionValuesResponse")]
        List<string> GetCircuitBreakerSolutionValues(CircuitBreakerSolutionConfig param);

        /// <summary>
        /// Fuse combination units and switches have their own config types and no Json twins in
        /// this contract.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetFuseCombinationUnitSolutionValues", ReplyAction = "http://tempuri.org/ICalculationService/GetFuseCombinationUnitSolutionValuesResponse")]
        List<string> GetFuseCombinationUnitSolutionValues(FuseCombinationUnitSolutionConfig param);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetSwitchSolutionValues", ReplyAction = "http://tempuri.org/ICalculationService/GetSwitchSolutionValuesResponse")]
        List<string> GetSwitchSolutionValues(SwitchSolutionConfig param);

        /// <summary>
        /// Takes no argument, unlike the other switch query, which needs a SwitchSolutionConfig.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetSwitchRangeValues", ReplyAction = "http://tempuri.org/ICalculationService/GetSwitchRangeValuesResponse")]
        List<string> GetSwitchRangeValues();

        /// <summary>
        /// Answers the same EngineResult type as Calculate; only the form of the project differs.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonCalculate", ReplyAction = "http://tempuri.org/ICalculationService/JsonCalculateResponse")]
        EngineResult JsonCalculate(string eapJSONProject);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonExportToEcodialDesktop", ReplyAction = "http://tempuri.org/ICalculationService/JsonExportToEcodialDesktopResponse")]
        Stream JsonExportToEcodialDesktop(string eapProject);

        /// <summary>
        /// The lower-case j is part of this operation's action and reply action, and dispatch
        /// compares those strings as written, so clients must send it lower-case too.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/jsonExportToEcodialReport", ReplyAction = "http://tempuri.org/ICalculationService/jsonExportToEcodialReportResponse")]
        Stream jsonExportToEcodialReport(string eapProject);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/jsonExportToEcodialLightViewer", ReplyAction = "http://tempuri.org/ICalculationService/jsonExportToEcodialLightViewerResponse")]
        Stream jsonExportToEcodialLightViewer(string eapProject);

        /// <summary>
        /// These two take their parameter as a plain string, where the typed versions take a
        /// PropertyContainerParam.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetPropertyContainer", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetPropertyContainerResponse")]
        PropertyContainer JsonGetPropertyContainer(string param);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetProjectParameter", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetProjectParameterResponse")]
        PropertyContainer JsonGetProjectParameter(string param);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetTransformerSizing", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetTransformerSizingResponse")]
        PropertyContainer JsonGetTransformerSizing(string param);

        /// <summary>
        /// Even a false reply shows the service itself is reachable, since the call came back.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/IsEngineServiceRunning", ReplyAction = "http://tempuri.org/ICalculationService/IsEngineServiceRunningResponse")]
        bool IsEngineServiceRunning();

        /// <summary>
        /// The points are System.Windows.Point values, two doubles each, from the WindowsBase
        /// assembly.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCurvePointsList", ReplyAction = "http://tempuri.org/ICalculationService/GetCurvePointsListResponse")]
        List<Point> GetCurvePointsList(NetCircuitBreaker circuitBreaker);

        /// <summary>
        /// The upstream and downstream discrimination queries take one breaker and answer
        /// DiscriminationCB lists.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetDiscriminationUpStreamCb", ReplyAction = "http://tempuri.org/ICalculationService/GetDiscriminationUpStreamCbResponse")]
        List<DiscriminationCB> GetDiscriminationUpStreamCb(NetCircuitBreaker circuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetDiscriminationDownStreamCb", ReplyAction = "http://tempuri.org/ICalculationService/GetDiscriminationDownStreamCbResponse")]
        List<DiscriminationCB> GetDiscriminationDownStreamCb(NetCircuitBreaker circuitBreaker);

        /// <summary>
        /// The cascading queries answer plain strings, not DiscriminationCB objects.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCascadingUpStreamCb", ReplyAction = "http://tempuri.org/ICalculationService/GetCascadingUpStreamCbResponse")]
        List<string> GetCascadingUpStreamCb(NetCircuitBreaker circuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCascadingDownStreamCb", ReplyAction = "http://tempuri.org/ICalculationService/GetCascadingDownStreamCbResponse")]
        List<string> GetCascadingDownStreamCb(NetCircuitBreaker circuitBreaker);

        /// <summary>
        /// The Json breaker queries take the NetCircuitBreaker as a string named strCircuitBreaker.
        /// They list DownStream before UpStream, but each is dispatched by its own action, so
        /// declaration order does not matter.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCurvePointsList", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCurvePointsListResponse")]
        List<Point> JsonGetCurvePointsList(string strCircuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetDiscriminationDownStreamCb", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetDiscriminationDownStreamCbResponse")]
        List<DiscriminationCB> JsonGetDiscriminationDownStreamCb(string strCircuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetDiscriminationUpStreamCb", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetDiscriminationUpStreamCbResponse")]
        List<DiscriminationCB> JsonGetDiscriminationUpStreamCb(string strCircuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCascadingDownStreamCb", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCascadingDownStreamCbResponse")]
        List<string> JsonGetCascadingDownStreamCb(string strCircuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCascadingUpStreamCb", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCascadingUpStreamCbResponse")]
        List<string> JsonGetCascadingUpStreamCb(string strCircuitBreaker);

        /// <summary>
        /// Both usage operations take no argument and answer a Collection of UsageTypes; they
        /// differ only in action and name.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerUsages", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerUsagesResponse")]
        Collection<UsageTypes> GetCircuitBreakerUsages();

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerUsages", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerUsagesResponse")]
        Collection<UsageTypes> JsonGetCircuitBreakerUsages();

        /// <summary>
        /// Name is needed because this method shares its C# name with the NetCircuitBreaker
        /// overload below, and WCF requires operation names to be unique within a contract. The
        /// defaults are C# optional values for code calling through this interface; a message
        /// carries whatever the client puts in it.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerRangesCompatible", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerRangesCompatibleResponse", Name = "GetCircuitBreakerRangesCompatible")]
        Collection<string> GetCircuitBreakerRanges(string typeOf, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);

        /// <summary>
        /// A call with a single string binds to JsonGetCircuitBreakerRanges(string
        /// strCircuitBreaker), because C# prefers the overload that needs no default values. This
        /// one is reached only with two or more arguments or with named ones.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesCompatible", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesCompatibleResponse", Name = "JsonGetCircuitBreakerRangesCompatible")]
        Collection<string> JsonGetCircuitBreakerRanges(string typeOf, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);

        /// <summary>
        /// The NetCircuitBreaker overloads keep their C# name on the wire and take the breaker
        /// whole instead of the selection strings.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerRanges", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerRangesResponse")]
        Collection<string> GetCircuitBreakerRanges(NetCircuitBreaker circuitBreaker);

        /// <summary>
        /// Takes the whole breaker as one string. Its C# name matches the Compatible Json overload,
        /// which is why that overload carries a Name.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRanges", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesResponse")]
        Collection<string> JsonGetCircuitBreakerRanges(string strCircuitBreaker);

        /// <summary>
        /// The chain: Ranges takes typeOf, Breakers adds range, Ratings adds breakerDesignation,
        /// Poles adds rating, Protections adds pole and ProtectionRatings adds protection. Each
        /// step keeps the optional project, compatible, switchgearName and voltage at the end.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersCompatible", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersCompatibleResponse", Name = "GetCircuitBreakerBreakersCompatible")]
        Collection<string> GetCircuitBreakerBreakers(string typeOf, string range, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);

        /// <summary>
        /// With range required, a one-string call can only bind to
        /// JsonGetCircuitBreakerBreakers(string strCircuitBreaker).
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersCompatible", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersCompatibleResponse", Name = "JsonGetCircuitBreakerBreakersCompatible")]
        Collection<string> JsonGetCircuitBreakerBreakers(string typeOf, string range, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);

        /// <summary>
        /// Each NetCircuitBreaker overload pairs with a Json overload taking strCircuitBreaker, all
        /// with default names, one pair per step of the chain.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerBreakers", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersResponse")]
        Collection<string> GetCircuitBreakerBreakers(NetCircuitBreaker circuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakers", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersResponse")]
        Collection<string> JsonGetCircuitBreakerBreakers(string strCircuitBreaker);

        /// <summary>
        /// Ratings and protection ratings answer Collection&lt;double&gt;, poles answer PoleTypes,
        /// and ranges, breakers and protections answer strings.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsCompatible", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsCompatibleResponse", Name = "GetCircuitBreakerRatingsCompatible")]
        Collection<double> GetCircuitBreakerRatings(string typeOf, string range, string breakerDesignation, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsCompatible", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsCompatibleResponse", Name = "JsonGetCircuitBreakerRatingsCompatible")]
        Collection<double> JsonGetCircuitBreakerRatings(string typeOf, string range, string breakerDesignation, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerRatings", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsResponse")]
        Collection<double> GetCircuitBreakerRatings(NetCircuitBreaker circuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatings", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsResponse")]
        Collection<double> JsonGetCircuitBreakerRatings(string strCircuitBreaker);

        /// <summary>
        /// rating is passed as a double, the element type the Ratings queries answer.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerPolesCompatible", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerPolesCompatibleResponse", Name = "GetCircuitBreakerPolesCompatible")]
        Collection<PoleTypes> GetCircuitBreakerPoles(string typeOf, string range, string breakerDesignation, double rating, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesCompatible", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesCompatibleResponse", Name = "JsonGetCircuitBreakerPolesCompatible")]
        Collection<PoleTypes> JsonGetCircuitBreakerPoles(string typeOf, string range, string breakerDesignation, double rating, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerPoles", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerPolesResponse")]
        Collection<PoleTypes> GetCircuitBreakerPoles(NetCircuitBreaker circuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPoles", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesResponse")]
        Collection<PoleTypes> JsonGetCircuitBreakerPoles(string strCircuitBreaker);

        /// <summary>
        /// pole is passed as a string, though the Poles queries answer PoleTypes.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsCompatible", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsCompatibleResponse", Name = "GetCircuitBreakerProtectionsCompatible")]
        Collection<string> GetCircuitBreakerProtections(string typeOf, string range, string breakerDesignation, double rating, string pole, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsCompatible", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsCompatibleResponse", Name = "JsonGetCircuitBreakerProtectionsCompatible")]
        Collection<string> JsonGetCircuitBreakerProtections(string typeOf, string range, string breakerDesignation, double rating, string pole, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerProtections", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsResponse")]
        Collection<string> GetCircuitBreakerProtections(NetCircuitBreaker circuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtections", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsResponse")]
        Collection<string> JsonGetCircuitBreakerProtections(string strCircuitBreaker);

        /// <summary>
        /// The last link adds protection; voltage again defaults to 400 for C# callers that leave
        /// it out.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsCompatible", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsCompatibleResponse", Name = "GetCircuitBreakerProtectionRatingsCompatible")]
        Collection<double> GetCircuitBreakerProtectionRatings(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsCompatible", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsCompatibleResponse", Name = "JsonGetCircuitBreakerProtectionRatingsCompatible")]
        Collection<double> JsonGetCircuitBreakerProtectionRatings(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatings", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsResponse")]
        Collection<double> GetCircuitBreakerProtectionRatings(NetCircuitBreaker circuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatings", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsResponse")]
        Collection<double> JsonGetCircuitBreakerProtectionRatings(string strCircuitBreaker);

        /// <summary>
        /// Answers the breaker's curve solutions as one CircuitBreakerCurveSolutions object rather
        /// than the per-step collections above.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetCircuitBreakerSolutions", ReplyAction = "http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionsResponse")]
        CircuitBreakerCurveSolutions GetCircuitBreakerSolutions(NetCircuitBreaker circuitBreaker);

        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerSolutions", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetCircuitBreakerSolutionsResponse")]
        CircuitBreakerCurveSolutions JsonGetCircuitBreakerSolutions(string strCircuitBreaker);

        /// <summary>
        /// Parameter order matters: the first breaker is upstream and the second downstream, here
        /// and in the Json twin.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/GetDiscriminationResult", ReplyAction = "http://tempuri.org/ICalculationService/GetDiscriminationResultResponse")]
        DiscriminationResult GetDiscriminationResult(NetCircuitBreaker upstreamCircuitBreaker, NetCircuitBreaker downstreamCircuitBreaker);

        /// <summary>
        /// The two breakers come as separate strings, in the same upstream-then-downstream order.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/JsonGetDiscriminationResult", ReplyAction = "http://tempuri.org/ICalculationService/JsonGetDiscriminationResultResponse")]
        DiscriminationResult JsonGetDiscriminationResult(string strUpstreamCircuitBreaker, string strDownstreamCircuitBreaker);

        /// <summary>
        /// Takes a range and a locale as strings and answers a string; it has no Json twin.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ICalculationService/InsertCbRangeIntoSql", ReplyAction = "http://tempuri.org/ICalculationService/InsertCbRangeIntoSqlResponse")]
        string InsertCbRangeIntoSql(string cbRange, string locale);
    }
}
