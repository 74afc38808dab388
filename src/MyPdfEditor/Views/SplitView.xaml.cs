/*
 * A dialog that splits the PDF open in the current tab into several files, each with a chosen
 * number of pages. Init must run before the dialog is used: it stores the tab service, reads the
 * page count from the tab's organize-view processor, and fills in the header and the default page
 * number. Each change of the page number is clamped and recomputes how many output files are shown
 * to the user. OK hands the processor, the tab's file path and the page number to the export
 * helper.
 */
using System.Windows;
using System.Windows.Controls;
using BribeNor.Helpers;
using BribeNor.Services;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using Microsoft.Extensions.DependencyInjection;

namespace MyPdfEditor.Views
{
    /// <summary>
    /// Логика взаимодействия для SplitView.xaml
    /// </summary>
    public partial class SplitView : ThemedWindow
    {
        private CurrentTabService currentTabService;
        private IExportHelper exportHelper;

        /// <summary>
        /// Captured once in Init and used as the upper bound for byPages.
        /// </summary>
        private int pagesCount;

        /// <summary>
        /// Pages per output file. It starts at 2 and is kept between 1 and pagesCount while the
        /// document has pages.
        /// </summary>
        private int byPages = 2;

        private int newFilesCount;

        public SplitView()
        {
            InitializeComponent();

            this.exportHelper = BribeNor.App.DependencyContainer.GetService<IExportHelper>();
        }

        public void Init(CurrentTabService currentTabService)
        {
            this.currentTabService = currentTabService;

            this.pagesCount = currentTabService.GetOrganizeViewMainPdfProcessor().Document.Pages.Count;

            this.HeaderTextBlock.Text = $"Split current file with {pagesCount} pages";

            this.PagesNumberTextEdit.EditValue = this.byPages;
            SetInfoText();
        }

        /// <summary>
        /// Computes the number of output files as a rounded-up division. For example, 7 pages by 2
        /// gives 7 / 2 = 3 with remainder 1, so 4 files. With zero pages it returns before changing
        /// anything.
        /// </summary>
        void SetInfoText()
        {
            if(pagesCount == 0)
            {
                return;
            }

            if(this.byPages <= 0)
            {
                this.byPages = 1;
            }

            if(this.byPages > pagesCount)
            {
                this.byPages = pagesCount;
            }

            this.newFilesCount = pagesCount / this.byPages;
            if(pagesCount % this.byPages > 0)
            {
                this.newFilesCount++;
            }

            this.InfoTextBlock.Text = $"pages into independent {this.newFilesCount} PDF files.";
        }

        private void PagesNumberTextEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Values that are not int are ignored and leave byPages unchanged. The clamped value
            // is kept in the field and is not written back to the editor.
            if (e.NewValue is int)
            {
                this.byPages = (int)e.NewValue;

                if(this.byPages <= 0)
                {
                    this.byPages = 1;
                }

                if (this.byPages > pagesCount)
                {
                    this.byPages = pagesCount;
                }

                SetInfoText();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.exportHelper.Split(this.currentTabService.GetOrganizeViewMainPdfProcessor(),
                this.currentTabService.FilePath, 
                this.byPages);

            // When the window was shown with ShowDialog, setting DialogResult closes it.
            this.DialogResult = true;
        }
    }
}
