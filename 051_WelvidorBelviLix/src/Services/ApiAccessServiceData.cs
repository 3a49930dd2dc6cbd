using Autodesk.Revit.DB.ExternalService;

namespace Welvidor.BelviLix.Services
{
    /// <summary>
    /// Part 4/9!
    /// 
    /// IExternalData representation so that ExternalDataContext has access to this.
    /// Needed in IExternalService.Execute and in IMultiServerService.OnServersChanged and OnServersDisparity.
    /// </summary>
    public class ApiAccessServiceData : IExternalData
    {

        /// <summary>
        /// Class ctor.
        /// </summary>
        public ApiAccessServiceData()
        {
        }
    }

}
