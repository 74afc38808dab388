/*
 * Settings window whose constructor resolves two recent-file services from the application-wide
 * container for use by its button handlers. One button clears the recent-file history, and the
 * other closes the DevExpress splash screen.
 */
using BribeNor;
using BribeNor.Helpers;
using BribeNor.Services;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;

namespace MyPdfEditor.Views
{
    public partial class SettingsWindow : ThemedWindow
    {
        IRecentFolderFilesHelper? recentFolderFilesHelper;
        IRecentFilesMenuService? recentFilesMenuService;
        public SettingsWindow()
        {
            InitializeComponent();

            recentFolderFilesHelper = BribeNor.App.DependencyContainer!.GetService<IRecentFolderFilesHelper>();
            recentFilesMenuService = BribeNor.App.DependencyContainer!.GetService<IRecentFilesMenuService>();
        }


        private void CleanFileHistoryButton_Click(object sender, RoutedEventArgs e)
        {
            // Clears the stored file history first and then the recent-files menu, so one click
            // empties both.
            recentFolderFilesHelper!.ClearRecentFileHistory();
            recentFilesMenuService!.ClearRecentMenu();
        }

        private void TestButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the DevExpress splash screen.
            DXSplashScreen.Close();
        }
    }
}
