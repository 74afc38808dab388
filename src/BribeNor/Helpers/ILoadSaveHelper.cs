using BribeNor.Services;
using DevExpress.Pdf;
using DevExpress.Xpf.PdfViewer;
using System.IO;

namespace BribeNor.Helpers
{
    /// <summary>
    /// Save operations return the new path and stream. The caller should replace the stream it held
    /// with the returned one.
    /// Each save returns the success flag, the path now in use and a read-only stream on the saved
    /// file, which the caller then owns. A cancelled dialog gives (false, "", null).
    /// </summary>
    public interface ILoadSaveHelper
    {
        (bool Success, string NewFilePath, FileStream NewFileStream) SaveToTheSameLocation(ICurrentTabService currentTabService, PdfViewerControl pdfViewerControl, string filePath, FileStream fileStream);
        FileStream GetFileStream(string filePath);
        (bool Success, string NewFilePath, FileStream NewFileStream) SaveToOtherLocation(ICurrentTabService currentTabService, PdfViewerControl pdfViewerControl, string filePath, FileStream fileStream);
        (bool Success, string NewFilePath, FileStream NewFileStream) SaveToTheSameLocation(ICurrentTabService currentTabService, PdfDocumentProcessor pdfDocumentProcessor, string filePath, FileStream fileStream);
        (bool Success, string NewFilePath, FileStream NewFileStream) SaveNewFileToOtherLocation(ICurrentTabService currentTabService, PdfDocumentProcessor pdfDocumentProcessor);
    }
}
