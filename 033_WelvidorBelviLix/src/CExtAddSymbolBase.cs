/*
 * Abstract base for add-symbol commands, declaring the hooks that derived commands fill in for
 * choosing, creating and installing a symbol, its template type and its transaction group title,
 * plus a shared test for user symbols.
 */
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
	[Transaction(TransactionMode.Manual)]
	[ARevIgnoreViewChecking(true)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevDatasetDemand(false)]
	public abstract class CExtAddSymbolBase : CExtBaseCommand
	{
		protected abstract unsafe CMcSymbolModel* selectSymbol(CMcSymbolModel* selectedSymbol);

		protected abstract unsafe FamilySymbol createSymbol(CMcSymbolModel* mcsSymbol);

		[return: MarshalAs(UnmanagedType.U1)]
		protected abstract bool installSymbol(FamilySymbol createdSymbol);

		protected abstract symbolTemplateType symbolTemplate();

		protected abstract string transactionGroupText();

		[return: MarshalAs(UnmanagedType.U1)]
		protected static unsafe bool isUserSymbol(CMcSymbolModel* mcsSymbol)
		{
			bool result;
			string text = null;
			if (mcsSymbol == null)
			{
				result = false;
			}
			else
			{
				text = new string(NativeModule.getSymbolCode(mcsSymbol));
				// Only position 10 of the native symbol code is checked: a code such as
				// ABCDEFGHIJU... counts as a user symbol, and a code shorter than 11 characters
				// makes IndexOf throw.
				if (text.IndexOf("U", 10, 1) != -1)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}
	}
}
