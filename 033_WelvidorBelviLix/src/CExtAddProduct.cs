/*
 * Abstract base for commands that choose and install a product. Subclasses must provide
 * selectProduct and getInstallationData. installProduct, isInstallationPossible,
 * installationDataNeeded, createFamily and checkProductVisibility are overridable hooks, and
 * isInstallationPossible and installationDataNeeded default to true. The current product is kept
 * in m_product, and the install-source choice for each part class is kept in m_installSource.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

namespace Welvidor.BelviLix;

public abstract partial class CExtAddProduct : CExtBaseCommand
{
	/// <summary>
	/// Keyed by a partClassId cast to int. A true value marks a project installation, which
	/// isProjectInstallation reads back.
	/// </summary>
	protected readonly Dictionary<int, bool> m_installSource = new Dictionary<int, bool>();

	private protected CRevProduct m_product;

	protected int m_tgTextId;

	protected int m_installationType;

	protected bool m_lineArrayInst;

	private partClassId m_pcId;

	public int tgTextId
	{
		get
		{
			return m_tgTextId;
		}
		set
		{
			m_tgTextId = value;
		}
	}

	private protected override void finishCommand()
	{
		// In a line-array installation the product is left undisposed. Otherwise it is released
		// when the command finishes.
		if (!m_lineArrayInst && m_product != null)
		{
			m_product.Dispose();
		}
		GC.KeepAlive(this);
	}

	private protected abstract CRevProduct selectProduct();

	[return: MarshalAs(UnmanagedType.U1)]
	private protected abstract unsafe bool getInstallationData(CRevProduct product, CMrvDeviceInstallationInfo* iData);

	[return: MarshalAs(UnmanagedType.U1)]
	private protected virtual bool installProduct(CRevProduct product)
	{
		// A null result from promptToInstall means nothing was installed, so the method returns
		// false.
		if (new CRevProductInstaller(m_uiDocument, product).promptToInstall() == null)
		{
			GC.KeepAlive(this);
			return false;
		}
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	private protected virtual bool isInstallationPossible()
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	private protected virtual bool installationDataNeeded()
	{
		return true;
	}

	private protected virtual FamilySymbol createFamily(CRevProduct product, CFamilyCreator creator)
	{
		CProductFamily cProductFamily = null;
		FamilySymbol result = null;
		cProductFamily = product.createProductFamily();
		// The family is built inside the document's current active transaction. The temporary
		// product family is disposed after CreateFamily returns, whether or not a symbol came
		// back.
		Autodesk.Revit.DB.Transaction activeTransaction = CRevDocument.get(m_document).activeTransaction;
		result = creator.CreateFamily(cProductFamily, activeTransaction);
		if (cProductFamily != null)
		{
			cProductFamily.Dispose();
		}
		if (result != null)
		{
			GC.KeepAlive(this);
			return result;
		}
		return null;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	private protected bool isProjectInstallation(partClassId pcId)
	{
		bool value = true;
		// Returns the stored flag for pcId, or false when the key is absent. For example, with {5:
		// true} the result is true for 5 and false for 7.
		foreach (KeyValuePair<int, bool> item in m_installSource)
		{
			if (item.Key == (int)pcId && item.Value == value)
			{
				GC.KeepAlive(this);
				return true;
			}
			if (item.Key == (int)pcId && !item.Value)
			{
				GC.KeepAlive(this);
				return false;
			}
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	private protected virtual bool checkProductVisibility()
	{
		bool hostChanged = false;
		// checkVisibility fills hostChanged, but the value is discarded here. m_product must be
		// set before this runs.
		bool @checked = CRevUtil.checkVisibility(m_document, m_product.category, ref hostChanged);
		GC.KeepAlive(this);
		return @checked;
	}
}
