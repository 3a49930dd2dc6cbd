// The request and response models that IRestApiClient names and the generated file does not hold.
// No code in the tree reads or fills their fields, so they carry none; the service's JSON maps onto
// them as it comes.

namespace DalneNex.Connect.Common.Evsario
{
    public class AccessoryReferenceModel
    {
    }

    public class AirFlowRangeModel
    {
    }

    public class ConnectEnvironmentInformation
    {
    }

    public class CopyProductsRequest
    {
    }

    public class EntityTableModel
    {
    }

    public class ProductReferenceModel
    {
    }

    public class PropertyItemModel2
    {
    }

    public class RegisterGuestUserResponse
    {
    }

    public class UserEmailVerificationRequest
    {
    }

    public class UserGuestRegisterRequest
    {
    }

    public class UserRegisterRequest
    {
    }

    public class UserSettingsRequest
    {
    }
}
