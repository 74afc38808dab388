/*
 * Contract for the clear-region feature: a selection-change handler, a reference to its
 * apply-message view, and attach/detach of its behaviour.
 */
using BribeNor.Helpers;
using MyPdfEditor.Views;

namespace BribeNor.Services
{
    public interface IClearRegionService
    {
        /// <summary>
        /// The signature matches PdfSelectionChangedEventHandler, so this method can be subscribed
        /// as that delegate.
        /// </summary>
        void PdfSelectionChanged(object sender, PdfSelectionChangedEventArgs args);

        void SetClearRegionApplyMessageViewReference(ClearRegionApplyMessageView clearRegionApplyMessageView);

        void DetachClearBehaviour();

        void AttachClearBehaviour();
    }
}
