/*
 * Sets up the application process. The constructor configures NLog, builds the service provider
 * that other code reads through the static DependencyContainer property, and passes any file
 * activation to the shared IGeneralContainer so those files are queued for opening. OnStartup
 * later starts App Center analytics and crash reporting, applies the theme and shows the splash
 * screen. Unhandled dispatcher exceptions are reported, shown to the user and marked handled.
 */
using System;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Threading;
using Windows.ApplicationModel.Activation;
using DevExpress.Xpf.Core;
using MyPdfEditor.Views;
using DevExpress.Xpf.Core.Native;
using BribeNor.Helpers;
using BribeNor.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using NLog;
using NLog.Config;
using NLog.Targets;
using MyPdfEditor;

namespace BribeNor
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : Application
    {
        static NLog.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set once in the constructor and read by OnProtocolActivated and SplitView, so it stays
        /// null until an App instance has been constructed.
        /// </summary>
        public static IServiceProvider DependencyContainer { get; private set; }

        /// <summary>
        /// Acts only on file activations with at least one file. Other activation kinds, a missing
        /// IGeneralContainer or an empty file list leave the container untouched. The paths are
        /// collected into one list and handed over in a single call.
        /// </summary>
        public void OnProtocolActivated(IActivatedEventArgs args)
        {
            var generalContainer = App.DependencyContainer.GetService<IGeneralContainer>();
            if(generalContainer != null)
            {
                if (args.Kind == global::Windows.ApplicationModel.Activation.ActivationKind.File)
                {
                    if (args is IFileActivatedEventArgs file)
                    {
                        if (file.Files != null && file.Files.Count > 0)
                        {
                            var filesLines = file.Files.Select(p => p.Path).ToList();
                            generalContainer.SetFilesToOpen(filesLines);
                        }
                    }
                }
            }
        }
        public App()
        {
            ConfigureNLog();
            // The container must exist before OnProtocolActivated runs, since that method resolves
            // IGeneralContainer from it.
            DependencyContainer = PrepareDependencyContainer();
            try
            {
                // Any exception from this call is swallowed so startup continues. Its return value
                // is handed on, so files opened from Explorer are queued to open.
                OnProtocolActivated(global::Windows.ApplicationModel.AppInstance.GetActivatedEventArgs());
            }
            catch (Exception)
            {

            }

            logger.Info("start");
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Analytics, crash reporting, the theme and the splash screen are all set up before
            // base.OnStartup raises the Startup event.
            Microsoft.AppCenter.AppCenter.Start("<APP_CENTER_APP_SECRET>",
                   typeof(Analytics), typeof(Crashes));

            ApplicationThemeHelper.UpdateApplicationThemeName();

            SplashScreenManager.Create(() =>
            {
                return new ThemedSplashScreen1();
            }).ShowOnStartup();

            base.OnStartup(e);
        }

        void ConfigureNLog()
        {
            var config = new LoggingConfiguration();

            var viewerTarget = new NLogViewerTarget
            {
                Name = "viewer",
                Address = "udp://127.0.0.1:9999"
            };

            config.AddTarget("viewer", viewerTarget);
            // The rule matches every logger name and every level from Trace up. Assigning the
            // configuration to LogManager replaces any earlier one.
            var loggingRule = new LoggingRule("*", LogLevel.Trace, viewerTarget);
            config.LoggingRules.Add(loggingRule);
            LogManager.Configuration = config;
        }

        public static IServiceProvider PrepareDependencyContainer()
        {
            var container = new ServiceCollection();

            // Every registration is a singleton, so each interface resolves to one shared instance
            // for the life of the provider. The IGeneralContainer given files at activation is the
            // same instance other code resolves later.
            container.AddSingleton<IGeneralContainer, GeneralContainer>();
            container.AddSingleton<ILoadSaveHelper, LoadSaveHelper>();
            container.AddSingleton<IFileHelper, FileHelper>();
            container.AddSingleton<IExportHelper, ExportHelper>();
            container.AddSingleton<IFileExtensionHelper, FileExtensionHelper>();
            container.AddSingleton<ISettingsFileHelper, SettingsFileHelper>();
            container.AddSingleton<IRecentFolderFilesHelper, RecentFolderFilesHelper>();
            container.AddSingleton<IRecentFilesMenuService, RecentFilesMenuService>();
            container.AddSingleton<IMainWindowsService, MainWindowsService>();
            container.AddSingleton<IMessageHelper, MessageHelper>();
            container.AddSingleton<IMyPdfConverter, MyPdfConverter>();
            container.AddSingleton<IMyPdfStreamHelper, MyPdfStreamHelper>();
            container.AddSingleton<IPdfPropertiesService, PdfPropertiesService>();
            container.AddSingleton<IClipboardHelper, ClipboardHelper>();
            container.AddSingleton<IExtractPagesService, ExtractPagesService>();
            container.AddSingleton<Services.Preferences.IPreferencesService, Services.Preferences.PreferencesService>();
            container.AddSingleton<IClearRegionService, ClearRegionService>();

            return container.BuildServiceProvider();
        }

        private void App_OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Crashes.TrackError(e.Exception);
            MessageBox.Show(e.Exception.Message);
            if (e.Exception.InnerException != null)
            {
                MessageBox.Show(e.Exception.InnerException.Message);

            }
            // Marking the exception handled stops WPF from ending the application, so the app
            // keeps running after the message boxes close.
            e.Handled = true;
        }
    }
}
