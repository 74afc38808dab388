/*
 * Wires the services resolved from the dependency container to the window's tab control, ribbon
 * items and recent-files menu, and routes user events to them. The constructor registers the
 * window and its view model with the general container, so later calls from the services can reach
 * back into the window. Files queued before the window existed are picked up in Loaded, and later
 * ones arrive through LoadPdfFilesOuterActivated, which switches to the UI thread. Closing a tab
 * and closing the window share one rule: a modified document or a set ToSave flag triggers a
 * Yes/No/Cancel prompt, and Cancel aborts the close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using BribeNor.Enums;
using BribeNor.Helpers;
using BribeNor.Services;
using DevExpress.Mvvm;
using DevExpress.Pdf;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Flyout;
using DevExpress.Xpf.PdfViewer;
using Microsoft.AppCenter.Analytics;
using Microsoft.Extensions.DependencyInjection;
using MyPdfEditor.Views;
using NLog;
using CommandBarStyle = DevExpress.Xpf.DocumentViewer.CommandBarStyle;

namespace BribeNor 
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : ThemedWindow
    {
        /// <summary>
        /// One logger shared by every instance of the window.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        
        private IGeneralContainer generalContainer;
        private IClearRegionService clearRegionService;
        private IFileHelper fileHelper;

        private IRecentFilesMenuService recentFilesMenuService;

        private IMessageHelper messageHelper;

        private IMainWindowsService mainWindowService;
        
        private ISettingsFileHelper settingsFileHelper;

        
        /// <summary>
        /// Window state restored when Escape is pressed; nothing in this class assigns it, so it
        /// must be set before Escape is used.
        /// </summary>
        public WindowState LastWindowState;
        
        private MainViewModel mainViewModel;
        
        /// <summary>
        /// InitializeComponent must run first because the named elements
        /// (ClearRegionApplyMessageView, TabControl, RecentBarSubItem) are handed to services
        /// below. SetMainWindowReference also creates the TrialHelper that Loaded initializes. The
        /// view model is registered last, and until then GeneralContainer's save and close setters
        /// have no target.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            
            logger.Info("main windows constructor");
            
            generalContainer = App.DependencyContainer.GetService<IGeneralContainer>();
            clearRegionService = App.DependencyContainer.GetService<IClearRegionService>();
            
            generalContainer.SetMainWindowReference(this);
            clearRegionService.SetClearRegionApplyMessageViewReference(ClearRegionApplyMessageView);
            
            fileHelper = App.DependencyContainer.GetService<IFileHelper>();
            
            recentFilesMenuService = App.DependencyContainer.GetService<IRecentFilesMenuService>();
            
            messageHelper = App.DependencyContainer.GetService<IMessageHelper>();
            
            mainWindowService = App.DependencyContainer.GetService<IMainWindowsService>();
            
            settingsFileHelper = App.DependencyContainer.GetService<ISettingsFileHelper>();
            
            mainWindowService.Init(TabControl);
            
            // The menu's click callback is OpenTabWithNewFile, so the tab service has to be
            // initialized on the line before.
            recentFilesMenuService.CreateMenusRecentFile(RecentBarSubItem, mainWindowService.OpenTabWithNewFile);

            mainViewModel = new MainViewModel();
            DataContext = mainViewModel;
            
            generalContainer.SetMainViewModel(mainViewModel);

            Analytics.TrackEvent("St");
        }
        
        
        private void OpenButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Tabs open only when usedDialog is true, but the recent-files menu is rebuilt in
            // either case.
            var filesPath = fileHelper.OpenPdfFileWithDialog();

            if (filesPath.usedDialog)
            {
                mainWindowService.OpenTabWithNewFile(filesPath.newFilePaths);
            }

            CreateMenusRecentFile();
        }

        /// <summary>
        /// Public so GeneralContainer.RecreateRecentFileMenus can rebuild the menu from outside the
        /// window.
        /// </summary>
        public void CreateMenusRecentFile()
        {
            recentFilesMenuService.CreateMenusRecentFile(RecentBarSubItem, mainWindowService.OpenTabWithNewFile);
        }

        private void ExitBarButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            Close();
        }

        
        /// <summary>
        /// May be called from any thread, for example by GeneralContainer.SetFilesToOpen. When the
        /// caller is already on the window's dispatcher, the files load directly. Otherwise the
        /// load is posted to the application dispatcher and awaited.
        /// </summary>
        public async void LoadPdfFilesOuterActivated(List<string> filesPath)
        {
            if (generalContainer.GetMainWindow().Dispatcher.CheckAccess())
            {
                LoadPdfFilesOuterActivatedInUIThread(filesPath);
            }
            else
            {
                await App.Current.Dispatcher.BeginInvoke(() => LoadPdfFilesOuterActivatedInUIThread(filesPath));
            }
        }
        
        // file opened by double click
        private void LoadPdfFilesOuterActivatedInUIThread(List<string> filesPath)
        {
            var recentFolderFilesHelper = App.DependencyContainer.GetService<IRecentFolderFilesHelper>();
            
            // A null or empty list does nothing, so the call from Loaded is harmless when no files
            // were queued.
            if (filesPath != null && filesPath.Count > 0)
            {
                this.Activate();
                
                mainWindowService.OpenTabWithNewFile(filesPath.ToArray());
                
                CreateMenusRecentFile();

                // A minimized window comes back maximized rather than in its earlier state.
                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowState = WindowState.Maximized;
                }

                this.Activate();
                // Setting Topmost to true and then straight back to false pulls the window in
                // front of other applications without leaving it pinned above them.
                this.Topmost = true;  // important
                this.Topmost = false; // important
                this.Focus();         // important

                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// GetAndClearFilesToOpen empties the queue, so files passed at startup are opened exactly
        /// once. The trial check runs only after that.
        /// </summary>
        private async void ThemedWindow_Loaded(object sender, RoutedEventArgs e)
        {
            LoadPdfFilesOuterActivated(generalContainer.GetAndClearFilesToOpen());

            await generalContainer.TrialHelper.Initialize();
        }

        private void AboutButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            var aboutWindow = new AboutView();
            aboutWindow.Owner = generalContainer.GetMainWindow();
            aboutWindow.ShowDialog();
        }

        /// <summary>
        /// Looks up the tracking entry for the tab being hidden. A modified document turns on
        /// ToSave, and the flag is never turned off here. Only tabs found in OpenedTabs can prompt.
        /// Cancel sets e.Cancel and the tab stays, Yes saves in the tab's current view, and No lets
        /// it close unsaved.
        /// </summary>
        private void TabControl_TabHiding(object sender, TabControlTabHidingEventArgs e)
        {
            var tabItem = e.Item as DXTabItem;
            MyOpenedTabInfo openedItem = mainWindowService.OpenedTabs.FirstOrDefault(ot => ot.TabItem == tabItem);

            if (openedItem != null)
            {
                var pdfDocumentViewModel = openedItem.CurrentTabService.GetCurrentMyTabView().MyPdfViewerControl.Document as PdfDocumentViewModel;
                
                if (pdfDocumentViewModel != null && pdfDocumentViewModel.DocumentState.IsDocumentModified)
                {
                    openedItem.CurrentTabService.ToSave = true;
                }
            }
            
            if (openedItem?.CurrentTabService.ToSave == true)        
            {
                MessageBoxResult result = messageHelper.ShowYesNoCancelMessage($"Do you want to save changes to '{tabItem?.Header}' before closing?");
          
                if (result == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (result == MessageBoxResult.Yes)
                {
                    openedItem?.CurrentTabService.SaveFile(openedItem.CurrentTabService.MyTabCurrentView);
                }
            }
        }

        /// <summary>
        /// Runs only after hiding was not cancelled, so a tab is dropped from the tracked list only
        /// when it really closes.
        /// </summary>
        private void TabControl_TabRemoving(object sender, TabControlTabRemovingEventArgs e)
        {
            mainWindowService.DeleteTabFromList(e.Item as DXTabItem);
        }

        /// <summary>
        /// Walks every open tab with the same dirty check as the tab close. Each tab needing a save
        /// is selected before its prompt so the user can see which document is meant. The first
        /// Cancel stops the loop and the window close, and tabs after it are not asked. The theme
        /// name is saved even when closing is cancelled.
        /// </summary>
        private void ThemedWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            foreach (var openedItem in mainWindowService.OpenedTabs)
            {
                var pdfDocumentViewModel = openedItem.CurrentTabService.GetCurrentMyTabView().MyPdfViewerControl.Document as PdfDocumentViewModel;
                
                if (pdfDocumentViewModel != null && pdfDocumentViewModel.DocumentState.IsDocumentModified)
                {
                    openedItem.CurrentTabService.ToSave = true;
                }
                
                if (openedItem.CurrentTabService.ToSave == true)
                {
                    //show open tab
                    if (TabControl.SelectedContainer != openedItem.TabItem)
                    {
                        TabControl.SelectedContainer = openedItem.TabItem;
                    }
                    
                    MessageBoxResult result = messageHelper.ShowYesNoCancelMessage($"Do you want to save changes to '{openedItem.TabItem.Header}' before closing?");
          
                    if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                        break;
                    }
                    if (result == MessageBoxResult.Yes)
                    {
                        openedItem?.CurrentTabService.SaveFile(openedItem.CurrentTabService.MyTabCurrentView);
                    }
                }
            }
            
            ApplicationThemeHelper.SaveApplicationThemeName();
        }

        private void DocumentBuilderButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            mainWindowService.AddEmptyTab();
        }

        private void TabControl_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            DXTabItem newSelectedTabItem = e.NewSelectedItem as DXTabItem;

            if (newSelectedTabItem != null)
            {
                // Tabs not tracked by the window service return null and are ignored.
                CurrentTabService currentTabService = mainWindowService.GetCurrentTabService(newSelectedTabItem);

                if (currentTabService != null)
                {
                    currentTabService.TabIsSelected();
                }

            
            }
        }
        
        
        //KEYBOARD SHORTCUTS

        private void TabControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Runs in the tunnelling phase, so marking a key handled stops it from reaching the
            // viewer. Navigation keys then go only through the view model's commands, which are
            // executed with a null parameter. All other keys pass through unchanged.
            if (mainViewModel != null)
            {
                if (e.Key == Key.PageDown)
                {
                    mainViewModel.PageDownCommand.Execute(null);
                    e.Handled = true;
                }
                
                if (e.Key == Key.PageUp)
                {
                    mainViewModel.PageUpCommand.Execute(null);
                    e.Handled = true;
                }
                
                if (e.Key == Key.Home)
                {
                    mainViewModel.HomeCommand.Execute(null);
                    e.Handled = true;
                }
                
                if (e.Key == Key.End)
                {
                    mainViewModel.EndCommand.Execute(null);
                    e.Handled = true;
                }
                
                if (e.Key == Key.Up)
                {
                    mainViewModel.LineUpCommand.Execute(null);
                    e.Handled = true;
                }
                
                if (e.Key == Key.Down)
                {
                    mainViewModel.LineDownCommand.Execute(null);
                    e.Handled = true;
                }
                
                if (e.Key == Key.Left)
                {
                    mainViewModel.LineLeftCommand.Execute(null);
                    e.Handled = true;
                }
                
                if (e.Key == Key.Right)
                {
                    mainViewModel.LineRightCommand.Execute(null);
                    e.Handled = true;
                }
            }
        }

        private async void Purchase_RequestNavigation(object sender, HyperlinkEditRequestNavigationEventArgs e)
        {
            // Records the analytics event before the purchase flow starts.
            Analytics.TrackEvent("Mdmp");
            
            await generalContainer.TrialHelper.PurchaseFullLicense();
            
            
            e.Handled = true;
        }

        private void PreferencesButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            var preferencesView = new PreferencesView();
            preferencesView.Owner = this;
            // Init is called before ShowDialog because ShowDialog blocks until the preferences
            // window closes.
            preferencesView.Init();
            preferencesView.ShowDialog();
        }

        private void MainWindow_OnContentRendered(object sender, EventArgs e)
        {
            // On the first launch the "initialized" setting cannot be read, so it is written, the
            // restart notice is shown and the application shuts down. On every later launch the
            // read succeeds and nothing happens.
            if (!settingsFileHelper.ReadSetting("initialized").Success)
            {
                settingsFileHelper.AddUpdateAppSettings("initialized", "true");
                messageHelper.ShowMessage("Please restart computer to finish installation.", this);
                Application.Current.Shutdown();
                return;
            }
        }

        private void ThemeButtonItem_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Maps the clicked item's caption to a theme. An unrecognised caption leaves the theme
            // unchanged, but the current name is still saved.
            string content = (string)e.Item.Content;
            if (content == "Colorful")
            {
                ApplicationThemeHelper.ApplicationThemeName = Theme.Office2019Colorful.Name;
            }
            if (content == "Black")
            {
                ApplicationThemeHelper.ApplicationThemeName = Theme.Office2019Black.Name;
            }
            if (content == "Dark Gray")
            {
                ApplicationThemeHelper.ApplicationThemeName = Theme.Office2019DarkGray.Name;
            }
            if (content == "White")
            {
                ApplicationThemeHelper.ApplicationThemeName = Theme.Office2019White.Name;
            }
            if (content == "High Contrast")
            {
                ApplicationThemeHelper.ApplicationThemeName = Theme.Office2019HighContrast.Name;
            }
            if (content == "Light")
            {
                ApplicationThemeHelper.ApplicationThemeName = Theme.Win11Light.Name;
            }
            
            ApplicationThemeHelper.SaveApplicationThemeName();
        }

        private void MyFlyoutControl_Closed(object? sender, EventArgs e)
        {
            // Undoes the clear-region mode: the behaviour is detached and the current tab's
            // viewer, disabled while the flyout was open, is enabled again.
            clearRegionService.DetachClearBehaviour();
            generalContainer.GetCurrentTabService().GetPdfViewerControl().IsEnabled = true;
        }

        private void CreateFromFileButtonItem_OnItemClick(object sender, ItemClickEventArgs e)
        {
            mainWindowService.AddTabWithCreatedPdf();
        }

        private void SettingsButtonItem_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var settingsWindow = new SettingsWindow();
            settingsWindow.Owner = this;
            settingsWindow.ShowDialog();
        }

        private void MainWindow_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape leaves the full-window layout: it restores the border, the saved window
            // state, resizing and the top tab headers. The viewer's ribbon and side panels are
            // restored only when the selected tab is in the Viewer view. The key is not marked
            // handled, so it continues to other handlers.
            if (e.Key == Key.Escape)
            {
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.WindowState = LastWindowState;
                this.ResizeMode = ResizeMode.CanResize;
                generalContainer.GetMainWindow().MyTabControlStretchView.HeaderLocation = HeaderLocation.Top;
                var currentTab = generalContainer.GetCurrentTabService();
                if (currentTab == null)
                {
                    return;
                }
                if (currentTab != null && currentTab.MyTabCurrentView != MyTabCurrentView.Viewer)
                {
                    return;
                }
                currentTab.GetPdfViewerControl().CommandBarStyle = CommandBarStyle.Ribbon;
                currentTab.GetPdfViewerControl().ThumbnailsViewerSettings.HideThumbnailsViewer = false;
                currentTab.GetPdfViewerControl().AttachmentsViewerSettings.HideAttachmentsViewer = false;
                currentTab.GetPdfViewerControl().OutlinesViewerSettings.HideOutlinesViewer = false;
            }
        }
    }
}
