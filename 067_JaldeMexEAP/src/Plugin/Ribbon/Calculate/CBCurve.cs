/*
 * Builds a time-current curve comparison request for a circuit breaker the user picks in the
 * drawing and the nearest circuit breaker upstream of it. CallCBCurve validates the pick, traces
 * the topology upstream, and passes each breaker to FillAndGetDeviceCB. That method copies its
 * ratings into a DeviceCircuitBreaker and fills in fixed settings values. Each device is
 * serialized to JSON, and replaceOthers swaps the Others marker for a fixed JSON object. Both JSON
 * strings are then placed in a query string and opened in an external browser.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Newtonsoft.Json;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.FunctionalBlockBuilder.Curve;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using System;
using System.Diagnostics;

namespace JaldeMex.EAP.Plugin.Ribbon.Calculate
{
    /// <summary>
    /// Holds only the owning CalculatePanel, whose Ribbon gives access to the topology and the
    /// component editor.
    /// </summary>
    internal class CBCurve
    {
        #region Fields
        /// <summary>
        /// Set once by the constructor; CallCBCurve reads Ribbon.Topology and Ribbon.EditPanel
        /// through it.
        /// </summary>
        internal CalculatePanel CalculatePanel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CBCurve"/> class.
        /// </summary>
        /// <param name="calcRibbon">The <see cref="CalculatePanel"/></param>
        public CBCurve(CalculatePanel calcRibbon)
        {
            this.CalculatePanel = calcRibbon;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Only Designation, Id, Range, Poles, TripUnitDesignation, TripUnitRating and Rating come
        /// from the breaker's decorator properties; every settings value, Ik3Max and Ief are fixed
        /// and are the same for any input breaker.
        /// </summary>
        private  JaldeMex.EAP.FunctionalBlockBuilder.Curve.DeviceCircuitBreaker FillAndGetDeviceCB(JaldeMex.EAP.SingleLineDiagram.SLDCircuitBreaker cb)
        {
            JaldeMex.EAP.FunctionalBlockBuilder.Curve.DeviceCircuitBreaker ob = new JaldeMex.EAP.FunctionalBlockBuilder.Curve.DeviceCircuitBreaker();

            ob.Designation = cb.Decorator.GetProperty<NetCircuitBreaker>(x => x.BreakerDesignation).Value.DefaultValue;
            // The object handle's hex text is parsed in base 16, so a handle shown as "1A3" gives
            // Id 419; more than eight hex digits throws OverflowException.
            int id = Convert.ToInt32(cb.ComponentId.Value.Handle.ToString(), 16);
            ob.Id = id;
            ob.Range =  cb.Decorator.GetProperty<NetCircuitBreaker>(x => x.Range).Value.DefaultValue;
            ob.Poles = cb.Decorator.GetProperty<NetCircuitBreaker>(x => x.Pole).Value.DefaultValue;
            ob.TripUnitDesignation = cb.Decorator.GetProperty<NetCircuitBreaker>(x => x.Curve).Value.DefaultValue;
            // Double.Parse uses the current culture and throws FormatException when the stored
            // rating text is not numeric.
            ob.TripUnitRating = Double.Parse(cb.Decorator.GetProperty<NetCircuitBreaker>(x => x.TripUnitRating).Value.DefaultValue);
            ob.Rating = Double.Parse(cb.Decorator.GetProperty<NetCircuitBreaker>(x => x.Rating).Value.DefaultValue);
            ob.Settings = new CircuitBreakerSettings();
            ob.Settings.InstantaneousIInstantaneousThreshold = 16000; ;

            ob.Settings.InstantaneousIsInhibited = false;

            ob.Settings.InstantaneousTInstantaneousDelay = 0.05;

            ob.Settings.MagneticIsI2T = false;
            ob.Settings.MagneticIShortThreshold = 9840;

            ob.Settings.MagneticIsInhibited = false;
           
            ob.Settings.MagneticTShortDelay = 0.4;


            ob.Settings.ThermalILongThreshold = 1640;

            ob.Settings.ThermalIsInhibited = false;
           
            ob.Settings.ThermalTLongDelay = 24;
            // Serializes as the JSON string "replaceothers", which replaceOthers later matches,
            // quotes included, and replaces with an object.
            ob.Settings.Others = "replaceothers";
            ob.Ik3Max =0;
            ob.Ief = 0;
            return ob;
        }
        /// <summary>
        /// Plain text replacement of every occurrence of serachStr with a fixed JSON object
        /// literal; the returned string is unchanged if the marker is absent.
        /// </summary>
        private string replaceOthers(string serachStr, string json)
        {
            string newVal = "{\"InstantaneousIInstantaneousThreshold.IsApplicable\":false,\"InstantaneousIInstantaneousThreshold.SelectedIndex\":-1,\"InstantaneousIsInhibited.IsApplicable\":false,\"InstantaneousTInstantaneousDelay.IsApplicable\":false,\"InstantaneousTInstantaneousDelay.SelectedIndex\":-1,\"MagneticI2T.IsApplicable\":false,\"MagneticIShortThreshold.IsApplicable\":true,\"MagneticIShortThreshold.SelectedIndex\":0,\"MagneticIsInhibited.IsApplicable\":false,\"MagneticTShortDelay.IsApplicable\":false,\"MagneticTShortDelay.SelectedIndex\":-1,\"ThermalILongThreshold.IsApplicable\":true,\"ThermalILongThreshold.SelectedIndex\":0,\"ThermalIsInhibited.IsApplicable\":false,\"ThermalTLongDelay.IsApplicable\":false,\"ThermalTLongDelay.SelectedIndex\":-1}";

            json = json.Replace(serachStr, newVal);            
            return json;
        }
        /// <summary>
        /// Does nothing if the selection prompt is cancelled, prints a message for anything other
        /// than a NetCircuitBreaker block, and throws GenericException when no breaker lies
        /// upstream.
        /// </summary>
        public void CallCBCurve()
        {
            SLDComponent bottomComp;
            Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityOptions peo = new PromptEntityOptions("\n Select Circuit Breaker component: ");
            peo.SetRejectMessage(Resources.CompositeApplicationResource.resSelectedInvalidEntitySelectTheComponentBlock);
            // Only block references can be picked; other entities get the reject message and the
            // prompt repeats.
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.BlockReference), true);
            PromptEntityResult peres = editor.GetEntity(peo);
            if (peres.Status != PromptStatus.OK)
                return;
            string blockName = Utils.Instance.Dwg.GetBlockName(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase, peres.ObjectId);
            // The first check rejects block names outside NetBlockNameEnumerator, and the second
            // narrows the selection to the circuit breaker block; both print the same message.
            if (!Enum.IsDefined(typeof(NetBlockNameEnumerator), blockName))
            {
                editor.WriteMessage("\n" + CompositeApplicationResource.resNselectedInvalidEntity);
                return;
            }
            if (blockName != NetBlockNameEnumerator.NetCircuitBreaker.ToString())
            {
                editor.WriteMessage("\n" + CompositeApplicationResource.resNselectedInvalidEntity);
                return;
            }
            bottomComp = CalculatePanel.Ribbon.Topology.Connections[peres.ObjectId];
            SldComponentTracer depComponent = (SldComponentTracer)bottomComp;
            // The trace can include the starting component itself, so it is removed next before
            // searching.
            var comps = depComponent.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(NetCircuitBreaker), true));
            comps.RemoveAll(x => x.ComponentId == bottomComp.ComponentId);
            // Takes the first remaining component whose NetComponent is a NetCircuitBreaker, in
            // the order TraceStream returned them.
            var comp = comps.Find(x => x.NetComponent as NetCircuitBreaker != null);
            if (comp == null)
                throw new GenericException("Could not find Circuit Breaker in the upstream");

            // GetNetCompConfig runs for each breaker just before FillAndGetDeviceCB reads that
            // breaker's decorator properties.
            CalculatePanel.Ribbon.EditPanel.CompEdit.GetNetCompConfig(bottomComp.ComponentId.Value);
            DeviceCircuitBreaker upstream = FillAndGetDeviceCB(bottomComp as JaldeMex.EAP.SingleLineDiagram.SLDCircuitBreaker);



            CalculatePanel.Ribbon.EditPanel.CompEdit.GetNetCompConfig(comp.ComponentId.Value);
            DeviceCircuitBreaker downstream = FillAndGetDeviceCB(comp as JaldeMex.EAP.SingleLineDiagram.SLDCircuitBreaker);


            JsonSerializerSettings jsonsettings = new JsonSerializerSettings();
            jsonsettings.Formatting = Formatting.Indented;
            jsonsettings.TypeNameHandling = TypeNameHandling.Auto;
            string upstreamjson = JsonConvert.SerializeObject(upstream);
            // Must run after serialization, because the marker has to be matched as quoted JSON
            // text for the result to contain a nested object.
            upstreamjson = replaceOthers("\"replaceothers\"", upstreamjson);
            string downstreamjson = JsonConvert.SerializeObject(downstream);
            downstreamjson = replaceOthers("\"replaceothers\"", downstreamjson);

            string url = "http://203.0.113.10:8098/ElvWebSite#/exposecurve?upstream="+ downstreamjson + "&downstream=" + upstreamjson;
            // EscapeUriString percent-encodes quotes, braces and spaces from the JSON, but leaves
            // reserved characters such as '&', '=' and '#' as they are.
            var newUrl = Uri.EscapeUriString(url);
            // Launches the executable named by the first argument, with the escaped address as its
            // command-line argument.
            Process.Start("Chrome", newUrl);
        }


        #endregion

    }
}
