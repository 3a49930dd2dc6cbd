/*
 * Abstract base for commands that place a component. It adds toolbar state and placement targets
 * (element, curve, point) to CExtAddProduct. The toolbar mode predicates wrap two gates: auto-size
 * is refused only for a size-locked component, and smart mode needs a floor plan, ceiling plan or
 * section as the active view. Subclasses supply the selection filter, the toolbar template and
 * getProductDetails.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Welvidor.BelviLix;

[TransactionAttribute(TransactionMode.Manual)]
[JournalingAttribute(JournalingMode.NoCommandData)]
[ARevDatasetDemand(true)]
public abstract partial class CExtAddComponent : CExtAddProduct
{
	protected ComponentInstallation m_instType;

	protected ComponentInstallStage m_stage;

	protected bool m_continueInstall;

	private ToolWindow m_toolWnd;

	private CRevToolBarVM m_toolVM;

	private CRevDetailedElement m_targetElement;

	private CRevCurveElement m_targetCurve;

	private XYZ m_targetPt;

	private CRevComponent m_componentProduct;

	protected virtual bool allowAutoSize
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			// With no component product yet, auto-size stays allowed. Otherwise the result is the
			// inverse of sizeLock, so a locked size gives false.
			if (m_componentProduct != null)
			{
				bool result = !m_componentProduct.sizeLock;
				GC.KeepAlive(this);
				return result;
			}
			GC.KeepAlive(this);
			return true;
		}
	}

	protected virtual bool allowSmart
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			// A null active view, or any view type other than these three (an elevation or a 3D
			// view, for example), gives false.
			if (m_uiDocument.ActiveView == null || m_uiDocument.ActiveView.ViewType != ViewType.FloorPlan && m_uiDocument.ActiveView.ViewType != ViewType.CeilingPlan && m_uiDocument.ActiveView.ViewType != ViewType.Section)
			{
				GC.KeepAlive(this);
				return false;
			}
			return true;
		}
	}

	protected abstract CRevElementFilter selectionFilter { get; }

	protected abstract string toolBarTemplate { get; }

	/// <summary>
	/// Only removeToolbar runs here, because this override does not call the CExtAddProduct
	/// implementation.
	/// </summary>
	private protected override void finishCommand()
	{
		removeToolbar();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	protected abstract bool getProductDetails(DimensionData size, CRevProduct pr);

	[return: MarshalAs(UnmanagedType.U1)]
	private bool canChangeToSmart(object param)
	{
		if (allowSmart)
		{
			GC.KeepAlive(this);
			return true;
		}
		GC.KeepAlive(this);
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	private bool canChangeToAutoSize(object param)
	{
		if (allowAutoSize)
		{
			GC.KeepAlive(this);
			return true;
		}
		GC.KeepAlive(this);
		return false;
	}
}
