/*
 * Holds the token endpoint's JSON, whose snake_case property names match the response fields, and
 * reads the enterprise id from the token's payload.
 */
using System;
using Newtonsoft.Json;

namespace BelviLix.Cloud.Account.Client
{
    public class TokenResponse
    {
        public string access_token { get; set; }

        public string token_type { get; set; }

        public int expires_in { get; set; }

        public string GetToken()
        {
            return access_token;
        }

        private UserInfo GetUserInfo()
        {
            if (!access_token.Contains("."))
                return null;
            
            // The payload is the second dot-separated segment, encoded as unpadded base64url.
            string data = access_token.Split('.')[1];
            string base64String = data.Replace('_', '/').Replace('-', '+');
            // Converts to standard base64 and pads to a multiple of four: a 10-character segment
            // leaves remainder 2 and gets two equals signs.
            switch (data.Length % 4) 
            {
                case 2: 
                    base64String += "==";
                    break;
                case 3: 
                    base64String += "=";
                    break;
            }
            byte[] bytes = Convert.FromBase64String(base64String);
            string utfString = System.Text.Encoding.UTF8.GetString(bytes);
            return JsonConvert.DeserializeObject<UserInfo>(utfString);
        }
        
        public string GetEnterpriseId()
        {
            return GetUserInfo()?.BraletorEnterpriseId;
        }
    }
}
