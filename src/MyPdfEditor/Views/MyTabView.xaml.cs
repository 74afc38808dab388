/*
 * Code-behind for a tab's user control that hosts the PDF viewer. The constructor resolves several
 * services from the application-wide dependency container and makes the viewer visible. Two
 * handlers hand work to the clear-region service: selection changes in the viewer are forwarded to
 * it, and loading the control detaches its clear behaviour.
 */
using BribeNor;
using BribeNor.Helpers;
using BribeNor.Services;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using MyPdfEditor.Views;
using System.Windows;
using System.Windows.Controls;


namespace MyPdfEditor.Views
{
    public partial class MyTabView : UserControl
    {
        static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public CurrentTabService CurrentTabService { get; set; }

        BribeNor.Services.IPdfPropertiesService? pdfPropertiesService;
        IMyPdfStreamHelper? myPdfStreamHelper;
        IMainWindowsService? mainWindowsService;
        ILoadSaveHelper? saveHelper;
        IGeneralContainer? generalContainer;
        IClearRegionService? clearRegionService;
        public MyTabView()
        {
            InitializeComponent();

            // GetService returns null for a type that is not registered, so the clear-region
            // service must be registered before the handlers below run, or their calls through the
            // null-forgiving operator throw.
            pdfPropertiesService = BribeNor.App.DependencyContainer!.GetService<IPdfPropertiesService>();
            myPdfStreamHelper = BribeNor.App.DependencyContainer!.GetService<IMyPdfStreamHelper>();
            mainWindowsService = BribeNor.App.DependencyContainer!.GetService<IMainWindowsService>();
            saveHelper = BribeNor.App.DependencyContainer!.GetService<ILoadSaveHelper>();
            generalContainer = BribeNor.App.DependencyContainer!.GetService<IGeneralContainer>();
            clearRegionService = BribeNor.App.DependencyContainer!.GetService<IClearRegionService>();


            MyPdfViewerControl.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Passes the sender and arguments through unchanged, so the clear-region service does all
        /// the selection handling.
        /// </summary>
        private void PdfSelectionBehavior_PdfSelectionChanged(object sender, PdfSelectionChangedEventArgs args)
        {
            clearRegionService!.PdfSelectionChanged(sender, args);
        }

        /// <summary>
        /// WPF can raise Loaded more than once, for example when the control is added to the visual
        /// tree again, so the detach call repeats each time.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            clearRegionService!.DetachClearBehaviour();
        }
    }
}
