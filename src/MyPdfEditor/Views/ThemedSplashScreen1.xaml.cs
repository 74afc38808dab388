using DevExpress.Xpf.Core;

namespace MyPdfEditor.Views
{
    /// <summary>
    /// Splash screen that App shows while the main window is built.
    /// </summary>
    public partial class ThemedSplashScreen1 : ThemedWindow
    {
        public ThemedSplashScreen1()
        {
            InitializeComponent();
        }
    }
}
