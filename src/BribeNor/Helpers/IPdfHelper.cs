/*
 * Declares page edits: rotating one page, moving listed pages before or after a target page, and
 * deleting one page.
 */
using BribeNor.Enums;
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using System.Collections.Generic;

namespace BribeNor.Helpers
{
    public interface IPdfHelper
    {
        void RotatePage(int pageNumber, RotatePage rotatePage);

        void MovePages(List<int> sourcePageNumberList, int destinationPageNumber, DropPosition dropPosition);

        void DeletePage(int pageNumber);
    }
}
