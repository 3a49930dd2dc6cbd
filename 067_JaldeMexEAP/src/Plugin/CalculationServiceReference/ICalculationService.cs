namespace JaldeMex.EAP.Plugin.CalculationServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CalculationServiceReference.ICalculationService")]
    public interface ICalculationService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/Calculate", ReplyAction="http://tempuri.org/ICalculationService/CalculateResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.EngineResult Calculate(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/Calculate", ReplyAction="http://tempuri.org/ICalculationService/CalculateResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.EngineResult> CalculateAsync(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonCalculate", ReplyAction="http://tempuri.org/ICalculationService/JsonCalculateResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.EngineResult JsonCalculate(string eapJSONProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonCalculate", ReplyAction="http://tempuri.org/ICalculationService/JsonCalculateResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.EngineResult> JsonCalculateAsync(string eapJSONProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/PrintNameFunc", ReplyAction="http://tempuri.org/ICalculationService/PrintNameFuncResponse")]
        string PrintNameFunc(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/PrintNameFunc", ReplyAction="http://tempuri.org/ICalculationService/PrintNameFuncResponse")]
        System.Threading.Tasks.Task<string> PrintNameFuncAsync(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/StopService", ReplyAction="http://tempuri.org/ICalculationService/StopServiceResponse")]
        void StopService();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/StopService", ReplyAction="http://tempuri.org/ICalculationService/StopServiceResponse")]
        System.Threading.Tasks.Task StopServiceAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/ExportToEcodialDesktop", ReplyAction="http://tempuri.org/ICalculationService/ExportToEcodialDesktopResponse")]
        System.IO.Stream ExportToEcodialDesktop(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/ExportToEcodialDesktop", ReplyAction="http://tempuri.org/ICalculationService/ExportToEcodialDesktopResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> ExportToEcodialDesktopAsync(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonExportToEcodialDesktop", ReplyAction="http://tempuri.org/ICalculationService/JsonExportToEcodialDesktopResponse")]
        System.IO.Stream JsonExportToEcodialDesktop(string eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonExportToEcodialDesktop", ReplyAction="http://tempuri.org/ICalculationService/JsonExportToEcodialDesktopResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> JsonExportToEcodialDesktopAsync(string eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/ExportToEcodialReport", ReplyAction="http://tempuri.org/ICalculationService/ExportToEcodialReportResponse")]
        System.IO.Stream ExportToEcodialReport(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/ExportToEcodialReport", ReplyAction="http://tempuri.org/ICalculationService/ExportToEcodialReportResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> ExportToEcodialReportAsync(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/jsonExportToEcodialReport", ReplyAction="http://tempuri.org/ICalculationService/jsonExportToEcodialReportResponse")]
        System.IO.Stream jsonExportToEcodialReport(string eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/jsonExportToEcodialReport", ReplyAction="http://tempuri.org/ICalculationService/jsonExportToEcodialReportResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> jsonExportToEcodialReportAsync(string eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/ExportToEcodialLightViewer", ReplyAction="http://tempuri.org/ICalculationService/ExportToEcodialLightViewerResponse")]
        System.IO.Stream ExportToEcodialLightViewer(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/ExportToEcodialLightViewer", ReplyAction="http://tempuri.org/ICalculationService/ExportToEcodialLightViewerResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> ExportToEcodialLightViewerAsync(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/jsonExportToEcodialLightViewer", ReplyAction="http://tempuri.org/ICalculationService/jsonExportToEcodialLightViewerResponse")]
        System.IO.Stream jsonExportToEcodialLightViewer(string eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/jsonExportToEcodialLightViewer", ReplyAction="http://tempuri.org/ICalculationService/jsonExportToEcodialLightViewerResponse")]
        System.Threading.Tasks.Task<System.IO.Stream> jsonExportToEcodialLightViewerAsync(string eapProject);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/DebugEngine", ReplyAction="http://tempuri.org/ICalculationService/DebugEngineResponse")]
        void DebugEngine();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/DebugEngine", ReplyAction="http://tempuri.org/ICalculationService/DebugEngineResponse")]
        System.Threading.Tasks.Task DebugEngineAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetPropertyContainer", ReplyAction="http://tempuri.org/ICalculationService/GetPropertyContainerResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer GetPropertyContainer(JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainerParam param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetPropertyContainer", ReplyAction="http://tempuri.org/ICalculationService/GetPropertyContainerResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> GetPropertyContainerAsync(JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainerParam param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetPropertyContainer", ReplyAction="http://tempuri.org/ICalculationService/JsonGetPropertyContainerResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer JsonGetPropertyContainer(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetPropertyContainer", ReplyAction="http://tempuri.org/ICalculationService/JsonGetPropertyContainerResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> JsonGetPropertyContainerAsync(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetProjectParameter", ReplyAction="http://tempuri.org/ICalculationService/GetProjectParameterResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer GetProjectParameter(JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainerParam param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetProjectParameter", ReplyAction="http://tempuri.org/ICalculationService/GetProjectParameterResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> GetProjectParameterAsync(JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainerParam param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetProjectParameter", ReplyAction="http://tempuri.org/ICalculationService/JsonGetProjectParameterResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer JsonGetProjectParameter(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetProjectParameter", ReplyAction="http://tempuri.org/ICalculationService/JsonGetProjectParameterResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> JsonGetProjectParameterAsync(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetTransformerSizing", ReplyAction="http://tempuri.org/ICalculationService/GetTransformerSizingResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer GetTransformerSizing(JaldeMex.EAP.FunctionalBlockBuilder.TransformerSizingParameter param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetTransformerSizing", ReplyAction="http://tempuri.org/ICalculationService/GetTransformerSizingResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> GetTransformerSizingAsync(JaldeMex.EAP.FunctionalBlockBuilder.TransformerSizingParameter param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetTransformerSizing", ReplyAction="http://tempuri.org/ICalculationService/JsonGetTransformerSizingResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer JsonGetTransformerSizing(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetTransformerSizing", ReplyAction="http://tempuri.org/ICalculationService/JsonGetTransformerSizingResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> JsonGetTransformerSizingAsync(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionValues", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionValuesResponse")]
        string[] GetCircuitBreakerSolutionValues(JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetFuseCombinationUnitSolutionValues", ReplyAction="http://tempuri.org/ICalculationService/GetFuseCombinationUnitSolutionValuesResponse")]
        string[] GetFuseCombinationUnitSolutionValues(JaldeMex.EAP.FunctionalBlockBuilder.FuseCombinationUnitSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetSwitchSolutionValues", ReplyAction="http://tempuri.org/ICalculationService/GetSwitchSolutionValuesResponse")]
        string[] GetSwitchSolutionValues(JaldeMex.EAP.FunctionalBlockBuilder.SwitchSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetSwitchRangeValues", ReplyAction="http://tempuri.org/ICalculationService/GetSwitchRangeValuesResponse")]
        string[] GetSwitchRangeValues();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionValues", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionValuesResponse")]
        System.Threading.Tasks.Task<string[]> GetCircuitBreakerSolutionValuesAsync(JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerEntireCatalogue", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerEntireCatalogueResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer GetCircuitBreakerEntireCatalogue(JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerEntireCatalogue", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerEntireCatalogueResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> GetCircuitBreakerEntireCatalogueAsync(JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/IsEngineServiceRunning", ReplyAction="http://tempuri.org/ICalculationService/IsEngineServiceRunningResponse")]
        bool IsEngineServiceRunning();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/IsEngineServiceRunning", ReplyAction="http://tempuri.org/ICalculationService/IsEngineServiceRunningResponse")]
        System.Threading.Tasks.Task<bool> IsEngineServiceRunningAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCurvePointsList", ReplyAction="http://tempuri.org/ICalculationService/GetCurvePointsListResponse")]
        System.Collections.Generic.List<System.Windows.Point> GetCurvePointsList(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetDiscriminationUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetDiscriminationUpStreamCbResponse")]
        System.Collections.Generic.List<JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationCB> GetDiscriminationUpStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetDiscriminationDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetDiscriminationDownStreamCbResponse")]
        System.Collections.Generic.List<JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationCB> GetDiscriminationDownStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCascadingUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetCascadingUpStreamCbResponse")]
        System.Collections.Generic.List<string> GetCascadingUpStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCascadingDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetCascadingDownStreamCbResponse")]
        System.Collections.Generic.List<string> GetCascadingDownStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCurvePointsList", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCurvePointsListResponse")]
        System.Collections.Generic.List<System.Windows.Point> JsonGetCurvePointsList(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetDiscriminationUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetDiscriminationUpStreamCbResponse")]
        System.Collections.Generic.List<JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationCB> JsonGetDiscriminationUpStreamCb(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetDiscriminationDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetDiscriminationDownStreamCbResponse")]
        System.Collections.Generic.List<JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationCB> JsonGetDiscriminationDownStreamCb(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCascadingUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCascadingUpStreamCbResponse")]
        System.Collections.Generic.List<string> JsonGetCascadingUpStreamCb(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCascadingDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCascadingDownStreamCbResponse")]
        System.Collections.Generic.List<string> JsonGetCascadingDownStreamCb(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerUsages", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerUsagesResponse")]
        System.Collections.ObjectModel.Collection<JaldeMex.CustomerSoftware.SRP.CurveAccessor.UsageTypes> GetCircuitBreakerUsages();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerUsages", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerUsagesResponse")]
        System.Collections.ObjectModel.Collection<JaldeMex.CustomerSoftware.SRP.CurveAccessor.UsageTypes> JsonGetCircuitBreakerUsages();
        
        [System.ServiceModel.OperationContractAttribute(Name="GetCircuitBreakerRangesCompatible", Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRangesCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRangesCompatibleResponse")]
        System.Collections.ObjectModel.Collection<string> GetCircuitBreakerRanges(string typeOf, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Name="JsonGetCircuitBreakerRangesCompatible", Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesCompatibleResponse")]
        System.Collections.ObjectModel.Collection<string> JsonGetCircuitBreakerRanges(string typeOf, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRanges", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRangesResponse")]
        System.Collections.ObjectModel.Collection<string> GetCircuitBreakerRanges(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRanges", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesResponse")]
        System.Collections.ObjectModel.Collection<string> JsonGetCircuitBreakerRanges(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Name="GetCircuitBreakerBreakersCompatible", Action="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersCompatibleResponse")]
        System.Collections.ObjectModel.Collection<string> GetCircuitBreakerBreakers(string typeOf, string range, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Name="JsonGetCircuitBreakerBreakersCompatible", Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersCompatibleResponse")]
        System.Collections.ObjectModel.Collection<string> JsonGetCircuitBreakerBreakers(string typeOf, string range, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakers", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersResponse")]
        System.Collections.ObjectModel.Collection<string> GetCircuitBreakerBreakers(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakers", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersResponse")]
        System.Collections.ObjectModel.Collection<string> JsonGetCircuitBreakerBreakers(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Name="GetCircuitBreakerRatingsCompatible", Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsCompatibleResponse")]
        System.Collections.ObjectModel.Collection<double> GetCircuitBreakerRatings(string typeOf, string range, string breakerDesignation, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Name="JsonGetCircuitBreakerRatingsCompatible", Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsCompatibleResponse")]
        System.Collections.ObjectModel.Collection<double> JsonGetCircuitBreakerRatings(string typeOf, string range, string breakerDesignation, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRatings", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsResponse")]
        System.Collections.ObjectModel.Collection<double> GetCircuitBreakerRatings(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatings", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsResponse")]
        System.Collections.ObjectModel.Collection<double> JsonGetCircuitBreakerRatings(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Name="GetCircuitBreakerPolesCompatible", Action="http://tempuri.org/ICalculationService/GetCircuitBreakerPolesCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerPolesCompatibleResponse")]
        System.Collections.ObjectModel.Collection<JaldeMex.CustomerSoftware.SRP.CurveAccessor.PoleTypes> GetCircuitBreakerPoles(string typeOf, string range, string breakerDesignation, double rating, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Name="JsonGetCircuitBreakerPolesCompatible", Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesCompatibleResponse")]
        System.Collections.ObjectModel.Collection<JaldeMex.CustomerSoftware.SRP.CurveAccessor.PoleTypes> JsonGetCircuitBreakerPoles(string typeOf, string range, string breakerDesignation, double rating, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerPoles", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerPolesResponse")]
        System.Collections.ObjectModel.Collection<JaldeMex.CustomerSoftware.SRP.CurveAccessor.PoleTypes> GetCircuitBreakerPoles(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPoles", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesResponse")]
        System.Collections.ObjectModel.Collection<JaldeMex.CustomerSoftware.SRP.CurveAccessor.PoleTypes> JsonGetCircuitBreakerPoles(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Name="GetCircuitBreakerProtectionsCompatible", Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsCompatibleResponse")]
        System.Collections.ObjectModel.Collection<string> GetCircuitBreakerProtections(string typeOf, string range, string breakerDesignation, double rating, string pole, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Name="JsonGetCircuitBreakerProtectionsCompatible", Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsCompatibleResponse")]
        System.Collections.ObjectModel.Collection<string> JsonGetCircuitBreakerProtections(string typeOf, string range, string breakerDesignation, double rating, string pole, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtections", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsResponse")]
        System.Collections.ObjectModel.Collection<string> GetCircuitBreakerProtections(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtections", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsResponse")]
        System.Collections.ObjectModel.Collection<string> JsonGetCircuitBreakerProtections(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Name="GetCircuitBreakerProtectionRatingsCompatible", Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsCompatibleResponse")]
        System.Collections.ObjectModel.Collection<double> GetCircuitBreakerProtectionRatings(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject = null, bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Name="JsonGetCircuitBreakerProtectionRatingsCompatible", Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsCompatibleResponse")]
        System.Collections.ObjectModel.Collection<double> JsonGetCircuitBreakerProtectionRatings(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, string eapJSONProject = "", bool compatible = false, string switchgearName = "", int voltage = 400);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatings", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsResponse")]
        System.Collections.ObjectModel.Collection<double> GetCircuitBreakerProtectionRatings(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatings", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsResponse")]
        System.Collections.ObjectModel.Collection<double> JsonGetCircuitBreakerProtectionRatings(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutions", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionsResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions GetCircuitBreakerSolutions(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerSolutions", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerSolutionsResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions JsonGetCircuitBreakerSolutions(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetDiscriminationResult", ReplyAction="http://tempuri.org/ICalculationService/GetDiscriminationResultResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationResult GetDiscriminationResult(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker upstreamCircuitBreaker, JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker downstreamCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetDiscriminationResult", ReplyAction="http://tempuri.org/ICalculationService/JsonGetDiscriminationResultResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationResult JsonGetDiscriminationResult(string strUpstreamCircuitBreaker, string strDownstreamCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetSwitchGearSolutions", ReplyAction="http://tempuri.org/ICalculationService/GetSwitchGearSolutionsResponse")]
        System.Collections.Generic.List<string> GetSwitchGearSolutions(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, string switchgearName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetSwitchGearSolutions", ReplyAction="http://tempuri.org/ICalculationService/JsonGetSwitchGearSolutionsResponse")]
        System.Collections.Generic.List<string> JsonGetSwitchGearSolutions(string eapJSONProject, string switchgearName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/InsertCbRangeIntoSql", ReplyAction="http://tempuri.org/ICalculationService/InsertCbRangeIntoSqlResponse")]
        string InsertCbRangeIntoSql(string cbRange, string locale);
    }
}
