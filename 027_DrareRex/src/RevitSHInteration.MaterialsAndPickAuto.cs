/*
 * Resolves a Revit MEP element from an id and an optional link-instance id, then reads its fluid
 * medium, insulation material, system, type and insulation ids, or a text label. The element is
 * looked up in the current document or in a linked one, and an insulation element is swapped for
 * its host before its kind is checked. GetInslationMaterialFromMEPData is the shared step that
 * finds the insulation hosted by an element and returns its type's material. The pick and section
 * methods each build a new PickRevitModel on the current document per call and pass their
 * arguments and ref results straight through, so no picking state is kept between calls.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

using BelviLixPluginsBelviLixUtil;
using BrabeRex;
using AlveVia;
using System.Collections.Generic;

namespace DrareRex
{
    public partial class RevitSHInteration : ISHInteraction
    {
        /// <summary>
        /// Fills mediumMaterial from the piping system type of a pipe or pipe fitting, or of the
        /// host of a pipe or duct insulation element. Density comes from the system type's fluid
        /// density. Name and UniqueID come from its fluid type, plus the viscosity display text.
        /// Ducts and duct fittings are accepted but get no medium. Any other kind returns false.
        /// </summary>
        public virtual bool GetMediumMaterial(MEPModelData mepData, ref MaterialProperty mediumMaterial)
        {
            string strElementID = mepData.Id;
            string strLinkInstanceID = mepData.LinkInstanceID;
            Document rvtDoc = this.getCurDoc();
            // Starts as the current document, so elements that are not linked are read from it; it
            // is replaced only once a linked document is actually reached, and all later lookups
            // go through it.
            Document rvtLinkDoc = this.getCurDoc();
            Autodesk.Revit.DB.Element element = (Autodesk.Revit.DB.Element)null;
            // With a link id, the element is looked up only in the linked document; if the link
            // instance or its document cannot be resolved, element stays null and the method
            // returns false.
            if (!string.IsNullOrEmpty(strLinkInstanceID))
            {
                // Document.GetElement with a string looks up by unique id, so both ids in mepData
                // are unique ids; a found element that is not a RevitLinkInstance makes this cast
                // throw.
                RevitLinkInstance linkInstance = (RevitLinkInstance)rvtDoc.GetElement(strLinkInstanceID);
                if (linkInstance != null)
                {
                    Document document = linkInstance.GetLinkDocument();
                    if (document != null)
                    {
                        element = document.GetElement(strElementID);
                        rvtLinkDoc = document;
                    }
                }
            }
            else
                element = rvtDoc.GetElement(strElementID);
            if (element == null)
                return false;
            Autodesk.Revit.DB.Element mepElement = element;
            // Exact type comparison: only these two insulation classes are redirected to their
            // host, and the host is read from the same document as the insulation.
            if (element.GetType() == typeof(PipeInsulation) || element.GetType() == typeof(DuctInsulation))
            {
                if (rvtLinkDoc != null)
                {
                    InsulationLiningBase insulationLiningBase = (InsulationLiningBase)element;
                    mepElement = rvtLinkDoc.GetElement(insulationLiningBase.HostElementId);
                }
            }
            // Pipes and pipe fittings are the only case that reads a medium; the system type is
            // read from the document that holds the element.
            if (mepElement.GetType() == typeof(Pipe) || SHRevitCommon.IsPipeFitting(mepElement))
            {
                Parameter parameter = mepElement.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM);
                if (parameter == null)
                    return false;
                Autodesk.Revit.DB.Element systemType = rvtLinkDoc.GetElement(parameter.AsElementId());
                if (systemType != null)
                {
                    mediumMaterial = new MaterialProperty();
                    // Fluid density of the system type, converted by ConvertDensityMetricValue
                    // before it is stored.
                    mediumMaterial.Density = ConvertUtility.ConvertDensityMetricValue(systemType.get_Parameter(BuiltInParameter.RBS_PIPE_FLUID_DENSITY_PARAM).AsDouble());
                    string viscosityText = systemType.get_Parameter(BuiltInParameter.RBS_PIPE_FLUID_VISCOSITY_PARAM).AsValueString();
                    // The viscosity text gets a leading space so it can be appended directly; for
                    // fluid type "Water" and viscosity text "V" the name becomes "Water V", and
                    // with no text it stays "Water".
                    if (string.IsNullOrEmpty(viscosityText))
                        viscosityText = "";
                    else
                        viscosityText = " " + viscosityText;
                    parameter = systemType.get_Parameter(BuiltInParameter.RBS_PIPE_FLUID_TYPE_PARAM);
                    Autodesk.Revit.DB.Plumbing.FluidType fluidType = (Autodesk.Revit.DB.Plumbing.FluidType)rvtLinkDoc.GetElement(parameter.AsElementId());
                    // Adding the viscosity to the unique id keeps the same fluid type at different
                    // viscosities apart as distinct media.
                    mediumMaterial.UniqueID = fluidType.UniqueId + viscosityText;
                    mediumMaterial.Name = fluidType.Name + viscosityText;
                }
                // mediumMaterial is passed by ref, so when no system type is found it keeps the
                // caller's value and this result reflects that value.
                return mediumMaterial != null;
            }
            // Ducts and duct fittings read nothing; like the missing-system case, the result
            // depends only on what the caller passed in.
            if (!(mepElement.GetType() == typeof(Duct)) && !SHRevitCommon.IsDuctFitting(mepElement))
                return false;
            return mediumMaterial != null;
        }

        /// <summary>
        /// Fills insulationMaterial from the material of the insulation hosted by a pipe, duct or
        /// fitting, or by the host of an insulation element that was passed in. It starts from the
        /// material's name and unique id, then takes the name and density from GetMaterialDensity
        /// when that call succeeds.
        /// </summary>
        public virtual bool GetInsulationMaterial(MEPModelData mepData, ref MaterialProperty insulationMaterial)
        {
            string strElementID = mepData.Id;
            string strLinkInstanceID = mepData.LinkInstanceID;
            Document rvtDoc = this.getCurDoc();
            Document rvtLinkDoc = this.getCurDoc();
            Autodesk.Revit.DB.Element element = (Autodesk.Revit.DB.Element)null;
            if (!string.IsNullOrEmpty(strLinkInstanceID))
            {
                RevitLinkInstance linkInstance = (RevitLinkInstance)rvtDoc.GetElement(strLinkInstanceID);
                if (linkInstance != null)
                {
                    Document document = linkInstance.GetLinkDocument();
                    if (document != null)
                    {
                        element = document.GetElement(strElementID);
                        rvtLinkDoc = document;
                    }
                }
            }
            else
                element = rvtDoc.GetElement(strElementID);
            if (element == null)
                return false;
            Autodesk.Revit.DB.Element mepElement = element;
            if (element.GetType() == typeof(PipeInsulation) || element.GetType() == typeof(DuctInsulation))
            {
                if (rvtLinkDoc != null)
                {
                    InsulationLiningBase insulationLiningBase = (InsulationLiningBase)element;
                    mepElement = rvtLinkDoc.GetElement(insulationLiningBase.HostElementId);
                }
            }
            if (mepElement.GetType() == typeof(Pipe) || SHRevitCommon.IsPipeFitting(mepElement))
            {
                Material pipeInsulationMaterial = null;
                string UniqueID = null;
                // The helper searches rvtLinkDoc, so the insulation and its material are taken
                // from the same document as the element.
                if (this.GetInslationMaterialFromMEPData(rvtLinkDoc, mepElement, ref pipeInsulationMaterial, ref UniqueID))
                {
                    insulationMaterial = new MaterialProperty();
                    insulationMaterial.UniqueID = pipeInsulationMaterial.UniqueId.ToString();
                    insulationMaterial.Name = pipeInsulationMaterial.Name.ToString();
                    string nameOut = null;
                    double densityOut = 0.0;
                    // Only when this returns true are the name replaced and the density set;
                    // otherwise Density keeps the default of a new MaterialProperty.
                    if (this.GetMaterialDensity(rvtLinkDoc, pipeInsulationMaterial, ref densityOut, ref nameOut))
                    {
                        insulationMaterial.Name = nameOut;
                        insulationMaterial.Density = ConvertUtility.ConvertDensityMetricValue(densityOut);
                    }
                }
                // Because insulationMaterial is ref, a caller-supplied object still yields true
                // when no insulation is found.
                return insulationMaterial != null;
            }
            // The duct branch repeats the pipe steps; any element that is not a pipe, duct or one
            // of their fittings returns false.
            if (!(mepElement.GetType() == typeof(Duct)) && !SHRevitCommon.IsDuctFitting(mepElement))
                return false;
            Material ductInsulationMaterial = null;
            string UniqueID1 = null;
            if (this.GetInslationMaterialFromMEPData(rvtLinkDoc, mepElement, ref ductInsulationMaterial, ref UniqueID1))
            {
                insulationMaterial = new MaterialProperty();
                insulationMaterial.UniqueID = ductInsulationMaterial.UniqueId.ToString();
                insulationMaterial.Name = ductInsulationMaterial.Name.ToString();
                string nameOut = null;
                double densityOut = 0.0;
                if (this.GetMaterialDensity(rvtLinkDoc, ductInsulationMaterial, ref densityOut, ref nameOut))
                {
                    insulationMaterial.Name = nameOut;
                    insulationMaterial.Density = ConvertUtility.ConvertDensityMetricValue(densityOut);
                }
            }
            return insulationMaterial != null;
        }

        /// <summary>
        /// Writes unique ids into the passed mepPropertyIDs object. Pipes and ducts get SystemID
        /// from their system type, TypeID from their element type, and InsulationID from the hosted
        /// insulation's type. Cable trays, conduits and their fittings get only SystemID, which is
        /// set to their element type's id. Each id is written only when its element is found, so
        /// earlier values can remain.
        /// </summary>
        public virtual bool GetMEPDefaultSystemType(MEPModelData mepData, MepPropertyIDs mepPropertyIDs)
        {
            string strElementID = mepData.Id;
            string strLinkInstanceID = mepData.LinkInstanceID;
            Document rvtDoc = this.getCurDoc();
            Document rvtLinkDoc = this.getCurDoc();
            Autodesk.Revit.DB.Element element = (Autodesk.Revit.DB.Element)null;
            if (!string.IsNullOrEmpty(strLinkInstanceID))
            {
                RevitLinkInstance linkInstance = (RevitLinkInstance)rvtDoc.GetElement(strLinkInstanceID);
                if (linkInstance != null)
                {
                    Document document = linkInstance.GetLinkDocument();
                    if (document != null)
                    {
                        element = document.GetElement(strElementID);
                        rvtLinkDoc = document;
                    }
                }
            }
            else
                element = rvtDoc.GetElement(strElementID);
            if (element == null)
                return false;
            Autodesk.Revit.DB.Element mepElement = element;
            if (element.GetType() == typeof(PipeInsulation) || element.GetType() == typeof(DuctInsulation))
            {
                if (rvtLinkDoc != null)
                {
                    InsulationLiningBase insulationLiningBase = (InsulationLiningBase)element;
                    mepElement = rvtLinkDoc.GetElement(insulationLiningBase.HostElementId);
                }
            }
            // Returns false only when a parameter is absent; once both exist the result is true
            // even if the elements they point to were not found.
            if (mepElement.GetType() == typeof(Pipe) || SHRevitCommon.IsPipeFitting(mepElement))
            {
                Parameter parameter = mepElement.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM);
                if (parameter == null)
                    return false;
                Autodesk.Revit.DB.Element systemType = rvtLinkDoc.GetElement(parameter.AsElementId());
                if (systemType != null)
                    mepPropertyIDs.SystemID = systemType.UniqueId.ToString();
                Parameter parameter1 = mepElement.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM);
                if (parameter1 == null)
                    return false;
                Autodesk.Revit.DB.Element elementType = rvtLinkDoc.GetElement(parameter1.AsElementId());
                if (elementType != null)
                    mepPropertyIDs.TypeID = elementType.UniqueId.ToString();
                Material material = null;
                string UniqueID = null;
                // InsulationID is the unique id of the insulation type element, not of its
                // material, and it is set only when that type also carries a material.
                if (this.GetInslationMaterialFromMEPData(rvtLinkDoc, mepElement, ref material, ref UniqueID))
                    mepPropertyIDs.InsulationID = UniqueID;
                return true;
            }
            // Same steps as the pipe branch, but with the duct system type parameter.
            if (mepElement.GetType() == typeof(Duct) || SHRevitCommon.IsDuctFitting(mepElement))
            {
                Parameter parameter = mepElement.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM);
                if (parameter == null)
                    return false;
                Autodesk.Revit.DB.Element systemType = rvtLinkDoc.GetElement(parameter.AsElementId());
                if (systemType != null)
                    mepPropertyIDs.SystemID = systemType.UniqueId.ToString();
                Parameter parameter1 = mepElement.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM);
                if (parameter1 == null)
                    return false;
                Autodesk.Revit.DB.Element elementType = rvtLinkDoc.GetElement(parameter1.AsElementId());
                if (elementType != null)
                    mepPropertyIDs.TypeID = elementType.UniqueId.ToString();
                Material material = null;
                string UniqueID = null;
                if (this.GetInslationMaterialFromMEPData(rvtLinkDoc, mepElement, ref material, ref UniqueID))
                    mepPropertyIDs.InsulationID = UniqueID;
                return true;
            }
            // The remaining accepted kinds have no system type parameter here, so the element type
            // stands in for the system id.
            if (!(mepElement.GetType() == typeof(Autodesk.Revit.DB.Electrical.CableTray)) && !(mepElement.GetType() == typeof(Autodesk.Revit.DB.Electrical.Conduit)) && (!SHRevitCommon.IsCableTrayFitting(mepElement) && !SHRevitCommon.IsConduitFitting(mepElement)))
                return false;
            Parameter parameter2 = mepElement.get_Parameter(BuiltInParameter.ELEM_TYPE_PARAM);
            if (parameter2 == null)
                return false;
            Autodesk.Revit.DB.Element typeElement = rvtLinkDoc.GetElement(parameter2.AsElementId());
            mepPropertyIDs.SystemID = typeElement.UniqueId.ToString();
            return true;
        }

        /// <summary>
        /// Builds a text label for the element, joined with "_": system, pipe type and segment for
        /// pipes, such as "SysA_Std_Seg1"; system and family symbol for pipe and duct fittings;
        /// system and duct type for ducts; service and type id for fabrication parts. Any other
        /// element gets only its type id. Returns false only when the element or the needed
        /// parameter is missing.
        /// </summary>
        public virtual bool GetMEPSystemAndSegmentInfo(MEPModelData mepData, ref string strInfo)
        {
            string strElementID = mepData.Id;
            string strLinkInstanceID = mepData.LinkInstanceID;
            Document rvtDoc = this.getCurDoc();
            Document rvtLinkDoc = this.getCurDoc();
            Autodesk.Revit.DB.Element element = (Autodesk.Revit.DB.Element)null;
            if (!string.IsNullOrEmpty(strLinkInstanceID))
            {
                RevitLinkInstance linkInstance = (RevitLinkInstance)rvtDoc.GetElement(strLinkInstanceID);
                if (linkInstance != null)
                {
                    Document document = linkInstance.GetLinkDocument();
                    // Unlike the other methods, rvtLinkDoc is not replaced here; every value in
                    // the label comes from the element and its own parameters and properties.
                    if (document != null)
                        element = document.GetElement(strElementID);
                }
            }
            else
                element = rvtDoc.GetElement(strElementID);
            if (element == null)
                return false;
            if (element.GetType() == typeof(Pipe))
            {
                Parameter parameter = element.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM);
                if (parameter == null)
                    return false;
                // AsValueString returns the display text of the system type, so the label starts
                // with its name rather than an id.
                string systemName = parameter.AsValueString();
                Pipe pipe = element as Pipe;
                string pipeTypeName = ((Autodesk.Revit.DB.Element)pipe.PipeType).Name;
                string segmentName = ((Autodesk.Revit.DB.Element)pipe.PipeSegment).Name;
                string separator = "_";
                strInfo = systemName + separator + pipeTypeName + separator + segmentName;
            }
            else if (SHRevitCommon.IsPipeFitting(element))
            {
                Parameter parameter = element.get_Parameter(BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM);
                if (parameter == null)
                    return false;
                string systemName = parameter.AsValueString();
                string name = ((Autodesk.Revit.DB.Element)(element as FamilyInstance).Symbol).Name;
                strInfo = systemName + "_" + name;
            }
            else if (element.GetType() == typeof(Duct))
            {
                Parameter parameter = element.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM);
                if (parameter == null)
                    return false;
                string systemName = parameter.AsValueString();
                string name = ((Autodesk.Revit.DB.Element)(element as Duct).DuctType).Name;
                strInfo = systemName + "_" + name;
            }
            else if (SHRevitCommon.IsDuctFitting(element))
            {
                Parameter parameter = element.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM);
                if (parameter == null)
                    return false;
                string systemName = parameter.AsValueString();
                string name = ((Autodesk.Revit.DB.Element)(element as FamilyInstance).Symbol).Name;
                strInfo = systemName + "_" + name;
            }
            else if (element.GetType() == typeof(FabricationPart))
            {
                Parameter parameter = element.get_Parameter(BuiltInParameter.FABRICATION_SERVICE_PARAM);
                if (parameter == null)
                    return false;
                string serviceName = parameter.AsValueString();
                string typeId = element.GetTypeId().ToString();
                strInfo = serviceName + "_" + typeId;
            }
            else
                strInfo = element.GetTypeId().ToString();
            return true;
        }

        /// <summary>
        /// Scans every InsulationLiningBase element in document and takes the first one whose
        /// HostElementId equals the given element's id. It then reads the MATERIAL_ID_PARAM of that
        /// insulation's type. The ids match only if document is the one holding the element.
        /// Returns true only when a material is found.
        /// </summary>
        public virtual bool GetInslationMaterialFromMEPData(Document document, Autodesk.Revit.DB.Element mepData, ref Material material, ref string UniquID)
        {
            if (mepData != null && document != null)
            {
                FilteredElementCollector elementCollector = new FilteredElementCollector(document).OfClass(typeof(InsulationLiningBase));
                InsulationLiningBase insulationLiningBase = (InsulationLiningBase)null;
                IEnumerator<Autodesk.Revit.DB.Element> enumerator = ((FilteredElementCollector)elementCollector).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        InsulationLiningBase insulationData = (InsulationLiningBase)enumerator.Current;
                        if (insulationData.HostElementId == mepData.Id)
                        {
                            insulationLiningBase = insulationData;
                            break;
                        }
                    }
                }
                finally
                {
                    // The collector's enumerator is disposed even when the scan ends early at the
                    // first match.
                    enumerator?.Dispose();
                }
                if (insulationLiningBase == null)
                    return false;
                Autodesk.Revit.DB.Element element = document.GetElement(((Autodesk.Revit.DB.Element)insulationLiningBase).GetTypeId());
                // UniquID is written before the material check, so it can hold the type's id even
                // when the method returns false for a missing or non-material value.
                UniquID = element.UniqueId.ToString();
                Parameter parameter = element.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
                if (parameter != null)
                {
                    // The as-cast gives null for an element that is not a Material, which makes
                    // the method return false.
                    Material material1 = document.GetElement(parameter.AsElementId()) as Material;
                    material = material1;
                    return material1 != null;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds one key per MEP relationship of the instance: the model id alone, or the model id
        /// followed directly by the link instance id with no separator, so "abc" and "xyz" give
        /// "abcxyz". The order follows the relationship list, and duplicates are kept.
        /// </summary>
        public virtual List<string> getMepDataIdListBySH(SHInstance sh)
        {
            this.getCurDoc();
            List<string> ids = new List<string>();
            foreach (SHRelationShipWithMEP relationShipWithMep in sh.InstanceData.getRelationshipWithMep())
            {
                string mepModelId = relationShipWithMep.MEPModelId;
                string linkInstanceId = relationShipWithMep.LinkInstanceID;
                if (!string.IsNullOrEmpty(linkInstanceId))
                    ids.Add(mepModelId + linkInstanceId);
                else
                    ids.Add(mepModelId);
            }
            return ids;
        }

        /// <summary>
        /// Each pick method returns PickRevitModel's result and fills rootPlanes through it; this
        /// class adds no checks of its own.
        /// </summary>
        public virtual bool PickMutiCeilingAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiCeilingAuto(refPoints, pickConditions, ref rootPlanes);
        }

        public virtual bool PickMutiBeamBottomFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiBeamBottomFaceAuto(refPoints, pickConditions, ref rootPlanes);
        }

        public virtual bool PickMutiBeamTopFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiBeamTopFaceAuto(refPoints, pickConditions, ref rootPlanes);
        }

        public virtual bool PickMutiTopLevelAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiTopLevelAuto(refPoints, pickConditions, ref rootPlanes);
        }

        public virtual bool PickMutiFloorTopAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiFloorTopAuto(refPoints, pickConditions, ref rootPlanes);
        }

        public virtual bool PickMutiFloorBottomAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiFloorBottomAuto(refPoints, pickConditions, ref rootPlanes);
        }

        public virtual bool PickMutiBottomLevelAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiBottomLevelAuto(refPoints, pickConditions, ref rootPlanes);
        }

        public virtual bool PickMutiWallAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiWallAuto(refPoints, pickConditions, ref rootPlanes);
        }

        public virtual bool PickMutiBeamSideFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiBeamSideFaceAuto(refPoints, pickConditions, ref rootPlanes);
        }

        public virtual bool PickMutiColumnSideFaceAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiColumnSideFaceAuto(refPoints, pickConditions, ref rootPlanes);
        }

        /// <summary>
        /// Single-point form: one reference point and normal give one rootPlane instead of a
        /// dictionary.
        /// </summary>
        public virtual bool PickSHFaceAuto(Point3D refPoint, Vector3D refNormal, List<string> shList, ConnectTypeCode planeType, PickRootCondition pickCondition, ref PlaneReference rootPlane)
        {
            return new PickRevitModel(this.getCurDoc()).PickSHFaceAuto(refPoint, refNormal, shList, planeType, pickCondition, ref rootPlane);
        }

        public virtual bool PickMutiSHFaceAuto(List<Point3D> refPoints, List<Vector3D> refNormals, List<string> shList, ConnectTypeCode planeType, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiSHFaceAuto(refPoints, refNormals, shList, planeType, pickConditions, ref rootPlanes);
        }

        /// <summary>
        /// Same arguments as PickMutiSHFaceAuto, except that the instances are passed as SHInstance
        /// objects instead of strings.
        /// </summary>
        public virtual bool PickMutiSHFaceFromQMDAuto(List<Point3D> refPoints, List<Vector3D> refNormals, List<SHInstance> shList, ConnectTypeCode planeType, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiSHFaceFromQMDAuto(refPoints, refNormals, shList, planeType, pickConditions, ref rootPlanes);
        }

        public virtual bool PickMutiRoofBottomAuto(List<Point3D> refPoints, List<PickRootCondition> pickConditions, ref Dictionary<int, PlaneReference> rootPlanes)
        {
            return new PickRevitModel(this.getCurDoc()).PickMutiRoofBottomAuto(refPoints, pickConditions, ref rootPlanes);
        }

        /// <summary>
        /// Two overloads: this one has no cutting plane, and the next one also passes beamCutSect.
        /// </summary>
        public virtual bool GetBeamParaByUniqueID(ElementIdentify uniqueID, ref BeamSectionPara beamSectPara)
        {
            return new PickRevitModel(this.getCurDoc()).GetBeamParaByUniqueID(uniqueID, ref beamSectPara);
        }

        public virtual bool GetBeamParaByUniqueID(ElementIdentify uniqueID, BrabeRex.Plane beamCutSect, ref BeamSectionPara beamSectPara)
        {
            return new PickRevitModel(this.getCurDoc()).GetBeamParaByUniqueID(uniqueID, beamCutSect, ref beamSectPara);
        }

        /// <summary>
        /// Column counterpart of the beam section lookup, which takes a reference plane.
        /// </summary>
        public virtual bool GetColumnParaByUniqueID(ElementIdentify uniqueID, BrabeRex.Plane refPlane, ref ColumnSectionPara columnSectPara)
        {
            return new PickRevitModel(this.getCurDoc()).GetColumnParaByUniqueID(uniqueID, refPlane, ref columnSectPara);
        }
    }
}
