/*
 * Turns a finished selection drag in the current tab's PDF viewer into a page rectangle and opens
 * a flyout so the user can apply the clear-region action to it. PdfSelectionChanged first checks
 * the selection; a corner at (0,0) or a span across pages shows a message and turns clear mode off
 * through DetachClearBehaviour. A valid selection has its corners normalized and is handed, with
 * its page, to the flyout view. That view must be supplied through
 * SetClearRegionApplyMessageViewReference before a valid selection arrives, because it is used
 * without a null check. AttachClearBehaviour and DetachClearBehaviour switch the current tab's
 * selection behavior on and off.
 */
using BribeNor.Helpers;
using DevExpress.Mvvm.UI;
using DevExpress.Pdf;
using MyPdfEditor.Views;
using System;

using System.Linq;
using System.Windows;
using System.Windows.Input;


namespace BribeNor.Services
{
    public class ClearRegionService : IClearRegionService
    {
        IGeneralContainer generalContainer;
        IMessageHelper messageHelper;
        /// <summary>
        /// Set only through SetClearRegionApplyMessageViewReference, not the constructor, so it
        /// stays null until that call.
        /// </summary>
        ClearRegionApplyMessageView clearRegionApplyMessageView;

        public void SetClearRegionApplyMessageViewReference(ClearRegionApplyMessageView clearRegionApplyMessageView)
        {
            this.clearRegionApplyMessageView = clearRegionApplyMessageView;
        }

        public ClearRegionService(IGeneralContainer generalContainer, IMessageHelper messageHelper)
        {
            this.generalContainer = generalContainer;
            this.messageHelper = messageHelper;
        }

        public void PdfSelectionChanged(object sender, BribeNor.Helpers.PdfSelectionChangedEventArgs args)
        {
            int startPage = args.StartPosition.PageNumber;
            int endPage = args.EndPosition.PageNumber;

            // A corner at exactly (0,0) on either end is rejected with the in-page message, and
            // clear mode is ended before returning.
            if ((args.StartPosition.Point.X == 0 && args.StartPosition.Point.Y == 0) ||
                (args.EndPosition.Point.X == 0 && args.EndPosition.Point.Y == 0))
            {
                messageHelper.ShowMessage("Select a region within the page!");
                DetachClearBehaviour();
                return;
            }


            if (startPage != endPage)
            {
                messageHelper.ShowMessage("You can only select a region within one page!");
                DetachClearBehaviour();
                return;
            }

            PdfPoint startPoint = args.StartPosition.Point;
            PdfPoint endPoint = args.EndPosition.Point;

            // Min and max normalize the corners whatever the drag direction: a start of (300,100)
            // and an end of (120,400) both give the rectangle spanning (120,100) to (300,400).
            PdfRectangle rect =
                new PdfRectangle(Math.Min(startPoint.X, endPoint.X), Math.Min(startPoint.Y, endPoint.Y),
                                    Math.Max(startPoint.X, endPoint.X), Math.Max(startPoint.Y, endPoint.Y));

            // startPage is passed because it equals endPage once the check above has passed.
            ShowClearRegionApplyMessageViewFlyout(startPage, rect);

        }

        private void ShowClearRegionApplyMessageViewFlyout(int pageNumber, PdfRectangle rect)
        {
            // Init runs before the flyout opens so the view already holds the viewer, page,
            // rectangle and window it works with.
            clearRegionApplyMessageView.Init(generalContainer.GetCurrentTabService().GetPdfViewerControl(), pageNumber, rect, generalContainer.GetMainWindow());

            SetFlyoutPosition();

            generalContainer.GetMainWindow().MyFlyoutControl.IsOpen = true;
        }

        /// <summary>
        /// Anchors the flyout at the mouse pointer by taking the position relative to the viewer
        /// control, converting it to screen coordinates and using it as a 1x1 target rectangle.
        /// </summary>
        private void SetFlyoutPosition()
        {
            var mousePosition = Mouse.GetPosition(generalContainer.GetCurrentTabService().GetPdfViewerControl());
            Point clickPoint = generalContainer.GetCurrentTabService().GetPdfViewerControl().PointToScreen(mousePosition);

            generalContainer.GetMainWindow().MyFlyoutControl.TargetBounds = new Rect(clickPoint.X, clickPoint.Y, 1, 1);
        }

        public void DetachClearBehaviour()
        {
            // Detach is guarded by AssociatedObject so a behavior that is not attached is not
            // detached again; unchecking the split item afterwards keeps the toolbar in step with
            // clear mode being off.
            if (generalContainer.GetCurrentTabService().GetCurrentMyTabView().MyPdfSelectionBehavior.AssociatedObject != null)
            {
                generalContainer.GetCurrentTabService().GetCurrentMyTabView().MyPdfSelectionBehavior.Detach();
            }

            if (generalContainer.GetCurrentTabService().GetCurrentMyTabView().ClearRegionBarSplitCheckItem.IsChecked == true)
            {
                generalContainer.GetCurrentTabService().GetCurrentMyTabView().ClearRegionBarSplitCheckItem.IsChecked = false;
            }
        }


        public void AttachClearBehaviour()
        {
            // Attaching only when AssociatedObject is null keeps repeated calls from attaching the
            // behavior twice.
            if (generalContainer.GetCurrentTabService().GetCurrentMyTabView().MyPdfSelectionBehavior.AssociatedObject == null)
            {
                generalContainer.GetCurrentTabService().GetCurrentMyTabView().MyPdfSelectionBehavior.Attach(generalContainer.GetCurrentTabService().GetCurrentMyTabView().MyPdfViewerControl);
            }
        }
    }
}
