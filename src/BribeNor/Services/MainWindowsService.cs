/*
 * Keeps the main window's tab control and the OpenedTabs list in step, pairing each DXTabItem with
 * the CurrentTabService that drives it. Tabs come from opening files on disk, from empty organizer
 * tabs, or from new viewer tabs built by converting imported files into a fresh PDF. Each of these
 * paths adds the item to TabControl, records it in OpenedTabs and then calls Init. Every change to
 * OpenedTabs tells generalContainer whether any tabs exist. Init(DXTabControl) must be called
 * before any tab method, since TabControl is used unchecked.
 */
using BribeNor.Enums;
using BribeNor.Helpers;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI;
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BribeNor.Services
{
    public class MainWindowsService : IMainWindowsService
    {
        IMessageHelper messageHelper;
        IRecentFolderFilesHelper recentFolderFilesHelper;
        IGeneralContainer generalContainer;
        IPdfPropertiesService pdfPropertiesService;
        IMyPdfConverter myPdfConverter;
        IFileHelper fileHelper;
        IMyPdfStreamHelper myPdfStreamHelper;

        /// <summary>
        /// Serves as the record of what is open; lookups by file path and by tab item go through
        /// this list.
        /// </summary>
        public ObservableCollection<MyOpenedTabInfo> OpenedTabs { get; set; } = new ObservableCollection<MyOpenedTabInfo>();

        public MainWindowsService(IRecentFolderFilesHelper recentFolderFilesHelper,
            IMessageHelper messageHelper, IGeneralContainer generalContainer, IPdfPropertiesService pdfPropertiesService,
            IMyPdfConverter myPdfConverter, IFileHelper fileHelper, IMyPdfStreamHelper myPdfStreamHelper)
        {
            this.messageHelper = messageHelper;
            this.recentFolderFilesHelper = recentFolderFilesHelper;
            this.generalContainer = generalContainer;
            this.pdfPropertiesService = pdfPropertiesService;
            this.myPdfConverter = myPdfConverter;
            this.fileHelper = fileHelper;
            this.myPdfStreamHelper = myPdfStreamHelper;
            // Subscribing in the constructor lets the no-tabs and there-are-tabs state follow
            // every add and remove from the first onward.
            OpenedTabs.CollectionChanged += OpenedTabs_CollectionChanged;
        }

        /// <summary>
        /// Runs after each change; removing the last tab, for example, leaves Count at 0 and calls
        /// SetNoTabs.
        /// </summary>
        private void OpenedTabs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (OpenedTabs.Count == 0)
            {
                generalContainer.SetNoTabs();
            }
            else
            {
                generalContainer.SetThereAreTabs();
            }
        }

        #region Basic methods
        public DXTabControl TabControl { get; set; }
        public void Init(DXTabControl tabControl)
        {
            TabControl = tabControl;
        }

        /// <summary>
        /// Opens each path in order under one wait indicator, created only if none is showing.
        /// Paths that fail do not update the last-opened record, so with paths [a, b] where b is
        /// already open, a's tab is selected and a is stored as recent. If no path opens, an empty
        /// string is passed to the recent helper and the selection is unchanged.
        /// </summary>
        public void OpenTabWithNewFile(string[] filePaths)
        {
            if (!SplashScreenManager.ActiveSplashScreens.Any())
            {
                SplashScreenManager.CreateWaitIndicator(null).Show();
            }

            string pathForLastIndex = "";
            DXTabItem tabForLastFile = null;

            foreach (var filePath in filePaths)
            {
                DXTabItem newTabItem = AddTab(filePath);
                if (newTabItem != null)
                {
                    tabForLastFile = newTabItem;
                    pathForLastIndex = filePath;
                }
            }

            recentFolderFilesHelper.SetRecentDirectoryAndFile(pathForLastIndex);
            if (tabForLastFile != null)
            {
                TabControl.SelectedContainer = tabForLastFile;
            }

            // Closes the indicator even when AddTab has already closed it on an error.
            SplashScreenManager.CloseAll(true);
        }

        /// <summary>
        /// Returns the new tab, or null when the file is missing or already open. A missing file is
        /// also removed from the recent list and the recent menus are rebuilt. An already-open
        /// file, matched by exact path string, only triggers a message.
        /// </summary>
        private DXTabItem AddTab(string filePath)
        {
            DXTabItem dxTabItem = null;

            if (!System.IO.File.Exists(filePath))
            {
                // After the indicator is closed here, the rest of a batch in OpenTabWithNewFile
                // runs without it, since the indicator is only created at the start.
                SplashScreenManager.CloseAll(true);
                messageHelper.ShowMessage("Document: " + filePath + " is no longer available and cannot be opened.");
                recentFolderFilesHelper.RemovePathFromRecentFiles(filePath);
                generalContainer.RecreateRecentFileMenus();
                return null;
            }
            else if (OpenedTabs.Any(t => t.CurrentTabService.FilePath == filePath))
            {
                SplashScreenManager.CloseAll(true);
                messageHelper.ShowMessage("Document: " + filePath + " is already opened!");
            }
            else
            {
                dxTabItem = new DXTabItem();
                CurrentTabService currentTabService = new CurrentTabService(dxTabItem);

                // The item joins the control and the list before Init, so the tab already exists
                // and OpenedTabs.Count is non-zero while the service loads the file.
                TabControl.Items.Add(dxTabItem);
                OpenedTabs.Add(new MyOpenedTabInfo(dxTabItem, currentTabService));

                currentTabService.Init(filePath, MyTabCurrentView.Viewer);


            }
            generalContainer.GetMainWindow().InvalidateVisual();
            return dxTabItem;
        }

        /// <summary>
        /// Creates an organizer tab with an empty path and selects it at once; there is no
        /// duplicate check, so several empty tabs can exist together.
        /// </summary>
        public DXTabItem AddEmptyTab()
        {
            DXTabItem dxTab = new DXTabItem();
            CurrentTabService currentTab = new CurrentTabService(dxTab);

            TabControl.Items.Add(dxTab);
            OpenedTabs.Add(new MyOpenedTabInfo(dxTab, currentTab));

            currentTab.Init("", MyTabCurrentView.Organizer);
            TabControl.SelectedContainer = dxTab;
            generalContainer.GetMainWindow().InvalidateVisual();

            return dxTab;
        }

        /// <summary>
        /// Asks for files to import and, only when result.usedDialog is true, builds a new viewer
        /// tab whose content is a PDF converted from result.newFilePaths; otherwise it returns
        /// null.
        /// </summary>
        public DXTabItem AddTabWithCreatedPdf()
        {
            DXTabItem dxTab = null;
            var result = fileHelper.OpenFileToImportWithDialog();

            if (result.usedDialog)
            {
                dxTab = new DXTabItem();
                CurrentTabService currentTab = new CurrentTabService(dxTab);

                TabControl.Items.Add(dxTab);
                OpenedTabs.Add(new MyOpenedTabInfo(dxTab, currentTab));

                currentTab.Init("", MyTabCurrentView.Viewer);

                // Init was given an empty path, so no file backs this tab; it is flagged with
                // ToSave here and with NotSavedNewlyCreatedFile after loading.
                currentTab.ToSave = true;
                TabControl.SelectedContainer = dxTab;
                generalContainer.GetMainWindow().InvalidateVisual();

                if (!SplashScreenManager.ActiveSplashScreens.Any())
                {
                    var wr = SplashScreenManager.CreateWaitIndicator(null);
                    wr.Show();
                }

                PdfDocumentProcessor pdfDocumentProcessor = new PdfDocumentProcessor();
                pdfDocumentProcessor.CreateEmptyDocument();

                // The converter's return value replaces the local processor, and that returned
                // instance is the one loaded into the viewer and then disposed; the ?. on Dispose
                // tolerates a null return.
                pdfDocumentProcessor = myPdfConverter.ConvertFromFilesToPdf(result.newFilePaths, pdfDocumentProcessor, -1);

                myPdfStreamHelper.SetPdfViewerControlFromPdfDocumentProcessor(currentTab.GetPdfViewerControl(), pdfDocumentProcessor, true);
                pdfDocumentProcessor?.Dispose();

                currentTab.GetPdfViewerControl().CurrentPageNumber = 0;
                currentTab.NotSavedNewlyCreatedFile = true;
                // Indexing newFilePaths[0] requires the import to have returned at least one path.
                recentFolderFilesHelper.SetRecentDirectoryAndFile(result.newFilePaths[0]);
            }

            return dxTab;
        }

        /// <summary>
        /// Returns null when the item is not in OpenedTabs.
        /// </summary>
        public CurrentTabService GetCurrentTabService(DXTabItem dxTabItem)
        {
            return OpenedTabs.Where(ot => ot.TabItem == dxTabItem).Select(ot => ot.CurrentTabService).FirstOrDefault();
        }

        /// <summary>
        /// Disposes and unlists the tab before removing it from the control. The new selection is
        /// queued with BeginInvoke and checks Count again, since the control can change before the
        /// queued action runs; it then selects the first tab in OpenedTabs.
        /// </summary>
        public void DeleteTabFromControlAndList(DXTabItem tabItem)
        {
            if (tabItem == null)
            {
                return;
            }
            DeleteTabFromList(tabItem);
            TabControl.Items.Remove(tabItem);

            if (TabControl.Items.Count > 0)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (TabControl.Items.Count > 0)
                    {
                        TabControl.SelectedContainer = OpenedTabs[0].TabItem;
                    }
                }));
            }
        }

        public void DeleteTabFromList(DXTabItem tabItem)
        {
            if (tabItem == null)
            {
                return;
            }

            // Dispose runs before removal, so the tab's service is already disposed when
            // CollectionChanged fires.
            OpenedTabs.Where(t => t.TabItem == tabItem).ForEach(t =>
            {
                t.CurrentTabService.Dispose();
            });

            var closedTabInfo = OpenedTabs.Where(op => op.TabItem == tabItem).FirstOrDefault();
            if (closedTabInfo != null)
            {
                OpenedTabs.Remove(closedTabInfo);
            }
        }
        #endregion

        /// <summary>
        /// Sends the same clipboard state and label to every open tab so all tabs show the same
        /// state.
        /// </summary>
        public void SetClipboardStateAndLabelForAllPages(bool canPasteFromClipboard, string label)
        {
            foreach (var tabInfo in OpenedTabs)
            {
                tabInfo.CurrentTabService.SetClipboardStateAndLabel(canPasteFromClipboard, label);
            }
        }
    }

    /// <summary>
    /// OpenedTabs finds entries by comparing TabItem references, so each entry must hold the same
    /// DXTabItem instance that was added to the control.
    /// </summary>
    public class MyOpenedTabInfo
    {

#nullable disable
        public MyOpenedTabInfo(DXTabItem tabItem, CurrentTabService currentTabService)
        {
            TabItem = tabItem;
            CurrentTabService = currentTabService;
        }

        public DXTabItem TabItem { get; set; }
        public CurrentTabService CurrentTabService { get; set; }
    }
}
