/*
 * Dialog window whose OK and Cancel handlers report the user's choice to the caller through
 * DialogResult.
 */
using DevExpress.Xpf.Core;
using System.Windows;

namespace MyPdfEditor.Views {
    /// <summary>
    /// Interaction logic for ExtractPagesView.xaml
    /// </summary>
    public partial class ExtractPagesView : ThemedWindow {

        public ExtractPagesView() {
            InitializeComponent();
        }

        void OkButton_Click(object sender, RoutedEventArgs e) {
            // Closes a window opened with ShowDialog, and the caller's ShowDialog then returns
            // true.
            DialogResult = true;
        }

        void CancelButton_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }
    }
}
