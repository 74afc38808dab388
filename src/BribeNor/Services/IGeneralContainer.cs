/*
 * Defines a shared hub for the app. It holds a queued list of files to open, toggles for tab, save
 * and organize-view state, and log text. It also holds the trial helper and expiry flag and gives
 * access to the file-extension helper. IGeneralContainer2 adds a getter-based way to reach the
 * main window.
 */
using BribeNor.Enums;
using BribeNor.Helpers;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;

namespace BribeNor.Services
{
    /// <summary>
    /// Shared app state: main window access, default folders, and the licence flags written by
    /// TrialHelper.
    /// </summary>
    public interface IGeneralContainer
    {
        bool FullLicense { get; set; }
        TrialHelper TrialHelper { get; set; }

        void SetMainWindowReference(MainWindow mainWindow);

        void SetFilesToOpen(List<string> filesToOpen);

        /// <summary>
        /// Pairs with SetFilesToOpen, which supplies the list this returns.
        /// </summary>
        List<string> GetAndClearFilesToOpen();

        void RecreateRecentFileMenus();

        MainWindow GetMainWindow();

        void SetMainViewModel(MainViewModel mainViewModel);

        /// <summary>
        /// Save and Save As availability are set separately, each from its own bool.
        /// </summary>
        void SetToSaveState(bool toSave);
        /// <summary>
        /// Tab presence and organize-view contents are switched by paired methods without
        /// parameters rather than by a bool.
        /// </summary>
        void SetNoTabs();

        CurrentTabService GetCurrentTabService();

        void SetToSaveAsState(bool canSaveAs);

        void SetNoItemsInOrganizeView();

        void SetThereAreItemsInOrganizeView();

        void SetThereAreTabs();

        DXTabItem GetCurrentTabItem();
        void DeleteTabItem(DXTabItem dxTabItem);

        string MyLog { get; set; }

        void AddLog(string log);

        string GetAppName();

        bool TrialExpired { get; set; }
        bool ShowMessageAfterAppCenter { get; set; }

        string GetDefaultSaveLocation();
        string GetRecentFolderDefaultValue();

        IFileExtensionHelper GetFileExtensionService();

        void SetMyTabCurrentViewState(MyTabCurrentView myTabCurrentView);
    }

    public interface IGeneralContainer2 : IGeneralContainer
    {
        /// <summary>
        /// Takes a Func&lt;MainWindow&gt;, so the window can be resolved at call time.
        /// SetMainWindowReference instead takes the window instance itself.
        /// </summary>
        void SetMainWindowGetter(Func<MainWindow> mainWindowGetter);
    }
}
