/*
 * Contract for extracting the listed page numbers from the PDF in the given tab; it takes the
 * concrete CurrentTabService, not ICurrentTabService.
 */
using System.Collections.Generic;

namespace BribeNor.Services
{
    public interface IExtractPagesService
    {
        void ExtractPages(CurrentTabService mainTabService, List<int> pageNumberToExtractList);
    }
}
