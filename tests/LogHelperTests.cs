using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using LogHelper;
using Xunit;

namespace Tests
{
    public class LogHelperTests
    {
        // An error logged through Logger reaches the log4net appender its caller configured,
        // at level Error and filed under the calling class.
        [Fact]
        public void ErrorLoggedReachesTheConfiguredAppender()
        {
            var appender = new MemoryAppender();
            // Configures the repository of this test's assembly, which is Logger's caller here.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(LogHelperTests).Assembly), appender);

            Logger.WriteErrorLog("disk full");

            // Filtered by message, since other events may reach the same appender.
            LoggingEvent logged = Assert.Single(appender.GetEvents(), e => e.RenderedMessage == "disk full");
            Assert.Equal(Level.Error, logged.Level);
            // The logger name is the calling class, not Logger.
            Assert.Equal(typeof(LogHelperTests).FullName, logged.LoggerName);
        }
    }
}
