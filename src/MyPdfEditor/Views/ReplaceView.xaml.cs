/*
 * Replaces the selected pages of the current tab's document with the same number of selected pages
 * from another open tab's document. Init stores the target page numbers and the current tab, then
 * lists every other open tab. The OK handler checks that one of those tabs is chosen, that it is
 * in Organizer view, and that it has exactly as many selected pages. ReplacePages then swaps the
 * pages pairwise, refreshes the current tab's organize view and marks the tab for saving.
 */
using BribeNor;
using BribeNor.Helpers;
using BribeNor.Services;
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MyPdfEditor.Views
{
    public partial class ReplaceView : ThemedWindow
    {
        IMainWindowsService mainWindowsService;
        IMessageHelper messageHelper;
        List<int> selectedPageNumberList;
        CurrentTabService currentTabService;
        MyOpenedTabInfo selectedOpenedTabInfo;

        public ReplaceView()
        {
            InitializeComponent();

            mainWindowsService = App.DependencyContainer.GetService<IMainWindowsService>();
            messageHelper = App.DependencyContainer.GetService<IMessageHelper>();
        }

        /// <summary>
        /// Holds the open tabs except the current one; it is the list box source, and the OK button
        /// is disabled when it is empty.
        /// </summary>
        public List<MyOpenedTabInfo> OpenTabList { get; set; }

        public void Init(List<int> selectedPageNumberList, CurrentTabService currentTabService)
        {
            this.selectedPageNumberList = selectedPageNumberList;
            this.currentTabService = currentTabService;

            string headerText = $"Replace {selectedPageNumberList.Count} selected pages with selected pages from open document:";

            if (selectedPageNumberList.Count == 1)
            {
                headerText = "Replace 1 selected page with selected page from open document:";
            }

            HeaderTextBlock.Text = headerText;

            OpenTabList = mainWindowsService.OpenedTabs
                .Where(ot => ot.TabItem != currentTabService.GetCurrentDxTabItem()).ToList();

            // A property path, so each list entry shows its tab's header text.
            OpenDocumentListBoxEdit.DisplayMember = "CurrentTabService.Header";
            OpenDocumentListBoxEdit.ItemsSource = OpenTabList;

            if (OpenTabList.Count == 0)
            {
                OkButton.IsEnabled = false;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (OpenDocumentListBoxEdit.SelectedItem == null)
            {
                messageHelper.ShowMessage("Select document!");

                return;
            }

            selectedOpenedTabInfo = OpenDocumentListBoxEdit.SelectedItem as MyOpenedTabInfo;

            if (selectedOpenedTabInfo == null)
            {
                return;
            }

            if (selectedOpenedTabInfo.CurrentTabService.MyTabCurrentView != BribeNor.Enums.MyTabCurrentView.Organizer)
            {
                messageHelper.ShowMessage("You have to select pages in document: " + selectedOpenedTabInfo.CurrentTabService.Header);

                return;
            }

            // Requiring equal counts lets ReplacePages index both lists with the same i without
            // going out of range.
            if (selectedOpenedTabInfo.CurrentTabService.GetMyCardView().DataControl.SelectedItems.Count != 
                selectedPageNumberList.Count)
            {
                messageHelper.ShowMessage($"The number of selected pages in :{selectedOpenedTabInfo.CurrentTabService.Header} must be {selectedPageNumberList.Count} !");

                return;
            }

            ReplacePages();

            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Pairs pages by list position, and page numbers are 1-based, hence the minus one. For
        /// example, with targets [2, 5] and source selection [7, 1], target page 2 becomes source
        /// page 7 and target page 5 becomes source page 1. Removing and then inserting at the same
        /// index keeps the page count, so later target numbers still point at the right pages.
        /// </summary>
        void ReplacePages()
        {
            List<int> pageNumberList = GetSelectedPageNumberList(selectedOpenedTabInfo.CurrentTabService.GetMyCardView());

            for (int i = 0; i < pageNumberList.Count; i++)
            {
                PdfPage newPdfPage = selectedOpenedTabInfo.CurrentTabService.GetOrganizeViewMainPdfProcessor().
                Document.Pages[pageNumberList[i] - 1];

                int selectedPageNumber = selectedPageNumberList[i];

                currentTabService.GetOrganizeViewMainPdfProcessor().Document.Pages.RemoveAt(selectedPageNumber - 1);

                currentTabService.GetOrganizeViewMainPdfProcessor().Document.Pages.Insert(selectedPageNumber - 1, newPdfPage);
            }

            // Rebuilds the organize view from the changed processor so the new pages show.
            currentTabService.GetMyOrganizePageView().InitWithPdfDocumentProcessor
                (currentTabService.GetOrganizeViewMainPdfProcessor(), false);

            currentTabService.ToSave = true;
        }

        /// <summary>
        /// Returns page numbers in the order of SelectedItems, which sets how source pages pair
        /// with targets. Each item is cast to PageOrganizeItemView with as, so an item of another
        /// type would give null.
        /// </summary>
        List<int> GetSelectedPageNumberList(CardView myCardView)
        {
            List<int> selectedPageNumberList = new List<int>();

            foreach (object obj in myCardView.DataControl.SelectedItems)
            {
                selectedPageNumberList.Add((obj as PageOrganizeItemView).PageNumber);
            }

            return selectedPageNumberList;
        }
    }
}
