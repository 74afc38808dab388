/*
 * Dialog that lets the user set, change or remove a password. Init fills both boxes with the
 * current password, and the OK handler checks the two entries before closing. After a true
 * DialogResult the caller reads NewPassword, where null means the password was removed.
 */
using BribeNor;
using BribeNor.Helpers;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System.Net;
using System.Security;
using System.Windows;

namespace MyPdfEditor.Views
{
    /// <summary>
    /// Interaction logic for MyPasswordView.xaml
    /// </summary>
    public partial class MyPasswordView : ThemedWindow
    {
        IMessageHelper messageHelper;
        /// <summary>
        /// Plain-text copy of the password given to Init. An empty value means none was set, which
        /// decides whether clearing both boxes counts as a removal.
        /// </summary>
        string password = "";
        public MyPasswordView()
        {
            InitializeComponent();
            this.messageHelper = BribeNor.App.DependencyContainer.GetService<IMessageHelper>();
        }

        public void Init(SecureString currentPassword)
        {
            this.password = new NetworkCredential(string.Empty, currentPassword).Password;
            this.MyPasswordBoxEdit.Password = this.password;
            this.MyReTypePasswordBoxEdit.Password = this.password;
            this.MyPasswordBoxEdit.Focus();
        }

        public SecureString NewPassword { get; set; }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Mismatch is checked first, so unequal entries are rejected even when one box is
            // empty.
            if (this.MyPasswordBoxEdit.Password != this.MyReTypePasswordBoxEdit.Password)
            {
                this.messageHelper.ShowMessage("Passwords do not match!");
                return;
            }
            else if ((this.MyPasswordBoxEdit.Password.Length == 0) && (this.MyReTypePasswordBoxEdit.Password.Length == 0))
            {
                // Clearing both boxes counts as a change only when a password existed before. With
                // none before, the dialog closes as cancelled.
                if (this.password.Length > 0)
                {
                    this.messageHelper.ShowMessage("Password has been removed! Remember to save the file.");
                    this.NewPassword = null;
                    this.DialogResult = true;
                    return;
                }
                this.DialogResult = false;
                return;
            }
            else
            {
                // A five-character entry shows this message and keeps the dialog open.
                if (this.MyPasswordBoxEdit.Password.Length < 6)
                {
                    this.messageHelper.ShowMessage("Password must be at least six characters long!");
                    return;
                }

                NewPassword = new SecureString();
                foreach (char c in MyPasswordBoxEdit.Password)
                    NewPassword.AppendChar(c);
                DialogResult = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
