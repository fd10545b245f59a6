using ConfigurationManager;
using Xunit;

namespace Tests
{
    // Writes cfg.ini, as LanguageTests does: not side by side.
    [Collection("Language")]
    public class NetWorkStateTests
    {
        // 016: the network switch written by SetNetWorkState is the one GetNetWorkState reads
        // (both under [DeviceManage] in cfg.ini; unset it reads 1).
        [Fact]
        public void NetWorkStateReadsBackWhatWasWritten()
        {
            // "0" differs from the unset default of 1, so reading 0 proves the write.
            Assert.True(Configuration.SetNetWorkState("0"));
            Assert.Equal(0, Configuration.GetNetWorkState());
        }

        // 016: ReadIniDataString gives a value of more than 15 characters whole.
        [Fact]
        public void IniStringReadsBackWhole()
        {
            // The value is 20 characters, over 15, so a cut-off read would fail.
            Assert.True(Configuration.SetADUserName(@"SCHOOL\administrator"));
            Assert.Equal(@"SCHOOL\administrator", Configuration.ReadIniDataString("ADInformation", "UserName", ""));
        }
    }
}
