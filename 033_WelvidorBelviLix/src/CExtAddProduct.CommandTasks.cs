using Autodesk.Revit.DB;

namespace Welvidor.BelviLix;

public abstract partial class CExtAddProduct
{
	/// <summary>
	/// Selects a product, asks its installation data where needed, loads its family, checks that
	/// the product shows in the active view and installs it. Each step can end the command.
	/// </summary>
	private protected override unsafe bool performCommandTasks()
	{
		m_product = selectProduct();
		if (m_product == null || !isInstallationPossible())
		{
			return false;
		}
		CMrvDeviceInstallationInfo installationInfo = default;
		if (installationDataNeeded() && !getInstallationData(m_product, &installationInfo))
		{
			return false;
		}
		if (loadProduct(m_product) == null || !checkProductVisibility())
		{
			return false;
		}
		return installProduct(m_product);
	}

	/// <summary>
	/// The product of the family instance the user has selected before the command: its type is
	/// installed again. Null when no family instance is selected.
	/// </summary>
	private protected CRevProduct selectedProduct()
	{
		foreach (ElementId id in m_uiDocument.Selection.GetElementIds())
		{
			if (m_document.GetElement(id) is FamilyInstance instance)
			{
				return CRevProduct.create(instance.Symbol);
			}
		}
		return null;
	}

	/// <summary>The family type the product is installed as.</summary>
	private protected virtual FamilySymbol loadProduct(CRevProduct product)
	{
		return product.familySymbol;
	}

	/// <summary>
	/// Installs the product as its loaded family type, as many instances as the user places;
	/// false when none is placed.
	/// </summary>
	private protected bool installProductNew(CRevProduct product)
	{
		FamilySymbol symbol = loadProduct(product);
		return symbol != null && new CRevProductInstaller(m_uiDocument).promptToInstall(symbol, true) != null;
	}
}
