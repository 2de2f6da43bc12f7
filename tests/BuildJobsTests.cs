/*
 * Tests the language layer, the settings-file loader, the error log and the typed cache. The
 * language tests share the "Language" collection because they change the process-wide KLanguageSet
 * instance, and xUnit runs one collection's tests one after another. Each of them puts Chinese_PRC
 * back in a finally block so later tests start from the default. The log tests find their own
 * entry in the shared log through a fresh GUID marker.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using RallaNex.BrateBex.Resources;
using RallaNex.BrateBex.UsFile;
using Xunit;

namespace RallaNex.BrateBex.Tests
{
    /// <summary>
    /// Shares its collection name with LanguageBroadcastTests so the two never run alongside each
    /// other while one of them switches the language.
    /// </summary>
    [Collection("Language")]
    public class LanguageAndSettingsTests
    {
        /// <summary>
        /// One property the English pack knows and one it lacks, so a single read shows the
        /// per-property fallback.
        /// </summary>
        private class PartialBody
        {
            [K_Attr_I18N(zh_CN = "文件下载成功")]
            public string FileDownloadSuccessfully { get; set; }
            [K_Attr_I18N(zh_CN = "不在语言包里")]
            public string NotInThePack { get; set; }
        }

        [Fact]
        public async Task TextsFollowTheLanguageBroadcast()
        {
            var set = KLanguageSet.GetInstance();
            set.SetLanguage(KLanguage_Type.Chinese_PRC);
            // KRS_Tools is polled with Eventually. The direct KRead_Language reads below are
            // expected to match at once after SetLanguage.
            Assert.True(await TestSupport.Eventually(() => KRS_Tools.FileDownloadSuccessfully == "文件下载成功"));
            Assert.Equal("网络请求模块：", KLanguageTools.KRead_Language<K_I18N_Standard_Body>().networkRequestModule);
            try
            {
                set.SetLanguage(KLanguage_Type.English);
                Assert.Equal("Network request: ", KLanguageTools.KRead_Language<K_I18N_Standard_Body>().networkRequestModule);
                Assert.True(await TestSupport.Eventually(() => KRS_Tools.FileDownloadSuccessfully == "File downloaded successfully"));
                Assert.Equal("Accessed by {0} at address {1}", KRS_Tools.AccessWithAddress);
            }
            finally
            {
                // Restores the default even when an assert fails, because the singleton outlives
                // this test.
                set.SetLanguage(KLanguage_Type.Chinese_PRC);
            }
        }

        [Fact]
        public void NameMissingFromThePackFallsBackToItsChineseText()
        {
            // Passes the language explicitly, so the shared KLanguageSet state is neither read nor
            // changed.
            var body = KLanguageTools.KRead_Language<PartialBody>(KLanguage_Type.English);
            Assert.Equal("File downloaded successfully", body.FileDownloadSuccessfully);
            Assert.Equal("不在语言包里", body.NotInThePack);
        }

        [Fact]
        public async Task SettingsFileIsAppliedAndReappliedWhenRewritten()
        {
            // UsPath trims the leading slash, so the file lands under the program's base folder.
            const string relative = "/settings-test/uskconfig.json";
            var full = UsKMapPath.UsPath(relative);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, "{\"language\":\"English\",\"logincount\":7,\"imsgcount\":3}");
            try
            {
                // One call is expected to apply all three values: the language through
                // KLanguageSet and the two limits through UsKSafeTools.
                UsKSettingTools.UsKSettingSet(relative);
                Assert.Equal(KLanguage_Type.English, KLanguageSet.GetInstance().GetLanguage());
                Assert.Equal(7, UsKSafeTools._logincount);
                Assert.Equal(3, UsKSafeTools._imsgcount);

                // No second UsKSettingSet call follows the rewrite. The new values must arrive
                // through a watch on the file, so the test polls until both the count and the
                // language show.
                File.WriteAllText(full, "{\"language\":\"Chinese_PRC\",\"logincount\":9,\"imsgcount\":4}");
                Assert.True(await TestSupport.Eventually(() => UsKSafeTools._imsgcount == 4
                    && KLanguageSet.GetInstance().GetLanguage() == KLanguage_Type.Chinese_PRC));
                Assert.Equal(9, UsKSafeTools._logincount);
            }
            finally
            {
                // The shipped usconfig/uskconfig.json holds the defaults.
                UsKSettingTools.UsKSettingSet();
            }
            // 50 and 10 are the UsKSettingUnit defaults, which the default file is expected to
            // hold after the parameterless reload.
            Assert.Equal(50, UsKSafeTools._logincount);
            Assert.Equal(10, UsKSafeTools._imsgcount);
            Assert.Equal(KLanguage_Type.Chinese_PRC, KLanguageSet.GetInstance().GetLanguage());
        }
    }

    public class LogAndCacheTests
    {
        private class Item
        {
            public string Name { get; set; }
        }

        [Fact]
        public void ErrorLogWritesTheEntryWithItsException()
        {
            var marker = Guid.NewGuid().ToString("N");
            // E is expected to write at LogType ERROR. The exception is appended through its
            // ToString, whose first line is "System.InvalidOperationException: cause-…".
            UsKLogTools.E("entry-" + marker, new InvalidOperationException("cause-" + marker));
            var log = TestSupport.LogText();
            Assert.Contains("[ERROR] entry-" + marker, log);
            Assert.Contains("System.InvalidOperationException: cause-" + marker, log);
        }

        [Fact]
        public void TypedCacheSetsGetsAndRemoves()
        {
            // Starts empty, so GetCache answers null before any SetCache.
            var cache = new UsKICacheTools<Item>();
            Assert.Null(cache.GetCache<Item>());
            cache.SetCache(new Item { Name = "kept" });
            Assert.Equal("kept", cache.GetCache<Item>().Name);
            // A second instance of the same type sees nothing, so each instance keeps its value
            // under its own key.
            Assert.Null(new UsKICacheTools<Item>().GetCache<Item>());
            cache.RemoveCache();
            Assert.Null(cache.GetCache<Item>());
        }
    }
}
