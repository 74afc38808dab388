/*
 * Checks the page organizer against generated PDFs. Pages are moved, rotated and deleted through
 * PdfHelper, and copied and pasted between documents through ClipboardHelper; document properties
 * go through PdfPropertiesService. Most results are read after TestFiles saves and reopens the
 * processor, so they show what a saved file holds rather than only the in-memory state. Pages are
 * told apart by the single word printed on each. The last test checks how LoadSaveHelper treats
 * read-only and missing files.
 */
using BribeNor.Enums;
using BribeNor.Helpers;
using BribeNor.Services;
using DevExpress.Xpf.Core;
using Xunit;

namespace BribeNor.Tests
{
    public class OrganizeTests
    {
        /// <summary>
        /// Page numbers are 1-based; the first case moves D (page 4) before B (page 2), giving A D
        /// B C E. In the last two cases the target is itself moved, and the moved pages stay
        /// together in source order at that spot: {3, 4} before 4 changes nothing, and {1, 5}
        /// before 1 keeps A first with E pulled up behind it.
        /// </summary>
        [Theory]
        [InlineData(new[] { 4 }, 2, DropPosition.Before, new[] { "A", "D", "B", "C", "E" })]
        [InlineData(new[] { 1, 2 }, 4, DropPosition.After, new[] { "C", "D", "A", "B", "E" })]
        [InlineData(new[] { 2 }, 5, DropPosition.After, new[] { "A", "C", "D", "E", "B" })]
        [InlineData(new[] { 3, 4 }, 4, DropPosition.Before, new[] { "A", "B", "C", "D", "E" })]
        [InlineData(new[] { 1, 5 }, 1, DropPosition.Before, new[] { "A", "E", "B", "C", "D" })]
        public void MovedPagesLandBesideTheTarget(int[] sources, int target, DropPosition position, string[] expected)
        {
            var processor = TestFiles.Processor("A", "B", "C", "D", "E");

            new PdfHelper(processor).MovePages(sources.ToList(), target, position);

            Assert.Equal(expected, TestFiles.PageWords(TestFiles.SavedAndReloaded(processor)));
        }

        [Fact]
        public void RotatedAndDeletedPagesAreSaved()
        {
            var processor = TestFiles.Processor("A", "B", "C");
            var pdfHelper = new PdfHelper(processor);

            // Rotate is read back in degrees, Right giving 90 and Left 270; once page 2 is
            // deleted, C and its rotation become page 2.
            pdfHelper.RotatePage(1, RotatePage.Right);
            pdfHelper.RotatePage(3, RotatePage.Left);
            pdfHelper.DeletePage(2);

            var saved = TestFiles.SavedAndReloaded(processor);
            Assert.Equal(new[] { "A", "C" }, TestFiles.PageWords(saved));
            Assert.Equal(new[] { 90, 270 }, saved.Document.Pages.Select(p => p.Rotate));
        }

        [Fact]
        public void CopiedPagesArePastedIntoAnotherDocumentInOrder()
        {
            var mainWindowsService = new MainWindowsService(null, null, new GeneralContainer(), null, null, null, null);
            var clipboard = new ClipboardHelper(mainWindowsService);
            var source = TestFiles.Processor("A", "B", "C");
            var target = TestFiles.Processor("X", "Y");

            // Pasting before anything is copied leaves the target with its two pages.
            clipboard.PastePagesFromClipboard(target);
            Assert.Equal(2, target.Document.Pages.Count);

            // Pages are pasted in the order listed, C then A. With a page number they go after
            // that page (X C A Y), and without one they are appended. The source keeps all its
            // pages.
            clipboard.CopyToClipboard(source, new List<int> { 3, 1 });
            clipboard.PastePagesFromClipboard(target, 1);
            clipboard.PastePagesFromClipboard(target);

            Assert.Equal("Paste From Clipboard: 2 Pages", clipboard.CommandPasteLabel);
            Assert.Equal(new[] { "X", "C", "A", "Y", "C", "A" }, TestFiles.PageWords(TestFiles.SavedAndReloaded(target)));
            Assert.Equal(new[] { "A", "B", "C" }, TestFiles.PageWords(source));
        }

        [Fact]
        public void PropertiesEditedInTheDialogAreWrittenOnSave()
        {
            var service = new PdfPropertiesService();
            var processor = TestFiles.Processor("A");
            var properties = service.GetPdfPropertiesForDataLayout(processor, "/docs/report.pdf", null, null);
            properties.Title = "Report";
            properties.Author = "Ann";
            properties.Keywords = "one, two";

            service.SetPdfProperties(processor, properties);

            var reread = service.GetPdfPropertiesForDataLayout(TestFiles.SavedAndReloaded(processor), "/docs/report.pdf", null, null);
            Assert.Equal(("report.pdf", "Report", "Ann", "one, two"), (reread.FileName, reread.Title, reread.Author, reread.Keywords));
        }

        [Fact]
        public void OnlyAnExistingReadOnlyFileCountsAsReadOnly()
        {
            // GetTempFileName creates an empty, writable file. The finally block clears ReadOnly
            // before deleting, because File.Delete refuses a read-only file on Windows.
            var path = Path.GetTempFileName();
            try
            {
                Assert.False(LoadSaveHelper.IsFileReadOnly(path));
                File.SetAttributes(path, FileAttributes.ReadOnly);
                Assert.True(LoadSaveHelper.IsFileReadOnly(path));
                Assert.False(LoadSaveHelper.IsFileReadOnly(path + ".missing"));
            }
            finally
            {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
        }
    }
}
