/*
 * Status codes with explicit values 0 to 5, where Succeed is 0.
 */
namespace DalneNex.Connect.Revit.Enums;

public enum MCREVApiStatusCode
{
    Succeed = 0,
    Canceled = 1,
    ProductClassNotSupported = 2,
    NotFound = 3,
    OperationAborted = 4,
    OperationFailed = 5
}
