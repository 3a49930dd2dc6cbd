/*
 * Reads provision-for-void family instances from the active Revit document and builds
 * ProvisionForVoids models from them. Instances come either from every such instance in the
 * document or from the current selection. ReadProvisionData reads the location, orientation, fire
 * rating and size of each instance. ReadRelatedElements then adds the MEP and structural elements
 * whose ids are stored in the instance's source settings, and looks in a linked document when the
 * host document does not hold them. Measured values are rounded to one decimal by formatting with
 * "0.0" and parsing the text back. Recesses, and instances that are neither round nor rectangular,
 * are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models.Provision;
using BelviLix.Plugins.QPD;

namespace BelviLix.Plugins.Revit.ProvisionForVoid
{
    public class ProvisionReader
    {
        private readonly UIDocument revitUiDoc;
        private readonly UIApplication revitUiApp;

        public ProvisionReader(UIApplication revitUiApp)
        {
            this.revitUiApp = revitUiApp;
            // The active UI document is captured once, so a reader keeps working on the document
            // that was active when it was created.
            revitUiDoc = this.revitUiApp.ActiveUIDocument;
        }
        public List<FamilyInstance> GetAllInstances()
        {
            return revitUiDoc.GetProvisionForVoidFamilyInstances().Cast<FamilyInstance>().ToList();
        }

        public bool PreSelectedInstances(out List<FamilyInstance> instances)
        {
            // Only mechanical equipment instances whose class id matches the provision-of-void
            // class count as pre-selected, as the provision filter picks them.
            revitUiDoc.FamilyInstancesSelected(new List<BuiltInCategory> { BuiltInCategory.OST_MechanicalEquipment }, out var elements, QPDManager.MagiQpdSrvClassIdWithName("pcProvisionOfVoid"));
            // Elements that are not FamilyInstance become null through the cast, but they stay in
            // the list and count toward Any.
            instances = elements.Select(element => element as FamilyInstance).ToList();
            return instances.Any();
        }

        public ProvisionForVoids ReadProvisionData(List<FamilyInstance> familyInstances)
        {
            var provisionsForVoid = new ProvisionForVoids();
            
            foreach (var pfvInstance in familyInstances)
            {
                var pfvSettings = pfvInstance.Symbol.Family.GetPfvFamilySettings();
                // Recess families are not provisions for void here and are skipped before any
                // value is read.
                if (PFVFamilySettings.IsRecess(pfvSettings.FamilyType)) continue;

                bool ok;
                // Automatic stays null when the property is empty; otherwise it is true when the
                // text contains "yes" in any case, so "Yes" gives true and "No" gives false.
                bool? automatic = null;
                string property = pfvInstance.GetMcAutomaticProvision(out ok);
                if (!string.IsNullOrEmpty(property))
                    automatic = property.ToLower().Contains("yes");

                // The cast assumes a point-based instance; any other location type throws here.
                var pfvLocation = (LocationPoint)pfvInstance.Location;

                var provisionForVoid = new Models.Provision.ProvisionForVoid
                {
                    Location = new ProvisionLocation
                    {
                        X = pfvLocation.Point.X,
                        Y = pfvLocation.Point.Y,
                        Z = pfvLocation.Point.Z
                    },
                    UniqueId = pfvInstance.UniqueId,
                    Type = PFVFamilySettings.IsHorizontal(pfvSettings.FamilyType)
                        ? Models.Provision.Type.Horizontal.ToString()
                        : Models.Provision.Type.Vertical.ToString(),
                    Automatic = automatic,
                    FireRating = pfvInstance.GetFireRating(out ok)
                };

                // Round provisions get a diameter and length, and rectangular ones get height,
                // width and length; for example 110.04 formats to "110.0" and parses back as
                // 110.0.
                if (PFVFamilySettings.IsRound(pfvSettings.FamilyType))
                {
                    provisionForVoid.Size = new ProvisionMepSize
                    {
                        DiameterMm =
                            double.Parse(
                                pfvInstance.GetMcInstanceDiameter(out ok)
                                    .ToString("0.0")),
                        LengthMm =
                            double.Parse(
                                pfvInstance.GetMcInstanceLength(out ok)
                                    .ToString("0.0"))
                    };
                }
                else if (PFVFamilySettings.IsRectangular(pfvSettings.FamilyType))
                {
                    provisionForVoid.Size = new ProvisionMepSize
                    {
                        HeightMm =
                            double.Parse(
                                pfvInstance.GetMcInstanceHeight(out ok)
                                    .ToString("0.0")),
                        WidthMm =
                            double.Parse(
                                pfvInstance.GetMcInstanceWidth(out ok)
                                    .ToString("0.0")),
                        LengthMm =
                            double.Parse(
                                pfvInstance.GetMcInstanceLength(out ok)
                                    .ToString("0.0"))
                    };
                }
                else
                {
                    // A shape that is neither round nor rectangular drops the instance entirely,
                    // so no related elements are read for it.
                    continue;
                }

                // The result is ignored, so a provision whose related elements could not be read
                // is still added, with whatever elements were added before the failure.
                ReadRelatedElements(pfvInstance, ref provisionForVoid);

                provisionsForVoid.Add(provisionForVoid);
            }

            return provisionsForVoid;
        }

        /// <summary>
        /// Each id is resolved in the given document, and MEP objects that could not be built come
        /// back null and are not added.
        /// </summary>
        public void AddMepElements(Document revitDoc, List<string> mepElementIds, ref Models.Provision.ProvisionForVoid pfv)
        {
            foreach (var elementId in mepElementIds)
            {
                var element = revitDoc.GetElement(elementId);
                var insulation = element.GetInsulation(revitDoc);

                var provisionMepElement = CreateProvisionMepObject(element, insulation);

                if (provisionMepElement != null)
                    pfv.MepElements.Add(provisionMepElement);
            }
        }

        public bool GetProvisionForVoidRelatedElementsIds(FamilyInstance familyInstance, out List<string> mepElementIds, out List<string> structuralElementIds)
        {
            // Both lists are copies of the stored source ids, and the result is true only when
            // there is at least one MEP id and at least one structural id.
            mepElementIds = new List<string>(familyInstance.GetPfvSourceSettings().Source.MepElems);
            structuralElementIds = new List<string>(familyInstance.GetPfvSourceSettings().Source.StrElems);
            return mepElementIds.Any() && structuralElementIds.Any();
        }

        private bool ReadRelatedElements(FamilyInstance pfvInstance, ref Models.Provision.ProvisionForVoid pfv)
        {
            try
            {
                bool successful = GetProvisionForVoidRelatedElementsIds(pfvInstance, out var mepElementIds, out var structuralElementIds);
                // Without both kinds of related ids nothing is added to the provision.
                if (!successful)
                {
                    return false;
                }

                var revitDoc = revitUiDoc.Document;
                // Only the first MEP id is checked to choose the document; every MEP id is then
                // resolved in that same document, and the first linked document found for that id
                // is used when the host lacks it.
                var mepElement = revitDoc.GetElement(mepElementIds.First());
                if (mepElement == null)
                {
                    var linkedDocs = revitUiApp.GetLinkedDocuments(mepElementIds.First());
                    revitDoc = linkedDocs.First();
                }
                AddMepElements(revitDoc, mepElementIds, ref pfv);

                // The structural document is chosen on its own by the same rule, so it can differ
                // from the MEP document.
                var structureRevitDoc = revitUiDoc.Document;
                var structuralElement = structureRevitDoc.GetElement(structuralElementIds.First());
                if (structuralElement == null)
                {
                    var linkedDocs = revitUiApp.GetLinkedDocuments(structuralElementIds.First());
                    structureRevitDoc = linkedDocs.First();
                }
                foreach (var elementId in structuralElementIds)
                {
                    // When a structural element has no type, CreateProvisionStructuralObject
                    // returns null and that null is added as well.
                    pfv.StructuralElements.Add(CreateProvisionStructuralObject(structureRevitDoc, elementId, pfv));
                }

                // Angles are added last because they are written onto the MepElements that
                // AddMepElements has just filled.
                AddMepElementsAngleInformation(revitDoc, structureRevitDoc, structuralElementIds, ref pfv);

                return true;
            }
            catch
            {
                // Any exception returns false, and the elements added before it stay on the
                // provision.
                return false;
            }
        }

        /// <summary>
        /// Sets AngleDeg on each MEP element of the provision, measured against the direction of
        /// the first structural element only, and leaves it unset when either direction cannot be
        /// found.
        /// </summary>
        private void AddMepElementsAngleInformation(Document mepDoc, Document structureDoc, List<string> structuralElementIds, ref Models.Provision.ProvisionForVoid pfv)
        {
            try
            {

                Line structuralDirection = null;

                var structuralElement = structureDoc.GetElement(structuralElementIds.First());
                if (structuralElement != null)
                {
                    var structureLocationCurve = structuralElement.Location as LocationCurve;
                    // A structural element without a straight location line leaves the direction
                    // null, so every curve-based MEP element is skipped below.
                    structuralDirection = structureLocationCurve?.Curve as Line;
                }

                foreach (var mepElement in pfv.MepElements)
                {
                    // MEP elements are found again by their UniqueId in the document they were
                    // read from.
                    var element = mepDoc.GetElement(mepElement.UniqueId);
                    if (element == null)
                    {
                        continue;
                    }

                    var mepElementLocationCurve = element.Location as LocationCurve;
                    double angle;
                    if (mepElementLocationCurve != null)
                    {
                        var mepElementCurve = mepElementLocationCurve.Curve as Line;

                        // Curved MEP elements, or a missing structural direction, leave AngleDeg
                        // unset.
                        if (mepElementCurve == null || structuralDirection == null)
                        {
                            continue;
                        }

                        // AngleTo gives the unsigned angle between the two directions, in radians
                        // from 0 to π.
                        angle = mepElementCurve.Direction.AngleTo(structuralDirection?.Direction);
                    }
                    else
                    {
                        // Point-based elements such as fittings use their own rotation in radians
                        // rather than an angle to the structure.
                        var mepLocationPoint = element.Location as LocationPoint;

                        if (mepLocationPoint == null)
                        {
                            continue;
                        }

                        var rad = mepLocationPoint.Rotation;

                        angle = rad;
                    }


                    double radDeg = angle / Math.PI * 180;

                    // Folding to the smaller of the angle and its supplement makes opposite
                    // directions equal, so 135° becomes min(135, 45) = 45°.
                    radDeg = Math.Min(radDeg, 180 - radDeg);

                    mepElement.AngleDeg = double.Parse(radDeg.ToString("0.0"));
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds the structural model from the element's type and its structural material, and
        /// takes the fire rating from the provision instead of reading it from the element.
        /// </summary>
        private StructuralElement CreateProvisionStructuralObject(Document revitDoc, string elementId,
            Models.Provision.ProvisionForVoid pfv)
        {
            var structuralElement = revitDoc.GetElement(elementId);
            var structuralElementType = revitDoc.GetElement(structuralElement.GetTypeId()) as ElementType;

            if (structuralElementType == null)
                return null;

            var structuralMaterialName = string.Empty;
            var materialCategory = string.Empty;
            var materialClass = string.Empty;
            var density = 0.0;

            bool ok;
            var structuralMaterialId = structuralElementType.GetStructuralMaterialElementId(out ok);
            // A material id of zero or less means no structural material is set, and then the
            // names stay empty and the density stays 0.
            if (structuralMaterialId.ElementIdValue() > 0)
            {
                var structuralMaterial = revitDoc.GetElement(structuralMaterialId);
                structuralMaterialName = structuralMaterial.Name;
                if (structuralMaterial is Material materialStructured)
                {
                    materialCategory = materialStructured.MaterialCategory;
                    materialClass = materialStructured.MaterialClass;
                    var id = materialStructured.StructuralAssetId;
                    // Density is read only when the material has a structural asset, and it is
                    // converted from Revit internal units to kg/m³.
                    if (id != ElementId.InvalidElementId &&
                        revitDoc.GetElement(id) is PropertySetElement element)
                    {
                        var structuralAsset = element.GetStructuralAsset();
                        density = UnitUtils.ConvertFromInternalUnits(structuralAsset.Density,
                            UnitTypeId.KilogramsPerCubicMeter);
                    }
                }
            }

            return new StructuralElement
            {
                UniqueId = elementId,
                Name = structuralElementType.Name,
                MaterialName = structuralMaterialName,
                MaterialCategory = materialCategory,
                MaterialClass = materialClass,
                FireRating = pfv.FireRating,
                StructuralAsset = new ProvisionStructuralAsset
                {
                    DensityKgM3 = density
                }
            };
        }

        /// <summary>
        /// Any exception while reading gives null, and AddMepElements then leaves the element out.
        /// </summary>
        private MepElement CreateProvisionMepObject(Element instance, InsulationLiningBase insulation)
        {
            try
            {
                // The type is read from the document that holds the instance, which may be a
                // linked document.
                var elementType = instance.Document.GetElement(instance.GetTypeId()) as ElementType;
                if (elementType == null)
                    return null;


                bool ok;
                return new MepElement
                {
                    Id = instance.Id.ElementIdValue(),
                    UniqueId = instance.UniqueId,
                    Category =
                        ((BuiltInCategory) elementType.CategoryIdValue()).ToString(),
                    Description =
                        elementType.GetModelDescription(out ok),
                    MaterialCode =
                        elementType.GetMcMaterialCode(out ok),
                    Size = CreateProvisionMepSizeObject(instance),
                    Insulation = CreateProvisionMepInsulationObject(insulation)
                };
            }
            catch
            {
                return null;
            }
        }

        private MepInsulation CreateProvisionMepInsulationObject(InsulationLiningBase instance)
        {
            // An MEP element without insulation gets a null Insulation.
            if (instance == null)
            {
                return null;
            }
            if (!(instance.Document.GetElement(instance.GetTypeId()) is ElementType elementType))
            {
                return null;
            }


            bool ok;
            double thicknessMm = 0.0;
            // An insulation that is neither duct nor pipe keeps a thickness of 0.
            if (instance.IsDuctInsulationCategory())
            {
                thicknessMm =
                    double.Parse(
                        instance.GetDuctInsulationThickness(out ok)
                            .ToString("0.0"));
            }
            // This check comes after the duct one, so if both categories matched, the pipe
            // thickness would be kept.
            if (instance.IsPipeInsulationCategory())
            {
                thicknessMm =
                    double.Parse(
                        instance.GetPipeInsulationThickness(out ok)
                            .ToString("0.0"));
            }

            return new MepInsulation
            {
                UniqueId = instance.UniqueId,
                Code = elementType.Name,
                Description =
                    elementType.GetModelDescription(out ok),
                NationalCode =
                    elementType.GetMcInsulationNationalCode(out ok),
                MaterialCode =
                    elementType.GetMcInsulationMaterialCode(out ok),
                CoatingMaterialCode =
                    elementType.GetMcCoatingMaterialCode(out ok),
                ThicknessMm = thicknessMm
            };
        }

        /// <summary>
        /// Returns a round size when the diameter reading succeeds and is positive, and otherwise a
        /// rectangular width and height.
        /// </summary>
        private ProvisionMepSize CreateProvisionMepSizeObject(Element element)
        {
            bool ok;
            var mepDiameter = element.GetMepDiameter(out ok);

            if (ok && mepDiameter > 0)
            {
                var mepInnerDiameter =
                    double.Parse(
                        element.GetMepInnerDiameter(out ok)
                            .ToString("0.0"));
                var mepOuterDiameter =
                    double.Parse(
                        element.GetMepOuterDiameter(out ok)
                            .ToString("0.0"));
                return new ProvisionMepSize
                {
                    InnerDiameterMm = mepInnerDiameter,
                    OuterDiameterMm = mepOuterDiameter,
                    DiameterMm = double.Parse(mepDiameter.ToString("0.0"))
                };
            }

            // The width and height readings are used without checking ok, as the non-round case.
            return new ProvisionMepSize
            {
                WidthMm =
                    double.Parse(
                        element.GetMepWidth(out ok).ToString("0.0")),
                HeightMm =
                    double.Parse(
                        element.GetMepHeight(out ok)
                            .ToString("0.0"))
            };
        }
    }
}
