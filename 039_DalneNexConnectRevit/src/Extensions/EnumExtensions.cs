/*
 * Converts the status enums of four BelviLix API versions, plus one local enum, into RenriRix's
 * single BelviLixApiResultType. Each conversion is a stateless switch-expression extension method,
 * so callers on any API version can branch on one set of results. Later overloads name more source
 * codes explicitly. As a result, the same kind of outcome may reach callers as a specific result
 * from a newer version but as the generic default from an older one.
 */
using RenriRix.Interfaces;
using Welvidor.BelviLix.API.V1;
using Welvidor.BelviLix.API.V2;
using Welvidor.BelviLix.API.V3;
using Welvidor.BelviLix.API.V4;

namespace DalneNex.Connect.Revit.Extensions
{
    /// <summary>
    /// Maps each BelviLix API version's status codes to one shared result type. Codes with no
    /// explicit case fall through to Failed.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// V1 recognises only Succeed, Canceled and ProductClassNotSupported. Note the spelling
        /// change: Canceled becomes Cancelled in the shared type.
        /// </summary>
        public static RenriRix.Enums.BelviLixApiResultType ToBelviLixApiResultType(this Welvidor.BelviLix.API.V1.ApiStatusCode statusCode)
        {
            // Because there is a discard arm, an enum value added later to the library still
            // compiles and reports Failed instead of throwing.
            return statusCode switch
            {
                Welvidor.BelviLix.API.V1.ApiStatusCode.Succeed => RenriRix.Enums.BelviLixApiResultType.Succeeded,
                Welvidor.BelviLix.API.V1.ApiStatusCode.Canceled => RenriRix.Enums.BelviLixApiResultType.Cancelled,
                Welvidor.BelviLix.API.V1.ApiStatusCode.ProductClassNotSupported => RenriRix.Enums.BelviLixApiResultType.ProductClassNotSupported,
                _ => RenriRix.Enums.BelviLixApiResultType.Failed,
            };
        }
        /// <summary>
        /// V2 adds NotFound, and it adds OperationAborted, which is renamed to Aborted. For
        /// example, V2 OperationAborted gives Aborted, whereas a code without an arm would give
        /// Failed.
        /// </summary>
        public static RenriRix.Enums.BelviLixApiResultType ToBelviLixApiResultType(this Welvidor.BelviLix.API.V2.ApiStatusCode statusCode)
        {
            return statusCode switch
            {
                Welvidor.BelviLix.API.V2.ApiStatusCode.Succeed => RenriRix.Enums.BelviLixApiResultType.Succeeded,
                Welvidor.BelviLix.API.V2.ApiStatusCode.Canceled => RenriRix.Enums.BelviLixApiResultType.Cancelled,
                Welvidor.BelviLix.API.V2.ApiStatusCode.ProductClassNotSupported => RenriRix.Enums.BelviLixApiResultType.ProductClassNotSupported,
                Welvidor.BelviLix.API.V2.ApiStatusCode.NotFound => RenriRix.Enums.BelviLixApiResultType.NotFound,
                Welvidor.BelviLix.API.V2.ApiStatusCode.OperationAborted => RenriRix.Enums.BelviLixApiResultType.Aborted,
                _ => RenriRix.Enums.BelviLixApiResultType.Failed
            };
        }

