/*
 * Checks that settings, recent files and viewer preferences written through SettingsFileHelper are
 * read back by new instances, as a later run of the program would read them. xUnit makes a new
 * instance of this class for every test and disposes it afterwards. So each test gets its own
 * TestFiles folder as the settings location and starts with no stored settings.
 */
using BribeNor.Enums;
using BribeNor.Helpers;
using BribeNor.Services.Preferences;
using DevExpress.Pdf;
using DevExpress.Xpf.DocumentViewer;
using Xunit;

namespace BribeNor.Tests
{
    public class SettingsAndPreferencesTests : IDisposable
    {
        private readonly TestFiles files = new();

        public void Dispose() => files.Dispose();

        [Fact]
        public void SettingWrittenIsReadBackByANewInstanceAndAMalformedFileGivesEmptySettings()
        {
            // Key "a" is written twice in one call, and the later value, "3", is the one read
            // back. Lookups are case-sensitive, so "A" misses and gives (false, "").
            new SettingsFileHelper().AddUpdateAppSettings(new List<(string, string)> { ("a", "1"), ("b", "2"), ("a", "3") });

            var reread = new SettingsFileHelper();
            Assert.Equal((true, "3"), reread.ReadSetting("a"));
            Assert.Equal((true, "2"), reread.ReadSetting("b"));
            Assert.Equal((false, ""), reread.ReadSetting("A"));

            // A settings file that cannot be parsed is read as empty settings instead of failing.
            File.WriteAllText(Path.Combine(files.Folder, SettingsFileHelper.UserSettingsFilename), "<not settings");
            Assert.Empty(new SettingsFileHelper().MyInnerSettings.MyKeyList);
        }

        [Fact]
        public void RecentFilesAreNewestFirstWithoutDuplicatesAtMostTwentyAndPdfOnlyInAnyCase()
        {
            var recent = new RecentFolderFilesHelper(new SettingsFileHelper());
            // After 22 paths the list holds f22 down to f3. Re-adding f5 moves it to the front
            // rather than duplicating it, and notes.txt is ignored. UPPER.PDF is kept, which drops
            // f3 to stay at 20, leaving UPPER, f5, f22 … f6, f4; f2 had been dropped already.
            for (int i = 1; i <= 22; i++)
            {
                recent.SetRecentDirectoryAndFile($"/docs/f{i}.pdf");
            }
            recent.SetRecentDirectoryAndFile("/docs/f5.pdf");
            recent.SetRecentDirectoryAndFile("/docs/notes.txt");
            recent.SetRecentDirectoryAndFile("/docs/UPPER.PDF");

            var list = new RecentFolderFilesHelper(new SettingsFileHelper()).GetRecentFileList();
            Assert.Equal(20, list.Count);
            Assert.Equal(new[] { "/docs/UPPER.PDF", "/docs/f5.pdf", "/docs/f22.pdf" }, list.Take(3));
            Assert.Single(list, "/docs/f5.pdf");
            Assert.DoesNotContain("/docs/f2.pdf", list);
            Assert.Equal((true, "/docs"), recent.GetRecentFolder());

            recent.RemovePathFromRecentFiles("/docs/f22.pdf");
            Assert.Equal(new[] { "/docs/UPPER.PDF", "/docs/f5.pdf", "/docs/f21.pdf" }, recent.GetRecentFileList().Take(3));

            recent.ClearRecentFileHistory();
            Assert.Empty(recent.GetRecentFileList());
        }

        [Fact]
        public void AFileUnderAppDataIsRememberedButKeepsTheRecentFolder()
        {
            var recent = new RecentFolderFilesHelper(new SettingsFileHelper());
            recent.SetRecentDirectoryAndFile("/docs/a.pdf");
            recent.SetRecentDirectoryAndFile("C:\\Users\\me\\AppData\\Local\\Temp\\b.pdf");

            Assert.Equal((true, "/docs"), recent.GetRecentFolder());
            Assert.Equal("C:\\Users\\me\\AppData\\Local\\Temp\\b.pdf", recent.GetRecentFileList()[0]);
        }

        private static PdfViewerGeneralPreferences SavedPreferences(string layout, string zoom)
        {
            // The three keys that PreferencesView writes on OK.
            var settings = new SettingsFileHelper();
            settings.AddUpdateAppSettings("UserName", "Ann");
            settings.AddUpdateAppSettings("PageLayout", layout);
            settings.AddUpdateAppSettings("ZoomMode", zoom);
            return new PreferencesService(new SettingsFileHelper()).GetPdfViewerGeneralPreferences();
        }

        [Fact]
        public void PreferencesWrittenByThePreferencesViewReachTheViewer()
        {
            // Stored names map onto viewer values: TwoPageView becomes TwoPageLeft, and Percent125
            // becomes a Custom zoom with factor 1.25. The lowercase "singlepageview" still parses,
            // so the names are matched case-insensitively.
            var preferences = SavedPreferences(nameof(MyPageLayout.TwoPageView), nameof(MyZoomMode.Percent125));
            Assert.Equal("Ann", preferences.UserName);
            Assert.Equal(PdfPageLayout.TwoPageLeft, preferences.PdfPageLayout);
            Assert.Equal(ZoomMode.Custom, preferences.ZoomMode);
            Assert.Equal(1.25, preferences.ZoomFactor);

            preferences = SavedPreferences("singlepageview", nameof(MyZoomMode.FitVisible));
            Assert.Equal(PdfPageLayout.SinglePage, preferences.PdfPageLayout);
            Assert.Equal(ZoomMode.FitToVisible, preferences.ZoomMode);
        }

        [Fact]
        public void ABadStoredValueKeepsTheDefaultLayoutAndZoomButTheUserName()
        {
            // Percent33 is not a MyZoomMode name. Because of it the layout also falls back to
            // OneColumn, even though TwoPageView is valid, and the zoom falls back to FitToWidth;
            // the user name is read on its own and kept.
            var preferences = SavedPreferences(nameof(MyPageLayout.TwoPageView), "Percent33");
            Assert.Equal("Ann", preferences.UserName);
            Assert.Equal(PdfPageLayout.OneColumn, preferences.PdfPageLayout);
            Assert.Equal(ZoomMode.FitToWidth, preferences.ZoomMode);

            var current = new PreferencesService(new SettingsFileHelper()).GetCurrentPreferences();
            Assert.Equal(MyZoomMode.FitWidth, current.MyZoomMode);
        }
    }
}
