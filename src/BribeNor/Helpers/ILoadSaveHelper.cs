using BribeNor.Services;
using DevExpress.Pdf;
using DevExpress.Xpf.PdfViewer;
using System.IO;

namespace BribeNor.Helpers
{
    /// <summary>
    /// Save operations return the new path and stream. The caller should replace the stream it held
    /// with the returned one.
    /// </summary>
    public interface ILoadSaveHelper
    {
        (bool operationSuccess, string filePath, FileStream fileStream) SaveToTheSameLocation(ICurrentTabService currentTabService, PdfViewerControl pdfViewerControl, string filePath, FileStream fileStream);
        FileStream GetFileStream(string filePath);
        (bool operationSuccess, string filePath, FileStream fileStream) SaveToOtherLocation(ICurrentTabService currentTabService, PdfViewerControl pdfViewerControl, string filePath, FileStream fileStream);
        (bool operationSuccess, string filePath, FileStream fileStream) SaveNewFileToOtherLocation(ICurrentTabService currentTabService, PdfDocumentProcessor pdfDocumentProcessor);
    }
}
