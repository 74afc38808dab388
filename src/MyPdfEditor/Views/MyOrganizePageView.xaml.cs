/*
 * Shows each page of a PdfDocumentProcessor as a card with a thumbnail, and lets the user rotate,
 * delete, drag to move, extract, replace and split pages. The processor passed to
 * InitWithPdfDocumentProcessor is kept and changed in place. After each change, the cards are
 * rebuilt from it, the list is handed to the organize view model, and the tab is marked for
 * saving. Cards hold only page numbers, so any edit that renumbers pages must be followed by a
 * rebuild. Apply and discard hand control back to the viewer through CurrentTabService.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BribeNor;
using BribeNor.Enums;
using BribeNor.Helpers;
using BribeNor.Services;
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;

namespace MyPdfEditor.Views
{
    /// <summary>
    /// The organize page: one card per page of the tab's organizer processor, with the page
    /// operations in its toolbar and context menu.
    /// </summary>
    public partial class MyOrganizePageView : UserControl
    {
        /// <summary>
        /// Supplied by the caller of InitWithPdfDocumentProcessor; Dispose only drops this
        /// reference and does not dispose the processor.
        /// </summary>
        private PdfDocumentProcessor mainPdfDocumentProcessor;
        private IGeneralContainer generalContainer;
        private IMessageHelper messageHelper;
        /// <summary>
        /// Where the last left press landed, used to tell a click from the start of a drag.
        /// </summary>
        private Point dragStartPoint;

        public MyOrganizePageView()
        {
            InitializeComponent();
            generalContainer = App.DependencyContainer.GetService<IGeneralContainer>();
            messageHelper = App.DependencyContainer.GetService<IMessageHelper>();
            // PageList stays the grid's source for the view's whole life, so every rebuild clears
            // and refills it instead of replacing it.
            MyGridControl.ItemsSource = PageList;
        }

        public CurrentTabService CurrentTabService { get; set; }

        public ObservableCollection<PageOrganizeItemView> PageList { get; } = new();

        /// <summary>
        /// Rebuilds the cards from the processor, which the view then works on. setToSave marks the
        /// tab as changed.
        /// </summary>
        public void InitWithPdfDocumentProcessor(PdfDocumentProcessor pdfDocumentProcessor, bool setToSave)
        {
            mainPdfDocumentProcessor = pdfDocumentProcessor;
            PageList.Clear();
            // Page numbers are 1-based, and each card's thumbnail is rendered here, so every
            // rebuild renders every page again.
            for (int pageNumber = 1; pageNumber <= pdfDocumentProcessor.Document.Pages.Count; pageNumber++)
            {
                PageList.Add(new PageOrganizeItemView(pageNumber, GetThumbnail(pageNumber)));
            }
            // CurrentTabService must be set before the first call, because it is used here without
            // a null check.
            CurrentTabService.MyTabViewOrganizeViewModel.PageList = PageList;

            if (PageList.Count == 0)
            {
                generalContainer.SetNoItemsInOrganizeView();
            }
            else
            {
                generalContainer.SetThereAreItemsInOrganizeView();
            }
            if (setToSave)
            {
                CurrentTabService.ToSave = true;
            }
        }

        private ImageSource GetThumbnail(int pageNumber)
        {
            using var bitmap = mainPdfDocumentProcessor.CreateBitmap(pageNumber, 300);
            using var png = new System.IO.MemoryStream();
            bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            // The position is rewound so the decoder reads the PNG from the start. OnLoad decodes
            // immediately, so the image stays usable after the using block disposes the stream.
            png.Position = 0;
            return BitmapFrame.Create(png, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }

        public PdfDocumentProcessor GetMainPdfDocumentProcessor()
        {
            return mainPdfDocumentProcessor;
        }

        /// <summary>
        /// Selects count cards from the 0-based index.
        /// </summary>
        public void SelectPages(int index, int count)
        {
            // The selection is cleared first in every case, so an index past the end or a count of
            // zero leaves nothing selected.
            MyGridControl.SelectedItems.Clear();
            foreach (var page in PageList.Skip(index).Take(count))
            {
                MyGridControl.SelectedItems.Add(page);
            }
        }

        public void Dispose()
        {
            PageList.Clear();
            mainPdfDocumentProcessor = null;
        }

        private List<int> GetSelectedPageNumberList()
        {
            return MyGridControl.SelectedItems.Cast<PageOrganizeItemView>().Select(p => p.PageNumber).ToList();
        }

        /// <summary>
        /// Runs a page operation on the selected pages, then rebuilds the cards, keeps the same page
        /// numbers selected and marks the tab as changed.
        /// </summary>
        private void ChangeSelectedPages(System.Action<PdfHelper, List<int>> change)
        {
            // The numbers are read before the change, so they are the page numbers the helper is
            // given.
            var selectedPageNumberList = GetSelectedPageNumberList();
            if (selectedPageNumberList.Count == 0)
            {
                messageHelper.ShowMessage("You have to select page or pages!");
                return;
            }
            change(new PdfHelper(mainPdfDocumentProcessor), selectedPageNumberList);
            // The rebuilt cards are new objects, so the same page numbers are selected again on
            // them. Example: after deleting pages 2 and 3 of a five-page document, numbers 2 and 3
            // now select what were pages 4 and 5.
            InitWithPdfDocumentProcessor(mainPdfDocumentProcessor, true);
            foreach (var page in PageList.Where(p => selectedPageNumberList.Contains(p.PageNumber)))
            {
                MyGridControl.SelectedItems.Add(page);
            }
        }

        private void RotateLeft_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectedPages((pdfHelper, pages) => pages.ForEach(p => pdfHelper.RotatePage(p, RotatePage.Left)));
        }

        private void RotateRight_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectedPages((pdfHelper, pages) => pages.ForEach(p => pdfHelper.RotatePage(p, RotatePage.Right)));
        }

        /// <summary>
        /// Deletes from the last page down, so the lower page numbers stay valid.
        /// </summary>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // Example: with pages 2 and 5 selected, page 5 goes first and page 2 is still page 2.
            // In ascending order, deleting page 2 first would turn the old page 5 into page 4.
            ChangeSelectedPages((pdfHelper, pages) => pages.OrderByDescending(p => p).ToList().ForEach(pdfHelper.DeletePage));
        }

        private void Extract_Click(object sender, RoutedEventArgs e)
        {
            // Unlike rotate and delete, there is no empty-selection check here and the cards are
            // not rebuilt; the service gets the list as it is.
            App.DependencyContainer.GetService<IExtractPagesService>().ExtractPages(CurrentTabService, GetSelectedPageNumberList());
        }

        private void Replace_Click(object sender, RoutedEventArgs e)
        {
            var selectedPageNumberList = GetSelectedPageNumberList();
            if (selectedPageNumberList.Count == 0)
            {
                messageHelper.ShowMessage("You have to select page or pages!");
                return;
            }
            var replaceView = new ReplaceView();
            replaceView.Owner = generalContainer.GetMainWindow();
            replaceView.Init(selectedPageNumberList, CurrentTabService);
            // The dialog gets the selected numbers and the tab service; this view does not rebuild
            // its cards after the dialog closes.
            replaceView.ShowDialog();
        }

        private void Split_Click(object sender, RoutedEventArgs e)
        {
            var splitView = new SplitView();
            splitView.Owner = generalContainer.GetMainWindow();
            splitView.Init(CurrentTabService);
            splitView.ShowDialog();
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            CurrentTabService.ShowViewerFromOrganize(true);
        }

        private void DiscardButton_Click(object sender, RoutedEventArgs e)
        {
            CurrentTabService.ShowViewerFromOrganize(false);
        }

        private static PageOrganizeItemView GetPageUnder(object originalSource)
        {
            return (originalSource as FrameworkElement)?.DataContext as PageOrganizeItemView;
        }

        private void MyGridControl_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var page = GetPageUnder(e.OriginalSource);
            // Zero means the right-click landed outside any card, since real page numbers start at
            // 1.
            CurrentTabService.MyTabViewOrganizeViewModel.ContextMenuPageNumber = page?.PageNumber ?? 0;
        }

        private void MyGridControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragStartPoint = e.GetPosition(MyGridControl);
            // A plain press on a selected card keeps the other selected cards, so a drag carries them all.
            var page = GetPageUnder(e.OriginalSource);
            // A press outside a card, on an unselected card, or with Ctrl or Shift held is left to
            // the grid's normal selection handling.
            e.Handled = page != null && MyGridControl.SelectedItems.Contains(page)
                && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0;
        }

        private void MyGridControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var distance = e.GetPosition(MyGridControl) - dragStartPoint;
            // A drag starts only when the left button is down over a card and the pointer has
            // moved past the system's minimum drag distance on either axis.
            if (e.LeftButton != MouseButtonState.Pressed || GetPageUnder(e.OriginalSource) == null
                || (System.Math.Abs(distance.X) < SystemParameters.MinimumHorizontalDragDistance
                    && System.Math.Abs(distance.Y) < SystemParameters.MinimumVerticalDragDistance))
            {
                return;
            }
            var selectedPageNumberList = GetSelectedPageNumberList();
            if (selectedPageNumberList.Count > 0)
            {
                // DoDragDrop blocks until the drop finishes. The payload is the list of selected
                // page numbers, keyed by its type, and Drop reads it back the same way.
                DragDrop.DoDragDrop(MyGridControl, new DataObject(typeof(List<int>), selectedPageNumberList), DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Dropping on the left half of a card puts the dragged pages before it, on the right half
        /// after it.
        /// </summary>
        private void MyGridControl_Drop(object sender, DragEventArgs e)
        {
            var target = GetPageUnder(e.OriginalSource);
            // Drops outside a card, or data that is not a List<int> (such as files from
            // elsewhere), do nothing.
            if (target == null || e.Data.GetData(typeof(List<int>)) is not List<int> sourcePageNumberList)
            {
                return;
            }
            var container = (FrameworkElement)MyGridControl.ItemContainerGenerator.ContainerFromItem(target);
            // Example: on a card 200 pixels wide, a drop at X 80 is Before and a drop at X 100 or
            // more is After.
            var dropPosition = e.GetPosition(container).X < container.ActualWidth / 2 ? DropPosition.Before : DropPosition.After;
            // The selected list passed to the lambda is not used; MovePages gets the dragged
            // numbers from the data object, and ChangeSelectedPages still does nothing when no
            // card is selected.
            ChangeSelectedPages((pdfHelper, pages) => pdfHelper.MovePages(sourcePageNumberList, target.PageNumber, dropPosition));
        }
    }
}
