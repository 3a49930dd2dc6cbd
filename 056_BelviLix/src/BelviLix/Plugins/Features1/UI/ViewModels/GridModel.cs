/*
 * Wraps Revit grids for an editing list. GridInfo takes a single Grid or a MultiSegmentGrid and
 * records its name, type and pinned state, plus one CurveInfo (curve and extents) for each member
 * grid. It also keeps the initial name and type code so HasChanged can detect edits. The Name and
 * TypeCode setters and scope-box changes report through static Action hooks that the owner assigns
 * once for all instances. SetName and SetTypeCode store values and raise PropertyChanged.
 * Linked-model grids go through SetOtherData, which maps their geometry into host coordinates and
 * marks them newly added.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BelviLix.Plugins.Features1.UI.Models;
using Welvidor;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public class GridTypeInfo : NotifyPropertyChanged
    {
        public string TypeName { get; set; }

        public long Code { get; set; }
    }

    public class CurveInfo
    {
        public Element Element { get; set; }
        public Curve GridCurve { get; set; }
        public Outline GridOutline {get;set;}

        /// <summary>
        /// Returns InvalidElementId when the element is null or no longer valid, for example after
        /// it was deleted.
        /// </summary>
        public ElementId ElementId
        {
            get
            {
                if (Element == null || !Element.IsValidObject)
                {
                    return ElementId.InvalidElementId;
                }

                return Element?.Id;
            }
        }
    }

    [LinkInstanceClass(Catecgory = BuiltInCategory.OST_Grids, Title = "Inherit grids", GridTitle = "Link grids"
                     , StyleName = "GridsFromLinkedModelStyle")]
    public class GridInfo : ScopeBoxData, IComparable<GridInfo>
    {
        /// <summary>
        /// These static hooks are shared by every GridInfo, so assigning one replaces it for all
        /// instances. Each call site uses ?.Invoke, so a hook that is not assigned is skipped.
        /// </summary>
        public static Action UpdateBtnStatus;
        public static Action<GridInfo, String> CheckIsNameUnique;
        public static Action<GridInfo> UpdateMultiSelType;
        public static Action<GridInfo> UpdateMultiScopeBox;
        public List<CurveInfo> LstCurveInfo { get; set; } = new List<CurveInfo>();
        private string m_initName;
        private long m_initTypeCode;

        private string m_name;
        private long m_typeCode;
        private bool m_bSingelGrid = true;

        public GridInfo()
        {
        }

        public GridInfo(Document doc, Grid grid)
        {
            InitData(doc, grid);
        }

        public GridInfo(Document doc, MultiSegmentGrid multiGrid)
        {
            InitData(doc, multiGrid);
        }

        /// <summary>
        /// Fields are written directly, so no hooks fire while the object is being built. The
        /// initial name and type code are captured last, so a fresh wrapper shows no name or type
        /// change. A pinned grid starts disabled, and DefaultEnable keeps that starting state.
        /// SetOtherData passes false to skip InitScopeBoxData.
        /// </summary>
        private void InitData(Document doc, Grid grid, bool bInitScopeBox=true)
        {
            if (grid == null)
            {
                return;
            }

            if(bInitScopeBox)
            {
                InitScopeBoxData(grid);
            }
            m_name = grid.Name;
            Element = grid;
            IsEnable = !grid.Pinned;
            DefaultEnable = IsEnable;
            var type = doc.GetElement(grid.GetTypeId());

            m_typeCode = ElemId.GetValue(type.Id);
            this.Type = type.Name;
            IsSingleGrid = true;

            CurveInfo info = new CurveInfo();
            info.Element = grid;
            info.GridCurve = grid.Curve;
            info.GridOutline = grid.GetExtents();
            this.LstCurveInfo.Add(info);
            m_initName = Name; // the same
            m_initTypeCode = TypeCode; // the same
        }

        /// <summary>
        /// A multi-segment grid with no member ids returns before any state is set. Member ids that
        /// do not resolve to a Grid are skipped, so LstCurveInfo can hold fewer entries than
        /// GetGridIds returns.
        /// </summary>
        private void InitData(Document doc, MultiSegmentGrid multiGrid)
        {
            if (multiGrid == null)
            {
                return;
            }

            var gridIds = multiGrid.GetGridIds();
            if (gridIds.Count < 1)
            {
                return;
            }

            this.InitScopeBoxData(multiGrid);
            
            Element = multiGrid;
            IsEnable = !multiGrid.Pinned;
            DefaultEnable = IsEnable;
            m_name = multiGrid.Name;
            m_initName = multiGrid.Name; // the same
            var type = doc.GetElement(multiGrid.GetTypeId());
            Type = type.Name;
            m_typeCode = ElemId.GetValue(type.Id);
            m_initTypeCode = TypeCode; // the same
            IsSingleGrid = false;

            foreach (var id in gridIds)
            {
                var grid = doc.GetElement(id) as Grid;
                if (grid != null)
                {
                    CurveInfo info = new CurveInfo();
                    info.Element = grid;
                    info.GridCurve = grid.Curve;
                    info.GridOutline = grid.GetExtents();
                    this.LstCurveInfo.Add(info);
                }
            }
        }

        /// <summary>
        /// The setter never writes m_name. For a non-empty value that differs from the current
        /// name, it passes the proposed name to CheckIsNameUnique. For any non-empty value, it
        /// calls UpdateBtnStatus. The stored name changes only through SetName, initialisation or
        /// Clone. A null or empty value is ignored.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set
            {
                if (!String.IsNullOrEmpty(value)) 
                {
                    if(m_name != value)
                    {
                        CheckIsNameUnique?.Invoke(this, value);
                    }
                    UpdateBtnStatus?.Invoke();
                }
            }
        }

        /// <summary>
        /// Stores the value and then fires UpdateMultiSelType and UpdateBtnStatus. It raises no
        /// PropertyChanged, unlike SetTypeCode.
        /// </summary>
        public long TypeCode
        {
            get { return m_typeCode; }
            set { m_typeCode = value; UpdateMultiSelType?.Invoke(this);  UpdateBtnStatus?.Invoke();  }
        }
        public string Type { get; set; }

        public bool IsNewlyAdded { get; set; }

        public bool IsSingleGrid
        {
            get { return m_bSingelGrid; }
            set
            {
                m_bSingelGrid = value;
                this.OnPropertyChanged("IsSingleGrid");
            }
        }

        public ElementId ElementId
        {
            get
            {
                if (Element == null || !Element.IsValidObject)
                {
                    return ElementId.InvalidElementId;
                }

                return Element?.Id;
            }
        }

        public void SetName(String name)
        {
            m_name = name;
            OnPropertyChanged("Name");
        }

        public void SetTypeCode(long typeCode)
        {
            m_typeCode = typeCode;
            OnPropertyChanged("TypeCode");
        }

        /// <summary>
        /// Copies through private fields, so the Name and TypeCode hooks do not fire. Each curve
        /// and outline is copied into a new object, while Element and each CurveInfo.Element still
        /// refer to the same Revit elements. The initial name and type code are carried over, so
        /// name and type change tracking matches the source.
        /// </summary>
        public GridInfo Clone()
        {
            GridInfo retGrid = new GridInfo();
                        
            CopyScopeBoxTo(retGrid);

            retGrid.IsChecked = this.IsChecked;
            retGrid.m_initName = m_initName;
            retGrid.m_initTypeCode = m_initTypeCode;
            retGrid.m_name = this.Name;
            retGrid.Type = this.Type;
            retGrid.m_typeCode = this.TypeCode;
            retGrid.IsNewlyAdded = this.IsNewlyAdded;
            retGrid.IsSingleGrid = this.IsSingleGrid;
            
            foreach(var oldInfo in LstCurveInfo)
            {
                CurveInfo newInfo = new CurveInfo();
                newInfo.Element = oldInfo.Element;
                newInfo.GridCurve = oldInfo.GridCurve.Clone();
                newInfo.GridOutline = new Outline(oldInfo.GridOutline);
                retGrid.LstCurveInfo.Add(newInfo);
            }

            retGrid.Element = this.Element;
            return retGrid;
        }

        /// <summary>
        /// Compares only against the initial values. For example, a grid loaded as "A" and set to
        /// "B" through SetName returns true, and setting it back to "A" makes it return false
        /// again.
        /// </summary>
        public bool HasChanged()
        {
            return HasScopeBoxChanged() || m_initName != Name || m_initTypeCode != TypeCode || IsNewlyAdded;
        }

        /// <summary>
        /// diff is flipped so that it always points toward +Y, which keeps its angle to X between 0
        /// and π. For example, start (0,0,0) and end (1,3,0) give an angle of about 71.6°, so this
        /// returns true. End (3,1,0) gives about 18.4°, so it returns false.
        /// </summary>
        private bool IsYDirection(XYZ startPoint, XYZ endPoint)
        {
            XYZ diff = startPoint - endPoint;
            if (startPoint.Y < endPoint.Y)
            {
                diff = -diff;
            }

            double angle = diff.AngleTo(XYZ.BasisX);
            if (angle > Math.PI / 4 && angle < 3 * Math.PI / 4)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses only the first CurveInfo of each grid. Y-direction grids sort first, ordered by
        /// ascending start X; the other grids follow, ordered by descending start Y. It returns 0
        /// only for a null other or an empty curve list; equal coordinates give 1 or -1.
        /// </summary>
        public int CompareTo(GridInfo other)
        {
            if (other == null)
            {
                return 0;
            }

            if (LstCurveInfo.Count < 1 || other.LstCurveInfo.Count < 1)
            {
                return 0;
            }

            CurveInfo left = LstCurveInfo[0];
            CurveInfo right = other.LstCurveInfo[0];
            XYZ leftStart = left.GridCurve.GetEndPoint(0);
            XYZ leftEnd = left.GridCurve.GetEndPoint(1);
            XYZ rightStart = right.GridCurve.GetEndPoint(0);
            XYZ rightEnd = right.GridCurve.GetEndPoint(1);
            bool leftIsY = IsYDirection(leftStart, leftEnd);
            bool rightIsY = IsYDirection(rightStart, rightEnd);

            if (leftIsY && rightIsY)
            {
                return leftStart.X < rightStart.X ? -1 : 1;
            }
            else if (leftIsY && !rightIsY)
            {
                return -1;
            }
            else if (!leftIsY && rightIsY)
            {
                return 1;
            }
            else if(!leftIsY && !rightIsY)
            {
                return leftStart.Y < rightStart.Y ? 1 : -1;
            }
            else
            {
                return 1;
            }
        }

        public override void ScopeBoxActionInvoke()
        {
            UpdateBtnStatus?.Invoke();
            UpdateMultiScopeBox?.Invoke(this);
        }

        /// <summary>
        /// If element is not a Grid, InitData does nothing, and only Element and the enabled flags
        /// are set. Setting IsNewlyAdded makes HasChanged return true.
        /// </summary>
        override public void SetOtherData(RevitLinkInstance linkInstance, Element element)
        {
            Grid grid = element as Grid;
            InitData(element.Document, grid, false);
            IsNewlyAdded = true;
            Element = element;
            // transform
            Transform t = linkInstance.GetTransform();
            foreach (var info in LstCurveInfo)
            {
                info.Element = element;
                info.GridCurve = info.GridCurve.CreateTransformed(t);
                XYZ mn = info.GridOutline.MinimumPoint;
                XYZ mx = info.GridOutline.MaximumPoint;
                // The outline starts at the transformed minimum corner, and the loop adds the
                // other seven corners, so the result is the axis-aligned box around the rotated
                // extents. The bits of i choose min or max on each axis: i = 5 (binary 101) gives
                // (mx.X, mn.Y, mx.Z).
                Outline outline = new Outline(t.OfPoint(mn), t.OfPoint(mn));
                for (int i = 1; i < 8; i++)
                {
                    outline.AddPoint(t.OfPoint(new XYZ((i & 1) == 0 ? mn.X : mx.X, (i & 2) == 0 ? mn.Y : mx.Y, (i & 4) == 0 ? mn.Z : mx.Z)));
                }
                info.GridOutline = outline;
            }
            IsEnable = !element.Pinned;
            DefaultEnable = IsEnable;
        }
    }
}
