using System;
using JaldeMex.SRP.Integration.Core.Contracts;

namespace JaldeMex.SRP.Integration.oAuth
{
    /// <summary>
    /// Provides the logic to extract the token from web browser uri.
    /// </summary>
    class AuthorizeCodeTokenExtractor : ITokenExtractor
    {
        #region methods

        /// <summary>
        /// Extracts the token from web browser uri. Throws appropriate exceptions.
        /// </summary>
        /// <param name="uri"></param>
        /// <exception cref="InvalidOperationException"></exception>
        /// <returns>Returns the token.</returns>
        public string ExtractToken(Uri uri)
        {
            // Uri.Query keeps the leading '?', so only a code that is the first parameter can
            // match "?code". For "?code=abc&state=x" the parts are "?code=abc" and "state=x", and
            // the result is "abc".
            var query = uri.Query;
            if (string.IsNullOrEmpty(query))
            {
                throw new InvalidOperationException("Cannot parse the query string as it may have got changed.");
            }
            string[] queryparameters = query.Split('&');
            if (queryparameters != null)
            {
                foreach (string query_param in queryparameters)
                {
                    // Contains check is used, as sometimes parameter contains multiple content delimited by #,such as #access_token   
                    if (query_param.Contains("?code"))
                    {
                        string[] keyvalue = query_param.Split('=');
                        // Exactly one '=' is required. A value that contains '=' splits into more
                        // parts and is skipped.
                        if ((keyvalue != null) && (keyvalue.Length == 2))
                        {
                            //extract token
                            return keyvalue[1];
                        }
                    }
                }
            }
            // Also reached when no parameter contains "?code".
            throw new InvalidOperationException("Cannot parse the query string as it may have got changed.");
        }

        #endregion methods
    }
}
