// BelviLix element and calculation layer (Welvidor.BelviLix): installing an attached product on its host instance.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Welvidor.BelviLix
{
    public partial class CRevProductInstaller
    {
        /// <summary>
        /// Places an instance of the attached product's type on the host, at the host's point, in a
        /// transaction of its own. The result's message refers to the pair (host id, new instance id).
        /// </summary>
        public CRevOperationResult installAttachedProduct(CRevAttachedProduct attached, FamilyInstance host)
        {
            var result = new CRevOperationResult { totalOperationCount = 1 };
            FamilySymbol symbol = attached?.productFamily?.symbol;
            XYZ point = (host?.Location as LocationPoint)?.Point;
            if (symbol == null || point == null)
            {
                result.addResultMessage("No product or host to install on.", 0, CRevResultMessage.ResultType.error);
                return result;
            }
            Document document = m_uiDocument.Document;
            using (var transaction = new Transaction(document, "Install attached product"))
            {
                transaction.Start();
                if (!symbol.IsActive)
                    symbol.Activate();
                FamilyInstance instance = document.Create.NewFamilyInstance(point, symbol, host, StructuralType.NonStructural);
                transaction.Commit();
                result.addResultMessage(string.Empty, 0, CRevResultMessage.ResultType.ok, Tuple.Create(host.Id, instance.Id));
            }
            return result;
        }
    }
}
