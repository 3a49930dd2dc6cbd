/*
 * Places hood frame instances from a family template stored beside the plugin assembly. AddFrames
 * loads HoodFrame.rfa and sizes its first type in one transaction. CreateFamilyInstances then
 * places instances through CInstanceCreator and sets their bottom offset in a second transaction,
 * and a third transaction deletes the family by name. The familySymbol field links these steps, so
 * instance creation depends on the load having run first. Results return through the ref arguments
 * as a status message, the placed locations and the level of the first instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace BelviLix.Plugins.Revit.Hood
{
    public class HoodFrameToRevit
    {
        private readonly string rfaName;
        private readonly string templatesDir;
        private readonly double bottomOffset;
        /// <summary>
        /// Sizes are in millimetres and are applied to the family type's Width, Depth and Height.
        /// </summary>
        private readonly int width;
        private readonly int depth;
        private readonly int height;
        private FamilySymbol familySymbol;
        private readonly Autodesk.Revit.ApplicationServices.Application app;
        private readonly UIDocument uiDoc;

        public HoodFrameToRevit(Autodesk.Revit.ApplicationServices.Application revitApp, UIDocument revitDoc,
            double bottomOffset, int width, int depth, int height)
        {
            this.app = revitApp;
            this.uiDoc = revitDoc;

            this.bottomOffset = bottomOffset;
            this.width = width;
            this.depth = depth;
            this.height = height;

            this.rfaName = "HoodFrame";
            this.templatesDir =
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                "\\FamilyTemplates";
        }

        /// <summary>
        /// Returns the number of placed instances, or 0 when placement produced no list. It returns
        /// -1 when a step throws before a count is set, while an exception after that point keeps
        /// the count. The locations list must already be non-null.
        /// </summary>
        public int AddFrames(ref string statusMsg, ref List<RevitFamilyInstanceLocation> locations, ref Level level)
        {
            int result = -1;
            Transaction trans = null;

            try
            {
                using (trans = new Transaction(this.uiDoc.Document, "Create hood frame family"))
                {
                    trans.Start();

                    if (this.uiDoc.Document.LoadFamily(this.templatesDir + "\\" + this.rfaName + ".rfa", out Family family))
                    {
                        this.familySymbol = family.Symbols().First();

                        // The &= operator keeps every setter running even after one fails, and
                        // then any failure aborts through the throw.
                        bool paramsSuccess = this.familySymbol.SetNamedParameter("Width", this.width, UnitTypeId.Millimeters);
                        paramsSuccess &= this.familySymbol.SetNamedParameter("Depth", this.depth, UnitTypeId.Millimeters);
                        paramsSuccess &= this.familySymbol.SetNamedParameter("Height", this.height, UnitTypeId.Millimeters);

                        if (!paramsSuccess)
                            throw new Exception();
                    }

                    else throw new Exception("Family load failed");

                    trans.Commit();
                }

                List<Element> instances = this.CreateFamilyInstances(ref statusMsg);

                if (instances == null)
                {
                    result = 0;
                }
                else
                {
                    result = instances.Count;

                    if (instances.Count >= 1)
                    {
                        // The level is taken from the first instance only.
                        level = this.uiDoc.Document.GetElement(instances[0].LevelId) as Level;

                        foreach (Element element in instances)
                        {
                            if (element is FamilyInstance familyInstance)
                            {
                                // Each location records the insertion point together with the
                                // facing and hand orientations, and elements that are not family
                                // instances are skipped.
                                locations.Add(new RevitFamilyInstanceLocation(((LocationPoint)familyInstance.Location).Point,
                                    familyInstance.FacingOrientation, familyInstance.HandOrientation));
                            }
                        }
                    }
                }

                // The loaded family is removed after placement, even when no instance was placed.
                using (trans = new Transaction(uiDoc.Document, "Delete hood frame family"))
                {
                    trans.Start();
                    RevitUtils.DeleteFamilyWithName(uiDoc, rfaName);
                    trans.Commit();
                }
            }
            catch (Exception)
            {
                if (trans != null && trans.IsValidObject && trans.GetStatus() == TransactionStatus.Started)
                    trans.RollBack();
            }

            return result;
        }

        /// <summary>
        /// An element that is not a family instance, or an offset that fails to set, throws and
        /// leaves this transaction uncommitted.
        /// </summary>
        private void SetInstanceParams(List<Element> instances)
        {
            using (Transaction trans = new Transaction(uiDoc.Document, "Set instance parameters"))
            {
                trans.Start();

                foreach (Element element in instances)
                {
                    if (element is FamilyInstance familyInstance)
                    {
                        if (!familyInstance.SetOffset(this.bottomOffset))
                            throw new Exception();
                    }
                    else throw new Exception();
                }

                trans.Commit();
            }
        }

        /// <summary>
        /// Returns null when the symbol is missing or placement throws. If only setting the offsets
        /// fails, the placed list is still returned with a failure status message.
        /// </summary>
        private List<Element> CreateFamilyInstances(ref string statusMsg)
        {
            List<Element> instances = null;
            
            try
            {
                if (this.familySymbol != null)
                {
                    CInstanceCreator instanceCreator =
                        new CInstanceCreator(this.app, this.uiDoc, this.familySymbol);

                    instances = instanceCreator.placeInstances();

                    if (instances != null && instances.Count > 0)
                    {
                        SetInstanceParams(instances);
                    }
                }
                else
                {
                    statusMsg = "Family symbol is null.";
                }
            }
            catch (Exception)
            {
                statusMsg = "Family instance creation failed.";
            }

            return instances;
        }
    }
}
