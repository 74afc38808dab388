// Stand-in for the DevExpress PDF Document API (DevExpress.Pdf): geometry, options and errors.
using SharpDocument = PdfSharp.Pdf.PdfDocument;

namespace DevExpress.Pdf
{
    public struct PdfPoint
    {
        public PdfPoint(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }

    public class PdfRectangle
    {
        public PdfRectangle(double left, double bottom, double right, double top)
        {
            Left = left; Bottom = bottom; Right = right; Top = top;
        }
        public double Left { get; }
        public double Bottom { get; }
        public double Right { get; }
        public double Top { get; }
        public double Width => Right - Left;
        public double Height => Top - Bottom;
    }

    /// <summary>A point on a page; page numbers are 1-based.</summary>
    public class PdfDocumentPosition
    {
        public PdfDocumentPosition(int pageNumber, PdfPoint point) { PageNumber = pageNumber; Point = point; }
        public int PageNumber { get; }
        public PdfPoint Point { get; }
    }

    public class PdfIncorrectPasswordException : Exception
    {
        public PdfIncorrectPasswordException() : base("The password is incorrect.") { }
    }

    public enum PdfPageLayout { SinglePage, OneColumn, TwoColumnLeft, TwoColumnRight, TwoPageLeft, TwoPageRight }
    public enum PdfEncryptionAlgorithm { ARC4, AES128, AES256 }
    public enum PdfDocumentPrintingPermissions { NotAllowed, LowQuality, Allowed }
    public enum PdfDocumentDataExtractionPermissions { NotAllowed, Accessibility, Allowed }
    public enum PdfDocumentModificationPermissions { NotAllowed, DocumentAssembling, Allowed }
    public enum PdfDocumentInteractivityPermissions { NotAllowed, FormFillingAndSigning, Allowed }

    public class PdfSaveOptions
    {
        public PdfEncryptionOptions EncryptionOptions { get; set; }
    }

    public class PdfEncryptionOptions
    {
        public string UserPasswordString { get; set; }
        public string OwnerPasswordString { get; set; }
        public PdfEncryptionAlgorithm Algorithm { get; set; } = PdfEncryptionAlgorithm.AES256;
        public PdfDocumentPrintingPermissions PrintingPermissions { get; set; } = PdfDocumentPrintingPermissions.Allowed;
        public PdfDocumentDataExtractionPermissions DataExtractionPermissions { get; set; } = PdfDocumentDataExtractionPermissions.Allowed;
        public PdfDocumentModificationPermissions ModificationPermissions { get; set; } = PdfDocumentModificationPermissions.Allowed;
        public PdfDocumentInteractivityPermissions InteractivityPermissions { get; set; } = PdfDocumentInteractivityPermissions.Allowed;

        internal void Apply(SharpDocument target)
        {
            var settings = target.SecuritySettings;
            settings.UserPassword = UserPasswordString ?? "";
            settings.OwnerPassword = OwnerPasswordString ?? "";
            settings.PermitPrint = PrintingPermissions != PdfDocumentPrintingPermissions.NotAllowed;
            settings.PermitFullQualityPrint = PrintingPermissions == PdfDocumentPrintingPermissions.Allowed;
            settings.PermitExtractContent = DataExtractionPermissions == PdfDocumentDataExtractionPermissions.Allowed;
            settings.PermitModifyDocument = ModificationPermissions == PdfDocumentModificationPermissions.Allowed;
            settings.PermitAssembleDocument = ModificationPermissions != PdfDocumentModificationPermissions.NotAllowed;
            settings.PermitAnnotations = InteractivityPermissions == PdfDocumentInteractivityPermissions.Allowed;
            settings.PermitFormsFill = InteractivityPermissions != PdfDocumentInteractivityPermissions.NotAllowed;
            if (Algorithm == PdfEncryptionAlgorithm.ARC4) target.SecurityHandler.SetEncryptionToV2With128Bits();
            if (Algorithm == PdfEncryptionAlgorithm.AES128) target.SecurityHandler.SetEncryptionToV4UsingAES(true);
            if (Algorithm == PdfEncryptionAlgorithm.AES256) target.SecurityHandler.SetEncryptionToV5(true);
        }
    }

    public class PdfClearContentOptions
    {
        public bool ClearAnnotations { get; set; } = true;
        public bool ClearGraphics { get; set; } = true;
        public bool ClearImages { get; set; } = true;
        public bool ClearText { get; set; } = true;
    }

    /// <summary>Page-level editing of a document shown in a viewer.</summary>
    public class PdfDocumentFacade
    {
        internal PdfDocumentFacade(IList<PdfPageFacade> pages) { Pages = pages; }
        public IList<PdfPageFacade> Pages { get; }
    }

    public class PdfPageFacade
    {
        private readonly PdfPage page;
        private readonly Action changed;

        internal PdfPageFacade(PdfPage page, Action changed) { this.page = page; this.changed = changed; }

        /// <summary>Covers the rectangle with white when any kind of content is to be cleared.</summary>
        public void ClearContent(PdfRectangle rect, PdfClearContentOptions options)
        {
            if (!(options.ClearAnnotations || options.ClearGraphics || options.ClearImages || options.ClearText)) return;
            // Only white is painted over the rectangle, so the text, images, graphics and
            // annotations stay on the page beneath it and text extraction still finds them.
            // DevExpress's ClearContent removes the chosen kinds of content from the area.
            page.PaintWhite(rect);
            changed();
        }
    }
}

namespace DevExpress.Pdf.Localization
{
    public enum PdfCoreStringId { FileNameEmpty }

    public static class PdfCoreLocalizer
    {
        public static string GetString(PdfCoreStringId id) => id == PdfCoreStringId.FileNameEmpty ? "Untitled" : id.ToString();
    }
}
