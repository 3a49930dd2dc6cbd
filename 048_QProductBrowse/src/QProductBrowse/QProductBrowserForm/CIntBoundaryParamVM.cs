/*
 * Exposes a CNumericBoundarySearchProperty to a WPF view as a whole-number comparison editor. The
 * getters read the model's rounded values and the setters write straight into the model. A second
 * value box is shown only while the selected comparison index is 4, and the first box's column
 * span depends on that same check. Changing the selection raises change notices for all three
 * derived properties. Validation of either value is handed to the model's own check.
 */
using System;
using System.Collections.Generic;

namespace QProductBrowse.QProductBrowserForm
{
  public class CIntBoundaryParamVM : BrowserControlLib.WPF.ViewModels.CBaseViewModel
  {
    private CNumericBoundarySearchProperty m_Model;

    #region Properties
    public CIntBoundaryParamVM(CNumericBoundarySearchProperty pModel)
    {
      m_Model = pModel;
    }

    public ISearchPropertyModel Model
    {
      get
      {
        return m_Model;
      }
    }

    public int Value1
    {
      get
      {
        // Value1AsInt rounds the stored double with Math.Round, which rounds ties to even, so a
        // stored 2.5 reads back as 2.
        return m_Model.Value1AsInt;
      }
      set
      {
        m_Model.Value1 = value;
        // Value2 is refreshed only when its box is visible. OnValidate checks both values
        // together, so a change to one can alter the other's error.
        if (this.Value2Visible == true)
        {
          OnPropertyChanged("Value2");
        }
      }
    }
    public int Value2
    {
      get
      {
        return m_Model.Value2AsInt;
      }
      set
      {
        m_Model.Value2 = value;
        // This raises Value1 without a visibility check, because the first box is always shown.
        OnPropertyChanged("Value1");
      }
    }

    public string Unit { get { return m_Model.SearchProp.DisplayUnit; } }
    public bool UnitVisible { get { return (m_Model.SearchProp.DisplayUnit.Length > 0); } }

    public bool Value2Visible
    {
      get { return (SelectedComboIndex == 4); }
    }

    public List<string> ComparisonItems
    {
      get
      {
        return m_Model.ComparisonItems;
      }
    }

    public int SelectedComboIndex
    {
      get
      {
        return m_Model.SelectedIndex;
      }
      set
      {
        m_Model.SelectedIndex = value;
        // Value2Visible and Value1ColumnSpan are computed from this index and are never set, so
        // they must be raised here or the layout keeps its old state.
        OnPropertyChanged("SelectedComboIndex");
        OnPropertyChanged("Value2Visible");
        OnPropertyChanged("Value1ColumnSpan");
      }
    }

    /// <summary>
    /// Return ColSpan of Value1 depending on selected value of the list.
    /// </summary>
    public int Value1ColumnSpan
    {
      get
      {
        // With one value box, the box spans 3 columns. When the second box appears, it shrinks to
        // 1 column to leave room.
        if (Value2Visible == false)
        {
          return 3;
        }
        else
        {
          return 1;
        }
      }
    }
    #endregion

    #region CBaseVM implementation
    protected override string OnValidate(string propertyName)
    {
      // Both value names get the same combined message from ValidateValues, so a bad pair marks
      // both fields. Any other property name falls back to the base view model.
      if ((propertyName.Equals("Value1") == true) ||
          (propertyName.Equals("Value2") == true))
      {
        string lErrMsg;
        m_Model.ValidateValues(out lErrMsg);
        return lErrMsg;
      }
      else
      {
        return base.OnValidate(propertyName);
      }
    }
    #endregion
  }
}
