/*
 * The shared main-window view model for one open database. It tracks the file path, window header,
 * unsaved state and content tree, and exposes commands to browse, create, save and save as.
 * Setting DataBasePath drives loading: it may hand the path to another application mode, otherwise
 * it parses and validates the XML and installs the tree. Edits reported by the tree set IsUnsaved
 * and append "*" to the header, and saving removes it. The open and save-as dialogs are requested
 * by raising ShowBrowse or ShowSaveAs and then immediately lowering it again.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Windows;

using ConfigurationFileManager.Models;
using ConfigurationFileManager.Models.Description;
using ConfigurationFileManager.Utils;
using ConfigurationFileManager.ViewModels.Description;
using ConfigurationFileManager.ViewModels.Solar;

namespace ConfigurationFileManager.ViewModels
{
  public class CMainVM : CVMBase, IConfirmOnExit
  {
    public CMainVM()
    {
      this.ShowBrowse = false;
      this.HeaderString = App.Name;

      this.SaveDb = new CRelayCommand( param => this.SaveDbCmdExecute(),
                                       param => this.CanSaveCmdExecute());
      this.SaveAsDb = new CRelayCommand( param => this.SaveAsDbCmdExecute(),
                                         param => this.CanSaveAsCmdExecute());
      this.BrowseDb = new CRelayCommand( param => this.BrowseDbCmdExecute());
      this.CreateDescDb = new CRelayCommand( param => this.CreateDescDbCmdExecute());
      // Creating a solar database passes its mode directly to the shared creation routine, while
      // the description command goes through its own wrapper.
      this.CreateSolarDb = new CRelayCommand( param => this.CreateDbCmdExecute(ApplicationMode.SolarMana));

      this.IsUnsaved = false;
      // The default search text is not applied as a filter, so this assignment does not reach
      // TreeVM, which is still null at this point.
      this.FilterString = this.defaultSrchTxt;
    }

    protected CMainVM(CContentTreeVM tree)
      : this()
    {
      // Assigning through the property also subscribes to the tree's Modified event.
      this.TreeVM = tree;
    }

    public bool DlgCancelled
    {
      get { return PropertyValue(() => DlgCancelled); }
      set { SetPropertyValue(() => DlgCancelled, value); }
    }

    public string FilterString
    {
      get { return PropertyValue(() => FilterString); }
      set
      {
        SetPropertyValue(() => FilterString, value);
        // Leaving the placeholder text in the search box does not filter the tree; any other
        // value, including empty, is passed on.
        if (value != defaultSrchTxt)
        {
          TreeVM.ApplyFilter(value);
        }
      }
    }

    /// <summary>
    /// The base class counts as always empty, so Save As stays disabled unless a derived class
    /// overrides this.
    /// </summary>
    public virtual bool IsEmpty
    {
      get { return true; }
    }

    public CContentTreeVM TreeVM
    {
      get { return this.treeVM; }
      set
      {
        // Unhooking the previous tree means a replaced tree can no longer mark this database
        // unsaved.
        if (this.treeVM != null)
        {
          this.treeVM.Modified -= this.OnTreeModify;
        }

        this.treeVM = value;

        if (this.treeVM != null)
        {
          this.treeVM.Modified += this.OnTreeModify;
        }
      }
    }

    public string DataBasePath
    {
      get { return PropertyValue(() => DataBasePath); }
      set
      {
        SetPropertyValue(() => DataBasePath, value);
        // Every assignment, including clearing the path to empty, runs the load logic.
        this.OnDatabasePathChange();
      }
    }

    public string HeaderString
    {
      get { return PropertyValue(() => HeaderString); }
      set { SetPropertyValue(() => HeaderString, value); }
    }

    public string SaveAsFileName
    {
      get { return PropertyValue(() => SaveAsFileName); }
      set { SetPropertyValue(() => SaveAsFileName, value); }
    }

    public bool ShowBrowse
    {
      get { return PropertyValue(() => ShowBrowse); }
      set { SetPropertyValue(() => ShowBrowse, value); }
    }

    public bool ShowReadError
    {
      get { return PropertyValue(() => ShowReadError); }
      set { SetPropertyValue(() => ShowReadError, value); }
    }

    public bool ShowSaveAs
    {
      get { return PropertyValue(() => ShowSaveAs); }
      set { SetPropertyValue(() => ShowSaveAs, value); }
    }

    public CRelayCommand BrowseDb { get; set; }
    public CRelayCommand CreateDescDb { get; set; }
    public CRelayCommand CreateSolarDb { get; set; }
    public CRelayCommand SaveDb { get; set; }
    public CRelayCommand SaveAsDb { get; set; }

    protected bool IsUnsaved { get; set; }

    /// <summary>
    /// Accepts on OK in the base class; derived classes may add checks.
    /// </summary>
    public virtual bool ConfirmOnOK()
    {
      return true;     // no checks
    }

    public bool ConfirmOnCancel()
    {
      if (!this.IsUnsaved) return true;

      var question = App.LocalStr("Mesage_ReallyExit");
      if (string.IsNullOrEmpty(this.DataBasePath))
      {
        question = question + " " + App.LocalStr("Label_Untitled");
      }
      else
      {
        question = question + " " + Path.GetFileName(this.DataBasePath);
      }

      question += App.LocalStr("Label_QuestionMark");

      var resultDialog = MessageBox.Show(Application.Current.MainWindow, question, App.Name,
                                         MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

      // Yes saves first and No discards the changes. Cancel, or a save that does not complete,
      // returns false and keeps the user in place.
      if (resultDialog == MessageBoxResult.Yes)
      {
        this.SaveDbCmdExecute();
        // If the save was cancelled, for example in the Save As dialog, the changes are still
        // pending and leaving is refused.
        if (this.IsUnsaved) return false;
      }

      return (resultDialog != MessageBoxResult.Cancel);
    }

    protected virtual void CreateNewTree()
    {
    }

    protected void OnDatabasePathChange()
    {
      // decides if the db must be loaded in another application mode

      var mustBeDesc = App.CurrentApp.SwitchMode(DataBasePath);
      if (mustBeDesc)
      {
        return;
      }

      // now assumes that DataBasePath is of the current mode's type:

      string newHeader = string.Empty;
      IXmlObjectTree tree = null;
      bool readSuccess = false;
      string path = DataBasePath;

      try
      {
        tree = CObjectTreeFactory.CreateFromXml(path, out readSuccess);
      }
      catch (InvalidOperationException)
      {
        this.ShowReadError = true;
      }

      if (readSuccess)
      {
        string errorMsg;
        if (tree.Validate(out errorMsg))
        {
          App.CurrentDbPathInRegistry = path;
          var filename = System.IO.Path.GetFileName(path);
          newHeader = " - " + filename;
          TreeVM.TreeModel = tree;
        }
        else
        {
          string final = App.LocalStr("Message_DbOpenFail") + "\n\n";
          final += errorMsg;
          MessageBox.Show(final, App.LocalStr("Caption_databaseInconsistent"),
                          MessageBoxButton.OK, MessageBoxImage.Error);
          // Clearing the path re-enters this method through the setter, which resets the header
          // and unsaved state for the empty path.
          this.DataBasePath = string.Empty;
          return;
        }
      }
      else if (DataBasePath != string.Empty)
      {
        DataBasePath = string.Empty;
        return;
      }

      HeaderString = App.Name + newHeader;
      IsUnsaved = false;
    }

    protected void OnTreeModify(object sender, EventArgs args)
    {
      // The star is added only once per unsaved period, and only when the database already exists
      // on disk, so an untitled database keeps its header unchanged.
      if (!IsUnsaved && File.Exists(DataBasePath)) HeaderString += "*";
      IsUnsaved = true;
    }

    /// <summary>
    /// Raising and then lowering ShowSaveAs sends two change notifications. Whatever handles them
    /// must set DlgCancelled and SaveAsFileName before the second one, because both are read right
    /// after. The ref name is overwritten only on success.
    /// </summary>
    protected bool? ShowFileSaveDialog(ref string fileName)
    {
      ShowSaveAs = true;
      ShowSaveAs = false;

      if ((DlgCancelled == false))
      {
        fileName = this.SaveAsFileName;
        return true;
      }
      else
      {
        return false;
      }
    }

    private readonly string defaultSrchTxt = App.LocalStr("Label_SearchTextDefault");

    private CContentTreeVM treeVM;


    // command callback methods

    private bool CanSaveCmdExecute()
    {
      return this.IsUnsaved;
    }

    private bool CanSaveAsCmdExecute()
    {
      return !this.IsEmpty;
    }

    /// <summary>
    /// A path that exists on disk is saved in place and the trailing "*" is stripped from the
    /// header. A new or missing file falls through to Save As.
    /// </summary>
    private void SaveDbCmdExecute()
    {
      string fileName = this.DataBasePath;
      if (File.Exists(fileName))
      {
        this.TreeVM.TreeModel.SaveToFile(fileName);

        this.IsUnsaved = false;

        string text = HeaderString;
        if (text[text.Length-1] == '*')
        {
          HeaderString = text.Substring(0, text.Length-1);
        }
      }
      else
      {
        this.SaveAsDbCmdExecute();
      }
    }

    private void SaveAsDbCmdExecute()
    {
      string fileName = this.DataBasePath;

      var rslt = this.ShowFileSaveDialog(ref fileName);
      if (rslt == true)
      {
        // Setting DataBasePath afterwards reloads the saved file through OnDatabasePathChange,
        // which rebuilds the header from the new file name.
        this.IsUnsaved = false;

        this.TreeVM.TreeModel.SaveToFile(fileName);
        this.DataBasePath = fileName;
      }
    }

    private void BrowseDbCmdExecute()
    {
      if (!this.ConfirmOnCancel()) return;

      this.ShowBrowse = true;
      this.ShowBrowse = false;
    }

    private void CreateDescDbCmdExecute()
    {
      this.CreateDbCmdExecute(ApplicationMode.DescriptionMana);
    }

    /// <summary>
    /// Pending changes are confirmed first, and a refusal leaves everything as it was. The new tree
    /// is created on the singleton view model for the requested mode, with an "Untitled" header.
    /// </summary>
    private void CreateDbCmdExecute(object param)
    {
      if (!this.ConfirmOnCancel()) return;

      var wantedMode = (ApplicationMode)param;

      var newHeaderText = App.Name + " - " + App.LocalStr("Label_Untitled");

      if (wantedMode == ApplicationMode.DescriptionMana)
      {
        CDescriptionMainVM.Instance.CreateNewTree();
        CDescriptionMainVM.Instance.HeaderString = newHeaderText;
      }
      else if (wantedMode == ApplicationMode.SolarMana)
      {
        CSolarMainVM.Instance.CreateNewTree();
        CSolarMainVM.Instance.HeaderString = newHeaderText;
      }
    }
  }
}
