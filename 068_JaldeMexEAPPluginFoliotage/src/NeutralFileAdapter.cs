/*
 * Converts neutral file XML into a ModelDataInfo made of functional bunches built around busbars.
 * Convert reads the XML into the internal model, asks BusbarAssociator for source-to-busbar
 * pairings, and flattens each source's branch with Helper.Instance.Traverse and the FlattenTree
 * callback. GetSourceComponentList splits that branch into upstream lists. PropertyFiller turns
 * components into NetComponents, and FunctionalBunchFactory builds bunches that are linked
 * upstream or downstream of the current busbar bunch. Print and PrintTree write components and
 * their properties to the console.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader;
using JaldeMex.EAP.Plugin.Foliotage.Utils;
using JaldeMex.EAP.Plugin.Foliotage.Utils.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using NFR = JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel;

namespace JaldeMex.EAP.Plugin.Foliotage
{
    internal class NeutralFileAdapter : ModelDataAdapter, IModelDataAdapter
    {
        #region Private Methods
        private BusbarAssociator busbarAssociator = new BusbarAssociator();

        private PropertyFiller _propertyFiller = new PropertyFiller();
        private FunctionalBunchFactory _fbFactory = new FunctionalBunchFactory();

        /// <summary>
        /// Traverse callback that adds each visited component once to the list passed as arg, so a
        /// component reached again is not duplicated, and the list order follows the order in which
        /// Traverse supplies components.
        /// </summary>
        private void FlattenTree(NFR.Component comp, object arg)
        {
            var list = arg as List<NFR.Component>;

            if (!list.Contains(comp))
            {
                list.Add(comp);
            }
        }

        /// <summary>
        /// Groups components by level: when the dictionary already holds a list for level, the
        /// component is appended to that list instead of to arg, and only a non-empty level is
        /// stored back into the dictionary.
        /// </summary>
        private void FlattenTree(NFR.Component comp, object arg, object arg1, string level)
        {
            var list = arg as List<NFR.Component>;
            var levelDic = arg1 as Dictionary<string, List<NFR.Component>>;
            if (levelDic.ContainsKey(level))
            {
                list = levelDic[level];
            }
            list.Add(comp);
            if (level != string.Empty)
            {
                levelDic[level] = list;
            }
        }

        /// <summary>
        /// The components before the first busbar form one list, and each later MVSwitch starts
        /// another list that is headed by the branch's first component and closed by the next
        /// CircuitBreaker or Fuse.
        /// </summary>
        private List<List<NFR.Component>> GetSourceComponentList(List<NFR.Component> compList)
        {
            List<List<NFR.Component>> upstreams = new List<List<NFR.Component>>();
            List<NFR.Component> currentList = new List<NFR.Component>();

            string deltaU = string.Empty;

            foreach (NFR.Component comp in compList)
            {
                // The first busbar ends the scan; if the branch has no busbar, currentList holds
                // every component but is never added to upstreams.
                if (comp.Type == ComponentTypeEnum.Busbar)
                {
                    //Add DeltaU value to all components in currentList
                    deltaU = comp.GetComponentProperty(PropertyNameEnum.GeneralDeltaU);
                    // The busbar's GeneralDeltaU is copied as a percent onto every component
                    // before it, so a busbar holding 3 gives each of those components 3 %.
                    currentList.ForEach(x => x.SetComponentProperty(PropertyNameEnum.GeneralDeltaU, deltaU.ToString(), UnitEnum.Percent));
                    upstreams.Add(currentList);
                    break;
                }

                currentList.Add(comp);
            }

            // Add las MVSwitch and the rest of components
            bool addMVSwitchLink = false;
            List<NFR.Component> mvSwitchComponentList = null;
            foreach (NFR.Component comp in compList)
            {
                if (comp.Type == ComponentTypeEnum.MVSwitch)
                {
                    // MVSwitches already in the pre-busbar list do not start a new list.
                    if (currentList.Contains(comp))
                    {
                        continue;
                    }
                    addMVSwitchLink = true;
                    // Each list is headed by currentList[0], the first component of the branch,
                    // which needs the first loop to have collected at least one component.
                    mvSwitchComponentList = new List<NFR.Component>();

                    //Add sourceComponent
                    mvSwitchComponentList.Add(currentList[0]);
                }

                if (addMVSwitchLink)
                {
                    mvSwitchComponentList.Add(comp);

                    // The closing breaker or fuse is included in the list, and a switch with no
                    // breaker or fuse after it yields no list.
                    if (comp.Type == ComponentTypeEnum.CircuitBreaker || comp.Type == ComponentTypeEnum.Fuse)
                    {
                        upstreams.Add(mvSwitchComponentList);
                        addMVSwitchLink = false;
                    }
                }
            }

            return upstreams;
        }
        #endregion

        /// <summary>
        /// Returns one ModelDataInfo whose Networks holds a busbar bunch for each source that has
        /// an association.
        /// </summary>
        public JaldeMex.EAP.FunctionalBlockBuilder.ModelDataInfo Convert(string neutralFileXml)
        {
            ModelDataInfo modelInfo = new ModelDataInfo();
            NFR.ConversionResult conversionResult = NeutralFileReader.NeutralFileReader.ConvertToInternalModel(neutralFileXml);

            List<NFR.BusbarComponentAssociation> busbarComponentAssociations = busbarAssociator.GetSourcesBusbarAssociations(conversionResult);

            // Loop through source components
            int assocListIndex = 0;
            // Runs once per association and takes the source at the same index, then looks up that
            // source's busbar by Id, because dependent associations were moved to the end of the
            // list.
            while (assocListIndex < busbarComponentAssociations.Count)
            {
                NFR.Component sourceComponent = conversionResult.SourceComponents[assocListIndex];

                //Go to the next branch from sourceComponent
                List<NFR.Component> branchComponentsList = new List<NFR.Component>();
                Helper.Instance.Traverse(sourceComponent, FlattenTree, branchComponentsList);

                // Get the Busbar correponding to the sourceComponent
                NFR.Component tempBusbarSource = null;
                foreach(NFR.BusbarComponentAssociation assoc in busbarComponentAssociations)
                {
                    if(assoc.Component.Id == sourceComponent.Id)
                    {
                        tempBusbarSource = assoc.AssociatedBusbar;
                        break;
                    }
                }

                // A source with no matching association adds nothing to the model.
                if(tempBusbarSource == null)
                {
                    assocListIndex++;
                    continue;
                }

                NetComponent netBusBar = _propertyFiller.GetFilledNetComponent(tempBusbarSource);

                DistributionBunch busbarFunctionalBunch = _fbFactory.Create(netBusBar as DistributionComponent);

                // Only this first busbar bunch goes into Networks, and busbars met further
                // downstream are reached only through bunch links.
                modelInfo.Networks.Add(busbarFunctionalBunch);

                // Upstream
                List<List<NFR.Component>> upstreams = GetSourceComponentList(branchComponentsList);
                List<NFR.Component> addedcomponents = new List<NFR.Component>();

                // Each upstream list becomes one bunch on the busbar's Upstream side, and its
                // components are remembered so that the downstream pass leaves them out.
                foreach (List<NFR.Component> upstreamComponents in upstreams)
                {
                    var filledNetCompList = _propertyFiller.GetFilledNetComponentList(upstreamComponents);
                    FunctionalBunch fb = _fbFactory.Create(filledNetCompList);

                    busbarFunctionalBunch.Upstream.Add(fb);
                    addedcomponents.AddRange(upstreamComponents);
                }

                // Downstream
                List<NFR.Component> downstreamComponents = new List<NFR.Component>();

                // Add only components that are not in upstream, and exclude the busbar
                foreach (NFR.Component comp in branchComponentsList)
                {
                    // Matches by exact Id, so only components already in an upstream are skipped.
                    var compList = addedcomponents.Where(x => x.Id == comp.Id).ToList();

                    if (compList.Count > 0)
                    {
                        continue;
                    }
                    else
                    {
                        // The source's busbar is already represented by busbarFunctionalBunch, so
                        // it is not added again.
                        if (comp.Id == tempBusbarSource.Id)
                        {
                            continue;
                        }

                        downstreamComponents.Add(comp);
                    }
                }

                // Convert components to NetComponent
                var filledDownstreamList = _propertyFiller.GetFilledNetComponentList(downstreamComponents);

                // netComponents gathers plain components until a component that marks a bunch
                // boundary arrives.
                List<NetComponent> netComponents = new List<NetComponent>();
                foreach (NetComponent filledDownComp in filledDownstreamList)
                {
                    // Components without IFunctionalBunchIndicator just accumulate.
                    if (!(filledDownComp is IFunctionalBunchIndicator))
                    {
                        netComponents.Add(filledDownComp);
                        continue;
                    }

                    // A boundary component that is not a distribution belongs to the bunch it
                    // closes, while a DistributionComponent is kept out of it.
                    if (!(filledDownComp is DistributionComponent))
                    {
                        netComponents.Add(filledDownComp);
                    }

                    FunctionalBunch sameBranchFB = _fbFactory.Create(netComponents);


                    if (filledDownComp is DistributionComponent)
                    {

                        // A distribution component starts a new busbar: the pending bunch goes
                        // under the current busbar bunch, and a new busbar bunch goes under that
                        // pending bunch and receives later boundaries; for A, B, then distribution
                        // D, A and B form one bunch under the first busbar, and D's bunch hangs
                        // below that bunch.
                        busbarFunctionalBunch.Downstream.Add(sameBranchFB);

                        busbarFunctionalBunch = _fbFactory.Create(filledDownComp as DistributionComponent);

                        // Link to new busbar
                        sameBranchFB.Downstream.Add(busbarFunctionalBunch);
                    }
                    else
                    {
                        // Bunches that the factory marks as IFeederBunchIndicator go on the
                        // current busbar's Upstream side, and all other bunches go on its
                        // Downstream side.
                        if (sameBranchFB is IFeederBunchIndicator)
                        {
                            busbarFunctionalBunch.Upstream.Add(sameBranchFB);
                        }
                        else
                        {
                            busbarFunctionalBunch.Downstream.Add(sameBranchFB);
                        }

                    }

                    // Clearing makes the next bunch start from an empty list.
                    netComponents.Clear();
                }

                assocListIndex++;
            }

            return modelInfo;
        }


        /// <summary>
        /// Writes Id, Type and the first property's value, then every property as name=value, so it
        /// expects at least one property.
        /// </summary>
        private static void Print(NFR.Component cmp)
        {
            Console.WriteLine(cmp.Id + "," + cmp.Type + "," + cmp.Properties[0].Value);
            foreach (NFR.Property p in cmp.Properties)
            {
                Console.WriteLine(p.Name + "=" + p.Value);
            }
        }

        /// <summary>
        /// Prints depth-first, with a dashed line after each child's subtree and "Branch completed"
        /// after all children of a node that has any.
        /// </summary>
        private static void PrintTree(NFR.Component cmp)
        {
            if (cmp == null) return;
            Console.WriteLine("---");
            Print(cmp);
            if (cmp.NextComponent != null && cmp.NextComponent.Count > 0)
            {
                foreach (NFR.Component c in cmp.NextComponent)
                {
                    PrintTree(c);
                    Console.WriteLine("----------------");
                }
                Console.WriteLine("Branch completed");
            }
        }
    }
}
