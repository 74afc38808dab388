/*
 * Shows themed modal message boxes with one fixed caption and an exclamation icon. The overloads
 * differ only in owner window and buttons, and the Yes/No variants return the button clicked.
 */
using DevExpress.Xpf.Core;
using System.Windows;

namespace BribeNor.Helpers
{
    public class MessageHelper : IMessageHelper
    {
        public void ShowMessage(string message)
        {
            // A null owner leaves the box without an owner window, and the empty nullable result
            // passes no default result.
            ThemedMessageBox.Show((Window)null, "Flexible PDF", message, MessageBoxButton.OK, new MessageBoxResult?(), MessageBoxImage.Exclamation);
        }

        public void ShowMessage(string message, Window messageOwner)
        {
            ThemedMessageBox.Show(messageOwner, "Flexible PDF", message, MessageBoxButton.OK, new MessageBoxResult?(), MessageBoxImage.Exclamation);
        }

        public MessageBoxResult ShowYesNoMessage(string message)
        {
            return ThemedMessageBox.Show((Window)null, "Flexible PDF", message, MessageBoxButton.YesNo, new MessageBoxResult?(), MessageBoxImage.Exclamation);
        }

        public MessageBoxResult ShowYesNoCancelMessage(string message)
        {
            return ThemedMessageBox.Show((Window)null, "Flexible PDF", message, MessageBoxButton.YesNoCancel, new MessageBoxResult?(), MessageBoxImage.Exclamation);
        }

    }

}
