/*
 * Adapts a server object to whichever of five API versions it was created for, so callers can
 * forward access results without knowing the version. The constructor casts the server to the
 * client interface of the given version and keeps it in the one matching field. It fails if the
 * version is unknown or the cast yields null. Access-granted and access-denied notifications are
 * then routed to that stored field, with granted access objects cast to the same version's access
 * interface. ProjectApi exposes the version 3 dataset call by forwarding it to a command helper.
 */
using System;

using CSV5 = Welvidor.BelviLix.API.V5;
using CSV4 = Welvidor.BelviLix.API.V4;
using CSV3 = Welvidor.BelviLix.API.V3;
using CSV2 = Welvidor.BelviLix.API.V2;
using CSV1 = Welvidor.BelviLix.API.V1;

namespace Welvidor.BelviLix.API
{
    class ApiAccessServerWrapper
    {
        /// <summary>
        /// Only one of these fields is set, the one for the version passed to the constructor; the
        /// others stay null.
        /// </summary>
        CSV1.Client.IApiAccessServer serverV1;
        CSV2.Client.IApiAccessServer serverV2;
        CSV3.Client.IApiAccessServer serverV3;
        CSV4.Client.IApiAccessServer serverV4;
        CSV5.Client.IApiAccessServer serverV5;

        public ApiAccessServerWrapper(IApiVersionDependent server, short ver)
        {
            InitServer(server, ver);

            // Reached when the server does not implement the client interface of the requested
            // version: the as cast leaves the field null, so no wrapper is created without a
            // usable server.
            if (serverV1 == null && serverV2 == null && serverV3 == null && serverV4 == null && serverV5 == null)
            {
                throw new System.InvalidOperationException("Invalid server provided.");
            }
        }

        public void OnAccessGranted(object apiAccess)
        {
            // Checked newest first, and because only one field is set, exactly one branch runs.
            // The argument must implement the access interface of that same version; a null
            // argument or an access object of another version fails the as cast and throws.
            if (serverV5 != null)
            {
                var access = apiAccess as CSV5.IApiAccess;
                if (access == null)
                {
                    throw new ArgumentException("Doesn't implement access V5", "apiAccess");
                }

                serverV5.OnAccessGranted(access);
            }

            else if (serverV4 != null)
            {
                var access = apiAccess as CSV4.IApiAccess;
                if (access == null)
                {
                    throw new ArgumentException("Doesn't implement access V4", "apiAccess");
                }

                serverV4.OnAccessGranted(access);
            }

            else if (serverV3 != null)
            {
                var access = apiAccess as CSV3.IApiAccess;
                if (access == null)
                {
                    throw new ArgumentException("Doesn't implement access V3", "apiAccess");
                }

                serverV3.OnAccessGranted(access);
            }
            else if (serverV2 != null)
            {
                var access = apiAccess as CSV2.IApiAccess;
                if (access == null)
                {
                    throw new ArgumentException("Doesn't implement access V2", "apiAccess");
                }

                serverV2.OnAccessGranted(access);
            }
            else if (serverV1 != null)
            {
                var access = apiAccess as CSV1.IApiAccess;
                if (access == null)
                {
                    throw new ArgumentException("Doesn't implement access V1", "apiAccess");
                }

                serverV1.OnAccessGranted(access);
            }
        }

        public void OnAccessDenied(ApiAccessFailureCode errorCode)
        {
            // Forwards the failure code unchanged; since a single field is set, only one of these
            // calls happens.
            if (serverV5 != null)
            {
                serverV5.OnAccessDenied(errorCode);
            }
            if (serverV4 != null)
            {
                serverV4.OnAccessDenied(errorCode);
            }
            if (serverV3 != null)
            {
                serverV3.OnAccessDenied(errorCode);
            }
            if (serverV2 != null)
            {
                serverV2.OnAccessDenied(errorCode);
            }
            else if (serverV1 != null)
            {
                serverV1.OnAccessDenied(errorCode);
            }
        }

        void InitServer(IApiVersionDependent server, short ver)
        {
            // For example, version 3 stores only into serverV3. A version outside 1 to 5 throws
            // here before any field is set, so the constructor's null check is not reached in that
            // case.
            switch (ver)
            {
                case 1:
                    serverV1 = server as CSV1.Client.IApiAccessServer;
                    break;

                case 2:
                    serverV2 = server as CSV2.Client.IApiAccessServer;
                    break;

                case 3:
                    serverV3 = server as CSV3.Client.IApiAccessServer;
                    break;

                case 4:
                    serverV4 = server as CSV4.Client.IApiAccessServer;
                    break;

                case 5:
                    serverV5 = server as CSV5.Client.IApiAccessServer;
                    break;

                default:
                    throw new System.InvalidOperationException(string.Format("Unknown API version: \"{0}\"", ver));
            }
        }
    }

    public class ProjectApi : CSV3.IProjectApi, CSV4.IProjectApi, CSV5.IProjectApi
    {
        /// <summary>
        /// Explicit implementation, so this is reachable only through a CSV3.IProjectApi reference.
        /// The stream is passed by ref, which lets the helper replace the caller's stream instance.
        /// </summary>
        CSV3.ApiStatusCode CSV3.IProjectApi.GetDataset(ref System.IO.MemoryStream dataset)
        {
            return ProductApiCommand.GetDataset(ref dataset);
        }
    }
}
