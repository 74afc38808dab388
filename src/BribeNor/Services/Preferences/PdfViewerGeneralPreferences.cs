using DevExpress.Pdf;
using DevExpress.Xpf.DocumentViewer;

namespace BribeNor.Services.Preferences
{
    /// <summary>
    /// The preferences in the viewer's own terms; ZoomFactor counts only with a Custom zoom mode.
    /// </summary>
    public class PdfViewerGeneralPreferences
    {
        public PdfViewerGeneralPreferences(string userName, PdfPageLayout pdfPageLayout, ZoomMode zoomMode, double zoomFactor)
        {
            UserName = userName;
            PdfPageLayout = pdfPageLayout;
            ZoomMode = zoomMode;
            ZoomFactor = zoomFactor;
        }

        public string UserName { get; set; }
        public PdfPageLayout PdfPageLayout { get; set; }
        public ZoomMode ZoomMode { get; set; }
        public double ZoomFactor { get; set; }
    }
}
