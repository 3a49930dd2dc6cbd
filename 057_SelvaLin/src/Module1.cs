/*
 * Gathers helpers for a Revit add-in: Win32 imports for window hooks and key state, a search of a
 * captured window tree for dialog buttons, a lookup of the UIView that shows the active view,
 * boundary-line extraction for rooms, spaces and areas, and the vertical span of a plan view's
 * range. The two button searches share one recursive pattern and differ only in which button they
 * pick. The other methods are independent and keep no shared state.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using SelvaLin;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using WindowTreeNode1 = DrareRex.WindowTreeNode;

internal class Module1
{
	/// <summary>
	/// SetWindowsHookEx returns the hook handle as an int, and that value is what
	/// UnhookWindowsHookEx and CallNextHookEx take back. GetCurrentThreadId supplies the thread id
	/// for a hook limited to one thread.
	/// </summary>
	[DllImport(dllName: "user32.dll", EntryPoint = "CallNextHookEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
	public static extern int CallNextHookEx(int idHook, int nCode, int wParam, IntPtr lParam);

	[DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
	public static extern IntPtr GetActiveWindow();

	[DllImport("user32", EntryPoint = "GetAsyncKeyState")]
	public static extern short GetAsyncKeyState(int vKey);

	[DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
	public static extern bool UnhookWindowsHookEx(int idHook);

	[DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId")]
	public static extern int GetCurrentThreadId();

	[DllImport("user32.dll", EntryPoint = "SetWindowsHookEx", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
	public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

	/// <summary>
	/// Compares each open UIView's ViewId with the active view's Id. It returns the first match, or
	/// null when no open UIView shows the active view.
	/// </summary>
	internal static UIView FindActiveUIView(UIDocument uidoc)
	{
		View activeView = uidoc.Document.ActiveView;
		IList<UIView> openUIViews = uidoc.GetOpenUIViews();
		UIView val = null;
		foreach (UIView item in openUIViews)
		{
			if (item.ViewId.Equals(activeView.Id))
			{
				val = item;
				break;
			}
		}
		return val;
	}

	/// <summary>
	/// Searches depth first and stops descending once finishNode holds a nonzero Hwnd, so the first
	/// match in tree order wins. The caller must pass in a node whose Hwnd is zero.
	/// </summary>
	internal static void FindFinishButtonNode(WindowTreeNode1 inNode, ref WindowTreeNode1 finishNode)
	{
		if (!(finishNode.Hwnd != IntPtr.Zero))
		{
			string className = inNode.WindowClassName.ToUpper();
			// A node qualifies only if it has exactly three children, each child's class name
			// contains BUTTON, and their left edges are all different. For example, buttons with
			// left edges at 300, 100 and 200 sort to 100, 200, 300, and the button at 200 is
			// chosen.
			if (inNode.Nodes.Count == 3 && className.Contains("#32770"))
			{
				SortedList<int, WindowTreeNode1> sortedList = new SortedList<int, WindowTreeNode1>();
				bool allButtons = true;
				foreach (WindowTreeNode1 node in inNode.Nodes)
				{
					// A duplicate left edge would make SortedList.Add throw, so it disqualifies
					// the node instead.
					if (!node.WindowClassName.ToUpper().Contains("BUTTON") || sortedList.ContainsKey(node.WindowRec.left))
					{
						allButtons = false;
						break;
					}
					sortedList.Add(node.WindowRec.left, node);
				}
				if (allButtons)
				{
					int position = 0;
					foreach (KeyValuePair<int, WindowTreeNode1> item in sortedList)
					{
						position++;
						if (position == 2)
						{
							finishNode = item.Value;
							break;
						}
					}
					// A qualifying dialog ends the search at this level without visiting its own
					// children.
					return;
				}
			}
			foreach (WindowTreeNode1 node2 in inNode.Nodes)
			{
				FindFinishButtonNode(node2, ref finishNode);
			}
		}
	}

	/// <summary>
	/// Uses the same search as FindFinishButtonNode, but picks the third button, the one with the
	/// largest left edge.
	/// </summary>
	internal static void FindCancelButtonNode(WindowTreeNode1 inNode, ref WindowTreeNode1 cancelNode)
	{
		if (!(cancelNode.Hwnd != IntPtr.Zero))
		{
			string className = inNode.WindowClassName.ToUpper();
			if (inNode.Nodes.Count == 3 && className.Contains("#32770"))
			{
				SortedList<int, WindowTreeNode1> sortedList = new SortedList<int, WindowTreeNode1>();
				bool allButtons = true;
				foreach (WindowTreeNode1 node in inNode.Nodes)
				{
					if (!node.WindowClassName.ToUpper().Contains("BUTTON") || sortedList.ContainsKey(node.WindowRec.left))
					{
						allButtons = false;
						break;
					}
					sortedList.Add(node.WindowRec.left, node);
				}
				if (allButtons)
				{
					int position = 0;
					foreach (KeyValuePair<int, WindowTreeNode1> item in sortedList)
					{
						position++;
						if (position == 3)
						{
							cancelNode = item.Value;
							break;
						}
					}
					return;
				}
			}
			foreach (WindowTreeNode1 node2 in inNode.Nodes)
			{
				FindCancelButtonNode(node2, ref cancelNode);
			}
		}
	}

	/// <summary>
	/// Grows bb in place so that it contains p, checking each axis separately. bb.Min and bb.Max
	/// must already be set.
	/// </summary>
	internal static void ExpandBoundingBox(BoundingBoxXYZ bb, XYZ p)
	{
		bb.Min = new XYZ(Math.Min(bb.Min.X, p.X), Math.Min(bb.Min.Y, p.Y), Math.Min(bb.Min.Z, p.Z));
		bb.Max = new XYZ(Math.Max(bb.Max.X, p.X), Math.Max(bb.Max.Y, p.Y), Math.Max(bb.Max.Z, p.Z));
	}

	/// <summary>
	/// Returns null for a null element or for any element whose exact runtime type is not Room,
	/// Space or Area, because GetType equality excludes subclasses. Otherwise it returns only the
	/// Line objects from the view-specific geometry, and that list may be empty.
	/// </summary>
	internal static List<Line> GetRoomBoundaryLines(Element ele, View view)
	{
		if (ele == null)
		{
			return null;
		}
		if (ele.GetType() != typeof(Room) && ele.GetType() != typeof(Space) && ele.GetType() != typeof(Area))
		{
			return null;
		}
		List<Line> list = new List<Line>();
		Options val = new Options();
		val.View = view;
		val.IncludeNonVisibleObjects = true;
		foreach (GeometryObject item in ele.get_Geometry(val))
		{
			if (item is Line value)
			{
				list.Add(value);
			}
		}
		return list;
	}

	/// <summary>
	/// Writes the view range's extent through the pointers. Plane 0 sets the top, plane 2 sets the
	/// bottom, and plane 3 and the underlay levels only widen them. Callers must set *topEle and
	/// *botEle beforehand, because a missing level leaves a value untouched and later comparisons
	/// read it. For example, a level at 10 with offset 5 gives top 15, a bottom level at 0 with
	/// offset -1 gives -1, and plane 3 at -4 lowers the bottom to -4.
	/// </summary>
	internal unsafe static void GetViewPlanElevations(ViewPlan viewPlane, UIDocument UIDoc, double* topEle, double* botEle)
	{
		PlanViewRange viewRange = viewPlane.GetViewRange();
		ElementId levelId = viewRange.GetLevelId((PlanViewPlane)0);
		double num;
		// A level id whose value is not positive is skipped, so that plane contributes nothing.
		if (ElemId.GetValue(levelId) > 0)
		{
			Element element = UIDoc.Document.GetElement(levelId);
			double topOffset = viewRange.GetOffset((PlanViewPlane)0);
			if (element is Level level)
			{
				*topEle = level.ProjectElevation + topOffset;
			}
		}
		ElementId levelId2 = viewRange.GetLevelId((PlanViewPlane)2);
		if (ElemId.GetValue(levelId2) > 0)
		{
			Element element2 = UIDoc.Document.GetElement(levelId2);
			num = viewRange.GetOffset((PlanViewPlane)2);
			if (element2 is Level level2)
			{
				*botEle = level2.ProjectElevation + num;
			}
		}
		ElementId levelId3 = viewRange.GetLevelId((PlanViewPlane)3);
		if (ElemId.GetValue(levelId3) > 0)
		{
			Element element3 = UIDoc.Document.GetElement(levelId3);
			double planeOffset = viewRange.GetOffset((PlanViewPlane)3);
			if (element3 is Level level3)
			{
				double planeElevation = level3.ProjectElevation + planeOffset;
				if (planeElevation > *topEle)
				{
					*topEle = planeElevation;
				}
				if (planeElevation < *botEle)
				{
					*botEle = planeElevation;
				}
			}
		}
		// Underlay levels use their elevation without any offset and only widen the range.
		ElementId underlayBaseLevel = viewPlane.GetUnderlayBaseLevel();
		if (!ElemId.IsNullOrInvalid(underlayBaseLevel) && UIDoc.Document.GetElement(underlayBaseLevel) is Level level4)
		{
			num = level4.ProjectElevation;
			if (num > *topEle)
			{
				*topEle = num;
			}
			if (num < *botEle)
			{
				*botEle = num;
			}
		}
		ElementId underlayTopLevel = viewPlane.GetUnderlayTopLevel();
		if (!ElemId.IsNullOrInvalid(underlayTopLevel) && UIDoc.Document.GetElement(underlayTopLevel) is Level level5)
		{
			num = level5.ProjectElevation;
			if (num > *topEle)
			{
				*topEle = num;
			}
			if (num < *botEle)
			{
				*botEle = num;
			}
		}
	}
}
