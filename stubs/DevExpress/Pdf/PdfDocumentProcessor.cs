// Stand-in for the DevExpress PDF Document API (DevExpress.Pdf), written from the callers in this repo.
// PDFsharp reads, imports, rotates, encrypts and writes; PdfPig extracts text; PDFtoImage renders pages.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig.Content;
using SharpDocument = PdfSharp.Pdf.PdfDocument;

namespace DevExpress.Pdf
{
    public class PdfDocumentProcessor : IDisposable
    {
        public PdfDocument Document { get; private set; }

        public void CreateEmptyDocument() => Document = new PdfDocument();

        /// <summary>The stream is not written to: the document stays in memory until it is saved.</summary>
        public void CreateEmptyDocument(Stream outputStream) => CreateEmptyDocument();

        public void LoadDocument(string path) => Load(File.ReadAllBytes(path), null);

        public void LoadDocument(Stream stream) => Load(ReadAll(stream), null);

        internal static byte[] ReadAll(Stream stream)
        {
            if (stream.CanSeek) stream.Position = 0;
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        /// <summary>Zero bytes stand for a document without pages, which PDFsharp cannot write.</summary>
        internal void Load(byte[] bytes, string password)
        {
            if (bytes.Length == 0) { CreateEmptyDocument(); return; }
            // PDFsharp asks the callback for a missing or wrong password and returns null when it aborts.
            var source = PdfReader.Open(new MemoryStream(bytes), password, PdfDocumentOpenMode.Import, args => args.Abort = true)
                ?? throw new PdfIncorrectPasswordException();
            var document = new PdfDocument
            {
                Title = source.Info.Title, Author = source.Info.Author, Subject = source.Info.Subject,
                Keywords = source.Info.Keywords, Creator = source.Info.Creator, Producer = source.Info.Producer,
                CreationDate = source.Info.CreationDate == default ? null : source.Info.CreationDate,
                ModDate = source.Info.ModificationDate == default ? null : source.Info.ModificationDate
            };
            for (int i = 0; i < source.PageCount; i++)
            {
                document.Pages.Add(new PdfPage(source, i) { Rotate = source.Pages[i].Rotate });
            }
            Document = document;
        }

        public void SaveDocument(string path) => SaveDocument(path, new PdfSaveOptions());

        public void SaveDocument(string path, PdfSaveOptions options) => File.WriteAllBytes(path, Build(Document.Pages, options.EncryptionOptions, true));

        public void SaveDocument(Stream stream) => SaveDocument(stream, false);

        public void SaveDocument(Stream stream, bool detachStream) => stream.Write(Build(Document.Pages, null, true));

        /// <summary>Imports the pages, in list order, into a new PDFsharp document and writes it.</summary>
        internal byte[] Build(IEnumerable<PdfPage> pages, PdfEncryptionOptions encryption, bool withInfo)
        {
            var target = new SharpDocument();
            foreach (var page in pages)
            {
                var added = target.AddPage(page.Source.Pages[page.Index]);
                added.Rotate = (page.Rotate % 360 + 360) % 360;
            }
            if (target.PageCount == 0) return Array.Empty<byte>();
            if (withInfo)
            {
                target.Info.Title = Document.Title ?? "";
                target.Info.Author = Document.Author ?? "";
                target.Info.Subject = Document.Subject ?? "";
                target.Info.Keywords = Document.Keywords ?? "";
                target.Info.Creator = Document.Creator ?? "";
                if (Document.CreationDate is { } created) target.Info.CreationDate = created.DateTime;
            }
            if (encryption != null) encryption.Apply(target);
            var output = new MemoryStream();
            target.Save(output, false);
            return output.ToArray();
        }

        /// <summary>The pages' texts, one line a page, read from one build of the whole document.</summary>
        public string Text => Document.Pages.Count == 0 ? "" : string.Join(Environment.NewLine, PageTexts(Document.Pages));

        /// <summary>Words of one page (1-based) separated by spaces.</summary>
        public string GetPageText(int pageNumber) => PageTexts(new[] { Document.Pages[pageNumber - 1] }).Single();

        private IEnumerable<string> PageTexts(IEnumerable<PdfPage> pages)
        {
            using var document = UglyToad.PdfPig.PdfDocument.Open(Build(pages, null, false));
            return document.GetPages().Select(page => string.Join(" ", page.GetWords().Select(w => w.Text))).ToList();
        }

        /// <summary>Subtypes of the annotations on one page (1-based).</summary>
        public IList<string> GetMarkupAnnotationData(int pageNumber)
        {
            var page = Document.Pages[pageNumber - 1];
            return page.Source.Pages[page.Index].Annotations.Cast<PdfSharp.Pdf.Annotations.PdfAnnotation>()
                .Select(a => a.Elements.GetName("/Subtype")).ToList();
        }

        /// <summary>Renders one page (1-based) so that its longer side has the given length in pixels.</summary>
        public Bitmap CreateBitmap(int pageNumber, int largestEdgeLength)
        {
            var bytes = Build(new[] { Document.Pages[pageNumber - 1] }, null, false);
            using var rendered = PDFtoImage.Conversion.ToImage(bytes, 0, null,
                new PDFtoImage.RenderOptions { Width = largestEdgeLength, Height = largestEdgeLength, WithAspectRatio = true });
            using var png = rendered.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100);
            return new Bitmap(new MemoryStream(png.ToArray()));
        }

