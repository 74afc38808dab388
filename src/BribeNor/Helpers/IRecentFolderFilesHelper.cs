/*
 * Declares recording a file as recent, reading the last folder, and reading, pruning or clearing
 * the recent-file list.
 */
using System.Collections.Generic;

namespace BribeNor.Helpers
{
    public interface IRecentFolderFilesHelper
    {
        void SetRecentDirectoryAndFile(string filePath);
        (bool exist, string recentFolder) GetRecentFolder();

        void RemovePathFromRecentFiles(string filePath);
        List<string> GetRecentFileList();
        void ClearRecentFileHistory();
    }
}
