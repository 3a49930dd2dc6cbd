/*
 * Editing models behind each search criterion, each offering SearchProp, ValidateValues and Reset.
 * Every ValidateValues first sets error to empty, then overwrites it with a resource message for
 * each failed check. The last failing check decides the message, and success means an empty
 * message. Text-based models parse numbers with CPropertyUtils.TryParseDouble, while the size,
 * list, boolean and numeric-boundary models hold typed values directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MagiQpdSrv;

namespace QProductBrowse.QProductBrowserForm
{
  internal static class CPropertyUtils
  {
    /// <summary>
    /// Uses the same current-culture, invariant and default parse order as ReadDoubleValue, but
    /// reports success instead of falling back to 0. On failure dVal ends as 0.
    /// </summary>
    public static bool TryParseDouble(string doubleStr, out double dVal)
    {
      dVal = 0.0;

      if (double.TryParse(doubleStr, System.Globalization.NumberStyles.Float,
        System.Globalization.CultureInfo.CurrentCulture, out dVal) == true)
      {
        return true;
      }
      return double.TryParse(doubleStr, System.Globalization.NumberStyles.Float,
        System.Globalization.CultureInfo.InvariantCulture, out dVal) || double.TryParse(doubleStr, out dVal);
    }
  }

  internal class CSimpleSearchProperty : ISearchPropertyModel
  {
    public CSimpleSearchProperty(CSearchProperty pSearchProp)
    {
      SearchProp = pSearchProp;
    }
    #region ISearchPropertyModel implementation
    public CSearchProperty SearchProp { get; set; }

    public string Value1 { get; set; }

    /// <summary>
    /// Empty text always fails. For a numeric criterion the text must also parse. For example,
    /// "abc" is valid for Code but invalid for AirFlow.
    /// </summary>
    public bool ValidateValues(out string error)
    {
      error = string.Empty;
      if (string.IsNullOrEmpty(Value1) == true)
      {
        error = QProductBrowse.Properties.Resources.Search_Invalid_Value;
      }

      double lVal; 
      if (SearchProp.IsNumericProperty == true)
      {
        if(CPropertyUtils.TryParseDouble(Value1, out lVal) == false)
        {
          error = QProductBrowse.Properties.Resources.Search_Invalid_Value;
        }
      }
      return (string.IsNullOrEmpty(error));
    }

    public void Reset()
    {
      Value1 = "";
    }
    #endregion
  }

  /// <summary>
  /// Reuses a CSimpleSearchProperty for Value1 and SearchProp, and adds an upper value and a
  /// comparison index. The constructor that takes a simple model replaces the inner model, so its
  /// existing Value1 carries over.
  /// </summary>
  internal class CBoundarySearchProperty : ISearchPropertyModel
  {
    private CSimpleSearchProperty m_SimpleProp;
    public CBoundarySearchProperty(CSearchProperty pSearchProp)
    {
      SelectedIndex = 0;
      m_SimpleProp = new CSimpleSearchProperty(pSearchProp);
    }

    /// <summary>
    /// This initializer runs before any constructor body, so the constructor that takes a list
    /// replaces these four default entries.
    /// </summary>
    public List<string> ComparisonItems = new List<string>() {
          Properties.Resources.BoundarySearchProperty_IsExactly,
          Properties.Resources.BoundarySearchProperty_IsSmaller,
          Properties.Resources.BoundarySearchProperty_IsBigger,
          Properties.Resources.BoundarySearchProperty_IsBetween};
    public CBoundarySearchProperty(CSearchProperty pSearchProp, List<string> pComparisonItems)
      : this(pSearchProp)
    {
      ComparisonItems = pComparisonItems;
    }

    public CBoundarySearchProperty(CSimpleSearchProperty pSimpleSearchProp)
      : this(pSimpleSearchProp.SearchProp)
    {
      m_SimpleProp = pSimpleSearchProp;
    }


    #region ISearchPropertyModel implementation
    public string Value1 {get { return m_SimpleProp.Value1; } set { m_SimpleProp.Value1 = value; } }
    public CSearchProperty SearchProp { get { return m_SimpleProp.SearchProp; } set { m_SimpleProp.SearchProp = value; } }
    public string Value2 { get; set; }
    public int SelectedIndex { get; set; }
    public void Reset()
    {
      Value1 = "";
      Value2 = "";
    }
    /// <summary>
    /// Criteria that are not ranges check only Value1 through the simple model. For ranges both
    /// values must parse and the upper value must not be below the lower. A failed parse leaves
    /// that value at 0, so "10" and "abc" end with the pair message, while "abc" and "5" keep the
    /// invalid-value message.
    /// </summary>
    public bool ValidateValues(out string error)
    {
      error = string.Empty;
      if (SearchProp.IsRangeSearchProperty == false)
      {
        return m_SimpleProp.ValidateValues(out error);
      }

      double lVal1, lVal2;

      if (CPropertyUtils.TryParseDouble(Value1, out lVal1) == false)
      {
        error = QProductBrowse.Properties.Resources.Search_Invalid_Value;
      }
      if (CPropertyUtils.TryParseDouble(Value2, out lVal2) == false)
      {
        error = QProductBrowse.Properties.Resources.Search_Invalid_Value;
      }
      if (lVal2 < lVal1)
      {
        error = QProductBrowse.Properties.Resources.Search_Incorrect_Value_Pair;
      }
      return (string.IsNullOrEmpty(error));
    }
    #endregion
  }


  /// <summary>
  /// Represents a List with a predefined set of values
  /// </summary>
  internal class CListProperty : ISearchPropertyModel
  {
    #region ISearchPropertyModel implementation
    public CSearchProperty SearchProp { get; set; }

    public List<string> ComboValues { get; set; }
    /// <summary>
    /// Defaults to 0, the first combo entry.
    /// </summary>
    public int SelectedIndex { get; set; }

    public bool ValidateValues(out string error)
    {
      error = string.Empty;
      return true;
    }
    #endregion

    public CListProperty(CSearchProperty pSearchProp, List<string> pValues)
    {
      SearchProp = pSearchProp;
      ComboValues = pValues;
    }

    public void Reset() { }
  }

  /// <summary>
  /// Represents a boolean value
  /// </summary>
  internal class CBooleanProperty : ISearchPropertyModel
  {
    #region ISearchPropertyModel implementation
    public CSearchProperty SearchProp { get; set; }

    public bool Value { get; set; }
    public string Caption { get; set; }

    public bool ValidateValues(out string error)
    {
      error = string.Empty;
      return true;
    }
    #endregion

    public CBooleanProperty(CSearchProperty pSearchProp, string pCaption)
    {
      SearchProp = pSearchProp;
      // Starts true, so a newly added criterion is sent as true unless the user clears it.
      Value = true;
      Caption = pCaption;
    }

    public void Reset() { }
  }

  /// <summary>
  /// Represents a pair of dimension values
  /// </summary>
  internal class CSizeProperty : ISearchPropertyModel
  {
    /// <summary>
    /// Stays empty when no shape list is given, as for Dimensions.
    /// </summary>
    private List<string> m_Shapes = new List<string>();

    public CSizeProperty(CSearchProperty pSearchProperty)
    {
      SearchProp = pSearchProperty;
    }

    public CSizeProperty(CSearchProperty pSearchProperty, List<string> pShapes)
    {
      SearchProp = pSearchProperty;
      m_Shapes = pShapes;
    }

    #region ISearchPropertyModel implementation
    public CSearchProperty SearchProp { get; set; }

    public ConnectionShape SelectedShape { get; set; }

    public List<string> ConnectionShapes { get { return m_Shapes; } }

    public int Width { get; set; }
    public int Height { get; set; }


    /// <summary>
    /// Height must be positive. Width is checked only when the selected shape is Rect, so another
    /// shape passes with any width.
    /// </summary>
    public bool ValidateValues(out string error)
    {
      error = string.Empty;
      if (Height <= 0)
      {
        error = QProductBrowse.Properties.Resources.Search_Invalid_Value;
      }
      if (SelectedShape == ConnectionShape.Rect)
      {
        if (Width <= 0)
        {
          error = QProductBrowse.Properties.Resources.Search_Invalid_Value;
        }
      }
      return string.IsNullOrEmpty(error);
    }
    #endregion

    public void Reset() { }
  }


  /// <summary>
  /// Holds the comparison values as doubles. The AsInt properties are rounded views for integer
  /// editors, and their setters store the int back as a double.
  /// </summary>
  public class CNumericBoundarySearchProperty : ISearchPropertyModel
  {
    #region ISearchPropertyModel implementation
    private double m_Value1 = 0.0;
    private double m_Value2 = 0.0;

    public double Value1 { get { return m_Value1; } set { m_Value1 = value; } }
    public double Value2 { get { return m_Value2; } set { m_Value2 = value; } }

    public int Value1AsInt { get { return (int)Math.Round(m_Value1); } set { m_Value1 = value; } }
    public int Value2AsInt { get { return (int)Math.Round(m_Value2); } set { m_Value2 = value; } }

    public int SelectedIndex { get; set; }

    public CSearchProperty SearchProp { get; set; }
    #endregion
    /// <summary>
    /// The default four entries are replaced when a list is passed to the constructor, as
    /// GetModelForProperty does for IpClass.
    /// </summary>
    public List<string> ComparisonItems = new List<string>() {
          Properties.Resources.BoundarySearchProperty_IsExactly,
          Properties.Resources.BoundarySearchProperty_IsSmaller,
          Properties.Resources.BoundarySearchProperty_IsBigger,
          Properties.Resources.BoundarySearchProperty_IsBetween};
    public CNumericBoundarySearchProperty(CSearchProperty pSearchProp)
    {
      SelectedIndex = 0;
      SearchProp = pSearchProp;
    }

    public CNumericBoundarySearchProperty(CSearchProperty pSearchProp, List<string> pComparisonItems)
      : this(pSearchProp)
    {
      ComparisonItems = pComparisonItems;
    }

    public void Reset()
    {
      Value1 = 0.0;
      Value2 = 0.0;
    }

    /// <summary>
    /// Value1 must be above zero, so the 0.0 left by Reset fails. Value2 is checked only for range
    /// criteria, and IpClass is not one.
    /// </summary>
    public bool ValidateValues(out string error)
    {
      error = string.Empty;
      if (m_Value1 <= 0.0)
      {
        error = QProductBrowse.Properties.Resources.Search_Invalid_Value;
      }

      if (SearchProp.IsRangeSearchProperty == true)
      {
        if (m_Value2 <= 0.0)
        {
          error = QProductBrowse.Properties.Resources.Search_Invalid_Value;
        }
      }

      return (string.IsNullOrEmpty(error));
    }
  }
}
