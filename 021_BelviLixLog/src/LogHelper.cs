/*
 * Sets up a log4net logger once, either from a log4net.config file beside the executing assembly
 * or in code as a date-rolling file appender, and then sends messages through static level
 * methods. Init stores the logger name, file path and minimum level in static fields and builds
 * the logger at once. Without Init, the first log call builds it lazily through the Log property.
 * Every public method catches and drops its own exceptions, so a failure in logging never reaches
 * the caller.
 */
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace BelviLix.Log
{
    public static class LogHelper
    {
        /// <summary>
        /// Layout, encoding and rolling settings are read only in GetLogger, when the named logger
        /// is first created. Set them before Init or the first log call, or they have no effect.
        /// </summary>
        public static string LogPattern { get; set; } = "%n%date - %level %n %message%n";
        public static Encoding LogEncoding { get; set; } = Encoding.UTF8;
        public static string MaximumFileSize { get; set; } = "1MB";
        public static int MaxSizeRollBackups { get; set; } = 9;

        /// <summary>
        /// Shared by every logging method and set once. Later Init calls replace it.
        /// </summary>
        private static ILog _log = null;
        private static string _logName = "";
        private static string _logFilePath = "";
        private static Level _minLevel = Level.Info;

        /// <summary>
        /// The logger name is logFilePath followed by the yyyyMMdd date. A second Init with the
        /// same path on the same day finds the existing logger, so a new minLevel or pattern is not
        /// applied. A null minLevel throws inside GetLevel, which leaves _log unset; the Log
        /// property then builds a logger on first use.
        /// </summary>
        public static void Init(string logFilePath, string minLevel = "Info")
        {
            try
            {
                _logName = logFilePath + DateTime.Now.ToString("yyyyMMdd");
                _logFilePath = logFilePath;
                _minLevel = GetLevel(minLevel);
                _log = GetLog(null);
            }
            catch
            {
                // nothing to log, if logging fails
            }
        }


        /// <summary>
        /// Lazy fallback when Init was never called or failed. It prefers log4net.config in the
        /// assembly's folder; otherwise GetLog builds the logger in code.
        /// </summary>
        private static ILog Log
        {
            get
            {
                if (null == _log)
                {
                    string configPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "log4net.config");
                    _log = GetLog(configPath);
                }
                return _log;
            }
        }

        /// <summary>
        /// The level names are case-sensitive. "Exception" maps to Error. Any other string, such as
        /// "Error" or "debug", is dropped without logging.
        /// </summary>
        public static void Output(string level, string message)
        {
            try
            {
                switch (level)
                {
                    case "Debug":
                        Debug(message);
                        break;
                    case "Info":
                        Info(message);
                        break;
                    case "Warn":
                        Warn(message);
                        break;
                    case "Exception":
                        Error(message);
                        break;
                    case "Fatal":
                        Fatal(message);
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                // nothing to log, if logging fails
            }
        }

        public static void Debug(string message)
        {
            try
            {
                Log.Debug(message);
            }
            catch
            {
                // nothing to log, if logging fails
            }
        }

        public static void Debug(string message, System.Diagnostics.StackFrame sf)
        {
            try
            {
                // With a null frame, both file name and line format as empty, giving "(line )"
                // followed by a newline and the message.
                Log.DebugFormat("{0}(line {1})\r\n{2}", sf?.GetFileName(), sf?.GetFileLineNumber(), message);
            }
            catch
            {
            }
        }

        public static void Info(string message)
        {
            try
            {
                Log.Info(message);
            }
            catch
            {
                // nothing to log, if logging fails
            }
        }

        public static void Warn(string message)
        {
            try
            {
                Log.Warn(message);
            }
            catch
            {
                // nothing to log, if logging fails
            }
        }

        public static void Error(string message)
        {
            try
            {
                Log.Error(message);
            }
            catch
            {
                // nothing to log, if logging fails
            }
        }

        public static void Error(string message, Exception ex)
        {
            try
            {
                Log.Error(message, ex);
            }
            catch
            {
                // nothing to log, if logging fails
            }
        }

        public static void Fatal(string message)
        {
            try
            {
                Log.Fatal(message);
            }
            catch
            {
                // nothing to log, if logging fails
            }
        }

        public static void Fatal(string message, Exception ex)
        {
            try
            {
                Log.Fatal(message, ex);
            }
            catch
            {
                // nothing to log, if logging fails
            }

        }

        /// <summary>
        /// A config file that exists configures the whole repository from XML and returns the
        /// logger named after LogHelper. Otherwise it fills in any blank name or path and builds
        /// the appender in code.
        /// </summary>
        private static ILog GetLog(string configPath)
        {
            ILog logger;
            if (!string.IsNullOrEmpty(configPath) && File.Exists(configPath))
            {
                XmlConfigurator.Configure(new FileInfo(configPath));
                logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            }
            else
            {
                if (string.IsNullOrWhiteSpace(_logName))
                {
                    // Reached when Init was not called or failed before setting the name. The file
                    // then goes under the temp folder, in a BelviLix subfolder, as mclog_ plus the
                    // date and .txt.
                    _logName = string.Format("mclog_{0:yyyyMMdd}", DateTime.Now);
                }
                if (string.IsNullOrWhiteSpace(_logFilePath))
                {
                    string logPath = Path.GetTempPath();
                    _logFilePath = Path.Combine(logPath, "BelviLix", _logName + ".txt");
                }
                logger = GetLogger();
            }
            return logger;
        }

        private static ILog GetLogger()
        {
            ILog logger;
            // Exists returns null until a logger with this name has been created, so the appender
            // is attached only once per name.
            if (null == LogManager.Exists(_logName))
            {
                var layout = new PatternLayout { ConversionPattern = LogPattern };
                // ActivateOptions must run after the properties are set, or log4net does not apply
                // them to the layout or appender.
                layout.ActivateOptions();

                // StaticLogFileName false with Date rolling makes the written file name carry a
                // date suffix. MinimalLock opens the file only for each write, so other processes
                // can share it.
                var appender = new log4net.Appender.RollingFileAppender()
                {
                    Name = _logName,
                    AppendToFile = true,
                    File = _logFilePath,
                    StaticLogFileName = false,
                    Layout = layout,
                    LockingModel = new FileAppender.MinimalLock(),
                    RollingStyle = RollingFileAppender.RollingMode.Date,
                    MaxSizeRollBackups = MaxSizeRollBackups,
                    MaximumFileSize = MaximumFileSize,
                    Encoding = LogEncoding
                };
                appender.ActivateOptions();

                Hierarchy hierarcy = (Hierarchy)LogManager.GetRepository();
                var logwk = hierarcy.GetLogger(_logName, hierarcy.LoggerFactory) as Logger;
                logwk.Hierarchy = hierarcy;
                logwk.AddAppender(appender);
                logwk.Level = _minLevel;
                // This marks the repository as configured. It also adds a console appender to the
                // root, which this logger's messages reach through additivity.
                BasicConfigurator.Configure();
            }
            logger = LogManager.GetLogger(_logName);
            return logger;
        }

        /// <summary>
        /// Trimmed and upper-cased, so " warn " gives Level.Warn. An unknown name such as "verbose"
        /// falls back to Level.All, which logs everything.
        /// </summary>
        private static Level GetLevel(string level)
        {
            Level loglevel;
            switch (level.Trim().ToUpper())
            {
                case "DEBUG":
                    loglevel = Level.Debug;
                    break;
                case "INFO":
                    loglevel = Level.Info;
                    break;
                case "WARN":
                    loglevel = Level.Warn;
                    break;
                case "ERROR":
                    loglevel = Level.Error;
                    break;
                case "FATAL":
                    loglevel = Level.Fatal;
                    break;
                case "OFF":
                    loglevel = Level.Off;
                    break;
                default:
                    loglevel = Level.All;
                    break;
            }
            return loglevel;
        }
    }
}
