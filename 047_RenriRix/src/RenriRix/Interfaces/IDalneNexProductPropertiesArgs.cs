/*
 * Adds the part class, family and variant identifiers and the operation data of the product being
 * queried to the common arguments. It also adds three flags that suppress particular exceptions.
 */
using MagiQpdSrv;

namespace RenriRix.Interfaces
{
    public interface IDalneNexProductPropertiesArgs : IDalneNexCommonArgs
    {
        partClassId PartClassId { get; }

        string FamilyQpdId { get; }

        string VariantQpdId { get; }

        object OperationData { get; }

        bool HideNotFoundException { get; }

        bool HideFailedToGetPermalinkExceptions { get; }

        bool HideNoInternetConnectionException { get; }
    }
}
