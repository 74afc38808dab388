using System.Windows.Controls;

namespace MyPdfEditor.Views {
    /// <summary>
    /// Interaction logic for ClearRegionOptionsView.xaml
    /// </summary>
    public partial class ClearRegionOptionsView : UserControl {
        public ClearRegionOptionsView() {
            // The four keep-option CheckEdit fields stay null until this call loads the XAML.
            InitializeComponent();
        }
    }
}
