using System;
using System.Collections.Generic;
using System.IO;
using FunctionCounterModule;
using Xunit;

namespace Tests
{
    public class FunctionCounterTests
    {
        // Counts increased and saved merge into Feedback.xml with the counts the file held,
        // and read back as the sums. The file lives under ApplicationData, pointed (XDG_CONFIG_HOME)
        // at a folder of the test's own.
        [Fact]
        public void SavedCountsMergeWithWhatTheFileHeld()
        {
            // The old value is restored in finally, because other tests resolve ApplicationData
            // too.
            string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // A fresh folder, so no earlier Feedback.xml gets merged in.
            string config = Path.Combine(Path.GetTempPath(), "FunctionCounter_" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            try
            {
                Directory.CreateDirectory(Path.Combine(config, "Vnopn"));
                File.WriteAllText(Path.Combine(config, "Vnopn", "Feedback.xml"),
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><root><FunctionTable><Function Name=\"Broadcast\" Count=\"5\" /></FunctionTable></root>");
                // Init reads the file's Broadcast count of 5 before the increases.
                FunctionCounter.Init(true);
                FunctionCounter.Increase("Broadcast");
                FunctionCounter.Increase("Broadcast");
                FunctionCounter.Increase("Broadcast");
                FunctionCounter.Increase("Stop");
                FunctionCounter.Save();

                // Broadcast: 5 from the file plus 3 increases makes 8. Stop is absent from the
                // file, so it is just its 1.
                Assert.Equal(new Dictionary<string, ulong> { { "Broadcast", 8 }, { "Stop", 1 } }, FunctionCounter.Read());
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
                // Deleted recursively, since the saved Feedback.xml lies inside.
                Directory.Delete(config, true);
            }
        }
    }
}
