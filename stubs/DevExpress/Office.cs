// Stand-in for DevExpress Office File API (DevExpress.XtraRichEdit, DevExpress.Spreadsheet): a loaded
// document is converted to PDF by LibreOffice's headless converter (soffice on PATH); images appended
// to a new document are composed onto one page each with PDFsharp.
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using DevExpress.Drawing.Printing;
using DevExpress.XtraRichEdit.API.Native;
using PdfSharp.Drawing;

namespace DevExpress.Drawing.Printing
{
    public enum DXPaperKind { Letter, A4 }
}

namespace DevExpress.Office.Internal
{
    internal static class LibreOffice
    {
        /// <summary>Runs soffice --headless --convert-to pdf and copies the result into the output stream.</summary>
        public static void ConvertToPdf(string path, Stream output)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            try
            {
                var start = new ProcessStartInfo("soffice") { UseShellExecute = false, CreateNoWindow = true };
                foreach (var argument in new[] { "--headless", "--convert-to", "pdf", "--outdir", folder, path }) start.ArgumentList.Add(argument);
                using (var process = Process.Start(start)!) process.WaitForExit();
                var pdf = Path.Combine(folder, Path.GetFileNameWithoutExtension(path) + ".pdf");
                if (!File.Exists(pdf)) throw new InvalidOperationException("The document could not be converted: " + path);
                using var file = File.OpenRead(pdf);
                file.CopyTo(output);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>Sizes are in points.</summary>
    public class SectionPage
    {
        private DXPaperKind paperKind = DXPaperKind.Letter;

        public DXPaperKind PaperKind
        {
            get => paperKind;
            set
            {
                paperKind = value;
                (Width, Height) = value == DXPaperKind.A4 ? (595.28f, 841.89f) : (612f, 792f);
            }
        }
        public float Width { get; private set; } = 612f;
        public float Height { get; private set; } = 792f;
    }

    public class SectionMargins
    {
        public float Top { get; set; } = 72f;
        public float Left { get; set; } = 72f;
        public float Bottom { get; set; } = 72f;
        public float Right { get; set; } = 72f;
    }

    public class Section
    {
        public SectionPage Page { get; } = new();
        public SectionMargins Margins { get; } = new();
    }

    public class DocumentImageSource
    {
        private DocumentImageSource(Image image) { Image = image; }
        internal Image Image { get; }
        public static DocumentImageSource FromImage(Image image) => new(image);
    }

    /// <summary>OriginalSize is in points, from the image's pixels and resolution.</summary>
    public class DocumentImage
    {
        internal DocumentImage(Image image)
        {
            Image = image;
            OriginalSize = new SizeF(image.Width * 72f / image.HorizontalResolution, image.Height * 72f / image.VerticalResolution);
        }
        internal Image Image { get; }
        public SizeF OriginalSize { get; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
    }

    public class DocumentImageCollection : List<DocumentImage>
    {
        public DocumentImage Append(DocumentImageSource source)
        {
            var image = new DocumentImage(source.Image);
            Add(image);
            return image;
        }
    }

    public class Document
    {
        public List<Section> Sections { get; } = new() { new Section() };
        public DocumentImageCollection Images { get; } = new();
    }
}

namespace DevExpress.XtraRichEdit
{
    public class RichEditDocumentServer : IDisposable
    {
        private string loadedPath;

        public Document Document { get; } = new();

        /// <summary>
        /// Only the path is kept here, and the file is first read in ExportToPdf. DevExpress reads
        /// the file here, so a missing or broken file fails later in this stub.
        /// </summary>
        public void LoadDocument(string path) => loadedPath = path;

        /// <summary>A loaded file goes through LibreOffice; otherwise each appended image gets its own page.</summary>
        public void ExportToPdf(Stream stream)
        {
            // Once a file has been loaded, the Sections and Images set on Document are ignored and
            // the output is whatever LibreOffice produces. DevExpress exports its own laid-out
            // document instead.
            if (loadedPath != null)
            {
                Office.Internal.LibreOffice.ConvertToPdf(loadedPath, stream);
                return;
            }
            var section = Document.Sections[0];
            var pdf = new PdfSharp.Pdf.PdfDocument();
            foreach (var image in Document.Images)
            {
                var page = pdf.AddPage();
                page.Width = PdfSharp.Drawing.XUnit.FromPoint(section.Page.Width);
                page.Height = PdfSharp.Drawing.XUnit.FromPoint(section.Page.Height);
                var png = new MemoryStream();
                image.Image.Save(png, ImageFormat.Png);
                png.Position = 0;
                using var graphics = XGraphics.FromPdfPage(page);
                using var picture = XImage.FromStream(png);
                // Each image gets a page of its own, drawn at the top and left margins. DevExpress
                // instead appends images inline in the document flow, so several can share a page.
                graphics.DrawImage(picture, section.Margins.Left, section.Margins.Top,
                    image.OriginalSize.Width * image.ScaleX, image.OriginalSize.Height * image.ScaleY);
            }
            pdf.Save(stream, false);
        }

        public void Dispose() { }
    }
}

namespace DevExpress.Spreadsheet
{
    public class Workbook : IDisposable
    {
        private string loadedPath;

        public void LoadDocument(string path) => loadedPath = path;

        public void ExportToPdf(Stream stream) => Office.Internal.LibreOffice.ConvertToPdf(loadedPath, stream);

        public void Dispose() { }
    }
}
