/*
 * Edits the general preferences and saves three of them as app settings. Init loads the current
 * preferences and binds that same object to the data layout control, so edits change it directly.
 * OK writes the user name, page layout and zoom mode through the settings helper and closes with a
 * true result. Init must run before OK, because the OK handler reads the object that Init loaded.
 */
using BribeNor;
using BribeNor.Helpers;
using BribeNor.Services.Preferences;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;

namespace MyPdfEditor.Views
{
    public partial class PreferencesView : ThemedWindow
    {
        IPreferencesService preferencesService;
        ISettingsFileHelper settingsFileHelper;
        /// <summary>
        /// Set only by Init; the OK handler reads it without a null check.
        /// </summary>
        MyGeneralPreferences myGeneralPreferences;

        public PreferencesView()
        {
            InitializeComponent();

            preferencesService = App.DependencyContainer.GetService<IPreferencesService>();
            settingsFileHelper = App.DependencyContainer.GetService<ISettingsFileHelper>();
        }

        public void Init()
        {
            myGeneralPreferences = preferencesService.GetCurrentPreferences();

            MyDataLayoutControl.CurrentItem = myGeneralPreferences;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            settingsFileHelper.AddUpdateAppSettings("UserName", myGeneralPreferences.UserName);
            // Enum values are saved as their names through ToString, so reading them back needs a
            // name-based parse.
            settingsFileHelper.AddUpdateAppSettings("PageLayout", myGeneralPreferences.MyPageLayout.ToString());
            settingsFileHelper.AddUpdateAppSettings("ZoomMode", myGeneralPreferences.MyZoomMode.ToString());

            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
