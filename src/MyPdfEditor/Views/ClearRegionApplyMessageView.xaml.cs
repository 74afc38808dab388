/*
 * Shows a flyout prompt that confirms or cancels a pending clear-region action. Init must be
 * called first. It stores the target viewer, the one-based page number, the rectangle and the main
 * window, and it disables the current tab's viewer. Apply erases the rectangle's content on that
 * page, keeping each content kind whose Keep check box is ticked in the tab's options view. It
 * then marks the tab as needing saving. Both buttons detach the clear behaviour, re-enable the
 * viewer and close the flyout.
 */
using System.Windows;
using System.Windows.Controls;
using BribeNor;
using BribeNor.Services;
using DevExpress.Pdf;
using DevExpress.Xpf.PdfViewer;
using Microsoft.Extensions.DependencyInjection;

namespace MyPdfEditor.Views
{
    public partial class ClearRegionApplyMessageView : UserControl
    {
        private PdfViewerControl pdfView;
        private int pageNumber;
        private PdfRectangle rect;
        private MainWindow mainWindow;
        private IGeneralContainer generalContainer;
        private IClearRegionService clearRegionService;

        public ClearRegionApplyMessageView()
        {
            InitializeComponent();
            generalContainer = App.DependencyContainer.GetService<IGeneralContainer>();
            clearRegionService = App.DependencyContainer.GetService<IClearRegionService>();
        }

        /// <summary>
        /// Disabling the current tab's viewer blocks further interaction with the page until Apply
        /// or Cancel re-enables it.
        /// </summary>
        internal void Init(PdfViewerControl pdfView, int pageNumber, PdfRectangle rect, MainWindow mainWindow)
        {
            this.pdfView = pdfView;
            this.pageNumber = pageNumber;
            this.rect = rect;
            this.mainWindow = mainWindow;

            generalContainer.GetCurrentTabService().GetCurrentMyTabView().MyPdfViewerControl.IsEnabled = false;
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            // pageNumber is one-based, so page 1 maps to index 0 of the facade's Pages list.
            var pdfPageFacade = pdfView.GetDocumentFacade().Pages[pageNumber - 1];
            // Each flag is the inverse of its Keep box. A checked box (IsChecked true) gives
            // false, while an unchecked or null state gives true, so that content kind is cleared.
            var clearOptions = new PdfClearContentOptions
            {
                ClearAnnotations =
                    !(generalContainer.GetCurrentTabService().GetCurrentMyTabView().ClearRegionOptionsView.KeepAnnotationsCheckEdit
                        .IsChecked == true),
                ClearGraphics = !(generalContainer.GetCurrentTabService().GetCurrentMyTabView().ClearRegionOptionsView.KeepGraphicsCheckEdit.IsChecked == true),
                ClearImages = !(generalContainer.GetCurrentTabService().GetCurrentMyTabView().ClearRegionOptionsView.KeepImagesCheckEdit.IsChecked == true),
                ClearText = !(generalContainer.GetCurrentTabService().GetCurrentMyTabView().ClearRegionOptionsView.KeepTextCheckEdit.IsChecked == true)
            };

            pdfPageFacade.ClearContent(rect, clearOptions);
            clearRegionService.DetachClearBehaviour();

            generalContainer.GetCurrentTabService().GetCurrentMyTabView().MyPdfViewerControl.IsEnabled = true;
            mainWindow.MyFlyoutControl.IsOpen = false;
            // Only Apply sets ToSave, because Cancel leaves the document unchanged.
            generalContainer.GetCurrentTabService().ToSave = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            clearRegionService.DetachClearBehaviour();
            generalContainer.GetCurrentTabService().GetCurrentMyTabView().MyPdfViewerControl.IsEnabled = true;
            mainWindow.MyFlyoutControl.IsOpen = false;
        }
    }
}
