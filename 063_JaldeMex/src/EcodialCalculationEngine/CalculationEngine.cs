/*
 * Turns an input project description into a kernel electrical network, runs sizing and selectivity
 * on it, and reports the kernel's messages as defects. It also answers catalogue questions about
 * circuit breakers: ranges, breakers, ratings, poles, protections, curves and discrimination. The
 * internal Calculate creates a new kernel project and subscribes to block-added events so
 * AddFuncBlock can pick up each new block from the shared `blocks` list. It then adds every
 * busbar, its sources and, recursively, its downstream blocks before launching the calculation and
 * selectivity use cases. Public entry points set the thread culture and the process-wide
 * regulation area first. The "compatible" query overloads rerun the whole calculation, while the
 * other overloads open a curve-manager session.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Linq;
using System.Net;
using System.Threading;
using System.Globalization;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.CalculationEngine;
using JaldeMex.EAP.CalculationEngine.Export;
using JaldeMex.CustomerSoftware.Kernel.Controller;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.Events;
using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions;
using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral;
using JaldeMex.CustomerSoftware.Kernel.Notifying;
using JaldeMex.CustomerSoftware.Kernel.ElectricalResources.Neutral.Utilities;
using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.FunctionalBlocks;
using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation;
using JaldeMex.Kernel.ExportNeutralFile;
using JaldeMex.CustomerSoftware.Kernel.ExportRapsodie;
using JaldeMex.SRP.Discrimination;
using JaldeMex.CustomerSoftware.SRP.CurveAccessor;
using ElectricalProject = JaldeMex.EAP.FunctionalBlockBuilder.ElectricalProject;
using NetCircuitBreaker = JaldeMex.EAP.FunctionalBlockBuilder.NetCircuitBreaker;
using NetCircuitBreakerComponent = JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.NetCircuitBreaker;
using NetFuseCombinationUnit = JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.NetFuseCombinationUnit;
using DiscriminationCB = JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationCB;
using DiscriminationResult = JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationResult;
using SwitchgearSolution = JaldeMex.CustomerSoftware.SRP.CurveAccessor.SwitchgearSolution;

namespace EcodialCalculationEngine
{
    /// <summary>
    /// Holds no state between calls apart from the `blocks` list and the property filler. Every
    /// public method that needs a calculated network builds its own KernelController, so separate
    /// calls do not share a kernel project.
    /// </summary>
    public class CalculationEngine
    {
        /// <summary>
        /// Filled by FunctionalBlocks_FunctionalBlockAdded while Calculate is subscribed, and read
        /// by AddFuncBlock through its last item. No member of this class removes entries, so the
        /// list keeps growing with each calculation run on the same instance. Only its last element
        /// is ever read.
        /// </summary>
        private readonly List<FunctionalBlock> blocks = new List<FunctionalBlock>();
        /// <summary>
        /// Shared by every calculation on this instance. It copies project parameters into the
        /// controller and copies each bunch's properties onto the kernel block created for it.
        /// </summary>
        private readonly PropertyFiller _propFiller = new PropertyFiller();

        /// <summary>
        /// Nothing to set up here; both fields are initialised where they are declared.
        /// </summary>
        public CalculationEngine()
        {

        }

        /// <summary>
        /// Creates a kernel block through the add-block use case and returns it. The use case
        /// returns nothing itself, so the new block is taken as the last entry appended to `blocks`
        /// by the event handler. The handler must therefore be subscribed when this runs. Otherwise
        /// the method hands back an older block, or throws ArgumentOutOfRangeException when the
        /// list is empty.
        /// </summary>
        private FunctionalBlock AddFuncBlock(KernelController kc, FunctionalBunchTypeEnumeration fbType)
        {
            var useCase = (UseCaseElectricalNetworkAddFunctionalBlock)kc.GetUseCase(KernelUseCaseTypeEnumeration.ElectricalNetworkAddFunctionalBlock);
            // The cast converts by underlying numeric value, so each
            // FunctionalBunchTypeEnumeration member has to share its number with the matching
            // FunctionalBlockTypeEnumeration member.
            useCase.LaunchUseCase((FunctionalBlockTypeEnumeration)fbType);
            return blocks[blocks.Count - 1];
        }

        /// <summary>
        /// Joins the given terminal of the first block to the given terminal of the second through
        /// the kernel's connect use case. Callers pass the upstream block first: a source's output
        /// to a busbar, a busbar to a load's input, and an interconnection's output to the next
        /// busbar.
        /// </summary>
        private void ConnectFuncBlock(KernelController kc, FunctionalBlock fromFB, TerminalType fromTermType, FunctionalBlock toFB, TerminalType toTermType)
        {
            var uc = (UseCaseElectricalNetworkConnectComponents)kc.GetUseCase(KernelUseCaseTypeEnumeration.ElectricalNetworkConnectComponent);
            uc.LaunchUseCase(fromFB, fromTermType, toFB, toTermType);
        }

        /// <summary>
        /// Deletes the '|'-prefixed handle pieces from a message text. The loop runs once for each
        /// '|' in the original text. Replace removes every occurrence of the found piece at once,
        /// so that count is only an upper bound, and later passes work on text that is already
        /// shorter.
        /// </summary>
        private string RemoveHandle(string msg)
        {
            var rtn = msg;

            var occurences = msg.Count(x => x == '|');
            for (var i = 0; i < occurences; i++)
            {
                // ExtendedProps.After and Before pick out the piece after a '|' and before a
                // following space. That piece, together with its leading '|', is what the next
                // line removes.
                var handle = ExtendedProps.Before(ExtendedProps.After(rtn, "|"), " ");
                rtn = rtn.Replace("|" + handle, "");
            }

            return rtn;
        }

        /// <summary>
        /// Converts one kernel message into a NetworkDefect, filling in component, handle,
        /// criticality, text and type. Selectivity messages and calculation messages both pass
        /// through here, so the duplicate check in Calculate compares values produced the same way.
        /// </summary>
        private NetworkDefect ConstructDefect(KernelController kc, LocalizedMessage msg)
        {
            NetworkDefect defect = new NetworkDefect();
            // Only messages tied to a sized component get a component name and handle. For other
            // messages those two fields keep whatever NetworkDefect sets by default.
            if (msg.SizedElectricalNetworkComponentID != Guid.Empty)
            {
                // Looks up the component in the current network by the message's id and reads its
                // Name value. That value is split at '|' on the next two lines: the text before it
                // becomes Component and the text after it becomes Handle.
                var name = ((ElectricalPropertyTyped<string>)((NetworkItem)((ComponentsGroup)kc.CurrentProject.CurrentElectricalNetwork).ElectricalComponents[msg.SizedElectricalNetworkComponentID]).Name).Value;
                defect.Component = ExtendedProps.Before(name, "|");
                defect.Handle = ExtendedProps.After(name, "|");
            }
            // Stays None for any criticity other than the three handled below.
            defect.Criticality = CriticalityEnumeration.None;
            switch (msg.Criticity)
            {
                case MessageCriticity.Error:
                    defect.Criticality = CriticalityEnumeration.Error;
                    break;
                case MessageCriticity.Information:
                    defect.Criticality = CriticalityEnumeration.Information;
                    break;
                case MessageCriticity.Warning:
                    defect.Criticality = CriticalityEnumeration.Warning;
                    break;
            }
            defect.Message = msg.Text.ToString();
            // Network is the default, and it is kept for every message type other than the three
            // listed in the switch.
            defect.Type = TypeEnumeration.Network;
            switch (msg.MessageType)
            {
                case MessageType.Panelboard:
                    defect.Type = TypeEnumeration.Panel;
                    break;
                case MessageType.Network:
                    defect.Type = TypeEnumeration.Network;
                    break;
                case MessageType.Switchboard:
                    defect.Type = TypeEnumeration.Switchboard;
                    // Switchboard texts carry handle markers after '|'. These are stripped so that
                    // only readable text reaches the defect.
                    defect.Message = RemoveHandle(defect.Message);
                    break;
            }

            return defect;
        }

        private void SetCultureandRegulationArea(string language, string regulationArea)
        {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
            ElectricalResourcesResources.Instance.IsRegulationAreaSupported = true;
            ElectricalResourcesResources.Instance.RegulationAreaSetting = regulationArea;
        }

        /// <summary>
        /// Recursively adds everything fed by a busbar. Each downstream bunch becomes a block, gets
        /// its properties and is connected from the busbar output to its own input. An
        /// interconnection bunch leads on to a further busbar, which is built and expanded the same
        /// way. The recursion is as deep as the chain of interconnections.
        /// </summary>
        private void AddDownStream(ref KernelController kc, DistributionBunch db, FunctionalBlock busbar, bool bAddHandleFlag)
        {
            foreach (var fb in db.Downstream)
            {
                var cfb = AddFuncBlock(kc, fb.BlockType);
                // Properties are filled before the block is connected, matching the order used for
                // the busbar and sources in Calculate.
                _propFiller.Fill(kc, fb, cfb, bAddHandleFlag);

                ConnectFuncBlock(kc, busbar, TerminalType.TerminalBusbarO1, cfb, TerminalType.TerminalInO1);

                // Only interconnections continue the tree. Any other downstream bunch is a leaf
                // whose own Downstream is not visited.
                if (fb is InterConnectionBunch)
                {
                    // An interconnection must lead to exactly one DistributionBunch. A null list,
                    // zero or several entries, or a first entry of another type all stop the whole
                    // build with a GenericException.
                    if (!(fb.Downstream != null && fb.Downstream.Count == 1 && fb.Downstream[0] is DistributionBunch))
                    {
                        throw new GenericException("Interconnection block is not connected to downstream");
                    }

                    var itemp = fb.Downstream[0] as DistributionBunch;
                    // The busbar behind the interconnection gets its own block, so its loads
                    // attach to it rather than to the upstream busbar.
                    var temp = AddFuncBlock(kc, itemp.BlockType);
                    _propFiller.Fill(kc, itemp, temp, bAddHandleFlag);

                    // The interconnection's output feeds the new busbar's busbar terminal, in the
                    // same way a source feeds the top busbar.
                    ConnectFuncBlock(kc, cfb, TerminalType.TerminalOutO1, temp, TerminalType.TerminalBusbarO1);

                    // Recursion with the new busbar as parent. A chain of busbar, interconnection,
                    // busbar, interconnection, busbar goes two calls deep.
                    AddDownStream(ref kc, itemp, temp, bAddHandleFlag);
                }
            }
        }

        /// <summary>
        /// Registers a source block under its bunch identifier and then links it to any parallel
        /// partner that is already registered. Bunches that are not sources, or null bunches, are
        /// ignored.
        /// </summary>
        private void AddParallelConnection(DistributionBunch busbarbunch, FunctionalBunch fbunch, FunctionalBlock fblock, ref Dictionary<Guid, FunctionalBlock> sourceFunctionBlockList)
        {
            //Entering Data in Source block data
            if (fbunch != null && fbunch is SourceBunch)
            {
                SourceBunch sbunch = fbunch as SourceBunch;

                // Registration comes before linking so that the pair checks below can find this
                // source. Dictionary.Add throws ArgumentException if two sources on the same
                // busbar share an identifier.
                sourceFunctionBlockList.Add(sbunch.FunctionBunchIdentifier, fblock);

                SourceBunchParallelConnection(busbarbunch, sbunch, fblock, ref sourceFunctionBlockList);
            }
        }

        /// <summary>
        /// Applies the busbar's mapping from a source to the sources running in parallel with it. A
        /// link is made only once both members of a pair have blocks. Example with sources A then
        /// B, where A maps to [B]: when A arrives, B is not yet registered and is skipped. When B
        /// arrives, B equals the current source, so A's ParentManager gets B's block. If B also
        /// maps to [A], that entry links A's block into B's manager at the same moment.
        /// </summary>
        private void SourceBunchParallelConnection(DistributionBunch busbarbunch, SourceBunch sourcebunch, FunctionalBlock fblock, ref Dictionary<Guid, FunctionalBlock> sourceFunctionBlockList)
        {
            // A busbar with no parallel mapping needs no synchronisation, so every source on it
            // returns here.
            if (busbarbunch.ParallelSourceBunchMappingEngine.Count == 0)
                return;
            // The explicit enumerator sits in a using block, so it is disposed even if the loop
            // body throws.
            using (var itr = busbarbunch.ParallelSourceBunchMappingEngine.Keys.GetEnumerator())
            {
                while (itr.MoveNext())
                {
                    Guid identifier = itr.Current;

                    // Find returns null when no upstream bunch has this key. The type test just
                    // below treats null as "not a source" and skips it.
                    FunctionalBunch sourceFunctionalBunch = busbarbunch.Upstream.Find(x => x.FunctionBunchIdentifier == identifier);
                    if (sourceFunctionalBunch is SourceBunch == false)
                    {
                        continue;
                    }

                    // The key's own source has not been built yet. The pair will be handled when
                    // the later of the two arrives.
                    if (sourceFunctionBlockList.ContainsKey(sourceFunctionalBunch.FunctionBunchIdentifier) == false)
                    {
                        continue;
                    }

                    var parallelSourceBunchList = busbarbunch.ParallelSourceBunchMappingEngine[identifier];

                    foreach (var parallelSourceBunch in parallelSourceBunchList)
                    {
                        // The partner has no block yet, so this pair waits for the partner's turn.
                        if (sourceFunctionBlockList.ContainsKey(parallelSourceBunch.FunctionBunchIdentifier) == false)
                        {
                            continue;
                        }

                        // The source just added is the partner, so it joins the synchronised set
                        // managed by the key source's block.
                        if (parallelSourceBunch.FunctionBunchIdentifier == sourcebunch.FunctionBunchIdentifier)
                        {
                            var sb = sourceFunctionBlockList[sourceFunctionalBunch.FunctionBunchIdentifier] as SourceBlock;
                            var sf = fblock as SourceBlock;
                            sb.ParentManager.AddSynchronizedFunctionalBlock(sf);
                        }
                        else if (sourceFunctionalBunch.FunctionBunchIdentifier == sourcebunch.FunctionBunchIdentifier)
                        {
                            var sf = fblock as SourceBlock;
                            var sb = sourceFunctionBlockList[parallelSourceBunch.FunctionBunchIdentifier] as SourceBlock;
                            sf.ParentManager.AddSynchronizedFunctionalBlock(sb);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the whole kernel network for the project on kc and calculates it. The UI culture
        /// comes from the language's LCID and the formatting culture from CreateSpecificCulture on
        /// its name. The NewProject use case gives a fresh project before anything is added. After
        /// building, sizing runs with topology, compensation, cumulated voltage drop, switch sizing
        /// and filiation checks enabled, followed by selectivity. Their messages are merged into
        /// one defect list.
        /// </summary>
        internal EngineResult Calculate(ref KernelController kc, ElectricalProject eapProject)
        {
            var result = new EngineResult();
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(eapProject.Language.LCID);
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(eapProject.Language.Name);
            var uc = kc.GetUseCase(KernelUseCaseTypeEnumeration.NewProject) as UseCaseNewProject;
            uc.LaunchUseCase();
            // The network carries the project's name, as the report export sets it, for the neutral file's project.
            kc.CurrentProject.CurrentElectricalNetwork.Name.DisplayedValue = eapProject.Settings?.ProjectName;

            // Runs once the new project exists, since the line above already writes into
            // kc.CurrentProject. All blocks are added after this step.
            _propFiller.TransProjParams(eapProject.Parameters, kc);

            ((NetGroup)kc.CurrentProject.CurrentElectricalNetwork).FunctionalBlocks.FunctionalBlockAdded += FunctionalBlocks_FunctionalBlockAdded;

            // Each network entry is a busbar bunch with its sources upstream and its loads
            // downstream. The handler subscribed just above feeds `blocks` for AddFuncBlock during
            // this whole loop. It is detached right after, so later use cases do not add to the
            // list.
            foreach (var fb in eapProject.Networks)
            {
                // A busbar without any source, or without any load, aborts the whole calculation
                // with an exception rather than producing a defect.
                if (fb.Upstream.Count <= 0)
                {
                    throw new GenericException("No source block to calculate");
                }

                if (fb.Downstream.Count <= 0)
                {
                    throw new GenericException("No load block to calculate");
                }

                // The busbar block is created first so that each source and load below has
                // something to connect to.
                var cfb = AddFuncBlock(kc, fb.BlockType);
                _propFiller.Fill(kc, fb, cfb, eapProject.AddHandleFlag);

                // Each busbar has its own registry, so parallel source links are only formed
                // between sources of the same busbar.
                var sourceBlockDict = new Dictionary<Guid, FunctionalBlock>();
                foreach (var sb in fb.Upstream)
                {
                    var pfb = AddFuncBlock(kc, sb.BlockType);
                    _propFiller.Fill(kc, sb, pfb, eapProject.AddHandleFlag);

                    // Called before the connection so that the parallel pairing sees this source
                    // registered in the busbar's dictionary.
                    AddParallelConnection(fb, sb, pfb, ref sourceBlockDict);

                    // The source output feeds the busbar's busbar terminal. Every source of this
                    // busbar is wired the same way.
                    ConnectFuncBlock(kc, pfb, TerminalType.TerminalOutO1, cfb, TerminalType.TerminalBusbarO1);
                }

                AddDownStream(ref kc, fb, cfb, eapProject.AddHandleFlag);
            }
            ((NetGroup)kc.CurrentProject.CurrentElectricalNetwork).FunctionalBlocks.FunctionalBlockAdded -= FunctionalBlocks_FunctionalBlockAdded;

            // The calculation use case is configured through a fresh CalculationFunctionnalities
            // object before it is launched.
            var ucCalculate = (UseCaseCalculateNetwork)kc.GetUseCase(KernelUseCaseTypeEnumeration.CalculateNetwork);

            var CalFunc = new CalculationFunctionnalities();
            CalFunc.VerifyTopologyRules = true;
            CalFunc.VerifyCompensationRules = true;
            CalFunc.ComputeCumulatedVoltageDrop = true;
            CalFunc.SizeSwitch = true;
            CalFunc.TestFiliation = true;
            ucCalculate.Functionnalities = CalFunc;
            // The returned flag becomes IsCalculationSuccess at the end. Error defects do not
            // change it, so callers also check ResultHasErrors.
            bool bIsSizingValid = ucCalculate.LaunchUseCase();

            // Selectivity runs after sizing, on the network the sizing step has just worked on.
            var ucVerifySelectivity = (UseCaseVerifySelectivity)kc.GetUseCase(KernelUseCaseTypeEnumeration.VerifySelectivity);
            ucVerifySelectivity.LaunchUseCase();

            // Every selectivity message becomes a defect, with no filtering and no duplicate check
            // among themselves.
            foreach (var msg in ucVerifySelectivity.MessageCollectionReceivedDuringUseCaseExecution)
            {
                var defect = ConstructDefect(kc, msg);
                result.DefectList.Add(defect);
            }

            // Calculation messages are filtered and then deduplicated against everything already
            // listed, selectivity defects included.
            foreach (var msg in ucCalculate.MessageCollectionReceivedDuringUseCaseExecution)
            {
                //bypass the billion messages for switch sizing
                if (msg.Criticity == MessageCriticity.Information && msg.Identifier == "Sizing.CircuitBreaker.Information.CircuitBreakerHasAdjustableSettings")
                    continue;

                if (msg.MessageType == MessageType.Switchboard)
                    continue;    //these are network calculation messages, so not applicable for report. 

                var defect = ConstructDefect(kc, msg);
                // A defect is dropped when an earlier one has the same Handle and the same
                // Message. For example, two identical warnings on one component give a single
                // entry, while the same text on two components gives two. The scan is linear over
                // the list for each message.
                bool bToBeAdd = true;

                if (result.DefectList.Count > 0)
                {
                    foreach (var d in result.DefectList)
                    {
                        if (d.Handle == defect.Handle && d.Message == defect.Message)
                        {
                            bToBeAdd = false;
                            break;
                        }
                    }
                }

                if (bToBeAdd)
                {
                    result.DefectList.Add(defect);
                }
            }

            // Set last, so a caller sees the sizing outcome together with the complete defect
            // list.
            result.IsCalculationSuccess = bIsSizingValid;

            return result;
        }

        /// <summary>
        /// Public calculation that can also write the neutral files. Export happens only when
        /// sizing succeeded and no defect has Error criticality. A second exporter first writes
        /// switchboard data and its own XML file into the target's directory. The main neutral file
        /// is then written to neutralFilePath, but only if every breaker and fuse combination unit
        /// has a usable current solution.
        /// </summary>
        public EngineResult Calculate(ElectricalProject eapProject, string neutralFilePath)
        {
            // Uses the project's language name and the international area. The internal Calculate
            // then resets the thread cultures from the same language.
            SetCultureandRegulationArea(eapProject.Language.Name, Constants.InternationalIEC);
            var kc = new KernelController();
            // set it to 1 by default for now, because eTranfo does not handle this well 
            // (ie: preintialize calculated pe ration when setting the option to manual mode)
            kc.PECorrectionFactor = 1;
            var result = Calculate(ref kc, eapProject);
            if (result.IsCalculationSuccess == true && ResultHasErrors(result) == false)
            {
                var neutralEproject = new JaldeMex.Kernel.ExportNeutralFile.Data.ElectricalProject();
                // The exporter is bound to the calculated network and to the network calculation
                // controller of this same kc. It is created here but used only after the directory
                // step below.
                ExporterNeutralFile exporter = new ExporterNeutralFile(kc.CurrentProject.CurrentElectricalNetwork, neutralEproject, kc.CurrentProject.NetworkCalculationController);

                //Verify whether the given path exists.
                string directory = Path.GetDirectoryName(neutralFilePath);
                // GetDirectoryName gives null for a root path, and Directory.Exists returns false
                // for null or for a folder that is not there. In those cases only the switchboard
                // export is skipped.
                if (Directory.Exists(directory))
                {
                    List<NetLVSwitchboard> lstSwitchboard = new List<NetLVSwitchboard>();
                    ExporterRapsodieNeutralFile exporterRapsodieNeutralFile = new ExporterRapsodieNeutralFile();
                    // Lists the switchboards of the calculated project. Nothing is written into
                    // the directory when there are none.
                    lstSwitchboard = exporterRapsodieNeutralFile.ListElements(kc.CurrentProject);
                    if (lstSwitchboard.Count > 0)
                    {
                        exporterRapsodieNeutralFile.ExportElements(lstSwitchboard, directory);

                        // This exporter takes the DataDict of the same exporter instance, so it is
                        // built only after ListElements and ExportElements have run on it. Its
                        // output uses a fixed file name in the same directory.
                        ExportNeutralFileRapsodie exportNeutralFileRapsodie = new ExportNeutralFileRapsodie(kc.CurrentProject.CurrentElectricalNetwork, neutralEproject, kc.CurrentProject.NetworkCalculationController, exporterRapsodieNeutralFile.DataDict);
                        exportNeutralFileRapsodie.Export(Path.Combine(directory, "RapsodieNeutralFile.xml"));
                    }
                }
                
                // The main neutral file is written only when every breaker and fuse unit has a
                // solution of the expected type.
                if (IsExportNeutralFile(kc.CurrentProject.CurrentElectricalNetwork))
                {
                    exporter.Export(neutralFilePath);
                }
                else
                {
                    // The result is marked failed without adding a defect, so the defect list
                    // alone does not show why nothing was exported.
                    result.IsCalculationSuccess = false;
                }

            }

            // Any exception from the registration requests is caught below, so the caller still
            // gets the calculation result.
            try
            {
                bool doInsert = true;
                // `&` on two booleans evaluates both sides. With doInsert set to true, the
                // requests run whenever the success flag is still true. That includes a successful
                // sizing whose Error defects skipped the export, and it excludes the case where
                // the result was marked failed just above.
                if (result.IsCalculationSuccess & doInsert)
                {
                    InsertCbRangeIntoDB(eapProject, kc);
                }
            }
            catch
            {
                // not to throw up the error for now. 
            }
            return result;
        }

        /// <summary>
        /// Runs the full calculation, then lists the "label - poles" strings of the component whose
        /// name matches switchgearName. An empty list comes back when the calculation fails, has
        /// Error defects, or no component has that name.
        /// </summary>
        public List<string> GetSwitchGearSolutions(ElectricalProject eapProject, string switchgearName)
        {
            List<string> swithGearSolutions = new List<string>();
            SetCultureandRegulationArea(eapProject.Language.Name, Constants.InternationalIEC);
            var kc = new KernelController();
            kc.PECorrectionFactor = 1;
            var result = Calculate(ref kc, eapProject);
            if (result.IsCalculationSuccess == true && ResultHasErrors(result) == false)
            {
                swithGearSolutions = GetSwitchGearSolutionList(kc.CurrentProject.CurrentElectricalNetwork, switchgearName);
            }
            return swithGearSolutions;
        }

        /// <summary>
        /// Sets the fixed default culture and the international regulation area that the catalogue
        /// queries below rely on.
        /// </summary>
        public void SetCulturalArea()
        {
            SetCultureandRegulationArea(Constants.en_GB, Constants.InternationalIEC);
        }

        public List<Point> GetCurvePointsList(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();
            List<Point> curvePointlist = new List<Point>();

            DiscriminationManagerEnhanced discriminationManager = new DiscriminationManagerEnhanced();
            CircuiBreakerDevice downStreamBreakerDevice = new CircuiBreakerDevice(
                circuitBreaker.Range,
                circuitBreaker.BreakerDesignation,
                Convert.ToDouble(circuitBreaker.Rating),
                (JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Wishes.PolesTypeEnum)Enum.Parse(typeof(JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Wishes.PolesTypeEnum), circuitBreaker.Pole),
                circuitBreaker.CtcDesignation,
                Convert.ToDouble(circuitBreaker.TripUnitRating),
                null);
            // The same device fills both positions of the pair. Only the downstream point lists of
            // the returned couples are read below.
            var protnCouples = discriminationManager.GetCurve(
                downStreamBreakerDevice,
                downStreamBreakerDevice,
                circuitBreaker.Voltage,
                circuitBreaker.StandardTypeOf.ToString(),
                false,
                false);

            // Low points come first, then high points. The two lists are appended without sorting
            // or merging.
            curvePointlist.AddRange(protnCouples.DownstreamLowPoints);
            curvePointlist.AddRange(protnCouples.DownstreamHightPoints);
            return curvePointlist;
        }

        /// <summary>
        /// Queries the discrimination manager through GetDiscriminationCBWithDownStreamCB with the
        /// given breaker's designation, standard, protection designation, voltage and rating. Each
        /// returned entry is copied into the output type.
        /// </summary>
        public List<DiscriminationCB> GetDiscriminationUpStreamCb(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();

            List<DiscriminationCB> discriminationCBList = new List<DiscriminationCB>();
            List<JaldeMex.SRP.Discrimination.DiscriminationCB> upStreamDiscriminationCBList = new List<JaldeMex.SRP.Discrimination.DiscriminationCB>();
            DiscriminationManagerEnhanced discriminationManager = new DiscriminationManagerEnhanced();

            //Get discrimination circuit breakers with downstream
            upStreamDiscriminationCBList = discriminationManager.GetDiscriminationCBWithDownStreamCB(
                circuitBreaker.BreakerDesignation,
                false,
                circuitBreaker.StandardTypeOf,
                circuitBreaker.CtcDesignation,
                circuitBreaker.Voltage,
                Convert.ToDouble(circuitBreaker.Rating));

            // Only Designation, Limit, Protection, Range and RatingRange are carried over. Output
            // order follows the manager's list.
            foreach (var dcb in upStreamDiscriminationCBList)
            {
                DiscriminationCB dBreaker = new DiscriminationCB()
                {
                    Designation = dcb.Designation,
                    Limit = dcb.Limit,
                    Protection = dcb.Protection,
                    Range = dcb.Range,
                    RatingRange = dcb.RatingRange
                };

                discriminationCBList.Add(dBreaker);
            }

            return discriminationCBList;
        }

        /// <summary>
        /// Mirror of the upstream query: it asks GetDiscriminationCBWithUpStreamCB and copies the
        /// same five fields for each returned entry.
        /// </summary>
        public List<DiscriminationCB> GetDiscriminationDownStreamCb(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();
            List<DiscriminationCB> discriminationCBList = new List<DiscriminationCB>();
            List<JaldeMex.SRP.Discrimination.DiscriminationCB> downDiscriminationCBList = new List<JaldeMex.SRP.Discrimination.DiscriminationCB>();
            DiscriminationManagerEnhanced discriminationManager = new DiscriminationManagerEnhanced();

            //Get discrimination circuit breakers with upstream
            downDiscriminationCBList = discriminationManager.GetDiscriminationCBWithUpStreamCB(
                circuitBreaker.BreakerDesignation,
                false,
                circuitBreaker.StandardTypeOf,
                circuitBreaker.CtcDesignation,
                circuitBreaker.Voltage,
                Convert.ToDouble(circuitBreaker.Rating));

            foreach (var dcb in downDiscriminationCBList)
            {
                DiscriminationCB dBreaker = new DiscriminationCB()
                {
                    Designation = dcb.Designation,
                    Limit = dcb.Limit,
                    Protection = dcb.Protection,
                    Range = dcb.Range,
                    RatingRange = dcb.RatingRange
                };

                discriminationCBList.Add(dBreaker);
            }

            return discriminationCBList;
        }

        /// <summary>
        /// Returns whatever list GetCascsadingCBwithDownStreamCB gives for the breaker's
        /// designation, rating and voltage. The empty list created first is simply replaced.
        /// </summary>
        public List<string> GetCascadingUpStreamCb(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();
            List<string> downStreamBreakerDesignation = new List<string>();
            DiscriminationManagerEnhanced discriminationManager = new DiscriminationManagerEnhanced();

            //Get cascading circuit breakers with downstream
            downStreamBreakerDesignation = discriminationManager.GetCascsadingCBwithDownStreamCB(
                circuitBreaker.BreakerDesignation,
                Convert.ToDouble(circuitBreaker.Rating),
                circuitBreaker.Voltage);

            return downStreamBreakerDesignation;
        }

        /// <summary>
        /// Same as the method above, but through GetCascsadingCBwithUpStream.
        /// </summary>
        public List<string> GetCascadingDownStreamCb(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();
            List<string> upStreamBreakerDesignation = new List<string>();
            DiscriminationManagerEnhanced discriminationManager = new DiscriminationManagerEnhanced();

            //Get cascading circuit breakers with upstream
            upStreamBreakerDesignation = discriminationManager.GetCascsadingCBwithUpStream(
                circuitBreaker.BreakerDesignation,
                Convert.ToDouble(circuitBreaker.Rating),
                circuitBreaker.Voltage);

            return upStreamBreakerDesignation;
        }

        /// <summary>
        /// Returns null rather than an empty collection when the curve-manager session cannot be
        /// opened, so callers must check for null.
        /// </summary>
        public Collection<UsageTypes> GetCircuitBreakerUsages()
        {
            SetCulturalArea();
            Collection<UsageTypes> usageList = null;
            CurveManager curveManager = new CurveManager();
            bool isSessionOpen = curveManager.OpenSession(String.Empty);
            if (isSessionOpen == true)
            {
                usageList = curveManager.GetUsages();
            }

            return usageList;
        }

        /// <summary>
        /// Lists breaker ranges in one of two ways. With compatible set and a project given, it
        /// recalculates the project and reads the sizing solutions of the breaker named
        /// switchgearName. Otherwise it asks the catalogue for the usage type at the given voltage.
        /// Both paths return an empty collection, not null, when nothing can be read.
        /// </summary>
        public Collection<string> GetCircuitBreakerRanges(
            String typeOf,
            ElectricalProject eapProject = null,
            bool compatible = false,
            string switchgearName = "",
            int voltage = 400)
        {
            SetCulturalArea();
            Collection<string> rangeList = new Collection<string>();
            // Both conditions are needed. compatible without a project falls back to the catalogue
            // path.
            if (compatible && eapProject != null)
            {
                var kc = new KernelController();
                kc.PECorrectionFactor = 1;
                var result = Calculate(ref kc, eapProject);
                if (result.IsCalculationSuccess == true && ResultHasErrors(result) == false)
                {
                    // Walks every network component, but only circuit breakers are handled by the
                    // switch.
                    foreach (ElectricalNetworkComponent enc in ((ComponentsGroup)kc.CurrentProject.CurrentElectricalNetwork).ElectricalComponents.Values)
                    {
                        switch (enc.ElectricalNetworkComponentType)
                        {
                            case ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker:
                                NetCircuitBreakerComponent circuitBreak = enc as NetCircuitBreakerComponent;
                                if (circuitBreak == null)
                                {
                                    // `continue` inside this switch moves on to the next component
                                    // of the foreach.
                                    continue;
                                }
                                // The name must match exactly, including case. Several breakers
                                // sharing the name all add their solutions.
                                if (circuitBreak.Name.ToString() != switchgearName)
                                {
                                    continue;
                                }

                                // Every entry of the solution list is cast to
                                // CircuitBreakerSolution. An entry of another type throws
                                // InvalidCastException.
                                foreach (Solution solution in circuitBreak.SizingResult.SolutionList)
                                {
                                    CircuitBreakerSolution cbSolution = (CircuitBreakerSolution)solution;
                                    // The standard is compared case-insensitively and without
                                    // surrounding spaces. For example " ab " matches "AB".
                                    if (cbSolution.StandardTypeOf.ToString().ToUpper().Trim() != typeOf.ToUpper().Trim())
                                    {
                                        continue;
                                    }
                                    // The label is split on every '-'. For a label "R - B - P -
                                    // 16A" the parts are "R ", " B ", " P " and " 16A", and the
                                    // range is "R". Labels are expected to follow this layout.
                                    string[] words = cbSolution.SolutionLabel.ToString().Split('-');
                                    string builtIn = words[0].Trim();
                                    // Keeps each range once, in order of first appearance.
                                    if (!rangeList.Contains(builtIn))
                                    {
                                        rangeList.Add(builtIn);
                                    }
                                }
                                // Leaves the switch only. The foreach then goes on to the next
                                // component.
                                break;
                        }
                    }
                }
            }
            else
            {
                CurveManager curveManager = new CurveManager();
                bool isSessionOpen = curveManager.OpenSession(String.Empty);
                if (isSessionOpen == true)
                {
                    // GetCBController is called with the voltage before the query on the same
                    // manager, and its return value is not used. Enum.Parse throws
                    // ArgumentException when typeOf is not a UsageTypes member name; the match is
                    // case-sensitive.
                    curveManager.GetCBController(voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf));
                    rangeList = curveManager.GetRanges((UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf));
                }
            }

            return rangeList;
        }

        /// <summary>
        /// Catalogue-only overload driven by a breaker description. It returns null when the
        /// session cannot be opened.
        /// </summary>
        public Collection<string> GetCircuitBreakerRanges(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();
            Collection<string> rangeList = null;
            CurveManager curveManager = new CurveManager();
            bool isSessionOpen = curveManager.OpenSession(String.Empty);
            if (isSessionOpen == true)
            {
                // A zero or negative voltage is replaced by 400 on the caller's object itself, so
                // the change stays visible after the call.
                if (circuitBreaker.Voltage <= 0) circuitBreaker.Voltage = 400;
                curveManager.GetCBController(circuitBreaker.Voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf));
                rangeList = curveManager.GetRanges((UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf));
            }

            return rangeList;
        }

        /// <summary>
        /// Same two paths as the range query, one level deeper. It lists the breaker designations
        /// that belong to the given range.
        /// </summary>
        public Collection<string> GetCircuitBreakerBreakers(
            String typeOf,
            String range,
            ElectricalProject eapProject = null,
            bool compatible = false,
            string switchgearName = "",
            int voltage = 400)
        {
            SetCulturalArea();
            Collection<string> breakerList = new Collection<string>();
            if (compatible && eapProject != null)
            {
                var kc = new KernelController();
                kc.PECorrectionFactor = 1;
                var result = Calculate(ref kc, eapProject);
                if (result.IsCalculationSuccess == true && ResultHasErrors(result) == false)
                {
                    foreach (ElectricalNetworkComponent enc in ((ComponentsGroup)kc.CurrentProject.CurrentElectricalNetwork).ElectricalComponents.Values)
                    {
                        switch (enc.ElectricalNetworkComponentType)
                        {
                            case ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker:
                                NetCircuitBreakerComponent circuitBreak = enc as NetCircuitBreakerComponent;
                                if (circuitBreak == null)
                                {
                                    continue;
                                }
                                if (circuitBreak.Name.ToString() != switchgearName)
                                {
                                    continue;
                                }

                                foreach (Solution solution in circuitBreak.SizingResult.SolutionList)
                                {
                                    CircuitBreakerSolution cbSolution = (CircuitBreakerSolution)solution;
                                    if (cbSolution.StandardTypeOf.ToString().ToUpper().Trim() != typeOf.ToUpper().Trim())
                                    {
                                        continue;
                                    }
                                    string[] words = cbSolution.SolutionLabel.ToString().Split('-');
                                    string builtIn = words[0].Trim();
                                    // The second label part is the breaker. A label with fewer
                                    // than two '-'-separated parts throws IndexOutOfRangeException
                                    // here.
                                    string breaker = words[1].Trim();
                                    // The range must equal the trimmed first part exactly,
                                    // including case.
                                    if (builtIn == range)
                                    {
                                        if (!breakerList.Contains(breaker))
                                        {
                                            breakerList.Add(breaker);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            else
            {
                CurveManager curveManager = new CurveManager();
                bool isSessionOpen = curveManager.OpenSession(String.Empty);
                if (isSessionOpen == true)
                {
                    curveManager.GetCBController(voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf));
                    // The catalogue path narrows by usage type and range.
                    breakerList = curveManager.GetBreakers((UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf), range);
                }
            }

            return breakerList;
        }

        /// <summary>
        /// Catalogue-only overload using the breaker's own range. It returns null when no session
        /// opens, and it defaults a non-positive voltage to 400 on the caller's object.
        /// </summary>
        public Collection<string> GetCircuitBreakerBreakers(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();
            Collection<string> breakerList = null;
            CurveManager curveManager = new CurveManager();
            bool isSessionOpen = curveManager.OpenSession(String.Empty);
            if (isSessionOpen == true)
            {
                if (circuitBreaker.Voltage <= 0) circuitBreaker.Voltage = 400;
                curveManager.GetCBController(circuitBreaker.Voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf));
                breakerList = curveManager.GetBreakers((UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf),
                    circuitBreaker.Range);
            }

            return breakerList;
        }

        /// <summary>
        /// Lists ratings for a range and breaker. In the calculated path the rating is the digits
        /// of the fourth label part. For example " 16A" becomes "16" and then 16.
        /// </summary>
        public Collection<double> GetCircuitBreakerRatings(
            String typeOf,
            String range,
            String breakerDesignation,
            ElectricalProject eapProject = null,
            bool compatible = false,
            string switchgearName = "",
            int voltage = 400)
        {
            SetCulturalArea();
            Collection<double> ratingList = new Collection<double>();
            if (compatible && eapProject != null)
            {
                var kc = new KernelController();
                kc.PECorrectionFactor = 1;
                var result = Calculate(ref kc, eapProject);
                if (result.IsCalculationSuccess == true && ResultHasErrors(result) == false)
                {
                    foreach (ElectricalNetworkComponent enc in ((ComponentsGroup)kc.CurrentProject.CurrentElectricalNetwork).ElectricalComponents.Values)
                    {
                        switch (enc.ElectricalNetworkComponentType)
                        {
                            case ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker:
                                NetCircuitBreakerComponent circuitBreak = enc as NetCircuitBreakerComponent;
                                if (circuitBreak == null)
                                {
                                    continue;
                                }
                                if (circuitBreak.Name.ToString() != switchgearName)
                                {
                                    continue;
                                }

                                foreach (Solution solution in circuitBreak.SizingResult.SolutionList)
                                {
                                    CircuitBreakerSolution cbSolution = (CircuitBreakerSolution)solution;
                                    if (cbSolution.StandardTypeOf.ToString().ToUpper().Trim() != typeOf.ToUpper().Trim())
                                    {
                                        continue;
                                    }
                                    string[] words = cbSolution.SolutionLabel.ToString().Split('-');
                                    string builtIn = words[0].Trim();
                                    string breaker = words[1].Trim();
                                    string ratString = new string(words[3].Trim().Where(char.IsDigit).ToArray());
                                    double rating = Convert.ToDouble(ratString);
                                    // Range and breaker are compared exactly after trimming. Equal
                                    // ratings are kept once.
                                    if (builtIn == range && breaker == breakerDesignation)
                                    {
                                        if (!ratingList.Contains(rating))
                                        {
                                            ratingList.Add(rating);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            else
            {
                CurveManager curveManager = new CurveManager();
                bool isSessionOpen = curveManager.OpenSession(String.Empty);
                if (isSessionOpen == true)
                {
                    curveManager.GetCBController(voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf));
                    // The catalogue path narrows by usage type, range and breaker designation.
                    ratingList = curveManager.GetRatings((UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf), range, breakerDesignation);
                }
            }

            return ratingList;
        }

        /// <summary>
        /// Catalogue-only overload taking range and breaker from the description. It returns null
        /// when no session opens.
        /// </summary>
        public Collection<double> GetCircuitBreakerRatings(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();
            Collection<double> ratingList = null;
            CurveManager curveManager = new CurveManager();
            bool isSessionOpen = curveManager.OpenSession(String.Empty);
            if (isSessionOpen == true)
            {
                if (circuitBreaker.Voltage <= 0) circuitBreaker.Voltage = 400;
                curveManager.GetCBController(circuitBreaker.Voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf));
                ratingList = curveManager.GetRatings((UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf),
                    circuitBreaker.Range,
                    circuitBreaker.BreakerDesignation);
            }

            return ratingList;
        }

        /// <summary>
        /// Lists pole types for a range, breaker and rating. In the calculated path the pole text
        /// is "Poles_" followed by the solution's Poles value. That text must be a PoleTypes member
        /// name, but it is parsed only for solutions that pass the filter.
        /// </summary>
        public Collection<PoleTypes> GetCircuitBreakerPoles(
            String typeOf,
            String range,
            String breakerDesignation,
            double rating,
            ElectricalProject eapProject = null,
            bool compatible = false,
            string switchgearName = "",
            int voltage = 400)
        {
            SetCulturalArea();
            Collection<PoleTypes> poleList = new Collection<PoleTypes>();
            if (compatible && eapProject != null)
            {
                var kc = new KernelController();
                kc.PECorrectionFactor = 1;
                var result = Calculate(ref kc, eapProject);
                if (result.IsCalculationSuccess == true && ResultHasErrors(result) == false)
                {
                    foreach (ElectricalNetworkComponent enc in ((ComponentsGroup)kc.CurrentProject.CurrentElectricalNetwork).ElectricalComponents.Values)
                    {
                        switch (enc.ElectricalNetworkComponentType)
                        {
                            case ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker:
                                NetCircuitBreakerComponent circuitBreak = enc as NetCircuitBreakerComponent;
                                if (circuitBreak == null)
                                {
                                    continue;
                                }
                                if (circuitBreak.Name.ToString() != switchgearName)
                                {
                                    continue;
                                }

                                foreach (Solution solution in circuitBreak.SizingResult.SolutionList)
                                {
                                    CircuitBreakerSolution cbSolution = (CircuitBreakerSolution)solution;
                                    if (cbSolution.StandardTypeOf.ToString().ToUpper().Trim() != typeOf.ToUpper().Trim())
                                    {
                                        continue;
                                    }
                                    string[] words = cbSolution.SolutionLabel.ToString().Split('-');
                                    string builtIn = words[0].Trim();
                                    string breaker = words[1].Trim();
                                    string ratString = new string(words[3].Trim().Where(char.IsDigit).ToArray());
                                    double ratNo = Convert.ToDouble(ratString);
                                    string pole = "Poles_" + cbSolution.Poles;
                                    // The rating is compared with double Equals, so 16 matches
                                    // only a parsed value of exactly 16.
                                    if (builtIn == range &&
                                        breaker == breakerDesignation &&
                                        ratNo.Equals(rating))
                                    {
                                        PoleTypes poleEnum = (PoleTypes)Enum.Parse(typeof(PoleTypes), pole);
                                        if (!poleList.Contains(poleEnum))
                                        {
                                            poleList.Add(poleEnum);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            else
            {
                CurveManager curveManager = new CurveManager();
                bool isSessionOpen = curveManager.OpenSession(String.Empty);
                if (isSessionOpen == true)
                {
                    curveManager.GetCBController(voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf));
                    poleList = curveManager.GetPoles((UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf), range, breakerDesignation, Convert.ToDouble(rating));
                }
            }

            return poleList;
        }

        /// <summary>
        /// Catalogue-only overload using range, breaker and rating from the description. It returns
        /// null when no session opens.
        /// </summary>
        public Collection<PoleTypes> GetCircuitBreakerPoles(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();
            Collection<PoleTypes> poleList = null;
            CurveManager curveManager = new CurveManager();
            bool isSessionOpen = curveManager.OpenSession(String.Empty);
            if (isSessionOpen == true)
            {
                if (circuitBreaker.Voltage <= 0) circuitBreaker.Voltage = 400;
                curveManager.GetCBController(circuitBreaker.Voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf));
                poleList = curveManager.GetPoles((UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf),
                    circuitBreaker.Range,
                    circuitBreaker.BreakerDesignation,
                    Convert.ToDouble(circuitBreaker.Rating));
            }

            return poleList;
        }

        /// <summary>
        /// Lists protection designations for a range, breaker, rating and pole, taken from the
        /// third label part in the calculated path. There the pole argument is compared as text
        /// with "Poles_" plus the solution's Poles value. In the catalogue path it must be a
        /// PoleTypes member name.
        /// </summary>
        public Collection<string> GetCircuitBreakerProtections(
            String typeOf,
            String range,
            String breakerDesignation,
            double rating,
            String pole,
            ElectricalProject eapProject = null,
            bool compatible = false,
            string switchgearName = "",
            int voltage = 400)
        {
            SetCulturalArea();
            Collection<string> protectionList = new Collection<string>();
            if (compatible && eapProject != null)
            {
                var kc = new KernelController();
                kc.PECorrectionFactor = 1;
                var result = Calculate(ref kc, eapProject);
                if (result.IsCalculationSuccess == true && ResultHasErrors(result) == false)
                {
                    foreach (ElectricalNetworkComponent enc in ((ComponentsGroup)kc.CurrentProject.CurrentElectricalNetwork).ElectricalComponents.Values)
                    {
                        switch (enc.ElectricalNetworkComponentType)
                        {
                            case ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker:
                                NetCircuitBreakerComponent circuitBreak = enc as NetCircuitBreakerComponent;
                                if (circuitBreak == null)
                                {
                                    continue;
                                }
                                if (circuitBreak.Name.ToString() != switchgearName)
                                {
                                    continue;
                                }

                                foreach (Solution solution in circuitBreak.SizingResult.SolutionList)
                                {
                                    CircuitBreakerSolution cbSolution = (CircuitBreakerSolution)solution;
                                    if (cbSolution.StandardTypeOf.ToString().ToUpper().Trim() != typeOf.ToUpper().Trim())
                                    {
                                        continue;
                                    }
                                    string[] words = cbSolution.SolutionLabel.ToString().Split('-');
                                    string builtIn = words[0].Trim();
                                    string breaker = words[1].Trim();
                                    // The third label part is the protection. In the example "R -
                                    // B - P - 16A" it is "P".
                                    string prot = words[2].Trim();
                                    string ratString = new string(words[3].Trim().Where(char.IsDigit).ToArray());
                                    double ratNo = Convert.ToDouble(ratString);
                                    string pole1 = "Poles_" + cbSolution.Poles;
                                    if (builtIn == range &&
                                        breaker == breakerDesignation &&
                                        ratNo.Equals(rating) &&
                                        pole1 == pole)
                                    {
                                        if (!protectionList.Contains(prot))
                                        {
                                            protectionList.Add(prot);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            else
            {
                CurveManager curveManager = new CurveManager();
                bool isSessionOpen = curveManager.OpenSession(String.Empty);
                if (isSessionOpen == true)
                {
                    curveManager.GetCBController(voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf));
                    // Pole is parsed into PoleTypes here, so an unknown name throws
                    // ArgumentException.
                    protectionList = curveManager.GetProtections((UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf),
                        range, breakerDesignation, Convert.ToDouble(rating), (PoleTypes)Enum.Parse(typeof(PoleTypes), pole));
                }
            }

            return protectionList;
        }

        /// <summary>
        /// Catalogue-only overload whose pole comes from the description's Pole text. It returns
        /// null when no session opens.
        /// </summary>
        public Collection<string> GetCircuitBreakerProtections(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();
            Collection<string> protectionList = null;
            CurveManager curveManager = new CurveManager();
            bool isSessionOpen = curveManager.OpenSession(String.Empty);
            if (isSessionOpen == true)
            {
                if (circuitBreaker.Voltage <= 0) circuitBreaker.Voltage = 400;
                curveManager.GetCBController(circuitBreaker.Voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf));
                protectionList = curveManager.GetProtections((UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf),
                    circuitBreaker.Range,
                    circuitBreaker.BreakerDesignation,
                    Convert.ToDouble(circuitBreaker.Rating),
                    (PoleTypes)Enum.Parse(typeof(PoleTypes), circuitBreaker.Pole));
            }

            return protectionList;
        }

        /// <summary>
        /// Lists protection ratings. The calculated path matches type, range and breaker only, and
        /// collects the digits of the fourth label part. The rating, pole and protection arguments
        /// are read only by the catalogue path.
        /// </summary>
        public Collection<double> GetCircuitBreakerProtectionRatings(
            String typeOf,
            String range,
            String breakerDesignation,
            double rating,
            String pole,
            String protection,
            ElectricalProject eapProject = null,
            bool compatible = false,
            string switchgearName = "",
            int voltage = 400)
        {
            SetCulturalArea();
            Collection<double> protectionRatingList = new Collection<double>();
            if (compatible && eapProject != null)
            {
                var kc = new KernelController();
                kc.PECorrectionFactor = 1;
                var result = Calculate(ref kc, eapProject);
                if (result.IsCalculationSuccess == true && ResultHasErrors(result) == false)
                {
                    foreach (ElectricalNetworkComponent enc in ((ComponentsGroup)kc.CurrentProject.CurrentElectricalNetwork).ElectricalComponents.Values)
                    {
                        switch (enc.ElectricalNetworkComponentType)
                        {
                            case ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker:
                                NetCircuitBreakerComponent circuitBreak = enc as NetCircuitBreakerComponent;
                                if (circuitBreak == null)
                                {
                                    continue;
                                }
                                if (circuitBreak.Name.ToString() != switchgearName)
                                {
                                    continue;
                                }

                                foreach (Solution solution in circuitBreak.SizingResult.SolutionList)
                                {
                                    CircuitBreakerSolution cbSolution = (CircuitBreakerSolution)solution;
                                    if (cbSolution.StandardTypeOf.ToString().ToUpper().Trim() != typeOf.ToUpper().Trim())
                                    {
                                        continue;
                                    }
                                    string[] words = cbSolution.SolutionLabel.ToString().Split('-');
                                    string builtIn = words[0].Trim();
                                    string breaker = words[1].Trim();
                                    string ratString = new string(words[3].Trim().Where(char.IsDigit).ToArray());
                                    double ratNo = Convert.ToDouble(ratString);
                                    // Range and breaker have to match. Equal values are kept once,
                                    // in order of first appearance.
                                    if (builtIn == range && breaker == breakerDesignation)
                                    {
                                        if (!protectionRatingList.Contains(ratNo))
                                        {
                                            protectionRatingList.Add(ratNo);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            else
            {
                CurveManager curveManager = new CurveManager();
                bool isSessionOpen = curveManager.OpenSession(String.Empty);
                if (isSessionOpen == true)
                {
                    curveManager.GetCBController(voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf));
                    // The catalogue path passes the rating, the parsed pole and the protection
                    // name through unchanged.
                    protectionRatingList = curveManager.GetProtectionRating((UsageTypes)Enum.Parse(typeof(UsageTypes), typeOf),
                        range, breakerDesignation, rating, (PoleTypes)Enum.Parse(typeof(PoleTypes), pole), protection);
                }
            }

            return protectionRatingList;
        }

        /// <summary>
        /// Catalogue-only overload that passes the description's CtcDesignation as the protection
        /// argument. It returns null when no session opens.
        /// </summary>
        public Collection<double> GetCircuitBreakerProtectionRatings(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();
            Collection<double> protectionRatingList = null;
            CurveManager curveManager = new CurveManager();
            bool isSessionOpen = curveManager.OpenSession(String.Empty);
            if (isSessionOpen == true)
            {
                if (circuitBreaker.Voltage <= 0) circuitBreaker.Voltage = 400;
                curveManager.GetCBController(circuitBreaker.Voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf));
                protectionRatingList = curveManager.GetProtectionRating((UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf),
                    circuitBreaker.Range,
                    circuitBreaker.BreakerDesignation,
                    Convert.ToDouble(circuitBreaker.Rating),
                    (PoleTypes)Enum.Parse(typeof(PoleTypes), circuitBreaker.Pole),
                    circuitBreaker.CtcDesignation);
            }

            return protectionRatingList;
        }

        /// <summary>
        /// Fetches one catalogue solution for the fully described breaker and copies its curve and
        /// settings into the output types. It returns null when no session can be opened.
        /// </summary>
        public CircuitBreakerCurveSolutions GetCircuitBreakerSolutions(NetCircuitBreaker circuitBreaker)
        {
            SetCulturalArea();
            CircuitBreakerCurveSolutions curveSolution = null;
            SwitchgearSolution switchGearSoln = null;
            CurveManager curveManager = new CurveManager();
            bool isSessionOpen = curveManager.OpenSession(String.Empty);
            if (isSessionOpen == true)
            {
                if (circuitBreaker.Voltage <= 0) circuitBreaker.Voltage = 400;
                curveManager.GetCBController(circuitBreaker.Voltage, (UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf));

                switchGearSoln = curveManager.GetSwitchgearSolution((UsageTypes)Enum.Parse(typeof(UsageTypes), circuitBreaker.StandardTypeOf),
                    circuitBreaker.Range,
                    circuitBreaker.BreakerDesignation,
                    Convert.ToDouble(circuitBreaker.Rating),
                    (PoleTypes)Enum.Parse(typeof(PoleTypes), circuitBreaker.Pole),
                    circuitBreaker.CtcDesignation,
                    Convert.ToDouble(circuitBreaker.TripUnitRating));

                curveSolution = new CircuitBreakerCurveSolutions();
                // The solution id is copied first, then the point lists and the three settings
                // groups.
                curveSolution.Id = switchGearSoln.Id;

                //Protection Curve
                curveSolution.CBProtectionCurve = new CBProtectionCurve();

                curveSolution.CBProtectionCurve.HighPoints = new List<CBProtectionCurvePoint>();
                // Each high point becomes a new CBProtectionCurvePoint with the same X and Y, in
                // the same order.
                for (int hp = 0; hp < switchGearSoln.ProtectionCurve.HighPoints.Count; hp++)
                {
                    ProtectionCurvePoint protectionCurvePoint = switchGearSoln.ProtectionCurve.HighPoints[hp];
                    CBProtectionCurvePoint protectionCurvePoint1 = new CBProtectionCurvePoint();
                    protectionCurvePoint1.X = protectionCurvePoint.X;
                    protectionCurvePoint1.Y = protectionCurvePoint.Y;
                    curveSolution.CBProtectionCurve.HighPoints.Add(protectionCurvePoint1);
                }

                // Low points are copied the same way into their own list.
                curveSolution.CBProtectionCurve.LowPoints = new List<CBProtectionCurvePoint>();
                for (int lp = 0; lp < switchGearSoln.ProtectionCurve.LowPoints.Count; lp++)
                {
                    ProtectionCurvePoint protectionCurvePoint = switchGearSoln.ProtectionCurve.LowPoints[lp];
                    CBProtectionCurvePoint protectionCurvePoint1 = new CBProtectionCurvePoint();
                    protectionCurvePoint1.X = protectionCurvePoint.X;
                    protectionCurvePoint1.Y = protectionCurvePoint.Y;
                    curveSolution.CBProtectionCurve.LowPoints.Add(protectionCurvePoint1);
                }

                //Settings Value
                curveSolution.CBProtectionCurve.Settings = new CBProtectionFunctionSettings();

                //Thermal Protection Settings
                curveSolution.CBProtectionCurve.Settings.CBThermalSettings = new CBThermalSettings();
                // Thermal settings: whether the long-delay current and time apply, their values,
                // and the allowed value sets.
                curveSolution.CBProtectionCurve.Settings.CBThermalSettings.IsILongDelayApplicable = switchGearSoln.ProtectionCurve.Settings.ThermalSettings.IsILongDelayApplicable;
                curveSolution.CBProtectionCurve.Settings.CBThermalSettings.ILongThreshold = switchGearSoln.ProtectionCurve.Settings.ThermalSettings.ILongThreshold;
                curveSolution.CBProtectionCurve.Settings.CBThermalSettings.ILongDelayValues = switchGearSoln.ProtectionCurve.Settings.ThermalSettings.ILongDelayValues;
                curveSolution.CBProtectionCurve.Settings.CBThermalSettings.IsTLongDelayApplicable = switchGearSoln.ProtectionCurve.Settings.ThermalSettings.IsTLongDelayApplicable;
                curveSolution.CBProtectionCurve.Settings.CBThermalSettings.TLongDelay = switchGearSoln.ProtectionCurve.Settings.ThermalSettings.TLongDelay;
                curveSolution.CBProtectionCurve.Settings.CBThermalSettings.TLongDelayValues = switchGearSoln.ProtectionCurve.Settings.ThermalSettings.TLongDelayValues;

                //Magnetic Protection Settings
                curveSolution.CBProtectionCurve.Settings.CBMagneticSettings = new CBMagneticSettings();
                // Magnetic settings: the I2T flag and value, plus the short-delay current and time
                // with their allowed values.
                curveSolution.CBProtectionCurve.Settings.CBMagneticSettings.IsI2TApplicable = switchGearSoln.ProtectionCurve.Settings.MagneticSettings.IsI2TApplicable;
                curveSolution.CBProtectionCurve.Settings.CBMagneticSettings.I2T = switchGearSoln.ProtectionCurve.Settings.MagneticSettings.I2T;
                curveSolution.CBProtectionCurve.Settings.CBMagneticSettings.IsIShortDelayApplicable = switchGearSoln.ProtectionCurve.Settings.MagneticSettings.IsIShortDelayApplicable;
                curveSolution.CBProtectionCurve.Settings.CBMagneticSettings.IShortThreshold = switchGearSoln.ProtectionCurve.Settings.MagneticSettings.IShortThreshold;
                curveSolution.CBProtectionCurve.Settings.CBMagneticSettings.IShortDelayValues = switchGearSoln.ProtectionCurve.Settings.MagneticSettings.IShortDelayValues;
                curveSolution.CBProtectionCurve.Settings.CBMagneticSettings.IsTShortDelayApplicable = switchGearSoln.ProtectionCurve.Settings.MagneticSettings.IsTShortDelayApplicable;
                curveSolution.CBProtectionCurve.Settings.CBMagneticSettings.TShortDelay = switchGearSoln.ProtectionCurve.Settings.MagneticSettings.TShortDelay;
                curveSolution.CBProtectionCurve.Settings.CBMagneticSettings.TShortDelayValues = switchGearSoln.ProtectionCurve.Settings.MagneticSettings.TShortDelayValues;

                //Instantaneous Protection Settings
                curveSolution.CBProtectionCurve.Settings.CBInstantaneousSettings = new CBInstantaneousSettings();
                // Instantaneous settings: current threshold, delay and their allowed values, each
                // with an applicability flag.
                curveSolution.CBProtectionCurve.Settings.CBInstantaneousSettings.IsIInstantaneousApplicable = switchGearSoln.ProtectionCurve.Settings.InstantaneousSettings.IsIInstantaneousApplicable;
                curveSolution.CBProtectionCurve.Settings.CBInstantaneousSettings.IInstantaneousThreshold = switchGearSoln.ProtectionCurve.Settings.InstantaneousSettings.IInstantaneousThreshold;
                curveSolution.CBProtectionCurve.Settings.CBInstantaneousSettings.IInstantaneousValues = switchGearSoln.ProtectionCurve.Settings.InstantaneousSettings.IInstantaneousValues;
                curveSolution.CBProtectionCurve.Settings.CBInstantaneousSettings.IsTInstantaneousApplicable = switchGearSoln.ProtectionCurve.Settings.InstantaneousSettings.IsTInstantaneousApplicable;
                curveSolution.CBProtectionCurve.Settings.CBInstantaneousSettings.TInstantaneousDelay = switchGearSoln.ProtectionCurve.Settings.InstantaneousSettings.TInstantaneousDelay;
                curveSolution.CBProtectionCurve.Settings.CBInstantaneousSettings.TInstantaneousValues = switchGearSoln.ProtectionCurve.Settings.InstantaneousSettings.TInstantaneousValues;
            }

            return curveSolution;
        }

        /// <summary>
        /// Looks up catalogue solutions for the two breakers and asks the curve manager how they
        /// discriminate. When no session opens, a fresh DiscriminationResult with default fields
        /// comes back.
        /// </summary>
        public DiscriminationResult GetDiscriminationResult(
            NetCircuitBreaker upstreamCircuitBreaker,
            NetCircuitBreaker downstreamCircuitBreaker)
        {
            SetCulturalArea();
            DiscriminationResult discriminationResult = new DiscriminationResult();
            JaldeMex.CustomerSoftware.SRP.CurveAccessor.DiscriminationResult switchGearDiscriminationResult = null;
            CurveManager curveManager = new CurveManager();
            bool isSessionOpen = curveManager.OpenSession(String.Empty);
            if (isSessionOpen == true)
            {
                // A non-positive voltage becomes 400 on the caller's upstream object. The
                // downstream object gets the same treatment below.
                if (upstreamCircuitBreaker.Voltage <= 0) upstreamCircuitBreaker.Voltage = 400;
                // GetCBController is called again before each solution lookup, so each breaker is
                // looked up under its own voltage and usage type.
                curveManager.GetCBController(
                    upstreamCircuitBreaker.Voltage,
                    (UsageTypes)Enum.Parse(typeof(UsageTypes), upstreamCircuitBreaker.StandardTypeOf));
                SwitchgearSolution upstreamSolution = curveManager.GetSwitchgearSolution(
                                (UsageTypes)Enum.Parse(typeof(UsageTypes), upstreamCircuitBreaker.StandardTypeOf),
                                upstreamCircuitBreaker.Range,
                                upstreamCircuitBreaker.BreakerDesignation,
                                Convert.ToDouble(upstreamCircuitBreaker.Rating),
                                (PoleTypes)Enum.Parse(typeof(PoleTypes), upstreamCircuitBreaker.Pole),
                                upstreamCircuitBreaker.CtcDesignation,
                                Convert.ToDouble(upstreamCircuitBreaker.TripUnitRating));

                if (downstreamCircuitBreaker.Voltage <= 0) downstreamCircuitBreaker.Voltage = 400;
                curveManager.GetCBController(
                    downstreamCircuitBreaker.Voltage,
                    (UsageTypes)Enum.Parse(typeof(UsageTypes), downstreamCircuitBreaker.StandardTypeOf));
                SwitchgearSolution downstreamSolution = curveManager.GetSwitchgearSolution(
                                (UsageTypes)Enum.Parse(typeof(UsageTypes), downstreamCircuitBreaker.StandardTypeOf),
                                downstreamCircuitBreaker.Range,
                                downstreamCircuitBreaker.BreakerDesignation,
                                Convert.ToDouble(downstreamCircuitBreaker.Rating),
                                (PoleTypes)Enum.Parse(typeof(PoleTypes), downstreamCircuitBreaker.Pole),
                                downstreamCircuitBreaker.CtcDesignation,
                                Convert.ToDouble(downstreamCircuitBreaker.TripUnitRating));

                // The comparison uses the upstream breaker's voltage for both.
                switchGearDiscriminationResult = curveManager.GetDiscriminationResult(upstreamSolution,
                    downstreamSolution,
                    upstreamCircuitBreaker.Voltage);

                // Only the discrimination value and the limit current are carried into the
                // returned object.
                discriminationResult.Discrimination = switchGearDiscriminationResult.Discrimination;
                discriminationResult.ILimit = switchGearDiscriminationResult.ILimit;

            }

            return discriminationResult;
        }

        /// <summary>
        /// Is Export Neutral File
        /// </summary>
        /// <param name="electricalNetwork"></param>
        /// <returns></returns>
        private bool IsExportNeutralFile(JaldeMex.CustomerSoftware.Kernel.ElectricalTopology.ElectricalNetwork electricalNetwork)
        {
            // Checks that every circuit breaker and fuse combination unit has a current solution
            // of the expected type. It returns false at the first one that does not. Other
            // component types are ignored, and a network with none of the two types passes.
            bool isValid = true;

            foreach (ElectricalNetworkComponent enc in ((ComponentsGroup)electricalNetwork).ElectricalComponents.Values)
            {
                switch (enc.ElectricalNetworkComponentType)
                {
                    case ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker:
                        NetCircuitBreakerComponent circuitBreaker = enc as NetCircuitBreakerComponent;
                        if (circuitBreaker == null)
                        {
                            continue;
                        }

                        // `as` gives null both when there is no current solution and when it is of
                        // another type. Both cases block the export.
                        CircuitBreakerSolution solution = enc.CurrentSolution as CircuitBreakerSolution;
                        if (solution == null)
                        {
                            return false;
                        }
                        break;

                    case ElectricalNetworkComponentTypeEnumeration.NetFuseCombinationUnit:
                        NetFuseCombinationUnit fuseCombinationUnit = enc as NetFuseCombinationUnit;
                        if (fuseCombinationUnit == null)
                        {
                            continue;
                        }

                        FuseCombinationUnitSolution fuseSolution = enc.CurrentSolution as FuseCombinationUnitSolution;
                        if (fuseSolution == null)
                        {
                            return false;
                        }
                        break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Collects the distinct "label - poles" strings of the component whose name matches
        /// exactly. Breakers are read through CircuitBreakerSolution and fuse combination units
        /// through FuseCombinationUnitSolution.
        /// </summary>
        private List<string> GetSwitchGearSolutionList(ElectricalNetwork electricalNetwork, string switchGearName)
        {
            // Order follows first appearance across components. If a breaker and a fuse unit share
            // the name, their entries end up in one list.
            List<string> switchGearList = new List<string>();
            foreach (ElectricalNetworkComponent enc in ((ComponentsGroup)electricalNetwork).ElectricalComponents.Values)
            {
                switch (enc.ElectricalNetworkComponentType)
                {
                    case ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker:
                        NetCircuitBreakerComponent circuitBreaker = enc as NetCircuitBreakerComponent;
                        if (circuitBreaker == null)
                        {
                            continue;
                        }

                        if (circuitBreaker.Name.ToString() != switchGearName)
                        {
                            continue;
                        }

                        foreach (Solution solution in circuitBreaker.SizingResult.SolutionList)
                        {
                            CircuitBreakerSolution cbSolution = (CircuitBreakerSolution)solution;
                            // The entry text is the label, " - " and the poles value. Identical
                            // texts are listed once.
                            if (!switchGearList.Contains(cbSolution.SolutionLabel + " - " + cbSolution.Poles))
                            {
                                switchGearList.Add(cbSolution.SolutionLabel + " - " + cbSolution.Poles);
                            }
                        }
                        break;

                    case ElectricalNetworkComponentTypeEnumeration.NetFuseCombinationUnit:
                        NetFuseCombinationUnit fuseCombinationUnit = enc as NetFuseCombinationUnit;
                        if (fuseCombinationUnit == null)
                        {
                            continue;
                        }

                        if (fuseCombinationUnit.Name.ToString() != switchGearName)
                        {
                            continue;
                        }

                        foreach (Solution solution in fuseCombinationUnit.SizingResult.SolutionList)
                        {
                            // Each solution of a fuse unit is cast to FuseCombinationUnitSolution.
                            // An entry of another type throws InvalidCastException.
                            FuseCombinationUnitSolution cbSolution = (FuseCombinationUnitSolution)solution;
                            if (!switchGearList.Contains(cbSolution.SolutionLabel + " - " + cbSolution.Poles))
                            {
                                switchGearList.Add(cbSolution.SolutionLabel + " - " + cbSolution.Poles);
                            }
                        }
                        break;
                }
            }

            return switchGearList;
        }

        /// <summary>
        /// For each circuit breaker in kc's network, sends one synchronous POST to a local
        /// registration endpoint. The request carries the breaker designation of its current
        /// solution and the international regulation area. Responses are read but not kept. A
        /// breaker without a CircuitBreakerSolution, or a failed request, throws out of this
        /// method.
        /// </summary>
        public void InsertCbRangeIntoDB(
            ElectricalProject eapProject,
            KernelController kc
            )
        {
            foreach (ElectricalNetworkComponent enc in ((ComponentsGroup)kc.CurrentProject.CurrentElectricalNetwork).ElectricalComponents.Values)
            {
                switch (enc.ElectricalNetworkComponentType)
                {
                    case ElectricalNetworkComponentTypeEnumeration.NetCircuitBreaker:
                        NetCircuitBreakerComponent circuitBreaker = enc as NetCircuitBreakerComponent;
                        if (circuitBreaker == null)
                        {
                            continue;
                        }
                        string result = string.Empty;
                        // A new WebClient is created and disposed for each breaker. UploadString
                        // blocks until the response arrives and throws WebException when the
                        // request fails.
                        using (var client = new WebClient())
                        {
                            client.Headers[HttpRequestHeader.ContentType] = "application / x - www - form - urlencoded";
                            string url = "";
                            CircuitBreakerSolution cbSolution = circuitBreaker.CurrentSolution as CircuitBreakerSolution;
                            string type = Constants.InternationalIEC;
                            // The designation and locale travel as query-string values.
                            url = "http://localhost:5000/api/registration?range=" + cbSolution.IBreakDesignation + "&locale=" + type;
                            result = client.UploadString(url, "POST");
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Sends the same registration request for the given range and locale, and returns the
        /// response body.
        /// </summary>
        public string InsertCbRangeIntoSql(
            string cbrange,
            string local
            )
        {
            string result = string.Empty;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application / x - www - form - urlencoded";
                string url = "";
                 url = "http://localhost:5000/api/registration?range=" + cbrange + "&locale=" + local;
                result = client.UploadString(url, "POST");
            }
            return result;
        }

        /// <summary>
        /// True when at least one defect has Error criticality. Warnings and information do not
        /// count, and an empty list gives false.
        /// </summary>
        private bool ResultHasErrors(EngineResult result)
        {
            var def = result.DefectList.Find(x => x.Criticality == CriticalityEnumeration.Error);
            return (def != null);
        }

        #region "Export to Ecodial Desktop"

        /// <summary>
        /// Export to Ecodial Desktop
        /// </summary>
        /// <param name="eapProject"></param>
        /// <returns></returns>
        public Stream ExportToEcodialDesktop(ElectricalProject eapProject)
        {
            // Uses the fixed default culture and a fresh controller. The export handler chosen by
            // the factory receives the controller, the project and this engine, and produces the
            // stream that is returned.
            SetCulturalArea();
            KernelController kc = new KernelController();
            // set it to 1 by default for now, because eTranfo does not handle this well 
            // (ie: preintialize calculated pe ration when setting the option to manual mode)
            kc.PECorrectionFactor = 1;
            IExportHandler exportHandler = ExportHandlerFactory.Instance.Create(ExportHandlerEnumType.EcodialDesktop);
            return exportHandler.Export(ref kc, eapProject, this);
        }

        #endregion

        #region "Debug Engine"

        /// <summary>
        /// Builds a template from a numeric culture identifier and the international area, then
        /// asks for project properties. The returned container is discarded.
        /// </summary>
        public void DebugEngine()
        {
            ProjectParametersHandler project = new ProjectParametersHandler();
            PropertyContainerParam templateParam = new PropertyContainerParam();
            templateParam.Language = new CultureInfo(2057).Name;
            templateParam.RegulationArea = Constants.InternationalIEC;
            project.GetProperties(templateParam);
        }

        #endregion

        #region Functional Engine Stub Model 1

        /// <summary>
        /// Events arrive in creation order, so the last entry is the block the most recent add use
        /// case created.
        /// </summary>
        private void FunctionalBlocks_FunctionalBlockAdded(object sender, FunctionalBlockEventArgs e)
        {
            blocks.Add(e.FunctionalBlock);
        }

        /// <summary>
        /// Unlike most entry points, this sets neither culture nor regulation area. It runs under
        /// whatever the thread already has.
        /// </summary>
        public PropertyContainer GetPropertyContainer(PropertyContainerParam param)
        {
            PropertyGenerator propertyGenerator = new PropertyGenerator();
            PropertyContainer container = propertyGenerator.Create(param);
            return container;
        }

        /// <summary>
        /// Sets culture and area from the parameter, then lets the property generator size the
        /// transformer from the given ratings, voltages, insulation, losses and connections.
        /// </summary>
        public PropertyContainer GetTransformerSizing(TransformerSizingParameter param)
        {
            SetCultureandRegulationArea(param.Language, param.RegulationArea);
            PropertyGenerator propertyGenerator = new PropertyGenerator();
            PropertyContainer container = propertyGenerator.SizeTransformerAndGetProperty(param.Sr, param.MaxCurrentDemand
                , param.Vr, param.SrtLocked, param.Insulation, param.LossesType, param.InputConnection, param.OutputConnection, param.VrInput);
            return container;
        }

        /// <summary>
        /// Culture and area come from the parameter, so the returned values follow the caller's
        /// language.
        /// </summary>
        public List<string> GetCircuitBreakerSolutionValues(CircuitBreakerSolutionConfig param)
        {
            SetCultureandRegulationArea(param.Language, param.RegulationArea);
            PropertyGenerator propertyGenerator = new PropertyGenerator();
            List<string> theList = propertyGenerator.GetCircuitBreakerSolutionValues(param);
            return theList;
        }

        /// <summary>
        /// Uses the fixed default culture rather than the parameter's language. Only the input
        /// voltage and the standard are passed on.
        /// </summary>
        public PropertyContainer GetCircuitBreakerEntireCatalogue(CircuitBreakerSolutionConfig param)
        {
            SetCulturalArea();
            PropertyGenerator propertyGenerator = new PropertyGenerator();
            PropertyContainer container = propertyGenerator.GetCircuitBreakerEntireCatalogue(param.InputVoltage, param.Standard);
            return container;
        }

        /// <summary>
        /// Same pattern as the breaker query: culture from the parameter, then delegation to the
        /// property generator.
        /// </summary>
        public List<string> GetFuseCombinationUnitSolutionValues(FuseCombinationUnitSolutionConfig param)
        {
            SetCultureandRegulationArea(param.Language, param.RegulationArea);
            PropertyGenerator propertyGenerator = new PropertyGenerator();
            List<string> theList = propertyGenerator.GetFuseCombinationUnitSolutionValues(param);
            return theList;
        }

        /// <summary>
        /// Culture and area from the parameter. The generator interprets the rest of the config.
        /// </summary>
        public List<string> GetSwitchSolutionValues(SwitchSolutionConfig param)
        {
            SetCultureandRegulationArea(param.Language, param.RegulationArea);
            PropertyGenerator propertyGenerator = new PropertyGenerator();
            List<string> theList = propertyGenerator.GetSwitchSolutionValues(param);
            return theList;
        }

        /// <summary>
        /// The config carries only the RangesList request, as the enum member's name text. Every
        /// other field keeps its default.
        /// </summary>
        public List<string> GetSwitchRangeValues()
        {
            SetCulturalArea();
            PropertyGenerator propertyGenerator = new PropertyGenerator();
            SwitchSolutionConfig param = new SwitchSolutionConfig();
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.RangesList.ToString();
            List<string> theList = propertyGenerator.GetSwitchSolutionValues(param);
            return theList;
        }

        /// <summary>
        /// Only language and regulation area are copied into a fresh template. The thread culture
        /// is not changed here.
        /// </summary>
        public PropertyContainer GetProjectParameter(PropertyContainerParam param)
        {
            ProjectParametersHandler project = new ProjectParametersHandler();
            PropertyContainerParam templateParam = new PropertyContainerParam();
            templateParam.Language = param.Language;
            templateParam.RegulationArea = param.RegulationArea;
            PropertyContainer container = project.GetProperties(templateParam);
            return container;
        }

        #endregion

        #region Functional Engine Stub Model 2

        /// <summary>
        /// Export to Ecodial Report
        /// </summary>
        /// <param name="eapProject"></param>
        /// <returns></returns>
        public Stream ExportToEcodialReport(ElectricalProject eapProject)
        {
            // Same flow as the desktop export, but the factory is asked for the report handler.
            SetCulturalArea();
            KernelController kc = new KernelController();
            // set it to 1 by default for now, because eTranfo does not handle this well 
            // (ie: preintialize calculated pe ration when setting the option to manual mode)
            kc.PECorrectionFactor = 1;
            IExportHandler exportHandler = ExportHandlerFactory.Instance.Create(ExportHandlerEnumType.WorldReport);
            return exportHandler.Export(ref kc, eapProject, this);
        }

        /// <summary>
        /// Export to Ecodial Light Viewer
        /// </summary>
        /// <param name="eapProject"></param>
        /// <returns></returns>
        public Stream ExportToEcodialLightViewer(ElectricalProject eapProject)
        {
            // Same flow again, with the factory creating the viewer export handler.
            SetCulturalArea();
            KernelController kc = new KernelController();
            // set it to 1 by default for now, because eTranfo does not handle this well 
            // (ie: preintialize calculated pe ration when setting the option to manual mode)
            kc.PECorrectionFactor = 1;
            IExportHandler exportHandler = ExportHandlerFactory.Instance.Create(ExportHandlerEnumType.EcodialLightViewer);
            return exportHandler.Export(ref kc, eapProject, this);
        }

        #endregion
    }
}
