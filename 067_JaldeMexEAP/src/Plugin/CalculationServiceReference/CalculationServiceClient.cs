namespace JaldeMex.EAP.Plugin.CalculationServiceReference {
    using System.Threading.Tasks;
    using System.Drawing;
    using System.Collections.ObjectModel;
    using System.Windows;
    using JaldeMex.CustomerSoftware.SRP.CurveAccessor;
    
    
    /// <summary>
    /// The service provides principal functionality of EAP features: - Calculation of an EAP project. - Export of different types. - Retrieve the property container of the requested items.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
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
        
        public string[] GetFuseCombinationUnitSolutionValues(JaldeMex.EAP.FunctionalBlockBuilder.FuseCombinationUnitSolutionConfig param) {
            return base.Channel.GetFuseCombinationUnitSolutionValues(param);
        }
        
        public string[] GetSwitchSolutionValues(JaldeMex.EAP.FunctionalBlockBuilder.SwitchSolutionConfig param) {
            return base.Channel.GetSwitchSolutionValues(param);
        }
        
        public string[] GetSwitchRangeValues() {
            return base.Channel.GetSwitchRangeValues();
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
        
        public bool IsEngineServiceRunning() {
            return base.Channel.IsEngineServiceRunning();
        }
        
        public System.Threading.Tasks.Task<bool> IsEngineServiceRunningAsync() {
            return base.Channel.IsEngineServiceRunningAsync();
        }
        
        public System.Collections.Generic.List<System.Windows.Point> GetCurvePointsList(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCurvePointsList(circuitBreaker);
        }
        
        public System.Collections.Generic.List<JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationCB> GetDiscriminationUpStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetDiscriminationUpStreamCb(circuitBreaker);
        }
        
        public System.Collections.Generic.List<JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationCB> GetDiscriminationDownStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetDiscriminationDownStreamCb(circuitBreaker);
        }
        
        public System.Collections.Generic.List<string> GetCascadingUpStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCascadingUpStreamCb(circuitBreaker);
        }
        
        public System.Collections.Generic.List<string> GetCascadingDownStreamCb(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCascadingDownStreamCb(circuitBreaker);
        }
        
        public System.Collections.Generic.List<System.Windows.Point> JsonGetCurvePointsList(string strCircuitBreaker) {
            return base.Channel.JsonGetCurvePointsList(strCircuitBreaker);
        }
        
        public System.Collections.Generic.List<JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationCB> JsonGetDiscriminationUpStreamCb(string strCircuitBreaker) {
            return base.Channel.JsonGetDiscriminationUpStreamCb(strCircuitBreaker);
        }
        
        public System.Collections.Generic.List<JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationCB> JsonGetDiscriminationDownStreamCb(string strCircuitBreaker) {
            return base.Channel.JsonGetDiscriminationDownStreamCb(strCircuitBreaker);
        }
        
        public System.Collections.Generic.List<string> JsonGetCascadingUpStreamCb(string strCircuitBreaker) {
            return base.Channel.JsonGetCascadingUpStreamCb(strCircuitBreaker);
        }
        
        public System.Collections.Generic.List<string> JsonGetCascadingDownStreamCb(string strCircuitBreaker) {
            return base.Channel.JsonGetCascadingDownStreamCb(strCircuitBreaker);
        }
        
        public Collection<UsageTypes> GetCircuitBreakerUsages() {
            return base.Channel.GetCircuitBreakerUsages();
        }
        
        public Collection<UsageTypes> JsonGetCircuitBreakerUsages() {
            return base.Channel.JsonGetCircuitBreakerUsages();
        }
        
        public Collection<string> GetCircuitBreakerRanges(string typeOf, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject=null, bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.GetCircuitBreakerRanges(typeOf, eapProject, compatible, switchgearName, voltage);
        }
        
        public Collection<string> JsonGetCircuitBreakerRanges(string typeOf, string eapJSONProject="", bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.JsonGetCircuitBreakerRanges(typeOf, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public Collection<string> GetCircuitBreakerRanges(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerRanges(circuitBreaker);
        }
        
        public Collection<string> JsonGetCircuitBreakerRanges(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerRanges(strCircuitBreaker);
        }
        
        public Collection<string> GetCircuitBreakerBreakers(string typeOf, string range, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject=null, bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.GetCircuitBreakerBreakers(typeOf, range, eapProject, compatible, switchgearName, voltage);
        }
        
        public Collection<string> JsonGetCircuitBreakerBreakers(string typeOf, string range, string eapJSONProject="", bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.JsonGetCircuitBreakerBreakers(typeOf, range, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public Collection<string> GetCircuitBreakerBreakers(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerBreakers(circuitBreaker);
        }
        
        public Collection<string> JsonGetCircuitBreakerBreakers(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerBreakers(strCircuitBreaker);
        }
        
        public Collection<double> GetCircuitBreakerRatings(string typeOf, string range, string breakerDesignation, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject=null, bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.GetCircuitBreakerRatings(typeOf, range, breakerDesignation, eapProject, compatible, switchgearName, voltage);
        }
        
        public Collection<double> JsonGetCircuitBreakerRatings(string typeOf, string range, string breakerDesignation, string eapJSONProject="", bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.JsonGetCircuitBreakerRatings(typeOf, range, breakerDesignation, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public Collection<double> GetCircuitBreakerRatings(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerRatings(circuitBreaker);
        }
        
        public Collection<double> JsonGetCircuitBreakerRatings(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerRatings(strCircuitBreaker);
        }
        
        public Collection<PoleTypes> GetCircuitBreakerPoles(string typeOf, string range, string breakerDesignation, double rating, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject=null, bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.GetCircuitBreakerPoles(typeOf, range, breakerDesignation, rating, eapProject, compatible, switchgearName, voltage);
        }
        
        public Collection<PoleTypes> JsonGetCircuitBreakerPoles(string typeOf, string range, string breakerDesignation, double rating, string eapJSONProject="", bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.JsonGetCircuitBreakerPoles(typeOf, range, breakerDesignation, rating, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public Collection<PoleTypes> GetCircuitBreakerPoles(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerPoles(circuitBreaker);
        }
        
        public Collection<PoleTypes> JsonGetCircuitBreakerPoles(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerPoles(strCircuitBreaker);
        }
        
        public Collection<string> GetCircuitBreakerProtections(string typeOf, string range, string breakerDesignation, double rating, string pole, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject=null, bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.GetCircuitBreakerProtections(typeOf, range, breakerDesignation, rating, pole, eapProject, compatible, switchgearName, voltage);
        }
        
        public Collection<string> JsonGetCircuitBreakerProtections(string typeOf, string range, string breakerDesignation, double rating, string pole, string eapJSONProject="", bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.JsonGetCircuitBreakerProtections(typeOf, range, breakerDesignation, rating, pole, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public Collection<string> GetCircuitBreakerProtections(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerProtections(circuitBreaker);
        }
        
        public Collection<string> JsonGetCircuitBreakerProtections(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerProtections(strCircuitBreaker);
        }
        
        public Collection<double> GetCircuitBreakerProtectionRatings(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject=null, bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.GetCircuitBreakerProtectionRatings(typeOf, range, breakerDesignation, rating, pole, protection, eapProject, compatible, switchgearName, voltage);
        }
        
        public Collection<double> JsonGetCircuitBreakerProtectionRatings(string typeOf, string range, string breakerDesignation, double rating, string pole, string protection, string eapJSONProject="", bool compatible=false, string switchgearName="", int voltage=400) {
            return base.Channel.JsonGetCircuitBreakerProtectionRatings(typeOf, range, breakerDesignation, rating, pole, protection, eapJSONProject, compatible, switchgearName, voltage);
        }
        
        public Collection<double> GetCircuitBreakerProtectionRatings(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerProtectionRatings(circuitBreaker);
        }
        
        public Collection<double> JsonGetCircuitBreakerProtectionRatings(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerProtectionRatings(strCircuitBreaker);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions GetCircuitBreakerSolutions(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker circuitBreaker) {
            return base.Channel.GetCircuitBreakerSolutions(circuitBreaker);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.CircuitBreakerCurveSolutions JsonGetCircuitBreakerSolutions(string strCircuitBreaker) {
            return base.Channel.JsonGetCircuitBreakerSolutions(strCircuitBreaker);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationResult GetDiscriminationResult(JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker upstreamCircuitBreaker, JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker downstreamCircuitBreaker) {
            return base.Channel.GetDiscriminationResult(upstreamCircuitBreaker, downstreamCircuitBreaker);
        }
        
        public JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationResult JsonGetDiscriminationResult(string strUpstreamCircuitBreaker, string strDownstreamCircuitBreaker) {
            return base.Channel.JsonGetDiscriminationResult(strUpstreamCircuitBreaker, strDownstreamCircuitBreaker);
        }
        
        public System.Collections.Generic.List<string> GetSwitchGearSolutions(JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject eapProject, string switchgearName) {
            return base.Channel.GetSwitchGearSolutions(eapProject, switchgearName);
        }
        
        public System.Collections.Generic.List<string> JsonGetSwitchGearSolutions(string eapJSONProject, string switchgearName) {
            return base.Channel.JsonGetSwitchGearSolutions(eapJSONProject, switchgearName);
        }
        
        public string InsertCbRangeIntoSql(string cbRange, string locale) {
            return base.Channel.InsertCbRangeIntoSql(cbRange, locale);
        }
    }
}
