using System;
using System.IO;
using ConfigurationManager;
using LanguageManage;
using Xunit;

namespace Tests
{
    [Collection("Language")]
    public class LanguageTests
    {
        // Language loads the Chinese or the English text as cfg.ini's [System] Language says.
        [Fact]
        public void LanguageLoadsTextOfConfiguredLanguage()
        {
            var db = TestDb.CopyOfHServerDb("LanguageData");
            try
            {
                // The language is set before Language is built, since Language takes it from
                // cfg.ini when constructed.
                Assert.True(Configuration.SetLanguage("Chinese"));
                Assert.Equal(LanguageEnum.Chinese, new Language(db).GetCurrentLanguage());
                // MapLanguages is static, so each new Language replaces what it holds.
                Assert.Equal("在线", Language.MapLanguages["Online"]);
            }
            finally
            {
                // English is restored even on failure, so later tests in the collection read
                // English text.
                Assert.True(Configuration.SetLanguage("English"));
            }
            Assert.Equal(LanguageEnum.English, new Language(db).GetCurrentLanguage());
            Assert.Equal("Online", Language.MapLanguages["Online"]);
            db.DataBaseInterfaceClose();
        }
    }
}
