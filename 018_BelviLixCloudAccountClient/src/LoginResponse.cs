/*
 * Result of AccountClient.Login: a failure carries only a Status and leaves Result null, while
 * success carries the access items, role rights and token.
 */
using System.Collections.Generic;

namespace BelviLix.Cloud.Account.Client
{
    public class LoginResponse
    {
        public LoginResponse(ResponseStatus status)
        {
            Status = status;
        }

        public LoginResponse(UserAccessItems userAccessItems, UserRoleRights userRoleRights, TokenResponse tokenResponse)
        {
            Status = ResponseStatus.Success;
            Result = new ResponseData
            {
                UserAccessItems = userAccessItems,
                UserRoleRights = userRoleRights,
                TokenResponse = tokenResponse
            };
        }

        public ResponseStatus Status { get; set; }

        public ResponseData Result { get; set; }

        public IEnumerable<AccessItem> GetAccessItems()
        {
            // Null-conditional access returns null instead of throwing when Result or its access
            // items are missing.
            return Result?.UserAccessItems?.AccessItems;
        }
        
        public UserRoleRights GetRoleRights()
        {
            return Result?.UserRoleRights;
        }
    }
}
