/*
 * Groups one placer object per single-line-diagram component kind behind a single builder tied to
 * the edit panel. The constructor creates each placer with a reference back to this builder. That
 * reference lets any placer reach EditRibbon and call its sibling placers through the builder's
 * properties, as the passive-load and socket-load placers do for their own placement.
 */
using System.Windows.Media;
using acaddocmgd = Autodesk.AutoCAD.ApplicationServices.DocumentExtension;
using accoremgd = Autodesk.AutoCAD.Runtime;
using acdocmgd = Autodesk.AutoCAD.ApplicationServices;
using acgi = Autodesk.AutoCAD.GraphicsInterface;
using acgiAnno = Autodesk.AutoCAD.ApplicationServices.Application;
using acgiSystem = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using acBrgmd = Autodesk.AutoCAD.BoundaryRepresentation;
using acDb = Autodesk.AutoCAD.DatabaseServices;
using acEd = Autodesk.AutoCAD.EditorInput;
using acWnd = Autodesk.AutoCAD.Windows;
using acGem = Autodesk.AutoCAD.Geometry;
using acPln = Autodesk.AutoCAD.Internal;
using acRdm = Autodesk.AutoCAD.ApplicationServices.Core;
using TriggerBrep;

using JaldeMex.EAP.Plugin.Utilities;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    /// <summary>
    /// Setters are private and the class is not partial, so every property is fixed once the
    /// constructor has run.
    /// </summary>
    internal class SLDBuilder
    {
        #region Properties
        /// <summary>
        /// Edit panel that supplies the shared AutoCAD state the placers use, such as the
        /// system-variable snapshots, helper, jigger and component editor.
        /// </summary>
        internal JaldeMex.EAP.Plugin.Ribbon.EditPanel EditRibbon { get; private set; }
        /// <summary>
        /// Each property from here on holds the single placer for one component kind; every one is
        /// created in the constructor and never replaced.
        /// </summary>
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.Busbar Busbar { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.GeneratorSource GeneratorSource { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.LVSource LVSource { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.MVSource MVSource { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.PassiveLoad PassiveLoad { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SocketLoad SocketLoad { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.MotorLoad MotorLoad { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.Capacitor Capacitor { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.InterConnectionProtectionWiringSwitch InterConnectionProtectionWiringSwitch { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.InterConnectionProtectionWiringProtection InterConnectionProtectionWiringProtection { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.InterConnectionProtectionWiring InterConnectionProtectionWiring { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.InterconnectionProtectionWiringBts InterConnectionProtectionWiringBts { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.InterconnectionProtection InterConnectionProtection { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.InterconnectionSwitch InterConnectionSwitch { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.ParallelTransformer ParallelTransformer { get; private set; }

        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.BtsDistribution BtsDistribution { get; private set; }
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.BtsRiser BtsRiser { get; private set; }

        #endregion

        /// <summary>
        /// Builds every placer eagerly, so each one exists as soon as the builder does, whether or
        /// not it is ever used.
        /// </summary>
        public SLDBuilder(EditPanel er)
        {
            // EditRibbon is assigned before any placer is built, so a placer constructor that
            // reads builder.EditRibbon already sees the panel.
            EditRibbon = er;
            // Passing this gives each placer its owner; PassiveLoad and SocketLoad, for example,
            // call back through SLDBuilder.PassiveLoad and SLDBuilder.SocketLoad to generate
            // components.
            this.Busbar = new Busbar(this);
            this.GeneratorSource = new GeneratorSource(this);
            this.LVSource = new LVSource(this);
            this.MVSource = new MVSource(this);
            this.PassiveLoad = new PassiveLoad(this);
            this.SocketLoad = new SocketLoad(this);
            this.MotorLoad = new MotorLoad(this);
            this.Capacitor = new Capacitor(this);
            this.InterConnectionProtectionWiringSwitch = new InterConnectionProtectionWiringSwitch(this);
            this.InterConnectionProtectionWiringProtection = new InterConnectionProtectionWiringProtection(this);
            this.InterConnectionProtectionWiring = new InterConnectionProtectionWiring(this);
            this.InterConnectionProtectionWiringBts = new InterconnectionProtectionWiringBts(this);
            this.InterConnectionProtection = new InterconnectionProtection(this);
            this.InterConnectionSwitch = new InterconnectionSwitch(this);
            this.ParallelTransformer = new ParallelTransformer(this);
            // The two BTS placers are created last, in the same way as the rest, with the same
            // back-reference.
            this.BtsDistribution = new BtsDistribution(this);
            this.BtsRiser = new BtsRiser(this);
        }
    }
}
