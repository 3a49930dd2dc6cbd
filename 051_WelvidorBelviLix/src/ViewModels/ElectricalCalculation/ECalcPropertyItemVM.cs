using System;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Ecodial = Welvidor.BelviLix.Electrical.Ecodial;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
	// ReSharper disable once InconsistentNaming
	internal class ECalcPropertyItemVM : DataGridPropertyItemVM<EcodialParameter>
	{
		private ECalcPropertyItemVM(Ecodial.IEcodialParameterApplicable owner, EcodialParameter ep) : base(ep.UIName, ep)
		{
			OwnerName = owner?.ParameterHostElement(ep)?.Name ?? string.Empty;
			//update enabled by default; disabled in ClearCommand predicate
			Update = true;

			IsVisible = !ep.Hidden;

			InitGroupName(owner, ep);
			Priority = ep.SortId;


			IsNewValueValid = true;
			ValueListFilter = null;
			IsClearValueAllowed = true;

			if (ep.OperationStatus != Ecodial.ParameterOperationStatus.Success)
			{
				StatusNotification = Ecodial.EcodialParameterManager.ParameterOperationFailureText(ep.OperationStatus);
			}

			ClearCommand = new RelayCommand(
				// ReSharper disable once UnusedParameter.Local
				o =>
				{
					InitNewValue();
					Update = true;
				},
				// ReSharper disable once UnusedParameter.Local
				o => HasValueChanged && !updateForced);
		}

		/// <summary>
		/// Name of the element that owns the parameter.
		/// </summary>
		public string OwnerName
		{
			get { return PropertyValue(() => OwnerName); }
			set { SetPropertyValue(() => OwnerName, value); }
		}

		public string NewInternalValue
		{
			get
			{
				var newIntVal = NewValue;

				if (Attachment.HasUIUnits)
				{
					// The UI-unit value is converted in place to the electrical engine's unit;
					// newIntVal serves as both source and ref target.
					CRevUnitUtils.convertValue(Attachment.UIUnit, newIntVal, Attachment.EcodialUnit, ref newIntVal);
					return newIntVal;
				}

				// This is a list in the UI so we need to get the operable value not the UI-value 
				if (ValueList?.Count > 0)
				{
					// For list parameters NewValue holds the display item (Item2.Item1), so this
					// maps it back to its key (Item1); no match gives an empty string rather than
					// null.
					var key = ValueList
						.Cast<Tuple<string, Tuple<object, bool>>>()
						.Where(val => string.Equals(val.Item2.Item1.ToString(), newIntVal))
						.FirstOrDefault()
						?.Item1;

					return key ?? string.Empty;
				}

				if (Attachment.ParameterType == FParameterType.GetId("YesNo"))
				{
					// Yes/No parameters store "1"/"0" as the first item of each ValueMap entry;
					// the key of the matching entry is returned, or null when none matches.
					var boolVal = BoolEdit ? "1" : "0";
					var val = Attachment.ValueMap
						.Where(x => x.Value.Item1.Equals(boolVal)).Select(x => x.Key)
						.FirstOrDefault();
					return val;
				}

				return newIntVal;
			}
		}

		/// <summary>
		/// New parameter value.
		/// </summary>
		public string NewValue
		{
			get
			{
				if (!newInitialized)
				{
					InitNewValue();
				}

				return PropertyValue(() => NewValue);
			}
			private set
			{
				SetPropertyValue(() => NewValue, value);
			}
		}

		public object PropertyInfo
		{
			get
			{
				return new
				{
					ecodialUIName = Attachment.EcodialUIName,
					revitName = Attachment.Target?.RevitParameterBased(Attachment) == true ?
						Attachment.RevitReference.Name :
						string.Empty,
					unit = Attachment.UnitType != null ? LabelUtils.GetLabelForSpec(Attachment.UnitType) : string.Empty
				};
			}
		}

		/// <summary>
		/// Determines if the changed value is updated to Revit.
		/// </summary>
		public bool Update
		{
			get
			{
				if (!HasValueChanged)
				{
					//no changes anyway
					return false;
				}

				if (!IsNewValueValid)
				{
					//new value cannot be updates because not valid
					return false;
				}

				// Update is stored under the IsActive property; the stored flag only counts once
				// there is a valid, changed value.
				return PropertyValue(() => IsActive);
			}
			set
			{
				SetPropertyValue(() => IsActive, value);
			}
		}

		public bool IsNewValueValid
		{
			get { return PropertyValue(() => IsNewValueValid); }
			private set
			{
				SetPropertyValue(() => IsNewValueValid, value);
				NotifyPropertyChanged(() => Update); // because new value validation effects to update state
			}
		}

		public RelayCommand ClearCommand { get; private set; }

		#region Edit
		public bool IsClearValueAllowed
		{
			get { return PropertyValue(() => IsClearValueAllowed); }
			set { SetPropertyValue(() => IsClearValueAllowed, value); }
		}

		public string StatusNotification
		{
			get { return PropertyValue(() => StatusNotification); }
			set { SetPropertyValue(() => StatusNotification, value); }
		}

		/// <summary>
		/// Datagrid ComboBox (edit) binds to this. 
		/// "ValueList" is given to datagrid as ItemSource which can not be changed. Because of this filtering is done using this in wrapper.
		/// filter on wrapper creation by setting "ValueListFilter".
		/// </summary>
		public ListCollectionView ListItemsView
		{
			get { return PropertyValue(() => ListItemsView); }
			protected set { SetPropertyValue(() => ListItemsView, value); }
		}
		#endregion

		#region Populatable from outside
		public override string Value
		{
			get
			{
				if (!valueInitialized)
				{
					InitValue();
				}

				return base.Value;
			}
		}

		public List<string> ValueListFilter { get; set; }
		public List<Tuple<string, Tuple<object, bool>>> ValueList
		{
			get
			{
				if (Attachment.ValueList == null)
				{
					return null;
				}

				// Only entries whose Item2.Item2 flag is true are offered; ValueListFilter then
				// narrows them by key, and an empty or null filter keeps all.
				var parameters = ((List<Tuple<string, Tuple<object, bool>>>)
					@Attachment.ValueList)
					.Where(item => item.Item2.Item2)
					.ToList();

				if (ValueListFilter?.Count > 0)
				{
					return parameters
					.Where(item => ValueListFilter.Contains(item.Item1))
					.ToList();
				}
				else
				{
					return parameters;
				}
			}
		}
		#endregion

		#region static methods

		public static ECalcPropertyItemVM Create(EcodialParameter epar, int groupId)
		{
			return new ECalcPropertyItemVM(null, epar) { Role = groupId };
		}

		public static ECalcPropertyItemVM Create(Ecodial.IEcodialParameterApplicable owner, EcodialParameter epar, int groupId)
		{
			return new ECalcPropertyItemVM(owner, epar) { Role = groupId };
		}
		#endregion

		public void InitValue()
		{
			InitUnits();
			var val = string.Empty;
			ConverToUIValue(Attachment.Value, out val);

			valueInitialized = true;
			// valueInitialized is set before assigning Value so a getter reached during the
			// assignment does not call InitValue again.
			Value = val;

			if (Attachment.StorageType == StorageType.Integer && Attachment.ParameterType == FParameterType.GetId("YesNo"))
			{
				// An empty stored value is read as "0", i.e. No.
				var intVal = !string.IsNullOrEmpty(Attachment.Value) ? Attachment.ValueMap[Attachment.Value].Item1 : "0";
				ValueBool = string.Equals("1", intVal);
			}
			else if(Attachment.StorageType == StorageType.Double)
			{
				// Commas are turned into dots so a value formatted with a comma decimal separator
				// still parses under the invariant culture, e.g. "2,5" becomes 2.5; a failed parse
				// leaves ValueDouble unchanged.
				val = val.Replace(",", ".");
				var valDouble = 0.0;

				if (Double.TryParse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out valDouble))
				{
					ValueDouble = valDouble;
				}
			}

			if (!editInitialized)
			{
				InitEdit();
			}
		}

		public void InitNewValue()
		{
			if (!valueInitialized)
			{
				InitValue();
			}

			try
			{
				newInitialized = true;
				// While selfChange is true, the value-changed handlers, NotifyDataOverrides and
				// UpdateValueChangedStatus all return at once, so initialising editors sends no
				// override messages and marks nothing changed.
				selfChange = true;
				// Raising HasValueChanged first, with selfChange set, keeps the editor setters
				// below from counting the reload as a user edit; selfChange is cleared in finally
				// even on an early return.
				HasValueChanged = false; // prevents setting new value self value.
				IsNewValueValid = true;
				updateForced = false;

				// If property is not editable then set new value to equal to current value here.
				if (IsReadOnly)
				{
					return;
				}

				// HUOM: All IsReadonly must be passed because if original property is write true/false and it conflicts wrapper bool(sce property), field is shown read only.
				if (ListItemsView != null)
				{
					// The ElementId branch assigns NewValue itself, so this flag stops the later
					// NewValue = selectedItem?.Text1 from overwriting it with null.
					var newVal = false; // true when old value must set as new value. this is because ListItemsView.CurrentItem returns null after MoveCurrentTo(..)
					var selectedItem = ListItemsView.Cast<SimpleItemVM>().Where(item => string.Equals(Value, item.Text1)).FirstOrDefault();
					if (selectedItem == null)
					{
						if (Attachment.StorageType == StorageType.ElementId)
						{
							//this should be resolved, not a text based
							//using a straight linq query instead of ECalcUtils because it has side effect of rebuilding the relevant list
							NewValue = ((List<Tuple<string, Tuple<object, bool>>>)Attachment.ValueList)
								.Cast<Tuple<string, Tuple<object, bool>>>()
								.Where(item => string.Equals(Value, item.Item2.Item1.ToString()))
								.Select(item => item.Item2.Item1.ToString())
								.FirstOrDefault();

							newVal = true;
						}
						else
						{
							// When the current value is not in the list, the parameter's
							// DefaultValue is selected instead, and because that differs from the
							// stored value the row is marked as changed.
							selectedItem = ListItemsView.Cast<SimpleItemVM>()
								.Where(item => string.Equals(Attachment.DefaultValue, item.Text1))
								.FirstOrDefault();

							if (selectedItem != null)
							{
								// This is the one path where InitNewValue leaves HasValueChanged
								// true, so the default is offered as a pending update.
								HasValueChanged = true;
							}
						}
					}

					ListItemsView.MoveCurrentTo(selectedItem);

					if (!newVal)
					{
						NewValue = selectedItem?.Text1;
					}
				}
				else
				{
					if (DoubleEdit != null)
					{
						DoubleEdit.ValueString = Value;
					}
					else if (IntEdit != null)
					{
						IntEdit.ValueString = Value;
					}
					else if (StringEdit != null)
					{
						StringEdit.ValueString = Value;
					}
					else // Bool
					{
						var boolVal = !string.IsNullOrEmpty(Attachment.Value) ? Attachment.ValueMap[Attachment.Value].Item1 : "0";
						BoolEdit = !string.Equals("0", boolVal);
					}

					NewValue = Value;
				}
			}
			finally
			{
				selfChange = false;
			}
		}

		/// <summary>
		/// New value equal to previous value is not initalized (i.e. no update) unless this membe is used.
		/// Only synchronizing ValueList is optional.
		/// </summary>
		public void ForceUpdate()
		{
			if (!newInitialized)
			{
				InitNewValue();
			}

			// updateForced makes UpdateValueChangedStatus return early, so a later edit equal to
			// the current value cannot clear HasValueChanged; it also disables ClearCommand.
			updateForced = true;
			HasValueChanged = true;
		}

		/// <summary>
		/// Sets new value to Prop and wrapper propers.
		/// </summary>
		/// <param name="newVal"></param>
		public void SetNewValue(string newVal)
		{
			if (ListItemsView != null)
			{
				// val must be the out value
				var vals = ((List<Tuple<string, Tuple<object, bool>>>)Attachment.ValueList)
					.Where(val => string.Equals(val.Item1, newVal))
					.Select(val => val.Item2.Item1);

				// Incoming list values are keys; they are swapped for their display value, or kept
				// as is when no key matches.
				newVal = vals.FirstOrDefault()?.ToString() ?? newVal;
			}

			var uiVal = string.Empty;
			// For unit parameters a value that is empty or not numeric makes the conversion fail
			// and the call does nothing.
			if (ConverToUIValue(newVal, out uiVal))
			{
				if (IsReadOnly)
				{
					SetNewValueInternal(uiVal);
				}
				else
				{
					if (ListItemsView != null)
					{
						// List items of unit parameters hold UI-unit texts, so the engine value is
						// converted the same way before matching.
						var itemText = newVal;
						var convertedText = string.Empty;
						if (Attachment.HasUIUnits && CRevUnitUtils.convertValue(Attachment.EcodialUnit, newVal, Attachment.UIUnit, ref convertedText))
						{
							itemText = convertedText;
						}

						var list = ListItemsView.Cast<SimpleItemVM>()
										.Where(item => string.Equals(itemText, item.Text1));

						ListItemsView.MoveCurrentTo(list.FirstOrDefault());
						ListItemsView.Refresh();
					}
					else if (DoubleEdit != null)
					{
						DoubleEdit.ValueString = uiVal;
					}
					else if (IntEdit != null)
					{
						IntEdit.ValueString = uiVal;
					}
					else if (StringEdit != null)
					{
						StringEdit.ValueString = uiVal;
					}
					else // Bool
					{
						// Bool editors are set through SetPropertyValue on BoolEdit directly.
						var value = !string.IsNullOrEmpty(newVal) ? Attachment.ValueMap[newVal].Item1 : "0";
						SetPropertyValue(() => BoolEdit, !string.Equals("0", value));
					}
				}
			}
		}

		/// <summary>
		/// Datagrid edit (editor) accessor
		/// </summary>
		/// <returns></returns>
		public override void InitEdit()
		{
			// Order matters: unit parameters win over read-only, and read-only wins over list, so
			// a read-only unit parameter still gets a unit editor.
			if (Attachment.HasUIUnits)
			{
				InitUnitEdit();
			}
			else if (Attachment.IsReadOnly)
			{
				EditType = DataGridCellEditType.TextBlock;
				IsReadOnly = true;
			}
			else if (ValueList?.Count > 0)
			{
				InitValueListEdit();
			}
			else if (Attachment.StorageType == StorageType.Double)
			{
				EditType = DataGridCellEditType.Double;
				DoubleEdit = new InputFieldVM<double>(CRevString.localStr(60942, "Invalid format"));
				DoubleEdit.ValueString = NewValue ?? string.Empty;
				DoubleEdit.ValueChanged += OnDoubleEditOnValueChanged;

				SetMinMaxValidation(DoubleEdit);
			}
			else if (Attachment.StorageType == StorageType.Integer)
			{
				InitIntegerEdit();
			}
			else if (Attachment.StorageType == StorageType.String || Attachment.StorageType == StorageType.ElementId)
			{
				EditType = DataGridCellEditType.Text;
				StringEdit = new InputFieldVM<string>(String.Empty);
				StringEdit.ValueString = NewValue ?? string.Empty;
				StringEdit.ValueChanged += OnStringEditOnValueChanged;
			}
			else
			{
				// Any other storage type leaves editInitialized false.
				throw new InvalidOperationException("Unsupported property data type");
			}

			editInitialized = true;
		}

		/// <summary>
		/// Resets property value to current value read from electrical engine.
		/// </summary>
		/// <param name="force"></param>
		public void Reset(bool force)
		{
			var newProp = Attachment.OperationStatus == Ecodial.ParameterOperationStatus.Success;
			// The value is only reloaded when the engine call succeeded or the caller forces it;
			// the failure text is set either way.
			if (force || newProp)
			{
				InitValue();
				InitNewValue();
			}

			Update = true;
			StatusNotification = newProp ? string.Empty : Ecodial.EcodialParameterManager.ParameterOperationFailureText(Attachment.OperationStatus);
		}

		protected override void BoolValueChanged()
		{
			base.BoolValueChanged();

			var boolVal = BoolEdit ? "1" : "0";
			var newVal = Attachment.ValueMap.Where(x => x.Value.Item1.Equals(boolVal)).Select(x => x.Key).FirstOrDefault();

			if (string.IsNullOrEmpty(newVal))
			{
				newVal = Attachment.ValueMap.Keys.FirstOrDefault();
			}

			var value = string.Empty;
			ConverToUIValue(newVal, out value);
			SetNewValueInternal(value);
		}

		protected override string OnValidate(string propertyName)
		{
			if (HasValueChanged && string.Equals(propertyName, "NewValue"))
			{
				var message = string.Empty;
				// Validation only runs for NewValue once it differs from Value, so an unchanged
				// value never becomes invalid.
				IsNewValueValid = ValidateInput(out message);
				NotifyPropertyChanged(() => Update); // because new value validation effects to update state

				return message;
			}

			return base.OnValidate(propertyName);
		}

		/// <summary>
		/// Looks up in unit dictionaries and convert to ui value if the value is found.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="uiValue"></param>
		/// <returns></returns>
		private bool ConverToUIValue(string value, out string uiValue)
		{
			var prop = Attachment;
			uiValue = string.Empty;
			// Unit conversion applies only after InitUnits has built customUnits, which needs a
			// modifiable spec.
			if (customUnits != null && prop.UnitType != null && prop.UIUnit != null)
			{
				var valueDouble = 0.0;
				if (!string.IsNullOrEmpty(value) &&
					RevitCommonUtils.StaticUtils.StringToDouble(value, ref valueDouble))
				{
					var convert = new CRevUnitValueConverter(prop.UnitType, prop.EcodialUnit, valueDouble, customUnits)
					{
						useOnlySupportedUnit = false
					};

					uiValue = convert?.uiValueStr;

					return true;
				}

				return false;
			}
			else if (prop.StorageType == StorageType.ElementId)
			{
				// ElementId values are shown by the first item of their ValueMap entry; a value
				// missing from ValueMap makes the indexer throw.
				uiValue = prop.ValueMap[value].Item1;
			}
			else if (prop.HasTranslatingValueType)
			{
				uiValue = prop.IternalValueConverter(value)?.ToString() ?? string.Empty;
			}
			else
			{
				uiValue = value ?? string.Empty;
			}

			return true;
		}

		private void InitIntegerEdit()
		{
			if (Attachment.ParameterType == FParameterType.GetId("YesNo"))
			{
				var val = !string.IsNullOrEmpty(NewValue) ? Attachment.ValueMap[NewValue].Item1 : "0";
				EditType = DataGridCellEditType.Bool;
				SetPropertyValue(() => BoolEdit, !string.Equals("0", val));
			}
			else
			{
				EditType = DataGridCellEditType.Integer;
				IntEdit = new InputFieldVM<int>(CRevString.localStr(60942, "Invalid format"));
				IntEdit.ValueString = NewValue ?? string.Empty;
				IntEdit.ValueChanged += OnIntEditOnValueChanged;
			}
		}

		/// <summary>
		/// Inits combo box edit.
		/// Datagrid supports comboboxes through direct bound to DataGridComboBoxColumn. It supports only with text values.
		/// DataGridTemplateColumn must be used for comboboxes which needs to be bound to more complex "key" valued unit items.
		/// Datagrid's itemssource is bind to ValueList but its binding cannot be set in python
		/// </summary>
		private void InitValueListEdit()
		{
			EditType = DataGridCellEditType.Combo;
			var tmpStr = string.Empty;
			if (Attachment.HasUIUnits)
			{
				// Entries whose unit conversion fails are left out of the list.
				var converted = from val in ValueList
								where CRevUnitUtils.convertValue(Attachment.EcodialUnit, val.Item2.Item1.ToString(), Attachment.UIUnit, ref tmpStr)
								select new SimpleItemVM(tmpStr);

				ListItemsView = new ListCollectionView(converted.ToList());
			}
			else
			{
				var converted = ValueList.Select(val =>
				{
					long id = -1;
					// A key that is not a number gives an item id of -1.
					long.TryParse(val.Item1, out id);
					return new SimpleItemVM(val.Item2.Item1.ToString(), id) { Model = val.Item2.Item1 };
				});

				ListItemsView = new ListCollectionView(converted.ToList());
			}
			ListItemsView.CustomSort = new CRevSimpleItemByText1Comparer();

			var selectedItem = ListItemsView.Cast<SimpleItemVM>().Where(item => string.Equals(Value, item.Text1)).FirstOrDefault();
			if (selectedItem != null)
			{
				ListItemsView.MoveCurrentTo(selectedItem);
			}

			ListItemsView.CurrentChanged += (sender, args) =>
			{
				// Selecting an item records it as the new value and, unless selfChange is set,
				// tells related parameters.
				SetNewValueInternal(ListItemsView.CurrentItem as SimpleItemVM);
			};
		}
		private void InitUnitEdit()
		{
			if (ValueList?.Count() > 0)
			{
				InitValueListEdit();
				return;
			}

			EditType = DataGridCellEditType.Double;

			DoubleEdit = new CRevInputFieldWithUnitVM(CRevString.localStr(60942, "Invalid format"), customUnits, Attachment.UnitType, Attachment.UIUnit) { useOnlySupportedUnits = false };
			DoubleEdit.ValueString = NewValue ?? string.Empty;
			DoubleEdit.ValueChanged += (sender, args) =>
			{
				var newUnit = string.Empty;
				CRevUnitUtils.getUnitLabel(Attachment.UIUnit, ref newUnit);

				SetNewValueInternal(DoubleEdit.ValueString);
			};

			SetMinMaxValidation(DoubleEdit);
		}

		private void InitUnits()
		{
			if (Attachment.UnitType != null &&
				Attachment.UIUnit != null &&
				Units.IsModifiableSpec(Attachment.UnitType)
			)
			{
				customUnits = new Units(UnitSystem.Metric);
				var fo = new FormatOptions(customUnits.GetFormatOptions(Attachment.UnitType));

				fo.SetUnitTypeId(Attachment.UIUnit);
				// Accuracy examples: 0.1 shows 2.5 mm² or 12.3 kVA, 0.01 shows 16.25 A; other
				// units keep the metric default.
				if (Attachment.UIUnit == UnitTypeId.SquareMillimeters || (Attachment.UIUnit == UnitTypeId.KilovoltAmperes && Attachment.UnitType == SpecTypeId.ElectricalPower))
				{
					fo.Accuracy = 0.1;
				}
				else if (Attachment.UIUnit == UnitTypeId.Amperes)
				{
					fo.Accuracy = 0.01;
				}

				customUnits.SetFormatOptions(Attachment.UnitType, fo);
			}

			var label = string.Empty;
			if (CRevUnitUtils.getUnitLabel(Attachment.UIUnit, ref label))
			{
				UnitLabel = label;
			}
		}

		private void InitGroupName(Ecodial.IEcodialParameterApplicable epan, EcodialParameter ep)
		{
			GroupName = ep.GroupName;
		}

		private void SetNewValueInternal(SimpleItemVM newValItem)
		{
			SetNewValueInternal(newValItem?.ToString());
			NotifyDataOverrides(newValItem);
		}

		private void SetNewValueInternal(string newVal)
		{
			NewValue = newVal;
			UpdateValueChangedStatus();
		}

		private void NotifyDataOverrides(SimpleItemVM newValItem)
		{
			if (selfChange)
			{
				return;
			}

			// Since the Exclusion has the same behaviour as data override when user changes the value
			if (Attachment.Relationships?.Any() == true)
			{
				// Exclusion relationships are announced the same way as data overrides and
				// PPUpdate ones, one message per relationship.
				foreach (var relationship in Attachment.Relationships.Where(r => r.IsDataOverride || r.Type == RelationshipType.PPUpdate || r.Type == RelationshipType.Exclusion))
				{
					Messenger.Default.Send<GenericMessage<Tuple<SimpleItemVM, EcodialParameterRelationship>>>(new GenericMessage<Tuple<SimpleItemVM, EcodialParameterRelationship>>(this,
						Tuple.Create<SimpleItemVM, EcodialParameterRelationship>(newValItem, relationship)));
				}
			}
		}

		#region Update new value
		private void OnDoubleEditOnValueChanged(object sender, EventArgs args)
		{
			if (selfChange)
			{
				return;
			}

			SetNewValueInternal(DoubleEdit.ValueString);
		}

		private void OnIntEditOnValueChanged(object sender, EventArgs args)
		{
			if (selfChange)
			{
				return;
			}

			SetNewValueInternal(IntEdit.ValueString);
		}

		private void OnStringEditOnValueChanged(object sender, EventArgs args)
		{
			if (selfChange)
			{
				return;
			}

			SetNewValueInternal(StringEdit.ValueString);
		}
		#endregion

		/// <summary>
		/// Valued which is used by convert methods is the current value of "UI- value". Thus this method
		/// Validation is outermost thing to be called during operation.
		/// </summary>
		private void UpdateValueChangedStatus()
		{
			if (selfChange || updateForced)
			{
				return;
			}

			// String field is the only one whose value can be empty.
			if (!string.IsNullOrEmpty(NewValue) || (IsReadOnly && NewValue != null)) // Read only due to checkbox which is enforced read only has new value to be checked.
			{
				HasValueChanged = !string.Equals(NewValue, Value);
			}
			else if (StringEdit != null)
			{
				HasValueChanged = !string.IsNullOrEmpty(Value);
			}

			NotifyPropertyChanged(() => Update); // because has value changed affets to update state
		}

		private void SetMinMaxValidation(InputFieldVM<double> inputField)
		{
			double maxDouble = 0;
			double minDouble = 0;

			// Equal minimum and maximum strings, including both null, mean no range check.
			if (string.Equals(Attachment.MinValue, Attachment.MaxValue))
			{
				return;
			}

			if (double.TryParse(Attachment.MinValue, out minDouble) && double.TryParse(Attachment.MaxValue, out maxDouble))
			{
				// Limits come in the engine's unit and are converted to the UI unit the user types
				// in.
				if (Attachment.HasUIUnits && Units.IsModifiableSpec(Attachment.UnitType))
				{
					minDouble = UnitUtils.Convert(minDouble, Attachment.EcodialUnit, Attachment.UIUnit);
					maxDouble = UnitUtils.Convert(maxDouble, Attachment.EcodialUnit, Attachment.UIUnit);
				}
				inputField.ValidationRule = new MinMaxValidationRule(minDouble, maxDouble);
			}
		}

		#region data
		private bool selfChange;
		private bool updateForced;
		private Units customUnits;

		private bool valueInitialized;
		private bool editInitialized;
		private bool newInitialized;
		#endregion
	}
}
