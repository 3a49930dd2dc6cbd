/*
 * Shows a mouse-driven preview of copied branch elements as the geometry of one temporary
 * DirectShape. A single transaction is started when the shape is created and committed just after
 * the shape is deleted, so the shape does not outlast the preview. Dispose performs this cleanup,
 * which suits a using block. Each mouse move maps the cursor to a model point and corrects its
 * height or depth for the active view type. It then redraws the shape with a transform built from
 * that point, the reference connector and axes, and the toolbar's mirror and rotation values. Q or
 * Space turns the rotation by 90 degrees.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Drawing;
using Welvidor.BelviLix.ViewModels;
using Autodesk.Revit.UI.Events;
using Welvidor;
using Welvidor.BelviLix.Interop.Utils;

#nullable enable

namespace Welvidor.BelviLix.Features.Common.BranchTools
{
    /// <summary>
    /// 用鼠标对齐的移动，旋转，镜射，继承自IDisposable
    /// <para>构造函数中进行所有构造，过程都添加至DirectShape里。整个类生成的对象可以使用using关键字，保证最后析构，把DirectShape删除，事务关闭</para>
    /// </summary>
    public class TransformBranchesByHook : IDisposable
    {
        /// <summary>
        /// Revit界面中的这个活文档对象，为了等会把trans Point处理完后添加至项目文件中
        /// </summary>
        private UIDocument revitUIDoc;
        private IntPtr toolbarWindowHandle; //获取tool bar的窗口句柄，在事件响应中避免toolbar变换数值引起几何修改
        private CRevToolBarCopyBranchVM toolBarVm;

        private System.Drawing.Point currentScreenPt; // 当前鼠标对应的屏幕位置
        private XYZ? currentModelPoint; // 当前鼠标位置对应模型空间中的坐标数值

        /// <summary>
        /// Open exactly while CopiedDirectShape is not null: Init starts it only when creating the
        /// shape, and Delete commits it only after removing the shape.
        /// </summary>
        private Transaction directShapeTransaction; // 负责临时添加的DirectShape的事务
        private BuiltInCategory currentCategory = BuiltInCategory.INVALID; // 当前支管的类型
        private ICollection<ElementId> allElementIds; // 拷贝对象的内部所有图元的ID

        private XYZ firstReferencePoint; // 第一个点击，也即是拷贝和跟随的参考点
        private Connector firstConnector; // 第一个点击选中的连接件

        private XYZ rotateAxis; // 支管的旋转轴
        private XYZ directionOfMainSegments; // 支管上其他部分的朝向

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uiDoc">当前的Revit文档</param>
        /// <param name="toolbarWindowHandle">工具栏窗口的句柄</param>
        /// <param name="toolBarVm">显示工具栏的VM界面</param>
        /// <param name="category">所选支管的类别数值</param>
        /// <param name="elementIds">所选支管的Revit类型ID</param>
        /// <param name="firstReferencePoint">跟随移动的第一个参考点</param>
        /// <param name="firstConnector">第一个参考点所在的连接件</param>
        /// <param name="rotateAxis">支管旋转的轴的方向</param>
        /// <param name="directionOfMainSegments">主系统的走向，用来判定镜射的轴</param>
        public TransformBranchesByHook(UIDocument uiDoc, IntPtr toolbarWindowHandle, CRevToolBarCopyBranchVM toolBarVm,
            BuiltInCategory category, ICollection<ElementId> elementIds, XYZ firstReferencePoint, Connector firstConnector,
            XYZ rotateAxis, XYZ directionOfMainSegments)
        {
            this.revitUIDoc = uiDoc;
            this.toolbarWindowHandle = toolbarWindowHandle;
            this.toolBarVm = toolBarVm; // 获取工具栏VM，从这里面可以读取各种控件的当前数值
            this.currentCategory = category;
            this.allElementIds = elementIds;
            this.firstReferencePoint = firstReferencePoint;
            this.firstConnector = firstConnector;
            this.rotateAxis = rotateAxis;
            this.directionOfMainSegments = directionOfMainSegments;

            // Starts at (0,0), so the first move is handled unless the cursor sits exactly at the
            // screen origin.
            this.currentScreenPt = new System.Drawing.Point();

            // Only created here; InitTemporaryDirectShape, called next, starts it together with
            // the shape.
            this.directShapeTransaction = new Transaction(revitUIDoc.Document, "Create DirectShape"); // 先开启DirectShape的事务
            InitTemporaryDirectShape(); // 初始化
        }

        /// <summary>
        /// Null means no preview exists and no transaction is open; Init and Delete test it to
        /// decide whether to start or to commit.
        /// </summary>
        public DirectShape? CopiedDirectShape { get; set; }

        public void Dispose()
        {
            // Does nothing when there is no shape; otherwise the shape is removed and the open
            // transaction is committed.
            this.DeleteTemporaryDirectShape();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// <see cref="Autodesk.Revit.UI.UIApplication.MouseMoved"/>
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Event data.</param>
        public void MouseMoveEventHandler_Hook(object? sender, MouseEventArgs e)
        {
            // 如果开启了精准位置，并且捕捉了一个点，那么不用处理了
            if (toolBarVm.IsAccuratePosition && !toolBarVm.IsFreePoint)
            {
                // A snapped exact point removes the preview, and any other mode recreates it if it
                // is missing. This runs before the early returns below, so on every event the
                // shape's presence follows the toolbar mode even when no redraw happens.
                this.DeleteTemporaryDirectShape();
            }
            else
            {
                this.InitTemporaryDirectShape();
            }

            // 判断是不是在当前工作窗口中，现场修改参数的时候，不开启动态跟随
            if (CRevUtil.getHandleOfFocusWindow() == this.toolbarWindowHandle)
            {
                return;
            }

            // Moves with the middle button held do not move the preview.
            if (e.Button == MouseButtons.Middle)
            {
                return;
            }

            var screenPt = System.Windows.Forms.Cursor.Position;
            if (currentScreenPt.Equals(screenPt)) // 如果鼠标没有变动，也不需要处理
            {
                return;
            }

            currentScreenPt = screenPt; // 更新至新的位置
            CRevView currentView = new CRevView(revitUIDoc.Document.ActiveView);
            currentModelPoint = currentView.toModelCoordinatesInAllViews(revitUIDoc, currentScreenPt); // 更新至新的模型空间中的坐标
            // When the screen point cannot be mapped to the model, the preview keeps its last
            // position.
            if (currentModelPoint == null)
            {
                return;
            }

            // The corrected point is the one TransformCopiedGeometries passes to
            // CalculateTransform.
            ModifyHeightOfModelPoint(currentView);
            TransformCopiedGeometries();
        }

        /// <summary>
        /// 响应键盘消息，按Q/Space键旋转
        /// </summary>
        /// <param name="sender">Event sender object.</param>
        /// <param name="e">Event data.</param>
        /// <returns>0对应<see cref="CancellationHint.Cancel"/>, 1对应<see cref="CancellationHint.Modified"/>.</returns>
        public int KeyboardEventHandler(object? sender, KeyEventArgs e)
        {
            bool isClickedQkey = e.KeyCode == Keys.Q || e.KeyCode == Keys.Space;
            if (isClickedQkey)
            {
                // Adds a quarter turn and wraps the result into one turn: 300 gives 390 then 30,
                // -450 gives -360 then 0, and -90 gives 0 with no loop.
                double currentAngle = toolBarVm.RotateAngle.Value + 90.0;
                if (currentAngle > 0.0)
                {
                    while (currentAngle >= 360.0)
                    {
                        currentAngle -= 360.0;
                    }
                }
                else
                {
                    while (currentAngle <= -360.0)
                    {
                        currentAngle += 360.0;
                    }
                }

                // Written back to the toolbar view model, which TransformCopiedGeometries reads
                // for the angle.
                toolBarVm.RotateAngle.Value = currentAngle;
                this.TransformCopiedGeometries();

                revitUIDoc.RefreshActiveView();

                // Returns 1 only for Q or Space, and 0 for every other key.
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// 删除临时的DirectShape，并提交其事务
        /// </summary>
        public void DeleteTemporaryDirectShape()
        {
            if (CopiedDirectShape != null)
            {
                revitUIDoc.Document.Delete(CopiedDirectShape.Id);
                // The shape is deleted inside the transaction before the commit, which also frees
                // the transaction for the next Start.
                this.directShapeTransaction.Commit();

                CopiedDirectShape = null;
            }
        }

        public void InitTemporaryDirectShape()
        {
            if (CopiedDirectShape == null)
            {
                directShapeTransaction.Start();
                // The shape's category comes from the branch category given to the constructor.
                this.CopiedDirectShape = DirectShape.CreateElement(revitUIDoc.Document, new ElementId(currentCategory));
                this.CopiedDirectShape.ApplicationId = "copiedDirectShape id";
                this.CopiedDirectShape.ApplicationDataId = "copiedDirectShape method id";
            }
        }

        private void TransformCopiedGeometries()
        {
            // Rebuilt on each call from the fixed reference data together with the current cursor
            // point, mirror flag and rotation angle.
            Transform transMove = BranchToolUtils.CalculateTransform(firstReferencePoint, currentModelPoint, firstConnector,
                this.rotateAxis, this.directionOfMainSegments,
                this.toolBarVm.IsMirror, this.toolBarVm.RotateAngle.Value);

            // No shape exists while an exact point is snapped, so nothing is redrawn then.
            if (CopiedDirectShape != null)
            {
                BranchToolUtils.AddGeometriesFromElementsToDirectShape(revitUIDoc.Document, this.allElementIds, this.firstReferencePoint,
                    transMove, CopiedDirectShape);
            }
        }

        /// <summary>
        /// 捕获界面中的Height数值，添加至CopiedPoint
        /// </summary>
        /// <param name="revView"></param>
        private void ModifyHeightOfModelPoint(CRevView revView)
        {
            Autodesk.Revit.DB.ViewType currentViewType = revitUIDoc.Document.ActiveView.ViewType;
            if (currentViewType == ViewType.FloorPlan || currentViewType == ViewType.CeilingPlan
                || currentViewType == ViewType.Section)
            {
                // The shift is half the difference between the view's top and bottom offsets at
                // the point: offsets of 0 mm and 3000 mm give 1500 mm, which converts to about
                // 4.92 feet, Revit's internal length unit.
                double bottom = revView.bottomOffset_mm(currentModelPoint);
                double top = revView.topOffset_mm(currentModelPoint);
                double height = (top - bottom) / 2.0;

                double heightInternal = UnitUtils.ConvertToInternalUnits(height, UnitTypeId.Millimeters);
                if (currentViewType == ViewType.FloorPlan || currentViewType == ViewType.CeilingPlan)
                {
                    // Plan views apply the shift along Z.
                    currentModelPoint = new XYZ(currentModelPoint.X, currentModelPoint.Y, currentModelPoint.Z + heightInternal);
                }
                else if (currentViewType == ViewType.Section)
                {
                    XYZ viewDirection = revitUIDoc.Document.ActiveView.ViewDirection;
                    // A section applies the shift to whichever model axis it looks along, within
                    // tolerance 0.1, so a section looking along Y moves the point in Y.
                    if (CRevGeomUtils.isParallel(XYZ.BasisZ, viewDirection, 0.1))
                    {
                        currentModelPoint = new XYZ(currentModelPoint.X, currentModelPoint.Y, currentModelPoint.Z + heightInternal);
                    }
                    else if (CRevGeomUtils.isParallel(XYZ.BasisY, viewDirection, 0.1))
                    {
                        currentModelPoint = new XYZ(currentModelPoint.X, currentModelPoint.Y + heightInternal, currentModelPoint.Z);
                    }
                    else if (CRevGeomUtils.isParallel(XYZ.BasisX, viewDirection, 0.1))
                    {
                        currentModelPoint = new XYZ(currentModelPoint.X + heightInternal, currentModelPoint.Y, currentModelPoint.Z);
                    }
                    else
                    {
                        // Oblique sections instead project the point to the reference point's
                        // depth.
                        ModifyHeightOfModelPointInSectionView();
                    }
                }
            }
            else if (currentViewType == ViewType.ThreeD)
            {
                // 3D views ignore the offsets and place the point on the horizontal plane through
                // the first reference point.
                ModifyHeightOfModelPointIn3DView();
            }
        }

        /// <summary>
        /// 如果内容是在三维视口中：
        /// <para>在经过第一个参考点的水平面上，寻找对应的点</para>
        /// </summary>
        private void ModifyHeightOfModelPointIn3DView()
        {
            XYZ viewDirection = this.revitUIDoc.Document.ActiveView.ViewDirection;
            // The point slides along the view direction until it reaches the reference point's
            // height.
            Line line = Line.CreateUnbound(currentModelPoint, viewDirection);

            XYZ normalToPlane = XYZ.BasisZ;
            XYZ originOfPlane = this.firstReferencePoint;
            Plane plane = Plane.CreateByNormalAndOrigin(normalToPlane, originOfPlane);

            var intersection = CRevGeomUtils.intersectLineWithPlane(line, plane);
            // If no intersection is found, for example with a horizontal view direction, the
            // mapped point is kept unchanged.
            if (intersection != null)
            {
                this.currentModelPoint = intersection;
            }
        }

        /// <summary>
        /// 如果内容是在剖面视图的时候：
        /// 那么采取点到平面的投影办法，寻找有条线，从currentViewPt延伸，任何一个点的终点坐标和查询的点保持相同方向
        /// </summary>
        private void ModifyHeightOfModelPointInSectionView()
        {
            XYZ viewDirection = this.revitUIDoc.Document.ActiveView.ViewDirection;
            Line line = Line.CreateUnbound(currentModelPoint, viewDirection);

            // The plane faces the view and passes through the first reference point, so the point
            // moves along the view direction to the reference point's depth.
            XYZ normalToPlane = viewDirection;
            XYZ originOfPlane = this.firstReferencePoint;
            Plane plane = Plane.CreateByNormalAndOrigin(normalToPlane, originOfPlane);

            var intersection = CRevGeomUtils.intersectLineWithPlane(line, plane);
            if (intersection != null)
            {
                this.currentModelPoint = intersection;
            }
        }
    }
}
