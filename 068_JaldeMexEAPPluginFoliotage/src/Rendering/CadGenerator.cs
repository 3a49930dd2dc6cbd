/*
 * Lays out a converted network model as AutoCAD block references on a fixed grid, walking each
 * source's component tree depth first. Build must run first, because it fetches the active
 * document and hands the model to the shared BlockInsert before any block is placed. Draw and
 * Build share the column and lowestRow fields. Column only grows, so every new branch and every
 * new source lands to the right of everything already drawn. lowestRow tracks the deepest row so
 * the title block can go beneath it.
 */
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.Common.Helpers;
using JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel;
using JaldeMex.EAP.Plugin.Foliotage.Utils.Enum;

namespace JaldeMex.EAP.Plugin.Foliotage.Rendering
{
    /// <summary>
    /// Draws the foliotage in the active document: the project information block, then each source's
    /// network from top to bottom, one block per component (taken from the blocks folder by its
    /// DwgModelEnum file name) with its attributes filled by TranslateTag, then the page's title block
    /// (cartridge) under the network. Components above the first
    /// busbar use the "High" blocks, those below it the "Low" ones; each further branch of a component
    /// starts a new column to the right. A component that carries a reference gets a reference block
    /// under it.
    /// </summary>
    class CadGenerator
    {
        /// <summary>
        /// Grid pitch in drawing units; row r sits at y = -r*30, so row 2 is at -60.
        /// </summary>
        private const double Step = 30.0;

        /// <summary>
        /// Shared by every insert; each InsertDrawingAsBlock call is given the model that Build
        /// stores in it.
        /// </summary>
        private readonly BlockInsert blockInsert = new BlockInsert();
        private Document doc;
        /// <summary>
        /// X of the current column. It only ever increases, in Draw for extra branches and in Build
        /// between sources.
        /// </summary>
        private double column;
        /// <summary>
        /// Deepest row reached so far, used to place the title block below everything.
        /// </summary>
        private int lowestRow;

        public void Build(ConversionResult model)
        {
            doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // This must come before the first Insert, since Insert passes this field on.
            blockInsert._conversionResult = model;

            // The project block sits one step above the network's first row, at y = 30.
            Insert(DwgModelEnum.InfoProj, new Point3d(0, Step, 0), model.ProjectProperties);
            column = 0;
            lowestRow = 0;
            foreach (Component source in model.SourceComponents)
            {
                // A fresh set per source means repeats are skipped only within one source's tree;
                // a component reachable from two sources is drawn under each.
                Draw(source, 0, false, new HashSet<Component>());
                // The next source starts one step right of the last column the previous tree used.
                column += Step;
            }
            // If the deepest row is 3, the title block goes at y = -(3+1)*30 = -120; with no
            // sources it goes at -30. Page 1 passes AuthorMobile "2".
            Insert(DwgModelEnum.Cartridge, new Point3d(0, -(lowestRow + 1) * Step, 0), PageProperties(model.ProjectProperties, 1));
            blockInsert.ZoomExtents(doc.Database);
        }

        private void Draw(Component component, int row, bool belowBusbar, HashSet<Component> drawn)
        {
            // Add returns false for a component already drawn in this tree, which also ends any
            // cycle in the graph.
            if (!drawn.Add(component)) return;
            if (row > lowestRow) lowestRow = row;
            Insert(BlockOf(component.Type, belowBusbar), new Point3d(column, -row * Step, 0), component);
            string reference = component.GetComponentProperty(PropertyNameEnum.Reference);
            // The reference block goes half a step under its component, for example at y = -75 for
            // row 2, between it and the next row.
            if (!string.IsNullOrEmpty(reference))
                Insert(DwgModelEnum.Vertical_reference_down, new Point3d(column, -(row + 0.5) * Step, 0), reference);

            // Once set, the flag stays true for the whole subtree. A busbar gets
            // Switchboard_small_start either way, and only its children switch to Low blocks.
            bool below = belowBusbar || component.Type == ComponentTypeEnum.Busbar || component.Type == ComponentTypeEnum.BTSDistribution;
            for (int i = 0; i < component.NextComponent.Count; i++)
            {
                // The first branch continues straight down and each later one moves right first.
                // Because column is shared, a later branch also starts right of any columns the
                // earlier branch's subtree opened; two leaf branches from column 0 land at 0 and
                // 30.
                if (i > 0) column += Step;
                Draw(component.NextComponent[i], row + 1, below, drawn);
            }
        }

