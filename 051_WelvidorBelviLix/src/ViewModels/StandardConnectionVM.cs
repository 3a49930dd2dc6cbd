using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;


namespace Welvidor.BelviLix.ViewModels
{
  /// <summary>
  /// ViewModel for StandardConnection
  /// </summary>
  public partial class StandardConnectionVM: ModelessWindowVM, IConfirmOnExitVM
  {

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="data"></param>
    public StandardConnectionVM( StandardConnectionModelData data) : base()
    {
      // The ShowOnlySolutionsForAll filter and the LastUsed angles are applied later in Init.
      IsExpanded = false;
      primaryAngleChanged = false;
      HasSecondAngleList = false;
      PreviewVm = new CRevViewSelectorVM();
    
      // The lists exist before any view wraps them, and UpdateAngleList and UpdateSecondAngleList
      // clear and refill them in place.
      anglePrimaryItems =  new List<AnglePairItemVM>();
      angleSecondaryItems = new List<AnglePairItemVM>(); 

      IsMultiStandardConnection = data.IsMultiStandardConnection;

      // Lists are built from this data only in OnWindowLoaded, not in the constructor.
      modelData = data; 
      HasError = false;
        
    }

    /// <summary>
    /// Finalizer
    /// </summary>   
    ~StandardConnectionVM()
    {
      // Remove event handler 
      if (PrimaryAngles != null)
        PrimaryAngles.CurrentChanged -= AnglePairChanged;
      if (SecondaryAngles != null)
        SecondaryAngles.CurrentChanged -= AnglePairSecondChanged;      

    }

    /// <summary>
    /// Confugaration changed event
    /// </summary>
    public event EventHandler ConfChanged;

    /// <summary>
    /// Angle changed event
    /// </summary>
    public event EventHandler AngleChanged;

    #region Properties

    /// <summary>
    /// Selected angle pair index of the angle route list
    /// </summary>
    public int AngleIndex
    {
      get
      {
        // The secondary selection wins when a secondary list is shown. If the primary item has
        // RouteIndex 2 and the secondary item has 5, the result is 5.
        if (HasSecondAngleList && SecondaryAngles != null && SecondaryAngles.CurrentItem != null)
        {
          AnglePairItemVM angle = (AnglePairItemVM)SecondaryAngles.CurrentItem;
          return angle.RouteIndex;
        }
        else if (PrimaryAngles != null && PrimaryAngles.CurrentItem != null)
        {
          AnglePairItemVM angle = (AnglePairItemVM)PrimaryAngles.CurrentItem;
          return angle.RouteIndex;
        }
        // -1 means neither list has a current item, for example when the filter has hidden every
        // entry.
        return -1;
      }
    }


    /// <summary>
    /// Saved value of the previously selected primary angle
    /// </summary>
    [RestorableProperty(IsNested = false)]
    public AnglePairItemVM LastUsedPrimaryAngle
    {
      get { return PropertyValue(() => LastUsedPrimaryAngle); }
      set { SetPropertyValue(() => LastUsedPrimaryAngle, value); }
    }


    /// <summary>
    /// Saved value of the previously selected secondary angle
    /// </summary>
    [RestorableProperty(IsNested = false)]
    public AnglePairItemVM LastUsedSecondaryAngle
    {
      get { return PropertyValue(() => LastUsedSecondaryAngle); }
      set { SetPropertyValue(() => LastUsedSecondaryAngle, value); }
    }


    /// <summary>
    /// CRev viewer preview
    /// </summary>
    [RestorableProperty(IsNested = true)]
    public CRevViewSelectorVM PreviewVm
    {
      get; private set;
    }


    /// <summary>
    /// Primary angles
    /// </summary>
    public ListCollectionView PrimaryAngles
    {
      get { return PropertyValue(() => PrimaryAngles); }
      set { SetPropertyValue(() => PrimaryAngles, value); }
    }

    /// <summary>
    /// Secondary angles
    /// </summary>
    public ListCollectionView SecondaryAngles
    {
      get { return PropertyValue(() => SecondaryAngles); }
      set { SetPropertyValue(() => SecondaryAngles, value); }
    }

    /// <summary>
    /// Junction type selection
    /// </summary>
    public int JunctionType
    {
      get { return PropertyValue(() => JunctionType); }
      set
      {
        SetPropertyValue(() => JunctionType, value);
        //Modify_2022.04.29
        JunctionTypeChanged((JunctionTypeEnum)value);

      }
    }

