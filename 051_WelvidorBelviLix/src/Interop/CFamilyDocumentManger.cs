// BelviLix element and calculation layer (Welvidor.BelviLix): gives a family document the add-in's shared parameters of its category.
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public static class CFamilyDocumentManger
    {
        /// <summary>
        /// Adds to the family document, in one transaction, each shared parameter bound to the
        /// family's category that it lacks; the part class goes to its ClassParameter. The names of
        /// the parameters that could not be added are appended to messages. The family document is
        /// returned (null when the transaction fails).
        /// </summary>
        public static Document addParamsToRfa(Document familyDocument, BuiltInCategory category, int partClass, int firstType, int typeCount, ref string messages)
        {
            using (var transaction = new Transaction(familyDocument, "Add parameters"))
            using (var manager = new CParameterManager(familyDocument))
            {
                transaction.Start();
                foreach (CSharedParamDef def in CParamDefs.instance(familyDocument.Application).all.Where(d => d.isValidProjectCategory((long)category)))
                {
                    if (manager.addFamilyParameter(def) == null)
                    {
                        messages += def.name + ": not in the shared parameter file\r\n";
                    }
                }
                var classParameter = familyDocument.FamilyManager.get_Parameter(CParamId.ClassParameter.ToString());
                if (classParameter != null && partClass != 0)
                {
                    familyDocument.FamilyManager.Set(classParameter, partClass);
                }
                return transaction.Commit() == TransactionStatus.Committed ? familyDocument : null;
            }
        }
    }
}
