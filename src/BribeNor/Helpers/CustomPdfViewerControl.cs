/*
 * Replaces the viewer's password prompt for encrypted documents. Each created document has its
 * existing RequestPassword handlers cleared through reflection before this control's handler is
 * attached. The handler first raises the control's own password event. If a listener handles it,
 * that password is used; otherwise a modal dialog asks the user, and the result is also passed to
 * PasswordApplied.
 */
using BribeNor.Extensions;
using DevExpress.Pdf.Localization;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.PdfViewer;
using DevExpress.Xpf.PdfViewer.Helpers;
using DevExpress.Xpf.PdfViewer.UI;
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace BribeNor.Helpers
{
    public class CustomPdfViewerControl : PdfViewerControl
    {
        public Action<System.Security.SecureString>? PasswordApplied;
        protected override DevExpress.Xpf.DocumentViewer.IDocument CreateDocument(object source)
        {
            var document = (PdfDocumentViewModel)base.CreateDocument(source);
            // Clearing has to come before the subscription, or the new handler would be removed as
            // well.
            ClearEventInvocations(document, "RequestPassword");
            document.RequestPassword += Document_RequestPassword;
            return document;
        }

        private void Document_RequestPassword(object? sender, RequestPasswordEventArgs args)
        {
            args.Password = GetPassword(args.Path, args.TryNumber);
            args.Handled = true;
        }

        private System.Security.SecureString? GetPassword(string path, int tryNumber)
        {
            string documentName = string.IsNullOrEmpty(path) ? PdfCoreLocalizer.GetString(PdfCoreStringId.FileNameEmpty) : Path.GetFileName(path);
            // Names longer than 25 characters are cut for the dialog: a 30-character name becomes
            // its first 25 characters plus "...".
            if (documentName.Length > 25)
            {
                documentName = documentName.Substring(0, 25) + "...";
            }
            // A try number above 1 means an earlier password was rejected, so the user is told
            // before being asked again.
            if (tryNumber > 1)
            {
                DXMessageBoxHelper.Show(this, PdfViewerLocalizer.GetString(PdfViewerStringId.PasswordIncorrect), documentName, MessageBoxButton.OK, MessageBoxImage.Information);
            }

            GetDocumentPasswordEventArgs args = new GetDocumentPasswordEventArgs(path, tryNumber);
            // A handler of this routed event can supply the password and skip the dialog.
            base.RaiseEvent(args);
            if (args.Handled)
                return args.Password;

            var passwordModel = new PasswordViewModel() { Password = null };
            this.ShowGetPasswordDialog(passwordModel, documentName);
            this.PasswordApplied.Invoke(passwordModel.Password);
            return passwordModel.Password;
        }

        private void ShowGetPasswordDialog(PasswordViewModel passwordModel, string documentName)
        {
            var dialog = new DXDialog(string.Format(PdfViewerLocalizer.GetString(PdfViewerStringId.GetPasswordDialogText), documentName))
            {
                // The dialog is owned by the top-level window so that it centers over it.
                Owner = LayoutHelper.GetTopLevelVisual(this) as Window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize
            };

            dialog.Content = new PasswordControl() { DataContext = passwordModel };
            dialog.ShowDialog();
        }

        /// <summary>
        /// Walks from the given type up through its base types. At each level it takes a non-public
        /// field named after the event whose type is a delegate, or else a field named EVENT_ plus
        /// the upper-cased event name. It returns the first match, or null once the chain is
        /// exhausted.
        /// </summary>
        static FieldInfo? GetEventField(Type type, string eventName)
        {
            FieldInfo? field = null;
            while (type != null)
            {
                //search for extended event first
                field = type.GetField(eventName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance);
                //check field type to find real event (not EventHandler<TEventRgs>)
                if (field != null && (field.FieldType == typeof(MulticastDelegate) || field.FieldType.IsSubclassOf(typeof(MulticastDelegate))))
                    break;

                field = type.GetField("EVENT_" + eventName.ToUpper(), BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    break;

                type = type.BaseType;
            }
            return field;
        }
        public static void ClearEventInvocations(object obj, string eventName)
        {
            // Writes null into the found field through obj; when no field is found, nothing
            // changes.
            var fi = GetEventField(obj.GetType(), eventName);
            if (fi == null)
                return;
            fi.SetValue(obj, null);
        }

    }

    internal class PasswordViewModel
    {
        public System.Security.SecureString Password { get; set; }
    }
}
