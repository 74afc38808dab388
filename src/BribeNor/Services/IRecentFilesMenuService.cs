/*
 * Contract for building and clearing a recent-files submenu; the open callback receives the file
 * paths as a string array.
 */
using DevExpress.Xpf.Bars;
using System;

namespace BribeNor.Services
{
    public interface IRecentFilesMenuService
    {
        void CreateMenusRecentFile(BarSubItem recentBarSubItem, Action<string[]> openTabWithNewFile);

        void ClearRecentMenu();
    }
}