        /// <summary>
        /// V3 lists OperationFailed explicitly. It maps to Failed, the same result as the discard
        /// arm, so callers cannot tell a reported failure from an unrecognised code.
        /// </summary>
        public static RenriRix.Enums.BelviLixApiResultType ToBelviLixApiResultType(this Welvidor.BelviLix.API.V3.ApiStatusCode statusCode)
        {
            return statusCode switch
            {
                Welvidor.BelviLix.API.V3.ApiStatusCode.Succeed => RenriRix.Enums.BelviLixApiResultType.Succeeded,
                Welvidor.BelviLix.API.V3.ApiStatusCode.Canceled => RenriRix.Enums.BelviLixApiResultType.Cancelled,
                Welvidor.BelviLix.API.V3.ApiStatusCode.ProductClassNotSupported => RenriRix.Enums.BelviLixApiResultType.ProductClassNotSupported,
                Welvidor.BelviLix.API.V3.ApiStatusCode.NotFound => RenriRix.Enums.BelviLixApiResultType.NotFound,
                Welvidor.BelviLix.API.V3.ApiStatusCode.OperationAborted => RenriRix.Enums.BelviLixApiResultType.Aborted,
                Welvidor.BelviLix.API.V3.ApiStatusCode.OperationFailed => RenriRix.Enums.BelviLixApiResultType.Failed,
                _ => RenriRix.Enums.BelviLixApiResultType.Failed
            };
        }

        /// <summary>
        /// V4 also sends both ApiLicenseLimit and ApiProductLimit to HasNoAPIAccess. For example,
        /// ApiProductLimit and ApiLicenseLimit give the same result, so callers cannot tell from
        /// the result which limit was reached.
        /// </summary>
        public static RenriRix.Enums.BelviLixApiResultType ToBelviLixApiResultType(this Welvidor.BelviLix.API.V4.ApiStatusCode statusCode)
        {
            return statusCode switch
            {
                Welvidor.BelviLix.API.V4.ApiStatusCode.Succeed => RenriRix.Enums.BelviLixApiResultType.Succeeded,
                Welvidor.BelviLix.API.V4.ApiStatusCode.Canceled => RenriRix.Enums.BelviLixApiResultType.Cancelled,
                Welvidor.BelviLix.API.V4.ApiStatusCode.ProductClassNotSupported => RenriRix.Enums.BelviLixApiResultType.ProductClassNotSupported,
                Welvidor.BelviLix.API.V4.ApiStatusCode.NotFound => RenriRix.Enums.BelviLixApiResultType.NotFound,
                Welvidor.BelviLix.API.V4.ApiStatusCode.OperationAborted => RenriRix.Enums.BelviLixApiResultType.Aborted,
                Welvidor.BelviLix.API.V4.ApiStatusCode.OperationFailed => RenriRix.Enums.BelviLixApiResultType.Failed,
                Welvidor.BelviLix.API.V4.ApiStatusCode.ApiLicenseLimit => RenriRix.Enums.BelviLixApiResultType.HasNoAPIAccess,
                Welvidor.BelviLix.API.V4.ApiStatusCode.ApiProductLimit => RenriRix.Enums.BelviLixApiResultType.HasNoAPIAccess,
                _ => RenriRix.Enums.BelviLixApiResultType.Failed
            };
        }

        /// <summary>
        /// NotFound, OperationAborted and OperationFailed report as NotFound, Aborted and Failed.
        /// </summary>
        public static RenriRix.Enums.BelviLixApiResultType ToBelviLixApiResultType(this Enums.MCREVApiStatusCode statusCode)
            => statusCode switch
            {
                Enums.MCREVApiStatusCode.Succeed => RenriRix.Enums.BelviLixApiResultType.Succeeded,
                Enums.MCREVApiStatusCode.Canceled => RenriRix.Enums.BelviLixApiResultType.Cancelled,
                Enums.MCREVApiStatusCode.ProductClassNotSupported => RenriRix.Enums.BelviLixApiResultType.ProductClassNotSupported,
                Enums.MCREVApiStatusCode.NotFound => RenriRix.Enums.BelviLixApiResultType.NotFound,
                Enums.MCREVApiStatusCode.OperationAborted => RenriRix.Enums.BelviLixApiResultType.Aborted,
                Enums.MCREVApiStatusCode.OperationFailed => RenriRix.Enums.BelviLixApiResultType.Failed,
                _ => RenriRix.Enums.BelviLixApiResultType.Failed,
            };


    }
}
