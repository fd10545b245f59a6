using System;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using LogHelper;

namespace Examples
{
    // 004 LogHelper.Logger writes error and information lines through log4net. Nothing in 004
    // configures log4net, so the caller does: here a console appender, or a file appender when a
    // file is given. `mono Examples.exe LogHelper <message> [log file]`
    public static class LogHelperExample
    {
        public static void Run(string[] args)
        {
            string message = args.Length > 0 ? args[0] : "hello from LogHelper";
            PatternLayout layout = new PatternLayout("%date %-5level %logger - %message%newline%exception");
            // log4net layouts and appenders apply the options set on them only in ActivateOptions.
            // A FileAppender opens its file there.
            layout.ActivateOptions();
            AppenderSkeleton appender;
            if (args.Length > 1)
            {
                // AppendToFile keeps earlier lines in the file.
                appender = new FileAppender { File = args[1], AppendToFile = true, Layout = layout };
            }
            else
            {
                appender = new ConsoleAppender { Layout = layout };
            }
            appender.ActivateOptions();
            // Without repository attributes, log4net gives every assembly the one default
            // repository, so 004's loggers write here too.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(LogHelperExample).Assembly), appender);

            Logger.WriteInforLog(message);
            Logger.WriteErrorLog("error: " + message);
            try
            {
                // Thrown and caught so that the logged exception carries a stack trace for
                // %exception.
                throw new InvalidOperationException(message);
            }
            catch (Exception e)
            {
                Logger.WriteErrorLog(e);
            }
        }
    }
}
