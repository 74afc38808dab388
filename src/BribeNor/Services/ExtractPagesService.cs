/*
 * Copies pages chosen in a tab's organizer into a new tab, and can optionally remove them from the
 * source, after the user confirms a dialog. The source and new tab are each reached through their
 * CurrentTabService and organizer processors, and each changed organizer is reinitialized and
 * marked as needing a save.
 */
using BribeNor.Helpers;
using DevExpress.Mvvm;
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using MyPdfEditor.Views;
using System.Collections.Generic;
using System.Linq;

namespace BribeNor.Services
{
    public class ExtractPagesService : IExtractPagesService
    {
        private IMessageHelper messageHelper;
        private IGeneralContainer generalContainer;
        private IMainWindowsService mainWindowsService;

        public ExtractPagesService(IMessageHelper messageHelper)
        {
            this.messageHelper = messageHelper;
            generalContainer = App.DependencyContainer.GetService<IGeneralContainer>()!; //set after
            mainWindowsService = App.DependencyContainer.GetService<IMainWindowsService>()!; //set after
        }

        public void ExtractPages(CurrentTabService mainTabService, List<int> pageNumberToExtractList)
        {
            // An empty selection shows a message and never opens the dialog.
            if (pageNumberToExtractList.Count == 0)
            {
                messageHelper.ShowMessage("Select pages to extract!");
                return;
            }

            var extractPagesView = new ExtractPagesView();
            extractPagesView.Owner = generalContainer.GetMainWindow();

            var dialogResult = extractPagesView.ShowDialog();

            // The checkbox is read before the result is checked but is used only when the dialog
            // returns true.
            bool deletePages = extractPagesView.DeletePagesCheckEdit.IsChecked ?? false;

            if (dialogResult == true)
            {
                // A wait indicator is shown only if none is active, and every splash screen is
                // closed at the end.
                if (!SplashScreenManager.ActiveSplashScreens.Any())
                {
                    SplashScreenManager.CreateWaitIndicator().Show();
                }

                var sourcePdfProcessor = mainTabService.GetOrganizeViewMainPdfProcessor()!;
                 
                var addedDxTab = mainWindowsService.AddEmptyTab();


                CurrentTabService addedCurrentTabService = mainWindowsService.GetCurrentTabService(addedDxTab);
                var receivingPdfProcessor = addedCurrentTabService.GetOrganizeViewMainPdfProcessor()!;

                foreach (int pageNumberToExtract in pageNumberToExtractList)
                {
                    // Page numbers are 1-based and copied in list order: [2, 5] copies Pages[1]
                    // and then Pages[4].
                    PdfPage pageToAdd = sourcePdfProcessor.Document.Pages[pageNumberToExtract - 1];
                    receivingPdfProcessor.Document.Pages.Add(pageToAdd);
                }

                addedCurrentTabService.GetMyOrganizePageView()!.InitWithPdfDocumentProcessor(receivingPdfProcessor, false);
                addedCurrentTabService.ToSave = true;


                if (deletePages)
                {
                    // Pages are collected first and then removed by reference, because removing by
                    // index would shift later pages. Removing page 2 first would move page 5 to
                    // index 3.
                    List<PdfPage> pagesToRemove = new();
                    foreach (int pageNumberToExtract in pageNumberToExtractList)
                    {
                        pagesToRemove.Add(sourcePdfProcessor.Document.Pages[pageNumberToExtract - 1]);
                    }

                    for (int i = 0; i < pagesToRemove.Count; i++)
                    {
                        sourcePdfProcessor.Document.Pages.Remove(pagesToRemove[i]);
                    }

                    mainTabService.GetMyOrganizePageView()!.InitWithPdfDocumentProcessor(sourcePdfProcessor, false);
                    mainTabService.ToSave = true;
                }

                SplashScreenManager.CloseAll(true);
            }
        }

    }
}
