/*
 * Lets the user pick two corners of a rectangle lying on a given plane, with a rubber-band
 * rectangle drawn as the cursor moves. After the first point, a sketch plane built from the plane
 * is set on the active view and a thread mouse hook feeds cursor moves to RevitRubberPick. The
 * second point then comes from MagiRubberInterface.PickPoint with a RubbleDrawRectangle preview.
 * All model changes sit in one transaction group that is rolled back at the end or on failure, and
 * the results return through the ref parameters.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;

namespace RalreRen
{
    public class MagiRubberRectangle
    {
        public static void PickRectangle(UIDocument _uidoc, string statusPromptPt1, string statusPromptPt2, ref XYZ _pt1, ref XYZ _pt2, Plane _sketchPlane)
        {
            if (_uidoc == null)
                return;

            if (_sketchPlane == null)
                return;

            //try catch문 사용 안한 이유: 만약 실패하면 바로 함수내에서 오류를 알렸어야 했을텐데, 이건 사용자와 연결되어있으므로 예외상황
            //운운을 따로 해줄 필요가 없음.아래가 간단한 작업이긴 하나, 만약 예외처리를 함수내에서 해야할만한 무언가가 있다면 그 코드가 들어가야함

            Document doc = _uidoc.Document;
            Autodesk.Revit.UI.Selection.Selection selection = _uidoc.Selection;
            View activeView = _uidoc.ActiveView;

            // The first corner uses Revit's plain point pick, before the sketch plane or the hook
            // is set up.
            _pt1 = selection.PickPoint(statusPromptPt1);

            Autodesk.Revit.DB.SketchPlane tmpPlane = activeView.SketchPlane;

            // The group wraps both transactions, so one rollback undoes the sketch plane creation
            // and anything done during the pick.
            TransactionGroup tg = new TransactionGroup(_uidoc.Document, "Trans_Rectangle");
            tg.Start();

            Transaction t0 = new Transaction(_uidoc.Document, "Trans_CreateSketch");
            try
            {
                t0.Start();
                activeView.SketchPlane = Autodesk.Revit.DB.SketchPlane.Create(_uidoc.Document, _sketchPlane);
                t0.Commit();
            }
            catch (Exception ex)
            {
                t0.RollBack();
                tg.RollBack();
                throw ex;
            }

            Transaction t= new Transaction(_uidoc.Document, "Trans_Pick");
            t.Start();


            //마우스이동시 트리거되는 메서드만 넣어줌. 나머지 처리는 Picker클래스가 해줌.
            SHThreadHook hook = new SHThreadHook();
            // The hook is stopped on both the success and the failure path before the method
            // returns or rethrows.
            hook.OnMouseMove += new System.Windows.Forms.MouseEventHandler(RevitRubberPick.PickMouseMoveEventHandler);
            hook.Start();

            try
            {
                List<IRubberDraw> datas = new List<IRubberDraw>();
                datas.Add(new RubbleDrawRectangle(doc, activeView.SketchPlane, _pt1));
                _pt2 = MagiRubberInterface.PickPoint(_uidoc, statusPromptPt2, _pt1, activeView.SketchPlane, datas);
                t.Commit();
            }
            catch (Exception ex)
            {
                t.RollBack();
                if (tg.HasStarted()) tg.RollBack();
                hook.Stop();
                throw ex;
            }

            hook.Stop();
            // Rolled back even on success: the sketch plane created in t0 and whatever t committed
            // are discarded, and the active view gets back its earlier sketch plane; only _pt1 and
            // _pt2 survive.
            tg.RollBack();
        }
    }
}
