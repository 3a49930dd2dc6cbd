/*
 * The view model behind the dialog that creates or edits one description entry, holding three edit
 * fields for code, short text and long text, each with a length limit. The constructor chosen sets
 * the mode: editing an existing item, creating a new one under a code prefix, or creating one
 * pre-filled from another item. The code field validates through ValidateCode, which records the
 * outcome in codeValidated, and the Ok command is enabled only while it is true. After the dialog
 * closes, the caller reads results back with ApplyResultsTo for edits or GetResults for new items.
 */
using System;
using ConfigurationFileManager.Models;
using ConfigurationFileManager.Models.Description;
using ConfigurationFileManager.Utils;

namespace ConfigurationFileManager.ViewModels.Description
{
  public class CDescriptionEditVM : CVMBase
  {
    private readonly int maxCodeLen = 511;
    private readonly int maxShortLen = 1023;
    /// <summary>
    /// 1024 * 1024 - 1 gives 1,048,575 characters for the long text.
    /// </summary>
    private readonly int maxLongLen = 1024 * 1024 - 1;
    private CDescriptionTreeItemVM editItem;
    /// <summary>
    /// Starts true and is updated on each code validation, so the Ok command follows the latest
    /// result.
    /// </summary>
    private bool codeValidated;


    public CDescriptionEditVM(CDescriptionTreeItemVM item)
      : this()
    {
      // called when editing an existing item. "item" is the item to edit

      this.Code = new CEditFieldVM(
        s => this.ValidateCode(s), App.LocalStr("Label_Code"),
        item.Parent == null ? item.Code : item.CodeSuffix);
      this.ShortText = new CEditFieldVM(App.LocalStr("Label_ShortText"), item.ShortText);
      this.LongText = new CEditFieldVM(App.LocalStr("Label_LongText"), item.LongText);

      this.Code.MaxInputLen = this.maxCodeLen;
      this.ShortText.MaxInputLen = this.maxShortLen;
      this.LongText.MaxInputLen = this.maxLongLen;
      this.LongText.MultiLineValue = true;

      if (item.Parent != null)
      {
        this.Code.ValuePrefix = ((CDescriptionTreeItemVM)item.Parent).Code;
        this.Code.ValuePrefixVisible = true;
        // The limit covers prefix and suffix together: a parent code of length 11 leaves 500
        // characters to type.
        this.Code.MaxInputLen -= this.Code.ValuePrefix.Length;
      }

      this.Tittle = App.LocalStr("Caption_EditDsc");

      this.IsEdit = true;
      this.editItem = item;
    }

    public CDescriptionEditVM(string codePrefix)
      : this()
    {
      // called when creating a new desc. If prefix is "" the new item will be at root

      this.Code = new CEditFieldVM(s => this.ValidateCode(s), App.LocalStr("Label_Code"), string.Empty);
      this.ShortText = new CEditFieldVM(App.LocalStr("Label_ShortText"), string.Empty);
      this.LongText = new CEditFieldVM(App.LocalStr("Label_LongText"), string.Empty);

      // With a prefix of 511 or more characters, nothing is left to type, so the code field is
      // locked.
      int len = this.maxCodeLen - codePrefix.Length;
      if (len <= 0)
      {
        this.Code.IsEditable = false;
      }

      this.Code.MaxInputLen = len;
      this.ShortText.MaxInputLen = this.maxShortLen;
      this.LongText.MaxInputLen = this.maxLongLen;
      this.LongText.MultiLineValue = true;

      // An empty prefix means the new item goes at the root.
      this.RootCreation = string.IsNullOrEmpty(codePrefix);

      this.Code.ValuePrefix = codePrefix;
      this.Code.ValuePrefixVisible = true;

      this.Tittle = App.LocalStr("Caption_NewDesc");

      this.IsEdit = false;
      this.editItem = null;
    }

    public CDescriptionEditVM(string codePrefix, CDescriptionTreeItemVM item)
      : this(codePrefix)
    {
      // called when just retrieving the new item from the dialog as a result

      this.ShortText.Value = item.ShortText;
      this.LongText.Value = item.LongText;
    }


    protected CDescriptionEditVM()
    {
      this.Ok = new CRelayCommand(any => this.OkCommandExecute(),
                                  any => this.CanOkCommandExecute());
      this.codeValidated = true;
    }


    public CEditFieldVM Code
    {
      get { return PropertyValue(() => Code); }
      set { SetPropertyValue(() => Code, value); }
    }

    public CEditFieldVM LongText
    {
      get { return PropertyValue(() => LongText); }
      set { SetPropertyValue(() => LongText, value); }
    }

    public bool IsEdit
    {
      get { return PropertyValue(() => IsEdit); }
      set
      {
        SetPropertyValue(() => IsEdit, value);
        this.IsCreation = !value;
      }
    }

    public bool IsCreation
    {
      get { return PropertyValue(() => IsCreation); }
      private set { SetPropertyValue(() => IsCreation, value); }
    }

    public CEditFieldVM ShortText
    {
      get { return PropertyValue(() => ShortText); }
      set { SetPropertyValue(() => ShortText, value); }
    }

    public string Tittle
    {
      get { return PropertyValue(() => Tittle); }
      set { SetPropertyValue(() => Tittle, value); }
    }

    public bool RootCreation
    {
      get { return PropertyValue(() => RootCreation); }
      set
      {
        // The prefix is shown only when the item is not created at the root.
        this.Code.ValuePrefixVisible = !value;
        SetPropertyValue(() => RootCreation, value);
      }
    }

    public CRelayCommand Ok
    {
      get;
      set;
    }

    public void ApplyResultsTo(CDescriptionTreeItemVM treeItemVm)
    {
      // Edits are written back using the merged code, which includes the parent prefix.
      treeItemVm.UpdateInfo(this.Code.ValueMerged, this.ShortText.Value, this.LongText.Value);
    }

    public void GetResults(CDescriptionTreeItemVM parent, out CDescriptionTreeItemVM newTreeItemVm)
    {
      // The new model gets the typed code without the prefix, together with the parent's
      // description object.
      var model = new CDescription(parent.Desc, this.Code.Value, this.ShortText.Value, this.LongText.Value, true);

      newTreeItemVm = new CDescriptionTreeItemVM(parent, model);
    }

    /// <summary>
    /// The code passed in is the merged value, so an empty or too-long result counts the prefix as
    /// well. New codes must not exist anywhere in the description tree. In edit mode, an unchanged
    /// code is accepted, and any other code must pass the item's own IsValidCode check.
    /// </summary>
    protected string ValidateCode(string code)
    {
      if (String.IsNullOrEmpty(code))
      {
        this.codeValidated = false; 
        return App.LocalStr("Error_CodeEmpty");
      }
      if (code.Length > this.maxCodeLen)
      {
        this.codeValidated = false;
        return App.LocalStr("Error_CodeTooLong");
      }
      if (!this.IsEdit && CDescriptionTreeVM.Instance.FindTreeItemByCode(code, true) != null)
      {
        this.codeValidated = false;
        return App.LocalStr("Error_CodeExists");
      }
      if (this.IsEdit && this.editItem.Code != code && !this.editItem.IsValidCode(code))
      {
        this.codeValidated = false;
        return App.LocalStr("Error_CodeExists");
      }

      this.codeValidated = true;
      return String.Empty;
    }

    private bool CanOkCommandExecute()
    {
      return this.codeValidated;
    }

    private void OkCommandExecute()
    {
      //  Nothing to do; dialog should close and the caller can read out the data from the VM
    }
  }
}
