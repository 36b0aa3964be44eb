/*
 * Routes all logging through one log4net logger named "GarvoVel", so where messages go depends on
 * the log4net configuration. The two-argument Error passes the exception itself, letting log4net
 * record its details.
 */
using System;
using log4net;

namespace GarvoVel
{
    /// <summary>
    /// 日志（log4net）
    /// </summary>
    internal static class Log
    {
        private static readonly ILog log = LogManager.GetLogger("GarvoVel");

        internal static void Info(string message)
        {
            log.Info(message);
        }

        internal static void Error(string message)
        {
            log.Error(message);
        }

        internal static void Error(string message, Exception ex)
        {
            log.Error(message, ex);
        }
    }
}
