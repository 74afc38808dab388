/*
 * Backs a tab's page-organizer view, with commands for saving, copying and pasting pages through
 * the clipboard helper, and for exporting selected pages as text, PNG or TIFF. Most of the work
 * goes to the owning tab service, which supplies the organizer's PDF processor, file path, card
 * view and page view, and to helpers resolved from the application container. Before each copy or
 * export, the selection is read from the card view's selected items and turned into page numbers.
 * Save and paste enablement are set from outside through SetToSaveStatus and
 * SetClipboardStateAndLabel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BribeNor.Helpers;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm;
using Microsoft.Extensions.DependencyInjection;
using MyPdfEditor.Views;

namespace BribeNor.Services
{
    public class MyTabViewOrganizeViewModel : ViewModelBase
    {
        public DelegateCommand SaveCommand { get; private set; }
        public DelegateCommand SaveAsCommand { get; private set; }
        public DelegateCommand CopyToClipboardCommand { get; private set; }
        public DelegateCommand<int> PasteFromClipboardCommand { get; private set; }
        public DelegateCommand ExportToTextCommand { get; private set; }
        public DelegateCommand ExportToPngCommand { get; private set; }
        public DelegateCommand ExportToTiffCommand { get; private set; }

        private IMessageHelper messageHelper;
        private IMyPdfStreamHelper myPdfStreamHelper;
        private IPdfPropertiesService pdfPropertiesService;
        private IGeneralContainer generalContainer;
        private ICurrentTabService currentTabService;
        private IClipboardHelper clipboardHelper;
        private IExportHelper exportHelper;
        /// <summary>
        /// Returned by CanSave and changed only through SetToSaveStatus.
        /// </summary>
        private bool toSave;
        /// <summary>
        /// PasteFromClipboard indexes this list with positions it computes from the page view's
        /// list to scroll to the first pasted page.
        /// </summary>
        public ObservableCollection<PageOrganizeItemView> PageList { get; set; }
        private bool canPasteFromClipboard;

        public MyTabViewOrganizeViewModel(ICurrentTabService currentTabService)
        {
            this.currentTabService = currentTabService;
            messageHelper = App.DependencyContainer.GetService<IMessageHelper>();
            myPdfStreamHelper = App.DependencyContainer.GetService<IMyPdfStreamHelper>();
            pdfPropertiesService = App.DependencyContainer.GetService<IPdfPropertiesService>();
            generalContainer = App.DependencyContainer.GetService<IGeneralContainer>();
            clipboardHelper = App.DependencyContainer.GetService<IClipboardHelper>();
            exportHelper = App.DependencyContainer.GetService<IExportHelper>();

            // The third argument tells the DevExpress command to use WPF's CommandManager, so
            // CanSave is queried again automatically without SetToSaveStatus raising anything.
            SaveCommand = new DelegateCommand(Save, CanSave, true);
            SaveAsCommand = new DelegateCommand(SaveAs);
            CopyToClipboardCommand = new DelegateCommand(CopyToClipboard);
            PasteFromClipboardCommand = new DelegateCommand<int>(PasteFromClipboard, CanPasteFromClipboard);
            ExportToTextCommand = new DelegateCommand(ExportToText);
            ExportToPngCommand = new DelegateCommand(ExportToPng);
            ExportToTiffCommand = new DelegateCommand(ExportToTiff);
            // Starts from the clipboard helper's current paste state and label, so the menu shows
            // them before any later update arrives.
            SetClipboardStateAndLabel(clipboardHelper.CommandPasteState, clipboardHelper.CommandPasteLabel);
        }

        public void Save()
        {
            // The tab service does the save and is told that the request comes from the organizer
            // view.
            currentTabService.SaveFile(Enums.MyTabCurrentView.Organizer);
        }

        public void SaveAs()
        {
            currentTabService.SaveAsFile(Enums.MyTabCurrentView.Organizer);
        }

        public bool CanSave()
        {
            return toSave;
        }

        public void SetToSaveStatus(bool toSave)
        {
            this.toSave = toSave;
        }

        private void CopyToClipboard()
        {
            // Copies the selected pages; an empty selection is passed on as it is, without the
            // warning that the exports give.
            var selectedPageList = GetSelectedPageNumberList();
            clipboardHelper.CopyToClipboard(currentTabService.GetOrganizeViewMainPdfProcessor(), selectedPageList);
        }

        public void SetClipboardStateAndLabel(bool canPasteFromClipboard, string label)
        {
            this.canPasteFromClipboard = canPasteFromClipboard;
            PasteFromClipboardLabel = label;

            // The context menu shows the same text with "Paste" replaced by "Insert", so "Paste
            // pages" becomes "Insert pages".
            label = label.Replace("Paste", "Insert");
            PasteFromClipboardForContextMenuLabel = label;
        }

        public string PasteFromClipboardLabel
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }
        public string PasteFromClipboardForContextMenuLabel
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }
        public int ContextMenuPageNumber { get; set; }

        /// <summary>
        /// The page-number argument is ignored; only the flag set by SetClipboardStateAndLabel
        /// counts.
        /// </summary>
        public bool CanPasteFromClipboard(int param)
        {
            return canPasteFromClipboard;
        }
        /// <summary>
        /// A parameter of 0 means "use the page under the context menu": ContextMenuPageNumber minus
        /// one, so a stored value of 0 gives -1, meaning append at the end.
        /// </summary>
        private void PasteFromClipboard(int pageNumber)
        {
            if (pageNumber == 0)
            {
                pageNumber = ContextMenuPageNumber - 1;
            }

            // Counted before pasting, so the difference after the reload gives the number of
            // pasted pages.
            int beforeCount = currentTabService.GetMyOrganizePageView().PageList.Count;
            clipboardHelper.PastePagesFromClipboard(currentTabService.GetOrganizeViewMainPdfProcessor(), pageNumber);
            // The page view is rebuilt from the processor so the pasted pages appear, and the file
            // is then marked as needing a save.
            currentTabService.GetMyOrganizePageView().InitWithPdfDocumentProcessor(currentTabService.GetOrganizeViewMainPdfProcessor(), false);
            currentTabService.ToSave = true;
            // Example: with 10 pages and 2 pasted at position 4, pages from index 4 are selected
            // for a count of 2 and index 4 is scrolled into view; when appending with -1, the
            // selection starts at index 10 and scrolls there.
            if (pageNumber != -1)
            {
                currentTabService.GetMyOrganizePageView().SelectPages(pageNumber, PageList.Count - beforeCount);
                currentTabService.GetMyOrganizePageView().MyCardView.ScrollIntoView(PageList[pageNumber]);
            }
            else
            {
                currentTabService.GetMyOrganizePageView().SelectPages(beforeCount, PageList.Count - beforeCount);
                currentTabService.GetMyOrganizePageView().MyCardView.ScrollIntoView(PageList[beforeCount]);
            }


        }

        private void ExportToText()
        {
            var selectedPageList = GetSelectedPageNumberList();
            // Each export warns and stops when nothing is selected. Otherwise it passes the
            // processor, the tab's file path and the selected page numbers to the export helper,
            // then reports success.
            if (selectedPageList.Count == 0)
            {
                messageHelper.ShowMessage("You have to select page or pages!");
                return;
            }

            exportHelper.ExportText(currentTabService.GetOrganizeViewMainPdfProcessor(), currentTabService.GetFilePath(), selectedPageList.ToArray());
            messageHelper.ShowMessage("Pages exported!");
        }

        private void ExportToPng()
        {
            var selectedPageList = GetSelectedPageNumberList();
            if (selectedPageList.Count == 0)
            {
                messageHelper.ShowMessage("You have to select page or pages!");
                return;
            }

            exportHelper.ExportPng(currentTabService.GetOrganizeViewMainPdfProcessor(), currentTabService.GetFilePath(), selectedPageList.ToArray());
            messageHelper.ShowMessage("Pages exported!");
        }

        private void ExportToTiff()
        {
            var selectedPageList = GetSelectedPageNumberList();
            if (selectedPageList.Count == 0)
            {
                messageHelper.ShowMessage("You have to select page or pages!");
                return;
            }

            exportHelper.ExportTiff(currentTabService.GetOrganizeViewMainPdfProcessor(), currentTabService.GetFilePath(), selectedPageList.ToArray());
            messageHelper.ShowMessage("Pages exported!");
        }



        /// <summary>
        /// Collects the PageNumber of each selected card item, in the order the card view lists its
        /// selection.
        /// </summary>
        private List<int> GetSelectedPageNumberList()
        {
            var cardView = currentTabService.GetMyCardView();
            var selectedPageList = new List<int>();
            foreach (var item in cardView.DataControl.SelectedItems)
            {
                var pageView = item as PageOrganizeItemView;
                selectedPageList.Add(pageView.PageNumber);
            }
            return selectedPageList;
        }


    }


}
