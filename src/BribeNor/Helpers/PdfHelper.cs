/*
 * Edits the pages of one PdfDocumentProcessor in place; the processor is given to the constructor,
 * and page numbers are one-based, so number n is Pages index n - 1. Rotation adds or subtracts 90
 * on a page's Rotate value. Moving first captures the page objects, then inserts them at the
 * target spot, and only after that removes the captured pages.
 */
using BribeNor.Enums;
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using System.Collections.Generic;
using System.Linq;

namespace BribeNor.Helpers
{
    public class PdfHelper : IPdfHelper
    {
        PdfDocumentProcessor pdfDocumentProcessor;

        public PdfHelper(PdfDocumentProcessor pdfDocumentProcessor)
        {
            this.pdfDocumentProcessor = pdfDocumentProcessor;
        }

        /// <summary>
        /// Right adds 90 to Rotate and any other value subtracts 90; for example, a page at 90
        /// turned Left gets 0.
        /// </summary>
        public void RotatePage(int pageNumber, RotatePage rotatePage)
        {
            if (rotatePage == BribeNor.Enums.RotatePage.Right)
            {
                pdfDocumentProcessor.Document.Pages[pageNumber -1].Rotate = pdfDocumentProcessor.Document.Pages[pageNumber - 1].Rotate + 90;
            }else
            {
                pdfDocumentProcessor.Document.Pages[pageNumber -1 ].Rotate = pdfDocumentProcessor.Document.Pages[pageNumber - 1].Rotate - 90;
            }
        }


        public void MovePages(List<int> sourcePageNumberList, int destinationPageNumber, DropPosition dropPosition)
        {
            if (sourcePageNumberList.Count == 0)
                return;

            // A drop onto a page that is itself being moved becomes After the nearest lower
            // unmoved page; for example, moving 3 and 4 onto 4 gives After page 2.
            if (sourcePageNumberList.Contains(destinationPageNumber))
            {
                //trzeba poprawic pozycje zeby nie nachodzil na swoja pozycje
                dropPosition = DropPosition.After;

                //trzeba poprawic currentDroppedPageNumber bo przesunal sie
                while (destinationPageNumber > 1 && sourcePageNumberList.Contains(destinationPageNumber))
                {
                    // The walk stops at page 1 even when page 1 is in the list.
                    destinationPageNumber--;
                }
            }

            int destinationPageIndex = -1;
            // Page objects are captured before any change, so later index shifts don't alter which
            // pages are meant.
            PdfPage pdfPageDestination = pdfDocumentProcessor.Document.Pages[destinationPageNumber - 1];
            List<PdfPage> pdfPageSourceList = new List<PdfPage>();
            foreach (int sourcePageNumber in sourcePageNumberList)
            {
                pdfPageSourceList.Add(pdfDocumentProcessor.Document.Pages[sourcePageNumber - 1]);
            }

            _ = pdfDocumentProcessor.GetMarkupAnnotationData(1);

            destinationPageIndex = pdfDocumentProcessor.Document.Pages.IndexOf(pdfPageDestination);
            int pageCount = pdfDocumentProcessor.Document.Pages.Count;

            // Before inserts at the target's index; After inserts just past it, or appends
            // (insertIndex -1) when the target is the last page, as with target index 9 of 10
            // pages.
            int insertIndex = -1;
            if (dropPosition == DropPosition.Before)
            {
                insertIndex = destinationPageIndex;
            }
            else
            {
                if (pageCount <= destinationPageIndex + 1)
                {
                    insertIndex = -1;
                }
                else
                {
                    insertIndex = destinationPageIndex + 1;
                }
            }

            // Each insert at one fixed index lands ahead of the previous one, so reversing keeps
            // list order: B, then A, inserted at 2 gives A, B.
            if (insertIndex > -1)
                pdfPageSourceList.Reverse();

            foreach (var sourcePage in pdfPageSourceList)
            {
                if (insertIndex > -1)
                {
                    pdfDocumentProcessor.Document.Pages.Insert(insertIndex, sourcePage);
                }
                else
                {
                    pdfDocumentProcessor.Document.Pages.Add(sourcePage);
                }
            }

            // Removal waits until every insert is done, since destinationPageIndex was read from
            // the list before anything was removed.
            foreach (var sourcePage in pdfPageSourceList)
            {
                pdfDocumentProcessor.Document.Pages.Remove(sourcePage);
            }

            pdfPageSourceList.Clear();
        }

        /// <summary>
        /// Removes one page by its one-based number; a negative number does nothing.
        /// </summary>
        public void DeletePage(int pageNumber)
        {
            if (pageNumber > -1)
            {
                pdfDocumentProcessor.Document.Pages.RemoveAt(pageNumber - 1);
            }
        }
    }
}
