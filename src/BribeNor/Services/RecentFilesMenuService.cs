/*
 * Rebuilds a recent-files submenu from the helper's list, one button per path, and sends a click
 * back to the open callback with that single path. CreateMenusRecentFile stores the submenu and
 * callback for the click handler and for ClearRecentMenu, so it must run before ClearRecentMenu is
 * called on its own. The submenu is enabled only when at least one button was added.
 */
using BribeNor.Helpers;
using DevExpress.Xpf.Bars;
using System;

namespace BribeNor.Services
{
    public class RecentFilesMenuService : IRecentFilesMenuService
    {
        BarSubItem recentBarSubItem;
        IRecentFolderFilesHelper recentFolderFilesHelper;
        Action<string[]> openTabWithNewFile;

        public RecentFilesMenuService(IRecentFolderFilesHelper recentFolderFilesHelper)
        {
            this.recentFolderFilesHelper = recentFolderFilesHelper;
        }

        public void CreateMenusRecentFile(BarSubItem recentBarSubItem, Action<string[]> openTabWithNewFile)
        {
            this.recentBarSubItem = recentBarSubItem;
            this.openTabWithNewFile = openTabWithNewFile;
            // Clearing first unhooks the old buttons' handlers, so rebuilding the menu does not
            // pile up items or subscriptions.
            ClearRecentMenu();

            var recentFileList = recentFolderFilesHelper.GetRecentFileList();
            foreach (var path in recentFileList)
            {
                AddBarButton(recentBarSubItem, path);

            }

            if (recentBarSubItem.Items.Count > 0)
            {
                recentBarSubItem.IsEnabled = true;
            }
            else
            {
                recentBarSubItem.IsEnabled = false;
            }
        }


        private void AddBarButton(BarSubItem recentBarSubItem, string filePath)
        {
            var barButton = new BarButtonItem();
            // The path is stored as the button's Content, and the click handler reads it back from
            // there as the file to open.
            barButton.Content = filePath;
            barButton.ItemClick += NewBarButtonItem_ItemClick;
            recentBarSubItem.Items.Add(barButton);
        }


        void NewBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            openTabWithNewFile(new string[] { e.Item.Content as string });
        }

        public void ClearRecentMenu()
        {
            recentBarSubItem.IsEnabled = false;
            foreach (var item in recentBarSubItem.Items)
            {
                if (item is BarButtonItem button)
                {
                    button.ItemClick -= NewBarButtonItem_ItemClick;
                }
            }
            recentBarSubItem.Items.Clear();
            recentBarSubItem.IsEnabled = false;
        }
    }


}