    /// <summary>
    /// Modify_2022.04.29
    /// True = Has secondary angle list
    /// </summary>
    public bool HasSecondAngleList
    {
      get { return PropertyValue(() => HasSecondAngleList); }
      set { SetPropertyValue(() => HasSecondAngleList, value); }
    }

    /// <summary>
    /// Modify_2022.04.29
    /// True = Tap is enabled
    /// </summary>
    public bool TapIsEnabled
    {
      get { return PropertyValue(() => TapIsEnabled); }
      set { SetPropertyValue(() => TapIsEnabled, value); }
    }

    /// <summary>
    /// Modify_2022.04.29
    /// True = Tee is enabled
    /// </summary>
    public bool TeeIsEnabled
    {
      get { return PropertyValue(() => TeeIsEnabled); }
      set { SetPropertyValue(() => TeeIsEnabled, value); }
    }

    /// <summary>
    /// Modify_2021.08.12:
    /// True if the Standard connection layout is expanded
    /// </summary>
    [RestorableProperty(IsNested = false)]
    public bool IsExpanded
    {
      get { return PropertyValue(() => IsExpanded); }
      set { SetPropertyValue(() => IsExpanded, value); }
    }

    /// <summary>
    /// Modify_2022.04.29
    /// True if multiconnection is supported
    /// </summary>
    public bool IsMultiStandardConnection
    {
      get { return PropertyValue(() => IsMultiStandardConnection); }
      set { SetPropertyValue(() => IsMultiStandardConnection, value); }
    }

    
    /// <summary>
    /// Filter only solutions that are suitable for routings 
    /// without additional angles or routing geometry changes
    /// </summary>
    [RestorableProperty(IsNested = false)]
    public bool ShowOnlySolutionsForAll
    {
      get { return PropertyValue(() => ShowOnlySolutionsForAll); }
      set
      {
        SetPropertyValue(() => ShowOnlySolutionsForAll, value);
        // Reapplies the filter at once. SetFilters tolerates views that do not exist yet, so this
        // is harmless during restore before Init.
        SetFilters();
      }
    }

    /// <summary>
    /// True if there is a error message
    /// </summary>
    public bool HasError
    {
      get { return PropertyValue(() => HasError); }
      set { SetPropertyValue(() => HasError, value); }
    }

    /// <summary>
    /// True if there is an error or a warning
    /// </summary>
    public bool HasErrorOrWarning
    {
      get { return PropertyValue(() => HasErrorOrWarning); }
      set { SetPropertyValue(() => HasErrorOrWarning, value); }
    }


    /// <summary>
    /// Error message
    /// </summary>
    public string ErrorMsg
    {
      get { return PropertyValue(() => ErrorMsg); }
      set
      {
        SetPropertyValue(() => ErrorMsg, value);
        // A non-empty error sets both flags. An empty one clears only HasError, and
        // HasErrorOrWarning stays set while WarningMsg is still non-empty.
        if (!string.IsNullOrEmpty(value))
        {
          HasError = true;
          HasErrorOrWarning = true;
        }
        else
          HasError = false;

        //There was a error message but all error messages have been cleared
        //Modify_2022.05.06
        if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(WarningMsg))
          HasErrorOrWarning = false;
      }
    }


