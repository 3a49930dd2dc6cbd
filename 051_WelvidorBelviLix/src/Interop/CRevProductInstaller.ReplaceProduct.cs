// BelviLix element and calculation layer (Welvidor.BelviLix): replacing an element's type by another product's.
using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevProductInstaller
    {
        /// <summary>The element takes the replacing type; the result tells whether it could.</summary>
        public CRevOperationResult replaceProduct(CRevProductElement replaced, ElementType replacingType)
        {
            var result = new CRevOperationResult();
            try
            {
                replaced.element.ChangeTypeId(replacingType.Id);
                result.addResultMessage(replaced.element.Name, 0, CRevResultMessage.ResultType.ok);
            }
            catch (Exception e) when (e is ArgumentException || e is Autodesk.Revit.Exceptions.ApplicationException)
            {
                result.addResultMessage(CRevString.localStr(57044, "Replacing failed") + ": " + e.Message, 57044, CRevResultMessage.ResultType.Error);
            }
            return result;
        }
    }
}
