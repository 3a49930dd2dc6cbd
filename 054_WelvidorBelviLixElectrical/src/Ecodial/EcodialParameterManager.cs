/*
 * Keeps one shared instance that loads Ecodial-to-Revit parameter definitions and mappings from an
 * embedded XML resource. It uses them to build sorted groups of EcodialParameter objects for
 * network elements and for the project. Each parameter's value is read from, and written back to,
 * either a Revit parameter or the target's own storage. FindParameterMappings picks the mappings
 * that apply, CreateParameter builds each parameter and reads its current value, and
 * GetParameterGroups and InitParameters assemble the groups recursively over sub-elements.
 * CalculationEngines must be set before GetProjectParameterGroup runs, and that method must run
 * before CurrentCalculationEngine is read. Wire types and the installation code map are cached and
 * rebuilt on request or when the installation standard changes.
 */
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using StorageType = Autodesk.Revit.DB.StorageType;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    public class EcodialParameterManager
    {
        /// <summary>
        /// Created on the first read of Instance and set back to null when the mapping cannot be
        /// loaded, so a later read tries loading again.
        /// </summary>
        private static EcodialParameterManager instance;
        public IElecInstallationCodeData InstallationCodeDataProvider { get; set; }

        /// <summary>
        /// Key is a wire type's element id as text; value is the type name and whether it may be
        /// used in panels. Stays null until RefreshWireTypes or GetWireTypeMap with a document
        /// runs.
        /// </summary>
        private Dictionary<string, Tuple<string, bool>> wireTypeMap;
        private EcodialParameterManager() { }
        private ParameterMap Mapping { get; set; }

        /// <summary>
        /// Loaded lazily by GetInstallationCodeMap and kept until the installation standard
        /// reported by InstallationCodeDataProvider changes.
        /// </summary>
        private EcodialInstallationCodeMap installationCodeMap { get; set; }

        /// <summary>
        /// Standard for which installationCodeMap was loaded. It starts empty, so a provider that
        /// reports an empty standard never triggers a load and GetInstallationCodeMap then returns
        /// null.
        /// </summary>
        private string installationMtdStd { get; set; }

        /// <summary>
        /// Set only when GetProjectParameterGroup creates the "CalculationStandard" parameter;
        /// CurrentCalculationEngine throws until then.
        /// </summary>
        private EcodialParameter calculationStandardParam;

        #region Static properties
        public static EcodialParameterManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EcodialParameterManager
                    {
                        installationMtdStd = string.Empty
                    };
                    // ReadXML returns false only when Mapping is null, so both tests mean the same
                    // here. Clearing instance before throwing lets the next access retry the load.
                    if (!instance.ReadXML() && instance.Mapping == null)
                    {
                        instance = null;
                        throw new InvalidOperationException("Parameter configuration XML data is invalid");
                    }
                }

                return instance;
            }
        }
        /// <summary>
        /// Compared with each definition's CalculationMethod in FindParameterMappings; definitions
        /// whose value is 0 apply under every method.
        /// </summary>
        public CalculationMethod CalculationMethod { get; set; }
        public List<EcodialEngineSettings> CalculationEngines { get; set; }

        public EcodialEngineSettings CurrentCalculationEngine
        {
            get
            {
                if (calculationStandardParam == null)
                {
                    throw new InvalidOperationException("calculationStandardParam not initialized");
                }

                // Picks the engine whose RegulationArea equals the current CalculationStandard
                // value, falls back to the first engine, and yields null only when
                // CalculationEngines is empty.
                var current = CalculationEngines.FirstOrDefault(x => x.RegulationArea.Equals(calculationStandardParam.Value));

                if (current == null)
                {
                    current = CalculationEngines.FirstOrDefault();
                }

                return current;
            }
        }
        #endregion

        /// <summary>
        /// Maps each operation status to its localized message; any enum value not listed throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string ParameterOperationFailureText(ParameterOperationStatus st)
        {
            switch (st)
            {
                case ParameterOperationStatus.Success:
                    return QuateZo.ElectricalLocalizations.ParameterOperationStatus_Success;
                case ParameterOperationStatus.Failed_WorkSharing:
                    return QuateZo.ElectricalLocalizations.ParameterOperationStatus_Failed_WorkSharing;
                case ParameterOperationStatus.Failed_RevitParamErr:
                    return QuateZo.ElectricalLocalizations.ParameterOperationStatus_Failed_RevitParamErr;
                case ParameterOperationStatus.Failed_MissingParam:
                    return QuateZo.ElectricalLocalizations.ParameterOperationStatus_Missing_Parameter;
                case ParameterOperationStatus.Failed_InvalidElement:
                    return QuateZo.ElectricalLocalizations.ParameterOperationStatus_Failed_InvalidElement;
                case ParameterOperationStatus.Failed_InvalidValue:
                    return QuateZo.ElectricalLocalizations.ParameterOperationStatus_Failed_InvalidValue;
                default:
                    throw new ArgumentOutOfRangeException(nameof(st), st, null);
            }
        }

        /// <summary>
        /// Must call this if wire types can change during session
        /// </summary>
        /// <param name="doc"></param>
        public void RefreshWireTypes(Document doc)
        {
            var wireTypes = ElementIter.ElementTypes(doc, BuiltInCategory.OST_ElectricalCircuitWireType);
            // The map is replaced rather than updated, so types deleted since the last refresh
            // drop out.
            wireTypeMap = new Dictionary<string, Tuple<string, bool>>();
            foreach (WireType wt in wireTypes)
            {
                if (wt.IsValidObject)
                {
                    bool allowedInPanels = true;
                    int temp = 0;
                    var ep = new CElementParameters(wt);
                    // When the shared parameter can be read, 0 means the type is allowed in panels
                    // and any other number, for example 1, means it is not. When the parameter
                    // cannot be read, the type stays allowed.
                    if (ep.tryGetValue(CSharedParamId.MC_Electrical_WireForPanelUse, ref temp))
                    {
                        allowedInPanels = temp == 0;
                    }
                    if (allowedInPanels)
                    {
                        wireTypeMap.Add(ElemId.ValueToStr(wt.Id), new Tuple<string, bool>(wt.Name, true));
                    }
                    else
                    {
                        wireTypeMap.Add(ElemId.ValueToStr(wt.Id), new Tuple<string, bool>(wt.Name, false));
                    }
                }
            }
            // Adds one entry keyed by the invalid element id, shown with the localized "undefined"
            // text and marked allowed, so an unassigned wire type still resolves to a display
            // name.
            wireTypeMap.Add(ElementId.InvalidElementId.ToString(), new Tuple<string, bool>(QuateZo.ElectricalLocalizations.EcodialParamValue_Undefined, true));
        }

        /// <summary>
        /// Fills the element's groups first, then recurses depth-first into every sub-element. The
        /// first failure stops the walk and returns false, so sub-elements after it keep whatever
        /// groups they had before.
        /// </summary>
        public bool InitParameters(IEcodialNetworkElement networkElement)
        {
            var parameterGroups = new List<EcodialParameterGroup>();
            if (GetParameterGroups(networkElement, ref parameterGroups))
            {
                networkElement.ParameterGroups = parameterGroups;

                foreach (var e in networkElement.SubElements)
                {
                    if (!InitParameters(e))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Passes no network element, so host-type filtering is skipped and every project
        /// category's mappings are tried. Returns false with an empty group when no parameter could
        /// be created; otherwise the parameters are sorted before returning.
        /// </summary>
        public bool GetProjectParameterGroup(EcodialProject prj, out EcodialParameterGroup group)
        {
            if (Mapping == null)
            {
                throw new InvalidOperationException("Parameter definitions is null");
            }
            group = new EcodialParameterGroup(EcodialParameterGroupId.Project);

            var catNames = Enum.GetValues(typeof(ProjectParameterCategoryId));
            foreach (ProjectParameterCategoryId cat in catNames)
            {
                var pppm = FindParameterMappings(group.GroupId, (int)cat);
                foreach (var map in pppm)
                {
                    var p = CreateParameter(group.GroupId, map, prj);
                    if (p != null)
                    {
                        group.Parameters.Add(p);
                        // Exact, case-sensitive name match. This parameter gets its value list and
                        // display converter from CalculationEngines and becomes the reference for
                        // CurrentCalculationEngine.
                        if (p.Name.Equals("CalculationStandard"))
                        {
                            var paramRef = Mapping.ParameterDefs.DefinitionById(map.SourceDef).FirstOrDefault() as EcodialParameterReference;
                            InitCalculationStandardParamValues(paramRef, ref p);
                            calculationStandardParam = p;
                        }
                    }
                }
            }

            if (group.Parameters.Count == 0)
            {
                return false;
            }
            group.Parameters.Sort();
            return true;
        }

        /// <summary>
        /// Builds one group for a single component type of an element, using the same filtering and
        /// creation as the full group build. Returns false when nothing was created.
        /// </summary>
        public bool GetParameterGroup(IEcodialNetworkElement elem, EcodialParameterGroupId groupId, ComponentTypeId compTypeId, out EcodialParameterGroup group)
        {
            if (Mapping == null)
            {
                throw new InvalidOperationException("Parameter definitions is null");
            }
            group = new EcodialParameterGroup(groupId);
            var pppm = FindParameterMappings(elem, group.GroupId, (int)compTypeId);
            foreach (var map in pppm)
            {
                var p = CreateParameter(group.GroupId, map, elem);
                if (p != null)
                {
                    group.Parameters.Add(p);
                }

            }
            if (group.Parameters.Count == 0)
            {
                return false;
            }
            group.Parameters.Sort();
            return true;
        }

        /// <summary>
        /// Checks run in order: valid host element, then workshared edit permission, then whether
        /// the value goes to a Revit parameter or to the target's storage. The resulting status is
        /// both returned and stored on the parameter.
        /// </summary>
        public ParameterOperationStatus SetValue(IEcodialParameterApplicable target, EcodialParameter ep)
        {
            ParameterOperationStatus status = ParameterOperationStatus.Success;
            var elem = target.ParameterHostElement(ep);
            if (elem == null || !elem.IsValidObject)
            {
                status = ParameterOperationStatus.Failed_InvalidElement;
            }
            else if (!ElementBase.PermissionToEditElement(elem.Document, elem.Id))
            {
                status = ParameterOperationStatus.Failed_WorkSharing;
            }
            else if (target.RevitParameterBased(ep))
            {
                string strVal = ep.Value;
                // A displayed value is translated to the stored one through ValueMap's first item
                // before writing; element-id parameters keep the raw value. For example, a Value
                // "A" mapped to ("1", …) writes "1".
                if (ep.ValueMap?.Count > 0 && !string.IsNullOrEmpty(ep.Value) && ep.StorageType != StorageType.ElementId)
                {
                    strVal = ep.ValueMap[ep.Value].Item1;
                }
                // The status becomes Failed_MissingParam when the Revit parameter does not exist.
                // The write is still attempted unless the element has a category whose value is
                // not -1 and the shared definition reports that category as invalid for the
                // project. In that case nothing is written and Failed_MissingParam is returned.
                bool ignoreMissingParam = true;
                if (target.RevitParameter(ep)?.paramExists == false)
                {
                    status = ParameterOperationStatus.Failed_MissingParam;
                    if ((long)elem.Category.Id.GetCategoryValue() != -1)
                    {
                        var cSharedParamDef = target.RevitParameter(ep).magiDefinition as CSharedParamDef;
                        if (cSharedParamDef?.isValidProjectCategory((long)elem.Category.Id.GetCategoryValue()) == false)
                        {
                            ignoreMissingParam = false;
                        }

                    }

                }
                if (ignoreMissingParam)
                {
                    // The primary write and any chained secondary write share this
                    // sub-transaction, so a Revit failure anywhere in the chain rolls back both.
                    // Other failure statuses coming back from the secondary write still commit.
                    using (SubTransaction subtr = new SubTransaction(target.ApiElement.Document))
                    {
                        subtr.Start();
                        // A missing RevitParameter makes the null-conditional call yield null,
                        // which the ?? turns into false and so into Failed_RevitParamErr.
                        status = target.RevitParameter(ep)?.setValueString(strVal, ep.EcodialUnit) ?? false
                            ? ParameterOperationStatus.Success : ParameterOperationStatus.Failed_RevitParamErr;

                        if (ep.SecondaryParam != null && status == ParameterOperationStatus.Success)
                        {
                            // The secondary parameter gets the primary's value before the
                            // recursive call, and its status replaces the primary's.
                            ep.SecondaryParam.Value = ep.Value;
                            status = SetValue(target, ep.SecondaryParam);
                        }
                        if (status == ParameterOperationStatus.Failed_RevitParamErr)
                        {
                            subtr.RollBack();
                        }
                        else
                        {
                            subtr.Commit();
                        }
                    }
                }

            }
            else
            {                
                // Storage-backed values are written without a sub-transaction or a
                // missing-parameter check, so the status stays Success.
                target.Storage.SetParameterValue(ep.StorageId, ep.Value);
            }
            
            ep.OperationStatus = status;
            return status;
        }

        /// <summary>
        /// Mirrors SetValue: a Revit-backed value is read from the Revit parameter and translated
        /// back through ValueMap, while any other value is read from the source's storage.
        /// </summary>
        public string ReadValue(IEcodialParameterApplicable source, EcodialParameter ep)
        {
            var val = string.Empty;
            if (source.RevitParameterBased(ep))
            {
                // With an Ecodial unit the value is converted into that unit. Without one,
                // read-only doubles are rounded to two decimals, so 3.14159 is formatted from
                // 3.14; everything else is read as plain text.
                if (ep.EcodialUnit != null)
                {
                    val = source.RevitParameter(ep).asString(ep.EcodialUnit);
                }
                else
                {
                    var param = source.RevitParameter(ep);
                    if (ep.IsReadOnly && ep.StorageType == StorageType.Double)
                    {
                        val = StaticUtils.DoubleToString(Math.Round(param.asDouble(), 2));
                    }
                    else
                    {
                        val = param.asString();
                    }
                }



                if (ep.ValueMap?.Count > 0 && !string.IsNullOrEmpty(val) && ep.StorageType != StorageType.ElementId)
                {
                    // Reverse lookup: finds the ValueMap key whose first item equals the stored
                    // text. When nothing matches, the default pair's key makes the result null.
                    val = ep.ValueMap.Where(x => x.Value.Item1.Equals(val)).FirstOrDefault().Key;
                }
            }
            else
            {
                val = source.Storage.GetParameterValue(ep.StorageId);
            }
            return val;
        }

        /// <summary>
        /// Get ecodial parameter name from resources
        /// </summary>
        /// <param name="networkElement"></param>
        /// <param name="groupId"></param>
        /// <param name="typeId"></param>
        /// <param name="internalName"></param>
        /// <returns>name in current language, NULL if not found</returns>
        public string GetLocalizedParamName(IEcodialNetworkElement networkElement, EcodialParameterGroupId groupId, ComponentTypeId typeId, string internalName)
        {
            if (Mapping == null)
            {
                throw new InvalidOperationException("Parameter definitions is null");
            }
            var maps = FindParameterMappings(networkElement, groupId, (int)typeId);
            foreach (var map in maps)
            {
                var pd = Mapping.ParameterDefs.DefinitionById(map.SourceDef);
                if (pd != null)
                {
                    var paramRef = pd.FirstOrDefault() as EcodialParameterReference;
                    if (paramRef.Name.Equals(internalName))
                    {
                        return QuateZo.ElectricalLocalizations.ResourceManager.GetString(paramRef.ResourceId);
                    }

                }
            }
            return null;
        }
        /// <summary>
        /// Clears the caller's list and refills it with the mandatory parameters that the element
        /// returns for the component type. Returns true only if at least one was found.
        /// </summary>
        public bool GetMandatoryParameters(IEcodialNetworkElement networkElement, ComponentTypeId typeId,
            List<EcodialParameter> parameters)
        {
            if (Mapping == null)
            {
                throw new InvalidOperationException("Parameter definitions is null");
            }
            if (networkElement == null || parameters == null)
            {
                throw new ArgumentNullException("param is null");
            }
            parameters.Clear();
            var targetParams = new List<EcodialParameter>();
            if (networkElement.GetParametersByComponentType(typeId, ref targetParams))
            {
                foreach (var par in targetParams)
                {
                    if (par.IsMandatory)
                    {
                        parameters.Add(par);
                    }
                }
            }

            if (parameters.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Clears the caller's dictionary, then maps each parameter to the parameters its
        /// relationships point at. Only relationship types in relationshipTypes count, and targets
        /// are found by ordinal name within the same component type's parameters. For example, A
        /// relating to B (listed type) and C (unlisted type) gives A → [B]. Parameters with no
        /// resolved target are left out.
        /// </summary>
        public bool GetParametersWithRelationships(IEcodialNetworkElement networkElement,
            ComponentTypeId typeId, Dictionary<EcodialParameter, List<EcodialParameter>> parameters, List<RelationshipType> relationshipTypes)
        {
            if (Mapping == null)
            {
                throw new InvalidOperationException("Parameter definitions is null");
            }
            if (networkElement == null || parameters == null)
            {
                throw new ArgumentNullException("param is null");
            }
            parameters.Clear();
            var targetParams = new List<EcodialParameter>();
            if (networkElement.GetParametersByComponentType(typeId, ref targetParams))
            {
                foreach (var par in targetParams)
                {
                    if (par.Relationships?.Any() == true)
                    {                       
                        var rels = new List<EcodialParameter>();
                        foreach (var rel in par.Relationships)
                        {
                            if (relationshipTypes.Contains(rel.Type))
                            {
                                var param = targetParams.Where(x => string.Equals(x.Name, rel.TargetParameter, StringComparison.Ordinal)).FirstOrDefault();
                                if (param != null)
                                {
                                    rels.Add(param);
                                }
                            }
                        }

                        if (rels.Count > 0)
                        {
                            parameters.Add(par, rels);
                        }
                    }
                }
            }

            if (parameters.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// With a document the map is rebuilt first; without one the cached map is returned, which
        /// is null if no refresh has happened yet.
        /// </summary>
        public Dictionary<string, Tuple<string, bool>> GetWireTypeMap(Document doc = null)
        {
            if (doc != null)
            {
                RefreshWireTypes(doc);
            }
            return wireTypeMap;
        }

        #region Private methods

        /// <summary>
        /// Setup ecodial parameter's relay method if conversion needs utilizing different parameters
        /// </summary>
        /// <param name="ep"></param>
        private static void CheckParameterRelationShips(EcodialParameter ep)
        {
            // Only parameters that have relationships and whose Revit reference is the built-in
            // wire size parameter get a relay; all others are left unchanged.
            if (ep.Relationships?.Any() != true) { return; }

            if (ep.RevitReference?.Id == (int)BuiltInParameter.RBS_ELEC_WIRE_SIZE_PARAM)
            {
                // MC_Electrical_WireConductorSize is dependent on WireType wire size type, e.g. if wireType uses AWG numbering or metric mm
                Func<string, string, string> relay = (sourceId, paramName) =>
                {
                    // The relay reads sourceId as a wire type element id and returns the named
                    // conductor property of that type. It returns null when the text is not a
                    // number or the element is not a WireType. The document is looked up through
                    // ep.Target when the relay runs, not when it is created.
                    long tmpId = 0;
                    if (long.TryParse(sourceId, out tmpId))
                    {
                        WireType wt = ep.Target.ApiElement.Document.GetElement(ElemId.Create(tmpId)) as WireType;
                        if (wt == null) { return null; }
                        var wireTypeData = new WireTypeData(wt);
                        return wireTypeData.ConductorProperties.PropertyValueOf(paramName);
                    }
                    return null;
                };
                ep.ParameterValueRelay = new EcodialParameterValueRelay(relay);
            }
        }

        private List<ParameterMapping> FindParameterMappings(EcodialParameterGroupId groupId, int catId)
        {
            return FindParameterMappings(null, groupId, catId);
        }

        /// <summary>
        /// A null networkElement means project-level use and skips host-type checks. Each mapping's
        /// source definition must also match the calculation method and belong to one of the
        /// sub-groups of groupId.
        /// </summary>
        private List<ParameterMapping> FindParameterMappings(IEcodialNetworkElement networkElement, EcodialParameterGroupId groupId, int componentTypeId)
        {
            if (Mapping == null)
            {
                throw new InvalidOperationException("Parameter definitions is null");
            }

            var maps = Mapping.ParameterMappings.FindMappings(componentTypeId);
            var groupIds = EcodialParameterGroup.SubGroupIdsByGroup(groupId);
            var pppm = new List<ParameterMapping>();
            foreach (var map in maps)
            {
                var paramRef = Mapping.ParameterDefs.DefinitionById(map.SourceDef).FirstOrDefault() as EcodialParameterReference;
                // ANY-hosted definitions always pass, PANEL-hosted ones only for panels, and
                // CIRCUIT-hosted ones only for circuits; any other host type passes for every
                // element. For example, a PANEL definition on a circuit element fails the first
                // bracketed test and is dropped.
                if (networkElement == null || paramRef.HostElementType == HostElementType.ANY || (paramRef.HostElementType != HostElementType.PANEL || networkElement.IsPanel) &&
                    (paramRef.HostElementType != HostElementType.CIRCUIT || networkElement.IsCircuit))
                {
                    if (paramRef.CalculationMethod == 0 || paramRef.CalculationMethod == (int)this.CalculationMethod)
                    {
                        if (groupIds.Contains(paramRef.GroupId))
                        {
                            pppm.Add(map);
                        }
                    }
                }
            }
            return pppm;
        }

        /// <summary>
        /// The allowed values are the engines' RegulationArea strings, in list order. The display
        /// converter tries the localized resource "EcodialParamValue_" plus the value, then the
        /// matching engine's UIName, and finally the raw value. For example, "X" with no resource
        /// and an engine named "Y" shows "Y".
        /// </summary>
        private void InitCalculationStandardParamValues(EcodialParameterReference paramRef, ref EcodialParameter param)
        {
            var calculationEngineList = CalculationEngines.Select(x => x.RegulationArea).ToList();
            paramRef.SetValueList(calculationEngineList);
            param.IternalValueConverter =
                (s) => {
                    var name = QuateZo.ElectricalLocalizations.ResourceManager.GetString("EcodialParamValue_" + s);
                    if (string.IsNullOrEmpty(name))
                    {
                        var engine = CalculationEngines.Where(x => x.RegulationArea.Equals(s)).FirstOrDefault();
                        if (engine != null)
                        {
                            name = engine.UIName;
                        }
                    }
                    return name ?? s;
                };            
        }

        /// <summary>
        /// Acts only on parameters whose target is an electrical circuit. When the circuit's load
        /// type is not yet initialized, the value read from Revit is replaced by the default load
        /// type's numeric value as decimal text, for example 3 becomes "3". Nothing is written back
        /// here.
        /// </summary>
        private void InitLoadTypeParamValue(EcodialParameterReference paramRef, ref EcodialParameter param)
        {
            if (param.Target == null) { return; }
            if (param.Target.ApiElement.CategoryOf64() != (long)BuiltInCategory.OST_ElectricalCircuit)
            {
                return;
            }
            var circuit = new EcodialCircuit(param.Target.ApiElement as ElectricalSystem);
            if (!circuit.IsLoadTypeInitialized)
            {
                param.Value = ((long)circuit.DefaultLoadType).ToString("D");
            }
        }

        /// <summary>
        /// Any exception while opening or deserializing the resource, including a missing resource
        /// that leaves the stream null, is rethrown as InvalidOperationException.
        /// </summary>
        private bool ReadXML()
        {
            var assembly = Assembly.GetExecutingAssembly();
            try
            {
                using (Stream stream = assembly.GetManifestResourceStream("Welvidor.BelviLix.Electrical.Resources.EcodialParameterConf.xml"))
                using (StreamReader reader = new StreamReader(stream))
                {
                    Mapping = SerializeXmlBase.FromReader<ParameterMap>(reader);
                }
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Parameter configuration XML data is invalid");
            }

            if (Mapping != null)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// The requested standard is recorded only after a successful load, so a failed or null
        /// load is retried on the next GetInstallationCodeMap call.
        /// </summary>
        private bool ReadInstallationCodeMap(string xmlFilePath, string currentStd)
        {
            var assembly = Assembly.GetExecutingAssembly();
            try
            {
                using (Stream stream = assembly.GetManifestResourceStream(xmlFilePath))
                using (StreamReader reader = new StreamReader(stream))
                {
                    installationCodeMap = SerializeXmlBase.FromReader<EcodialInstallationCodeMap>(reader);
                }
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Installation code map XML data is invalid");
            }

            if (installationCodeMap != null)
            {
                installationMtdStd = currentStd;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The provider returns the current standard and outputs the resource path. An unset
        /// provider surfaces as a rethrown NullReferenceException with a clearer message. The map
        /// is reloaded only when the standard differs from the one last loaded; otherwise the
        /// cached map is returned.
        /// </summary>
        public EcodialInstallationCodeMap GetInstallationCodeMap()
        {
            string filePath, currentStd;
            try
            {
                currentStd = InstallationCodeDataProvider.GetInstallationCodeMapXMLFilePath(out filePath);
            }
            catch (NullReferenceException)
            {
                throw new NullReferenceException("Failed reading installation code map's filepath");
            }
            if (installationMtdStd != currentStd)
            {
                // ReadInstallationCodeMap returns false only when deserialization produced null,
                // which leaves installationCodeMap null, so this throws in that case.
                if (!ReadInstallationCodeMap(filePath, currentStd) && installationCodeMap == null)
                    throw new InvalidOperationException("Installation code map XML data is invalid");
            }

            return installationCodeMap;
        }

        /// <summary>
        /// Create an EcodialParameter based on parameter mapping and assign
        /// value from applicable element.
        /// </summary>
        /// <param name="group"></param>
        /// <param name="map"></param>
        /// <param name="applicable"></param>
        /// <returns></returns>
        private EcodialParameter CreateParameter(EcodialParameterGroupId group, ParameterMapping map, IEcodialParameterApplicable applicable)
        {
            if (map == null || applicable == null)
            {
                throw new ArgumentNullException("Argument is null");
            }

            // The source definition describes the Ecodial side and the target definition describes
            // where the value lives. Both are looked up by id, and only the first definition with
            // each id is used.
            var eReference = Mapping.ParameterDefs.DefinitionById(map.SourceDef).FirstOrDefault() as EcodialParameterReference;
            var rReference = Mapping.ParameterDefs.DefinitionById(map.TargetDef).FirstOrDefault();
            EcodialParameter ep = new EcodialParameter(applicable, eReference, rReference, group, (int)map.Category);

            if (applicable.RevitParameterBased(ep))
            {
                // A null RevitParameter makes the whole parameter null; callers skip null results.
                // A missing but defined parameter is kept, flagged as Failed_MissingParam, and its
                // value is still read.
                if (applicable.RevitParameter(ep) == null)
                {
                    // Exception in revit parameter definition
                    return null;
                }

                if (!applicable.RevitParameter(ep).paramExists)
                {
                    ep.OperationStatus = ParameterOperationStatus.Failed_MissingParam;
                }
            }

            string value = ReadValue(applicable, ep);
            // An empty read leaves the parameter's own default. A value that fails validation is
            // not assigned and is flagged as Failed_InvalidValue.
            if (!string.IsNullOrEmpty(value))
            {
                if (ep.IsValueValid(value))
                {
                    ep.Value = value;
                }
                else
                {
                    ep.OperationStatus = ParameterOperationStatus.Failed_InvalidValue;
                }

            }

            // The secondary parameter reuses the source definition with the secondary target
            // definition. SetValue later copies the primary value into it. A null secondary
            // RevitParameter discards the primary too, and a missing secondary parameter marks the
            // primary's status.
            if (eReference.SecondaryReferenceId != 0)
            {
                var rSecReference = Mapping.ParameterDefs.DefinitionById(eReference.SecondaryReferenceId).FirstOrDefault();
                ep.SecondaryParam = new EcodialParameter(applicable, eReference, rSecReference, group, (int)map.Category);
                if (applicable.RevitParameterBased(ep.SecondaryParam))
                {
                    if (applicable.RevitParameter(ep.SecondaryParam) == null)
                    {
                        // Exception in revit parameter definition
                        return null;
                    }

                    if (!applicable.RevitParameter(ep.SecondaryParam).paramExists)
                    {
                        ep.OperationStatus = ParameterOperationStatus.Failed_MissingParam;
                    }
                }
            }

            return ep;
        }

        /// <summary>
        /// Get parameters aligned from settings and initialized with current parameter values       
        /// </summary>
        /// <param name="networkElem"></param>
        /// <param name="parameterGroups"></param>
        /// <returns></returns>
        private bool GetParameterGroups(IEcodialNetworkElement networkElem, ref List<EcodialParameterGroup> parameterGroups)
        {
            // For every group id the element requires, all component types of that group are
            // scanned and their mappings turned into parameters. Groups that end up empty are left
            // out. The method returns true on every path that does not throw.
            if (networkElem == null || parameterGroups == null)
            {
                throw new ArgumentNullException("param is null");
            }
            if (Mapping == null)
            {
                throw new InvalidOperationException("Parameter definitions is null");
            }
            var requiredGroupIds = networkElem.ParameterGroupIds;
            foreach (var requiredGroupId in requiredGroupIds)
            {
                var group = new EcodialParameterGroup(requiredGroupId);
                var subGroupIds = EcodialParameterGroup.ComponentTypesByGroup(group.GroupId);
                foreach (var subId in subGroupIds)
                {
                    var maps = FindParameterMappings(networkElem, group.GroupId, (int)subId.Id);

                    foreach (var map in maps)
                    {
                        var eReference = Mapping.ParameterDefs.DefinitionById(map.SourceDef).FirstOrDefault() as EcodialParameterReference;
                        EcodialParameter ep = CreateParameter(group.GroupId, map, networkElem);
                        if (ep != null)
                        {
                            // Relay setup and the load-type default act on the same object that
                            // was just added, so the group sees both changes.
                            CheckParameterRelationShips(ep);
                            group.Parameters.Add(ep);
                            if (ep.Name.Equals("MC_LoadComponentType"))
                            {
                                InitLoadTypeParamValue(eReference, ref ep);
                            }
                        }
                    }
                }
                if (group.Parameters.Count > 0)
                {
                    parameterGroups.Add(group);
                }

            }
            return true;
        }

        #endregion
    }
}
