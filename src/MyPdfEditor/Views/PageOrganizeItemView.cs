using System.Windows.Media;

namespace MyPdfEditor.Views
{
    /// <summary>
    /// One card of the organize view: the 1-based page number and the page's thumbnail.
    /// </summary>
    public class PageOrganizeItemView
    {
        public PageOrganizeItemView(int pageNumber, ImageSource thumbnail)
        {
            PageNumber = pageNumber;
            Thumbnail = thumbnail;
        }

        public int PageNumber { get; }
        public ImageSource Thumbnail { get; }
    }
}
