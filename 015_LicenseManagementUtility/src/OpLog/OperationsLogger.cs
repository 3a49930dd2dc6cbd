/*
 * Writes operation records through a log4net logger that the static constructor sets up once from
 * the XML configuration. Each record joins the operation, activation ID and product name with ";
 * ".
 */
using log4net;
using log4net.Config;

namespace LicenseManagementUtility.OpLog
{
    public class OperationsLogger
    {
        private static ILog _op_logger;

        static OperationsLogger()
        {
            _op_logger = LogManager.GetLogger(typeof(OperationsLogger));
            XmlConfigurator.Configure();
        }

        public static void WriteLog(string operation, string activationID, string productName)
        {
            var opMsg = operation + "; " + activationID + "; " + productName;
            _op_logger.Info(opMsg);
        }
    }
}
