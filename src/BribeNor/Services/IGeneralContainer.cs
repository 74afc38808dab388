using BribeNor.Enums;
using BribeNor.Helpers;
using DevExpress.Xpf.Core;
using System.Collections.Generic;

namespace BribeNor.Services
{
    public interface IGeneralContainer
    {
        /// <summary>
        /// FullLicense and TrialExpired together hold the licensing state.
        /// </summary>
        bool FullLicense { get; set; }
        TrialHelper TrialHelper { get; set; }

        void SetMainWindowReference(MainWindow mainWindow);

        /// <summary>
        /// Stores paths to open later; GetAndClearFilesToOpen hands them back and empties the
        /// stored list.
        /// </summary>
        void SetFilesToOpen(List<string> filesToOpen);

        List<string> GetAndClearFilesToOpen();

        void RecreateRecentFileMenus();

        MainWindow GetMainWindow();

        void SetMainViewModel(MainViewModel mainViewModel);

        void SetToSaveState(bool toSave);
        void SetNoTabs();

        CurrentTabService GetCurrentTabService();

        /// <summary>
        /// Sets whether Save As can be used, apart from the plain save state.
        /// </summary>
        void SetToSaveAsState(bool CanSaveAs);

        /// <summary>
        /// These Set calls switch UI state flags; each pair of states needs both calls kept in
        /// step.
        /// </summary>
        void SetNoItemsInOrganizeView();

        void SetThereAreItemsInOrganizeView();

        void SetThereAreTabs();

        DXTabItem GetCurrentTabItem();
        void DeleteTabItem(DXTabItem dxTabItem);

        string MyLog { get; set; }

        /// <summary>
        /// Adds one entry to the MyLog text.
        /// </summary>
        void AddLog(string log);

        string GetAppName();

        bool TrialExpired { get; set; }

        void SetMyTabCurrentViewState(MyTabCurrentView myTabCurrentView);
    }
}
