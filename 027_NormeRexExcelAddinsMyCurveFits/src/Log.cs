/*
 * Routes add-in logging into one shared log4net logger. Log implements the plug-in ILog interface
 * by passing each level to Logger.Write, and as a MarshalByRefObject it can be called from another
 * AppDomain. Logger's static constructor sets the global "appId" property and creates the logger
 * before Write is first read. SetApplicationName later overwrites that "appId".
 */
using log4net;
using log4net.Core;
using log4net.Util;
using NormeRex.PlugIns.Logging;
using System;
using System.IO;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public class Log : MarshalByRefObject, NormeRex.PlugIns.Logging.ILog
    {
        public void SetApplicationName(string applicationName = null)
        {
            // Falls back to the current AppDomain's friendly name when no name is passed.
            var appName = applicationName ?? AppDomain.CurrentDomain.FriendlyName;
            // The random file name makes each call's "appId" unique, even for two callers with the
            // same name.
            GlobalContext.Properties["appId"] = $"{appName} ({Path.GetRandomFileName()})";
        }

        public void Trace(string message, Exception exception = null)
        {
            // Uses Logger.Log with Level.Trace, because log4net's ILog has no Trace method, and
            // passes this type as the boundary for caller location.
            Logger.Write.Logger.Log(GetType(), Level.Trace, message, exception);
        }

        public void Debug(string message, Exception exception = null)
        {
            Logger.Write.Debug(message, exception);
        }

        public void Info(string message, Exception exception = null)
        {
            Logger.Write.Info(message, exception);
        }

        public void Warn(string message, Exception exception = null)
        {
            Logger.Write.Warn(message, exception);
        }

        public void Error(string message, Exception exception = null)
        {
            Logger.Write.Error(message, exception);
        }

        public void Fatal(string message, Exception exception = null)
        {
            Logger.Write.Fatal(message, exception);
        }

        /// <summary>
        /// Returns null so the remoting lease never expires while callers in another AppDomain hold this
        /// instance.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    public static class Logger
    {
        private static log4net.ILog Log { get; set; }

        static Logger()
        {
            // Ribbon_Load and SetApplicationName both overwrite this value later.
            GlobalContext.Properties["appId"] = $"MyCurveFits Excel Add-In ({Guid.NewGuid()})";
            // GetCurrentMethod().DeclaringType is Logger, so the logger is named after this class.
            Log =  LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }

        public static log4net.ILog Write
        {
            get { return Log; }
        }
    }
}
