using System.Collections.Generic;

namespace BribeNor.Helpers
{
    public interface IRecentFolderFilesHelper
    {
        void SetRecentDirectoryAndFile(string filePath);

        (bool success, string fileName) GetRecentFolder();

        List<string> GetRecentFileList();

        void ClearRecentFileHistory();

        /// <summary>
        /// Takes one path out of the recent file list.
        /// </summary>
        void RemovePathFromRecentFiles(string filePath);
    }
}
