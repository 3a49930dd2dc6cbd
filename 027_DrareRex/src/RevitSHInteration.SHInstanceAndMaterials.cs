/*
 * Turns Revit model elements into SHInstance objects and back, and reads MEP type materials,
 * placements and shared parameter values for the SH interaction interface. Most methods start from
 * getCurDoc(). Id lookups that go through PickRevitModel.GetElementIncludeLink may resolve into a
 * linked document. With bDealPart set, getSHInstance builds a part tree in PartToSHInstanceList,
 * and addSHInDB walks that tree recursively to register every node in SHInstanceDB.
 * GetMepSystemList picks an element class by template name and sends each element to a per-type
 * material reader; the readers share GetMaterialDensity for the final name and density.
 * ReplaceHighDegreeSHs reloads instances, creates "_HD" replacements and deletes each original
 * only after its replacement exists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Welvidor.RevitAPI.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB.Structure;
using AlveVia;
using BrabeRex;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using System.Collections;

namespace DrareRex
{
    public partial class RevitSHInteration : ISHInteraction
    {
        /// <summary>
        /// Returns false when the id resolves to nothing, to an element that is not exactly
        /// FamilyInstance, or to an element that fails conversion. With bDealPart false it stops
        /// after converting the root. Otherwise it attaches parts breadth-first beneath the root,
        /// using the root's assembly relationship as the candidate set.
        /// </summary>
        public virtual bool getSHInstance(string id, ref SHInstance shInstance, bool bDealPart)
        {
            Document curDoc = getCurDoc();
            Document doc = curDoc;
            // doc is passed by ref and may come back as a linked document; the child lookups below
            // use that document, not curDoc.
            Autodesk.Revit.DB.Element elementIncludeLink = PickRevitModel.GetElementIncludeLink(curDoc, id, ref doc);
            if (elementIncludeLink == null)
            {
                return false;
            }
            // The comparison is on the exact runtime type, so subclasses of FamilyInstance are
            // rejected too.
            if (elementIncludeLink.GetType() != typeof(FamilyInstance))
            {
                return false;
            }
            SHInstance instance = ConvertUtility.convertElementToSHInstance(elementIncludeLink);
            // The ref argument is assigned before the null check, so a failed conversion leaves
            // the caller holding null along with false.
            shInstance = instance;
            if (instance == null)
            {
                return false;
            }
            if (!bDealPart)
            {
                return true;
            }
            // Maps each id to its converted SHInstance. The map is the pool that getChildSHIds
            // searches for a parent's children.
            Dictionary<string, SHInstance> children = new Dictionary<string, SHInstance>();
            AssemblyRootSHRelationship rootRelationship = shInstance.InstanceData.getAssemblyRootSHRelationship();
            // With no relationship or an empty child list, the root is returned as a complete
            // instance with no parts.
            if ((rootRelationship == null) || (rootRelationship.ChildrenIds.Count == 0))
            {
                return true;
            }
            // The root goes into the pool with its listed children. Dictionary.Add throws
            // ArgumentException if a child id repeats or equals the root id.
            children.Add(id, shInstance);
            foreach (string childId in rootRelationship.ChildrenIds)
            {
                // GetElement with a string looks the element up by unique id. Children that
                // convert to null are left out of the pool, so they can never become parts.
                SHInstance child = ConvertUtility.convertElementToSHInstance(doc.GetElement(childId));
                if (child != null)
                {
                    children.Add(childId, child);
                }
            }
            // Each dequeued parent's child ids are re-read with bDealPart false, so this loop
            // alone controls the depth of the tree. Only children that report IsAssemblyPart are
            // attached, and each attached part is queued so its own children get attached in turn.
            Queue queue = new Queue();
            queue.Enqueue(shInstance);
            while (queue.Count > 0)
            {
                SHInstance parent = (SHInstance)queue.Dequeue();
                foreach (string partId in SHInstanceDB.getChildSHIds(parent.InstanceID, children))
                {
                    SHInstance part = null;
                    if (getSHInstance(partId, ref part, false) && part.IsAssemblyPart())
                    {
                        // Parts are keyed by PartNo. If two children of one parent share a PartNo,
                        // the later one replaces the earlier, e.g. parts A and B both with PartNo
                        // 3 leave only B under key 3.
                        if (!parent.PartToSHInstanceList.ContainsKey(part.InstanceData.PartNo))
                        {
                            parent.PartToSHInstanceList.Add(part.InstanceData.PartNo, part);
                        }
                        else
                        {
                            parent.PartToSHInstanceList[part.InstanceData.PartNo] = part;
                        }
                        queue.Enqueue(part);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Succeeds only for an element that is exactly FamilyInstance and that
        /// SHSearchUtil.IsSHInstance accepts. The placement origin is the converted location point;
        /// the transform's X basis becomes the right direction and its Y basis the forward
        /// direction.
        /// </summary>
        public virtual bool getSHLocation(string id, ref Placement shlocation)
        {
            bool found;
            Document curDoc = getCurDoc();
            Document doc = curDoc;
            Autodesk.Revit.DB.Element elementIncludeLink = PickRevitModel.GetElementIncludeLink(curDoc, id, ref doc);
            if ((elementIncludeLink != null) && (elementIncludeLink.GetType() == typeof(FamilyInstance)))
            {
                Autodesk.Revit.DB.FamilyInstance element = (FamilyInstance)elementIncludeLink;
                if ((element != null) && SHSearchUtil.IsSHInstance(elementIncludeLink))
                {
                    Transform transform = element.GetTransform();
                    // The direct cast to LocationPoint throws InvalidCastException for an instance
                    // whose Location is not a point.
                    Point3D location = ConvertUtility.ConvertMetricValue(((LocationPoint)element.Location).Point);
                    // The basis vectors are copied component by component without unit conversion,
                    // because they are directions, not lengths.
                    Vector3D right = new Vector3D(transform.BasisX.X, transform.BasisX.Y, transform.BasisX.Z);
                    Vector3D forward = new Vector3D(transform.BasisY.X, transform.BasisY.Y, transform.BasisY.Z);
                    shlocation = new Placement(ref location, ref right, ref forward);
                    found = true;
                }
                else
                {
                    found = false;
                }
            }
            else
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Registers the instance under the document hash code, its numeric element id and its
        /// unique id. The element is looked up only in the current document, so an instance from a
        /// linked document is not added, although its parts are still visited. With bDealPart true
        /// the recursion covers the whole PartToSHInstanceList tree built by getSHInstance.
        /// </summary>
        public virtual void addSHInDB(SHInstance sh, bool bDealPart)
        {
            Document curDoc = getCurDoc();
            Autodesk.Revit.DB.Element element = curDoc.GetElement(sh.InstanceID);
            if (element != null)
            {
                SHInstanceDB.GetDB().AddSHInstance(GetDocumentHashCode(), Welvidor.RevitAPI.Element.ElemId.GetValue(element.Id), sh.InstanceID, sh);
            }
            if (bDealPart)
            {
                using (Dictionary<int, SHInstance>.Enumerator enumerator = sh.PartToSHInstanceList.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        this.addSHInDB(enumerator.Current.Value, true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns family unique id mapped to family name for families that pass two checks: the
        /// category value must equal the fixed constant below, and SHSearchUtil.IsSHFamily must
        /// accept the family.
        /// </summary>
        public virtual Dictionary<string, string> GetAllSHFamilys()
        {
            Family family;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            Document curDoc = getCurDoc();
            FilteredElementCollector elementCollector = new FilteredElementCollector(curDoc);
            elementCollector.OfClass(typeof(Family));
            using (IEnumerator<Autodesk.Revit.DB.Element> enumerator = elementCollector.ToElements().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    family = (Family)enumerator.Current;
                    // Families in any category other than the one this constant selects are
                    // skipped before the more specific SH check runs.
                    if ((long)Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(family.FamilyCategory.Id) != -2001140L)
                    {
                        continue;
                    }
                    if (SHSearchUtil.IsSHFamily(family))
                    {
                        dictionary.Add(family.UniqueId, family.Name);
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// templateName selects a single element class; an unrecognised name returns an empty
        /// dictionary and leaves the ref collections untouched. For each element of that class the
        /// result maps its unique id to its name. ShapeSetting receives an entry for each element,
        /// and materialList and materialSetting receive one only when a material is found. Entries
        /// are added with Add, so passing dictionaries that already hold these unique ids throws.
        /// </summary>
        public virtual Dictionary<string, string> GetMepSystemList(string templateName, ref List<MaterialProperty> materialList, ref Dictionary<string, string> materialSetting, ref Dictionary<string, int> ShapeSetting)
        {
            Document curDoc = getCurDoc();
            FilteredElementCollector discardMe = new FilteredElementCollector(curDoc);
            if (templateName.CompareTo(TemplateNames.PipeTypes) == 0)
            {
                discardMe.OfClass(typeof(PipeType));
            }
            else if (templateName.CompareTo(TemplateNames.PipeInsulations) == 0)
            {
                discardMe.OfClass(typeof(PipeInsulationType));
            }
            else if (templateName.CompareTo(TemplateNames.PipingSystems) == 0)
            {
                discardMe.OfClass(typeof(PipingSystemType));
            }
            else if (templateName.CompareTo(TemplateNames.DuctTypes) == 0)
            {
                discardMe.OfClass(typeof(DuctType));
            }
            else if (templateName.CompareTo(TemplateNames.DuctInsulations) == 0)
            {
                discardMe.OfClass(typeof(DuctInsulationType));
            }
            else
            {
                // The Electrical template collects CableTrayType, which has no material reader
                // below, so cable tray types are listed with no material and shape 0.
                if (templateName.CompareTo(TemplateNames.Electrical) != 0)
                {
                    return new Dictionary<string, string>();
                }
                discardMe.OfClass(typeof(CableTrayType));
            }
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            using (IEnumerator<Autodesk.Revit.DB.Element> enumerator = discardMe.ToElements().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    MaterialProperty item;
                    Autodesk.Revit.DB.Element current = enumerator.Current;
                    Type type = current.GetType();
                    // Shape stays 0 unless GetDuctTypeMaterial finds a duct of this type with a
                    // round first connector and sets it to 1.
                    int Shape = 0;
                    if (type == typeof(PipeType))
                    {
                        item = this.GetPipeTypeMaterial(curDoc, current);
                    }
                    else if (type == typeof(PipingSystemType))
                    {
                        item = this.GetPipeMediumMaterial(curDoc, current);
                    }
                    else if (type == typeof(PipeInsulationType))
                    {
                        item = this.GetPipeorDuctInsulationMaterial(curDoc, current);
                    }
                    else if (type == typeof(DuctInsulationType))
                    {
                        item = this.GetPipeorDuctInsulationMaterial(curDoc, current);
                    }
                    else if (type == typeof(DuctType))
                    {
                        item = this.GetDuctTypeMaterial(curDoc, current, ref Shape);
                    }
                    else
                    {
                        item = null;
                    }
                    // Elements without a material still appear in ShapeSetting and in the returned
                    // dictionary, so the returned keys can outnumber the materialSetting keys.
                    if (item != null)
                    {
                        materialList.Add(item);
                        // materialSetting links the MEP type's unique id to the UniqueID chosen by
                        // the reader. That UniqueID is a segment id for pipe types, a material id
                        // for insulation and duct types, and a fluid id plus temperature for
                        // piping systems.
                        materialSetting.Add(current.UniqueId, item.UniqueID);
                    }
                    ShapeSetting.Add(current.UniqueId, Shape);
                    dictionary.Add(current.UniqueId, current.Name);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// A pipe type's material comes from the first non-null segment rule in its routing
        /// preferences. The pipe material parameter of that segment is tried first, then the
        /// segment's MaterialId. UniqueID and the default name come from the segment. When
        /// GetMaterialDensity succeeds, the name is replaced by the returned name and a converted
        /// density is added.
        /// </summary>
        public virtual MaterialProperty GetPipeTypeMaterial(Document doc, Autodesk.Revit.DB.Element elem)
        {
            if ((doc == null) || (elem == null))
            {
                return null;
            }
            Type type = elem.GetType();
            if (elem.GetType() != typeof(PipeType))
            {
                return null;
            }
            RoutingPreferenceManager routingPreferenceManager = ((MEPCurveType)elem).RoutingPreferenceManager;
            Segment segment = null;
            int numberOfRules = routingPreferenceManager.GetNumberOfRules(RoutingPreferenceRuleGroupType.Segments);
            // The loop stops at the first non-null rule. If that rule's MEPPartId resolves to
            // nothing, segment stays null and the method returns null without trying later rules.
            for (int ruleIndex = 0; ruleIndex != numberOfRules; ruleIndex++)
            {
                RoutingPreferenceRule rule = routingPreferenceManager.GetRule(RoutingPreferenceRuleGroupType.Segments, ruleIndex);
                if (rule != null)
                {
                    segment = (Segment)doc.GetElement(rule.MEPPartId);
                    break;
                }
            }
            if (segment == null)
            {
                return null;
            }
            Parameter parameter = segment.get_Parameter(BuiltInParameter.RBS_PIPE_MATERIAL_PARAM);
            if (parameter == null)
            {
                return null;
            }
            // The as-cast yields null when the parameter points to an element that is not a
            // Material, which sends control to the MaterialId fallback.
            Autodesk.Revit.DB.Material material = doc.GetElement(parameter.AsElementId()) as Autodesk.Revit.DB.Material;
            if (material == null)
            {
                Autodesk.Revit.DB.Element materialElement = doc.GetElement(segment.MaterialId);
                if ((materialElement != null) && (materialElement.GetType() == typeof(Autodesk.Revit.DB.Material)))
                {
                    material = (Autodesk.Revit.DB.Material)materialElement;
                }
                if (material == null)
                {
                    return null;
                }
            }
            MaterialProperty property = new MaterialProperty();
            property.UniqueID = segment.UniqueId;
            property.Name = segment.Name;
            double density = 0.0;
            string name = null;
            // If no density is found, the property keeps the segment name and the default density.
            if (this.GetMaterialDensity(doc, material, ref density, ref name))
            {
                property.Name = name;
                property.Density = ConvertUtility.ConvertDensityMetricValue(density);
            }
            return property;
        }

        /// <summary>
        /// Builds the fluid of a piping system type as a material. Density comes from the fluid
        /// density parameter. The temperature's display string, with a leading space, is appended
        /// to both the fluid's unique id and its name. For example, fluid Water at "60 °C" gives
        /// the name "Water 60 °C", so the same fluid at two temperatures yields two distinct
        /// entries.
        /// </summary>
        public virtual MaterialProperty GetPipeMediumMaterial(Document doc, Autodesk.Revit.DB.Element elem)
        {
            MaterialProperty property = null;
            if ((doc != null) && (elem != null))
            {
                if (elem.GetType() != typeof(PipingSystemType))
                {
                    return property;
                }
                property = new MaterialProperty();
                property.Density = ConvertUtility.ConvertDensityMetricValue(elem.get_Parameter(BuiltInParameter.RBS_PIPE_FLUID_DENSITY_PARAM).AsDouble());
                string temperatureText = elem.get_Parameter(BuiltInParameter.RBS_PIPE_FLUID_TEMPERATURE_PARAM).AsValueString();
                // An empty temperature adds nothing, so the id and name are then the plain fluid
                // values.
                if (string.IsNullOrEmpty(temperatureText))
                {
                    temperatureText = "";
                }
                else
                {
                    temperatureText = " " + temperatureText;
                }
                // The parameter is used without a null check; a system type with no fluid set
                // yields no material.
                FluidType element = (FluidType)doc.GetElement(elem.get_Parameter(BuiltInParameter.RBS_PIPE_FLUID_TYPE_PARAM).AsElementId());
                if (element == null)
                {
                    return null;
                }
                property.UniqueID = element.UniqueId + temperatureText;
                property.Name = element.Name + temperatureText;
            }
            return property;
        }

        /// <summary>
        /// Pipe and duct insulation types take their material directly from the type's material
        /// parameter. Unlike pipe types, UniqueID and the default name come from the Material
        /// element itself.
        /// </summary>
        public virtual MaterialProperty GetPipeorDuctInsulationMaterial(Document doc, Autodesk.Revit.DB.Element elem)
        {
            MaterialProperty property;
            if ((doc == null) || (elem == null))
            {
                return null;
            }
            Type type = elem.GetType();
            if ((elem.GetType() != typeof(PipeInsulationType)) && (elem.GetType() != typeof(DuctInsulationType)))
            {
                return null;
            }
            Parameter parameter = elem.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
            if (parameter == null)
            {
                return null;
            }
            Autodesk.Revit.DB.Material element = doc.GetElement(parameter.AsElementId()) as Autodesk.Revit.DB.Material;
            if (element != null)
            {
                property = new MaterialProperty();
                property.UniqueID = element.UniqueId;
                property.Name = element.Name;
                double density = 0.0;
                string name = null;
                if (this.GetMaterialDensity(doc, element, ref density, ref name))
                {
                    property.Name = name;
                    property.Density = ConvertUtility.ConvertDensityMetricValue(density);
                }
            }
            else
            {
                property = null;
            }
            return property;
        }

        /// <summary>
        /// A duct type carries no material here, so the method scans every Duct in the document and
        /// uses only the first duct whose type unique id matches. That duct's first connector sets
        /// Shape, and the material parameter of the duct's system type gives the material. If no
        /// duct uses the type, the result is null and Shape is left as the caller passed it.
        /// </summary>
        public virtual MaterialProperty GetDuctTypeMaterial(Document doc, Autodesk.Revit.DB.Element elem, ref int Shape)
        {
            MaterialProperty property = null;
            if ((doc == null) || (elem == null))
            {
                return null;
            }
            Type type = elem.GetType();
            if (elem.GetType() != typeof(DuctType))
            {
                return null;
            }
            FilteredElementCollector elementCollector = new FilteredElementCollector(doc);
            elementCollector.OfClass(typeof(Duct));
            using (IEnumerator<Autodesk.Revit.DB.Element> enumerator = elementCollector.ToElements().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Duct duct = (Duct)enumerator.Current;
                    if (!duct.DuctType.UniqueId.Equals(elem.UniqueId))
                    {
                        continue;
                    }
                    ConnectorSetIterator iterator = duct.ConnectorManager.Connectors.ForwardIterator();
                    // Shape is read from whichever connector the forward iterator yields first.
                    iterator.MoveNext();
                    if (((Connector)iterator.Current).Shape == ConnectorProfileType.Round)
                    {
                        // Only a round profile changes Shape; rectangular and oval profiles leave
                        // the caller's value, which is 0 from GetMepSystemList.
                        Shape = 1;
                    }
                    Autodesk.Revit.DB.Element element;
                    Parameter parameter2 = duct.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM);
                    if ((parameter2 != null) && ((element = doc.GetElement(parameter2.AsElementId())) != null))
                    {
                        Parameter parameter = element.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
                        if (parameter != null)
                        {
                            Autodesk.Revit.DB.Material material = doc.GetElement(parameter.AsElementId()) as Autodesk.Revit.DB.Material;
                            if (material != null)
                            {
                                property = new MaterialProperty();
                                property.UniqueID = material.UniqueId;
                                property.Name = material.Name;
                                double density = 0.0;
                                string name = null;
                                if (this.GetMaterialDensity(doc, material, ref density, ref name))
                                {
                                    property.Name = name;
                                    property.Density = ConvertUtility.ConvertDensityMetricValue(density);
                                }
                            }
                        }
                    }
                    // The loop ends after the first matching duct, whether or not a material was
                    // found on it.
                    break;
                }
            }
            return property;
        }

        /// <summary>
        /// Uses the same first-duct, first-connector rule as GetDuctTypeMaterial. It returns Round
        /// only for a round connector, and Rectangular for every other profile and when no duct of
        /// the given type exists. The MEPSystemShape value is boxed as Enum.
        /// </summary>
        public virtual Enum GetDuctSystemShape(string UniqueId)
        {
            FilteredElementCollector elementCollector = new FilteredElementCollector(getCurDoc());
            elementCollector.OfClass(typeof(Duct));
            using (IEnumerator<Autodesk.Revit.DB.Element> enumerator = elementCollector.ToElements().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Duct current = (Duct)enumerator.Current;
                    if (!current.DuctType.UniqueId.Equals(UniqueId))
                    {
                        continue;
                    }
                    ConnectorSetIterator iterator = current.ConnectorManager.Connectors.ForwardIterator();
                    iterator.MoveNext();
                    if (((Connector)iterator.Current).Shape == ConnectorProfileType.Round)
                    {
                        return MEPSystemShape.Round;
                    }
                    break;
                }
            }
            return MEPSystemShape.Rectangular;
        }

        /// <summary>
        /// Returns false when familyId is null or the list is empty. The QPD name is looked up from
        /// the first instance's manufacturer code and then used for every instance in the list.
        /// Once these checks pass, the method returns true even if every conversion fails.
        /// </summary>
        public virtual bool ReplaceHighDegreeSHs(string familyId, List<SHInstance> shInstances)
        {
            if (familyId == null)
            {
                return false;
            }
            if (shInstances.Count == 0)
            {
                return false;
            }
            string qPDNameByManufacturer = SHCommonSettings.GetQPDNameByManufacturer(shInstances[0].FamilyData.ManufacturerCode);
            if (qPDNameByManufacturer == null)
            {
                // Debug.Assert shows only in debug builds; release builds just return false here.
                Debug.Assert(false, "Can not find QPD file: " + shInstances[0].FamilyData.ManufacturerCode);
                return false;
            }
            getCurDoc();
            List<SHInstance> reloadedInstances = new List<SHInstance>();
            foreach (SHInstance sourceInstance in shInstances)
            {
                SHInstance foundInstance = null;
                // Each instance is re-read from the model without parts, and ids that no longer
                // resolve are dropped. Later steps therefore work on current model data rather
                // than on the caller's objects.
                if (this.getSHInstance(sourceInstance.InstanceID, ref foundInstance, false))
                {
                    reloadedInstances.Add(foundInstance);
                }
            }
            string fullPath = SHCommonSettings.SHQPDFullName(qPDNameByManufacturer);
            string ddqFullPath = SHCommonSettings.MagiqpdDdqFullName();
            string dataFamilyTemplatePath = SHCommonSettings.SHDataFamilyTemplatePath;
            List<string> replacedIds = new List<string>();
            foreach (SHInstance instance in reloadedInstances)
            {
                string instanceID = instance.InstanceID;
                // An empty parameter dictionary is passed to convertFamily for each instance.
                Dictionary<string, double> dictionary = new Dictionary<string, double>();
                // The suffix is added only once: code "PX12" becomes "PX12_HD", while "PX12_HD"
                // stays as it is.
                if (!instance.FamilyData.Code.EndsWith("_HD"))
                {
                    instance.FamilyData.Code = instance.FamilyData.Code + "_HD";
                }
                bool bSymbolCreated = false;
                if (!this.convertFamily(instance, fullPath, ddqFullPath, dataFamilyTemplatePath, dictionary, true, ref bSymbolCreated))
                {
                    Debug.Assert(false, "Create Symbol Failed!");
                }
                else
                {
                    Dictionary<string, double> outParams = new Dictionary<string, double>();
                    // The single output parameter CAT is set to 1.0 before the new instance is
                    // created.
                    outParams.Add("CAT", 1.0);
                    instance.SetOutParams(outParams);
                    MEPDataList mepDataList = new MEPDataList();
                    if (!this.createInstanceInTransaction(instance, mepDataList, false))
                    {
                        Debug.Assert(false, "Create Instance Failed!");
                    }
                    else
                    {
                        // The id is recorded only when the new instance exists, so a failed
                        // family conversion or instance creation keeps the original.
                        replacedIds.Add(instanceID);
                    }
                }
            }
            // Deletion waits until every replacement has been attempted, so an original is removed
            // only after its own replacement has been created.
            foreach (string replacedId in replacedIds)
            {
                this.deleteSHInTransactionForDetail(replacedId, false);
            }
            return true;
        }

        /// <summary>
        /// Collects writable shared parameters that have values, from the instance first and then
        /// from its type, into a map from GUID string to text value. Integers and doubles are
        /// formatted with ToString, which uses the current culture, and doubles are in Revit
        /// internal units. ElementId and other storage types, read-only parameters, parameters
        /// without a value and null strings are skipped.
        /// </summary>
        public virtual void GetInstanceShareParasValue(ref Dictionary<string, string> ParaGuidValue, string instanceID)
        {
            Document curDoc = getCurDoc();
            Autodesk.Revit.DB.Element element = curDoc.GetElement(instanceID);
            if ((element != null) && (element.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance)))
            {
                Autodesk.Revit.DB.FamilyInstance instance = (Autodesk.Revit.DB.FamilyInstance)element;
                if (instance.Parameters != null)
                {
                    foreach (Parameter instanceParameter in instance.Parameters)
                    {
                        string value;
                        if (((instanceParameter.HasValue && !instanceParameter.IsReadOnly) && instanceParameter.IsShared) && (instanceParameter.StorageType == StorageType.Integer))
                        {
                            value = instanceParameter.AsInteger().ToString();
                        }
                        else if (((instanceParameter.HasValue && !instanceParameter.IsReadOnly) && instanceParameter.IsShared) && (instanceParameter.StorageType == StorageType.Double))
                        {
                            value = instanceParameter.AsDouble().ToString();
                        }
                        else
                        {
                            if (((!instanceParameter.HasValue || instanceParameter.IsReadOnly) || !instanceParameter.IsShared) || (instanceParameter.StorageType != StorageType.String))
                            {
                                continue;
                            }
                            value = instanceParameter.AsString();
                        }
                        // Existing keys are never overwritten, so entries already in the caller's
                        // map win, and instance values win over type values.
                        if (!ParaGuidValue.ContainsKey(instanceParameter.GUID.ToString()) && (value != null))
                        {
                            ParaGuidValue.Add(instanceParameter.GUID.ToString(), value);
                        }
                    }
                }
                // Type parameters only fill GUIDs that the instance did not supply.
                if (instance.Symbol.Parameters != null)
                {
                    foreach (Parameter symbolParameter in instance.Symbol.Parameters)
                    {
                        string symbolValue;
                        if (((symbolParameter.HasValue && !symbolParameter.IsReadOnly) && symbolParameter.IsShared) && (symbolParameter.StorageType == StorageType.Integer))
                        {
                            symbolValue = symbolParameter.AsInteger().ToString();
                        }
                        else if (((symbolParameter.HasValue && !symbolParameter.IsReadOnly) && symbolParameter.IsShared) && (symbolParameter.StorageType == StorageType.Double))
                        {
                            symbolValue = symbolParameter.AsDouble().ToString();
                        }
                        else
                        {
                            if (((!symbolParameter.HasValue || symbolParameter.IsReadOnly) || !symbolParameter.IsShared) || (symbolParameter.StorageType != StorageType.String))
                            {
                                continue;
                            }
                            symbolValue = symbolParameter.AsString();
                        }
                        if (!ParaGuidValue.ContainsKey(symbolParameter.GUID.ToString()) && (symbolValue != null))
                        {
                            ParaGuidValue.Add(symbolParameter.GUID.ToString(), symbolValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each GUID-keyed value back to a writable shared parameter of the element or its
        /// type, parsing text by storage type. The single try wraps the whole loop, so the first
        /// failure (a bad GUID, unparsable text, or Set without an open transaction) silently stops
        /// every remaining pair. No transaction is opened here, so the caller must already hold one
        /// for Set to modify the model.
        /// </summary>
        public virtual void SetInstanceShareParasValue(ref Dictionary<string, string> ParaGuidValue, string instanceID)
        {
            try
            {
                Document curDoc = getCurDoc();
                Autodesk.Revit.DB.Element element = curDoc.GetElement(instanceID);
                if (element != null)
                {
                    Parameter parameter;
                    Parameter symbolParameter;
                    Parameter instanceParameter;
                    System.Guid guid;
                    foreach (KeyValuePair<string, string> pair in ParaGuidValue)
                    {
                        parameter = null;
                        instanceParameter = null;
                        symbolParameter = null;
                        // new Guid throws FormatException when a key is not in GUID form.
                        guid = new System.Guid(pair.Key);
                        instanceParameter = element.get_Parameter(guid);
                        if (element.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
                        {
                            Autodesk.Revit.DB.FamilyInstance instance = (Autodesk.Revit.DB.FamilyInstance)element;
                            guid = new System.Guid(pair.Key);
                            symbolParameter = instance.Symbol.get_Parameter(guid);
                        }
                        if (((instanceParameter != null) && !instanceParameter.IsReadOnly) && instanceParameter.IsShared)
                        {
                            parameter = instanceParameter;
                        }
                        // When both the instance and its type expose the GUID as writable and
                        // shared, the type parameter is the one written. Get gives the instance
                        // priority instead.
                        if (((symbolParameter != null) && !symbolParameter.IsReadOnly) && symbolParameter.IsShared)
                        {
                            parameter = symbolParameter;
                        }
                        if (parameter != null)
                        {
                            if (parameter.StorageType == StorageType.Integer)
                            {
                                parameter.Set(Convert.ToInt32(pair.Value));
                            }
                            else if (parameter.StorageType == StorageType.Double)
                            {
                                parameter.Set(Convert.ToDouble(pair.Value));
                            }
                            else if (parameter.StorageType == StorageType.String)
                            {
                                parameter.Set(pair.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Overwrites any existing file at filePath. Failures from SaveAs propagate unchanged, so
        /// the method returns true only after a successful save.
        /// </summary>
        public virtual bool SaveAsDocument(string filePath)
        {
            Document curDoc = getCurDoc();
            SaveAsOptions options = new SaveAsOptions();
            options.OverwriteExistingFile = true;
            curDoc.SaveAs(filePath, options);
            return true;
        }

        /// <summary>
        /// A save failure is rethrown as SHPluginException carrying only the original message, so
        /// the original exception type and stack trace are not passed on.
        /// </summary>
        public virtual bool SaveCurDocument()
        {
            Document curDoc = getCurDoc();
            try
            {
                curDoc.Save();
            }
            catch (Exception exception1)
            {
                throw new SHPluginException(exception1.Message);
            }
            return true;
        }

        /// <summary>
        /// Resolves the id, possibly into a linked document, and returns the element's system name
        /// parameter as a string. It returns null when the element or the parameter is missing, and
        /// it can also return whatever AsString gives for an unset value.
        /// </summary>
        public virtual string GetMEPSystemNameStr(string mepId)
        {
            Document curDoc = getCurDoc();
            Document doc = null;
            Autodesk.Revit.DB.Element elementIncludeLink = PickRevitModel.GetElementIncludeLink(curDoc, mepId, ref doc);
            if (elementIncludeLink != null)
            {
                Parameter parameter = elementIncludeLink.get_Parameter(BuiltInParameter.RBS_SYSTEM_NAME_PARAM);
                if (parameter != null)
                {
                    return parameter.AsString();
                }
            }
            return null;
        }
    }
}
