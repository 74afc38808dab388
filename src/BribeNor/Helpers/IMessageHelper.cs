/*
 * Abstracts message-box dialogs: plain notices, an owner-window overload, and yes/no or
 * yes/no/cancel prompts that return the WPF MessageBoxResult.
 */
using System.Windows;

namespace BribeNor.Helpers
{
    public interface IMessageHelper
    {
        void ShowMessage(string message);
        MessageBoxResult ShowYesNoCancelMessage(string message);

        MessageBoxResult ShowYesNoMessage(string message);

        void ShowMessage(string message, Window messageOwner);
    }
}
