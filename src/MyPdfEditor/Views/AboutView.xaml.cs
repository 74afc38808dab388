/*
 * Shows a themed about window whose version and license text blocks are filled in by the
 * constructor, and closes it when OK is clicked.
 */
using System.Windows;
using BribeNor;
using BribeNor.Helpers;
using BribeNor.Services;
using Microsoft.Extensions.DependencyInjection;

namespace MyPdfEditor.Views
{
    public partial class AboutView : DevExpress.Xpf.Core.ThemedWindow
    {
        private IGeneralContainer generalContainer;
        private IMessageHelper messageHelper;

        public AboutView()
        {
            // InitializeComponent has to run first because it creates the named text blocks that
            // are set below.
            InitializeComponent();

            VersionTextBlock.Text = "v. 3.2.6";

            generalContainer = App.DependencyContainer.GetService<IGeneralContainer>();
            messageHelper = App.DependencyContainer.GetService<IMessageHelper>();

            LicenseTextBlock.Text = "";
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
