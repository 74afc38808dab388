/*
 * Shows a PdfPropertiesForDataLayout in a data layout control, so the user edits that object's
 * properties in place. OK and Cancel only set DialogResult, and the caller decides what to do with
 * the edited object.
 */
using BribeNor.Services;
using DevExpress.Xpf.Core;
using System.Windows;

namespace MyPdfEditor.Views
{
    public partial class PdfPropertiesView : ThemedWindow
    {
        public PdfPropertiesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binding the object itself means edits land on the caller's instance even if the user
        /// cancels.
        /// </summary>
        public void Init(PdfPropertiesForDataLayout pdfPropertiesForDataLayout)
        {
            MyDataLayoutControl.CurrentItem = pdfPropertiesForDataLayout;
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