        /// <summary>
        /// The project's properties as the title block of a page reads them: its page tags take the
        /// next page's number from AuthorMobile (TranslateTag.TranslateCartridge).
        /// </summary>
        private static ProjectProperties PageProperties(ProjectProperties project, int page)
        {
            // Only these five fields are filled; every other property of the page copy keeps its
            // default.
            return new ProjectProperties
            {
                Name = project.Name,
                AuthorName = project.AuthorName,
                CustomerName = project.CustomerName,
                Revision = project.Revision,
                AuthorMobile = (page + 1).ToString()
            };
        }

        /// <summary>
        /// Takes the block's file name from the enum's Description and inserts that drawing as a
        /// block named after the file without its extension. It then fills the block's attributes
        /// from modelObject, which is a component, project properties or a reference string.
        /// </summary>
        private void Insert(DwgModelEnum block, Point3d position, object modelObject)
        {
            string fileName = EnumHelper.GetDescription(block);
            BlockReference reference = blockInsert.InsertDrawingAsBlock(doc, Path.Combine(PathFinder.Instance.DwgBlocksPath, fileName), Path.GetFileNameWithoutExtension(fileName), position, blockInsert._conversionResult);
            TranslateTag.Translate(block, reference, modelObject);
        }

        /// <summary>
        /// Types without a High/Low pair ignore the flag.
        /// </summary>
        private static DwgModelEnum BlockOf(ComponentTypeEnum type, bool low)
        {
            switch (type)
            {
                case ComponentTypeEnum.CircuitBreaker: return low ? DwgModelEnum.Low_CircuitBreaker : DwgModelEnum.High_CircuitBreaker;
                case ComponentTypeEnum.Cable: return low ? DwgModelEnum.Low_Cable_3PN : DwgModelEnum.High_Cable_3PN;
                case ComponentTypeEnum.BTS:
                case ComponentTypeEnum.BTSTransmission: return low ? DwgModelEnum.Low_Bts : DwgModelEnum.High_Bts;
                case ComponentTypeEnum.Fuse: return low ? DwgModelEnum.Low_fuse : DwgModelEnum.High_fuse;
                case ComponentTypeEnum.Switch: return low ? DwgModelEnum.Low_switch : DwgModelEnum.High_switch;
                case ComponentTypeEnum.Contactor: return DwgModelEnum.Contactor;
                case ComponentTypeEnum.ThermalRelay: return DwgModelEnum.ThermalRelay;
                case ComponentTypeEnum.MVTransformer:
                case ComponentTypeEnum.LVTransformer: return DwgModelEnum.Transformer;
                case ComponentTypeEnum.Busbar:
                case ComponentTypeEnum.BTSDistribution: return DwgModelEnum.Switchboard_small_start;
                case ComponentTypeEnum.LoadMotor: return DwgModelEnum.LoadMotor;
                case ComponentTypeEnum.Load: return DwgModelEnum.Load;
                case ComponentTypeEnum.Lighting: return DwgModelEnum.Lighting;
                case ComponentTypeEnum.Socket: return DwgModelEnum.Socket;
                case ComponentTypeEnum.Generator: return DwgModelEnum.LVGenerator;
                case ComponentTypeEnum.MVSource: return DwgModelEnum.MVSource;
                case ComponentTypeEnum.LVSource: return DwgModelEnum.LVSource;
                case ComponentTypeEnum.MVSwitch: return DwgModelEnum.MVSwitch;
                case ComponentTypeEnum.Capacitor: return DwgModelEnum.Capacitor;
                case ComponentTypeEnum.Ups: return DwgModelEnum.Ups;
                case ComponentTypeEnum.CouplingFakeEnding: return DwgModelEnum.Coupling_fake_ending;
                case ComponentTypeEnum.FakeCable: return DwgModelEnum.Vertical_line;
                case ComponentTypeEnum.SurgeProtection: return DwgModelEnum.Surge_Protection_Device;
                case ComponentTypeEnum.ResidualCurrentDevice: return DwgModelEnum.Residual_Current_Device;
                case ComponentTypeEnum.VariableSpeedDrive: return DwgModelEnum.Variable_Speed_Drive;
                // Any type not listed falls back to the Unknown_Device block instead of failing.
                default: return DwgModelEnum.Unknown_Device;
            }
        }
    }
}
