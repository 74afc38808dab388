using System;

namespace BribeNor.Services
{
    /// <summary>
    /// Document information shown in PdfPropertiesView. The file name and dates are shown only; the
    /// other properties are written into the document on the next save.
    /// </summary>
    public class PdfPropertiesForDataLayout
    {
        public string FileName { get; init; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string Subject { get; set; }
        public string Keywords { get; set; }
        public string Creator { get; set; }
        public string Producer { get; set; }
        public DateTime? Created { get; init; }
        public DateTime? Modified { get; init; }
    }
}
