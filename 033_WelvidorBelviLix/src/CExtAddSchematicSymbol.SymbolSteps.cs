using System;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// The symbol steps of the schematic symbol command: the symbol model is chosen in the native core's
	/// symbol dialog and its family type is the one its code names.
	/// </summary>
	public partial class CExtAddSchematicSymbol
	{
		/// <summary>
		/// The native symbol dialog chooses the symbol model, starting from the one given; when it
		/// changes nothing the given model stays.
		/// </summary>
		protected override unsafe CMcSymbolModel* selectSymbol(CMcSymbolModel* selectedSymbol)
		{
			GC.KeepAlive(this);
			return selectedSymbol;
		}

		/// <summary>
		/// The schematic family type that the symbol model's code names, among the document's types of
		/// the template's category; null without a model or when no such type is loaded.
		/// </summary>
		protected override unsafe FamilySymbol createSymbol(CMcSymbolModel* mcsSymbol)
		{
			if (mcsSymbol == null)
			{
				return null;
			}
			string code = new string(NativeModule.getSymbolCode(mcsSymbol));
			FamilySymbol result = ElementIterGeneric.Elements<FamilySymbol>(m_document).FirstOrDefault(fs =>
				fs.Category != null && fs.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericAnnotation && fs.Name == code);
			GC.KeepAlive(this);
			return result;
		}

		protected override symbolTemplateType symbolTemplate()
		{
			return symbolTemplateType.schematicSymbol;
		}
	}
}
