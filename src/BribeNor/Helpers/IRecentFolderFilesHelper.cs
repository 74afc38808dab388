using System.Collections.Generic;

namespace BribeNor.Helpers
{
    /// <summary>
    /// Recent-folder and recent-file history kept in the app settings.
    /// </summary>
    public interface IRecentFolderFilesHelper
    {
        void SetRecentDirectoryAndFile(string filePath);
        (bool exist, string recentFolder) GetRecentFolder();
        void RemovePathFromRecentFiles(string filePath);
        List<string> GetRecentFileList();
        void ClearRecentFileHistory();
    }
}
