// The licence utility's logger, moved here from 015 (src/LMULog) so that the licence check (006) sees it.
using System;
using log4net;
using log4net.Config;

namespace LicenseCheckUtils
{
    /// <summary>
    /// Static wrappers that send messages at each log4net level through one shared logger.
    /// </summary>
    public static class LMULogger
    {
        private static ILog _logger;

        /// <summary>
        /// Runs once before first use: it gets the logger and loads the XML logging configuration.
        /// </summary>
        static LMULogger()
        {
            _logger = LogManager.GetLogger(typeof(LMULogger));
            XmlConfigurator.Configure();
        }

        public static void Debug(string msg)
        {
            _logger.Debug(msg);
        }

        public static void Error(string msg)
        {
            _logger.Error(msg);
        }

        public static void Fatal(string msg)
        {
            _logger.Fatal(msg);
        }

        public static void Info(string msg)
        {
            _logger.Info(msg);
        }

        public static void Warn(string msg)
        {
            _logger.Warn(msg);
        }

        /// <summary>
        /// Logs at Error level the text, "Exception: " with the message, and only the first inner
        /// exception's message, each on its own line.
        /// </summary>
        public static void WriteException(string msg, System.Exception e)
        {
            var eMsg = msg + Environment.NewLine + "Exception: " + e.Message;
            if (e.InnerException != null)
            {
                eMsg = eMsg + Environment.NewLine + e.InnerException.Message;
            }
                
            _logger.Error(eMsg);
        }
    }
}
