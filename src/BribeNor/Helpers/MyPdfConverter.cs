/*
 * Builds one PDF document processor from a list of files that the extension helper sorts into PDF,
 * Word, Excel or image. Each file is loaded, or exported to PDF in memory, into a processor of its
 * own. The first of these becomes the target unless a target is passed in, and the pages of later
 * ones are appended, or inserted from a given position. Files of no usable kind are skipped, and a
 * wait indicator is shown during the work.
 */
using BribeNor.Enums;
using DevExpress.Pdf;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.Xpf.Core;
using System.Drawing;
using Workbook = DevExpress.Spreadsheet.Workbook;

namespace BribeNor.Helpers;

public class MyPdfConverter : IMyPdfConverter
{
    private IFileExtensionHelper fileExtensionHelper;

    public MyPdfConverter(IFileExtensionHelper fileExtensionHelper)
    {
        this.fileExtensionHelper = fileExtensionHelper;
    }

    /// <summary>
    /// An empty array returns null before any indicator is shown. A passed-in processor is changed
    /// in place and returned. A negative position appends, while zero or more is a page-list index:
    /// position 2 with new pages A and B puts A at 2 and B at 3.
    /// </summary>
    public PdfDocumentProcessor ConvertFromFilesToPdf(string[] filePaths, PdfDocumentProcessor pdfDocumentProcessor, int insertPagePosition = -1)
    {
        if (filePaths.Length == 0) { return null; } 

        //do not block changing tabs
        if (!SplashScreenManager.ActiveSplashScreens.Any())
        {
            SplashScreenManager.CreateWaitIndicator().Show();
        }


        PdfDocumentProcessor newPdfDocumentProcessor = null;
        try
        {
            foreach (var filePath in filePaths)
            {

                // With no target yet, the first convertible file becomes the target, and its pages
                // are never re-inserted.
                if (pdfDocumentProcessor == null)
                {
                    pdfDocumentProcessor = ConvertFromFileToPdf(filePath);
                }
                else
                {
                    newPdfDocumentProcessor = ConvertFromFileToPdf(filePath);
                    if (pdfDocumentProcessor != null && newPdfDocumentProcessor != null)
                    {
                        foreach (PdfPage newPdfPage in newPdfDocumentProcessor.Document.Pages)
                        {
                            if (insertPagePosition < 0)
                            {
                                pdfDocumentProcessor.Document.Pages.Add(newPdfPage);
                            }
                            else
                            {
                                pdfDocumentProcessor.Document.Pages.Insert(insertPagePosition, newPdfPage);
                                // Moving the position after each page keeps the inserted pages in
                                // their source order.
                                insertPagePosition++;
                            }
                        }
                    }
                    // The pages have been copied into the target, so each file's temporary
                    // processor is disposed before the next file.
                    if (newPdfDocumentProcessor != null) { newPdfDocumentProcessor.Dispose(); }
                }
            }
        }
        catch
        {
            // A file that fails to load ends the conversion, and the document built so far is released.
            pdfDocumentProcessor?.Dispose();
            throw;
        }
        finally
        {
            // Runs on success and on failure, so the indicator never stays open.
            SplashScreenManager.CloseAll();
        }
        return pdfDocumentProcessor;
    }

    /// <summary>
    /// Chooses the converter by file kind and returns null for None or for any kind not matched
    /// below, which makes the caller skip that file.
    /// </summary>
    private PdfDocumentProcessor ConvertFromFileToPdf(string filePath)
    {
        PdfDocumentProcessor pdfDocumentProcessor = null;

        var fileConverterKind = fileExtensionHelper.GetFileConverterKindForFilePath(filePath);

        if (fileConverterKind == FileConverterKind.None)
        {
            return null;
        }
        if (fileConverterKind == FileConverterKind.Pdf)
        {
            pdfDocumentProcessor = GetPdfFromPdfFile(filePath);
        }
        if (fileConverterKind == FileConverterKind.Word)
        {
            pdfDocumentProcessor = ConvertFromDocumentToPdf(filePath);
        }
        if (fileConverterKind == FileConverterKind.Excel)
        {
            pdfDocumentProcessor = ConvertFromExcelToPdf(filePath);
        }
        if (fileConverterKind == FileConverterKind.Image)
        {
            pdfDocumentProcessor = ConvertFromImageToPdf(filePath);
        }

        return pdfDocumentProcessor;
    }

    private PdfDocumentProcessor GetPdfFromPdfFile(string filePath)
    {
        PdfDocumentProcessor processor = new PdfDocumentProcessor();
        processor.LoadDocument(filePath);
        return processor;
    }

    /// <summary>
    /// The rich-text server exports to a memory stream that the new processor loads, and the server
    /// is disposed when the method ends.
    /// </summary>
    public PdfDocumentProcessor ConvertFromDocumentToPdf(string pathToDocument)
    {
        using RichEditDocumentServer server1 = new RichEditDocumentServer();
        server1.LoadDocument(pathToDocument);
        MemoryStream ms = new MemoryStream();
        server1.ExportToPdf(ms);
        PdfDocumentProcessor processor = new PdfDocumentProcessor();
        processor.LoadDocument(ms);
        return processor;
    }

    /// <summary>
    /// Places the image on one A4 page with zero margins and scales it by the smaller of the
    /// page-to-image ratios so that it fits whole. For a 100 by 141 page and a 200 by 100 image the
    /// factor is min(0.5, 1.41) = 0.5, so the width fills the page.
    /// </summary>
    public PdfDocumentProcessor ConvertFromImageToPdf(string pathToDocument)
    {
        // The image is disposed at the end of the method.
        using var image = Image.FromFile(pathToDocument);
        var server = new DevExpress.XtraRichEdit.RichEditDocumentServer();
        Section section = server.Document.Sections[0];
        section.Page.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;

        section.Margins.Top = 0;
        section.Margins.Left = 0;
        section.Margins.Bottom = 0;
        section.Margins.Right = 0;

        var documentImageSource = DocumentImageSource.FromImage(image);
        var documentImage = server.Document.Images.Append(documentImageSource);
        var factor = Math.Min(section.Page.Width / documentImage.OriginalSize.Width, section.Page.Height / documentImage.OriginalSize.Height);
        documentImage.ScaleX = factor;
        documentImage.ScaleY = factor;

        MemoryStream ms = new MemoryStream();
        server.ExportToPdf(ms);
        server.Dispose();
        PdfDocumentProcessor processor = new PdfDocumentProcessor();
        processor.LoadDocument(ms);
        return processor;
    }

    /// <summary>
    /// Same pattern as the Word path, with a spreadsheet workbook as the source.
    /// </summary>
    public PdfDocumentProcessor ConvertFromExcelToPdf(string pathToDocument)
    {
        using Workbook workbook = new Workbook();
        workbook.LoadDocument(pathToDocument);
        MemoryStream ms = new MemoryStream();
        workbook.ExportToPdf(ms);
        PdfDocumentProcessor processor = new PdfDocumentProcessor();
        processor.LoadDocument(ms);
        return processor;
    }

}
