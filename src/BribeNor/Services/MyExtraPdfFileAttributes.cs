/*
 * Holds a PDF's data-layout properties, its user password as a SecureString, and a flag for
 * whether the password was accepted.
 */
using DevExpress.Pdf;
using System.Security;

namespace BribeNor.Services
{
    public class MyExtraPdfFileAttributes
    {
        public PdfPropertiesForDataLayout? PdfPropertiesForDataLayout { get; set; }
        public SecureString? UserPassword { get; set; }
        public bool PasswordOk { get; set; }
    }
}
