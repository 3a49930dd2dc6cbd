/*
 * Pairs each source component with the busbar it feeds, for the adapter that builds functional
 * bunches. From each source, the code follows the first next-component link until it reaches a
 * Busbar or BTSDistribution, or a component with no successors. If two or more linked components
 * point to the reached busbar, that busbar is treated as dependent, and its pairings are placed
 * after all the others in the returned list.
 */
using JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel;
using JaldeMex.EAP.Plugin.Foliotage.Utils.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.EAP.Plugin.Foliotage
{
    class BusbarAssociator
    {
        internal List<BusbarComponentAssociation> GetSourcesBusbarAssociations(ConversionResult conversionResult)
        {
            List<BusbarComponentAssociation> busbarAssociationResult = new List<BusbarComponentAssociation>();
            List<BusbarComponentAssociation> dependentbusbarAssociationResult = new List<BusbarComponentAssociation>();

            Component tmpComponent;
            //Found out the reachable busbar
            foreach (Component srcComp in conversionResult.SourceComponents)
            {
                // Only the first successor is followed at each step, and the empty loop body
                // leaves tmpComponent on the busbar or on the last component of that chain.
                for (tmpComponent = srcComp;
                     tmpComponent.NextComponent.Count != 0 && tmpComponent.Type != ComponentTypeEnum.Busbar && tmpComponent.Type != ComponentTypeEnum.BTSDistribution;
                     tmpComponent = tmpComponent.NextComponent[0]) ;

                // A source whose chain ends without a Busbar or BTSDistribution gets no
                // association at all.
                if (tmpComponent.Type == ComponentTypeEnum.Busbar || tmpComponent.Type == ComponentTypeEnum.BTSDistribution)
                {

                    // Determine dependent Busbar
                    // Busbar with several components linked but not sources
                    int numberOfLinksToBusbar = 0;
                    // Counts the components in LinkedComponents whose successor list contains the
                    // reached busbar; for example, if two components both list busbar B as a
                    // successor, the count is 2 and B is dependent.
                    foreach (Component cmp in conversionResult.LinkedComponents)
                    {
                        if (cmp.NextComponent.Contains(tmpComponent))
                            numberOfLinksToBusbar++;
                    }
                    if (numberOfLinksToBusbar > 1)
                    {
                        dependentbusbarAssociationResult.Add(
                            new BusbarComponentAssociation()
                            {
                                AlreadyAdded = false,
                                AssociatedBusbar = tmpComponent, //BusBar reached
                                Component = srcComp                //Source component
                            });
                    }
                    else
                    {
                        busbarAssociationResult.Add(
                            new BusbarComponentAssociation()
                            {
                                AlreadyAdded = false,
                                AssociatedBusbar = tmpComponent, //BusBar reached
                                Component = srcComp                //Source component
                            });
                    }
                }
            }

            
            // Add dependent Busbar to the result list
            foreach(BusbarComponentAssociation busbarAssociation in dependentbusbarAssociationResult)
            {
                // Appending afterwards fixes the order: with S1 reaching B1 through one link and
                // S2 reaching B2 through two links, the result is S1-B1 then S2-B2, whichever
                // source comes first.
                busbarAssociationResult.Add(busbarAssociation);
            }


            return busbarAssociationResult;
        }
    }
}
