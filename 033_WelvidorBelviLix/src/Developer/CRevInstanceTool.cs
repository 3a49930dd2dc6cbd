/*
 * Supplies Revit helper code and external command classes. CRevInstanceTool builds a family tree
 * grouped by category, keeps one static host wall that is rebuilt once it is deleted, finds a
 * wall's inner face and the lowest level, and lets the user pick a point; its static box and point
 * values are handed out once and then cleared. CRevLevelInstallGrid matches a pipe curve type to
 * the grid's family symbol through the elbow fitting. Most command classes carry only attributes,
 * while the cable tray filling commands collect DirectShape generic models (by pick, by view
 * ownership or all of them) and pass them to CableTrayFilling.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.Utils;
using RelayCommand = Welvidor.WPFAPI.Utils.RelayCommand;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Features.Electrical;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.Developer
{
  partial class CRevInstanceTool : IDisposable
  {
    #region Public methods
    /// <summary>
    /// The application is read from the document, so a null document throws here even though the
    /// static helpers accept null.
    /// </summary>
    public CRevInstanceTool(Document document, UIDocument uiDoc)
    {
      m_document= document;
      m_uiDocument= uiDoc;
      m_application= document.Application;
      // Keeps the instance reachable until the constructor has finished storing its fields.
      GC.KeepAlive(this);
    }
      

    
    /// <summary>
    /// Builds a two-level tree: a root named "Families", then one child per category that has
    /// families, each holding one item per family. A null document gives the root with no children.
    /// </summary>
    public static CRevProjectItem createFamilyTree(Document document)
    {
      CRevProjectItem item= new CRevProjectCategoryItem(0,"Families");
            
      if (document != null)
      {
        string categoryName= null;
        List<BuiltInCategory> categories= CRevInstanceTool.categories();
        
        foreach(BuiltInCategory bic in categories)
        {
          // Categories with no families add no node, so the tree never holds empty category
          // branches.
          List<Family> families=ElementIter.Families(document,bic);
          
          if (families.Count>0)
          {
            CRevCategory cat= new CRevCategory(bic,document);
            categoryName= cat.name();
                        
            // A category whose name resolves to null is skipped, and its families are left out of
            // the tree.
            if (categoryName != null)
            {
              CRevProjectItem catItem= new CRevProjectCategoryItem(0,categoryName);
              
              foreach(Family f in families)
              {
                CRevProjectItem familyItem= new CRevProjectFamilyItem(f.Name,f);
                                
                catItem.addChild(familyItem);
              }
                           
              item.addChild(catItem);
            }
          }
        }
      }
      
      return item;
    }
      
    /// <summary>
    /// Returns a cached wall and creates a new one only when none is cached or the cached one is no
    /// longer valid, for example after it was deleted. The cache is static, so once a wall is
    /// valid, later calls return it whatever document is passed.
    /// </summary>
    public static Wall baseHostWall(Document document)
    {
      Wall wall;
      if (document == null)
        wall= null;
      else
      {
        if (m_bigWall!=null)
        {
          // IsValidObject turns false once the wall's element is gone, so the wall is rebuilt
          // instead of returning a dead reference.
          if (!m_bigWall.IsValidObject)
            m_bigWall= createBaseHostWall(document);
        } 
        else
          m_bigWall= createBaseHostWall(document);
        
        wall= m_bigWall;
      }
      return wall;
    }
    
    /// <summary>
    /// Returns the stored box and clears it, so a second call returns null.
    /// </summary>
    public static BoundingBoxXYZ previousBoundingBox()
    {
      BoundingBoxXYZ box;
      box= m_previousBoundingBox;
      m_previousBoundingBox= null;
      return box;
    }

    /// <summary>
    /// Returns the stored point and clears it, so a second call returns null.
    /// </summary>
    public static XYZ previousSelectionPoint()
    {
      XYZ point;
      point= m_previousSelectionPoint;
      m_previousSelectionPoint= null;
      return point;
    }
   
    /// <summary>
    /// U1 marshalling passes the bool as one byte when the property is used across an interop
    /// boundary; in managed code it is a plain bool.
    /// </summary>
    public bool enblLOD350
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return m_enbl350;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        m_enbl350= value;
      }
    }

    public bool enblLOD200
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return m_enbl200;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        m_enbl200= value;
      }
    }

    #endregion

    #region Protected methods
    /// <summary>
    /// Scans every level and keeps the one with the smallest elevation. Returns null when the list
    /// is null or empty.
    /// </summary>
    protected static Level lowestLevel(Document document)
    {
      Level lowestLevel= null;
      List<Level> ll;
      Level level= null;
      
      ll= ElementIterGeneric.Elements<Level>(document);
      if (ll == null)
        lowestLevel= null;
      else
      {
        // This start value limits the result: a level only wins if its elevation is below 1000000,
        // so levels at or above it are never returned. For example, levels at 0 and -3 give the
        // one at -3.
        double eleva= 1000000d;
        foreach (Element item in ll)
        {
          level= item as Level;
          if (level.Elevation < eleva)
          {
            eleva= level.Elevation;
            lowestLevel= level;
          }
        }
      }
      return lowestLevel;
    }
    
    /// <summary>
    /// Returns the first planar face of the wall's solids that is vertical, runs along the wall
    /// line and points against wall.Orientation. Returns null for a null wall, a wall without a
    /// location curve, missing geometry or no face that matches.
    /// </summary>
    protected static Face innerFaceOfWall(Wall wall)
    {
      Face innerFace;
      if (wall == null)
        innerFace= null;
      else
      {
        LocationCurve location= wall.Location as LocationCurve;
        if (location == null)
          innerFace= null;
        else
        {
          Options options;
          options= new Options();
          // Faces only carry references when ComputeReferences is set, which callers need if they
          // host or dimension against the face.
          options.ComputeReferences= true;
          
          GeometryElement tmpgeom= wall.get_Geometry(options);
          if (tmpgeom== null)
            innerFace= null;
          else
          {
            XYZ startpoint= location.Curve.GetEndPoint(0);
            XYZ endpoint= location.Curve.GetEndPoint(1);
            XYZ normal= wall.Orientation;
            // The wall's line direction, from start point to end point, normalized so the dot
            // products below compare cosines.
            XYZ lineDirection= new XYZ((endpoint.X - startpoint.X), (endpoint.Y - startpoint.Y), (endpoint.Z - startpoint.Z));
            lineDirection.Normalize();
            
            Face face= null;
            foreach (GeometryObject geomobj in tmpgeom)
            {
              Solid solid= geomobj as Solid;
              if ((null != solid))
              {
                foreach (Face tmpface in solid.Faces)
                {
                  PlanarFace pface= tmpface as PlanarFace;
                  if (pface != null)
                  {
                    bool isVertical= false;
                    double normcheck1= XYZ.BasisZ.DotProduct(pface.FaceNormal);
                    // A face normal at a right angle to Z (cosine under 0.0001) means a vertical
                    // face, which drops the top and bottom faces.
                    if (Math.Abs(normcheck1) < 0.0001)
                      isVertical= true;
                    
                    if (isVertical)
                    {
                      bool isLongFace= false;
                      double normcheck2= lineDirection.DotProduct(pface.FaceNormal);
                      // A normal at a right angle to the wall line drops the end faces and leaves
                      // the two long sides.
                      if (Math.Abs(normcheck2) < 0.0001)
                        isLongFace= true;
                      
                      if (isLongFace)
                      {
                        bool isInnerFace;
                        // Of the two long sides, the one whose normal points against the wall's
                        // orientation vector is taken as the inner face; the other points with it.
                        if (normal.DotProduct(pface.FaceNormal) < 0.0)
                        {
                          isInnerFace= true;
                        }
                        else
                        {
                          isInnerFace= false;
                        }
                        if (isInnerFace)
                        {
                          face= tmpface;
                          
                          // Stops at the first match in this solid; the check below then ends the
                          // outer loop as well.
                          break;
                        }
                      }
                    }
                  }
                }
                if (face!=null)
                  break;
              }
            }
            innerFace= face;
          }
        }
      }
      return innerFace;
    }

    /// <summary>
    /// Lets the user pick a point with the given tip text. Cancelling returns null, while any other
    /// exception from PickPoint goes on to the caller.
    /// </summary>
    protected XYZ selectLevelPoint(UIDocument uiDocument, string tipText)
    {
      XYZ point;
      if (uiDocument == null)
        point= null;
      else
      {
        point= null;
        try
        {
          XYZ value;
          value= uiDocument.Selection.PickPoint(tipText);
          point= value;
        }
        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
        {
          point= null;
          return point;
        }
        GC.KeepAlive(this);
      }
      return point;
    }

    #endregion

    #region Private methods
    private void cleanUp()
    {
    }

    /// <summary>
    /// Standard dispose pattern: only the explicit Dispose call (disposing true) runs cleanUp.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        cleanUp();
    }
    public void Dispose()
    {
      Dispose(true);
      // SuppressFinalize stops the runtime from calling a finalizer for an object that has already
      // been disposed.
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }

    #endregion

    #region Static fields
    /// <summary>
    /// These static fields hold one value shared by all instances; the read methods above return
    /// the value and reset it to null.
    /// </summary>
    private static BoundingBoxXYZ m_previousBoundingBox= null;
    private static XYZ m_previousSelectionPoint= null;
    #endregion
    #region Protected fields
    /// <summary>
    /// Shared by every document and instance; baseHostWall is its only shown reader and writer.
    /// </summary>
    private static Wall m_bigWall;
    #endregion

    #region Private fields

    private bool m_enbl350, m_enbl200;
    private UIDocument m_uiDocument;
    private Document m_document;
    private Autodesk.Revit.ApplicationServices.Application m_application;
    #endregion
  }
  
  /// <summary>
  /// Holds the data for one cell of the install grid: two size and angle pairs, the element placed
  /// there and its install result.
  /// </summary>
  class CRevLevelInstallGridItem : IDisposable
  {
    #region Public methods
    public Tuple<double, double> sizeAndAngle
    {
      get
      {
        return m_sizeAndAngle;
      }
      set
      {
        m_sizeAndAngle = value;
      }
    }

    public Tuple<double, double> sizeAndAngleHeader
    {
      get
      {
        return m_sizeAndAngleHeader;
      }
      set
      {
        m_sizeAndAngleHeader = value;
      }
    }

    public CRevElement element
    {
      get
      {
        return m_element;
      }
      set
      {
        m_element= value;
      }
    }

    public InstallResult installResult
    {
      get
      {
        return m_installResult;
      }
      set
      {
        m_installResult= value;
      }
    }

    #endregion

    #region Private methods
    private void cleanUp()
    {
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        cleanUp();
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
    #endregion
    #region Private fields
    Tuple<double, double> m_sizeAndAngle;
    Tuple<double, double> m_sizeAndAngleHeader;
    CRevElement m_element;
    InstallResult m_installResult;
    #endregion
  }
    
  
  partial class CRevLevelInstallGrid: IDisposable
  {
    /// <summary>
    /// Rows of cells; the list is handed out directly, so callers that change it change the grid's
    /// own data.
    /// </summary>
    public List<List<CRevLevelInstallGridItem>> gridItems
    {
      get
      {
        return m_gridItems;
      }
    }
    
    /// <summary>
    /// Goes through the document's pipe curve types and returns the first whose active elbow
    /// fitting for the given dimension has the same UniqueId as the grid's family symbol, or null
    /// if none matches. m_familySym must be set before any type reports an elbow.
    /// </summary>
    private CRevCurveType pipeCurveType(DimensionData elbowDimension)
    {
      Element typeElement;
      CRevCurveType cType, peCurveType;
      string uniqueId, tmpUniqueId;
      List<CRevCurveType> curveTypes= null;
      peCurveType= null;
      cType= null;
      typeElement= null;
      tmpUniqueId= null;
      uniqueId = null;
      
      curveTypes= CRevCurveType.curveTypes(m_document,BuiltInCategory.OST_PipeCurves);
      peCurveType= null;
      foreach(CRevCurveType tmpCurveType in curveTypes)
      {
        // Types with no active elbow for this dimension return null and are skipped.
        typeElement= tmpCurveType.activeFittingType(RoutingPreferenceRuleGroupType.Elbows,elbowDimension);
        if(typeElement!= null)
        {
          tmpUniqueId= typeElement.UniqueId;
          uniqueId= m_familySym.UniqueId;
          // Matching on UniqueId compares element identity rather than the family or type name.
          if(tmpUniqueId.Equals(uniqueId))
          {
            peCurveType= tmpCurveType;
            break;
          }
        }
      }
      
      GC.KeepAlive(this);
      return peCurveType;
    }
    
    #region Private methods
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        this.cleanUp();
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
    
    #endregion

    #region Private fields
    Document m_document;
    List<List<CRevLevelInstallGridItem>> m_gridItems;
    XYZ m_cellBoxSize, m_baseXYZ;
    FamilySymbol m_familySym;
    Level m_baseLevel;
    XYZ m_gridBoxSize;
    double m_headerMinHeight;
    string m_headerTitleY;
    string m_headerTitleX;
    double m_headerTitleYMinWidth;
    double m_headerTitleXMinWidth;
    double m_headerValueMinWidth;
    CRevProductDataSource m_productDataSource;
    #endregion
    
  }
  
  
  /// <summary>
  /// Declares its behaviour through attributes only: manual transactions, no command data in
  /// journals, no dataset demand and no view check. All run logic comes from CExtBaseCommand.
  /// </summary>
  [Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.JournalingAttribute(JournalingMode.NoCommandData),
  ARevDatasetDemand(false), 
  ARevIgnoreViewChecking(true),
  ARevVirtualDbCategories(28)]
  public class CExtSaveVirtualDb: CExtBaseCommand
  {
  }

  /// <summary>
  /// Derives from CExtSaveVirtualDb and repeats its transaction, journaling, dataset and view check
  /// attributes, but does not declare a virtual database categories attribute of its own.
  /// </summary>
  [Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.JournalingAttribute(JournalingMode.NoCommandData),
  ARevDatasetDemand(false), 
  ARevIgnoreViewChecking(true)]
  public class CExtQmodelExtractor: CExtSaveVirtualDb
  {
  }
}

namespace Welvidor.BelviLix
{
  //==================Cable packet connection=====================
  
  [ARevValidViewType(ViewType.FloorPlan,ViewType.CeilingPlan,ViewType.EngineeringPlan,
                  ViewType.AreaPlan,ViewType.Elevation,ViewType.Section),
    Autodesk.Revit.Attributes.RegenerationAttribute(RegenerationOption.Manual),
    Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual),
    Autodesk.Revit.Attributes.JournalingAttribute(JournalingMode.NoCommandData),
    ARevViewWorkPlane(true), 
    ARevDatasetDemandAttribute(false), 
    CommandIdAttribute(CommandId.CableLayout)]
  public class CExtCreateCablePacketConnection : CExtBaseCommand
  {
  }
      
  /// <summary>
  /// The valid view types list the plan, elevation and section views in which this command may run;
  /// the body is empty, so the base command does the work.
  /// </summary>
  [ARevValidViewType(ViewType.FloorPlan,ViewType.CeilingPlan,ViewType.EngineeringPlan,
                  ViewType.AreaPlan,ViewType.Elevation,ViewType.Section),
  Autodesk.Revit.Attributes.RegenerationAttribute(RegenerationOption.Manual),
    Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual),
    Autodesk.Revit.Attributes.JournalingAttribute(JournalingMode.NoCommandData),
    ARevViewWorkPlane(true), 
    ARevDatasetDemandAttribute(false), 
    CommandIdAttribute(CommandId.CableLayoutShowConn)]
  public class CExtShowCablePacketConnection : CExtBaseCommand
  {
  }
      

      
  /// <summary>
  /// Unlike the show and create commands it ignores view checking, so it can run in any view.
  /// </summary>
  [Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.JournalingAttribute(JournalingMode.NoCommandData),
  ARevDatasetDemandAttribute(false),  
   ARevIgnoreViewChecking(true), 
  Autodesk.Revit.Attributes.RegenerationAttribute(RegenerationOption.Manual),
   CommandId(CommandId.CableLayoutHideConn)]
  public class CExtHideCablePacketConnection : CExtBaseCommand
  {
  }
  
  
  //===============================================
  //=============Cable Packet route================
  
 [ARevDatasetDemand(true),
  Autodesk.Revit.Attributes.JournalingAttribute(JournalingMode.NoCommandData),
 Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual),
  ARevVirtualDbContentId(VirtualDataContentId.ConduitData),
  ARevVirtualDbCategories(BuiltInCategory.OST_Conduit),
  CommandId(CommandId.CableLayoutPacketRoute)]
  public class CExtCablePacketRoute : CExtBaseCommand
  {
  }
  
  //=================Conduit hide==============================
     
  [Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.JournalingAttribute(JournalingMode.NoCommandData),
  ARevDatasetDemandAttribute(true),
  ARevVirtualDbContentId(VirtualDataContentId.ConduitData),
  ARevVirtualDbCategories(BuiltInCategory.OST_Conduit),
  CommandId(CommandId.CableLayoutRouteHide)]
  public class CExtHideConduit : CExtBaseCommand
  {
  }
  //====================================================
  //=================Conduit unhide==============================
  
  [Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.JournalingAttribute(JournalingMode.NoCommandData),
  ARevDatasetDemandAttribute(true),
  ARevVirtualDbContentId(VirtualDataContentId.ConduitData),
  ARevVirtualDbCategories(BuiltInCategory.OST_Conduit),
  CommandId(CommandId.CableLayoutRouteShow)]
  public class CExtUnhideConduit : CExtBaseCommand
  {
    /// <summary>Shows again the conduits that the hide command hid.</summary>
    private protected override bool performCommandTasks() => new Features.Electrical.HideConduit(m_uiApplication).UnHideConduit();
  }
  //====================================================

  [ARevDatasetDemand(true),
  ARevValidViewType(ViewType.FloorPlan,ViewType.CeilingPlan,ViewType.EngineeringPlan,
                  ViewType.AreaPlan,ViewType.Elevation,ViewType.Section,
                  ViewType.DraftingView, ViewType.Legend, ViewType.Detail),
  Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual),
  Autodesk.Revit.Attributes.JournalingAttribute(JournalingMode.NoCommandData),
  ARevViewWorkPlane(true),
  CommandId(CommandId.MEPCDirectShapeFiller)
  ]
  public class CExtCableTrayFilling : CExtBaseCommand
  {
    
  }//EOC


  /// <summary>
  /// Opens the same view types as the filling command, plus drafting, legend and detail views.
  /// </summary>
  [ARevDatasetDemand(true),
  ARevValidViewType(ViewType.FloorPlan,ViewType.CeilingPlan,ViewType.EngineeringPlan,
                  ViewType.AreaPlan,ViewType.Elevation,ViewType.Section,
                  ViewType.DraftingView, ViewType.Legend, ViewType.Detail),
  Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual),
  Autodesk.Revit.Attributes.JournalingAttribute(JournalingMode.NoCommandData),
  ARevViewWorkPlane(true),
  CommandId(CommandId.MEPCCableTrayFillerEdit)
  ]
  public class CExtEditCableTrayFilling : CExtBaseCommand
  {
    /// <summary>Edits the cable layout element the user picks.</summary>
    private protected override bool performCommandTasks()
    {
      // Does nothing and returns false when the user picks no element, so the edit only runs on a
      // real selection.
      Element element= selectElement();
      return element != null && new Features.Electrical.CableTrayFilling(m_uiApplication).EditLayoutObject(element);
    }

    /// <summary>
    /// Prompts for one element, filtered to the Generic Model category and the DirectShape type.
    /// Whatever the user picks is returned.
    /// </summary>
    private Element selectElement()
    {
      CRevSelection selection= null;
      Element el;
      CRevCategoryFilterRule catFilter= null;
      CRevElementTypeFilterRule typeFilter= null;
      
      CRevSelection revSelection = new CRevSelection(m_uiApplication.ActiveUIDocument);
      Element returnValue;
      bool aCadd= false;
      try
      {
        selection= revSelection;
        catFilter= new CRevCategoryFilterRule();
        catFilter.addCondition(BuiltInCategory.OST_GenericModel);
        selection.filter.addRule(catFilter);
        typeFilter= new CRevElementTypeFilterRule(typeof(DirectShape));
        selection.filter.addRule(typeFilter);
        // DirectShapes are turned on explicitly alongside the type rule, so the filter can accept
        // the filling shapes.
        selection.filter.allowDirectShapes= true;
        el= selection.selectElement(true,CRevString.localStr(73686,"Select cable layout element"));
        // Set only after the pick succeeds: if an exception is thrown, finally disposes the
        // selection and the exception goes on; on success the finally block skips it and the line
        // below disposes it, so it is disposed once on either path.
        aCadd= true;
      }
      finally
      {
        if (!aCadd)
          selection.Dispose();
      }
      selection.Dispose();
      Element tmpReturnValue= el;
      GC.KeepAlive(this);
      returnValue= tmpReturnValue;
      return returnValue;
    }
  }//EOC

  [ARevViewWorkPlane(true),
  ARevValidViewType(ViewType.FloorPlan,ViewType.CeilingPlan,ViewType.EngineeringPlan,
                  ViewType.AreaPlan,ViewType.Elevation,ViewType.Section,
                  ViewType.DraftingView, ViewType.Legend, ViewType.Detail),
  Autodesk.Revit.Attributes.TransactionAttribute(TransactionMode.Manual),
  Autodesk.Revit.Attributes.JournalingAttribute(JournalingMode.NoCommandData),
  ARevDatasetDemand(true),
  CommandId(CommandId.MEPCCableTrayUpdateFiller)
  ]
  public class CExtUpdateCableTrayFilling : CExtBaseCommand
  {
    /// <summary>
    /// Button ids of the selection mode toolbar; Close (0) matches none of the branches in
    /// selectElements, so it ends with no elements.
    /// </summary>
    private const int SelectionModeClose= 0;
    private const int SelectionModePick= 1;
    private const int SelectionModeView= 2;
    private const int SelectionModeAll= 3;

    private ToolWindow m_toolWnd;

    /// <summary>Updates the cable layout elements chosen in the selection mode, and reports what was done.</summary>
    private protected override bool performCommandTasks()
    {
      List<Element> elements= null;
      // Returns false without touching the document when no elements were collected.
      if (!selectElements(ref elements))
        return false;
      var result= new CRevOperationResult();
      bool updated= new Features.Electrical.CableTrayFilling(m_uiApplication).UpdateLayoutObjects(elements, result);
      // The report view only opens when the update recorded entries.
      if (result.Count > 0)
        CRevResultReportView.show(m_uiApplication, result);
      return updated;
    }

    /// <summary>
    /// Every toolbar button, close included, calls this. Closing the window lets the wait in
    /// selectElements return, and then the chosen id is read from the model.
    /// </summary>
    private void onUserClose(object param)
    {
      m_toolWnd.Close();
      GC.KeepAlive(this);
    }
    
    [return: MarshalAs(UnmanagedType.U1)]
    private bool selectElements(ref List<Autodesk.Revit.DB.Element> elements)
    {
          
      bool success= true;
      CRevSelection selectionTypes= null;
      CRevToolBarVM model;
      int selectedType= SelectionModePick;
      RelayCommand relayButton;
      CRevCategoryFilterRule catFilter= null;
      Autodesk.Revit.DB.Rectangle rect= null;
      model= null;
      relayButton= null;
      selectionTypes= null;
      catFilter= null;
      List<Element> tmpElevations;
      CRevElementTypeFilterRule typeFilter;
      elements= null;
      typeFilter= null;
      CRevSelection selection= null;
      List<Element> tmpelevs;
      
      if(Welvidor.RevitAPI.Common.SelectionExtension.Count(m_uiDocument.Selection)==0)//if selection is empty, ask it
      {
        m_toolWnd= new ToolWindow();
        // Places the toolbar at the top-left corner of the active view's window.
        rect= CRevView.activeView(m_uiDocument.Document).uiView(m_uiDocument).GetWindowRectangle();
        m_toolWnd.Top= rect.Top;
        m_toolWnd.Left= rect.Left;
        
        model= new CRevToolBarVM(CRevString.localStr(73682,"Selection mode"), "RangeSelectionTemplate");
        relayButton= new RelayCommand(new Action<object>(onUserClose));
        RelayCommand closeCommand2= new RelayCommand(new Action<object>(onUserClose));
        model.AddButton(new CRevToolBarButtonVM(SelectionModePick,relayButton));
        model.AddButton(new CRevToolBarButtonVM(SelectionModeView,relayButton));
        model.AddButton(new CRevToolBarButtonVM(SelectionModeAll,relayButton));
        model.CloseButton= new CRevToolBarButtonVM(SelectionModeClose, closeCommand2);
        
        WindowManager.Instance.ShowModelessWindow(m_toolWnd,model);
        // Blocks until the modeless window closes, so SelectedButtonId is read only after the user
        // has chosen.
        CRevUtil.waitForWindow(m_toolWnd);
        selectedType= model.SelectedButtonId();
      }
      
      if (selectedType == SelectionModePick)
      {
        selectionTypes= new CRevSelection(m_uiApplication.ActiveUIDocument);
        bool aCadd= false;
        try
        {
          selection= selectionTypes;
          catFilter= new CRevCategoryFilterRule();
          catFilter.addCondition(BuiltInCategory.OST_GenericModel);
          selection.filter.addRule(catFilter);
          typeFilter= new CRevElementTypeFilterRule(typeof(DirectShape));
          selection.filter.addRule(typeFilter);
          selection.filter.allowDirectShapes= true;
          elements= selection.selectElements(PreSelectionMode.ActiveView,CRevString.localStr(73684,"Select cable layout elements"));
          // Same dispose rule as selectElement: finally disposes only if the selection throws,
          // otherwise the line after it does.
          aCadd= true;
        }
        finally
        {
          if (!aCadd)
            selection.Dispose();
        }
        selectionTypes.Dispose();
      }
      else if (selectedType == SelectionModeView)
      {
        elements= new List<Element>();
        tmpElevations= ElementIter.Elements(m_document,BuiltInCategory.OST_GenericModel,true);
        foreach(Element tmpElev2 in tmpElevations)
        {
          // Exact type comparison, so only elements whose runtime type is DirectShape itself are
          // kept.
          if(tmpElev2.GetType()!=typeof(DirectShape))
            continue;
          // success is still true at this point, so this keeps the shapes that IsOwnedByView
          // reports as owned by the active view.
          if(CableTrayFilling.IsOwnedByView(tmpElev2,m_document.ActiveView.UniqueId)==success)
            elements.Add(tmpElev2);
        }
      }
      else if (selectedType == SelectionModeAll)
      {
        elements= new List<Element>();
        // All mode: every DirectShape generic model that ElementIter returns, whatever view owns
        // it.
        tmpelevs= ElementIter.Elements(m_document,BuiltInCategory.OST_GenericModel,true);
        foreach(Element tmpElement2 in tmpelevs)
        {
          if(tmpElement2.GetType()!=typeof(DirectShape))
            continue;
          elements.Add(tmpElement2);
        }
      }
      
      // A null list (Close or an unknown button id) and an empty list both count as failure.
      if (elements==null || elements.Count<=0)
      {
        GC.KeepAlive(this);
        success= false;
      }
      else
      {
        success= true;
      }
      
      return success;
    }
  }//EOC
}
