/*
 * Exposes one product object and one project object through five numbered interface versions, and
 * turns version GUIDs into those numbers. Api creates a single ProductApi and a single ProjectApi
 * and stores the same instances under each version's interface type, so every version reads and
 * changes the same objects. ApiAccess pairs one shared info object with one Api and hands both out
 * under each version's access interface.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.API;
using Welvidor.BelviLix.API.V1;
using System;

namespace Welvidor.BelviLix.API
{
    public class Api : V1.IApi, V2.IApi, V3.IApi, V4.IApi, V5.IApi
    {
        private readonly V1.IProductApi productManagementV1;
        private readonly V2.IProductApi productManagementV2;
        private readonly V3.IProductApi productManagementV3;
        private readonly V4.IProductApi productManagementV4;
        private readonly V5.IProductApi productManagementV5;
        private readonly V3.IProjectApi projectManagementV3;
        private readonly V4.IProjectApi projectManagementV4;
        private readonly V5.IProjectApi projectManagementV5;

        public Api()
        {
            productManagementV1 = new ProductApi();
            // Each cast reuses the object from the line above. A cast to an interface the object
            // does not implement throws InvalidCastException here, when the Api is built, rather
            // than on first use.
            productManagementV2 = (V2.IProductApi)productManagementV1;
            productManagementV3 = (V3.IProductApi)productManagementV2;
            productManagementV4 = (V4.IProductApi)productManagementV3;
            productManagementV5 = (V5.IProductApi)productManagementV4;

            projectManagementV3 = new ProjectApi();
            projectManagementV4 = (V4.IProjectApi)projectManagementV3;
            projectManagementV5 = (V5.IProjectApi)projectManagementV4;
        }

        V1.IProductApi V1.IApi.ProductManagement => productManagementV1;
        V2.IProductApi V2.IApi.ProductManagement => productManagementV2;
        V3.IProductApi V3.IApi.ProductManagement => productManagementV3;
        V4.IProductApi V4.IApi.ProductManagement => productManagementV4;
        V5.IProductApi V5.IApi.ProductManagement => productManagementV5;
        V3.IProjectApi V3.IApi.ProjectManagement => projectManagementV3;
        /// <summary>
        /// V4 and V5 declare ProjectManagement with type V3.IProjectApi, so the V4 and V5 fields
        /// come back under that type. A caller must cast to use them as V4.IProjectApi or
        /// V5.IProjectApi.
        /// </summary>
        V3.IProjectApi V4.IApi.ProjectManagement => projectManagementV4;
        V3.IProjectApi V5.IApi.ProjectManagement => projectManagementV5;
    }

    public class ApiAccess : V1.IApiAccess, V2.IApiAccess, V3.IApiAccess, V4.IApiAccess, V5.IApiAccess
    {
        private readonly V1.IMcInfo infoV1;

        private readonly V1.IApi apiV1;
        private readonly V2.IApi apiV2;
        private readonly V3.IApi apiV3;
        private readonly V4.IApi apiV4;
        private readonly V5.IApi apiV5;

        /// <summary>
        /// Takes the concrete Api rather than one interface so a single object can fill all five
        /// version slots. Every version's Info returns this same info object, typed V1.IMcInfo.
        /// </summary>
        public ApiAccess(V1.IMcInfo info, Api api)
        {
            infoV1 = info;
            apiV1 = api;
            apiV2 = api;
            apiV3 = api;
            apiV4 = api;
            apiV5 = api;
        }

        V1.IMcInfo V1.IApiAccess.Info => infoV1;
        V1.IApi V1.IApiAccess.Api => apiV1;
        V1.IMcInfo V2.IApiAccess.Info => infoV1;
        V2.IApi V2.IApiAccess.Api => apiV2;
        V1.IMcInfo V3.IApiAccess.Info => infoV1;
        V3.IApi V3.IApiAccess.Api => apiV3;
        V1.IMcInfo V4.IApiAccess.Info => infoV1;
        V4.IApi V4.IApiAccess.Api => apiV4;
        V1.IMcInfo V5.IApiAccess.Info => infoV1;
        V5.IApi V5.IApiAccess.Api => apiV5;
    }

    internal static class ApiUtils
    {
        /// <summary>
        /// Compares the id to five fixed GUIDs in order and returns the matching number from 1 to
        /// 5. Any other id throws InvalidOperationException whose message quotes the id. Guid
        /// equality compares values, so letter case in the literals does not matter.
        /// </summary>
        public static Int16 ApiVersionNumber(Guid versionId)
        {
            if (versionId == new Guid("6D088A4B-641A-4236-BEA5-ECF57A89CF82"))
                return 1;
            else if (versionId == new Guid("60D51571-4D7A-4591-9D08-9179F26BF8F4"))
                return 2;
            else if (versionId == new Guid("492A961F-247F-4408-BAD5-3E948541A3BC"))
                return 3;
            else if (versionId == new Guid("428E52FF-008D-4015-8596-7F41DFB06E97"))
                return 4;
            else if (versionId == new Guid("D99B457E-2F3F-4CDF-80AE-466213776E14"))
                return 5;
            else
                throw new InvalidOperationException("Invalid version id: \"" + versionId.ToString() + "\"");
        }
    }
}
