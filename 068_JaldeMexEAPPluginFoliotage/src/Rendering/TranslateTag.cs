/*
 * Fills the attribute text of drawing blocks from model data. Translate picks a routine by block
 * kind, and each routine sets the block's attributes according to their tags. Every routine
 * follows one sequence: get the active document, lock it, start a transaction, check the model
 * object, open each attribute for write, choose a value by tag, and set the text only when that
 * value is non-empty. The transaction is committed only when the model object passes its check, so
 * otherwise no attribute changes. Project blocks expect ProjectProperties, reference blocks expect
 * a string, and all other routines expect a Component read through GetComponentProperty.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using JaldeMex.EAP.Plugin.Foliotage.Utils.Enum;
using JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel;
using Autodesk.AutoCAD.ApplicationServices;
using System.Globalization;

namespace JaldeMex.EAP.Plugin.Foliotage.Rendering
{
    /// <summary>
    /// The class has no fields. Each call fetches the active document again, so nothing carries
    /// over between calls. The caller only has to pair each block reference with the model object
    /// its routine expects.
    /// </summary>
    static class TranslateTag
    {
        /// <summary>
        /// Routes one block to the routine for its kind. blockType picks the routine, blockRef is
        /// the block whose attributes are rewritten, and modelObject carries the data. The chosen
        /// routine decides which type modelObject must have: ProjectProperties, string or
        /// Component. A kind with no case reaches default and leaves the block as it was. Each
        /// routine opens and commits its own transaction, so a call is complete when it returns.
        /// </summary>
        public static void Translate(DwgModelEnum blockType, BlockReference blockRef, object modelObject)
        {
            // Guards both references before dispatch. Every routine reads
            // blockRef.AttributeCollection and inspects modelObject. With a null block there is
            // nothing to iterate, and with a null model object no routine has data to write.
            if (blockRef == null || modelObject == null) return;

            switch (blockType)
            {
                // Project information and cartridge blocks both take ProjectProperties, but they
                // fill different tag sets. The two kinds cannot share one routine.
                case DwgModelEnum.InfoProj:
                    TranslateProjectInfo(blockRef, modelObject);
                    break;
                // The cartridge routine computes DATE, FILE and PAGE instead of copying them,
                // unlike the project information routine.
                case DwgModelEnum.Cartridge:
                    TranslateCartridge(blockRef, modelObject);
                    break;
                // LV and MV sources have separate routines. Both fill NAME, UN and MULTIPLIER, but
                // they read different voltage properties, and only the LV routine fills SEA.
                case DwgModelEnum.LVSource:
                    TranslateLVSource(blockRef, modelObject);
                    break;
                case DwgModelEnum.MVSource:
                    TranslateMVSource(blockRef, modelObject);
                    break;
                // Low_Bts and High_Bts share one routine, so both block kinds are filled from the
                // same tag list.
                case DwgModelEnum.Low_Bts:
                case DwgModelEnum.High_Bts:
                    TranslateBts(blockRef, modelObject);
                    break;
                // All eight cable kinds go to the same routine. The tag-to-property mapping is
                // identical for each, and only the block passed in differs.
                case DwgModelEnum.High_Cable_3PN:
                case DwgModelEnum.High_Cable_3P:
                case DwgModelEnum.High_Cable_2P:
                case DwgModelEnum.High_Cable_1PN:
                case DwgModelEnum.Low_Cable_3PN:
                case DwgModelEnum.Low_Cable_3P:
                case DwgModelEnum.Low_Cable_2P:
                case DwgModelEnum.Low_Cable_1PN:
                    TranslateCable(blockRef, modelObject);
                    break;
                // High and low circuit breakers have separate case labels but call the same
                // routine, so both kinds fill the same eighteen tags.
                case DwgModelEnum.High_CircuitBreaker:
                    TranslateCircuitBreaker(blockRef, modelObject);
                    break;
                case DwgModelEnum.Low_CircuitBreaker:
                    TranslateCircuitBreaker(blockRef, modelObject);
                    break;
                case DwgModelEnum.Transformer:
                    TranslateTransformer(blockRef, modelObject);
                    break;
                // MVSwitch has its own routine, separate from High_switch and Low_switch below.
                // Its block mixes switch and cable data under different tag names.
                case DwgModelEnum.MVSwitch:
                    TranslateMVSwitch(blockRef, modelObject);
                    break;
                case DwgModelEnum.High_switch:
                case DwgModelEnum.Low_switch:
                    TranslateSwitch(blockRef, modelObject);
                    break;
                case DwgModelEnum.High_fuse:
                case DwgModelEnum.Low_fuse:
                    TranslateFuse(blockRef, modelObject);
                    break;
                // Load, Lighting and Socket blocks all go through TranslateLoad, so they show the
                // same six tags.
                case DwgModelEnum.Load:
                case DwgModelEnum.Lighting:
                case DwgModelEnum.Socket:
                    TranslateLoad(blockRef, modelObject);
                    break;
                // Motor loads use their own routine, which fills only NAME and POUT instead of the
                // six general load tags.
                case DwgModelEnum.LoadMotor:
                    TranslateMotorLoad(blockRef, modelObject);
                    break;
                case DwgModelEnum.LVGenerator:
                    TranslateGenerator(blockRef, modelObject);
                    break;
                case DwgModelEnum.Switchboard_small_start:
                    TranslateSwitchboard(blockRef, modelObject);
                    break;
                case DwgModelEnum.Capacitor:
                    TranslateCapacitor(blockRef, modelObject);
                    break;
                // Both reference directions pass a string as modelObject rather than a Component,
                // and the routine casts it directly.
                case DwgModelEnum.Vertical_reference_up:
                case DwgModelEnum.Vertical_reference_down:
                    TranslateReference(blockRef, modelObject);
                    break;
                case DwgModelEnum.Ups:
                    TranslateUps(blockRef, modelObject);
                    break;
                // Coupling_fake_ending blocks fill only their REFERENCE tag, taken from the
                // component.
                case DwgModelEnum.Coupling_fake_ending:
                    TranslateCouplingLink(blockRef, modelObject);
                    break;
                case DwgModelEnum.Surge_Protection_Device:
                    TranslateSurgeProtectionDevice(blockRef, modelObject);
                    break;
                case DwgModelEnum.Variable_Speed_Drive:
                    TranslateVariableSpeedDrive(blockRef, modelObject);
                    break;
                // Unknown_Device still gets a routine, so such a block at least shows the
                // component's name.
                case DwgModelEnum.Unknown_Device:
                    TranslateUnknownDevice(blockRef, modelObject);
                    break;
                // Any DwgModelEnum value not listed above is ignored with no error, and its block
                // keeps the attribute text it was drawn with.
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills a cartridge block from ProjectProperties. PROJECT, DESIGNER, CLIENT1 and REV are
        /// copied from properties. DATE comes from the system clock, FILE is built from the project
        /// name, and PAGE and NEXT_PAGE are both taken from AuthorMobile. CLIENT2 and unknown tags
        /// are left unchanged.
        /// </summary>
        private static void TranslateCartridge(BlockReference cartridgeBlock, object modelObject)
        {
            // The attribute ids are opened through the active document's transaction, so the block
            // is expected to belong to the drawing that is active when this runs.
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            // AutoCAD requires a document lock before its database is written from outside a
            // command context. The lock is released when this using block ends, after the inner
            // transaction has been disposed.
            using (DocumentLock docLock = mdoc.LockDocument())
            {
                // All attribute writes in this routine become visible together at Commit.
                // Disposing the transaction without Commit rolls every one of them back.
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // The as cast gives null for any object that is not ProjectProperties. That
                    // skips both the loop and the Commit, so the block keeps its old text.
                    ProjectProperties projectInfo = modelObject as ProjectProperties;

                    if (projectInfo != null)
                    {
                        foreach (ObjectId attRef in cartridgeBlock.AttributeCollection)
                        {
                            // ForWrite is needed to set TextString. An id that does not open as an
                            // AttributeReference comes back null through as and is skipped.
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                // Starting from an empty string means a tag with no matching case
                                // produces nothing. The guard below then leaves that attribute's
                                // current text in place.
                                string newValue = "";

                                // Tags match exactly and case-sensitively. An attribute tagged
                                // "date" instead of "DATE" is ignored.
                                switch (att.Tag.ToString())
                                {
                                    case "DATE":
                                        // Only the date part is kept. ToShortDateString then
                                        // formats it with the current culture's short pattern, so
                                        // the text depends on the machine's regional settings.
                                        DateTime today = DateTime.Now;
                                        today = today.Date;
                                        newValue = today.ToShortDateString();
                                        break;
                                    case "PROJECT":
                                        newValue = projectInfo.Name;
                                        break;
                                    case "DESIGNER":
                                        newValue = projectInfo.AuthorName;
                                        break;
                                    case "CLIENT1":
                                        newValue = projectInfo.CustomerName;
                                        break;
                                    case "CLIENT2":
                                        // CLIENT2 is listed but set to empty, so it is never
                                        // written and keeps the text the block already holds.
                                        newValue = "";
                                        break;
                                    case "FILE":
                                        // A project named "Plant" gives "Plant.dwg". A null or
                                        // empty name still gives ".dwg", which is non-empty and is
                                        // written.
                                        newValue = projectInfo.Name + ".dwg";
                                        break;
                                    case "NEXT_PAGE":
                                        // NEXT_PAGE copies the AuthorMobile text unchanged, while
                                        // PAGE below derives a number from the same text.
                                        newValue = projectInfo.AuthorMobile;
                                        break;
                                    case "PAGE":
                                        // The text is parsed with the current culture, reduced by
                                        // one and turned back into text: "12" gives "11" and "1"
                                        // gives "0". Text that does not parse as a number makes
                                        // double.Parse throw. That leaves the transaction
                                        // uncommitted, and no attribute of this block changes.
                                        newValue = (double.Parse(projectInfo.AuthorMobile) - 1).ToString();
                                        break;
                                    case "REV":
                                        newValue = projectInfo.Revision;
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }

                                // This is the only write guard. A null or empty value never
                                // overwrites existing text, so missing data leaves the attribute
                                // as drawn instead of blanking it.
                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }
                        
                        // Commit sits inside the type check. Without it, every change made in the
                        // loop would be discarded when the transaction is disposed.
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a project information block from ProjectProperties. Thirteen tags map one to one
        /// onto properties with no formatting. NAME, PLACE, CUSTOMER and REVISION describe the
        /// project, three AUTHOR_ tags describe the author, and six COMPANY_ tags describe the
        /// company. Tags without a case keep their current text.
        /// </summary>
        private static void TranslateProjectInfo(BlockReference projectInfoblock, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // Only a ProjectProperties object continues. Any other type skips the loop and
                    // the Commit.
                    ProjectProperties projectInfo = modelObject as ProjectProperties;

                    if (projectInfo != null)
                    {
                        foreach (ObjectId attRef in projectInfoblock.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                // To show a new field, add a case mapping its tag to a property.
                                // Until then the block's attribute keeps the text it was drawn
                                // with.
                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = projectInfo.Name;
                                        break;
                                    case "PLACE":
                                        newValue = projectInfo.Place;
                                        break;
                                    case "CUSTOMER":
                                        newValue = projectInfo.CustomerName;
                                        break;
                                    case "REVISION":
                                        newValue = projectInfo.Revision;
                                        break;
                                    case "AUTHOR_NAME":
                                        newValue = projectInfo.AuthorName;
                                        break;
                                    case "AUTHOR_PHONE":
                                        newValue = projectInfo.AuthorPhone;
                                        break;
                                    case "AUTHOR_MOBILE":
                                        newValue = projectInfo.AuthorMobile;
                                        break;
                                    case "COMPANY_NAME":
                                        newValue = projectInfo.CompanyName;
                                        break;
                                    case "COMPANY_STREET":
                                        newValue = projectInfo.CompanyStreet;
                                        break;
                                    case "COMPANY_CITY":
                                        newValue = projectInfo.CompanyCity;
                                        break;
                                    case "COMPANY_ZIPCODE":
                                        newValue = projectInfo.CompanyZipcode;
                                        break;
                                    case "COMPANY_PHONE":
                                        newValue = projectInfo.CompanyPhone;
                                        break;
                                    case "COMPANY_WEBSITE":
                                        newValue = projectInfo.CompanyWebsite;
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }

                                // A null or empty property leaves the attribute unchanged, so a
                                // project with no website shows whatever COMPANY_WEBSITE already
                                // held.
                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        // This single Commit publishes all thirteen possible writes together.
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a coupling link block from a Component. Only the REFERENCE tag is set, from the
        /// component's Reference property, and every other attribute keeps its text.
        /// </summary>
        private static void TranslateCouplingLink(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // A model object that is not a Component gives null here, and the routine then
                    // ends without committing.
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "REFERENCE":
                                        // The one-argument lookup returns display text directly. A
                                        // null or empty result is filtered by the guard below.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Reference);
                                        break;

                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a UPS block from a Component. NAME uses the name lookup, and SR joins a count with
        /// a kVA rating. RANGE reads CapacitorRange, and BACKUP_TIME reads UpsBackupTime. Other
        /// tags are left as drawn.
        /// </summary>
        private static void TranslateUps(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        // This overload, with true as the second argument, appears
                                        // in this file only for name tags (NAME and NAME_SWITCH).
                                        // Every other tag uses the one-argument or unit form.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "SR":
                                        // The count and the rating are joined with a literal "x":
                                        // if UpsNbr gives "2" and the kVA lookup gives "40", SR
                                        // reads "2x40". String concatenation treats a null part as
                                        // empty, so the result is never null and is at least "x",
                                        // which is written.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.UpsNbr) + "x" + comp.GetComponentProperty(PropertyNameEnum.UpsSr, UnitEnum.KVA);
                                        break;
                                    case "RANGE":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CapacitorRange);
                                        break;
                                    case "BACKUP_TIME":
                                        // BACKUP_TIME is written as returned, with no unit
                                        // argument and no suffix added here.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.UpsBackupTime);
                                        break;    
                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a vertical reference block. modelObject is a plain string here, not a Component,
        /// and it is written into the REFERENCE tag unchanged. A null or empty string leaves the
        /// block as it is and commits nothing.
        /// </summary>
        private static void TranslateReference(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // This is a direct cast, not as. A null object gives a null string, but any
                    // other non-string object throws InvalidCastException before any attribute is
                    // opened.
                    string cheminReference = (string)modelObject;

                    // The check runs before the loop, so an empty reference opens no attributes
                    // and skips Commit entirely.
                    if (cheminReference != null && cheminReference != "")
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "REFERENCE":
                                        // The same string goes into every attribute tagged
                                        // REFERENCE in this block.
                                        newValue = cheminReference;
                                        break;

                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a capacitor block from a Component: NAME, QR in kVA and RANGE. Other tags keep
        /// their text.
        /// </summary>
        private static void TranslateCapacitor(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "QR":
                                        // The unit argument is passed straight to the lookup, and
                                        // no suffix is added here. This differs from the source
                                        // and generator UN tags, which append " kV" or " V"
                                        // themselves.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CapacitorQr, UnitEnum.KVA);
                                        break;
                                    case "RANGE":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CapacitorRange);
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a switchboard block from a Component. It uses the same six tags and the same
        /// lookups as TranslateLoad: NAME, IR in amperes, DELTAU, IKMIN, IKMAX and IEF. The two
        /// routines are separate copies, so a change to one does not reach the other.
        /// </summary>
        private static void TranslateSwitchboard(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "IR":
                                        // IR is the only tag in this routine that passes a unit.
                                        // The four general values below use the one-argument
                                        // lookup and are written as returned.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.LoadIr, UnitEnum.A);
                                        break;
                                    case "DELTAU":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralDeltaU);
                                        break;
                                    case "IKMIN":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralIkmin);
                                        break;
                                    case "IKMAX":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralIkmax);
                                        break;
                                    case "IEF":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralIef);
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        // This Commit covers the switchboard writes only. Each routine commits its
                        // own transaction independently of the others.
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a generator block from a Component: NAME, UN with " V" appended, SRG in kVA and
        /// SEA. Other tags keep their text.
        /// </summary>
        private static void TranslateGenerator(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "UN":
                                        // A lookup of "400" becomes "400 V". A null lookup becomes
                                        // " V", which is non-empty and is written.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneratorUn) + " V";
                                        break;
                                    case "SRG":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneratorSrg, UnitEnum.KVA);
                                        break;
                                    case "SEA":
                                        // SEA is read through the same property by the generator,
                                        // LV source and transformer routines, and it is written as
                                        // returned.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.SEA);
                                        break;
                                    default:
                                        newValue = "";
                                        break;

                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills Load, Lighting and Socket blocks from a Component. NAME comes from the name
        /// lookup, IR from LoadIr in amperes, and DELTAU, IKMIN, IKMAX and IEF from the general
        /// properties. The mapping matches TranslateSwitchboard tag for tag.
        /// </summary>
        private static void TranslateLoad(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // Returns without writing anything when the model object is not a Component,
                    // for all three load kinds routed here.
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "IR":
                                        // IR reads the LoadIr property with UnitEnum.A, the same
                                        // lookup the switchboard routine uses.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.LoadIr, UnitEnum.A);
                                        break;
                                    case "DELTAU":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralDeltaU);
                                        break;
                                    case "IKMIN":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralIkmin);
                                        break;
                                    case "IKMAX":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralIkmax);
                                        break;
                                    case "IEF":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralIef);
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }

                                // Blocks of all three kinds may lack some of these tags. Only the
                                // tags a block actually has are visited, and only non-empty
                                // results are written.
                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        
        /// <summary>
        /// Fills a motor load block from a Component with just two tags. NAME comes from the name
        /// lookup, and POUT comes from MotorPowerOut in kW.
        /// </summary>
        private static void TranslateMotorLoad(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "POUT":
                                        // POUT passes UnitEnum.KW, so the lookup chooses the text
                                        // for that unit. Nothing is appended here.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.MotorPowerOut, UnitEnum.KW);
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a fuse block from a Component. NAME, TYPE, IN, STANDARD and SIZE are copied from
        /// lookups, and POLE has "Item" removed from its text. Other tags keep their text.
        /// </summary>
        private static void TranslateFuse(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "TYPE":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.FuseType);
                                        break;
                                    case "POLE":
                                        // Replace removes every occurrence of "Item" anywhere in
                                        // the text, so "Item3" becomes "3". Replace is called
                                        // directly on the lookup result, so this tag relies on
                                        // that result being non-null.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.FuseNumberOfPole).Replace("Item", "");
                                        break;
                                    case "IN":
                                        // IN is read without a unit argument, unlike the circuit
                                        // breaker routine, which asks for its IN in amperes.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.FuseIn);
                                        break;
                                    case "STANDARD":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.FuseStandard);
                                        break;
                                    case "SIZE":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.FuseSize);
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills high and low switch blocks from a Component. NAME comes from the name lookup, POLE
        /// has "Item" stripped, and IN is read without a unit. TYPE takes SwitchDesignation.
        /// </summary>
        private static void TranslateSwitch(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "POLE":
                                        // Same stripping as the fuse POLE tag: every "Item" is
                                        // removed, so "Item4" gives "4". The lookup result must be
                                        // non-null for Replace to run.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.SwitchNumberOfPole).Replace("Item", "");
                                        break;
                                    case "IN":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.SwitchIn);
                                        break;
                                    case "TYPE":
                                        // The TYPE tag is filled from SwitchDesignation, while the
                                        // fuse routine fills TYPE from FuseType.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.SwitchDesignation);
                                        break;

                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a medium voltage switch block that carries both switch and cable data. NAME_SWITCH
        /// comes from the name lookup, LENGTH from the cable length, and COMP from phase and core.
        /// INFO comes from CircuitBreakerIcn, and NAME_CABLE comes from the second stored property.
        /// The tag names differ from the low voltage switch routine.
        /// </summary>
        private static void TranslateMVSwitch(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME_SWITCH":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "LENGTH":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CableLength);
                                        break;
                                    case "COMP":
                                        // Phase and core are joined by one space, so "A" and "B"
                                        // give "A B". A null part leaves an extra space but still
                                        // writes text.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CablePhase) + " " + comp.GetComponentProperty(PropertyNameEnum.CablePhaseCore);
                                        break;
                                    case "INFO":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerIcn);
                                        break;
                                    case "NAME_CABLE":
                                        // Reads the Value of the entry at index 1 of Properties by
                                        // position rather than by property name. The result
                                        // therefore depends on the order in which the component's
                                        // properties are stored.
                                        newValue = comp.Properties[1].Value;
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a low voltage source block from a Component. NAME comes from the name lookup, and
        /// UN is read in kV with " kV" appended. MULTIPLIER is wrapped as "(x…)", and SEA is
        /// copied. Other tags keep their text.
        /// </summary>
        private static void TranslateLVSource(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;
            
            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "UN":
                                        // A lookup of "0.4" gives "0.4 kV". A null lookup still
                                        // gives " kV", which is non-empty and is written.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.LVSourceUn, UnitEnum.KV) + " kV";
                                        break;
                                    case "MULTIPLIER":
                                        // The lookup runs twice, once to test for null and once to
                                        // build the text. "2" gives "(x2)". Null gives an empty
                                        // value, so the attribute is left alone. An empty string
                                        // passes the null test and gives "(x)", which is written.
                                        newValue = (comp.GetComponentProperty(PropertyNameEnum.SourceMultiplier) != null) ? "(x" + comp.GetComponentProperty(PropertyNameEnum.SourceMultiplier) + ")" : "";
                                        break;
                                    case "SEA":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.SEA);
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a medium voltage source block from a Component. NAME and UN are handled as in the
        /// LV source routine, but UN reads MVSourceUn. MULTIPLIER uses the same "(x…)" wrapping,
        /// and SKQMINMAX is listed but never filled.
        /// </summary>
        private static void TranslateMVSource(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;
                            
                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "UN":
                                        // Same " kV" suffix as the LV source routine, so a null
                                        // lookup writes " kV" here too.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.MVSourceUn, UnitEnum.KV) + " kV";
                                        break;
                                    case "SKQMINMAX":
                                        // Listed explicitly, but the result is the same as
                                        // default: the empty value leaves SKQMINMAX with the text
                                        // the block already holds.
                                        newValue = "";
                                        break;
                                    case "MULTIPLIER":
                                        // Builds the multiplier text the same way as the LV source
                                        // routine. For example, "3" gives "(x3)", and null leaves
                                        // the attribute untouched.
                                        newValue = (comp.GetComponentProperty(PropertyNameEnum.SourceMultiplier) != null) ? "(x" + comp.GetComponentProperty(PropertyNameEnum.SourceMultiplier) + ")" : "";
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }
                                
                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills Low_Bts and High_Bts blocks from a Component. NAME comes from the name lookup, and
        /// DESIGNATION from BuswayDesignation. Other tags keep their text.
        /// </summary>
        private static void TranslateBts(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    
                                    case "DESIGNATION":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.BuswayDesignation);
                                        break;

                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills every cable block kind from a Component across thirteen tags. SECTION joins four
        /// cross-section parts and picks PE or PEN for the third part. MOI joins two method values.
        /// The rest copy one property each: CORE, IZ, UN, IB, LENGTH and the four general values,
        /// DELTAU, IKMIN, IKMAX and IEF.
        /// </summary>
        private static void TranslateCable(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "SECTION":
                                        // The PEN text is read first and tested before anything is
                                        // joined. Equals is called on it directly, so SECTION
                                        // relies on this lookup being non-null.
                                        string PEN = comp.GetComponentProperty(PropertyNameEnum.CablePEN);
                                        // The comparison is culture-invariant and ignores case, so
                                        // "x0" and "X0" both take the first branch.
                                        if (PEN.Equals("x0", StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            // Four parts are joined by single spaces: phase,
                                            // neutral, PE and phase core. With lookups "A", "B",
                                            // "C" and "D" the text is "A B C D". A null part
                                            // leaves an empty slot, as in "A  C D".
                                            newValue = comp.GetComponentProperty(PropertyNameEnum.CablePhase) + " " + comp.GetComponentProperty(PropertyNameEnum.CableNeutral) + " " + comp.GetComponentProperty(PropertyNameEnum.CablePE) + " " + comp.GetComponentProperty(PropertyNameEnum.CablePhaseCore);
                                        }
                                        else
                                        {
                                            // Same four-part layout, but the third slot holds the
                                            // PEN text itself instead of the PE lookup.
                                            newValue = comp.GetComponentProperty(PropertyNameEnum.CablePhase) + " " + comp.GetComponentProperty(PropertyNameEnum.CableNeutral) + " " + comp.GetComponentProperty(PropertyNameEnum.CablePEN) + " " + comp.GetComponentProperty(PropertyNameEnum.CablePhaseCore);
                                        }
                                        break;
                                    case "INSULATION":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CableInsulation);
                                        break;
                                    case "MOI":
                                        // The reference method and method number are joined by one
                                        // space, so "R" and "N" give "R N".
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CableReferenceMethod) + " " + comp.GetComponentProperty(PropertyNameEnum.CableInstalationMethodNumber);
                                        break;
                                    case "CORE":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CablePhaseCore);
                                        break;
                                    case "IZ":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CableIz);
                                        break;
                                    case "UN":
                                        // UN here reads the generic Voltage property, not a source
                                        // voltage, and adds no unit suffix.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Voltage);
                                        break;
                                    case "IB":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CableIb);
                                        break;
                                    case "LENGTH":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CableLength);
                                        break;
                                    case "DELTAU":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralDeltaU);
                                        break;
                                    case "IKMIN":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralIkmin);
                                        break;
                                    case "IKMAX":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralIkmax);
                                        break;
                                    case "IEF":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.GeneralIef);
                                        break;
                                    default:
                                        newValue = "";
                                        break;

                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills high and low circuit breaker blocks from a Component across eighteen tags. These
        /// cover the breaker itself, its RCD and contactor values, and its trip settings. Currents
        /// pass UnitEnum.A or UnitEnum.KA, and times pass UnitEnum.S. IDELTAN is the one value
        /// converted here: the current in amperes is scaled by 1000 before writing.
        /// </summary>
        private static void TranslateCircuitBreaker(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    case "TYPE":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerDesignation);
                                        break;
                                    case "RCDDESIGNATION":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.RcdDesignation);
                                        break;
                                    case "CLASS":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.RcdClass);
                                        break;
                                    case "IDELTAN":
                                        // The value is reset before the lookup, so a null result
                                        // leaves IDELTAN empty and the attribute keeps its text.
                                        newValue = "";
                                        string idn = comp.GetComponentProperty(PropertyNameEnum.RcdIDeltaN, UnitEnum.A);
                                        if (idn != null)
                                        {
                                            // The text is parsed with the current culture, so the
                                            // lookup's decimal separator must match the machine's
                                            // settings. Text that does not parse throws, and
                                            // nothing in the block is committed.
                                            double idn1000 = double.Parse(idn, CultureInfo.CurrentCulture);
                                            // The value is multiplied by 1000 and rounded to two
                                            // decimals: "0.03" becomes "30" and "0.0305" becomes
                                            // "30.5". The rounding absorbs binary noise such as
                                            // 29.999999999999996. The output uses the current
                                            // culture, so a comma culture shows "30,5".
                                            newValue = Math.Round(idn1000 * 1000, 2).ToString(CultureInfo.CurrentCulture);
                                        }
                                        break;
                                    case "DELTAT":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.RcdDeltaT);
                                        break;
                                    case "CTCDESIGNATION":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.ContactorDesignation);
                                        break;
                                    case "CTCCOORD":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.ContactorCoordination);
                                        break;
                                    case "POLE":
                                        // POLE is written exactly as the lookup returns it, with
                                        // no text stripped.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerNumberOfPole);
                                        break;
                                    case "IN":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerIn, UnitEnum.A);
                                        break;
                                    case "ICU":
                                        // ICU and ICN both pass UnitEnum.KA, while IN, ISD, IR and
                                        // LI pass UnitEnum.A.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerIcu, UnitEnum.KA);
                                        break;
                                    case "ICN":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerIcn, UnitEnum.KA);
                                        break;
                                    case "CURVE":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerCurve);
                                        break;
                                    case "ISD":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerIsd, UnitEnum.A);
                                        break;
                                    case "TSD":
                                        // TSD and TR pass UnitEnum.S, so each delay setting sits
                                        // beside its current setting in the lookups.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerTsd, UnitEnum.S);
                                        break;
                                    case "IR":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerIr, UnitEnum.A);
                                        break;
                                    case "TR":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerTr, UnitEnum.S);
                                        break;
                                    case "LI":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.CircuitBreakerLi, UnitEnum.A);
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }


        /// <summary>
        /// Fills a surge protection device block from a Component. TYPEOFSPD and DESIG are copied
        /// from lookups, and POLARITY is shortened to a compact form. There is no NAME tag here, so
        /// the block's name attribute, if any, keeps its text.
        /// </summary>
        private static void TranslateSurgeProtectionDevice(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "TYPEOFSPD":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.TypeOfSPD);
                                        break;

                                    case "POLARITY":
                                        // Every "Item" is stripped before comparing, so
                                        // "ItemThreePhases" becomes "ThreePhases" and then "3Ph".
                                        // Replace runs on the lookup result directly, so this tag
                                        // relies on that result being non-null.
                                        string polarity = comp.GetComponentProperty(PropertyNameEnum.SpdPolarity).Replace("Item", "");

                                        
                                        // The comparisons are exact and case-sensitive. Four names
                                        // are shortened: ThreePhasesNeutral to "3Ph+N",
                                        // ThreePhases to "3Ph", TwoPhases to "2Ph" and OnePhase to
                                        // "1Ph".
                                        if (polarity == "ThreePhasesNeutral")
                                        {
                                            newValue = "3Ph+N";
                                        }
                                        else if (polarity == "ThreePhases")
                                        {
                                            newValue = "3Ph";
                                        }
                                        else if (polarity == "TwoPhases")
                                        {
                                            newValue = "2Ph";
                                        }
                                        else if (polarity == "OnePhase")
                                        {
                                            newValue = "1Ph";
                                        }
                                        else
                                        {
                                            
                                            // Any other text is written as stripped, so an
                                            // unrecognised polarity still appears rather than
                                            // being dropped.
                                            newValue = polarity;
                                        }
                                        
                                        break;

                                    case "DESIG":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.SpdDesignation);
                                        break;

                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }  
        
        /// <summary>
        /// Fills a variable speed drive block from a Component. NAME comes from the name lookup,
        /// and DESIG from VariableSpeedDriveDesignation. Other tags keep their text.
        /// </summary>
        private static void TranslateVariableSpeedDrive(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;

                                    case "DESIG":
                                        // DESIG is written as returned, and a null or empty
                                        // designation leaves the attribute unchanged.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.VariableSpeedDriveDesignation);
                                        break;

                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fills an unknown device block from a Component with NAME only. Whatever block is drawn
        /// shows the component name, and all its other attributes keep their drawn text.
        /// </summary>
        private static void TranslateUnknownDevice(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;
                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        // Commits even when no NAME attribute exists. In that case nothing was
                        // written and the block is unchanged.
                        trans.Commit();
                    }
                }
            }
        }


        /// <summary>
        /// Fills a transformer block from a Component. NAME comes from the name lookup, SRT is read
        /// in kVA and UKRT in percent, URT2 passes UnitEnum.KA, and SEA is copied. Other tags keep
        /// their text.
        /// </summary>
        private static void TranslateTransformer(BlockReference block, object modelObject)
        {
            Document mdoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = mdoc.Database;

            using (DocumentLock docLock = mdoc.LockDocument())
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Component comp = modelObject as Component;

                    if (comp != null)
                    {
                        foreach (ObjectId attRef in block.AttributeCollection)
                        {
                            AttributeReference att = trans.GetObject(attRef, OpenMode.ForWrite) as AttributeReference;

                            if (att != null)
                            {
                                string newValue = "";

                                switch (att.Tag.ToString())
                                {
                                    case "NAME":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.Name, true);
                                        break;

                                    case "SRT":
                                        
                                        // The rating passes UnitEnum.KVA like the UPS, capacitor
                                        // and generator ratings, and no suffix is appended here.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.TransformerSrT, UnitEnum.KVA);
                                        break;

                                    case "UKRT":
                                        // The short-circuit voltage is requested with
                                        // UnitEnum.Percent. Any percent sign in the result comes
                                        // from the lookup, not from this code.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.TransformerShortCircuitVoltage, UnitEnum.Percent);
                                        break;

                                    case "URT2":
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.TransformerUrT2, UnitEnum.KA);
                                        break;

                                    case "SEA":
                                        // SEA uses the same one-argument lookup as in the
                                        // generator and LV source routines.
                                        newValue = comp.GetComponentProperty(PropertyNameEnum.SEA);
                                        break;

                                    default:
                                        newValue = "";
                                        break;
                                }

                                if (newValue != null && newValue != "")
                                {
                                    att.TextString = newValue;
                                }
                            }
                        }

                        // This is the last routine, and its Commit, like every other, runs only
                        // after a successful Component cast.
                        trans.Commit();
                    }
                }
            }
        }
    }
}
