/*
 * Holds state shared between the main window and the services: the window reference, the main view
 * model, files waiting to be opened, license and trial flags, and a running text log.
 * SetMainWindowReference, which also creates the TrialHelper, and SetMainViewModel must be called
 * before the members that go through the window or the view model. Changes to save, save-as and
 * close availability are forwarded to the view model.
 */
using System.Collections.Generic;
using BribeNor.Helpers;
using DevExpress.Xpf.Core;
using BribeNor.Enums;
using Microsoft.Extensions.DependencyInjection;
using NLog;

namespace BribeNor.Services
{
    public class GeneralContainer : IGeneralContainer2
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private MainWindow mainWindow;
        private IMainWindowsService mainWindowService;
        private List<string> filesToOpen;
        private MainViewModel mainViewModel;

        private const string appName = "Flexible PDF";
        /// <summary>
        /// Starts as true.
        /// </summary>
        public bool FullLicense { get; set; }= true;
        public TrialHelper TrialHelper { get; set; }
        public bool TrialExpired { get; set; } = false;
        public bool ShowMessageAfterAppCenter { get; set; }


        IFileExtensionHelper fileExtensionService;
        Func<MainWindow> _mainWindowGetter;
        public void SetMainWindowGetter(Func<MainWindow> mainWindowGetter)
        {
            _mainWindowGetter = mainWindowGetter;
        }

        /// <summary>
        /// Each call creates a new TrialHelper, replacing any earlier one.
        /// </summary>
        public void SetMainWindowReference(MainWindow mainWindow)
        {
            this.mainWindow = mainWindow;
            
            this.mainWindowService = App.DependencyContainer.GetService<IMainWindowsService>();
            
            var messageHelper = App.DependencyContainer.GetService<IMessageHelper>();
            
            TrialHelper = new TrialHelper(this, messageHelper);
        }
        
        /// <summary>
        /// If the window already exists the files open at once. The list stays stored either way,
        /// and only GetAndClearFilesToOpen resets it.
        /// </summary>
        public void SetFilesToOpen(List<string> filesToOpen)
        {
            this.filesToOpen = filesToOpen;
            logger.Info("SetFilesToOpen");
            if (filesToOpen != null)
            {
                if (mainWindow != null)
                {
                    mainWindow.LoadPdfFilesOuterActivated(filesToOpen);
                }
            }
        }

        public void RecreateRecentFileMenus()
        {
            mainWindow.CreateMenusRecentFile();
        }
        

        /// <summary>
        /// One-time hand-off: a second call returns null, which the window's loader treats as
        /// nothing to open.
        /// </summary>
        public List<string> GetAndClearFilesToOpen()
        {
            var returnVar = filesToOpen;
            filesToOpen = null;
            return returnVar;
        }

        public string GetAppName()
        {
            return appName;
        }

        public MainWindow GetMainWindow()
        {
            return mainWindow;
        }

        public string GetDefaultSaveLocation()
        {
            // Both defaults resolve to the user's Documents folder.
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        public string GetRecentFolderDefaultValue()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>
        /// Returns a new helper on every call and overwrites the field.
        /// </summary>
        public IFileExtensionHelper GetFileExtensionService()
        {
            fileExtensionService = new FileExtensionHelper();
            return fileExtensionService;
        }

        public void SetMainViewModel(MainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
        }

        public void SetToSaveState(bool toSave)
        {
            mainViewModel.SetToSave(toSave);
        }

        public void SetToSaveAsState(bool canSaveAs)
        {
            mainViewModel.SetToSaveAs(canSaveAs);
        }

        /// <summary>
        /// With no tabs open, save, save-as and close are all turned off together.
        /// </summary>
        public void SetNoTabs()
        {
            mainViewModel.SetToSave(false);
            mainViewModel.SetToSaveAs(false);
            mainViewModel.SetCanClose(false);
        }

        //another tab may no be active
        public void SetThereAreTabs()
        {
            mainViewModel.SetCanClose(true);
        }
        
        //for create/edit main menu
        public CurrentTabService GetCurrentTabService()
        {
            
                // Returns null when the selected item is not a DXTabItem, including when nothing
                // is selected.
                var selectedTab = mainWindow.TabControl.SelectedItem as DXTabItem;
                
                if (selectedTab == null)
                {
                    return null;
                }
                
                return mainWindowService.GetCurrentTabService(selectedTab);
        }
        
        public DXTabItem GetCurrentTabItem()
        {
            return mainWindow.TabControl.SelectedItem as DXTabItem;
        }

        //close single item
        public void DeleteTabItem(DXTabItem dxTabItem)
        {
            // A tab whose save prompt was cancelled stays open and in the list.
            if (mainWindow.TabControl.HideTabItem(dxTabItem, true))
                mainWindowService.DeleteTabFromList(dxTabItem);
        }

        public void SetNoItemsInOrganizeView()
        {
            mainViewModel.SetToSaveAs(false);
        }

        public void SetThereAreItemsInOrganizeView()
        {
            mainViewModel.SetToSaveAs(true);
        }

        public void SetMyTabCurrentViewState(MyTabCurrentView myTabCurrentView)
        {
            mainViewModel.SetMyTabCurrentViewState(myTabCurrentView);
        }

        public string MyLog { get; set; }

        public void AddLog(string log)
        {
            // Appends one line per message. The text follows the long time string directly with no
            // separator, and the time format depends on the current culture.
            MyLog = MyLog + System.DateTime.Now.ToLongTimeString() + log + System.Environment.NewLine;
        }
    }
}
