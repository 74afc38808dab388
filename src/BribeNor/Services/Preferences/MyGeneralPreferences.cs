using BribeNor.Enums;

namespace BribeNor.Services.Preferences
{
    /// <summary>
    /// The preferences as the user edits them in PreferencesView and as they are stored in the
    /// settings file.
    /// </summary>
    public class MyGeneralPreferences
    {
        public string UserName { get; set; }
        public MyPageLayout MyPageLayout { get; set; }
        public MyZoomMode MyZoomMode { get; set; }
    }
}
