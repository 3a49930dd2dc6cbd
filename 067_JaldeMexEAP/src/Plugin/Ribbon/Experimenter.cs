/*
 * Developer commands for the AutoCAD plugin that drive the electrical calculation service and the
 * single-line-diagram topology by hand. Most JSON commands follow one path: pick a file with
 * GetJsonFile, read its whole text, get the service from PluginManager, and pass the text with any
 * fixed filter values. Other commands build a project in code, or take one from an export panel,
 * then serialize it with Newtonsoft.Json for calculation or saving. SEEAPTRACER shares state with
 * the ribbon: it reuses the cached Topology and rebuilds it only while IsTopologyBuildRequired is
 * set. The private group and insertion-point helpers serve the internal Call_Trail methods, which
 * read the drawing and print to the editor.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using JaldeMex.EAP.Plugin.Foliotage;
using System.IO;
using System.Collections.ObjectModel;
using JaldeMex.CustomerSoftware.SRP.CurveAccessor;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Newtonsoft.Json;
using JaldeMex.EAP.Adapter.CalculationEngineAdapter;
using System.ServiceModel;
using System.ServiceModel.Description;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon.Project;
#endregion

[assembly:CommandClass(typeof(JaldeMex.EAP.Plugin.Ribbon.Experimenter))]
namespace JaldeMex.EAP.Plugin.Ribbon
{
    /// <summary>
    /// This holds developer commands registered through the CommandClass attribute. Its instance
    /// commands rely on the ribbon and its export panel being set; the host makes it with a
    /// ribbon of its own.
    /// </summary>
    class Experimenter
    {
        /// <summary>
        /// Holds the shared topology cache and flag that SEEAPTRACER reads and writes. SEJJSCH and
        /// SEDECO also reach an export panel through it. The setter can replace the ribbon later,
        /// but ExportPanel keeps the panel built from the ribbon held at construction.
        /// </summary>
        internal SERibbon ribbon { get; set; }

        /// <summary>
        /// Used by SEEEJSCH to write the exported stream and to log through its Ribbon. It is set
        /// only in the constructor.
        /// </summary>
        internal ExportPanel ExportPanel { get; private set; }

        /// <summary>
        /// Creates a new ribbon of its own, so an instance made this way starts with whatever
        /// topology state SERibbon's constructor gives it.
        /// </summary>
        public Experimenter() : this(new SERibbon())
        {
        }

        /// <summary>
        /// The ribbon must be stored before the panel is built, because the panel receives
        /// this.ribbon; reversing the two lines would pass null.
        /// </summary>
        public Experimenter(SERibbon ribbon)
        {
            this.ribbon = ribbon;
            this.ExportPanel = new ExportPanel(this.ribbon);
        }

        /// <summary>
        /// Returns the id of the first group, in reactor order, that holds this entity and has
        /// exactly two members; returns null when there is none. For example, an entity in a
        /// three-member group and a two-member group yields the two-member group's id.
        /// </summary>
        private ObjectId? GetComponentGroup(Entity ent, Transaction trans)
        {
            // A group is attached to each member as a persistent reactor, so the groups holding
            // the entity can be found here without scanning the group dictionary.
            using (ObjectIdCollection obj = ent.GetPersistentReactorIds())
            {
                foreach (ObjectId onj in obj)
                {
                    // Reactors that are not groups are opened too, and then skipped by the type
                    // test below.
                    using (DBObject grp = trans.GetObject(onj, OpenMode.ForRead))
                    {
                        if (grp is Group)
                        {
                            Group subgrp = grp as Group;
                            // Only the member count decides the match; what the two members are is
                            // not checked.
                            if (subgrp.GetAllEntityIds().Count() == 2)
                            {
                                return onj;
                            }
                        }
                    }
                }
            }

            // Reached when the entity has no reactors or no two-member group, which callers must
            // handle as "no group".
            return null;
        }

        private bool ContainsNetBlock(Group subGroup)
        {
            foreach(ObjectId id in subGroup.GetAllEntityIds())
            {
                RXClass cls = id.ObjectClass;
            }

            return false;
        }

        internal bool IsFunctionalBunch(Group group, Transaction trans)
        {
            bool cond = false;

            using (ObjectIdCollection objColl = group.GetPersistentReactorIds())
            {
                foreach(ObjectId id in objColl)
                {
                    using(DBObject obj = trans.GetObject(id,OpenMode.ForRead))
                    {
                        
                    }
                }  
            }

            return cond;
        }



        /// <summary>
        /// Opens its own transaction, so callers can use it with none open, as Call_Trailx does
        /// once per component. A block reference yields its position. Any other object yields the
        /// default point (0,0,0), which looks the same as a block placed at the origin. Nothing is
        /// written, so ending without Commit only discards the read.
        /// </summary>
        protected Point3d GetInsPoint(Database db, ObjectId id)
        {
            Point3d pt = new Point3d();

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                DBObject obj = trans.GetObject(id, OpenMode.ForRead);

                if(obj is BlockReference)
                {
                    BlockReference br = obj as BlockReference;

                    pt = new Point3d(br.Position.X, br.Position.Y, br.Position.Z);
                }

            }

            return pt;
        }

        /// <summary>
        /// Builds a four-bunch network in memory: one LV source feeds a busbar distribution bunch,
        /// which feeds two passive loads with Pr "100000" and "200000". The project is then sent to
        /// the calculation service. If a bunch's Load is not a NetLoad, the `as` casts yield null
        /// and the assignments throw.
        /// </summary>
        internal void Call_Trail()
        {
            LVSourceBunch bunch1 = new LVSourceBunch();
            BusbarDistributionBunch bunch2 = new BusbarDistributionBunch();
            PassiveLoadBunch bunch3 = new PassiveLoadBunch();
            PassiveLoadBunch bunch4 = new PassiveLoadBunch();

            (bunch3.Load as NetLoad).Pr = "100000";
            (bunch4.Load as NetLoad).Pr = "200000";

            // Only bunch2 is handed to the project below; the source and the two loads are
            // reachable only through these Upstream and Downstream lists.
            bunch2.Upstream.Add(bunch1);
            bunch2.Downstream.Add(bunch3);
            bunch2.Downstream.Add(bunch4);

            ElectricalProject project = new ElectricalProject();
            project.Parameters = null;
            project.AddTopoNetwork(bunch2);
            // This flag is set after AddTopoNetwork has already run, so the call above sees
            // whatever value the project had before.
            project.AddHandleFlag = false;

            // Unlike the JSON commands below that check it, this path uses the service without
            // testing for null.
            JaldeMex.EAP.Plugin.CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            EngineResult result = calcService.Calculate(project);
            
        }

        /// <summary>
        /// Builds the migration topology of the working drawing for version OneThree and prints two
        /// listings to the command line. The first lists functional block info; the second lists
        /// each functional bunch with its components and their insertion points.
        /// </summary>
        internal void Call_Trailx()
        {
            Database working = HostApplicationServices.WorkingDatabase;
            Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            
            // Build must run before FunctionalBlockInfo and FunctionalBunchList are read below,
            // since the loops only enumerate what it produced.
            PluginProjectMigrator.PPMTopology ppmTopo = new PluginProjectMigrator.PPMTopology(working, Plugin.PluginProjectMigrator.Topology.Components.PPMVersionEnum.OneThree);

            ppmTopo.Build();

            // Each key maps to a list of (block id, text) pairs, and each pair prints one line:
            // key handle, block handle, text. A key with three pairs gives three lines sharing the
            // same first field.
            foreach (KeyValuePair<ObjectId,List<KeyValuePair<ObjectId, string>>> pair in ppmTopo.FunctionalBlockInfo)
            {
                foreach (KeyValuePair<ObjectId, string> fbBlock in pair.Value)
                {
                    string infoTxt = string.Format("\n{0},{1},{2}", pair.Key.Handle, fbBlock.Key.Handle, fbBlock.Value);
                    editor.WriteMessage(infoTxt);
                }
            }
                       
            foreach(PluginProjectMigrator.Topology.PPMFunctionalBunch bunch in ppmTopo.FunctionalBunchList)
            {
                string txt = string.Format("\n{0} started", bunch.GetType().Name);

                editor.WriteMessage(txt);

                foreach(PluginProjectMigrator.Topology.Components.Base.PPMComponentBase comp in bunch.Components)
                {
                    // ComponentId is nullable; Value throws if a component has no id. GetInsPoint
                    // opens a separate transaction for every component.
                    Point3d pt = GetInsPoint(working, comp.ComponentId.Value);
                    // Non-block components print 0,0,0 here, because GetInsPoint falls back to the
                    // default point.
                    string compTxt = string.Format("\nCompName={0},handle={1},pt={2},{3},{4}", comp.GetType().Name, comp.ComponentId.Value.Handle, pt.X, pt.Y, pt.Z);
                    editor.WriteMessage(compTxt);
                }
            }

        }

        /// <summary>
        /// Walks every entry of the drawing's group dictionary and checks each live group with
        /// IsFunctionalBunch.
        /// </summary>
        internal void Call_Trail1()
        {
            Database working = HostApplicationServices.WorkingDatabase;

            using(Transaction trans = working.TransactionManager.StartTransaction())
            {
                DBDictionary groupDict = trans.GetObject(working.GroupDictionaryId, OpenMode.ForRead) as DBDictionary;

                foreach(DBDictionaryEntry entry in groupDict)
                {
                    // A hard cast, so an entry that is not a Group would throw
                    // InvalidCastException and end the walk.
                    Group sysGrp = (Group) trans.GetObject(entry.Value, OpenMode.ForRead);

                    if(sysGrp.IsErased)
                    {
                        continue;
                    }

                    IsFunctionalBunch(sysGrp, trans);

                    
                }
                // Nothing is opened for write, so committing only ends the transaction.
                trans.Commit();
            }
            
        }

        /// <summary>
        /// Prompts for one object and, if it is a block reference, prints its position as "x,y,z".
        /// For example, a block at (10,20,0) prints "10,20,0". The message has no leading newline,
        /// so it joins the current command-line text.
        /// </summary>
        internal void Call_Trail4()
        {
            Database working = HostApplicationServices.WorkingDatabase;
            Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityResult result = editor.GetEntity("Select Component: ");

            // Escape or a failed pick leaves a status other than OK, and the command ends before
            // any transaction opens.
            if (result.Status != PromptStatus.OK)
            {
                return;
            }

            using (Transaction trans = working.TransactionManager.StartTransaction())
            {
                Entity ent = trans.GetObject(result.ObjectId, OpenMode.ForRead) as Entity;

                if(ent is BlockReference)
                {
                    Point3d pt = (ent as BlockReference).Position;
                    Point3d selPt = new Point3d(pt.X, pt.Y, pt.Z);
                    string txt = string.Format("{0},{1},{2}", selPt.X, selPt.Y, selPt.Z);

                    editor.WriteMessage(txt);
                }
            }
        }

        /// <summary>
        /// Prompts for one object and looks up its two-member component group through
        /// GetComponentGroup, inside a read transaction.
        /// </summary>
        internal void Call_Trail2()
        {
            Database working = HostApplicationServices.WorkingDatabase;
            Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityResult result = editor.GetEntity("Select Component: ");

            if (result.Status != PromptStatus.OK)
            {
                return;
            }

            using (Transaction trans = working.TransactionManager.StartTransaction())
            {
                Entity ent = trans.GetObject(result.ObjectId, OpenMode.ForRead) as Entity;

                GetComponentGroup(ent, trans);
            }
        }

        // Sld command to use tracer
        [CommandMethod("SEEAPTRACER")]
        public void Call_TestTracer()
        {
            // The selected component's level and column are written into the Name attribute of
            // every component the trace reaches from it. The topology is rebuilt first only when
            // the ribbon flags it as stale.
            Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityResult result = editor.GetEntity("Select Component: ");

            if (result.Status != PromptStatus.OK)
            {
                return;
            }

            // Check and initialize topology
            if (ribbon.IsTopologyBuildRequired)
            {
                // The rebuild runs in two steps: the synchronizer yields the component infos, and
                // the builder turns them into the topology cached on the ribbon. Clearing the flag
                // afterwards lets later runs reuse that cache until something sets it again.
                JaldeMex.EAP.SingleLineDiagram.TerminalSynchronizer synchronizer = new JaldeMex.EAP.SingleLineDiagram.TerminalSynchronizer(HostApplicationServices.WorkingDatabase);
                List<JaldeMex.EAP.SingleLineDiagram.ComponentInfo> componentInfos = synchronizer.Synchronize();
                JaldeMex.EAP.SingleLineDiagram.TopologyBuilder builder = new JaldeMex.EAP.SingleLineDiagram.TopologyBuilder(HostApplicationServices.WorkingDatabase);
                ribbon.Topology = builder.Build(componentInfos);
                ribbon.IsTopologyBuildRequired = false;
            }

            // The map is keyed by drawing object id. The indexer throws KeyNotFoundException when
            // the picked object is not a component of the topology, for example a plain line.
            Dictionary<ObjectId, SLDComponent> components = ribbon.Topology.Connections;
            SLDComponent sldComponent = components[result.ObjectId];

            // Properties must be updated as levels & Columns were updated
            if (!ribbon.IsTopologyBuildRequired)
            {
                sldComponent.UpdateProperties(HostApplicationServices.WorkingDatabase);
            }

            // A hard cast: a component that is not an SldComponentTracer throws
            // InvalidCastException here.
            JaldeMex.EAP.SingleLineDiagram.Model.Composites.SldComponentTracer tracer = (JaldeMex.EAP.SingleLineDiagram.Model.Composites.SldComponentTracer)sldComponent;
            // The trace runs in both stream directions (StreamTypeEnumeration.Both); the remaining
            // true flags and null are passed as they stand.
            List<SLDComponent> comps = tracer.TraceStream(new JaldeMex.EAP.SingleLineDiagram.Model.Composites.TraceParam(JaldeMex.EAP.SingleLineDiagram.Model.Composites.StreamTypeEnumeration.Both, true, true, null, true));

            foreach (SLDComponent comp in comps)
            {
                // A component at level 2, column 5 gets the text "lev=2,col=5".
                string txt = string.Format("lev={0},col={1}", comp.LevelColumn.Level, comp.LevelColumn.Column);
                // AttributeId.Value throws for a component without an attribute. The write
                // replaces the attribute's previous Name text.
                JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.UpdateAttribute(HostApplicationServices.WorkingDatabase, comp.AttributeId.Value, "Name", txt);
            }
        }

        /// <summary>
        /// Wraps the text in double quotes so the body is sent as one JSON string, then POSTs it to
        /// a fixed local endpoint and returns the response body. For example, abc becomes "abc".
        /// UploadString throws WebException on a connection or HTTP error.
        /// </summary>
        private string SendRequest(string paramData)
        {
            String res = string.Empty;

            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                string rawdata = "\"" + paramData + "\"";
                res = client.UploadString("http://localhost:18081/EcodialService/JsonCalculate", "POST", rawdata);
            }

            return res;
        }

        [CommandMethod("SETESTJSONNBCB")]
        public void Call_CircuitBreakerJsonExport()
        {
            // Fills a breaker with fixed catalogue strings and a 400 voltage, so the exported file
            // has the same content on every run.
            NetCircuitBreaker netCb = new NetCircuitBreaker();

            netCb.Range = "Compact NSX";
            netCb.BreakerDesignation = "NSX100N";
            netCb.Rating = "100";
            netCb.CtcDesignation = "Micrologic 5.2 E";
            netCb.TripUnitRating = "100";
            netCb.Pole = "Poles_4P4d";
            netCb.StandardTypeOf = "Industrial";
            netCb.Voltage = 400;

            // JSON Generation
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();

            jsonSerializerSettings.Formatting = Formatting.Indented;
            // With Auto, nested values whose runtime type differs from their declared type get a
            // $type entry, so they can be read back into the same classes.
            jsonSerializerSettings.TypeNameHandling = TypeNameHandling.Auto;

            string serializedProjectName = JsonConvert.SerializeObject(netCb, jsonSerializerSettings);

            FileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Title = "Export to Json format";

            // The default name comes from the drawing: a drawing saved as plant.dwg suggests
            // plant.json.
            saveFileDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(HostApplicationServices.WorkingDatabase.Filename) + ".json";
            saveFileDialog.DefaultExt = ".json";
            saveFileDialog.Filter = "JSon Files (*.json)|*.json|All Files (*.*)|*.*";

            // The file is written only on OK; Cancel leaves the disk untouched.
            DialogResult sdr = saveFileDialog.ShowDialog();

            if (sdr == DialogResult.OK)
            {
                File.WriteAllText(saveFileDialog.FileName, serializedProjectName);
            }
        }

        [CommandMethod("SEJJSCH")]
        public void Call_JsonExport()
        {
            // The panel collects the drawing's network. A null project means there is nothing to
            // export, and the command ends before any serialization.
            ElectricalProject project = ribbon.ExportPanel.GetProjectForCalculation("\n" + CompositeApplicationResource.resExportingPleaseWait );
                        
            if (project == null)
                return;

            // JSON Generation
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();

            jsonSerializerSettings.Formatting = Formatting.Indented;
            jsonSerializerSettings.TypeNameHandling = TypeNameHandling.Auto;

            string serializedProjectName = JsonConvert.SerializeObject(project, jsonSerializerSettings);

            // Call Engine for data

            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            // Without a service the command stops quietly, with no file written and no message.
            if (calcService == null)
                return;

            // The project is calculated before the file is offered; the calculation result itself
            // is not saved.
            EngineResult result = calcService.JsonCalculate(serializedProjectName);

            // A failed calculation ends the command before the save dialog, so only projects that
            // calculate successfully can be saved this way.
            if (!result.IsCalculationSuccess)
                return;

            FileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Title = "Export to Json format";
            
            saveFileDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(HostApplicationServices.WorkingDatabase.Filename) + ".json";
            saveFileDialog.DefaultExt = ".json";
            saveFileDialog.Filter = "JSon Files (*.json)|*.json|All Files (*.*)|*.*";

            DialogResult sdr = saveFileDialog.ShowDialog();

            if (sdr != DialogResult.OK)
            {
                return;
            }

            // What lands on disk is the serialized project text, not the engine result.
            File.WriteAllText(saveFileDialog.FileName, serializedProjectName);
        }

        [CommandMethod("SECOJFL")]
        public void Call_GetCurveDetails()
        {
            // Uses the same fixed breaker as SETESTJSONNBCB, but passes the object itself to the
            // service instead of JSON text.
            NetCircuitBreaker netCb = new NetCircuitBreaker();

            netCb.Range = "Compact NSX";
            netCb.BreakerDesignation = "NSX100N";
            netCb.Rating = "100";
            netCb.CtcDesignation = "Micrologic 5.2 E";
            netCb.TripUnitRating = "100";
            netCb.Pole = "Poles_4P4d";
            netCb.StandardTypeOf = "Industrial";
            netCb.Voltage = 400;

            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            if (calcService == null)
                return;

            List<System.Windows.Point> pointsList =  calcService.GetCurvePointsList(netCb);
        }

        [CommandMethod("SEEEJSCH")]
        public void Call_ExportToEcodialDesktop()
        {
            // The chosen JSON goes to the service, which returns a stream. That stream is written
            // to a user-chosen .eac file and the file is also saved through the storage adapter.
            // Every outcome, whether cancelled, exported or failed, is logged to the console.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);

            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            if (calcService == null)
                return;

            System.IO.Stream streamResult = calcService.JsonExportToEcodialDesktop(json);
            
            if (streamResult != null)
            {
                // The default name is the drawing name with .eac, for example plant.eac for
                // plant.dwg.
                string outFilename = PluginManager.Instance.AdapterManager.InterfaceAdapter.GetFilePath(CompositeApplicationResource.resExporteacFile, System.IO.Path.GetFileNameWithoutExtension(HostApplicationServices.WorkingDatabase.Filename), ".eac");

                // An empty path means the user cancelled; the stream is still closed before
                // returning.
                if (outFilename == string.Empty)
                {
                    this
                    .ExportPanel
                    .Ribbon
                    .LogToConsole("\n"+CompositeApplicationResource.resExportCancelled);

                    streamResult.Close();
                    return;
                }

                // The stream is closed right after writing so the local file is complete before
                // the storage adapter reads it.
                this.ExportPanel.WriteStream(streamResult, outFilename);
                streamResult.Close();

                //Save to SSO

                PluginManager.Instance
                             .AdapterManager
                             .StorageAdapter
                             .Save(outFilename
                                , ProjectHelper.Instance.ElmProject.ProjectId
                                , Path.GetFileNameWithoutExtension(HostApplicationServices.WorkingDatabase.Filename)+".eac"
                                , ProjectHelper.Instance.ElmProject.ProjectDesc);

                // The resource format gets the output path as its only argument.
                string txt = string.Format(CompositeApplicationResource.resExportedTo0EacFile, outFilename);

                this
                    .ExportPanel
                    .Ribbon
                    .LogToConsole(txt);
            }
            else
            {
                // A null stream from the service is treated as a failed export, and no file dialog
                // is shown.
                this.ExportPanel.Ribbon.LogToConsole("\n"+CompositeApplicationResource.resExportFailed);
            }
        }
        

        [CommandMethod("SEJECOJFL")]
        public void Call_JsonCurveDetails()
        {
            // Same pick-read-call steps as the other JSON commands. The service is not checked for
            // null here, so a missing service throws at the call.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            List<System.Windows.Point> pointsList = calcService.JsonGetCurvePointsList(json);
        }

        [CommandMethod("SEJJUPC")]
        public void Call_JsonGetUpStreamCascading()
        {
            // Sends the chosen JSON to get the upstream cascading breakers as strings.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);

            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            List<string> pointsList = calcService.JsonGetCascadingUpStreamCb(json);
        }

        [CommandMethod("SEJJDPC")]
        public void Call_JsonGetDownStreamCascading()
        {
            // Mirror of SEJJUPC in the downstream direction.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            List<string> pointsList = calcService.JsonGetCascadingDownStreamCb(json);
        }

        [CommandMethod("SEJJDPD")]
        public void Call_JsonGetDownStreamDiscrimination()
        {
            // Discrimination results come back as DiscriminationCB objects rather than strings.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            List<DiscriminationCB> pointsList = calcService.JsonGetDiscriminationDownStreamCb(json);
        }

        [CommandMethod("SEJJUPD")]
        public void Call_JsonGetUpStreamDiscrimination()
        {
            // Mirror of SEJJDPD in the upstream direction.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            List<DiscriminationCB> pointsList = calcService.JsonGetDiscriminationUpStreamCb(json);
        }

        [CommandMethod("SEJJJSCH")]
        public void Call_JsonCalculate()
        {
            // The chosen JSON is calculated and the user is told whether it succeeded. The
            // result's neutral-file XML is then converted through the neutral-file adapter,
            // whatever the calculation outcome.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);

            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            EngineResult result = calcService.JsonCalculate(json);

            if (result.IsCalculationSuccess)
            {
                MessageBox.Show("Calculation done Successfully.");
            }
            else
            {
                MessageBox.Show("Calculation Failed.");
            }

            // Any failure in the conversion, including a null NeutralFileXml, lands in the catch
            // and is shown as a message box instead of ending the command.
            try
            {
                ModelDataFactory dataAdapterFactory = new ModelDataFactory();

                IModelDataAdapter dataAdapter = dataAdapterFactory.Create(ModelDataAdapterEnumeration.NeutralFile);

                ModelDataInfo info;

                info = dataAdapter.Convert(result.NeutralFileXml.ToString());
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        [CommandMethod("SEJJCGCBU")]
        public void Call_JsonGetCircuitBreakerUsages()
        {
            // The only circuit-breaker query here that needs no file; the service returns the
            // usage list on its own.
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<UsageTypes> usages = calcService.JsonGetCircuitBreakerUsages();
        }

        [CommandMethod("SEJJCGCBRC")]
        public void Call_JsonGetCircuitBreakerRangesCompatible()
        {
            // The compatible variants filter with fixed values: usage, standard and voltage, plus
            // true. Each deeper query (breakers, ratings, poles, protections, protection ratings)
            // adds the choice from the level before, such as range, then breaker, then rating.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);

            string usage = "Industrial";
            string standard = "QA 3";
            int voltage = 400;
                                    
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<string> ranges = calcService.JsonGetCircuitBreakerRanges(usage, json, true, standard, voltage);
        }

        [CommandMethod("SEJJCGCBR")]
        public void Call_JsonGetCircuitBreakerRanges()
        {
            // The plain variant passes only the file text, so all filtering comes from the JSON
            // itself.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<string> ranges = calcService.JsonGetCircuitBreakerRanges(json);
        }

        [CommandMethod("SEJJCGCBBC")]
        public void Call_JsonGetCircuitBreakerBreakersCompatible()
        {
            // Adds the fixed range to the ranges query's filters.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);

            string usage = "Industrial";
            string standard = "QA 3";
            string range = "Masterpact MTZ2";
            int voltage = 400;
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<string> breakers = calcService.JsonGetCircuitBreakerBreakers(usage, range, json, true, standard, voltage);
        }
        
        [CommandMethod("SEJJCGCBB")]
        public void Call_JsonGetCircuitBreakerBreakers()
        {
            // File-only counterpart of SEJJCGCBBC.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<string> breakers = calcService.JsonGetCircuitBreakerBreakers(json);
        }

        /// <summary>
        /// This command name differs from the compatible-ranges command above, because AutoCAD
        /// registers one command per name.
        /// </summary>
        [CommandMethod("SEJJCGCBRAC")]
        public void Call_JsonGetCircuitBreakerRatingsCompatible()
        {
            // Adds the fixed breaker to the breakers query's filters.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);

            string usage = "Industrial";
            string standard = "QA 3";
            string range = "Masterpact MTZ2";
            string breaker = "MTZ2 20N1";
            int voltage = 400;
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<double> ratings = calcService.JsonGetCircuitBreakerRatings(usage, range, breaker, json, true, standard, voltage);
        }

        [CommandMethod("SEJJCGCBRA")]
        public void Call_JsonGetCircuitBreakerRatings()
        {
            // File-only counterpart of SEJJCGCBRAC.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<double> ratings = calcService.JsonGetCircuitBreakerRatings(json);
        }

        [CommandMethod("SEJJCGCBPC")]
        public void Call_JsonGetCircuitBreakerPolesCompatible()
        {
            // Adds the fixed rating 2000 to the ratings query's filters.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);

            string usage = "Industrial";
            string standard = "QA 3";
            string range = "Masterpact MTZ2";
            string breaker = "MTZ2 20N1";
            double rating = 2000;
            int voltage = 400;
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<PoleTypes> poles = calcService.JsonGetCircuitBreakerPoles(usage, range, breaker, rating, json, true, standard, voltage);
        }

        [CommandMethod("SEJJCGCBPL")]
        public void Call_JsonGetCircuitBreakerPoles()
        {
            // File-only counterpart of SEJJCGCBPC.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<PoleTypes> poles = calcService.JsonGetCircuitBreakerPoles(json);
        }

        [CommandMethod("SEJJCGCBPRC")]
        public void Call_JsonGetCircuitBreakerProtectionsCompatible()
        {
            // Adds the fixed pole type to the poles query's filters.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);

            string usage = "Industrial";
            string standard = "QA 3";
            string range = "Masterpact MTZ2";
            string breaker = "MTZ2 20N1";
            double rating = 2000;
            string poleType = "Poles_4P4d";
            int voltage = 400;
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<string> protections = calcService.JsonGetCircuitBreakerProtections(usage, range, breaker, rating, poleType, json, true, standard, voltage);
        }

        [CommandMethod("SEJJCGCBPR")]
        public void Call_JsonGetCircuitBreakerProtections()
        {
            // File-only counterpart of SEJJCGCBPRC.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<string> protec = calcService.JsonGetCircuitBreakerProtections(json);
        }

        [CommandMethod("SEJJCGCBPRRC")]
        public void Call_JsonGetCircuitBreakerProtectionRatingsCompatible()
        {
            // The deepest level: adds the fixed protection name to every earlier filter.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);

            string usage = "Industrial";
            string standard = "QA 3";
            string range = "Masterpact MTZ2";
            string breaker = "MTZ2 20N1";
            double rating = 2000;
            string poleType = "Poles_4P4d";
            string protection = "Micrologic 5.0 X";
            int voltage = 400;
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<double> protrating = calcService.JsonGetCircuitBreakerProtectionRatings(usage, range, breaker, rating, poleType, protection, json, true, standard, voltage);
        }

        [CommandMethod("SEJJCGCBPRR")]
        public void Call_JsonGetCircuitBreakerProtectionRatings()
        {
            // File-only counterpart of SEJJCGCBPRRC.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            Collection<double> protrating = calcService.JsonGetCircuitBreakerProtectionRatings(json);
        }

        [CommandMethod("SEJJCGCBS")]
        public void Call_JsonGetCircuitBreakerSolutions()
        {
            // Returns the curve solutions object for the breaker described in the file.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);

            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            CircuitBreakerCurveSolutions curveResults = calcService.JsonGetCircuitBreakerSolutions(json);
        }

        [CommandMethod("SEJJGCBD")]
        public void Call_JsonGetCircuitBreakerDisCriminationResult()
        {
            // Two dialogs open in order: the first file is the upstream breaker and the second the
            // downstream one. Cancelling either stops before any service call.
            string upCbFile = GetJsonFile();

            if (string.IsNullOrEmpty(upCbFile))
                return;

            string json1 = File.ReadAllText(upCbFile);

            string downCbFile = GetJsonFile();

            if (string.IsNullOrEmpty(downCbFile))
                return;

            string json2 = File.ReadAllText(downCbFile);

            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            // The argument order matters: upstream JSON first, downstream second, matching the
            // dialog order.
            JaldeMex.EAP.FunctionalBlockBuilder.DiscriminationResult result =  calcService.JsonGetDiscriminationResult(json1, json2);
        }

        // Helpers
        public string GetJsonFile()
        {
            // The dialog result is not read. Cancel is detected by FileName still being empty,
            // which holds for a newly created dialog, and is reported to callers as "".
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = "Json files (*.JSON)|*.json|All files (*.*)|*.*";
            openFileDialog.ShowDialog();

            string filepath = "";

            if (!string.IsNullOrEmpty(openFileDialog.FileName))
            {
                filepath = openFileDialog.FileName;
            }
            else
            {
                return "";
            }

            return filepath;
        }

        [CommandMethod("SEDECO")]
        public void Call_DebugEngine()
        {
            // Same project collection and serialization as SEJJSCH. Here the JSON is written to a
            // fixed path after calculating, whether or not the calculation succeeded.
            ElectricalProject project = ribbon.ExportPanel.GetProjectForCalculation("\n" + CompositeApplicationResource.resExportingPleaseWait);
            
            if (project == null)
                return;

            // JSON Generation
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();

            jsonSerializerSettings.Formatting = Formatting.Indented;
            jsonSerializerSettings.TypeNameHandling = TypeNameHandling.Auto;

            string serializedProjectName = JsonConvert.SerializeObject(project, jsonSerializerSettings);

            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            if (calcService == null)
                return;

            EngineResult result = calcService.JsonCalculate(serializedProjectName);

            string outFile = "c:\\test\\network.json";

            // WriteAllText throws DirectoryNotFoundException if the fixed folder does not exist,
            // and it overwrites any earlier file there.
            File.WriteAllText(outFile, serializedProjectName);
        }

        // SG Debug Functions
        [CommandMethod("SEJJSGSOL")]
        public void Call_JsonGetSwitchGearSolutions()
        {
            // Passes the file text plus a fixed standard string to get switchgear solutions as
            // strings.
            string filename = GetJsonFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string json = File.ReadAllText(filename);

            string standard = "QA 3";
            
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            List<string> pointsList = calcService.JsonGetSwitchGearSolutions(json, standard);
        }

        [CommandMethod("SESWGRNVAL")]
        public void Call_GetSwitchRangeValues()
        {
            // The List constructor copies the returned array and throws ArgumentNullException if
            // the service returns null.
            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            
            string[] swRanges = calcService.GetSwitchRangeValues();

            List<String> ranges = new List<string>(swRanges);
        }

        // Insert RegComponents into Sql
        [CommandMethod("SEREGEXP")]
        public void Call_RegExport()
        {
            // Both arguments are fixed strings passed to the service's range insertion as they
            // stand.
            string local = "local1";
            string out1 = "range1";

            CalculationServiceReference.ICalculationService calcService = PluginManager.Instance.GetCalculationService();

            string result = calcService.InsertCbRangeIntoSql(local, out1);
        }

        /// <summary>
        /// Works like GetJsonFile with an IFC filter: cancel yields "", detected through an empty
        /// FileName.
        /// </summary>
        public string GetIFCFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = "IFC files (*.IFC)|*.ifc|All files (*.*)|*.*";
            openFileDialog.ShowDialog();

            string filepath = "";

            if (!string.IsNullOrEmpty(openFileDialog.FileName))
            {
                filepath = openFileDialog.FileName;
            }
            else
            {
                return "";
            }

            return filepath;
        }

        [Autodesk.AutoCAD.Runtime.CommandMethod("ReadIfcFile")]
        public void ReadIfcFile()
        {
            // The whole file is read as text, then opened again through Xbim's IfcStore. The using
            // block disposes the store at once, so the command only shows whether the file opens.
            // Any exception from the read or the open propagates out of the command.
            string filename = GetIFCFile();

            if (string.IsNullOrEmpty(filename))
                return;

            string ifcText = File.ReadAllText(filename);
                        
            using (Xbim.Ifc.IfcStore model = Xbim.Ifc.IfcStore.Open(filename))
            {
            }
        }
    }
}
