/*
 * Declares how an authorization header value is built for an outgoing HTTP request, either from
 * its parts or from the whole message.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace DalneNex.Authentication.Interfaces
{
    internal interface IAuthenticationHeaderGenerator
    {
        AuthenticationHeaderValue CreateAuthenticationHeader(Uri requestUri, HttpMethod httpMethod, HttpContent httpContent);

        AuthenticationHeaderValue CreateAuthenticationHeader(HttpRequestMessage request);
    }
}
