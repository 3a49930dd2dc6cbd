using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// Class holds the complete drawing topology including the following information 
    /// a. Dictionary with list of all the components and their connection
    /// b. List with SLD Componets and FunctionalBlock Components in related networks
    /// c. List of synchronized list
    /// d. SLD Traced Result
    /// e. Net Traced Result
    /// </summary>
    public class SLDTopology
    {
        /// <summary>
        /// Gets/Sets distribution networks
        /// </summary>
        public List<DistributionBunch> Networks { get; set; }

        /// <summary>
        /// Gets/Sets SLDComponent and Net component pair
        /// </summary>
        public List<ComponentInfo> SynchronizedList { get; set; }

        /// <summary>
        /// Gets/Sets SLD trace result
        /// </summary>
        internal Dictionary<DistributionComponent, List<List<SLDComponent>>> SldTracedResult { get; set; }

        /// <summary>
        /// Gets/Sets Net trace result
        /// </summary>
        public Dictionary<DistributionComponent, List<List<NetComponent>>> NetTracedResult { get; set; }

        /// <summary>
        /// Gets/Sets a list of connected SLDComponents and ObjectId
        /// </summary>
        internal Dictionary<ObjectId, SLDComponent> Connections { get; set; }

        /// <summary>
        /// Gets/Sets all FunctionalBlocks in single list
        /// </summary>
        public List<FunctionalBunch> FlatFBList { get; set; }

        /// <summary>
        /// Finds SLDComponent for a NetComponent else null
        /// </summary>
        /// <param name="comp">NetComponent</param>
        /// <returns>SLDComponent or null</returns>
        internal SLDComponent FindSLDComponent(NetComponent comp)
        {
            SLDComponent result = null;
            // Matches by reference, so only the wrapper holding this exact NetComponent instance
            // is found; the first match wins and null comes back when none holds it.
            result = Connections.Values.ToList().Find(x => x.NetComponent == comp);
            return result;
        }

        /// <summary>
        /// Finds FunctionalBlock for a NetComponent else null
        /// </summary>
        /// <param name="comp">NetComponent</param>
        /// <returns>FunctionalBlock or null</returns>
        public FunctionalBunch FindBunch(NetComponent comp)
        {
            FunctionalBunch result = null;
            // The first functional block whose component list contains the instance wins, so a
            // component shared by several blocks reports only the earliest in FlatFBList.
            result = FlatFBList.Find(x => x.Components.Contains(comp));
            return result;
        }

        /// <summary>
        /// Display rating, calc and services props for the component
        /// </summary>
        /// <param name="comp">SLD Component</param>
        /// <param name="db">AutoCAD Database</param>
        /// <param name="currentDisplay">Columns to display</param>
        internal void RefreshAttributeVisibility(SLDComponent comp, Database db, ColumnDisplayFlag currentDisplay)
        {
            // When no columns are chosen the rating columns are shown, so a component is never
            // left with every attribute hidden.
            ColumnDisplayFlag parameters = ColumnDisplayFlag.Rating;
            if (currentDisplay != ColumnDisplayFlag.None)
            {
                parameters = currentDisplay;
            }

            var qList = comp.NetComponent.GetProperties(parameters);
            Utils.Instance.Dwg.MakeAttributeVisibile(comp.AttributeId.Value, qList, db);
        }

        /// <summary>
        /// Display rating, calc and services props of all components
        /// </summary>
        /// <param name="db">AutoCAD Database</param>
        public void RefreshAttributeVisibility(Database db, ColumnDisplayFlag currentDisplay)
        {
            // Unlike the single-component overload, this passes currentDisplay through unchanged,
            // so None is not replaced by Rating here.
            foreach (var item in this.Connections)
            {
                var qList = item.Value.NetComponent.GetProperties(currentDisplay);
                Utils.Instance.Dwg.MakeAttributeVisibile(item.Value.AttributeId.Value, qList, db);
            }
        }

        /// <summary>
        /// Replaces SLDComponent in all references
        /// </summary>
        /// <param name="oldComp">SLDComponent to be replaced</param>
        /// <param name="newComp">new SLDComponent used to do replacement</param>
        private void ReplaceInNetworks(SLDComponent oldComp, SLDComponent newComp)
        {

            // Each network gets at most one Transpose on its own list, because the inner loop
            // stops at the first match; downstream and upstream bunches are then updated
            // separately.
            foreach (var net in this.Networks)
            {
                foreach (var item in net.Components)
                {
                    if (item == oldComp.NetComponent)
                    {
                        net.Transpose(newComp.NetComponent);
                        break;
                    }
                }
                //downstream, update nets too
                UpdateDownSteam(net.Downstream, oldComp, newComp);

                // Upstream bunches are walked one level only, while downstream bunches are
                // followed recursively through UpdateDownSteam.
                foreach (var item in net.Upstream)
                {
                    foreach (var comp in item.Components)
                    {
                        if (comp == oldComp.NetComponent)
                        {
                            item.Transpose(newComp.NetComponent);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the downstream recursively
        /// </summary>
        /// <param name="d">Downstream list</param>
        /// <param name="oldComp">Old comp</param>
        /// <param name="newComp">New comp</param>
        internal void UpdateDownSteam(List<FunctionalBunch> d, SLDComponent oldComp, SLDComponent newComp)
        {
            // Recursion goes past an interconnection only when it has exactly one downstream bunch
            // and that bunch is a distribution; any other shape stops the walk at that point.
            foreach (var down in d)
            {
                foreach (var comp in down.Components)
                {
                    if (comp == oldComp.NetComponent)
                    {
                        down.Transpose(newComp.NetComponent);
                        break;
                    }
                }

                //recursive if the down is a connection
                if (down is InterConnectionBunch)
                {
                    if (down.Downstream != null && down.Downstream.Count == 1 && down.Downstream[0] is DistributionBunch)
                    {
                        DistributionBunch dis = down.Downstream[0] as DistributionBunch;
                        UpdateDownSteam(dis.Downstream, oldComp, newComp);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces a SLDComponent with another SLDComponent
        /// </summary>
        /// <param name="db">Database</param>
        /// <param name="oldComp">SLDComponent to be replaced</param>
        /// <param name="blockName">New block name</param>
        /// <param name="visibility">New visibility</param>
        /// <param name="propName">Property that is not copied from the old component</param>
        internal SLDComponent Replace(Database db, SLDComponent oldComp, string blockName, string visibility, string propName)
        {
            //create a new component
            SLDComponentFactory factory = new SLDComponentFactory();
            // The factory builds a fresh component from the block name and visibility, and the old
            // component's identity, terminals and values are then copied onto it.
            SLDComponent newComp = factory.Create(blockName, visibility);

            //HasRcd values
            string hasRcd = string.Empty;
            // HasRcd is read from the newly created component before default values are applied,
            // and later replaces whatever the old component had, so the new block type decides
            // this flag.
            if (newComp.NetComponent != null && newComp.NetComponent is NetCircuitBreaker)
            {
                NetCircuitBreaker item = (NetCircuitBreaker)newComp.NetComponent;
                hasRcd = item.HasRcd;
            }
            else if (newComp.NetComponent != null && newComp.NetComponent is NetFuseCombinationUnit)
            {
                NetFuseCombinationUnit item = (NetFuseCombinationUnit)newComp.NetComponent;
                hasRcd = item.HasRcd;
            }
            else if (newComp.NetComponent != null && newComp.NetComponent is NetSwitch)
            {
                NetSwitch item = (NetSwitch)newComp.NetComponent;
                hasRcd = item.HasRcd;
            }

            //update new comp with default values
            newComp.UpdateDefaultValues();

            //update old readable attributes
            newComp.ComponentId = oldComp.ComponentId;
            newComp.AttributeId = oldComp.AttributeId;

            // The old handle is formatted as hexadecimal text; other code reads such handles back
            // with Convert.ToInt64(handle, 16).
            newComp.NetComponent.Handle = string.Format("{0:X}", oldComp.NetComponent.Handle);
            newComp.ComponentId = oldComp.ComponentId;
            newComp.AttributeId = oldComp.AttributeId;
            newComp.Terminals = oldComp.Terminals;
            newComp.NetComponent.Name = oldComp.NetComponent.Name;

            //Update old RCD value in new component
            var allQ = newComp.GetProperties(ColumnDisplayFlag.Visibility | ColumnDisplayFlag.Rating);
            var allOldVal = oldComp.GetProperties(ColumnDisplayFlag.Visibility | ColumnDisplayFlag.Rating);

            // Each property of the new component keeps the old value when the old component has
            // that key, except the property named by propName, which is skipped and left as the
            // new block set it.
            foreach (var kp in allQ)
            {
                //if this is the selected list, skip.
                if (propName == kp.Key)
                    continue;

                if (allOldVal.ContainsKey(kp.Key))
                {
                    var t = allOldVal[kp.Key];
                    //update hasRcd
                    if (kp.Key == "HasRcd")
                    {
                        t = hasRcd;
                    }
                    //phase conductor core
                    if (kp.Key == "PhaseConductorCore" && t == "Any")
                        t = kp.Value;

                    newComp.UpdateAttribute(db, kp.Key, t, true);
                }
                else
                {
                    // Keys the old component lacks are written from the new component's values, so
                    // every visible and rating attribute is rewritten.
                    newComp.UpdateAttribute(db, kp.Key, kp.Value, true);
                }

            }

            //update properties
            newComp.UpdateProperties(db);

            //replace in all dictionaries and network

            //in all terminals inside linked component
            foreach (var item in oldComp.Terminals)
            {
                var linked = item.Value;
                //find entries to update
                var founds = linked.Terminals.ToDictionary(x => x.Key, x => x.Value); ;

                foreach (var f in founds)
                {
                    if (f.Value == oldComp)
                    {
                        linked.Terminals[f.Key] = newComp;
                    }
                }
            }

            //Update Connection
            Connections[(ObjectId)oldComp.ComponentId] = newComp;

            //Update Networks
            ReplaceInNetworks(oldComp, newComp);

            //Update NetTracedResult
            foreach (var item in NetTracedResult)
            {
                foreach (var i in item.Value)
                {
                    for (var count = 0; count < i.Count; count++)
                    {
                        var comp = i[count];
                        if (comp == oldComp.NetComponent)
                        {
                            i[count] = newComp.NetComponent;
                        }
                    }
                }
            }

            //Update the SldTracedResult
            foreach (var item in SldTracedResult)
            {
                foreach (var i in item.Value)
                {
                    for (var count = 0; count < i.Count; count++)
                    {
                        var comp = i[count];
                        if (comp == oldComp)
                        {
                            i[count] = newComp;
                        }
                    }
                }
            }

            return newComp;
        }
    }
}
