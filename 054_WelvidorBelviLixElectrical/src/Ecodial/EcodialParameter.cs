namespace Welvidor.BelviLix.Electrical.Ecodial
{
    using Autodesk.Revit.DB;
    using QuateZo;
    using Welvidor.BelviLix.Common.Data.Parameters;
    using Welvidor.BelviLix.Common.Data.Serialization;
    using Welvidor.RevitAPI.Element;
    using Welvidor.RevitAPI.Unit;
    using Welvidor.RevitAPI.Unit.ForgeSupport;
    using Welvidor.RevitCommonUtils;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    #region EcodialParameter

    /// <summary>
    /// EcodialParameter class is a wrapper of EcodialParameterReference class which is a JSON serializable class.
    /// EcodialParameterReference is a serialization of single parameter from a file.  EcodialParameter adds some
    /// more metadata for the parameter and a potential reference to the corresponding Revit parameter. Moreover the
    /// actual current value of the parameter is kept in this class.
    ///
    /// NOTE! Some ForgeTypeIds (UnitType, EcodialUnit, UIUnit) can be null because it is valid value
    /// for ForgeTypeId and indicates to a combo item that is "empty/unspecified" unit.
    /// </summary>
    public class EcodialParameter : IComparable
    {
        /// <summary>
        /// The wrapped reference is changed in place by InitEcodialReference and SetValueList, so
        /// every holder of the same reference sees those changes.
        /// </summary>
        private EcodialParameterReference ecodialReference;
        /// <summary>
        /// Starts at None and is resolved once, lazily, in the StorageType getter.
        /// </summary>
        private StorageType storageType;

        private string internalValue;
        private string defaultValueOverride;

        /// <summary>
        /// paramCat is either a ComponentTypeId or, when it is not defined in that enum, a
        /// ProjectParameterCategoryId. Throws if applicable, ecodialRef or revitRef is null.
        /// </summary>
        public EcodialParameter(
            IEcodialParameterApplicable applicable,
            EcodialParameterReference ecodialRef,
            ParameterReference revitRef,
            EcodialParameterGroupId groupId,
            int paramCat)
        {
            if (applicable == null || ecodialRef == null || revitRef == null)
            {
                throw new ArgumentNullException("Parameter reference is null");
            }

            this.Target = applicable;
            // The converter is set before InitEcodialReference and DefaultValue run, because
            // ValueList and the default value depend on it.
            this.IternalValueConverter = new Func<string, object>(DefaultValueConverterFunc);

            this.ecodialReference = ecodialRef;
            this.RevitReference = revitRef;
            this.GroupId = groupId;
            this.IsReadOnly = ecodialRef.ReadOnly;
            this.OperationStatus = ParameterOperationStatus.Success;

            if (Enum.IsDefined(typeof(ComponentTypeId), paramCat))
            {
                this.ComponentType = new EcodialComponentType((ComponentTypeId)paramCat);
                this.ProjectCategoryId = ProjectParameterCategoryId.Undefined;
            }
            else
            {
                // ComponentType stays null for project parameters, and StorageId depends on that.
                this.ProjectCategoryId = (ProjectParameterCategoryId)paramCat;
            }

            // Must run before the value is set: it fills the value lists and the default value
            // that DefaultValue reads just below.
            this.InitEcodialReference(this.ecodialReference);

            this.ParameterType = ForgeTypeIds.INVALID_VALUE;
            if (FParameterType.IsKnownName(ecodialRef.ParameterTypeString))
            {
                this.ParameterType = FParameterType.GetId(ecodialRef.ParameterTypeString);
            }

            this.UnitType = string.IsNullOrEmpty(ecodialRef.UnitTypeString) ? null : ForgeTypes.Get(ecodialRef.UnitTypeString);
            this.EcodialUnit = string.IsNullOrEmpty(ecodialRef.UnitString) ? null : ForgeTypes.Get(ecodialRef.UnitString);
            this.UIUnit = string.IsNullOrEmpty(ecodialRef.UIUnitString) ? null : ForgeTypes.Get(ecodialRef.UIUnitString);

            // Setting Value clears IsDefaulted, so the flag has to be set again after the
            // assignment.
            this.Value = this.DefaultValue;
            this.IsDefaulted = true;

            if (!string.IsNullOrEmpty(ecodialRef.ResourceId))
            {
                // A parameter without a resource id has no UI name and is hidden.
                this.UIName = ElectricalLocalizations.ResourceManager.GetString(ecodialRef.ResourceId);
                this.Hidden = false;
            }
            else
            {
                this.Hidden = true;
            }

            if (!string.IsNullOrEmpty(ecodialRef.GroupId))
            {
                this.GroupName = ElectricalLocalizations.ResourceManager.GetString(ecodialRef.GroupId);
            }
        }

        #region Basic data

        public ParameterOperationStatus OperationStatus { get; set; }

        /// <summary>
        /// Gets the reference to the corresponding Revit parameter.
        /// </summary>
        public ParameterReference RevitReference { get; private set; }

        public EcodialParameter SecondaryParam { get; set; }

        /// <summary>
        /// Gets the UI facing name of the parameter, localized.
        /// </summary>
        public string UIName { get; private set; }

        /// <summary>
        /// Gets a value of UIName parameter setting from ECODIAL/ParameterMap.xml file.
        /// </summary>
        public string EcodialUIName
        {
            get { return this.ecodialReference.UIName; }
        }

        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        public string Name
        {
            get { return this.ecodialReference.Name; }
        }

        /// <summary>
        /// Project parameters are keyed by category and name. All other parameters are keyed by
        /// component type, with Undefined when the type is null.
        /// </summary>
        public string StorageId
        {
            get
            {
                if (this.ProjectCategoryId == ProjectParameterCategoryId.Undefined)
                {
                    return EcodialStorage.BuildStorageId(
                        this.GroupId, this.ComponentType?.Id ?? ComponentTypeId.Undefined, this.Name);
                }
                else
                {
                    return EcodialStorage.BuildStorageId(this.GroupId, this.ProjectCategoryId, this.Name);
                }
            }
        }

        /// <summary>
        /// Gets the name of the group where this parameter belongs to.
        /// </summary>
        public string GroupName { get; private set; }

        /// <summary>
        /// Gets the sort id of the parameter whitinh its group.
        /// Each parameter group has a number of parameters. These parameters are ordered based on this value. There may
        /// exist gaps inside these values. If lowest sort id equals to 1 then highest sort id equals to the number of
        /// parameters in the specific parameter group.
        /// </summary>
        public int SortId
        {
            get { return this.ecodialReference.SortId; }
        }

        /// <summary>
        /// Gets a value indicating whether the current value of the parameter must be validated before save.
        /// If true then the current value of this parameter must not be null nor empty.
        /// By default the value is false.
        /// </summary>
        public bool IsMandatory
        {
            get { return this.ecodialReference.IsMandatory; }
        }

        /// <summary>
        /// Gets the ECODIAL component type where this parameter belongs to.
        /// </summary>
        public EcodialComponentType? ComponentType { get; private set; }

        /// <summary>
        /// Gets the ECODIAL component group where this parameter belongs to.
        /// </summary>
        public EcodialParameterGroupId GroupId { get; private set; }

        public ProjectParameterCategoryId ProjectCategoryId { get; private set; }

        public bool IsProjectParameter
        {
            get { return this.ProjectCategoryId != ProjectParameterCategoryId.Undefined; }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter should be visible in the UI layer.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Returns true if parameter has values that can be given in different units.
        /// </summary>
        public bool HasUIUnits
        {
            get
            {
                // True only when all three units are set and the UI unit differs from the Ecodial
                // unit.
                return this.UnitType != null && this.UIUnit != null &&
                   this.EcodialUnit != null && this.UIUnit.Equals(this.EcodialUnit) == false;
            }
        }

        /// <summary>
        /// Return true if parameter is read-only, or false if value might be changed/edited.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        #endregion Basic data

        #region Values

        /// <summary>
        /// Gets or sets the value of this parameter. The setter will mark the parameter as NOT defaulted.
        ///
        /// Note! The value is unit de-normalized value as it is defined in Revit Forge.
        /// </summary>
        public string Value
        {
            get
            {
                return this.internalValue;
            }

            set
            {
                this.internalValue = value;
                this.IsDefaulted = false;
            }
        }

        /// <summary>
        /// Gets the UI friendly the value of this parameter. The parameter datatype may be Enum or some other type
        /// containing values that are not friendly to the UI layer. Thus this method returns friendly presentations.
        /// </summary>
        public string UIValue
        {
            get
            {
                string uiValue = Value;
                if (this.HasTranslatingValueType)
                {
                    // Translated values are looked up under the key "EcodialParamValue_" followed
                    // by the raw value; a missing resource gives null.
                    uiValue = ElectricalLocalizations.ResourceManager.GetString("EcodialParamValue_" + Value);
                }
                else if (this.storageType == StorageType.ElementId && this.ValueMap != null)
                {
                    // Reads the backing field, so the storage type is only known here once
                    // StorageType has been resolved. An unknown Value throws KeyNotFoundException.
                    uiValue = ValueMap[Value].Item1;
                }

                return uiValue;
            }
        }

        /// <summary>
        /// Gets the default value of this parameter.
        /// <para />Returns from first available:
        /// <para />- the default value of the value defined in the metadata.
        /// <para />- first visible value of the value map.
        /// <para />- type default (zero, string.empty)
        /// </summary>
        public string DefaultValue
        {
            get
            {
                if (this.defaultValueOverride != null)
                {
                    return this.defaultValueOverride;
                }

                if (!string.IsNullOrEmpty(this.ecodialReference.DefaultValue))
                {
                    return this.ecodialReference.DefaultValue;
                }

                if (this.ValueMap != null)
                {
                    // Takes the first key marked visible; this relies on the dictionary keeping
                    // insertion order. Returns null when no entry is visible.
                    return this.ValueMap.Where(value => value.Value.Item2)
                        .ToDictionary(value => value.Key, value => value.Value)
                        .Keys.FirstOrDefault();
                }

                if (this.StorageType == StorageType.Double || this.StorageType == StorageType.Integer)
                {
                    return "0";
                }

                return string.Empty;
            }
        }

        public bool IsDefaulted { get; private set; }

        public string MinValue { get { return this.ecodialReference.MinValue; } }

        public string MaxValue { get { return this.ecodialReference.MaxValue; } }

        /// <summary>
        /// Gets or sets the internal value converter func object.
        /// </summary>
        public System.Func<string, object> IternalValueConverter { get; set; }

        /// <summary>
        /// Gets a value list.
        /// Each item of the list is Tuple of string and Tuple of object and bool.
        /// First string item of the outer tuple is the UI-representation (on hmi).
        /// Second item is the internal value in user-container unit/denormalized form. Say, EMF: mm.
        /// Second item is tuple, it has the value in the second item of the tuple. Say 10 (mm).
        /// Third item is the boolean value: If the parameter is defaulted (IsDefault true), then this defines if the
        /// value can be dismissed with "current" value or not.
        /// </summary>
        public List<Tuple<string, Tuple<object, bool>>> ValueList
        {
            get
            {
                // Explicit value lists take priority; their visibility flag is always true. A
                // converter result that is null or empty falls back to the raw value.
                if (this.ecodialReference.ValueList?.Count > 0)
                {
                    var list = new List<Tuple<string, Tuple<object, bool>>>();

                    foreach (var val in this.ecodialReference.ValueList)
                    {
                        var converted = this.IternalValueConverter(val);
                        if (string.IsNullOrEmpty(converted?.ToString()))
                        {
                            converted = val;
                        }

                        list.Add(System.Tuple.Create(val, System.Tuple.Create(converted, true)));
                    }

                    return list;
                }
                else if (this.StorageType == StorageType.ElementId)
                {
                    var list = new List<Tuple<string, Tuple<object, bool>>>();

                    foreach (var val in this.ValueMap)
                    {
                        list.Add(System.Tuple.Create(val.Key, System.Tuple.Create((object)val.Value.Item1, val.Value.Item2)));
                    }

                    return list;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a value map (enumeration of key-value pairs).
        /// Key is the Ecodial internal value. Value is a tuple which first item is the UI facing localized values and
        /// second item indicates if the value should be visible in the UI or not. For example older format wiring types
        /// have been hidden from the UI layer but these values must be known to the datalayer.
        /// </summary>
        public Dictionary<string, Tuple<string, bool>> ValueMap
        {
            get
            {
                // First check if this is wire type. If it is then we must build the view of wiring types based on UI setting.
                if (this.RevitReference.Id == -1140036)
                {
                    return EcodialParameterManager.Instance.GetWireTypeMap(null);
                }

                // Every entry from the file is marked visible.
                if (this.ecodialReference.ValueMap != null)
                {
                    var valueMap = new Dictionary<string, Tuple<string, bool>>();
                    foreach (var pair in this.ecodialReference.ValueMap)
                    {
                        valueMap.Add(pair.Key, System.Tuple.Create(pair.Value, true));
                    }

                    return valueMap;
                }

                return null;
            }
        }

        public IEnumerable<EcodialParameterRelationship> Relationships
        {
            get
            {
                return this.ecodialReference.Relationships;
            }
        }

        #endregion Values

        #region Supplementary Type/Unit information

        /// <summary>
        /// Gets parameter type ForgeTypeId.
        /// </summary>
        /// <see cref="Autodesk.Revit.DB.ForgeTypeId" />
        public ForgeTypeId ParameterType { get; private set; }

        /// <summary>
        /// Gets unit type ForgeTypeId.
        /// </summary>
        public ForgeTypeId UnitType { get; private set; }

        public ForgeTypeId EcodialUnit { get; private set; }

        /// <summary>
        /// Gets UI unit type ForgeTypeId.
        /// Note that this can be null - ForgeTypeId can be null. For example when unit is NoUnit ('irrelevant' unit).
        /// </summary>
        public ForgeTypeId UIUnit { get; private set; }

        public StorageType StorageType
        {
            get
            {
                // None means not resolved yet: an explicit storage string wins, otherwise the type
                // comes from the parameter type. If parsing fails, the value stays None and this
                // runs again on the next read.
                if (storageType == StorageType.None)
                {
                    if (!string.IsNullOrEmpty(this.ecodialReference.StorageTypeString))
                    {
                        Enum.TryParse(this.ecodialReference.StorageTypeString, out storageType);
                    }
                    else
                    {
                        storageType = CParamDefs.ParameterTypeToStorageType(this.ParameterType);
                    }
                }

                return storageType;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter has values that might be translated or not.
        /// If return true then it is possible that some of the values are not to be handled by ECODIAL
        /// internally but rather be used by other parts in the UI layer. Thus we forward only the index
        /// of selected value to ECODIAL and map the value/index to a translated value or vice-versa.
        /// </summary>
        public bool HasTranslatingValueType
        {
            get
            {
                // Reads the backing field, so this can return true for an ElementId parameter
                // whose storage type has not been resolved yet.
                if (storageType == StorageType.ElementId)
                {
                    return false;
                }

                if ((this.ParameterType == FParameterType.GetId("Text") && this.ecodialReference.ValueList != null) ||
                    this.ValueMap != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the parameter applicable for this parameter such as panel or circuit (a class that implements
        /// the IEcodialParameterApplicable interface).
        /// </summary>
        public IEcodialParameterApplicable Target { get; private set; }

        public EcodialParameterValueRelay ParameterValueRelay { get; set; }

        /// <summary>
        /// Gets a value indicating whether this parameter has a defined value. For example, some boolean parameter
        /// may be unchecked in mass properties dialog and thus the value is not defined. In mass operation this
        /// matters since a string having zero length value does not have value.
        /// </summary>
        public bool IsValueDefined
        {
            get
            {
                // A value of "0", including for a string parameter, counts as undefined, as does
                // "-1" for ElementId storage.
                if (string.IsNullOrEmpty(this.Value) || this.Value.Equals("0") ||
                    (this.StorageType == StorageType.ElementId && this.Value.Equals("-1") /* -1 == Undefined */))
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region Method

        public string RelatedValue(string thisValue, string paramName)
        {
            if (this.ParameterValueRelay == null)
            {
                return null;
            }

            return this.ParameterValueRelay.ValueOf(thisValue, paramName);
        }

        /// <summary>
        /// Checks if the value might be stored in this parameter or not.
        /// </summary>
        public bool IsValueValid(string val)
        {
            // When a value list exists, only exact matches with its UI strings are valid; no
            // number parsing happens.
            if (val == null)
            {
                return false;
            }

            var values = this.ValueList;
            if (values?.Count > 0)
            {
                return values.Any(v => string.Equals(v.Item1, val));
            }

            //
            // handle special cases ...
            //
            if (this.StorageType == StorageType.String)
            {
                return true;
            }

            if (this.StorageType == StorageType.Double)
            {
                // '.' or ',' could be intended as decimal separator so we need to traslate ',' to '.'
                val = val.Replace(",", ".");

                double d = 0;
                if (!double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return false;
                }

                // The range check runs only when a minimum is given, and then the maximum must
                // parse too, or the value is rejected.
                if (!string.IsNullOrEmpty(this.ecodialReference.MinValue))
                {
                    double min = 0, max = 0;
                    var minStr = this.ecodialReference.MinValue.Replace(",", ".");
                    if (!double.TryParse(minStr, NumberStyles.Float, CultureInfo.InvariantCulture, out min))
                    {
                        return false;
                    }

                    var maxStr = this.ecodialReference.MaxValue.Replace(",", ".");
                    if (!double.TryParse(maxStr, NumberStyles.Float, CultureInfo.InvariantCulture, out max))
                    {
                        return false;
                    }

                    if (d < min || d > max)
                    {
                        return false;
                    }
                }

                return true;
            }

            if (this.StorageType == StorageType.Integer || this.StorageType == StorageType.ElementId)
            {
                int i = 0;
                if (!int.TryParse(val, out i))
                {
                    return false;
                }

                if (!string.IsNullOrEmpty(this.ecodialReference.MinValue))
                {
                    int min = 0, max = 0;
                    // Rejects when either bound fails to parse.
                    if (!int.TryParse(this.ecodialReference.MinValue, out min) ||
                        !int.TryParse(this.ecodialReference.MaxValue, out max))
                    {
                        return false;
                    }

                    if (i < min || i > max)
                    {
                        return false;
                    }
                }

                return true;
            }

            // Any other storage type, including None, throws.
            throw new System.InvalidOperationException("Property storage type not supported.");
        }

        /// <summary>
        /// A non-parameter object compares equal. The difference of the sort ids orders the
        /// parameters in ascending order.
        /// </summary>
        public int CompareTo(object obj)
        {
            EcodialParameter ep = obj as EcodialParameter;
            if (ep == null)
            {
                return 0;
            }

            return this.SortId - ep.SortId;
        }

        /// <summary>
        /// Set the default value for this parameter.
        /// </summary>
        public void SetDefaultValue(string val)
        {
            // When not null, this takes precedence over every other default source. It does not
            // change Value.
            this.defaultValueOverride = val;
        }

        public void SetValueList(List<string> values)
        {
            this.ecodialReference.SetValueList(values);
        }

        #endregion Method

        #region Private method

        /// <summary>
        /// Returns the raw value when it is not translated or when no resource exists for it.
        /// </summary>
        private string DefaultValueConverterFunc(string val)
        {
            string converted = null;
            if (this.HasTranslatingValueType)
            {
                converted = ElectricalLocalizations.ResourceManager.GetString("EcodialParamValue_" + val);
            }

            return converted ?? val;
        }

        /// <summary>
        /// Some parameters get their value lists from the manager at run time instead of from the
        /// file; a list that cannot be obtained becomes empty.
        /// </summary>
        private void InitEcodialReference(EcodialParameterReference ecodialRef)
        {
            if (ecodialRef.Name.Equals("MC_InstallationCode", StringComparison.Ordinal))
            {
                List<string> icodes = null;

                // List of installation codes moved to DLL.
                EcodialParameterManager.Instance.InstallationCodeDataProvider.GetInstallationCodes(out icodes);

                if (icodes == null)
                {
                    icodes = new List<string>();
                }

                ecodialRef.SetValueList(icodes);
                // The installation code defaults to the first code, or to an empty string when
                // there are none.
                ecodialRef.DefaultValue = icodes.Count > 0 ? icodes[0] : string.Empty;
            }
            else if (ecodialRef.Name.Equals("InstallationMethodNumber", StringComparison.Ordinal))
            {
                List<string> imeths = null;
                if (!EcodialParameterManager.Instance.GetInstallationCodeMap().GetAllInstallationMethods(out imeths))
                {
                    imeths = new List<string>();
                }

                ecodialRef.SetValueList(imeths);
            }
            else if (ecodialRef.Name.Equals("ReferenceMethod", StringComparison.Ordinal))
            {
                List<string> rmeths = null;
                if (!EcodialParameterManager.Instance.GetInstallationCodeMap().GetAllReferenceMethods(out rmeths))
                {
                    rmeths = new List<string>();
                }

                ecodialRef.SetValueList(rmeths);
            }
        }
        #endregion
    }
    #endregion
}
