/*
 * Numbers a part only when its element has no part number yet, or only whitespace. Parts that are
 * already numbered are skipped. Empty ones get the text composed by the overwriting base class.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Product;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.Features.Common
{
    public class AddPartNumber : AddWithOveritePartNumber
    {
        public AddPartNumber(FormatSetting settings) : base(settings)
        {
        }

        protected override void DoNumbering(MEPPart part, int partNumber)
        {
            if (string.IsNullOrWhiteSpace(part.GetPartNumberFromElement()))
            {
                base.DoNumbering(part, partNumber);
            }
        }
    }
}
