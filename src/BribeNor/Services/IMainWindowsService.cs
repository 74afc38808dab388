/*
 * Contract for the main window's DXTabControl. It covers opening files into tabs, adding empty or
 * newly created PDF tabs, and removing tabs. It also tracks opened tabs and maps a tab item to its
 * CurrentTabService.
 */
using System.Collections.ObjectModel;
using DevExpress.Xpf.Core;

namespace BribeNor.Services
{
    public interface IMainWindowsService
    {
        void OpenTabWithNewFile(string[] filePaths);

        void Init(DXTabControl tabControl);

        /// <summary>
        /// Of the two removal variants, this one names both the control and the list;
        /// DeleteTabFromList names only the list.
        /// </summary>
        void DeleteTabFromControlAndList(DXTabItem tabItem);

        void DeleteTabFromList(DXTabItem tabItem);

        ObservableCollection<MyOpenedTabInfo> OpenedTabs { get; set; }

        DXTabItem AddEmptyTab();

        void SetClipboardStateAndLabelForAllPages(bool canPasteFromClipboard, string label);

        CurrentTabService GetCurrentTabService(DXTabItem dxTabItem);

        DXTabItem AddTabWithCreatedPdf();
    }
}
