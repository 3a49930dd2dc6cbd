/*
 * Clears part numbers. Every element from the provider that passes the predicate is wrapped as a
 * part, and an empty part number is written back to its element. The number argument is ignored.
 */
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Product;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Features.Common
{
    public class ClearPartNumber
    {
        public void ClearElements(IElementProvider elementProvider, System.Predicate<Autodesk.Revit.DB.Element> allowedElm)
        {
            foreach(var element in elementProvider.Elements)
            {
                if(allowedElm(element)) 
                {
                    var part = new MEPPart(new ElementBase(element));
                    DoNumbering(part, 0);
                }
            }
        }

        protected void DoNumbering(MEPPart part, int partNumber)
        {
            part.PartNumber = string.Empty;
            part.SetPartNumberToElement();
        }
    }
}
