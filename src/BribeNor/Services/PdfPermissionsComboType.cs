/*
 * Holds the choices from the password protection dialog and maps them one to one onto DevExpress
 * PdfEncryptionOptions, which are used when an encrypted document is saved.
 */
using DevExpress.Pdf;

namespace BribeNor.Services
{
    /// <summary>
    /// Passwords, algorithm and permissions picked in PdfPasswordProtectionView.
    /// </summary>
    public class PdfPermissionsComboType
    {
        public string OwnerPassword { get; set; }
        public string UserPassword { get; set; }
        public PdfEncryptionAlgorithm PdfEncryptionAlgorithm { get; set; }
        public PdfDocumentPrintingPermissions PdfDocumentPrintingPermissions { get; set; }
        public PdfDocumentDataExtractionPermissions PdfDocumentDataExtractionPermissions { get; set; }
        public PdfDocumentModificationPermissions PdfDocumentModificationPermissions { get; set; }
        public PdfDocumentInteractivityPermissions PdfDocumentInteractivityPermissions { get; set; }

        /// <summary>
        /// Builds a new options object on each call. The password strings are passed on exactly as
        /// entered, so null or empty values reach PdfEncryptionOptions unchanged, and that class's
        /// own rules decide what they mean.
        /// </summary>
        public PdfEncryptionOptions GetPdfEncryptionOptions()
        {
            return new PdfEncryptionOptions
            {
                OwnerPasswordString = OwnerPassword,
                UserPasswordString = UserPassword,
                Algorithm = PdfEncryptionAlgorithm,
                PrintingPermissions = PdfDocumentPrintingPermissions,
                DataExtractionPermissions = PdfDocumentDataExtractionPermissions,
                ModificationPermissions = PdfDocumentModificationPermissions,
                InteractivityPermissions = PdfDocumentInteractivityPermissions
            };
        }
    }
}
