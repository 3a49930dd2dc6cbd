/*
 * Models one Revit view's settings as an editable row, with each setting held in a SimpleItemData
 * wrapper. A change made through a setter is reported as an edit status, passed to the
 * UpdateChildParameters or UpdateChildViewTemplate callbacks, and handed to MessageHandle as a
 * MultipleRowUpdate callback that copies the value into other rows while this row is selected.
 * ParamValues records whether each setting may be edited: the constructor seeds it with true,
 * RegisterUpdateStatus lowers flags for read-only view parameters, and
 * UpdateViewTemplateRelatedParameter sets them from the chosen template. SaveDefaultValue must run
 * before IsChanged and IsExistEdited report anything, because both compare against the snapshot it
 * takes. DuplicateTo clones a row through JSON, and UpdateParameterToRevit writes tagged values
 * back to CView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using BelviLix.Plugins.Features1.UI.Models;
using NorroVan.Models;
using NorroVan.Utils;
using Newtonsoft.Json;

namespace NorroVan.ViewModels.ViewManager
{
	/// <summary>
	/// Settable item properties mostly share one setter pattern. The setter returns early when the
	/// new value names the same element or number as the current one, then stores it, raises
	/// notification and edit status, and broadcasts. That early return is what ends the chain when
	/// peer rows relay the same value back to this one.
	/// </summary>
	public class ViewManagerBaseModel : NotifyPropertyChanged
	{
		/// <summary>
		/// Snapshot of property values keyed by property name and filled by SaveDefaultValue. It
		/// stays empty until then, so IsChanged and IsExistEdited report no edits before that call.
		/// </summary>
		private readonly Dictionary<string, object> propertyValues;

		private SimpleItemData<string> name;

		private string dependency;

		private SimpleItemData<Level> associatedLevel;

		private SimpleItemData<ViewFamilyType> floorPlanTypeSelected;

		private SimpleItemData<View> viewTemplateSelected;

		private SimpleItemData<Element> scopeBoxSelected;

		private SimpleItemData<string> titleOnSheet;

		private string sheetName;

		/// <summary>
		/// Per-property edit flags. True means the value may be changed and copied to peers through
		/// CanEdit; false means it is fixed, for example by the view template.
		/// </summary>
		private Dictionary<string, bool> paramValues;

		private string sheetNumber;

		private SimpleItemData<int> viewScale;

		private SimpleItemData<int> detailedLevel;

		private SimpleItemData<int> partsVisibility;

		private SimpleItemData<int> discipline;

		private SimpleItemData<Phase> phaseSelected;

		private SimpleItemData<PhaseFilter> phaseFilter;

		/// <summary>
		/// Invoked with this model after most setting changes. The handler is supplied from outside
		/// and is copied to duplicates by DuplicateTo.
		/// </summary>
		public Action<ViewManagerBaseModel> UpdateChildParameters;

		/// <summary>
		/// Invoked with this model after ViewTemplateSelected changes, once the template-driven
		/// flags and values have been applied.
		/// </summary>
		public Action<ViewManagerBaseModel> UpdateChildViewTemplate;

		private bool isEdited;

		private bool isDeleted;

		private bool isSelected;

		private bool isNew;

		private bool isVisible;

		/// <summary>
		/// A new GUID per instance, compared in the broadcast callbacks so that a row does not copy
		/// a value onto itself.
		/// </summary>
		private string id;

		private McExtendInfo extendInfos;

		private bool viewScaleEnabled;

		private bool partsVisibilityEnabled;

		private bool detailedLevelEnabled;

		private bool disciplineEnabled;

		private bool phaseFilterEnabled;

		public ViewManagerBaseModel()
		{
			propertyValues = new Dictionary<string, object>();
			// Created here so that ViewScale is non-null when ReflectParams runs below and
			// therefore gets a ParamValues entry. InitDefalutData then replaces it with a wired
			// item of the same value.
			viewScale = new SimpleItemData<int>(100);
			// Each default is the first entry of its shared list, or null when that list is empty.
			detailedLevel = StaticData.DetailLevel.FirstOrDefault();
			partsVisibility = StaticData.PartVisibility.FirstOrDefault();
			discipline = StaticData.Discipline.FirstOrDefault();
			phaseSelected = StaticData.Phases.FirstOrDefault();
			// Prefers the entry whose filter is marked default, then the entry with no filter,
			// then the first entry. The result is null only if the list is empty.
			phaseFilter = StaticData.PhaseFilters.FirstOrDefault((SimpleItemData<PhaseFilter> t) => t.Data != null && t.Data.IsDefault) ?? StaticData.PhaseFilters.FirstOrDefault((SimpleItemData<PhaseFilter> t) => t.Data == null) ?? StaticData.PhaseFilters.FirstOrDefault();
			isVisible = true;
			id = Guid.NewGuid().ToString();
			extendInfos = new McExtendInfo();
			paramValues = new Dictionary<string, bool>();
			// Seeds a true flag for each attributed property whose type derives directly from
			// SimpleItemData and whose value is non-null at this point. Properties still null
			// here, such as Name or ViewTemplateSelected, get no entry. TitleOnSheet does get one,
			// because its getter falls back to a new empty item.
			ReflectParams(delegate(ViewManagerParameterAttribute s, PropertyInfo p)
			{
				if (s != null)
				{
					ParamValues.Add(p.Name, true);
				}
			});
			InitDefalutData();
		}

		/// <summary>
		/// Gives TitleOnSheet and ViewScale items whose UpdateAssociated handler broadcasts Data
		/// edits to peer rows. The setters of both properties attach the same kind of handler, but
		/// only to incoming items that have none.
		/// </summary>
		private void InitDefalutData()
		{
			titleOnSheet = new SimpleItemData<string>("")
			{
				UpdateAssociated = delegate(SimpleItemData<string> data)
				{
					MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
					{
						// Copies only onto other rows, and only while this row is selected; the
						// check reads this row's IsSelected, not the target's.
						if (model.Id != id && IsSelected)
						{
							model.TitleOnSheet.Data = data?.Data;
						}
					}));
				}
			};
			viewScale = new SimpleItemData<int>(100)
			{
				UpdateAssociated = delegate(SimpleItemData<int> data)
				{
					// Children are notified first; each peer then takes the new scale only when
					// CanEdit allows it for that peer.
					UpdateChildParameters?.Invoke(this);
					MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
					{
						// CanEdit checks this row's selection and the target row's ViewScale flag.
						// A peer whose flag is false, for example because its template controls
						// scale, keeps its own value.
						if (CanEdit("ViewScale", model))
						{
							model.ViewScale.Data = data.Data;
						}
					}));
				}
			};
		}

		/// <summary>
		/// CView is assigned after the parameterless constructor has run. ParamValues therefore
		/// holds only the seeded true flags until RegisterUpdateStatus consults the view's
		/// parameters.
		/// </summary>
		public ViewManagerBaseModel(View view)
			: this()
		{
			CView = view;
		}

		[ViewManagerParameter(BuiltInParameter.VIEW_NAME, ParaName = "Name", IsCanEdit = false, OrderIndex = 1, StyleName = "ViewName", IsCellTemplate = true, CellTemplateStyleName = "ViewNameCellEditingTemplate")]
		public SimpleItemData<string> Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		[ViewManagerParameter(BuiltInParameter.VIEW_DEPENDENCY, IsReadonly = true)]
		public string Dependency
		{
			get
			{
				return dependency;
			}
			set
			{
				dependency = value;
				OnPropertyChanged("Dependency");
			}
		}

		[ViewManagerParameter(BuiltInParameter.PLAN_VIEW_LEVEL, IsReadonly = true)]
		public SimpleItemData<Level> AssociatedLevel
		{
			get
			{
				return associatedLevel;
			}
			set
			{
				associatedLevel = value;
			}
		}

		[ViewManagerParameter(BuiltInParameter.INVALID, ParaName = "LevelElevation", IsReadonly = true)]
		public double LevelElevation
		{
			get
			{
				// Revit stores elevations in feet, and 304.8 converts feet to millimetres, so 10
				// ft gives 3048. With no level, GetValueOrDefault yields 0.
				double? elevation = AssociatedLevel?.Data?.Elevation;
				return elevation.GetValueOrDefault() * 304.8;
			}
		}

		[ViewManagerParameter(BuiltInParameter.ELEM_TYPE_PARAM, IsCanEdit = false, CellTemplateStyleName = "ViewFamily", IsCellTemplate = true)]
		public SimpleItemData<ViewFamilyType> FloorPlanTypeSelected
		{
			get
			{
				return floorPlanTypeSelected;
			}
			set
			{
				// Two items count as equal when both are null, both hold no type, or both hold
				// types with the same ElementId. In those cases nothing is notified or broadcast.
				if (floorPlanTypeSelected == null && value == null)
				{
					return;
				}
				if (floorPlanTypeSelected != null && value != null)
				{
					if (floorPlanTypeSelected.Data == null && value.Data == null)
					{
						return;
					}
					if (floorPlanTypeSelected.Data != null && value.Data != null && floorPlanTypeSelected.Data.Id == value.Data.Id)
					{
						return;
					}
				}
				// Compares nullable ids. A null current item and an incoming item with no type
				// both give null ids, so that assignment is ignored; the change applies only when
				// the ids differ.
				if (!(floorPlanTypeSelected?.Data?.Id == value?.Data?.Id))
				{
					floorPlanTypeSelected = value;
					MessageHandle.Invoke(MessageEnum.UpdateEditStatus, this, IsChanged("FloorPlanTypeSelected"));
					OnPropertyChanged("FloorPlanTypeSelected");
					// FamilyAndType is computed from this property, so its binding is refreshed
					// here too.
					OnPropertyChanged("FamilyAndType");
					MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
					{
						if (model.Id != id && IsSelected)
						{
							model.FloorPlanTypeSelected = value;
						}
					}));
					// If the new type's default template is InvalidElementId, the entry with no
					// template is chosen. Otherwise the matching template entry is chosen, and if
					// the list has none the current template is kept. Assigning
					// ViewTemplateSelected runs that setter's own flag logic and broadcast.
					if (floorPlanTypeSelected?.Data != null)
					{
						ElementId defaultTemplateId = floorPlanTypeSelected.Data.DefaultTemplateId;
						if (defaultTemplateId == ElementId.InvalidElementId)
						{
							ViewTemplateSelected = StaticData.ViewTemplates.FirstOrDefault((SimpleItemData<View> t) => t.Data == null);
						}
						else
						{
							SimpleItemData<View> simpleItemData = StaticData.ViewTemplates.Where((SimpleItemData<View> d) => d.Data?.Id == defaultTemplateId).FirstOrDefault();
							if (simpleItemData != null)
							{
								ViewTemplateSelected = simpleItemData;
							}
						}
						UpdateChildParameters?.Invoke(this);
					}
				}
			}
		}

		[ViewManagerParameter(BuiltInParameter.VIEW_TEMPLATE, CellTemplateStyleName = "ViewTemplate", IsCellTemplate = true)]
		public SimpleItemData<View> ViewTemplateSelected
		{
			get
			{
				return viewTemplateSelected;
			}
			set
			{
				if (viewTemplateSelected == null && value == null)
				{
					return;
				}
				if (viewTemplateSelected != null && value != null)
				{
					if (viewTemplateSelected.Data == null && value.Data == null)
					{
						return;
					}
					if (viewTemplateSelected.Data != null && value.Data != null && viewTemplateSelected.Data.Id == value.Data.Id)
					{
						return;
					}
				}
				// The value is stored first because UpdateViewTemplateRelatedParameter reads it
				// back through model.ViewTemplateSelected. The child callback then sees flags
				// already recomputed from the new template.
				viewTemplateSelected = value;
				MessageHandle.Invoke(MessageEnum.UpdateEditStatus, this, IsChanged("ViewTemplateSelected"));
				OnPropertyChanged("ViewTemplateSelected");
				UpdateViewTemplateRelatedParameter(this);
				UpdateChildViewTemplate?.Invoke(this);
				MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
				{
					if (model.Id != id && IsSelected)
					{
						model.ViewTemplateSelected = value;
					}
				}));
			}
		}

		[ViewManagerParameter(BuiltInParameter.VIEWER_VOLUME_OF_INTEREST_CROP, CellTemplateStyleName = "ScopeBox", IsCellTemplate = true)]
		public SimpleItemData<Element> ScopeBoxSelected
		{
			get
			{
				return scopeBoxSelected;
			}
			set
			{
				if (scopeBoxSelected == null && value == null)
				{
					return;
				}
				if (scopeBoxSelected != null && value != null)
				{
					if (scopeBoxSelected.Data == null && value.Data == null)
					{
						return;
					}
					if (scopeBoxSelected.Data != null && value.Data != null && scopeBoxSelected.Data.Id == value.Data.Id)
					{
						return;
					}
				}
				scopeBoxSelected = value;
				// This broadcast checks only this row's selection, not CanEdit.
				OnPropertyChanged("ScopeBoxSelected");
				MessageHandle.Invoke(MessageEnum.UpdateEditStatus, this, IsChanged("ScopeBoxSelected"));
				MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
				{
					if (model.Id != id && IsSelected)
					{
						model.ScopeBoxSelected = value;
					}
				}));
			}
		}

		[ViewManagerParameter(BuiltInParameter.VIEWPORT_DETAIL_NUMBER, CellTemplateStyleName = "TitleOnSheetCellTemplate", IsCellTemplate = true)]
		[PropertyControl(IsCanCopy = false)]
		public SimpleItemData<string> TitleOnSheet
		{
			get
			{
				// A missing item yields a fresh empty one, so callers never get null; that
				// returned item is not kept in the field.
				return titleOnSheet ?? new SimpleItemData<string>("");
			}
			set
			{
				// An item that already has a handler keeps it instead of being rewired to this
				// row.
				if (value != null && value.UpdateAssociated == null)
				{
					value.UpdateAssociated = delegate(SimpleItemData<string> data)
					{
						MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
						{
							if (model.Id != id && IsSelected)
							{
								model.TitleOnSheet.Data = data?.Data;
							}
						}));
					};
				}
				titleOnSheet = value;
				// No edit-status message is sent for this property.
				OnPropertyChanged("TitleOnSheet");
			}
		}

		[ViewManagerParameter(BuiltInParameter.SHEET_NAME, IsReadonly = true)]
		[JsonIgnore]
		[PropertyControl(IsCanCopy = false)]
		public string SheetName
		{
			get
			{
				return sheetName;
			}
			set
			{
				sheetName = value;
			}
		}

		public Dictionary<string, bool> ParamValues
		{
			get
			{
				return paramValues;
			}
			set
			{
				paramValues = value;
				OnPropertyChanged("ParamValues");
			}
		}

		/// <summary>
		/// Raises the ParamValues notification after the dictionary was changed in place, since
		/// indexer writes raise nothing on their own.
		/// </summary>
		public void UpdateParams()
		{
			OnPropertyChanged("ParamValues");
		}

		[ViewManagerParameter(BuiltInParameter.SHEET_NUMBER, IsReadonly = true)]
		[JsonIgnore]
		[PropertyControl(IsCanCopy = false)]
		public string SheetNumber
		{
			get
			{
				return sheetNumber;
			}
			set
			{
				sheetNumber = value;
			}
		}

		[ViewManagerParameter(BuiltInParameter.VIEW_SCALE, IsCellTemplate = true, CellTemplateStyleName = "ViewScaleCellEditingTemplate")]
		public SimpleItemData<int> ViewScale
		{
			get
			{
				return viewScale;
			}
			set
			{
				viewScale = value;
				OnPropertyChanged("ViewScale");
				// The setter itself neither broadcasts nor reports edit status; those happen only
				// through the handler attached here.
				if (value != null && value.UpdateAssociated == null)
				{
					value.UpdateAssociated = delegate(SimpleItemData<int> data)
					{
						UpdateChildParameters?.Invoke(this);
						MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
						{
							if (CanEdit("ViewScale", model))
							{
								model.ViewScale.Data = data.Data;
							}
						}));
					};
				}
			}
		}

		/// <summary>
		/// Returns true only when this row is selected and the target model holds a true flag for
		/// the property. A missing key gives false. The callers in this class pass propertyName
		/// explicitly.
		/// </summary>
		public bool CanEdit([CallerMemberName] string propertyName = "", ViewManagerBaseModel model = null)
		{
			if (!IsSelected)
			{
				return false;
			}
			if (model.ParamValues?.ContainsKey(propertyName) ?? false)
			{
				return model.ParamValues[propertyName];
			}
			return false;
		}

		[ViewManagerParameter(BuiltInParameter.VIEW_DETAIL_LEVEL, CellTemplateStyleName = "DetailLevel", IsCellTemplate = true)]
		[JsonIgnore]
		public SimpleItemData<int> DetailedLevel
		{
			get
			{
				return detailedLevel;
			}
			set
			{
				if (detailedLevel == null && value == null)
				{
					return;
				}
				// Compares the int Data values. A null incoming item with a non-null current one
				// passes this check and clears the value.
				if (detailedLevel != null && value != null && detailedLevel.Data == value.Data)
				{
					return;
				}
				detailedLevel = value;
				OnPropertyChanged("DetailedLevel");
				MessageHandle.Invoke(MessageEnum.UpdateEditStatus, this, IsChanged("DetailedLevel"));
				UpdateChildParameters?.Invoke(this);
				MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
				{
					// There is no Id check here. When this row is itself offered, the equality
					// test above returns at once.
					if (CanEdit("DetailedLevel", model))
					{
						model.DetailedLevel = value;
					}
				}));
			}
		}

		[ViewManagerParameter(BuiltInParameter.VIEW_PARTS_VISIBILITY, CellTemplateStyleName = "PartsVisibility", IsCellTemplate = true)]
		[JsonIgnore]
		public SimpleItemData<int> PartsVisibility
		{
			get
			{
				return partsVisibility;
			}
			set
			{
				if (partsVisibility != null)
				{
					int data = partsVisibility.Data;
					int? b = value?.Data;
					// Skips only when both items exist and hold the same number. A null current
					// item always accepts. A null incoming item clears the value: with current 1
					// and incoming null, b has no value, so the setter proceeds.
					if (data == b.GetValueOrDefault() && b.HasValue)
					{
						return;
					}
				}
				partsVisibility = value;
				OnPropertyChanged("PartsVisibility");
				MessageHandle.Invoke(MessageEnum.UpdateEditStatus, this, IsChanged("PartsVisibility"));
				UpdateChildParameters?.Invoke(this);
				MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
				{
					if (model.Id != id && IsSelected && CanEdit("PartsVisibility", model))
					{
						model.PartsVisibility = value;
					}
				}));
			}
		}

		[ViewManagerParameter(BuiltInParameter.VIEW_DISCIPLINE, IsCellTemplate = true, CellTemplateStyleName = "Discipline")]
		[JsonIgnore]
		public SimpleItemData<int> Discipline
		{
			get
			{
				return discipline;
			}
			set
			{
				if (discipline != null)
				{
					int data = discipline.Data;
					int? b = value?.Data;
					if (data == b.GetValueOrDefault() && b.HasValue)
					{
						return;
					}
				}
				discipline = value;
				OnPropertyChanged("Discipline");
				MessageHandle.Invoke(MessageEnum.UpdateEditStatus, this, IsChanged("Discipline"));
				UpdateChildParameters?.Invoke(this);
				MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
				{
					if (model.Id != id && IsSelected && CanEdit("Discipline", model))
					{
						model.Discipline = value;
					}
				}));
			}
		}

		[ViewManagerParameter(BuiltInParameter.ELEM_FAMILY_PARAM, IsReadonly = true)]
		public string FamilyName
		{
			get
			{
				return FloorPlanTypeSelected?.Data?.FamilyName;
			}
		}

		[ViewManagerParameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM, IsReadonly = true)]
		public string FamilyAndType
		{
			get
			{
				// With no type selected both parts are null, and the result is just the separator
				// ": ".
				string familyName = FloorPlanTypeSelected?.Data?.FamilyName;
				string separator = ": ";
				string name = FloorPlanTypeSelected?.Data?.Name;
				return familyName + separator + name;
			}
		}

		[ViewManagerParameter(BuiltInParameter.VIEW_PHASE, CellTemplateStyleName = "Phases", IsCellTemplate = true)]
		public SimpleItemData<Phase> PhaseSelected
		{
			get
			{
				return phaseSelected;
			}
			set
			{
				if (phaseSelected == null && value == null)
				{
					return;
				}
				if (phaseSelected != null && value != null)
				{
					// While a phase item is set, an incoming item without a phase is ignored, so
					// the selection cannot be cleared this way. When the current item is null, any
					// value is accepted.
					if (value.Data == null)
					{
						return;
					}
					if (phaseSelected.Data == null && value.Data == null)
					{
						return;
					}
					if (phaseSelected.Data != null && value.Data != null && phaseSelected.Data.Id == value.Data.Id)
					{
						return;
					}
				}
				phaseSelected = value;
				OnPropertyChanged("PhaseSelected");
				MessageHandle.Invoke(MessageEnum.UpdateEditStatus, this, IsChanged("PhaseSelected"));
				UpdateChildParameters?.Invoke(this);
				MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
				{
					if (model.Id != id && IsSelected && CanEdit("PhaseSelected", model))
					{
						model.PhaseSelected = value;
					}
				}));
			}
		}

		[ViewManagerParameter(BuiltInParameter.VIEW_PHASE_FILTER, CellTemplateStyleName = "PhaseFilters", IsCellTemplate = true)]
		public SimpleItemData<PhaseFilter> PhaseFilter
		{
			get
			{
				return phaseFilter;
			}
			set
			{
				if (phaseFilter == null && value == null)
				{
					return;
				}
				if (phaseFilter != null && value != null)
				{
					if (phaseFilter.Data == null && value.Data == null)
					{
						return;
					}
					if (phaseFilter.Data != null && value.Data != null && phaseFilter.Data?.Id == value.Data?.Id)
					{
						return;
					}
				}
				phaseFilter = value;
				OnPropertyChanged("PhaseFilter");
				MessageHandle.Invoke(MessageEnum.UpdateEditStatus, this, IsChanged("PhaseFilter"));
				UpdateChildParameters?.Invoke(this);
				MessageHandle.Invoke(MessageEnum.MultipleRowUpdate, (Delegate)new Action<ViewManagerBaseModel>(delegate(ViewManagerBaseModel model)
				{
					if (model.Id != id && IsSelected && CanEdit("PhaseFilter", model))
					{
						model.PhaseFilter = value;
					}
				}));
			}
		}

		/// <summary>
		/// Hooks each non-null SimpleItemData property so that any status change recomputes
		/// IsEdited across all properties. When CView is set, it also marks a property uneditable
		/// where the view's matching built-in parameter is read-only. Only keys already seeded in
		/// ParamValues are updated, and properties that are null at call time get neither the hook
		/// nor the flag.
		/// </summary>
		public void RegisterUpdateStatus()
		{
			PropertyInfo[] properties = typeof(ViewManagerBaseModel).GetProperties();
			foreach (PropertyInfo propertyInfo in properties)
			{
				if (!(propertyInfo.PropertyType.BaseType == typeof(SimpleItemData)))
				{
					continue;
				}
				SimpleItemData simpleItemData = propertyInfo.GetValue(this) as SimpleItemData;
				if (simpleItemData != null)
				{
					simpleItemData.UpdateStatus = delegate(bool result)
					{
						IsEdited = IsExistEdited();
					};
					ViewManagerParameterAttribute customAttribute = propertyInfo.GetCustomAttribute<ViewManagerParameterAttribute>();
					if (customAttribute != null && CView != null)
					{
						Parameter parameter = CView.get_Parameter(customAttribute.Parameter);
						if (parameter != null && ParamValues.ContainsKey(propertyInfo.Name))
						{
							ParamValues[propertyInfo.Name] = !parameter.IsReadOnly;
						}
					}
				}
			}
		}

		/// <summary>
		/// Calls func with the attribute, which may be null, and the property. It visits each
		/// public property of the base type whose type derives directly from SimpleItemData and
		/// whose current value is non-null. Properties declared only in subclasses are not visited.
		/// </summary>
		public void ReflectParams(Action<ViewManagerParameterAttribute, PropertyInfo> func)
		{
			PropertyInfo[] properties = typeof(ViewManagerBaseModel).GetProperties();
			foreach (PropertyInfo propertyInfo in properties)
			{
				if (!(propertyInfo.PropertyType.BaseType == typeof(SimpleItemData)))
				{
					continue;
				}
				SimpleItemData simpleItemData = propertyInfo.GetValue(this) as SimpleItemData;
				if (simpleItemData != null)
				{
					ViewManagerParameterAttribute customAttribute = propertyInfo.GetCustomAttribute<ViewManagerParameterAttribute>();
					func?.Invoke(customAttribute, propertyInfo);
				}
			}
		}

		public bool IsEdited
		{
			get
			{
				return isEdited;
			}
			set
			{
				isEdited = value;
				OnPropertyChanged("IsEdited");
			}
		}

		public bool IsDeleted
		{
			get
			{
				return isDeleted;
			}
			set
			{
				isDeleted = value;
				OnPropertyChanged("IsDeleted");
			}
		}

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}

		public bool IsNew
		{
			get
			{
				return isNew;
			}
			set
			{
				isNew = value;
				OnPropertyChanged("IsNew");
			}
		}

		public bool IsVisible
		{
			get
			{
				return isVisible;
			}
			set
			{
				isVisible = value;
				OnPropertyChanged("IsVisible");
			}
		}

		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public int ChildrenCount { get; set; }

		public ViewManagerBaseModel OldDuplicateItem { get; set; }

		[JsonIgnore]
		public ViewManagerBaseModel Parent { get; set; }

		public View CView { get; set; }

		public ViewDuplicateOption DuplicateOption { get; set; }

		public McExtendInfo ExtraInfos
		{
			get
			{
				return extendInfos;
			}
			set
			{
				extendInfos = value;
			}
		}

		public bool ViewScaleEnabled
		{
			get
			{
				return viewScaleEnabled;
			}
			set
			{
				viewScaleEnabled = value;
				OnPropertyChanged("ViewScaleEnabled");
			}
		}

		public bool PartsVisibilityEnabled
		{
			get
			{
				return partsVisibilityEnabled;
			}
			set
			{
				partsVisibilityEnabled = value;
				OnPropertyChanged("PartsVisibilityEnabled");
			}
		}

		public bool DetailedLevelEnabled
		{
			get
			{
				return detailedLevelEnabled;
			}
			set
			{
				detailedLevelEnabled = value;
				OnPropertyChanged("DetailedLevelEnabled");
			}
		}

		public bool DisciplineEnabled
		{
			get
			{
				return disciplineEnabled;
			}
			set
			{
				disciplineEnabled = value;
				OnPropertyChanged("DisciplineEnabled");
			}
		}

		public bool PhaseFilterEnabled
		{
			get
			{
				return phaseFilterEnabled;
			}
			set
			{
				phaseFilterEnabled = value;
				OnPropertyChanged("PhaseFilterEnabled");
			}
		}

		/// <summary>
		/// Clones this row by a JSON round trip, then restores by reference what the copy shares
		/// with this row. That covers Element-typed properties such as CView, and SimpleItemData
		/// properties whose Data is null or a Revit Element. The copy records its source in
		/// OldDuplicateItem.
		/// </summary>
		public T DuplicateTo<T>() where T : ViewManagerBaseModel
		{
			string json = JsonHelper.ObjectToJson(this);
			T val = JsonHelper.JsonToObject<T>(json);
			PropertyInfo[] properties = GetType().GetProperties();
			foreach (PropertyInfo propertyInfo in properties)
			{
				if (!propertyInfo.CanWrite || !propertyInfo.CanRead)
				{
					continue;
				}
				if (propertyInfo.PropertyType.IsSubclassOf(typeof(Element)))
				{
					propertyInfo.SetValue(val, propertyInfo.GetValue(this));
				}
				if (propertyInfo.PropertyType.IsSubclassOf(typeof(SimpleItemData)))
				{
					object value = propertyInfo.GetValue(this);
					if (value != null)
					{
						PropertyInfo property = value.GetType().GetProperty("Data");
						if (property != null)
						{
							object value2 = property.GetValue(value);
							// Items holding plain values such as ints or strings are left as
							// deserialized, so the copy has its own instances of them.
							if (value2 == null || value2.GetType().IsSubclassOf(typeof(Element)) || value2.GetType() == typeof(Element))
							{
								propertyInfo.SetValue(val, propertyInfo.GetValue(this));
							}
						}
					}
				}
				if (propertyInfo.PropertyType.IsSubclassOf(typeof(Delegate)))
				{
					propertyInfo.SetValue(val, propertyInfo.GetValue(this));
				}
			}
			val.OldDuplicateItem = this;
			// Cleared before the three setters below run, so the broadcasts they send find the
			// copy unselected and change no other row.
			val.IsSelected = false;
			// These three properties are marked JsonIgnore, so the round trip left them at
			// constructor defaults. They are set from the source row here and share its items.
			val.PartsVisibility = PartsVisibility;
			val.DetailedLevel = DetailedLevel;
			val.Discipline = Discipline;
			// Callback fields are copied explicitly because the loop above visits only properties.
			val.UpdateChildParameters = UpdateChildParameters;
			val.UpdateChildViewTemplate = UpdateChildViewTemplate;
			return val;
		}

		/// <summary>
		/// Recomputes edit flags from the selected template. Each attributed property with a real
		/// built-in parameter is looked up on the template. Parameters the template leaves
		/// uncontrolled become editable, those it controls become fixed, and any others keep their
		/// flag. Each fixed value among scale, detail level, parts visibility, discipline and phase
		/// filter is then copied from the template into the model.
		/// </summary>
		public void UpdateViewTemplateRelatedParameter(ViewManagerBaseModel model)
		{
			// ViewTemplateSelected or its Data may be null, which means no template.
			View data = model.ViewTemplateSelected?.Data;
			if (data == null)
			{
				// ToList copies the entries first because the dictionary is written during the
				// loop.
				foreach (KeyValuePair<string, bool> item in model.ParamValues.ToList())
				{
					model.ParamValues[item.Key] = true;
				}
				model.UpdateParams();
				return;
			}
			ICollection<ElementId> nonControlledTemplateParameterIds = data.GetNonControlledTemplateParameterIds();
			IList<ElementId> templateParameterIds = data.GetTemplateParameterIds();
			PropertyInfo[] properties = model.GetType().GetProperties();
			foreach (PropertyInfo propertyInfo in properties)
			{
				ViewManagerParameterAttribute customAttribute = propertyInfo.GetCustomAttribute<ViewManagerParameterAttribute>();
				if (customAttribute == null || customAttribute.Parameter == BuiltInParameter.INVALID)
				{
					continue;
				}
				Parameter param = data.get_Parameter(customAttribute.Parameter);
				// The non-controlled list is checked first, so an id present in both lists counts
				// as editable.
				if (nonControlledTemplateParameterIds.FirstOrDefault((ElementId t) => t == param?.Id) != null)
				{
					model.ParamValues[propertyInfo.Name] = true;
				}
				else if (templateParameterIds.FirstOrDefault((ElementId t) => t == param?.Id) != null)
				{
					model.ParamValues[propertyInfo.Name] = false;
				}
			}
			// For example, a template that controls scale and sets it to 50 leaves the ViewScale
			// flag false, so the row's scale Data becomes 50.
			if (!model.ParamValues["ViewScale"])
			{
				int parameterInt = data.GetParameterInt(BuiltInParameter.VIEW_SCALE);
				model.ViewScale.Data = parameterInt;
			}
			if (!model.ParamValues["DetailedLevel"])
			{
				int detailLevelValue = data.GetParameterInt(BuiltInParameter.VIEW_DETAIL_LEVEL);
				// The template's int is matched against the shared list. If no entry carries it,
				// FirstOrDefault returns null and the setter clears the value.
				model.DetailedLevel = StaticData.DetailLevel.FirstOrDefault((SimpleItemData<int> t) => t.Data == detailLevelValue);
			}
			if (!model.ParamValues["PartsVisibility"])
			{
				int partsVisibilityValue = data.GetParameterInt(BuiltInParameter.VIEW_PARTS_VISIBILITY);
				model.PartsVisibility = StaticData.PartVisibility.FirstOrDefault((SimpleItemData<int> t) => t.Data == partsVisibilityValue);
			}
			if (!model.ParamValues["Discipline"])
			{
				int disciplineValue = data.GetParameterInt(BuiltInParameter.VIEW_DISCIPLINE);
				model.Discipline = StaticData.Discipline.FirstOrDefault((SimpleItemData<int> t) => t.Data == disciplineValue);
			}
			if (!model.ParamValues["PhaseFilter"])
			{
				PhaseFilter parameterElement = data.GetParameterElement<PhaseFilter>(BuiltInParameter.VIEW_PHASE_FILTER);
				// Matched by id. When GetParameterElement returns null, its null id matches the
				// list entry whose Data is null, if one exists.
				model.PhaseFilter = StaticData.PhaseFilters.FirstOrDefault((SimpleItemData<PhaseFilter> t) => t.Data?.Id == parameterElement?.Id);
			}
			model.UpdateParams();
		}

		/// <summary>
		/// Writes each McParameterAttribute-tagged property of the runtime type to the matching
		/// parameter of CView. Nothing happens when no view is set or the view is no longer valid.
		/// An exception for one property is caught, and the loop moves on to the next.
		/// </summary>
		public void UpdateParameterToRevit()
		{
			if (CView == null || !CView.IsValidObject)
			{
				return;
			}
			PropertyInfo[] properties = GetType().GetProperties();
			foreach (PropertyInfo propertyInfo in properties)
			{
				try
				{
					McParameterAttribute customAttribute = propertyInfo.GetCustomAttribute<McParameterAttribute>();
					if (customAttribute == null)
					{
						continue;
					}
					object value = propertyInfo.GetValue(this);
					Parameter parameter = CView.GetParameter(customAttribute.Parameter);
					if (parameter == null)
					{
						continue;
					}
					if (value is SimpleItemData)
					{
						SimpleItemData simpleItemData = value as SimpleItemData;
						// When GetDataType returns null the parameter is set to InvalidElementId;
						// otherwise the wrapped data is written through SetParameter.
						if (simpleItemData.GetDataType() == null)
						{
							parameter.Set(ElementId.InvalidElementId);
						}
						else
						{
							SetParameter(parameter, simpleItemData.GetData());
						}
					}
					else
					{
						SetParameter(parameter, value);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Writes value according to the parameter's storage type and skips read-only parameters.
		/// For a Double or Integer parameter, a value whose text fails the numeric pattern is not
		/// written. Any exception from a cast or from Set is caught.
		/// </summary>
		private void SetParameter(Parameter parameter, object value)
		{
			if (parameter == null || parameter.IsReadOnly)
			{
				return;
			}
			try
			{
				if (parameter.StorageType == StorageType.Double)
				{
					string input = value?.ToString() ?? "";
					// Accepts an optional sign, digits and at most one dot, e.g. "-2.5" or "100".
					// Text such as "abc" fails, and since no later branch matches a Double
					// parameter, nothing is set.
					if (Regex.IsMatch(input, "^[+-]?\\d*[.]?\\d*$"))
					{
						parameter.Set((double)value);
						return;
					}
				}
				if (parameter.StorageType == StorageType.Integer)
				{
					string input2 = value?.ToString() ?? "";
					// Allows digits with an optional sign only. "100" is written as 100; "1.5"
					// fails, and nothing is set.
					if (Regex.IsMatch(input2, "^[+-]?\\d*$"))
					{
						parameter.Set((int)value);
						return;
					}
				}
				if (parameter.StorageType == StorageType.String)
				{
					parameter.Set(value?.ToString() ?? "");
				}
				else if (parameter.StorageType == StorageType.ElementId)
				{
					// An Element has its Id written, and an ElementId is written as is; any other
					// value leaves the parameter unchanged.
					if (value is Element element)
					{
						parameter.Set(element.Id);
					}
					else if (value is ElementId elementId)
					{
						parameter.Set(elementId);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Snapshots every readable property of the base type into propertyValues. Call it once per
		/// instance, because Dictionary.Add throws ArgumentException on a second call when the keys
		/// already exist. Item values are stored by reference, so later edits to their Data do not
		/// change what the snapshot points to.
		/// </summary>
		public void SaveDefaultValue()
		{
			PropertyInfo[] properties = typeof(ViewManagerBaseModel).GetProperties();
			foreach (PropertyInfo propertyInfo in properties)
			{
				if (propertyInfo.CanRead)
				{
					propertyValues.Add(propertyInfo.Name, propertyInfo.GetValue(this));
				}
			}
		}

		/// <summary>
		/// Returns true when the property now holds a different object than the snapshot, compared
		/// by reference. It returns false when the property is unknown or no snapshot exists. The
		/// setters call it after storing the new value.
		/// </summary>
		private bool IsChanged([CallerMemberName] string propertyName = "")
		{
			PropertyInfo property = GetType().GetProperty(propertyName);
			if (property != null && propertyValues.ContainsKey(propertyName))
			{
				return property.GetValue(this) != propertyValues[propertyName];
			}
			return false;
		}

		/// <summary>
		/// Returns true at the first attributed, snapshotted property that differs, skipping
		/// Dependency; a null on one side only counts as edited. For generic property types, a
		/// different item reference counts as edited. The same item also counts as edited when its
		/// IsChanged flag is set, unless its type argument is a Revit Element type. Other types are
		/// compared with their typed Equals, so a LevelElevation of 3048 against 3048 counts as
		/// equal.
		/// </summary>
		public bool IsExistEdited()
		{
			PropertyInfo[] properties = typeof(ViewManagerBaseModel).GetProperties();
			foreach (PropertyInfo propertyInfo in properties)
			{
				if (propertyInfo.Name == "Dependency")
				{
					continue;
				}
				ViewManagerParameterAttribute customAttribute = propertyInfo.GetCustomAttribute<ViewManagerParameterAttribute>();
				if (customAttribute == null || !propertyValues.ContainsKey(propertyInfo.Name))
				{
					continue;
				}
				object value = propertyInfo.GetValue(this);
				object storedValue = propertyValues[propertyInfo.Name];
				if (value == null && storedValue == null)
				{
					continue;
				}
				if (value == null || storedValue == null)
				{
					return true;
				}
				if (propertyInfo.PropertyType.IsGenericType)
				{
					Type type = propertyInfo.PropertyType.GenericTypeArguments.FirstOrDefault();
					if (value != storedValue)
					{
						return true;
					}
					// Element-holding items are judged only by the reference check above, because
					// their IsChanged flag is not consulted.
					if (propertyInfo.PropertyType.IsSubclassOf(typeof(SimpleItemData)) && !type.IsSubclassOf(typeof(Element)) && (bool)propertyInfo.PropertyType.GetProperty("IsChanged").GetValue(value))
					{
						return true;
					}
					continue;
				}
				// A type with no Equals taking its own type is not compared and never counts as
				// edited.
				MethodInfo method = propertyInfo.PropertyType.GetMethod("Equals", new Type[1] { propertyInfo.PropertyType });
				if (method != null)
				{
					bool isEqual = (bool)method.Invoke(value, new object[1] { storedValue });
					if (!isEqual)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