        public void CreateTiff(string path, int largestEdgeLength) =>
            CreateTiff(path, largestEdgeLength, Enumerable.Range(1, Document.Pages.Count).ToArray());

        /// <summary>Writes the given pages (1-based) as the frames of one TIFF file.</summary>
        public void CreateTiff(string path, int largestEdgeLength, int[] pageNumbers)
        {
            var encoder = ImageCodecInfo.GetImageEncoders().First(e => e.MimeType == "image/tiff");
            using var parameters = new EncoderParameters(1);
            Bitmap first = null;
            foreach (int pageNumber in pageNumbers)
            {
                var frame = CreateBitmap(pageNumber, largestEdgeLength);
                if (first == null)
                {
                    first = frame;
                    parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
                    first.Save(path, encoder, parameters);
                    continue;
                }
                parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                first.SaveAdd(frame, parameters);
                frame.Dispose();
            }
            if (first == null) return;
            parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
            first.SaveAdd(parameters);
            first.Dispose();
        }

        public void Dispose() => Document = null;
    }

    public class PdfDocument
    {
        public PdfPageList Pages { get; } = new();
        public string Title { get; set; }
        public string Author { get; set; }
        public string Subject { get; set; }
        public string Keywords { get; set; }
        public string Creator { get; set; }
        public string Producer { get; set; }
        public DateTimeOffset? CreationDate { get; set; }
        public DateTimeOffset? ModDate { get; set; }
    }

    /// <summary>
    /// The pages of a document. A page that already belongs to a list is added as a copy, so a page
    /// can be inserted at its new place and then removed from its old one, or taken from another document.
    /// </summary>
    public class PdfPageList : Collection<PdfPage>
    {
        protected override void InsertItem(int index, PdfPage item)
        {
            if (item.Owner != null) item = new PdfPage(item.Source, item.Index) { Rotate = item.Rotate };
            item.Owner = this;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, PdfPage item)
        {
            RemoveAt(index);
            InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Owner = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var page in this) page.Owner = null;
            base.ClearItems();
        }
    }

    /// <summary>A page of a source document opened for import, with its own rotation.</summary>
    public class PdfPage
    {
        internal PdfPage(SharpDocument source, int index)
        {
            Source = source;
            Index = index;
        }

        internal SharpDocument Source { get; private set; }
        internal int Index { get; private set; }
        internal PdfPageList Owner { get; set; }

        public int Rotate { get; set; }

        internal double Width => Source.Pages[Index].Width.Point;
        internal double Height => Source.Pages[Index].Height.Point;

        /// <summary>Paints the rectangle (page coordinates, origin at the bottom left) white.</summary>
        internal void PaintWhite(PdfRectangle rect)
        {
            var single = new SharpDocument();
            var page = single.AddPage(Source.Pages[Index]);
            using (var graphics = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
            {
                graphics.DrawRectangle(XBrushes.White, rect.Left, page.Height.Point - rect.Top, rect.Width, rect.Height);
            }
            var output = new MemoryStream();
            single.Save(output, false);
            Source = PdfReader.Open(new MemoryStream(output.ToArray()), PdfDocumentOpenMode.Import);
            Index = 0;
        }
    }
}
