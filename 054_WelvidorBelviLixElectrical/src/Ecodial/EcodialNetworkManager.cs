/*
 * Builds calculation-engine networks from the panel data of a Revit document, then reads
 * calculated values and defects back into an EcodialResult. CreateCalculationProject stores the
 * operation type that every component factory reads. It fills the project parameters under the
 * engine's culture and turns each three-pole main panel into a DistributionBunch: a busbar with an
 * upstream supply chain, a recursive tree of sub-panel branches and load bunches. After the engine
 * runs, GetCalculationResults converts its neutral XML, walks every component and stores
 * unit-normalized values per element. GetCalculationDefects matches each defect to a component of
 * the networks that CreateCalculationProject added to the project. One EcodialResult is passed
 * through each step, so messages left by earlier steps affect later success checks.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitCommonUtils.Trace;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Foliotage;
using QuateZo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
   /////////////////////////////////////////////////////////////////////
   //
   public class EcodialNetworkManager
   {
      /////////////////////////////////////////////////////////////////////
      //
      private Document document = null;

      /// <summary>
      /// Set only by CreateCalculationProject and read by every EcodialComponentFactory built in
      /// the Create* helpers, so those helpers need it set first; CreateLoadBunch also uses it to
      /// decide whether a circuit with an undefined Pr is dropped.
      /// </summary>
      private NetworkOperationType operationType;

      /////////////////////////////////////////////////////////////////////
      //
      public EcodialNetworkManager(Document doc)
      {
         // The document is not checked for null; SetProjectParameters reads its PathName for the
         // project name, and the result messages built below receive it.
         document = doc;
      }

      /////////////////////////////////////////////////////////////////////
      // Create Ecodial plugin network from the project data
      public bool CreateCalculationProject
      (
         List<EcodialPanel> mainPanels,
         EcodialParameterGroup projectParamGroup,
         NetworkOperationType operationType,
         ref ElectricalProject ecodialProject,
         ref EcodialResult result
      )
      {
         using var _ = new MTraceFunc(MethodBase.GetCurrentMethod());

         // projectParamGroup is not checked here; the three checked arguments are tested before
         // the culture is changed, so a null one throws with the thread culture untouched.
         if (mainPanels is null || ecodialProject is null || result is null)
         {
            throw new ArgumentNullException("param is null");
         }

         // Stored before any network is built because CreateNetwork and the load helpers pass it
         // to each component factory they create.
         this.operationType = operationType;

         // Data gathering is done with the calculation engine locale
         var languageBeforeDataGathering = Thread.CurrentThread.CurrentCulture;

         // The finally restores the culture on every exit, including the early false return for a
         // non-three-pole panel and any exception other than InvalidOperationException that
         // escapes the loop.
         try
         {
            // Set new locale
            Thread.CurrentThread.CurrentCulture = EcodialParameterManager.Instance.CurrentCalculationEngine.Language;

            // Runs after the culture switch because SetProjectParameters copies the current
            // culture into project.Language; the parameters stay set on the project even when this
            // method later returns false.
            SetProjectParameters(ref ecodialProject, projectParamGroup);

            var networks = new List<DistributionBunch>();

            // Panels whose IsMainPanel is false are skipped here; sub-panels are built through
            // CreateDownstream when they appear among a main panel's SubElements.
            foreach (var panel in mainPanels)
            {
               if (panel.IsMainPanel)
               {
                  // One non-three-pole main panel aborts the whole run: networks already built for
                  // earlier panels are discarded and never added to the project.
                  if (panel.NumberOfPoles != 3)
                  {
                     result.AddMessage(
                        EcodialResultCriticality.Error,
                        ElectricalLocalizations.Error_NotThreePhasePanel);
                     return false;
                  }

                  DistributionBunch network = null;

                  try
                  {
                     // result is shared by all panels, and CreateNetwork accepts a network only
                     // while result.IsSuccess holds, so messages left by earlier panels can keep
                     // later networks out.
                     if (CreateNetwork(panel, ref network, result))
                     {
                        networks.Add(network);
                     }
                  }
                  catch (InvalidOperationException ioe)
                  {
                     // Only InvalidOperationException is caught per panel, such as the one
                     // CreateLoads throws for a panel element that is not an EcodialPanel; its
                     // message goes straight into Messages.
                     result.Messages.Add(
                        new EcodialResultMessage(EcodialResultCriticality.Error, ioe.Message));

                     // Do not break here because subnetworks may still be created
                  }
               }
            }

            // A single built network makes the call succeed, even if other main panels failed and
            // left error messages.
            if (networks.Count > 0)
            {
               ecodialProject.Networks.AddRange(networks);

               return true;
            }
            else
            {
               // The generic failure message is added only while result still reports success, so
               // it is not stacked on top of a more specific earlier error.
               if (result.IsSuccess)
               {
                  result.AddMessage(
                     EcodialResultCriticality.Error,
                     ElectricalLocalizations.Error_NetworkCreationFailure);
               }

               return false;
            }
         }
         finally
         {
            // Restore language
            Thread.CurrentThread.CurrentCulture = languageBeforeDataGathering;
         }
      }

      /////////////////////////////////////////////////////////////////////
      // Logs critical messages (with component names)
      public void GetCalculationDefects(ElectricalProject ecodialProject, EngineResult result, EcodialResult ecodialResults)
      {
         using var _ = new MTraceFunc(MethodBase.GetCurrentMethod());

         // A name found in two bunches keeps the last one, as ComponentsData does for neighbouring bunches.
         var netCompsTmp = new Dictionary<string, EcodialNetworkComponent>();
         // Every bunch of the project is scanned, so a defect can be matched to a component of any
         // main panel's network.
         foreach (var bunch in ecodialProject.Networks)
         {
            bunch.ComponentsData().ToList().ForEach(x => netCompsTmp[x.Key] = x.Value);
         }

         // The defect list is checked once against the components of all bunches.
         if (result?.DefectList?.Count > 0)
         {
            // When result or its DefectList is null, or the list is empty, nothing is reported.
            result.DefectList.ForEach(OperateOnDefectList);
         }

         // Local function called by the ForEach above; it captures netCompsTmp and document and
         // adds one message per defect to ecodialResults, except the hidden ones.
         void OperateOnDefectList(NetworkDefect d)
         {
            // Defects whose component name is in no bunch, or that have no component, are
            // reported without a link to a model element.
            if (!string.IsNullOrEmpty(d.Component) && netCompsTmp.TryGetValue(d.Component, out var comp))
            {
               //This is due to the fact that empty panels have their load name changed to Load_<panelName>(002). Eodial may report a critical error
               //because the calculated load would be 0 A, which in reality is a fictional load that has no current passing into it...
               if (EcodialParameterManager.Instance.CalculationMethod == CalculationMethod.EstimatedLoads &&
               comp.OwnerBunch?.GetType() == typeof(PassiveLoadBunch) && d.Type == TypeEnumeration.ModelingRuleValidation)
               {
                  // Hidden defects are only traced and never reach ecodialResults. The owner check
                  // uses exact type equality, so a bunch of a type derived from PassiveLoadBunch
                  // is not hidden. Other defect types and the other calculation method are not
                  // hidden either.
                  MTrace.WriteLine(
                     MTrace.Note,
                     "Message (hidden): criticality: {0}, component: {1}, message: {2}",
                     d.Criticality.ToString(),
                     comp.Name,
                     d.Message);
               }
               else
               {
                  // The matched component and the document are passed along with the defect,
                  // giving this message the component context that the fallback branch below
                  // lacks.
                  EcodialResultMessage m = new EcodialResultMessage(
                     document, comp, d);

                  ecodialResults.AddMessage(m);

                  MTrace.WriteLine(
                     MTrace.Note,
                     "Message: criticality: {0}, component: {1}, message: {2}",
                     d.Criticality.ToString(),
                     comp.Name,
                     d.Message);
               }
            }
            else
            {
               // Criticality and type are cast by numeric value, so this relies on the engine's
               // enumerations and EcodialResultCriticality/EcodialResultType sharing the same
               // underlying values.
               ecodialResults.AddMessage((EcodialResultCriticality)d.Criticality, (EcodialResultType)d.Type, d.Message);

               MTrace.WriteLine(
                  MTrace.Note,
                  "Message: criticality: {0}, message: {1}",
                  d.Criticality.ToString(),
                  d.Message);
            }
         }
      }

      /////////////////////////////////////////////////////////////////////
      // Gets calculation results to Ecodial results
      public bool GetCalculationResults(EngineResult engineResult, EcodialResult result)
      {
         using var _ = new MTraceFunc(MethodBase.GetCurrentMethod());

         var modelDataFactory = new ModelDataFactory();
         var modelDataAdapter = modelDataFactory.Create(ModelDataAdapterEnumeration.ATOMIC);

         // The engine's neutral XML is parsed through the ATOMIC adapter. The components read here
         // come from that converted model, not from the objects built by CreateCalculationProject,
         // and are tied back to elements only through their Handle.
         var modelDataInfo = modelDataAdapter.Convert(engineResult.NeutralFileXml.ToString());

         foreach (var bunch in modelDataInfo.Networks)
         {
            // Switchboard
            foreach (var component in bunch.Components)
            {
               GetCalculatedParameters(component, result);
            }

            // Upstream bunches are read one level deep: only their own Components, not any bunches
            // hanging off them.
            foreach (var parallelBunch in bunch.Upstream)
            {
               foreach (var component in parallelBunch.Components)
               {
                  GetCalculatedParameters(component, result);
               }
            }

            // Downstream
            foreach (var parallelBunch in bunch.Downstream)
            {
               // A fresh list per downstream bunch is filled by Traverse in depth-first order
               // before its values are collected. For a sub-panel that order is protective device,
               // cable, busbar, then everything below it.
               List<NetComponent> componentTreeBranch = new List<NetComponent>();

               Traverse(parallelBunch, FlattenTree, componentTreeBranch);

               foreach (var treeComponent in componentTreeBranch)
               {
                  GetCalculatedParameters(treeComponent, result);
               }
            }
         }

         // Always true; a component whose values cannot be tied to an element is only traced by
         // GetCalculatedParameters, while exceptions from the conversion propagate.
         return true;
      }

      /////////////////////////////////////////////////////////////////////
      // DFS visit
      public delegate void ComponentVisitorDelegate(IEnumerable<NetComponent> comp, object arg);

      /////////////////////////////////////////////////////////////////////
      // DFS (Depth first search) traversal over the network tree 
      public void Traverse(FunctionalBunch comp, EcodialNetworkManager.ComponentVisitorDelegate cvd, object arg)
      {
         // Pre-order: a bunch's own components are visited before its Downstream bunches, and
         // Upstream is never followed. Recursion goes one level per nested bunch.
         cvd(comp.Components, arg);

         foreach (var downstreamComp in comp.Downstream)
         {
            Traverse(downstreamComp, cvd, arg);
         }
      }

      /////////////////////////////////////////////////////////////////////
      // Flatten the network tree
      private void FlattenTree(IEnumerable<NetComponent> comp, object arg)
      {
         // arg must be the List<NetComponent> passed to Traverse; any other object makes the
         // as-cast yield null and AddRange throw.
         var result = arg as List<NetComponent>;
         result.AddRange(comp);
      }

      /////////////////////////////////////////////////////////////////////
      //
      private void SetProjectParameters
      (
         ref ElectricalProject project,
         EcodialParameterGroup projectParameterGroup
      )
      {
         using var _ = new MTraceFunc(MethodBase.GetCurrentMethod());

         // Copies the thread culture, which CreateCalculationProject has already switched to the
         // engine language.
         project.Language = Thread.CurrentThread.CurrentCulture;

         // Settings and Parameters are replaced by new objects, so values left by an earlier call
         // on the same project are dropped.
         project.Settings = new JaldeMex.EAP.FunctionalBlockBuilder.ProjectSettings();
         project.Settings.ProjectName = Path.GetFileNameWithoutExtension(document.PathName);

         project.Parameters = new ProjectParameters();

         // Electrical Network Parameters
         project.Parameters.ElectricalNetworkParameters = new ElectricalNetworkParameters();
         // Frequency, target cos phi and the compensation threshold are fixed here and not read
         // from projectParameterGroup; none of the names handled below overrides them.
         project.Parameters.ElectricalNetworkParameters.Frequency = 50;
         project.Parameters.ElectricalNetworkParameters.TargetCosPhi = 0.928;
         project.Parameters.ElectricalNetworkParameters.ReactivePowerForCompensationThreshold = 50000;

         // Fuse combination
         project.Parameters.FuseCombinationUnitParameters = new FuseCombinationUnitParameters();

         // Cables
         project.Parameters.CablesParameters = new CablesParameters();

         // Load
         project.Parameters.LoadParameters = new LoadParameters();

         foreach (var parameter in projectParameterGroup.Parameters)
         {
            // dbl stays 0.0 for parameters not stored as Double, so a numeric field assigned from
            // such a parameter gets 0.0 instead of its text.
            double dbl = 0.0;

            // A Double parameter whose Value fails to parse is skipped entirely, including the
            // trace line; parameters of any other storage type always pass.
            if (parameter.StorageType != StorageType.Double ||
               StaticUtils.StringToDouble(parameter.Value, ref dbl))
            {
               if (parameter.ProjectCategoryId == ProjectParameterCategoryId.PrjCables)
               {
                  // Names are matched exactly and case-sensitively; unknown names in a known
                  // category are ignored but still traced.
                  switch (parameter.Name)
                  {
                     case "_cablesMaxCsaRequested":
                        project.Parameters.CablesParameters.CablesMaxCsaRequested = dbl;
                        break;

                     case "_cablesNeutralPhaseCsaRequested":
                        // The neutral-phase setting and the default sizing current below take the
                        // raw string rather than the parsed number.
                        project.Parameters.CablesParameters.CablesNeutralPhaseCsaRequested = parameter.Value;
                        break;

                     case "_cablesAirAmbientTemperature":
                        project.Parameters.CablesParameters.CablesAirAmbientTemperature = dbl;
                        break;

                     case "_cablesGroundAmbientTemperature":
                        project.Parameters.CablesParameters.CablesGroundAmbientTemperature = dbl;
                        break;

                     case "_cablesMaxDeltaU":
                        project.Parameters.CablesParameters.CablesMaxDeltaU = dbl;
                        break;

                     case "_cablesDefaultSizingCurrent":
                        project.Parameters.CablesParameters.CablesDefaultSizingCurrent = parameter.Value;
                        break;
                  }
               }
               else if (parameter.ProjectCategoryId == ProjectParameterCategoryId.PrjLoad)
               {
                  if (parameter.Name.Equals("_passiveLoadsMaxDeltaU", StringComparison.Ordinal))
                  {
                     project.Parameters.LoadParameters.PassiveLoadsMaxDeltaU = dbl;
                  }
                  else if (parameter.Name.Equals("_socketsMaxDeltaU", StringComparison.Ordinal))
                  {
                     project.Parameters.LoadParameters.SockectsMaxDeltaU = dbl;
                  }
               }
               else if (parameter.ProjectCategoryId == ProjectParameterCategoryId.PrjFuseCombinationUnit)
               {
                  if (parameter.Name.Equals("_fuseTechnology", StringComparison.Ordinal))
                  {
                     project.Parameters.FuseCombinationUnitParameters.FuseTechnology = parameter.Value;
                  }
               }

               // Traced for every parameter that passed the storage check, whether or not a field
               // was set from it.
               MTrace.WriteLine(
                  MTrace.Note,
                  "\t{0,-15}{1,-40}{2,-30}",
                  "Parameter:",
                  parameter.Name,
                  parameter.Value);
            }
         }
      }

      /////////////////////////////////////////////////////////////////////
      //
      private bool CreateNetwork
      (
         EcodialPanel mainPanel,
         ref DistributionBunch network,
         EcodialResult result
      )
      {
         using var _ = new MTraceFunc(MethodBase.GetCurrentMethod());

         // Otherwise network is left untouched and false is returned, so a main panel with no
         // sub-elements yields no network at all.
         if (mainPanel.IsMainPanel && mainPanel.HasSubElements)
         {
            var factory = new EcodialComponentFactory(mainPanel, operationType);
            var nf = new FunctionalBunchFactory();

            // Create switchboard first
            var bus = factory.Create(
               EcodialParameterGroupId.Switchboard,
               ComponentTypeId.NetBusbar,
               result) as NetBusbar;

            // The busbar bunch is the root; the upstream chain and the downstream bunches are
            // attached to it below.
            var distributionBunch = nf.Create(bus);

            // Create the upstream comp
            var upComps = new List<NetComponent>();

            // Create source comp
            var source = factory.Create(
               EcodialParameterGroupId.Source,
               mainPanel.SourceComponentType.Id,
               result);
            // upComps order is the order given to the bunch factory: source, then the MV cable, MV
            // protection and transformer when present, then cable and protective device.
            upComps.Add(source);

            // Only create NetMVCable if the "main" source (i.e. not PV) is a transformer
            if (source is NetSource)
            {
               // Create MV Cable
               var mvCable = factory.Create(
                  EcodialParameterGroupId.Source,
                  ComponentTypeId.NetMVCable,
                  result);
               upComps.Add(mvCable);

               // Create MV Protection
               var mvProtection = factory.Create(
                  EcodialParameterGroupId.Source,
                  ComponentTypeId.NetMVProtection,
                  result);
               upComps.Add(mvProtection);

               // Create transformer
               var transformer = factory.Create(
                  EcodialParameterGroupId.Source,
                  ComponentTypeId.NetPowerTransformer,
                  result);
               upComps.Add(transformer);
            }

            // Create cable
            var cable = factory.Create(
               EcodialParameterGroupId.Cable,
               mainPanel.CableComponentType.Id,
               result);
            upComps.Add(cable);

            // Create protection device
            var protectionDevice = factory.Create(
               EcodialParameterGroupId.ProtectiveDevice,
               mainPanel.ProtectiveDeviceComponentType.Id,
               result);
            upComps.Add(protectionDevice);

            // Create upstream bunch
            var upBunch = nf.Create(upComps);
            // If no upstream bunch is created, the switchboard simply has no upstream link and the
            // network is still built.
            if (upBunch != null)
            {
               distributionBunch.Upstream.Add(upBunch);
            }

            // Create downstream traverses the tree
            // Some of the comps are created when creating downstream 
            var downstream = new List<FunctionalBunch>();
            // Sub-panel branches are added before the panel's own loads, so they come first in
            // Downstream.
            if (CreateDownstream(mainPanel, ref downstream, result))
            {
               distributionBunch.Downstream.AddRange(downstream);
            }

            var loads = this.CreateLoads(mainPanel, result);
            if (loads != null)
            {
               distributionBunch.Downstream.AddRange(loads);
            }

            // Checked on the shared result after every component is created; an error from any
            // factory call, load or earlier panel keeps this network out.
            if (result.IsSuccess)
            {
               network = distributionBunch;

               return true;
            }
         }

         return false;
      }

      private List<FunctionalBunch> CreateLoads(IEcodialNetworkElement networkElement, EcodialResult result)
      {
         using var _ = new MTraceFunc(MethodBase.GetCurrentMethod());
         // Only EcodialPanel elements carry loads here; anything else throws the
         // InvalidOperationException that CreateCalculationProject catches per panel.
         if (!(networkElement is EcodialPanel panel))
         {
            throw new InvalidOperationException("Network element is not a panel");
         }
         var downstream = new List<FunctionalBunch>();

         // Estimated loads give one bunch for the whole panel; otherwise each circuit sub-element
         // gets its own bunch.
         if (EcodialParameterManager.Instance.CalculationMethod == CalculationMethod.EstimatedLoads)
         {
            FunctionalBunch estimatedLoadBunch = this.CreateEstimatedLoadBunch(panel, result);

            if (estimatedLoadBunch == null)
            {
               // A panel without a defined estimated load contributes no load bunch;
               // CreateEstimatedLoadBunch has already reported it.
               return null;
            }

            downstream.Add(estimatedLoadBunch);
         }
         else
         {
            // Non-circuit sub-elements are left to CreateDownstream, and circuits that
            // CreateLoadBunch drops are skipped.
            var circuits = panel.SubElements.Where(e => { return e.IsCircuit; }).ToList();
            foreach (var circuit in circuits)
            {
               var loadBunch = this.CreateLoadBunch(circuit, result);

               if (loadBunch != null)
               {
                  downstream.Add(loadBunch);
               }
            }
         }
         // null rather than an empty list signals no loads; both callers check for null before
         // AddRange.
         if (downstream.Count > 0)
         {
            return downstream;
         }
         else
         {
            MTrace.WriteLine(MTrace.Note, "Load bunch not added");

            return null;
         }
      }

      /////////////////////////////////////////////////////////////////////
      // 
      private FunctionalBunch CreateLoadBunch(IEcodialNetworkElement circuit, EcodialResult result)
      {
         using var _ = new MTraceFunc(MethodBase.GetCurrentMethod());

         // The factory is bound to the circuit, so each component is built from that circuit's
         // data and the current operation type.
         var factory = new EcodialComponentFactory(circuit, operationType);

         var loadCompList = new List<NetComponent>();

         var bf = new FunctionalBunchFactory();

         var protectionDevice = factory.Create(
            EcodialParameterGroupId.ProtectiveDevice,
            circuit.ProtectiveDeviceComponentType.Id,
            result);
         // The list order protective device, cable, load is the order handed to the bunch factory.
         loadCompList.Add(protectionDevice);

         var cable = factory.Create(
            EcodialParameterGroupId.Cable,
            circuit.CableComponentType.Id,
            result);
         loadCompList.Add(cable);

         var loadComponent = factory.Create(
            EcodialParameterGroupId.Load,
            circuit.LoadComponentType.Id,
            result);
         loadCompList.Add(loadComponent);

         // Only the first Load parameter group is inspected.
         var loadGroup = circuit.ParameterGroups.Where(x => x.GroupId == EcodialParameterGroupId.Load).FirstOrDefault();
         if (loadGroup != null)
         {
            EcodialParameter loadParam = null;
            // The check fires only when a Pr parameter for the circuit's load type exists and has
            // no value; a missing parameter or a defined value lets the bunch through unchanged.
            if ((loadGroup.GetParameter("Pr", circuit.LoadComponentType.Id, ref loadParam)) &&
                !loadParam.IsValueDefined)
            {
               var elementName = EcodialNetworkComponent.ConstructComponentName(
                  circuit,
                  EcodialParameterGroupId.Load,
                  circuit.LoadComponentType.Id);

               result.AddMessage(new EcodialResultMessage(document, EcodialResultCriticality.Information, elementName, circuit.ApiElement.Id, EcodialParameterGroupId.Load,
                  ElectricalLocalizations.Error_CircuitExcludedFromCalculation));

               // In Validation mode the circuit stays in the network despite the message, so it is
               // still validated; in every other mode it is dropped and CreateLoads skips it.
               if (this.operationType != NetworkOperationType.Validation)
               {
                  return null;
               }
            }
         }
         return bf.Create(loadCompList);
      }

      /////////////////////////////////////////////////////////////////////
      //
      private FunctionalBunch CreateEstimatedLoadBunch(EcodialPanel panel, EcodialResult result)
      {
         using var _ = new MTraceFunc(MethodBase.GetCurrentMethod());

         // Without a load value no placeholder chain is built for the panel.
         if (!panel.HasLoad)
         {
            var elementName = EcodialNetworkComponent.ConstructComponentName(panel, EcodialParameterGroupId.Switchboard, ComponentTypeId.NetLoad);
            var statusMessage = string.Format("{0}: {1}",
               ElectricalLocalizations.EcodialParam_Pr_Estimated,
               ElectricalLocalizations.ParameterOperationStatus_ValueNotDefined);

            // A panel with sub-panels still gets downstream branches from CreateDownstream, so the
            // missing value is only a warning. Without sub-panels, nothing would hang below its
            // busbar in this mode, so it is reported as an error.
            if (panel.HasSubPanels)
            {
               result.AddMessage(new EcodialResultMessage(document, EcodialResultCriticality.Warning, elementName, panel.ElemID, EcodialParameterGroupId.Switchboard, statusMessage));
               MTrace.WriteLine(MTrace.Warning, "Estimated load not defined");
            }
            else
            {
               result.AddMessage(new EcodialResultMessage(document, EcodialResultCriticality.Error, elementName, panel.ElemID, EcodialParameterGroupId.Switchboard, statusMessage));
               MTrace.WriteLine(MTrace.Error, "Estimated load not defined");
            }
            MTrace.WriteLine(MTrace.Note, "Estimated Load bunch not added");
            return null;
         }

         var factory = new EcodialComponentFactory(panel, operationType);

         var loadCompList = new List<NetComponent>();

         var bunchFactory = new FunctionalBunchFactory();

         // AdditionalComponent - Place holder for protection device
         var protectionDevice = factory.Create(
            EcodialParameterGroupId.Undefined,
            ComponentTypeId.NetCircuitBreaker,
            createForEstimatedLoad: true,
            result);
         loadCompList.Add(protectionDevice);

         // AdditionalComponent - Place holder for cable
         var cable = factory.Create(
            EcodialParameterGroupId.Undefined,
            ComponentTypeId.NetCable,
            createForEstimatedLoad: true,
            result);
         loadCompList.Add(cable);

         // Load Component
         var loadComponent = factory.Create(
            EcodialParameterGroupId.Switchboard,
            ComponentTypeId.NetLoad,
            createForEstimatedLoad: true,
            result);
         loadCompList.Add(loadComponent);

         return bunchFactory.Create(loadCompList);
      }

      /////////////////////////////////////////////////////////////////////
      //
      private bool CreateDownstream(IEcodialNetworkElement networkElement, ref List<FunctionalBunch> downstream, EcodialResult result)
      {
         using var _ = new MTraceFunc(MethodBase.GetCurrentMethod());

         // A leaf element ends the recursion with no branches.
         if (!networkElement.HasSubElements)
         {
            return false;
         }

         var bunchFactory = new FunctionalBunchFactory();

         foreach (var subElement in networkElement.SubElements)
         {
            // Only sub-panels become branches here; circuits are handled by CreateLoads.
            if (subElement.IsPanel)
            {
               // Create document parallel module
               var factory = new EcodialComponentFactory(subElement, operationType);

               // No source, so new compList
               var subCompList = new List<NetComponent>();

               // Create protection device
               var pd = factory.Create(
                  EcodialParameterGroupId.ProtectiveDevice,
                  subElement.ProtectiveDeviceComponentType.Id,
                  result);
               subCompList.Add(pd);

               // Create cable
               var cable = factory.Create(
                  EcodialParameterGroupId.Cable,
                  subElement.CableComponentType.Id,
                  result);
               subCompList.Add(cable);

               // Create parallel module first
               var parallelBunch = bunchFactory.Create(subCompList);
               // If the feeder bunch cannot be created, the whole sub-panel, with everything below
               // it, is left out.
               if (parallelBunch != null)
               {
                  // Create the bus
                  var bus = factory.Create(
                     EcodialParameterGroupId.Switchboard,
                     ComponentTypeId.NetBusbar,
                     result) as NetBusbar;

                  // Create main module
                  var mainModule = bunchFactory.Create(bus);
                  // If no main module is created, the feeder bunch is still added, but without
                  // busbar, sub-branches or loads.
                  if (mainModule != null)
                  {
                     // Create downstream bunches recursively
                     var branch = new List<FunctionalBunch>();
                     // Recursion goes one level per nested panel, each with its own branch list.
                     if (CreateDownstream(subElement, ref branch, result))
                     {
                        mainModule.Downstream.AddRange(branch);
                     }

                     // Throws InvalidOperationException if the sub-element has IsPanel set but is
                     // not an EcodialPanel; it unwinds up to the per-panel catch in
                     // CreateCalculationProject.
                     var subLoads = this.CreateLoads(subElement, result);
                     if (subLoads != null)
                     {
                        mainModule.Downstream.AddRange(subLoads);
                     }

                     // Link parallel  and main modules
                     parallelBunch.Downstream.Add(mainModule);
                  }

                  downstream.Add(parallelBunch);
               }
            }
         }

         // downstream is passed by ref and only appended to, so earlier contents would count too;
         // both callers pass a new list.
         if (downstream.Count > 0)
         {
            return true;
         }

         return false;
      }

      /////////////////////////////////////////////////////////////////////
      //
      private string GetInternalParameterValue(string name, string originalValue)
      {
         // Eliminate extra ending such as ":", " kA" and " m"
         string newValue = originalValue;
         // Everything up to and including the first colon is dropped, so "label: 12,5 kA" becomes
         // "12,5 kA".
         if (newValue.Contains(':'))
         {
            newValue = newValue.Substring(newValue.IndexOf(':') + 1);
            newValue = newValue.Trim();
         }

         // Change "," to "."
         newValue = newValue.Replace(',', '.');

         // Only the first matching rule in this order applies. For example "12,5 kA" has become
         // "12.5 kA", then "12.5", and if StringToDouble accepts it, 12500 amperes written as
         // "12500".
         if (newValue.EndsWith(" kA"))
         {
            // Remove " kA"
            newValue = newValue.Remove(newValue.IndexOf(" kA"));

            double dValue = 0.0;
            // If parsing fails, the stripped text is returned without conversion.
            if (StaticUtils.StringToDouble(newValue, ref dValue))
            {
               dValue = UnitUtils.Convert(dValue, UnitTypeId.Kiloamperes, UnitTypeId.Amperes);

               // Invariant culture keeps a dot as decimal separator whatever the thread culture
               // is.
               newValue = Convert.ToString(dValue, CultureInfo.InvariantCulture);
            }
         }
         else if (newValue.EndsWith(" m"))
         {
            // Remove " m"
            // Do not convert, assume that these are all in metres
            newValue = newValue.Remove(newValue.IndexOf(" m"));
         }
         else if (newValue.EndsWith(" %"))
         {
            newValue = newValue.Remove(newValue.IndexOf(" %"));
         }
         else if (newValue.EndsWith(" kVA"))
         {
            newValue = newValue.Remove(newValue.IndexOf(" kVA"));

            double dValue = 0.0;
            if (StaticUtils.StringToDouble(newValue, ref dValue))
            {
               // For example "630 kVA" becomes "630" and then "630000".
               dValue = UnitUtils.Convert(dValue, UnitTypeId.KilovoltAmperes, UnitTypeId.VoltAmperes);

               newValue = Convert.ToString(dValue, CultureInfo.InvariantCulture);
            }
         }
         else if (name.StartsWith("Capacity"))
         {
            double dValue = 0.0;
            if (StaticUtils.StringToDouble(newValue, ref dValue))
            {
               dValue = UnitUtils.Convert(dValue, UnitTypeId.Kiloamperes, UnitTypeId.Amperes);

               newValue = Convert.ToString(dValue, CultureInfo.InvariantCulture);
            }
         }
         else if (name.Equals("FuseIn", StringComparison.Ordinal))
         {
            // Only FuseIn loses an ampere suffix; other values ending in " A" are returned with
            // it.
            var unitIndex = newValue.IndexOf(" A");
            if (unitIndex >= 0)
            {
               newValue = newValue.Remove(unitIndex);
            }
         }

         return newValue;
      }

      /////////////////////////////////////////////////////////////////////
      //
      private void GetCalculatedParameters(NetComponent comp, EcodialResult result)
      {
         // Components without a handle cannot be tied to an element, so they are only traced.
         if (string.IsNullOrEmpty(comp.Handle))
         {
            MTrace.WriteLine(
               MTrace.Note,
               "Component {0}: {1}",
               EcodialComponentType.ComponentType(comp).ToString(),
               comp.Name);

            MTrace.WriteLine(
               MTrace.Note,
               "\tNo parameters to return");

            return;
         }

         var elemId = ElementId.InvalidElementId;
         var groupId = EcodialParameterGroupId.Undefined;
         var componentTypeId = ComponentTypeId.Undefined;

         // The handle yields the element id, parameter group and component type under which values
         // are filed; if it does not decode, nothing is recorded for this component.
         if (!EcodialNetworkComponent.GetIdsFromHandle(comp.Handle, ref elemId, ref groupId, ref componentTypeId))
         {
            MTrace.WriteLine(MTrace.Error, "Invalid handle");

            return;
         }

         MTrace.WriteLine(
            MTrace.Note,
            "Component {0}: {1}",
            componentTypeId.ToString(),
            comp.Name);

         // One result set per component, keyed by its element id.
         var elemResults = new EcodialResultParameters(elemId);

         // Get all parameters
         var properties = comp.GetProperties(
            ColumnDisplayFlag.Eu |
            ColumnDisplayFlag.Si);

         foreach (var p in properties)
         {
            // Each raw display value is normalized before storing, and the trace shows the raw and
            // normalized forms side by side.
            var newValue = GetInternalParameterValue(p.Key, p.Value);

            MTrace.WriteLine(
               MTrace.Note,
               "\t{0,-15}{1,-40}{2,-30}{3,-30}",
               "Parameter:",
               p.Key,
               p.Value,
               newValue);

            elemResults.Add(
               groupId,
               componentTypeId,
               p.Key,
               newValue);
         }

         // Added once per component, even when it returned no properties.
         result.AddParameters(elemResults);
      }
   }
}
