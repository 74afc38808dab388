using BribeNor.Enums;
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using System.Collections.Generic;

namespace BribeNor.Helpers
{
    public interface IPdfHelper
    {
        void RotatePage(int pageNumber, RotatePage rotatePage);

        /// <summary>
        /// Page numbers in sourcePageNumberList are moved together; dropPosition says which side of
        /// destinationPageNumber they land on.
        /// </summary>
        void MovePages(List<int> sourcePageNumberList, int destinationPageNumber, DropPosition dropPosition);

        void DeletePage(int pageNumber);
    }
}
