namespace Welvidor.BelviLix.Electrical.EcodialService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CalculationServiceClient : System.ServiceModel.ClientBase<ICalculationService>, ICalculationService {
        
        public CalculationServiceClient() {
        }
        
        public CalculationServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CalculationServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CalculationServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CalculationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.EngineResult Calculate(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject) {
            return base.Channel.Calculate(eapProject);
        }
        
        public System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.EngineResult> CalculateAsync(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject) {
            return base.Channel.CalculateAsync(eapProject);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.EngineResult JsonCalculate(string eapJSONProject) {
            return base.Channel.JsonCalculate(eapJSONProject);
        }
        
        public System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.EngineResult> JsonCalculateAsync(string eapJSONProject) {
            return base.Channel.JsonCalculateAsync(eapJSONProject);
        }
        
        public string PrintNameFunc(string name) {
            return base.Channel.PrintNameFunc(name);
        }
        
        public System.Threading.Tasks.Task<string> PrintNameFuncAsync(string name) {
            return base.Channel.PrintNameFuncAsync(name);
        }
        
        public void StopService() {
            base.Channel.StopService();
        }
        
        public System.Threading.Tasks.Task StopServiceAsync() {
            return base.Channel.StopServiceAsync();
        }
        
        public System.IO.Stream ExportToEcodialDesktop(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject) {
            return base.Channel.ExportToEcodialDesktop(eapProject);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> ExportToEcodialDesktopAsync(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject) {
            return base.Channel.ExportToEcodialDesktopAsync(eapProject);
        }
        
        public System.IO.Stream JsonExportToEcodialDesktop(string eapProject) {
            return base.Channel.JsonExportToEcodialDesktop(eapProject);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> JsonExportToEcodialDesktopAsync(string eapProject) {
            return base.Channel.JsonExportToEcodialDesktopAsync(eapProject);
        }
        
        public System.IO.Stream ExportToEcodialReport(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject) {
            return base.Channel.ExportToEcodialReport(eapProject);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> ExportToEcodialReportAsync(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject) {
            return base.Channel.ExportToEcodialReportAsync(eapProject);
        }
        
        public System.IO.Stream jsonExportToEcodialReport(string eapProject) {
            return base.Channel.jsonExportToEcodialReport(eapProject);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> jsonExportToEcodialReportAsync(string eapProject) {
            return base.Channel.jsonExportToEcodialReportAsync(eapProject);
        }
        
        public System.IO.Stream ExportToEcodialLightViewer(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject) {
            return base.Channel.ExportToEcodialLightViewer(eapProject);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> ExportToEcodialLightViewerAsync(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject) {
            return base.Channel.ExportToEcodialLightViewerAsync(eapProject);
        }
        
        public System.IO.Stream jsonExportToEcodialLightViewer(string eapProject) {
            return base.Channel.jsonExportToEcodialLightViewer(eapProject);
        }
        
        public System.Threading.Tasks.Task<System.IO.Stream> jsonExportToEcodialLightViewerAsync(string eapProject) {
            return base.Channel.jsonExportToEcodialLightViewerAsync(eapProject);
        }
        
        public void DebugEngine() {
            base.Channel.DebugEngine();
        }
        
        public System.Threading.Tasks.Task DebugEngineAsync() {
            return base.Channel.DebugEngineAsync();
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer GetPropertyContainer(JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainerParam param) {
            return base.Channel.GetPropertyContainer(param);
        }
        
        public System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> GetPropertyContainerAsync(JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainerParam param) {
            return base.Channel.GetPropertyContainerAsync(param);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer JsonGetPropertyContainer(string param) {
            return base.Channel.JsonGetPropertyContainer(param);
        }
        
        public System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> JsonGetPropertyContainerAsync(string param) {
            return base.Channel.JsonGetPropertyContainerAsync(param);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer GetProjectParameter(JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainerParam param) {
            return base.Channel.GetProjectParameter(param);
        }
        
        public System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> GetProjectParameterAsync(JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainerParam param) {
            return base.Channel.GetProjectParameterAsync(param);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer JsonGetProjectParameter(string param) {
            return base.Channel.JsonGetProjectParameter(param);
        }
        
        public System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> JsonGetProjectParameterAsync(string param) {
            return base.Channel.JsonGetProjectParameterAsync(param);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer GetTransformerSizing(JaldeMex.EAP.FunctionalBlockBuilder.TransformerSizingParameter param) {
            return base.Channel.GetTransformerSizing(param);
        }
        
        public System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> GetTransformerSizingAsync(JaldeMex.EAP.FunctionalBlockBuilder.TransformerSizingParameter param) {
            return base.Channel.GetTransformerSizingAsync(param);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer JsonGetTransformerSizing(string param) {
            return base.Channel.JsonGetTransformerSizing(param);
        }
        
        public System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> JsonGetTransformerSizingAsync(string param) {
            return base.Channel.JsonGetTransformerSizingAsync(param);
        }
        
        public string[] GetCircuitBreakerSolutionValues(JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerSolutionConfig param) {
            return base.Channel.GetCircuitBreakerSolutionValues(param);
        }
        
        public System.Threading.Tasks.Task<string[]> GetCircuitBreakerSolutionValuesAsync(JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerSolutionConfig param) {
            return base.Channel.GetCircuitBreakerSolutionValuesAsync(param);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer GetCircuitBreakerEntireCatalogue(JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerSolutionConfig param) {
            return base.Channel.GetCircuitBreakerEntireCatalogue(param);
        }
        
        public System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.PropertyContainer> GetCircuitBreakerEntireCatalogueAsync(JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerSolutionConfig param) {
            return base.Channel.GetCircuitBreakerEntireCatalogueAsync(param);
        }
        
        public string[] GetFuseCombinationUnitSolutionValues(FuseCombinationUnitSolutionConfig param) {
            return base.Channel.GetFuseCombinationUnitSolutionValues(param);
        }
        
        public System.Threading.Tasks.Task<string[]> GetFuseCombinationUnitSolutionValuesAsync(FuseCombinationUnitSolutionConfig param) {
            return base.Channel.GetFuseCombinationUnitSolutionValuesAsync(param);
        }
        
        public string[] GetSwitchSolutionValues(SwitchSolutionConfig param) {
            return base.Channel.GetSwitchSolutionValues(param);
        }
        
        public System.Threading.Tasks.Task<string[]> GetSwitchSolutionValuesAsync(SwitchSolutionConfig param) {
            return base.Channel.GetSwitchSolutionValuesAsync(param);
        }
        
        public string[] GetSwitchRangeValues() {
            return base.Channel.GetSwitchRangeValues();
        }
        
        public System.Threading.Tasks.Task<string[]> GetSwitchRangeValuesAsync() {
            return base.Channel.GetSwitchRangeValuesAsync();
        }
        
        public bool IsEngineServiceRunning() {
            return base.Channel.IsEngineServiceRunning();
        }
        
        public System.Threading.Tasks.Task<bool> IsEngineServiceRunningAsync() {
            return base.Channel.IsEngineServiceRunningAsync();
        }
        
        public Point[] GetCurvePointsList(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCurvePointsList(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<Point[]> GetCurvePointsListAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCurvePointsListAsync(circuitBreaker);
        }
        
        public DiscriminationCB[] GetDiscriminationUpStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetDiscriminationUpStreamCb(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<DiscriminationCB[]> GetDiscriminationUpStreamCbAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetDiscriminationUpStreamCbAsync(circuitBreaker);
        }
        
        public DiscriminationCB[] GetDiscriminationDownStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetDiscriminationDownStreamCb(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<DiscriminationCB[]> GetDiscriminationDownStreamCbAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetDiscriminationDownStreamCbAsync(circuitBreaker);
        }
        
        public string[] GetCascadingUpStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCascadingUpStreamCb(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<string[]> GetCascadingUpStreamCbAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCascadingUpStreamCbAsync(circuitBreaker);
        }
        
        public string[] GetCascadingDownStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCascadingDownStreamCb(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<string[]> GetCascadingDownStreamCbAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCascadingDownStreamCbAsync(circuitBreaker);
        }
        
        public Point[] JsonGetCurvePointsList(string strCircuitBreaker) {
            return base.Channel.JsonGetCurvePointsList(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<Point[]> JsonGetCurvePointsListAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetCurvePointsListAsync(strCircuitBreaker);
        }
        
        public DiscriminationCB[] JsonGetDiscriminationUpStreamCb(string strCircuitBreaker) {
            return base.Channel.JsonGetDiscriminationUpStreamCb(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<DiscriminationCB[]> JsonGetDiscriminationUpStreamCbAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetDiscriminationUpStreamCbAsync(strCircuitBreaker);
        }
        
        public DiscriminationCB[] JsonGetDiscriminationDownStreamCb(string strCircuitBreaker) {
            return base.Channel.JsonGetDiscriminationDownStreamCb(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<DiscriminationCB[]> JsonGetDiscriminationDownStreamCbAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetDiscriminationDownStreamCbAsync(strCircuitBreaker);
        }
        
        public string[] JsonGetCascadingUpStreamCb(string strCircuitBreaker) {
            return base.Channel.JsonGetCascadingUpStreamCb(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<string[]> JsonGetCascadingUpStreamCbAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetCascadingUpStreamCbAsync(strCircuitBreaker);
        }
        
        public string[] JsonGetCascadingDownStreamCb(string strCircuitBreaker) {
            return base.Channel.JsonGetCascadingDownStreamCb(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<string[]> JsonGetCascadingDownStreamCbAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetCascadingDownStreamCbAsync(strCircuitBreaker);
        }
        
        public UsageTypes[] GetCircuitBreakerUsages() {
            return base.Channel.GetCircuitBreakerUsages();
        }
        
        public System.Threading.Tasks.Task<UsageTypes[]> GetCircuitBreakerUsagesAsync() {
            return base.Channel.GetCircuitBreakerUsagesAsync();
        }
        
        public UsageTypes[] JsonGetCircuitBreakerUsages() {
            return base.Channel.JsonGetCircuitBreakerUsages();
        }
        
        public System.Threading.Tasks.Task<UsageTypes[]> JsonGetCircuitBreakerUsagesAsync() {
            return base.Channel.JsonGetCircuitBreakerUsagesAsync();
        }
        
        public string[] GetCircuitBreakerRangesCompatible(string typeOf, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerRangesCompatible(typeOf, eapProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<string[]> GetCircuitBreakerRangesCompatibleAsync(string typeOf, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerRangesCompatibleAsync(typeOf, eapProject, compatible, switchgearName, voltage);
        }
        
        public string[] JsonGetCircuitBreakerRangesCompatible(string typeOf, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerRangesCompatible(typeOf, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerRangesCompatibleAsync(string typeOf, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerRangesCompatibleAsync(typeOf, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public string[] GetCircuitBreakerRanges(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerRanges(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<string[]> GetCircuitBreakerRangesAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerRangesAsync(circuitBreaker);
        }
        
        public string[] JsonGetCircuitBreakerRanges(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerRanges(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerRangesAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerRangesAsync(strCircuitBreaker);
        }
        
        public string[] GetCircuitBreakerBreakersCompatible(string typeOf, string range, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerBreakersCompatible(typeOf, range, eapProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<string[]> GetCircuitBreakerBreakersCompatibleAsync(string typeOf, string range, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerBreakersCompatibleAsync(typeOf, range, eapProject, compatible, switchgearName, voltage);
        }
        
        public string[] JsonGetCircuitBreakerBreakersCompatible(string typeOf, string range, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerBreakersCompatible(typeOf, range, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerBreakersCompatibleAsync(string typeOf, string range, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerBreakersCompatibleAsync(typeOf, range, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public string[] GetCircuitBreakerBreakers(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerBreakers(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<string[]> GetCircuitBreakerBreakersAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerBreakersAsync(circuitBreaker);
        }
        
        public string[] JsonGetCircuitBreakerBreakers(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerBreakers(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerBreakersAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerBreakersAsync(strCircuitBreaker);
        }
        
        public double[] GetCircuitBreakerRatingsCompatible(string typeOf, string range, string breakerDesignation, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerRatingsCompatible(typeOf, range, breakerDesignation, eapProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<double[]> GetCircuitBreakerRatingsCompatibleAsync(string typeOf, string range, string breakerDesignation, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerRatingsCompatibleAsync(typeOf, range, breakerDesignation, eapProject, compatible, switchgearName, voltage);
        }
        
        public double[] JsonGetCircuitBreakerRatingsCompatible(string typeOf, string range, string breakerDesignation, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerRatingsCompatible(typeOf, range, breakerDesignation, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<double[]> JsonGetCircuitBreakerRatingsCompatibleAsync(string typeOf, string range, string breakerDesignation, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerRatingsCompatibleAsync(typeOf, range, breakerDesignation, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public double[] GetCircuitBreakerRatings(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerRatings(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<double[]> GetCircuitBreakerRatingsAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerRatingsAsync(circuitBreaker);
        }
        
        public double[] JsonGetCircuitBreakerRatings(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerRatings(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<double[]> JsonGetCircuitBreakerRatingsAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerRatingsAsync(strCircuitBreaker);
        }
        
        public PoleTypes[] GetCircuitBreakerPolesCompatible(string typeOf, string range, string breakerDesignation, double rating, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerPolesCompatible(typeOf, range, breakerDesignation, rating, eapProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<PoleTypes[]> GetCircuitBreakerPolesCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerPolesCompatibleAsync(typeOf, range, breakerDesignation, rating, eapProject, compatible, switchgearName, voltage);
        }
        
        public PoleTypes[] JsonGetCircuitBreakerPolesCompatible(string typeOf, string range, string breakerDesignation, double rating, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerPolesCompatible(typeOf, range, breakerDesignation, rating, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<PoleTypes[]> JsonGetCircuitBreakerPolesCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerPolesCompatibleAsync(typeOf, range, breakerDesignation, rating, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public PoleTypes[] GetCircuitBreakerPoles(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerPoles(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<PoleTypes[]> GetCircuitBreakerPolesAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerPolesAsync(circuitBreaker);
        }
        
        public PoleTypes[] JsonGetCircuitBreakerPoles(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerPoles(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<PoleTypes[]> JsonGetCircuitBreakerPolesAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerPolesAsync(strCircuitBreaker);
        }
        
        public string[] GetCircuitBreakerProtectionsCompatible(string typeOf, string range, string breakerDesignation, double rating, string pole, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerProtectionsCompatible(typeOf, range, breakerDesignation, rating, pole, eapProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<string[]> GetCircuitBreakerProtectionsCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, string pole, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerProtectionsCompatibleAsync(typeOf, range, breakerDesignation, rating, pole, eapProject, compatible, switchgearName, voltage);
        }
        
        public string[] JsonGetCircuitBreakerProtectionsCompatible(string typeOf, string range, string breakerDesignation, double rating, string pole, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerProtectionsCompatible(typeOf, range, breakerDesignation, rating, pole, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerProtectionsCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, string pole, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerProtectionsCompatibleAsync(typeOf, range, breakerDesignation, rating, pole, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public string[] GetCircuitBreakerProtections(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerProtections(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<string[]> GetCircuitBreakerProtectionsAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerProtectionsAsync(circuitBreaker);
        }
        
        public string[] JsonGetCircuitBreakerProtections(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerProtections(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<string[]> JsonGetCircuitBreakerProtectionsAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerProtectionsAsync(strCircuitBreaker);
        }
        
        public double[] GetCircuitBreakerProtectionRatingsCompatible(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerProtectionRatingsCompatible(typeOf, range, breakerDesignation, rating, pole, protection, eapProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<double[]> GetCircuitBreakerProtectionRatingsCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.GetCircuitBreakerProtectionRatingsCompatibleAsync(typeOf, range, breakerDesignation, rating, pole, protection, eapProject, compatible, switchgearName, voltage);
        }
        
        public double[] JsonGetCircuitBreakerProtectionRatingsCompatible(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerProtectionRatingsCompatible(typeOf, range, breakerDesignation, rating, pole, protection, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public System.Threading.Tasks.Task<double[]> JsonGetCircuitBreakerProtectionRatingsCompatibleAsync(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, string eapJSONProject, bool compatible, string switchgearName, int voltage) {
            return base.Channel.JsonGetCircuitBreakerProtectionRatingsCompatibleAsync(typeOf, range, breakerDesignation, rating, pole, protection, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public double[] GetCircuitBreakerProtectionRatings(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerProtectionRatings(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<double[]> GetCircuitBreakerProtectionRatingsAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerProtectionRatingsAsync(circuitBreaker);
        }
        
        public double[] JsonGetCircuitBreakerProtectionRatings(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerProtectionRatings(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<double[]> JsonGetCircuitBreakerProtectionRatingsAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerProtectionRatingsAsync(strCircuitBreaker);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions GetCircuitBreakerSolutions(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerSolutions(circuitBreaker);
        }
        
        public System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions> GetCircuitBreakerSolutionsAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerSolutionsAsync(circuitBreaker);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions JsonGetCircuitBreakerSolutions(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerSolutions(strCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions> JsonGetCircuitBreakerSolutionsAsync(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerSolutionsAsync(strCircuitBreaker);
        }
        
        public DiscriminationResult GetDiscriminationResult(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker upstreamCircuitBreaker, JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker downstreamCircuitBreaker) {
            return base.Channel.GetDiscriminationResult(upstreamCircuitBreaker, downstreamCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<DiscriminationResult> GetDiscriminationResultAsync(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker upstreamCircuitBreaker, JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker downstreamCircuitBreaker) {
            return base.Channel.GetDiscriminationResultAsync(upstreamCircuitBreaker, downstreamCircuitBreaker);
        }
        
        public DiscriminationResult JsonGetDiscriminationResult(string strUpstreamCircuitBreaker, string strDownstreamCircuitBreaker) {
            return base.Channel.JsonGetDiscriminationResult(strUpstreamCircuitBreaker, strDownstreamCircuitBreaker);
        }
        
        public System.Threading.Tasks.Task<DiscriminationResult> JsonGetDiscriminationResultAsync(string strUpstreamCircuitBreaker, string strDownstreamCircuitBreaker) {
            return base.Channel.JsonGetDiscriminationResultAsync(strUpstreamCircuitBreaker, strDownstreamCircuitBreaker);
        }

        public string[] GetSwitchGearSolutions(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, string switchgearName) {
            return base.Channel.GetSwitchGearSolutions(eapProject, switchgearName);
        }
        
        public System.Threading.Tasks.Task<string[]> GetSwitchGearSolutionsAsync(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, string switchgearName) {
            return base.Channel.GetSwitchGearSolutionsAsync(eapProject, switchgearName);
        }
        
        public string[] JsonGetSwitchGearSolutions(string eapJSONProject, string switchgearName) {
            return base.Channel.JsonGetSwitchGearSolutions(eapJSONProject, switchgearName);
        }
        
        public System.Threading.Tasks.Task<string[]> JsonGetSwitchGearSolutionsAsync(string eapJSONProject, string switchgearName) {
            return base.Channel.JsonGetSwitchGearSolutionsAsync(eapJSONProject, switchgearName);
        }
        
        public string InsertCbRangeIntoSql(string cbRange, string locale) {
            return base.Channel.InsertCbRangeIntoSql(cbRange, locale);
        }
        
        public System.Threading.Tasks.Task<string> InsertCbRangeIntoSqlAsync(string cbRange, string locale) {
            return base.Channel.InsertCbRangeIntoSqlAsync(cbRange, locale);
        }
    }
}
