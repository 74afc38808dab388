/*
 * Routes the main window's toolbar and scrolling commands to whichever document tab is current.
 * Each handler asks the general container for the current tab service and stores it in the shared
 * currentTabService field. It then forwards the action to that tab's viewer or organizer view
 * model, or to its PDF viewer control, depending on which view the tab shows. Four flags, pushed
 * in from outside through the Set methods, decide which of save, save-as, the close-type commands
 * and organize are enabled. SetCanClose and SetMyTabCurrentViewState together decide
 * canShowOrganize. Full-screen mode restyles the main window and the current viewer control in
 * place.
 */
using BribeNor.Enums;
using DevExpress.Mvvm;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;

namespace BribeNor.Services
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved once in the constructor; every handler goes through it to find the current tab
        /// service, tab item or main window.
        /// </summary>
        private IGeneralContainer generalContainer;
        /// <summary>
        /// Each handler overwrites this with a fresh lookup, so it only holds the tab that was
        /// current at the last command; no handler relies on a value left by an earlier call.
        /// </summary>
        private CurrentTabService currentTabService;
        /// <summary>
        /// All four flags start false, so the commands built on them stay disabled until the Set
        /// methods enable them; the setters only assign and raise no notification of their own.
        /// </summary>
        private bool canSave = false;
        private bool canSaveAs = false;
        private bool canClose = false;
        private bool canShowOrganize = false;

        public DelegateCommand SaveCommand { get; private set; }
        public DelegateCommand SaveAsCommand { get; private set; }
        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand CloseAllCommand { get; private set; }
        public DelegateCommand ClearRegionCommand { get; private set; }
        public DelegateCommand ChangeFilePropertiesCommand { get; private set; }
        public DelegateCommand ProtectFileCommand { get; private set; }
        public DelegateCommand ExportToTextCommand { get; private set; }
        public DelegateCommand ExportToPngCommand { get; private set; }
        public DelegateCommand ExportToTiffCommand { get; private set; }
        public DelegateCommand ShowOrganizeCommand { get; private set; }
        public DelegateCommand ShowFullScreenCommand { get; private set; }

        /// <summary>
        /// The scrolling commands have no can-execute check; they do nothing when no tab is current
        /// or the tab is not in Viewer mode.
        /// </summary>
        public DelegateCommand PageDownCommand { get; private set; }
        public DelegateCommand PageUpCommand { get; private set; }
        public DelegateCommand HomeCommand { get; private set; }
        public DelegateCommand EndCommand { get; private set; }
        public DelegateCommand LineUpCommand { get; private set; }
        public DelegateCommand LineDownCommand { get; private set; }
        public DelegateCommand LineLeftCommand { get; private set; }
        public DelegateCommand LineRightCommand { get; private set; }

        public MainViewModel()
        {
            generalContainer = App.DependencyContainer.GetService<IGeneralContainer>();
            // Save and save-as each have their own flag, while every command from close through
            // the three exports shares CanClose, so one flag enables them all together.
            SaveCommand = new DelegateCommand(Save, CanSave);
            SaveAsCommand = new DelegateCommand(SaveAs, CanSaveAs);
            CloseCommand = new DelegateCommand(CloseAction, CanClose);
            CloseAllCommand = new DelegateCommand(CloseAllAction, CanClose);
            ChangeFilePropertiesCommand = new DelegateCommand(ChangeFileProperties, CanClose);
            ClearRegionCommand = new DelegateCommand(ClearRegion, CanClose);
            ProtectFileCommand = new DelegateCommand(ProtectFile, CanClose);
            ExportToTextCommand = new DelegateCommand(ExportToText, CanClose);
            ExportToPngCommand = new DelegateCommand(ExportToPng, CanClose);
            ExportToTiffCommand = new DelegateCommand(ExportToTiff, CanClose);
            ShowOrganizeCommand = new DelegateCommand(ShowOrganize, CanShowOrganize);
            // Full screen shares the organize flag, so it is enabled only while close is enabled
            // and the tab shows the viewer.
            ShowFullScreenCommand = new DelegateCommand(ShowFullScreen, CanShowOrganize);
            PageDownCommand = new DelegateCommand(PageDown);
            PageUpCommand = new DelegateCommand(PageUp);
            HomeCommand = new DelegateCommand(Home);
            EndCommand = new DelegateCommand(End);
            LineUpCommand = new DelegateCommand(LineUp);
            LineDownCommand = new DelegateCommand(LineDown);
            LineLeftCommand = new DelegateCommand(LineLeft);
            LineRightCommand = new DelegateCommand(LineRight);
        }

        /// <summary>
        /// Each scroll handler looks up the current tab afresh and passes one DevExpress document
        /// viewer scroll action to its PDF viewer control; the eight handlers differ only in the
        /// action passed.
        /// </summary>
        private void LineRight()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService == null) { return; }
            if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
            {
                currentTabService.GetPdfViewerControl().ScrollCommand.Execute(DevExpress.Xpf.DocumentViewer.ScrollCommand.LineRight);
            }
        }

        private void LineLeft()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService == null) { return; }
            if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
            {
                currentTabService.GetPdfViewerControl().ScrollCommand.Execute(DevExpress.Xpf.DocumentViewer.ScrollCommand.LineLeft);
            }
        }

        private void LineDown()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService == null) { return; }
            if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
            {
                currentTabService.GetPdfViewerControl().ScrollCommand.Execute(DevExpress.Xpf.DocumentViewer.ScrollCommand.LineDown);
            }
        }

        private void LineUp()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService == null) { return; }
            if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
            {
                currentTabService.GetPdfViewerControl().ScrollCommand.Execute(DevExpress.Xpf.DocumentViewer.ScrollCommand.LineUp);
            }
        }

        private void End()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService == null) { return; }
            if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
            {
                currentTabService.GetPdfViewerControl().ScrollCommand.Execute(DevExpress.Xpf.DocumentViewer.ScrollCommand.End);
            }
        }

        private void Home()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService == null) { return; }
            if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
            {
                currentTabService.GetPdfViewerControl().ScrollCommand.Execute(DevExpress.Xpf.DocumentViewer.ScrollCommand.Home);
            }
        }

        private void PageUp()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService == null) { return; }
            if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
            {
                currentTabService.GetPdfViewerControl().ScrollCommand.Execute(DevExpress.Xpf.DocumentViewer.ScrollCommand.PageUp);
            }
        }

        private void PageDown()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService == null) { return; }
            if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
            {
                currentTabService.GetPdfViewerControl().ScrollCommand.Execute(DevExpress.Xpf.DocumentViewer.ScrollCommand.PageDown);
            }
        }

        /// <summary>
        /// CanSave, CanSaveAs, CanClose and CanShowOrganize just return their flags, so enablement
        /// is set entirely by the Set methods.
        /// </summary>
        private bool CanSave()
        {
            return canSave;
        }

        /// <summary>
        /// Sends the save to the view model that matches the tab's current view; any view other
        /// than Viewer goes to the organizer.
        /// </summary>
        private void Save()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
            {
                currentTabService.MyTabViewViewerViewModel.Save();
            }
            else
            {
                currentTabService.MyTabViewOrganizeViewModel.Save();
            }
        }

        public void SetToSave(bool toSave)
        {
            this.canSave = toSave;
        }

        private bool CanSaveAs()
        {
            return canSaveAs;
        }

        /// <summary>
        /// Uses the same routing as Save, but calls save-as.
        /// </summary>
        private void SaveAs()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
            {
                currentTabService.MyTabViewViewerViewModel.SaveAs();
            }
            else
            {
                currentTabService.MyTabViewOrganizeViewModel.SaveAs();
            }
        }

        public void SetToSaveAs(bool canSaveAs)
        {
            this.canSaveAs = canSaveAs;
        }

        private bool CanClose()
        {
            return canClose;
        }

        /// <summary>
        /// Deletes the current tab item if there is one; any handling of unsaved changes happens
        /// inside DeleteTabItem.
        /// </summary>
        private void CloseAction()
        {
            var tabItem = generalContainer.GetCurrentTabItem();
            if (tabItem != null) { generalContainer.DeleteTabItem(tabItem); }
        }

        /// <summary>
        /// Deletes the current tab repeatedly until none is reported; it stops when the same tab stays
        /// current, because its save prompt was cancelled.
        /// </summary>
        private void CloseAllAction()
        {
            // Declared outside the loop so the while condition can compare it with the tab that is
            // reported current after the deletion.
            DevExpress.Xpf.Core.DXTabItem? tabItem;
            do
            {
                tabItem = generalContainer.GetCurrentTabItem();
                if (tabItem != null) { generalContainer.DeleteTabItem(tabItem); }
            } while (tabItem != null && generalContainer.GetCurrentTabItem() != tabItem);
        }

        /// <summary>
        /// Disabling close also disables organize and full screen, so canShowOrganize is never true
        /// while canClose is false; enabling close again does not restore it until
        /// SetMyTabCurrentViewState runs.
        /// </summary>
        public void SetCanClose(bool canClose)
        {
            this.canClose = canClose;
            if (!canClose) { canShowOrganize = false; }
        }

        /// <summary>
        /// Properties, region clearing and protection always go to the viewer view model, whatever
        /// view the tab shows, and do nothing when no tab is current.
        /// </summary>
        private void ChangeFileProperties()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService != null)
            {
                currentTabService.MyTabViewViewerViewModel.PropertiesCommand.Execute(null);
            }
        }

        private void ClearRegion()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService != null)
            {
                currentTabService.MyTabViewViewerViewModel.ClearRegionCommand.Execute(null);
            }
        }

        private void ProtectFile()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService != null)
            {
                currentTabService.MyTabViewViewerViewModel.PasswordCommand.Execute(null);
            }
        }

        /// <summary>
        /// Each export picks the view model of the tab's current view, so in the organizer it runs
        /// that view's own export command.
        /// </summary>
        private void ExportToText()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService != null)
            {
                if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
                {
                    currentTabService.MyTabViewViewerViewModel.ExportToTextCommand.Execute(null);
                }
                else
                {
                    currentTabService.MyTabViewOrganizeViewModel.ExportToTextCommand.Execute(null);
                }
            }
        }

        private void ExportToPng()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService != null)
            {
                if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
                {
                    currentTabService.MyTabViewViewerViewModel.ExportToPngCommand.Execute(null);
                }
                else
                {
                    currentTabService.MyTabViewOrganizeViewModel.ExportToPngCommand.Execute(null);
                }
            }
        }

        private void ExportToTiff()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService != null)
            {
                if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
                {
                    currentTabService.MyTabViewViewerViewModel.ExportToTiffCommand.Execute(null);
                }
                else
                {
                    currentTabService.MyTabViewOrganizeViewModel.ExportToTiffCommand.Execute(null);
                }
            }
        }

        private bool CanShowOrganize()
        {
            return canShowOrganize;
        }

        /// <summary>
        /// Switches to the organize view only from the viewer; in any other view, or with no
        /// current tab, nothing happens.
        /// </summary>
        private void ShowOrganize()
        {
            currentTabService = generalContainer.GetCurrentTabService();
            if (currentTabService != null)
            {
                if (currentTabService.MyTabCurrentView == MyTabCurrentView.Viewer)
                {
                    currentTabService.ShowOrganizeView();
                }
            }
        }

        /// <summary>
        /// Example: Viewer with canClose true enables organize, while Viewer with canClose false,
        /// or any other view, disables it. Because canClose is read here, this must run after
        /// SetCanClose to reflect the new close state.
        /// </summary>
        internal void SetMyTabCurrentViewState(MyTabCurrentView myTabCurrentView)
        {
            if (myTabCurrentView == MyTabCurrentView.Viewer && this.canClose)
            {
                canShowOrganize = true;
            }
            else
            {
                canShowOrganize = false;
            }
        }

        /// <summary>
        /// Only a current tab in Viewer mode enters full screen; otherwise the method returns
        /// before touching the window.
        /// </summary>
        private void ShowFullScreen()
        {
            currentTabService = generalContainer.GetCurrentTabService();

            if (currentTabService == null) { return; }
            if (currentTabService != null && currentTabService.MyTabCurrentView != MyTabCurrentView.Viewer) { return; }

            // Saved before the window is maximized further down, so it records the state to return
            // to rather than Maximized.
            generalContainer.GetMainWindow().LastWindowState = generalContainer.GetMainWindow().WindowState;

            // The window stays collapsed while its header, style, state and resize mode change,
            // and it is shown again only after all of them are applied.
            generalContainer.GetMainWindow().Visibility = Visibility.Collapsed;

            // Hides the tab headers here, and the viewer's command bar and side panels below, so
            // only the page content remains.
            generalContainer.GetMainWindow().MyTabControlStretchView.HeaderLocation = DevExpress.Xpf.Core.HeaderLocation.None;

            currentTabService.GetPdfViewerControl().CommandBarStyle = DevExpress.Xpf.DocumentViewer.CommandBarStyle.None;
            currentTabService.GetPdfViewerControl().ThumbnailsViewerSettings.HideThumbnailsViewer = true;
            currentTabService.GetPdfViewerControl().AttachmentsViewerSettings.HideAttachmentsViewer = true;
            currentTabService.GetPdfViewerControl().OutlinesViewerSettings.HideOutlinesViewer = true;

            // A borderless, maximized window that cannot be resized covers the screen.
            generalContainer.GetMainWindow().WindowStyle = WindowStyle.None;
            generalContainer.GetMainWindow().WindowState = WindowState.Maximized;
            generalContainer.GetMainWindow().ResizeMode = ResizeMode.NoResize;

            generalContainer.GetMainWindow().Visibility = Visibility.Visible;
        }
    }
}
