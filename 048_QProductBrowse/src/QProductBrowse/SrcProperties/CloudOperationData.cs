/*
 * Plain holder for flow and dptot values, each paired with its unit string.
 */
using MagiQpdSrv;

namespace QProductBrowse.SrcProperties
{
    public class CloudOperationData
    {
        public double flow { get; set; }
        public string flowUnit { get; set; }
        public double dptot { get; set; }
        public string dptotUnit { get; set; }
    }
}
