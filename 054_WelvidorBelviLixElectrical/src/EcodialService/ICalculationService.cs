namespace Welvidor.BelviLix.Electrical.EcodialService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EcodialService.ICalculationService")]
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
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionValues", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionValuesResponse")]
        System.Threading.Tasks.Task<string[]> GetCircuitBreakerSolutionValuesAsync(JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerEntireCatalogue", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerEntireCatalogueResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer GetCircuitBreakerEntireCatalogue(JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerEntireCatalogue", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerEntireCatalogueResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> GetCircuitBreakerEntireCatalogueAsync(JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetFuseCombinationUnitSolutionValues", ReplyAction="http://tempuri.org/ICalculationService/GetFuseCombinationUnitSolutionValuesResponse")]
        string[] GetFuseCombinationUnitSolutionValues(FuseCombinationUnitSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetFuseCombinationUnitSolutionValues", ReplyAction="http://tempuri.org/ICalculationService/GetFuseCombinationUnitSolutionValuesResponse")]
        System.Threading.Tasks.Task<string[]> GetFuseCombinationUnitSolutionValuesAsync(FuseCombinationUnitSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetSwitchSolutionValues", ReplyAction="http://tempuri.org/ICalculationService/GetSwitchSolutionValuesResponse")]
        string[] GetSwitchSolutionValues(SwitchSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetSwitchSolutionValues", ReplyAction="http://tempuri.org/ICalculationService/GetSwitchSolutionValuesResponse")]
        System.Threading.Tasks.Task<string[]> GetSwitchSolutionValuesAsync(SwitchSolutionConfig param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetSwitchRangeValues", ReplyAction="http://tempuri.org/ICalculationService/GetSwitchRangeValuesResponse")]
        string[] GetSwitchRangeValues();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetSwitchRangeValues", ReplyAction="http://tempuri.org/ICalculationService/GetSwitchRangeValuesResponse")]
        System.Threading.Tasks.Task<string[]> GetSwitchRangeValuesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/IsEngineServiceRunning", ReplyAction="http://tempuri.org/ICalculationService/IsEngineServiceRunningResponse")]
        bool IsEngineServiceRunning();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/IsEngineServiceRunning", ReplyAction="http://tempuri.org/ICalculationService/IsEngineServiceRunningResponse")]
        System.Threading.Tasks.Task<bool> IsEngineServiceRunningAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCurvePointsList", ReplyAction="http://tempuri.org/ICalculationService/GetCurvePointsListResponse")]
        Point[] GetCurvePointsList(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCurvePointsList", ReplyAction="http://tempuri.org/ICalculationService/GetCurvePointsListResponse")]
        System.Threading.Tasks.Task<Point[]> GetCurvePointsListAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetDiscriminationUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetDiscriminationUpStreamCbResponse")]
        DiscriminationCB[] GetDiscriminationUpStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetDiscriminationUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetDiscriminationUpStreamCbResponse")]
        System.Threading.Tasks.Task<DiscriminationCB[]> GetDiscriminationUpStreamCbAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetDiscriminationDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetDiscriminationDownStreamCbResponse")]
        DiscriminationCB[] GetDiscriminationDownStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetDiscriminationDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetDiscriminationDownStreamCbResponse")]
        System.Threading.Tasks.Task<DiscriminationCB[]> GetDiscriminationDownStreamCbAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCascadingUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetCascadingUpStreamCbResponse")]
        string[] GetCascadingUpStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCascadingUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetCascadingUpStreamCbResponse")]
        System.Threading.Tasks.Task<string[]> GetCascadingUpStreamCbAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCascadingDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetCascadingDownStreamCbResponse")]
        string[] GetCascadingDownStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCascadingDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/GetCascadingDownStreamCbResponse")]
        System.Threading.Tasks.Task<string[]> GetCascadingDownStreamCbAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCurvePointsList", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCurvePointsListResponse")]
        Point[] JsonGetCurvePointsList(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCurvePointsList", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCurvePointsListResponse")]
        System.Threading.Tasks.Task<Point[]> JsonGetCurvePointsListAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetDiscriminationUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetDiscriminationUpStreamCbResponse")]
        DiscriminationCB[] JsonGetDiscriminationUpStreamCb(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetDiscriminationUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetDiscriminationUpStreamCbResponse")]
        System.Threading.Tasks.Task<DiscriminationCB[]> JsonGetDiscriminationUpStreamCbAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetDiscriminationDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetDiscriminationDownStreamCbResponse")]
        DiscriminationCB[] JsonGetDiscriminationDownStreamCb(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetDiscriminationDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetDiscriminationDownStreamCbResponse")]
        System.Threading.Tasks.Task<DiscriminationCB[]> JsonGetDiscriminationDownStreamCbAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCascadingUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCascadingUpStreamCbResponse")]
        string[] JsonGetCascadingUpStreamCb(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCascadingUpStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCascadingUpStreamCbResponse")]
        System.Threading.Tasks.Task<string[]> JsonGetCascadingUpStreamCbAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCascadingDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCascadingDownStreamCbResponse")]
        string[] JsonGetCascadingDownStreamCb(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCascadingDownStreamCb", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCascadingDownStreamCbResponse")]
        System.Threading.Tasks.Task<string[]> JsonGetCascadingDownStreamCbAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerUsages", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerUsagesResponse")]
        UsageTypes[] GetCircuitBreakerUsages();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerUsages", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerUsagesResponse")]
        System.Threading.Tasks.Task<UsageTypes[]> GetCircuitBreakerUsagesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerUsages", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerUsagesResponse")]
        UsageTypes[] JsonGetCircuitBreakerUsages();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerUsages", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerUsagesResponse")]
        System.Threading.Tasks.Task<UsageTypes[]> JsonGetCircuitBreakerUsagesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRangesCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRangesCompatibleResponse")]
        string[] GetCircuitBreakerRangesCompatible(string typeOf, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRangesCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRangesCompatibleResponse")]
        System.Threading.Tasks.Task<string[]> GetCircuitBreakerRangesCompatibleAsync(string typeOf, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesCompatibleResponse")]
        string[] JsonGetCircuitBreakerRangesCompatible(string typeOf, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesCompatibleResponse")]
        System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerRangesCompatibleAsync(string typeOf, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRanges", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRangesResponse")]
        string[] GetCircuitBreakerRanges(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRanges", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRangesResponse")]
        System.Threading.Tasks.Task<string[]> GetCircuitBreakerRangesAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRanges", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesResponse")]
        string[] JsonGetCircuitBreakerRanges(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRanges", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRangesResponse")]
        System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerRangesAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersCompatibleResponse")]
        string[] GetCircuitBreakerBreakersCompatible(string typeOf, string range, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersCompatibleResponse")]
        System.Threading.Tasks.Task<string[]> GetCircuitBreakerBreakersCompatibleAsync(string typeOf, string range, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersCompatibleResponse" +
            "")]
        string[] JsonGetCircuitBreakerBreakersCompatible(string typeOf, string range, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersCompatibleResponse" +
            "")]
        System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerBreakersCompatibleAsync(string typeOf, string range, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakers", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersResponse")]
        string[] GetCircuitBreakerBreakers(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakers", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerBreakersResponse")]
        System.Threading.Tasks.Task<string[]> GetCircuitBreakerBreakersAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakers", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersResponse")]
        string[] JsonGetCircuitBreakerBreakers(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakers", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerBreakersResponse")]
        System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerBreakersAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsCompatibleResponse")]
        double[] GetCircuitBreakerRatingsCompatible(string typeOf, string range, string breakerDesignation, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsCompatibleResponse")]
        System.Threading.Tasks.Task<double[]> GetCircuitBreakerRatingsCompatibleAsync(string typeOf, string range, string breakerDesignation, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsCompatibleResponse" +
            "")]
        double[] JsonGetCircuitBreakerRatingsCompatible(string typeOf, string range, string breakerDesignation, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsCompatibleResponse" +
            "")]
        System.Threading.Tasks.Task<double[]> JsonGetCircuitBreakerRatingsCompatibleAsync(string typeOf, string range, string breakerDesignation, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRatings", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsResponse")]
        double[] GetCircuitBreakerRatings(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerRatings", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerRatingsResponse")]
        System.Threading.Tasks.Task<double[]> GetCircuitBreakerRatingsAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatings", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsResponse")]
        double[] JsonGetCircuitBreakerRatings(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatings", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerRatingsResponse")]
        System.Threading.Tasks.Task<double[]> JsonGetCircuitBreakerRatingsAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerPolesCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerPolesCompatibleResponse")]
        PoleTypes[] GetCircuitBreakerPolesCompatible(string typeOf, string range, string breakerDesignation, double rating, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerPolesCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerPolesCompatibleResponse")]
        System.Threading.Tasks.Task<PoleTypes[]> GetCircuitBreakerPolesCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesCompatibleResponse")]
        PoleTypes[] JsonGetCircuitBreakerPolesCompatible(string typeOf, string range, string breakerDesignation, double rating, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesCompatibleResponse")]
        System.Threading.Tasks.Task<PoleTypes[]> JsonGetCircuitBreakerPolesCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerPoles", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerPolesResponse")]
        PoleTypes[] GetCircuitBreakerPoles(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerPoles", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerPolesResponse")]
        System.Threading.Tasks.Task<PoleTypes[]> GetCircuitBreakerPolesAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPoles", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesResponse")]
        PoleTypes[] JsonGetCircuitBreakerPoles(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPoles", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerPolesResponse")]
        System.Threading.Tasks.Task<PoleTypes[]> JsonGetCircuitBreakerPolesAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsCompatibleResponse")]
        string[] GetCircuitBreakerProtectionsCompatible(string typeOf, string range, string breakerDesignation, double rating, string pole, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsCompatibleResponse")]
        System.Threading.Tasks.Task<string[]> GetCircuitBreakerProtectionsCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, string pole, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsCompatibleResp" +
            "onse")]
        string[] JsonGetCircuitBreakerProtectionsCompatible(string typeOf, string range, string breakerDesignation, double rating, string pole, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsCompatibleResp" +
            "onse")]
        System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerProtectionsCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, string pole, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtections", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsResponse")]
        string[] GetCircuitBreakerProtections(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtections", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionsResponse")]
        System.Threading.Tasks.Task<string[]> GetCircuitBreakerProtectionsAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtections", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsResponse")]
        string[] JsonGetCircuitBreakerProtections(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtections", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionsResponse")]
        System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerProtectionsAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsCompatibleRe" +
            "sponse")]
        double[] GetCircuitBreakerProtectionRatingsCompatible(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsCompatibleRe" +
            "sponse")]
        System.Threading.Tasks.Task<double[]> GetCircuitBreakerProtectionRatingsCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsCompatibleRe" +
            "sponse")]
        double[] JsonGetCircuitBreakerProtectionRatingsCompatible(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsCompatible", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsCompatibleRe" +
            "sponse")]
        System.Threading.Tasks.Task<double[]> JsonGetCircuitBreakerProtectionRatingsCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, string eapJSONProject, bool compatible, string switchgearName, int voltage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatings", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsResponse")]
        double[] GetCircuitBreakerProtectionRatings(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatings", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerProtectionRatingsResponse")]
        System.Threading.Tasks.Task<double[]> GetCircuitBreakerProtectionRatingsAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatings", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsResponse" +
            "")]
        double[] JsonGetCircuitBreakerProtectionRatings(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatings", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerProtectionRatingsResponse" +
            "")]
        System.Threading.Tasks.Task<double[]> JsonGetCircuitBreakerProtectionRatingsAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutions", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionsResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions GetCircuitBreakerSolutions(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutions", ReplyAction="http://tempuri.org/ICalculationService/GetCircuitBreakerSolutionsResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions> GetCircuitBreakerSolutionsAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerSolutions", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerSolutionsResponse")]
        JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions JsonGetCircuitBreakerSolutions(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerSolutions", ReplyAction="http://tempuri.org/ICalculationService/JsonGetCircuitBreakerSolutionsResponse")]
        System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions> JsonGetCircuitBreakerSolutionsAsync(string strCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetDiscriminationResult", ReplyAction="http://tempuri.org/ICalculationService/GetDiscriminationResultResponse")]
        DiscriminationResult GetDiscriminationResult(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker upstreamCircuitBreaker, JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker downstreamCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetDiscriminationResult", ReplyAction="http://tempuri.org/ICalculationService/GetDiscriminationResultResponse")]
        System.Threading.Tasks.Task<DiscriminationResult> GetDiscriminationResultAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker upstreamCircuitBreaker, JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker downstreamCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetDiscriminationResult", ReplyAction="http://tempuri.org/ICalculationService/JsonGetDiscriminationResultResponse")]
        DiscriminationResult JsonGetDiscriminationResult(string strUpstreamCircuitBreaker, string strDownstreamCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetDiscriminationResult", ReplyAction="http://tempuri.org/ICalculationService/JsonGetDiscriminationResultResponse")]
        System.Threading.Tasks.Task<DiscriminationResult> JsonGetDiscriminationResultAsync(string strUpstreamCircuitBreaker, string strDownstreamCircuitBreaker);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetSwitchGearSolutions", ReplyAction="http://tempuri.org/ICalculationService/GetSwitchGearSolutionsResponse")]
        string[] GetSwitchGearSolutions(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, string switchgearName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/GetSwitchGearSolutions", ReplyAction="http://tempuri.org/ICalculationService/GetSwitchGearSolutionsResponse")]
        System.Threading.Tasks.Task<string[]> GetSwitchGearSolutionsAsync(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, string switchgearName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetSwitchGearSolutions", ReplyAction="http://tempuri.org/ICalculationService/JsonGetSwitchGearSolutionsResponse")]
        string[] JsonGetSwitchGearSolutions(string eapJSONProject, string switchgearName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/JsonGetSwitchGearSolutions", ReplyAction="http://tempuri.org/ICalculationService/JsonGetSwitchGearSolutionsResponse")]
        System.Threading.Tasks.Task<string[]> JsonGetSwitchGearSolutionsAsync(string eapJSONProject, string switchgearName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/InsertCbRangeIntoSql", ReplyAction="http://tempuri.org/ICalculationService/InsertCbRangeIntoSqlResponse")]
        string InsertCbRangeIntoSql(string cbRange, string locale);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICalculationService/InsertCbRangeIntoSql", ReplyAction="http://tempuri.org/ICalculationService/InsertCbRangeIntoSqlResponse")]
        System.Threading.Tasks.Task<string> InsertCbRangeIntoSqlAsync(string cbRange, string locale);
    }
}
