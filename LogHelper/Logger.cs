/*
 * Wraps log4net so callers can log a message or an exception without getting a logger themselves.
 * Public methods read the calling method's stack frame and name the logger after that method's
 * declaring type, while the private overloads take the type directly.
 */
using System;
using log4net;
using System.Diagnostics;

namespace LogHelper
{
    public class Logger
    {
       

        /// <summary>
        /// 记录日志
        /// </summary>
        private static void WriteLog(Type t, Exception ex)
        {
            ILog log = LogManager.GetLogger(t);
            log.Error("Error", ex);

        }
        private static void WriteLog(Type t, string msg)
        {
            ILog log = LogManager.GetLogger(t);
            log.Error(msg);

        }
        /// <summary>
        /// 记录错误日志
        /// </summary>
        public static void WriteErrorLog(string msg)
        {
            StackTrace stackTrace = new StackTrace();

            // Frame 0 is this method and frame 1 is its caller, so the entry is attributed to the
            // calling class.
            ILog log = LogManager.GetLogger(stackTrace.GetFrame(1).GetMethod().DeclaringType);
            log.Error(msg);
        }
        /// <summary>
        /// 记录普通日志
        /// </summary>
        public static void WriteInforLog(string msg)
        {
            StackTrace stackTrace = new StackTrace();

            ILog log = LogManager.GetLogger(stackTrace.GetFrame(1).GetMethod().DeclaringType);
            // Uses the same caller lookup, but writes at Info level.
            log.Info(msg);
        }
        /// <summary>
        /// 记录错误日志
        /// </summary>
        public static void WriteErrorLog(Exception ex)
        {
            StackTrace stackTrace = new StackTrace();

            ILog log = LogManager.GetLogger(stackTrace.GetFrame(1).GetMethod().DeclaringType);
            // Writes the fixed text Error with the exception attached as a separate argument.
            log.Error("Error", ex);
        }


    }
}
