/*
 * Collects encryption settings for a PDF in a dialog window. Two passwords are read from password
 * boxes, and five combo boxes choose the algorithm and four permission levels. GetPermissions
 * turns the boxes' selected indexes into a BribeNor.Services.PdfPermissionsComboType.
 * GetPdfEncryptionOptions hands that object's own conversion to the caller. Init should run before
 * the dialog is shown so that each box starts at its most permissive choice. The OK and Cancel
 * handlers only set DialogResult, so callers read the options after the dialog closes.
 */
using DevExpress.Pdf;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;

namespace MyPdfEditor.Views
{
    public partial class PdfPasswordProtectionView : ThemedWindow
    {
        public PdfPasswordProtectionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets every combo box to index 2, which GetPermissions maps to AES256 and to the Allowed
        /// level of each permission group.
        /// </summary>
        public void Init(PdfDocumentProcessor pdfDocumentProcessor)
        {
            EncryptionAlgorithmComboBox.SelectedIndex = 2;
            PrintingComboBox.SelectedIndex = 2;
            DataExtractionComboBox.SelectedIndex = 2;
            ModifyingComboBox.SelectedIndex = 2;
            InteractivityComboBox.SelectedIndex = 2;
        }

        /// <summary>
        /// Each box maps index 0, 1 and 2 to an enum value in the order its items are listed. For
        /// example, PrintingComboBox at 1 gives LowQuality. An index outside 0 to 2, such as -1
        /// when nothing is selected, assigns nothing, so that property keeps the value the new
        /// object started with.
        /// </summary>
        private BribeNor.Services.PdfPermissionsComboType GetPermissions()
        {
            BribeNor.Services.PdfPermissionsComboType pdfPermissionsComboType =
                new BribeNor.Services.PdfPermissionsComboType();

            // Passwords are copied as typed; an empty box gives an empty string, not null.
            pdfPermissionsComboType.OwnerPassword = OwnerPasswordPasswordBox.Password;
            pdfPermissionsComboType.UserPassword = UserPasswordPasswordBox.Password;

            if (EncryptionAlgorithmComboBox.SelectedIndex == 0)
            {
                pdfPermissionsComboType.PdfEncryptionAlgorithm = PdfEncryptionAlgorithm.ARC4;
            }

            if (EncryptionAlgorithmComboBox.SelectedIndex == 1)
            {
                pdfPermissionsComboType.PdfEncryptionAlgorithm = PdfEncryptionAlgorithm.AES128;
            }

            if (EncryptionAlgorithmComboBox.SelectedIndex == 2)
            {
                pdfPermissionsComboType.PdfEncryptionAlgorithm = PdfEncryptionAlgorithm.AES256;
            }

            if (PrintingComboBox.SelectedIndex == 0)
            {
                pdfPermissionsComboType.PdfDocumentPrintingPermissions = PdfDocumentPrintingPermissions.NotAllowed;
            }

            if (PrintingComboBox.SelectedIndex == 1)
            {
                pdfPermissionsComboType.PdfDocumentPrintingPermissions = PdfDocumentPrintingPermissions.LowQuality;
            }

            if (PrintingComboBox.SelectedIndex == 2)
            {
                pdfPermissionsComboType.PdfDocumentPrintingPermissions = PdfDocumentPrintingPermissions.Allowed;
            }

            if (DataExtractionComboBox.SelectedIndex == 0)
            {
                pdfPermissionsComboType.PdfDocumentDataExtractionPermissions = PdfDocumentDataExtractionPermissions.NotAllowed;
            }

            if (DataExtractionComboBox.SelectedIndex == 1)
            {
                pdfPermissionsComboType.PdfDocumentDataExtractionPermissions = 
                    PdfDocumentDataExtractionPermissions.Accessibility;
            }

            if (DataExtractionComboBox.SelectedIndex == 2)
            {
                pdfPermissionsComboType.PdfDocumentDataExtractionPermissions = PdfDocumentDataExtractionPermissions.Allowed;
            }

            if (ModifyingComboBox.SelectedIndex == 0)
            {
                pdfPermissionsComboType.PdfDocumentModificationPermissions = PdfDocumentModificationPermissions.NotAllowed;
            }

            if (ModifyingComboBox.SelectedIndex == 1)
            {
                pdfPermissionsComboType.PdfDocumentModificationPermissions = PdfDocumentModificationPermissions.DocumentAssembling;
            }

            if (ModifyingComboBox.SelectedIndex == 2)
            {
                pdfPermissionsComboType.PdfDocumentModificationPermissions = PdfDocumentModificationPermissions.Allowed;
            }

            if (InteractivityComboBox.SelectedIndex == 0)
            {
                pdfPermissionsComboType.PdfDocumentInteractivityPermissions = PdfDocumentInteractivityPermissions.NotAllowed;
            }

            if (InteractivityComboBox.SelectedIndex == 1)
            {
                pdfPermissionsComboType.PdfDocumentInteractivityPermissions =
                    PdfDocumentInteractivityPermissions.FormFillingAndSigning;
            }

            if (InteractivityComboBox.SelectedIndex == 2)
            {
                pdfPermissionsComboType.PdfDocumentInteractivityPermissions = PdfDocumentInteractivityPermissions.Allowed;
            }

            return pdfPermissionsComboType;
        }

        /// <summary>
        /// Reads the controls at call time, so it reflects what the user chose only if it is called
        /// after the dialog closes and before the window is reused.
        /// </summary>
        public PdfEncryptionOptions GetPdfEncryptionOptions()
        {
            return GetPermissions().GetPdfEncryptionOptions();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