    /// <summary>
    /// Warning message, this doesn't prevent the solution
    /// </summary>
    public string WarningMsg
    {
      get { return PropertyValue(() => WarningMsg); }
      set
      {
        // A warning never touches HasError, so a warning alone shows without blocking the
        // solution.
        SetPropertyValue(() => WarningMsg, value);
        //There is a warning message
        //Modify_2022.04.29
        if (!string.IsNullOrEmpty(value))        
          HasErrorOrWarning = true;
       
        //There was a warning message but all warning messages have been cleared
        //Modify_2022.05.06
        if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(ErrorMsg))
          HasErrorOrWarning = false;
      }
    }

    /// <summary>
    /// Selected junction type. This is for the Revit API index
    /// </summary>
    public PreferredJunctionType SelectedJunctionType { get; set; }

    #endregion

    #region Methods


    /// <summary>
    /// Window loaded event. 
    /// </summary>
    public override void OnWindowLoaded()
    {

      //Initialize
      Init(modelData);
      
      //Call base
      base.OnWindowLoaded();
    }

    /// <summary>
    /// Handle OK; save the last used angles.
    /// </summary>
    /// <returns>
    /// True, confirm OK
    /// False, don't confirm OK
    /// </returns>
    public virtual bool ConfirmOnOK()
    {
      //Save last used angles
      //If user can select different solutions per routing, this doesn't make sense
      SaveLastUsedAngles();
     
      // OK is never refused. The only side effect is saving the last used angles.
      return true;
    }


    /// <summary>
    /// Confirm cancel.
    /// </summary>
    /// <returns>
    /// True, confirm cancel of the changes.
    /// False, don't confirm cancel.
    /// </returns>
    public virtual bool ConfirmOnCancel()
    {
      // Cancel is never refused, and nothing is saved.
      return true;
    }



    /// <summary>
    /// Save last used angles
    /// </summary>
    public void SaveLastUsedAngles()
    {
      // Each list is saved on its own terms, and a list without a current item keeps its earlier
      // saved value.
      if (PrimaryAngles != null && PrimaryAngles.CurrentItem != null)
        LastUsedPrimaryAngle = (AnglePairItemVM)PrimaryAngles.CurrentItem;
        if (SecondaryAngles != null && SecondaryAngles.CurrentItem != null)
          LastUsedSecondaryAngle = (AnglePairItemVM)SecondaryAngles.CurrentItem;
    }

    /// <summary>
    /// Modify_2021.08.12: Removed the warning message stuff
    /// Update angle pair list.
    /// </summary>
    /// <param name="pairs">New angle pairs</param>
    public void UpdateAngleList(List<AnglePair> pairs)
    {
      initDone = false;

      // Returns before Init has created the views, so a call that comes before the window loads
      // does nothing.
      if (PrimaryAngles == null)
        return;
      if (modelData == null)
        return;

      AnglePairItemVM prevSelectedPrimary = null;
      if (PrimaryAngles != null && PrimaryAngles.CurrentItem != null)
        prevSelectedPrimary = (AnglePairItemVM)PrimaryAngles.CurrentItem;
      AnglePairItemVM prevSelectedSecondary = null;
      if (SecondaryAngles != null && SecondaryAngles.CurrentItem != null)
        prevSelectedSecondary = (AnglePairItemVM)SecondaryAngles.CurrentItem;
    
      // Sorts the caller's list in place, and modelData keeps that same list.
      pairs.Sort();
      modelData.Angles = pairs;
    
      // PrimaryAngles wraps anglePrimaryItems, so the list is emptied and the view refreshed
      // before it is refilled.
      anglePrimaryItems.Clear();
     
      PrimaryAngles.Refresh();
      
      AnglePairItemVM prevSelectedMatch = null;
      AnglePairItemVM firstVisible = null;
      foreach (AnglePair d in pairs)
      {
        AnglePairItemVM angle = new AnglePairItemVM(d.Angle1, d.Angle2, d.RouteIndex, d.IsSolutionForAll);
        if (firstVisible == null)
        {
          // With the filter on, this takes the first visible item. With it off, it takes the first
          // item.
          if ((ShowOnlySolutionsForAll && angle.IsVisible) || !ShowOnlySolutionsForAll)
            firstVisible = angle;          
        }

        // The earlier selection is matched by its texts, because the new items are fresh objects.
        // A hidden match is not used while the filter is on.
        if (prevSelectedPrimary != null && prevSelectedPrimary.Text1 == angle.Text1 && prevSelectedPrimary.Text2 == angle.Text2)
        {
          if ((ShowOnlySolutionsForAll && angle.IsVisible) || !ShowOnlySolutionsForAll)
            prevSelectedMatch = angle;
        }

        foreach (AnglePair p in d.SecondaryList)
        {
          AnglePairItemVM second = new AnglePairItemVM(p.Angle1, p.Angle2, p.RouteIndex, p.IsSolutionForAll);
          angle.SecondaryAngleList.Add(second);
        }
        anglePrimaryItems.Add(angle);
      }

      AnglePairItemVM selectedItem = null;
      if (prevSelectedMatch != null)
      {
        prevSelectedMatch.IsSelected = true;
        selectedItem = prevSelectedMatch;
      }
      else if (firstVisible != null)
      {
        firstVisible.IsSelected = true;
        selectedItem = firstVisible;
      }

      if (selectedItem != null)
      {
        PrimaryAngles.MoveCurrentTo(selectedItem);
      }
      else
      {
        // Falls back to the view's first item when nothing matched, which can leave no current
        // item.
        PrimaryAngles.MoveCurrentToFirst();
        if (PrimaryAngles.CurrentItem != null)
          selectedItem = (AnglePairItemVM)PrimaryAngles.CurrentItem;
      }

      PrimaryAngles.Refresh();

      if (angleSecondaryItems != null && SecondaryAngles != null)
      {
        angleSecondaryItems.Clear();
        SecondaryAngles.Refresh();

      }

      // The secondary list is rebuilt only when the chosen primary item has secondary pairs.
      if (selectedItem != null && selectedItem.SecondaryAngleList.Count > 0)
      {
        HasSecondAngleList = true;
        UpdateSecondAngleList(selectedItem.SecondaryAngleList);
      }
      
      initDone = true;
      
    }


    /// <summary>
    /// Modify_2022.04.29
    /// Add warning message
    /// </summary>
    /// <param name="msg"></param>
    public void AddWarningMessage( string msg)
    {
      if (string.IsNullOrEmpty(msg))
        return;
      else if (!string.IsNullOrEmpty(WarningMsg) && WarningMsg.Contains(msg))
        return;
      else
      {
        // Messages are joined by newlines. With "A" stored, adding "B" gives "A\nB", and adding
        // "A" again leaves it unchanged.
        if (!string.IsNullOrEmpty(WarningMsg))
          WarningMsg += "\n";
        WarningMsg += msg;
      }
    }

    /// <summary>
    /// Modify_2021.08.12:
    /// Sends Configuration changed event
    /// </summary>
    protected void SendConfChanged()
    {
      //Modify_2021.08.12
      ConfChanged(this, EventArgs.Empty);
    }


    /// <summary>
    /// Modify_2021.08.12:
    /// Update second angle list to another listbox
    /// </summary>
    /// <param name="items">Second angle list items</param>
    private void UpdateSecondAngleList(List<AnglePairItemVM> items)
    {
      // The view is created lazily, because the first primary selection may have had no secondary
      // list.
      if (SecondaryAngles == null)
      {
        SecondaryAngles = new ListCollectionView(angleSecondaryItems);
        SetFilters();
        SecondaryAngles.CurrentChanged += AnglePairSecondChanged;
      }

      AnglePairItemVM prevSelected = null; 
      if (SecondaryAngles.CurrentItem != null)      
        prevSelected = (AnglePairItemVM)SecondaryAngles.CurrentItem;
      angleSecondaryItems.Clear();
      SecondaryAngles.Refresh();

     
      // These items may carry IsSelected from an earlier selection, so they are all cleared before
      // one is chosen.
      foreach (AnglePairItemVM item in items)
      {
        //Remove the old selection that may have leaked from primary angles
        item.IsSelected = false;
      }

      //Populate the list of angles and sort it. insertpoint will be the previous item if it's not null,
      //or there is any match.
      angleSecondaryItems.AddRange(items);
      angleSecondaryItems.Sort();
     
      SecondaryAngles.Refresh();
      
      //Select the correct value from the angle list if any value match.
      //Otherwise select the first value (IsSelected == 0). 
      bool foundPrevSelected = false;
      foreach (AnglePairItemVM item in angleSecondaryItems)
      {
        // Only a visible item equal to the previous selection is restored. The first match wins,
        // so the choice is deterministic.
        if (item.Equals(prevSelected) && item.IsVisible)
        {
          item.IsSelected = true;
          SecondaryAngles.MoveCurrentTo(item);
          foundPrevSelected = true;
          break;  //Multiple items may meet the filter. Selecting a random item is not acceptable
        }

      }

      // With no match, the view's first item becomes current, after filtering.
      if (!foundPrevSelected)
        SecondaryAngles.MoveCurrentToFirst();
    }

    /// <summary>
    /// Initialize
    /// </summary>
    /// <param name="data"></param>
    private void Init(StandardConnectionModelData data)
    {     
      // JunctionType below is set while initDone is false, so JunctionTypeChanged returns early
      // and no ConfChanged is sent during setup.
      initDone = false;

      //Create angle lists
      CreateAngleLists();

      //Default values
      TapIsEnabled = true;
      TeeIsEnabled = true;

      //Set the API preferred junction type
      if (data.JunctionType == PreferredJunctionType.Tap)
        JunctionType = (int)JunctionTypeEnum.tap;
      else
        JunctionType = (int)JunctionTypeEnum.tee;

      // Needed because the JunctionType setter skipped its mapping while initDone was false.
      SelectedJunctionType = data.JunctionType;

      // The disable flags are applied after the defaults, so either junction can end up disabled
      // whatever the preferred type is.
      if (data.DisableTap)
        TapIsEnabled = false;

      if (data.DisableTee)
        TeeIsEnabled = false;
      
      initDone = true;

    }

    /// <summary>
    /// Modify_2021.08.12: Removed Problem Manager livetune
    /// A primary angle pair value changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void AnglePairChanged(object sender, EventArgs e)
    {

      if (!InUse)
        return;

      // Handlers ignore CurrentChanged while initDone is false, so selection moves made during
      // Init or UpdateAngleList never raise AngleChanged.
      if (!initDone)
        return;

      AnglePairItemVM angle = null;
      if (PrimaryAngles.CurrentItem != null)
        angle = (AnglePairItemVM)PrimaryAngles.CurrentItem;

      if (angle != null)
      {
        // Set while the secondary list is rebuilt, so AnglePairSecondChanged stays quiet and one
        // primary change raises AngleChanged only once.
        primaryAngleChanged = true;
        //Find out the secondary angle list and update it
        if (angle.SecondaryAngleList.Count > 0)
        {          
          HasSecondAngleList = true;
          UpdateSecondAngleList(angle.SecondaryAngleList);
        }
        else
          HasSecondAngleList = false;

        //Send angle changed event
        AngleChanged(this, EventArgs.Empty);
        primaryAngleChanged = false;
      }

    }


    /// <summary>
    /// Modify_2021.08.12:
    /// A secondary angle pair value changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void AnglePairSecondChanged( object sender, EventArgs e)
    {
      if (!InUse)
        return;

      if (!initDone)
        return;

      AnglePairItemVM angle = null;
      if ( SecondaryAngles.CurrentItem != null)
        angle = (AnglePairItemVM)SecondaryAngles.CurrentItem;

      // Moves caused by a primary change are skipped here, because AnglePairChanged raises the
      // event itself afterwards.
      if (angle != null && !primaryAngleChanged)
      {
        AngleChanged(this, EventArgs.Empty);        
      }

    }


    /// <summary>
    /// Modify_2021.08.12:
    /// Modify_2022.04.29:
    /// Junction type changed
    /// </summary>
    /// <param name="junction">New junction type</param>
    private void JunctionTypeChanged(JunctionTypeEnum junction)
    {
      if (!InUse)
        return;

      if (!initDone)
        return;

      // Any value other than tap maps to Tee.
      if (junction == JunctionTypeEnum.tap)
        SelectedJunctionType = PreferredJunctionType.Tap;
      else
        SelectedJunctionType = PreferredJunctionType.Tee;

      // Raised only after Init, so only user changes send ConfChanged.
      SendConfChanged();

    }


    /// <summary>
    /// Create angle lists
    /// </summary>
    private void CreateAngleLists()
    {
      // Sorts modelData.Angles in place before items are built, so list order follows AnglePair
      // ordering.
      modelData.Angles.Sort();
     
      AnglePairItemVM lastUsed = null;
      AnglePairItemVM firstVisible = null;
     
      foreach (AnglePair d in modelData.Angles)
      {
        AnglePairItemVM angle = new AnglePairItemVM(d.Angle1, d.Angle2, d.RouteIndex, d.IsSolutionForAll);
      
        if (firstVisible == null)
        {
          if ((ShowOnlySolutionsForAll && angle.IsVisible) || !ShowOnlySolutionsForAll)
            firstVisible = angle;
        }

        // The restored primary angle is matched with Equals and must be visible while the filter
        // is on.
        if (LastUsedPrimaryAngle != null && angle.Equals(LastUsedPrimaryAngle))
        {
          if ((ShowOnlySolutionsForAll && angle.IsVisible) || !ShowOnlySolutionsForAll)
            lastUsed = angle;
        }

        foreach ( AnglePair p in d.SecondaryList)
        {
          AnglePairItemVM second = new AnglePairItemVM(p.Angle1, p.Angle2, p.RouteIndex, p.IsSolutionForAll);
          angle.SecondaryAngleList.Add(second);
        }
        anglePrimaryItems.Add(angle);
      }
      PrimaryAngles = new ListCollectionView( anglePrimaryItems);
      SetFilters();
      AnglePairItemVM selectedItem = null;
      if (lastUsed != null)
        selectedItem = lastUsed;
      else if (firstVisible != null)
        selectedItem = firstVisible;
      
      if (selectedItem != null)
      {
        selectedItem.IsSelected = true;
        PrimaryAngles.MoveCurrentTo(selectedItem);
      }
      else
      {
        PrimaryAngles.MoveCurrentToFirst();
        if (PrimaryAngles.CurrentItem != null)
          selectedItem = (AnglePairItemVM)PrimaryAngles.CurrentItem;
      }

      PrimaryAngles.Refresh();
      
      // Subscribed only after the initial selection is made.
      PrimaryAngles.CurrentChanged += AnglePairChanged;

      if (selectedItem != null && selectedItem.SecondaryAngleList.Count > 0)
      {
        HasSecondAngleList = true;
        angleSecondaryItems.AddRange( selectedItem.SecondaryAngleList);
        angleSecondaryItems.Sort();

        SecondaryAngles = new ListCollectionView(angleSecondaryItems);
        SetFilters();
        // The saved secondary angle is restored only when the saved primary angle was restored
        // too. Otherwise the first secondary is used.
        if (lastUsed == null || LastUsedSecondaryAngle == null)
          SecondaryAngles.MoveCurrentToFirst();
        else
        {
          bool foundMatch = false;
          foreach (AnglePairItemVM item in angleSecondaryItems)
          {
            if (item.Equals(LastUsedSecondaryAngle))
            {
              //Modify_2021.08.06: Fix the issue, when same item can be found from primary and secondary list
              if ((ShowOnlySolutionsForAll && item.IsVisible) || !ShowOnlySolutionsForAll)
              {
                item.IsSelected = true;
                SecondaryAngles.MoveCurrentTo(item);
                foundMatch = true;
                break; //Multiple items may meet the filter. Selecting a random item is not acceptable
              }
            }            
          }

          if (!foundMatch)
            SecondaryAngles.MoveCurrentToFirst();
        }

        // Subscribed only when a secondary view was created here. Otherwise UpdateSecondAngleList
        // subscribes it later.
        SecondaryAngles.CurrentChanged += AnglePairSecondChanged;
      }
    }


    /// <summary>
    /// Set view source filters
    /// </summary>
    private void SetFilters()
    {

      if (ShowOnlySolutionsForAll)
      {
        //Modify_2022.05.05: Set filter if it's no set before OR list is empty - otherwise nothing can be filtered
        if (PrimaryAngles != null && PrimaryAngles.Filter == null)
        {
          PrimaryAngles.Filter = SimpleItemVM.IsItemVisible;

          //If there are no items left, the angle should be changed if it can be changed
          if (PrimaryAngles.IsEmpty)
            AngleChanged(this, EventArgs.Empty);
          else if (PrimaryAngles.CurrentItem == null)
            PrimaryAngles.MoveCurrentToFirst();
        }

        //Modify_2022.05.05: Set filter if it's no set before OR list is empty - otherwise nothing can be filtered
        if (SecondaryAngles != null && SecondaryAngles.Filter == null)
        {
          SecondaryAngles.Filter = SimpleItemVM.IsItemVisible;

          if (SecondaryAngles.CurrentItem == null)
            SecondaryAngles.MoveCurrentToFirst();
        }
      }
      else
      {

        if (PrimaryAngles != null)
        {
          // Clearing the filter can leave no current item, so the first item is made current
          // again.
          PrimaryAngles.Filter = null;
          if (PrimaryAngles.CurrentItem == null)
            PrimaryAngles.MoveCurrentToFirst();
        }

        if (SecondaryAngles != null)
        {
          SecondaryAngles.Filter = null;
          if (SecondaryAngles.CurrentItem == null)
            SecondaryAngles.MoveCurrentToFirst();
        }
      }
    }


    #endregion


    #region private fields

    /// <summary>
    /// Modify_2022.04.29
    /// </summary>
    private StandardConnectionModelData modelData;
    /// <summary>
    /// True: Initialization done, this is checked whenever calculations are made
    /// </summary>
    private bool initDone;
    /// <summary>
    /// True: Primary angle changed
    /// </summary>
    private bool primaryAngleChanged;
    /// <summary>
    /// Primary angle pairs
    /// </summary>
    private List<AnglePairItemVM> anglePrimaryItems;
    /// <summary>
    /// Secondary angle pairs
    /// </summary>
    private List<AnglePairItemVM> angleSecondaryItems;


    #endregion
  
  }
}
