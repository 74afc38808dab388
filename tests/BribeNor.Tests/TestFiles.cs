using BribeNor.Helpers;
using DevExpress.Pdf;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Writer;
using PigPoint = UglyToad.PdfPig.Core.PdfPoint;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BribeNor.Tests
{
    /// <summary>Makes the inputs each test needs: PDFs with one word a page, and a settings folder of its own.</summary>
    public sealed class TestFiles : IDisposable
    {
        public string Folder { get; } = Directory.CreateTempSubdirectory("bribenor-tests").FullName;

        public TestFiles()
        {
            // SettingsFileHelper keeps its file in the local application data folder, which is
            // XDG_DATA_HOME on Linux.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
        }

        public static PdfDocumentProcessor Processor(params string[] pageWords)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (var word in pageWords)
            {
                builder.AddPage(PageSize.A4).AddText(word, 24, new PigPoint(72, 700), font);
            }
            return new MyPdfStreamHelper().GetNewPdfDocumentProcessor(new MemoryStream(builder.Build()));
        }

        /// <summary>Saves the processor, as the organizer does on Save, and opens the result again.</summary>
        public static PdfDocumentProcessor SavedAndReloaded(PdfDocumentProcessor processor)
        {
            var saved = new MemoryStream();
            processor.SaveDocument(saved, true);
            return new MyPdfStreamHelper().GetNewPdfDocumentProcessor(saved);
        }

        public static string[] PageWords(PdfDocumentProcessor processor) =>
            Enumerable.Range(1, processor.Document.Pages.Count).Select(processor.GetPageText).ToArray();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Directory.Delete(Folder, true);
        }
    }
}
