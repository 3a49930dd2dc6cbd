/*
 * Decides which search criteria can be offered for a set of part classes, builds the editing model
 * and WPF control for each criterion, and copies edited values back into a CProductSearchFilter.
 * AvailableSearchProperties asks CProductSearch, class by class, which criterion ids are
 * supported. It drops criteria already chosen and criteria whose prerequisites from
 * GetDependencies are not yet chosen. SearchPropertyTypesByFilter works the other way, listing the
 * criteria that a filter already carries. GetModelForProperty, GetControlForProperty and
 * ExtractValues must agree on which model type goes with each criterion, because the latter two
 * cast the model with "as". The shared SearchProperties dictionary holds one CSearchProperty per
 * criterion type, and that instance is handed out everywhere.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MagiQpdSrv;
using QProductBrowse.Common;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;

namespace QProductBrowse.QProductBrowserForm
{
  internal static class CSearchProperties
  {
    /// <summary>
    /// Code, Description and Manufacturer are added for every class. Every other criterion is added
    /// only when CProductSearch reports its filter id for this class. Dependent criteria also need
    /// all their prerequisites in pSelectedProperties.
    /// </summary>
    private static List<ePropertyTypes> AvailableProperties(partClassId pPartClassId, List<ePropertyTypes> pSelectedProperties)
    {
      List<ePropertyTypes> lRes = new List<ePropertyTypes>();

      lRes.Add(ePropertyTypes.Code);
      lRes.Add(ePropertyTypes.Description);
      lRes.Add(ePropertyTypes.Manufacturer);
      if (CProductSearch.isFilterAvailableForClass(searchCriteriaId.QP_POWER_AIR, pPartClassId))
      {
        lRes.Add(ePropertyTypes.AirFlow);
      }
      if (CProductSearch.isFilterAvailableForClass(searchCriteriaId.QP_POWER_LIQ, pPartClassId))
      {
        lRes.Add(ePropertyTypes.LiquidFlow);
      }
      if (CProductSearch.isFilterAvailableForClass(searchCriteriaId.QP_ADJUSTABLE_DP, pPartClassId))
      {
        lRes.Add(ePropertyTypes.AdjustableDp);
      }
      if (CProductSearch.isFilterAvailableForClass(searchCriteriaId.QP_INSTALLATION, pPartClassId))
      {
        lRes.Add(ePropertyTypes.InstallationPosition);
      }
      if (CProductSearch.isFilterAvailableForClass(searchCriteriaId.QP_CONNECTION_SIZE, pPartClassId))
      {
        lRes.Add(ePropertyTypes.ConnectionSize);
      }
      if (CProductSearch.isFilterAvailableForClass(searchCriteriaId.QP_MIN_IP, pPartClassId))
      {
        lRes.Add(ePropertyTypes.IpClass);
      }
      // Dimensions needs both the width and the length filter for the class. Height is not
      // consulted here.
      if (CProductSearch.isFilterAvailableForClass(searchCriteriaId.QP_WIDTH, pPartClassId)
        && CProductSearch.isFilterAvailableForClass(searchCriteriaId.QP_LENGTH, pPartClassId))
      {
        lRes.Add(ePropertyTypes.Dimensions);
      }
      // For example, AirDpRange becomes available only after AirFlow is selected, and
      // AirMaxSoundLevel only after both AirFlow and AirDpRange are selected.
      if (CProductSearch.isFilterAvailableForClass(searchCriteriaId.QP_MIN_DP_AIR, pPartClassId)
        && ListContainsAll(pSelectedProperties, GetDependencies(ePropertyTypes.AirDpRange)))
      {
        lRes.Add(ePropertyTypes.AirDpRange);
      }
      if (CProductSearch.isFilterAvailableForClass(searchCriteriaId.QP_MIN_DP_LIQ, pPartClassId)
        && ListContainsAll(pSelectedProperties, GetDependencies(ePropertyTypes.LiquidDpRange)))
      {
        lRes.Add(ePropertyTypes.LiquidDpRange);
      }
      if (CProductSearch.isFilterAvailableForClass(searchCriteriaId.QP_MAX_NOISE_AIR, pPartClassId)
        && ListContainsAll(pSelectedProperties, GetDependencies(ePropertyTypes.AirMaxSoundLevel)))
      {
        lRes.Add(ePropertyTypes.AirMaxSoundLevel);
      }

      return lRes;
    }

    /// <summary>
    /// An empty pItems gives true, so criteria without dependencies always pass. The loop does not
    /// stop early, but the result is the same.
    /// </summary>
    private static bool ListContainsAll(List<ePropertyTypes> pList, List<ePropertyTypes> pItems)
    {
      bool lRes = true;
      foreach (ePropertyTypes lItem in pItems)
      {
        lRes &= (pList.Contains(lItem));
      }
      return lRes;
    }

    /// <summary>
    /// Only these three types have prerequisites. Any other type returns an empty list, which
    /// ListContainsAll treats as satisfied.
    /// </summary>
    internal static List<ePropertyTypes> GetDependencies(ePropertyTypes pPropType)
    {
      List<ePropertyTypes> lRes = new List<ePropertyTypes>();

      switch (pPropType)
      {
        case ePropertyTypes.AirDpRange:
          lRes.Add(ePropertyTypes.AirFlow);
          break;
        case ePropertyTypes.LiquidDpRange:
          lRes.Add(ePropertyTypes.LiquidFlow);
          break;
        case ePropertyTypes.AirMaxSoundLevel:
          lRes.Add(ePropertyTypes.AirFlow);
          lRes.Add(ePropertyTypes.AirDpRange);
          break;
      }
      return lRes;
    }

    /// <summary>
    /// Merges the available criteria over all given part classes. Entries come from the shared
    /// SearchProperties dictionary, so each type maps to one instance and Contains keeps it from
    /// being added twice. For example, two classes that both support AirFlow yield one AirFlow
    /// entry. Criteria already in pSelectedProperties are left out, so only new choices are listed.
    /// </summary>
    internal static List<CSearchProperty> AvailableSearchProperties(List<int> pPartClassIds, List<ePropertyTypes> pSelectedProperties)
    {
      List<CSearchProperty> lRes = new List<CSearchProperty>();

      foreach (int lItem in pPartClassIds)
      {
        // Part class ids arrive as plain ints and are cast to the partClassId enum for the
        // availability check.
        foreach (ePropertyTypes lPropType in AvailableProperties(((partClassId)lItem), pSelectedProperties))
        {
          CSearchProperty lProp;
          if (SearchProperties.TryGetValue(lPropType, out lProp) == true)
          {
            if ((lRes.Contains(lProp) == false) && (pSelectedProperties.Contains(lProp.PropertyType) == false))
            {
              lRes.Add(lProp);
            }
          }
        }
      }
      lRes.threadAbortSafeSort();
      return lRes;
    }

    /// <summary>
    /// Returns null when the type has no dictionary entry, such as None, or has no case below.
    /// Callers must handle null before building a control.
    /// </summary>
    public static ISearchPropertyModel GetModelForProperty(ePropertyTypes pPropType)
    {
      CSearchProperty lSearchProp;
      if (SearchProperties.TryGetValue(pPropType, out lSearchProp) == false)
      {
        return null;
      }

      switch (pPropType)
      {
        case ePropertyTypes.Code:
        case ePropertyTypes.Description:
        case ePropertyTypes.AirFlow:
        case ePropertyTypes.AirMaxSoundLevel:
        case ePropertyTypes.LiquidFlow:
        case ePropertyTypes.Manufacturer:
          // These criteria share the single-text model. CSimpleSearchProperty.ValidateValues
          // decides whether the text must parse as a number, based on IsNumericProperty.
          return new CSimpleSearchProperty(lSearchProp);
        case ePropertyTypes.IpClass:
          // IpClass gets three comparison entries instead of the default four, so its
          // SelectedIndex ranges over 0 to 2.
          return new CNumericBoundarySearchProperty(lSearchProp, new List<string>() {
          Properties.Resources.BoundarySearchProperty_IsExactly,
          Properties.Resources.BoundarySearchProperty_IsSmaller,
          Properties.Resources.BoundarySearchProperty_IsBigger });

        case ePropertyTypes.AirDpRange:
        case ePropertyTypes.LiquidDpRange:
          return new CBoundarySearchProperty(lSearchProp);
        case ePropertyTypes.InstallationPosition:
          // The order of this list fixes the meaning of SelectedIndex. ExtractValues turns that
          // index into an InstallationTypes value by adding 1.
          return new CListProperty(lSearchProp, new List<string>() {
          Properties.Resources.InstallationPositions_Ceiling,
          Properties.Resources.InstallationPositions_Floor,
          Properties.Resources.InstallationPositions_Sill,
          Properties.Resources.InstallationPositions_Wall });
        case ePropertyTypes.ConnectionSize:
          return new CSizeProperty(lSearchProp,
                                   new List<string>() {
          Properties.Resources.ConnectionShape_Round,
          Properties.Resources.ConnectionShape_Rectangle });
        case ePropertyTypes.Dimensions:
          // Dimensions has no shape list, so its ConnectionShapes list stays empty.
          return new CSizeProperty(lSearchProp);

        case ePropertyTypes.AdjustableDp:
          return new CBooleanProperty(lSearchProp, QProductBrowse.Properties.Resources.PropertyCaption_DpCanBeAdjusted);
        default:
          return null;
      }
    }

    /// <summary>
    /// A null or empty filter gives an empty list. Entries follow the order of the checks below,
    /// not the order the user chose. Dimensions is added once for each of width, height and length
    /// that is set, so it can appear up to three times.
    /// </summary>
    public static List<ePropertyTypes> SearchPropertyTypesByFilter(CProductSearchFilter filter)
    {
      List<ePropertyTypes> lRes = new List<ePropertyTypes>();

      if ((filter == null) || (filter.empty == true))
      {
        return lRes;
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_CODE]) == false)
      {
        lRes.Add(ePropertyTypes.Code);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_DESCRIPTION]) == false)
      {
        lRes.Add(ePropertyTypes.Description);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_POWER_AIR]) == false)
      {
        lRes.Add(ePropertyTypes.AirFlow);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_MIN_DP_AIR]) == false)
      {
        lRes.Add(ePropertyTypes.AirDpRange);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_MAX_NOISE_AIR]) == false)
      {
        lRes.Add(ePropertyTypes.AirMaxSoundLevel);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_INSTALLATION]) == false)
      {
        lRes.Add(ePropertyTypes.InstallationPosition);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_CONNECTION_SIZE]) == false)
      {
        lRes.Add(ePropertyTypes.ConnectionSize);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_ADJUSTABLE_DP]) == false)
      {
        lRes.Add(ePropertyTypes.AdjustableDp);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_MIN_IP]) == false)
      {
        lRes.Add(ePropertyTypes.IpClass);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_WIDTH]) == false)
      {
        lRes.Add(ePropertyTypes.Dimensions);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_HEIGHT]) == false)
      {
        lRes.Add(ePropertyTypes.Dimensions);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_LENGTH]) == false)
      {
        lRes.Add(ePropertyTypes.Dimensions);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_POWER_LIQ]) == false)
      {
        lRes.Add(ePropertyTypes.LiquidFlow);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_MIN_DP_LIQ]) == false)
      {
        lRes.Add(ePropertyTypes.LiquidDpRange);
      }
      if (string.IsNullOrEmpty(filter[searchCriteriaId.QP_MANUFACTURER]) == false)
      {
        lRes.Add(ePropertyTypes.Manufacturer);
      }

      return lRes;
    }

    /// <summary>
    /// One shared instance per criterion type, indexed by type. None has no entry, which is why
    /// GetModelForProperty returns null for it.
    /// </summary>
    public static Dictionary<ePropertyTypes, CSearchProperty> SearchProperties = new Dictionary<ePropertyTypes, CSearchProperty>
    {
      { ePropertyTypes.Code, new CSearchProperty(ePropertyTypes.Code) },
      { ePropertyTypes.Description, new CSearchProperty(ePropertyTypes.Description) },
      { ePropertyTypes.Manufacturer, new CSearchProperty(ePropertyTypes.Manufacturer) },
      { ePropertyTypes.AirFlow, new CSearchProperty(ePropertyTypes.AirFlow) },
      { ePropertyTypes.AirDpRange, new CSearchProperty(ePropertyTypes.AirDpRange) },
      { ePropertyTypes.AirMaxSoundLevel, new CSearchProperty(ePropertyTypes.AirMaxSoundLevel) },
      { ePropertyTypes.LiquidFlow, new CSearchProperty( ePropertyTypes.LiquidFlow) },
      { ePropertyTypes.LiquidDpRange, new CSearchProperty(ePropertyTypes.LiquidDpRange) },
      { ePropertyTypes.AdjustableDp, new CSearchProperty(ePropertyTypes.AdjustableDp) },
      { ePropertyTypes.ConnectionSize, new CSearchProperty(ePropertyTypes.ConnectionSize) },
      { ePropertyTypes.Dimensions, new CSearchProperty(ePropertyTypes.Dimensions) },
      { ePropertyTypes.InstallationPosition, new CSearchProperty(ePropertyTypes.InstallationPosition)  },
      { ePropertyTypes.IpClass, new CSearchProperty(ePropertyTypes.IpClass)  },
    };

    /// <summary>
    /// Writes one criterion's values into the filter, chosen by the model's property type. The
    /// model must be the type GetModelForProperty made for that criterion, or the "as" cast yields
    /// null and the member access throws. The method always returns true. Types not listed, such as
    /// None, leave the filter unchanged.
    /// </summary>
    public static bool ExtractValues(ISearchPropertyModel pModel, ref CProductSearchFilter pSearchFilter)
    {
      switch (pModel.SearchProp.PropertyType)
      {
        case ePropertyTypes.Code:
          pSearchFilter.code = (pModel as CSimpleSearchProperty).Value1;
          break;
        case ePropertyTypes.Description:
          pSearchFilter.description = (pModel as CSimpleSearchProperty).Value1;
          break;
        case ePropertyTypes.AirFlow:
          // Text that cannot be parsed becomes 0.0 through ReadDoubleValue, so it is not rejected
          // here. ValidateValues is where bad text is caught.
          pSearchFilter.flowAir = ReadDoubleValue((pModel as CSimpleSearchProperty).Value1);
          break;
        case ePropertyTypes.LiquidFlow:
          pSearchFilter.flowLiq = ReadDoubleValue((pModel as CSimpleSearchProperty).Value1);
          break;
        case ePropertyTypes.AirMaxSoundLevel:
          pSearchFilter.airLpA = ReadDoubleValue((pModel as CSimpleSearchProperty).Value1);
          break;
        case ePropertyTypes.AirDpRange:
          pSearchFilter.dpMinAir = ReadDoubleValue((pModel as CBoundarySearchProperty).Value1);
          pSearchFilter.dpMaxAir = ReadDoubleValue((pModel as CBoundarySearchProperty).Value2);
          break;
        case ePropertyTypes.LiquidDpRange:
          pSearchFilter.dpMinLiq = ReadDoubleValue((pModel as CBoundarySearchProperty).Value1);
          pSearchFilter.dpMaxLiq = ReadDoubleValue((pModel as CBoundarySearchProperty).Value2);
          break;
        case ePropertyTypes.IpClass:
          // ipCmpMode takes the raw comparison index, 0 to 2 for the three IpClass entries built
          // in GetModelForProperty.
          pSearchFilter.ipNumber = (pModel as CNumericBoundarySearchProperty).Value1;
          pSearchFilter.ipCmpMode = (pModel as CNumericBoundarySearchProperty).SelectedIndex;
          break;
        case ePropertyTypes.InstallationPosition:
          // The first list entry, index 0, maps to InstallationTypes value 1. For example, index 2
          // gives value 3.
          pSearchFilter.installation = (InstallationTypes)((pModel as CListProperty).SelectedIndex + 1);
          break;
        case ePropertyTypes.Dimensions:
          // The model's Width goes to the filter's length field and its Height to the height
          // field.
          pSearchFilter.length = (pModel as CSizeProperty).Width;
          pSearchFilter.height = (pModel as CSizeProperty).Height;
          break;
        case ePropertyTypes.ConnectionSize:
          // Connection size is passed as a System.Drawing.Size built from width and height.
          pSearchFilter.connectionSize = new Size((pModel as CSizeProperty).Width, (pModel as CSizeProperty).Height);
          break;
        case ePropertyTypes.AdjustableDp:
          pSearchFilter.isAdjustable = (pModel as CBooleanProperty).Value;
          break;
        case ePropertyTypes.Manufacturer:
          pSearchFilter.manufacturer = (pModel as CSimpleSearchProperty).Value1;
          break;
      }

      return true;
    }

    /// <summary>
    /// Tries three parses in turn: current culture, then invariant culture, then the default
    /// TryParse overload. For example, "1.5" under a culture that uses a comma as the decimal point
    /// fails the first parse, because a point is a group separator and NumberStyles.Float does not
    /// allow thousands separators. The invariant parse then gives 1.5.
    /// </summary>
    private static double ReadDoubleValue(string valueAsStr)
    {
      double lRes;

      if (double.TryParse(valueAsStr, System.Globalization.NumberStyles.Float,
        System.Globalization.CultureInfo.CurrentCulture, out lRes) == true)
      {
        return lRes;
      }
      else if (double.TryParse(valueAsStr, System.Globalization.NumberStyles.Float,
        System.Globalization.CultureInfo.InvariantCulture, out lRes) == true)
      {
        return lRes;
      }
      else if (double.TryParse(valueAsStr, out lRes) == true)
      {
        return lRes;
      }
      else
      {
        // Empty, null or unparseable text all end as 0.0, so the filter cannot tell them apart
        // from a typed zero.
        return 0.0;
      }
    }
  }

  /// <summary>
  /// Describes one search criterion by its type alone. Name, sub-name, unit and flags are
  /// recomputed from the type on every read, so units follow the current unit settings at read
  /// time. CompareTo orders criteria by localized display name using culture-sensitive string
  /// comparison, and returns 0 for any object that is not a CSearchProperty.
  /// </summary>
  public class CSearchProperty : IComparable
  {
    public ePropertyTypes PropertyType { get; set; }
    public string DisplayName { get { return NameByType(PropertyType); } }
    /// <summary>
    /// Only the maximum sound level shows a short sub-label. Every other type gets an empty string.
    /// </summary>
    public string DisplaySubName
    {
      get
      {
        if (PropertyType == ePropertyTypes.AirMaxSoundLevel)
        {
          return QProductBrowse.Properties.Units.Units_LpA_Short;
        }
        return string.Empty;
      }
    }
    public string DisplayUnit { get { return UnitByType(PropertyType); } }
    /// <summary>
    /// Only the two pressure-drop range criteria take a lower and an upper value.
    /// CBoundarySearchProperty and CNumericBoundarySearchProperty check this flag before validating
    /// Value2.
    /// </summary>
    public bool IsRangeSearchProperty
    {
      get
      {
        if ((PropertyType == ePropertyTypes.LiquidDpRange) ||
            (PropertyType == ePropertyTypes.AirDpRange))
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Types listed here must hold text that parses as a number for
    /// CSimpleSearchProperty.ValidateValues to pass. IpClass, Code, Description and Manufacturer
    /// are not listed.
    /// </summary>
    public bool IsNumericProperty
    {
      get
      {
        if ((PropertyType == ePropertyTypes.LiquidDpRange) ||
           (PropertyType == ePropertyTypes.AirFlow) ||
           (PropertyType == ePropertyTypes.AirDpRange) ||
           (PropertyType == ePropertyTypes.AirMaxSoundLevel) ||
           (PropertyType == ePropertyTypes.LiquidFlow) ||
           (PropertyType == ePropertyTypes.LiquidDpRange) ||
           (PropertyType == ePropertyTypes.ConnectionSize) ||
           (PropertyType == ePropertyTypes.Dimensions))
        {
          return true;
        }
        return false;
      }
    }

    public CSearchProperty(ePropertyTypes pPropertyType)
    {
      PropertyType = pPropertyType;
    }

    public int CompareTo(object obj)
    {
      if (obj is CSearchProperty)
      {
        return DisplayName.CompareTo((obj as CSearchProperty).DisplayName);
      }
      return 0;
    }

    /// <summary>
    /// None maps to the "add new search criteria" caption. Any type without a case throws
    /// ArgumentException, so DisplayName and CompareTo also throw for such a type.
    /// </summary>
    private static string NameByType(ePropertyTypes pPropertyType)
    {
      switch (pPropertyType)
      {
        case ePropertyTypes.Code:
          return QProductBrowse.Properties.Resources.PropertyName_Code;
        case ePropertyTypes.Description:
          return QProductBrowse.Properties.Resources.PropertyName_Description;
        case ePropertyTypes.Manufacturer:
          return QProductBrowse.Properties.Resources.PropertyName_Manufacturer;
        case ePropertyTypes.AirFlow:
          return QProductBrowse.Properties.Resources.PropertyName_AirFlow;
        case ePropertyTypes.AirDpRange:
          return QProductBrowse.Properties.Resources.PropertyName_AirDpRange;
        case ePropertyTypes.AirMaxSoundLevel:
          return QProductBrowse.Properties.Resources.PropertyName_AirMaxSoundLevel;
        case ePropertyTypes.LiquidFlow:
          return QProductBrowse.Properties.Resources.PropertyName_LiquidFlow;
        case ePropertyTypes.LiquidDpRange:
          return QProductBrowse.Properties.Resources.PropertyName_LiquidDpRange;
        case ePropertyTypes.AdjustableDp:
          return QProductBrowse.Properties.Resources.PropertyName_AdjustableDp;
        case ePropertyTypes.ConnectionSize:
          return QProductBrowse.Properties.Resources.PropertyName_ConnectionSize;
        case ePropertyTypes.Dimensions:
          return QProductBrowse.Properties.Resources.PropertyName_Dimensions;
        case ePropertyTypes.InstallationPosition:
          return QProductBrowse.Properties.Resources.PropertyName_InstallationPosition;
        case ePropertyTypes.IpClass:
          return QProductBrowse.Properties.Resources.PropertyName_IpClass;
        case ePropertyTypes.None:
          return QProductBrowse.Properties.Resources.AddNewSearchCriteria;
        default:
          throw new ArgumentException("Unknown property type", "pPropertyType");
      }
    }

    /// <summary>
    /// Unit labels come from the current CUnits settings, written into lRes by reference. Types not
    /// handled here get an empty string, which CIntBoundaryParamVM.UnitVisible reads as "no unit".
    /// </summary>
    private static string UnitByType(ePropertyTypes pPropertyType)
    {
      string lRes = string.Empty;

      if ((pPropertyType == ePropertyTypes.AirFlow) ||
          (pPropertyType == ePropertyTypes.AirDpRange))
      {
        if (pPropertyType == ePropertyTypes.AirFlow)
        {
          MagiQpdSrv.CUnits.getUnitLabel(MagiQpdSrv.CUnits.current.airQvUnitId, ref lRes, false);
        }
        else
        {
          MagiQpdSrv.CUnits.getUnitLabel(MagiQpdSrv.CUnits.current.airDpUnitId, ref lRes, false);
        }
      }
      else if (pPropertyType == ePropertyTypes.AirMaxSoundLevel)
      {
        MagiQpdSrv.CUnits.getUnitLabel(MagiQpdSrv.CUnits.current.lpUnitId, ref lRes, false);
      }
      else if ((pPropertyType == ePropertyTypes.LiquidFlow) ||
               (pPropertyType == ePropertyTypes.LiquidDpRange))
      {
        if (pPropertyType == ePropertyTypes.LiquidFlow)
        {
          MagiQpdSrv.CUnits.getUnitLabel(MagiQpdSrv.CUnits.current.liqQvUnitId, ref lRes, false);
        }
        else
        {
          MagiQpdSrv.CUnits.getUnitLabel(MagiQpdSrv.CUnits.current.liqDpUnitId, ref lRes, false);
        }
      }

      return lRes;
    }

  }

  /// <summary>
  /// Builds the WPF editor for one criterion and binds it to the model that GetModelForProperty
  /// created. Every case casts the model with "as", so a model of the wrong type gives a control
  /// bound to null. Criteria without a dedicated case get the shared SearchParamCommonUC with a
  /// CSearchParamCommonVM.
  /// </summary>
  internal static class CSearchPropertyControlFactory
  {
    public static System.Windows.Controls.Control GetControlForProperty(ePropertyTypes pPropType, ISearchPropertyModel pModel)
    {
      System.Windows.Controls.Control lCtrl = null;
      switch (pPropType)
      {
        case ePropertyTypes.InstallationPosition:
          lCtrl = GetComboBox(pModel as CListProperty);
          break;
        case ePropertyTypes.AdjustableDp:
          lCtrl = GetCheckBox(pModel as CBooleanProperty);
          break;
        case ePropertyTypes.ConnectionSize:
        case ePropertyTypes.Dimensions:
          System.Windows.Controls.UserControl lSizeCTRL = new BrowserControlLib.ShapeSizeParamUC();
          lSizeCTRL.DataContext = new CSizeParamVM(pModel as CSizeProperty);
          lCtrl = lSizeCTRL;
          break;
        case ePropertyTypes.IpClass:
          // IpClass uses the integer comparison editor backed by CIntBoundaryParamVM.
          System.Windows.Controls.UserControl lBoundaryCTRL = new BrowserControlLib.NumericBoundarySearchParamUC();
          lBoundaryCTRL.DataContext = new CIntBoundaryParamVM(pModel as CNumericBoundarySearchProperty);
          lCtrl = lBoundaryCTRL;
          break;
        default:
          BrowserControlLib.SearchParamCommonUC lGenericCtrl = new BrowserControlLib.SearchParamCommonUC();
          lGenericCtrl.DataContext = new CSearchParamCommonVM(pModel);
          lCtrl = lGenericCtrl;
          break;
      }
      return lCtrl;
    }

    /// <summary>
    /// The combo binds to CListProperty by name: ItemsSource to ComboValues and SelectedIndex to
    /// SelectedIndex. It is then set to index 0 so the first entry is shown.
    /// </summary>
    private static System.Windows.Controls.ComboBox GetComboBox(CListProperty pListProp)
    {
      System.Windows.Controls.ComboBox lComboBox = new System.Windows.Controls.ComboBox();
      lComboBox.Margin = new System.Windows.Thickness(5.0);
      lComboBox.Padding = new System.Windows.Thickness(5.0);
      lComboBox.Height = 23;
      lComboBox.DataContext = pListProp;
      lComboBox.SetBinding(System.Windows.Controls.ComboBox.ItemsSourceProperty, "ComboValues");
      lComboBox.SetBinding(System.Windows.Controls.ComboBox.SelectedIndexProperty, "SelectedIndex");

      lComboBox.SelectedIndex = 0;
      return lComboBox;
    }

    /// <summary>
    /// IsChecked binds to Value, which CBooleanProperty starts at true, and Content binds to
    /// Caption, the text passed to its constructor.
    /// </summary>
    private static System.Windows.Controls.CheckBox GetCheckBox(CBooleanProperty pListProp)
    {
      System.Windows.Controls.CheckBox lCheckBox = new System.Windows.Controls.CheckBox();
      lCheckBox.Margin = new System.Windows.Thickness(5.0);
      lCheckBox.Height = 23;
      lCheckBox.DataContext = pListProp;
      lCheckBox.SetBinding(System.Windows.Controls.CheckBox.IsCheckedProperty, "Value");
      lCheckBox.SetBinding(System.Windows.Controls.CheckBox.ContentProperty, "Caption");

      return lCheckBox;
    }
  }
}
