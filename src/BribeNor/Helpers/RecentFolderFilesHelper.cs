/*
 * Keeps a recent folder and a most-recent-first list of up to 20 paths, stored as settings
 * recentFile1 to recentFile20 through an ISettingsFileHelper. Adding or removing a path reads all
 * 20 slots, drops missing, blank and matching entries, and writes all 20 back in one call. The
 * list therefore stays packed from recentFile1, and unused slots hold empty strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BribeNor.Helpers
{
    public class RecentFolderFilesHelper : IRecentFolderFilesHelper
    {
        ISettingsFileHelper settingsFileHelper;

        public RecentFolderFilesHelper(ISettingsFileHelper settingsFileHelper)
        {
            this.settingsFileHelper = settingsFileHelper;
        }

        public void SetRecentDirectoryAndFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                return;

            // Only PDF files go into the history; the extension test ignores case, as Windows does.
            if (!string.Equals(System.IO.Path.GetExtension(filePath), ".pdf", StringComparison.OrdinalIgnoreCase))
                return;

            // The folder is recorded only outside AppData\Local and AppData\Roaming, using a
            // case-sensitive match anywhere in the path; the file still joins the list below.
            if (!filePath.Contains("AppData\\Local") && !filePath.Contains("AppData\\Roaming"))
            {
                settingsFileHelper.AddUpdateAppSettings("recentFolder", Path.GetDirectoryName(filePath));
            }

            SetRecentFiles(filePath);
        }


        /// <summary>
        /// Returns the store's (exists, value) pair for recentFolder as is.
        /// </summary>
        public (bool exist, string recentFolder) GetRecentFolder()
        {
            return settingsFileHelper.ReadSetting("recentFolder");
        }

        /// <summary>
        /// Moves or adds filePath to the front, so A, B, C with B added becomes B, A, C; with 20
        /// paths stored, a new one drops the 20th, since only slots 1 to 20 are written.
        /// </summary>
        void SetRecentFiles(string filePath)
        {
            List<(bool exist, string recentFile)> recentFileList = new List<(bool exist, string recentFile)>();
            for (int i = 1; i <= 20; i++)
            {
                recentFileList.Add(settingsFileHelper.ReadSetting($"recentFile{i}"));
            }

            //if first in list is exist and equal to file path then return
            if (recentFileList[0].exist && recentFileList[0].recentFile == filePath)
                return;

            // Path matches are exact and case-sensitive, so one file stored under two letter cases
            // fills two slots.
            List<string> newRecentFileList = recentFileList.Where(t =>  t.exist && !string.IsNullOrWhiteSpace(t.recentFile) && t.recentFile != filePath).Select(t => t.recentFile).ToList();
            newRecentFileList.Insert(0, filePath);

            List<(string key, string recentFile)> replaceRecentFileList = new List<(string key, string recentFile)>();

            string value = "";
            // Slots past the new list's end get empty strings, which the readers skip as blank.
            for (int i = 1; i <= 20; i++)
            {
                if (newRecentFileList.Count >= i)
                    value = newRecentFileList[i - 1];
                else
                    value = "";

                replaceRecentFileList.Add(($"recentFile{i}", value));
            }

            settingsFileHelper.AddUpdateAppSettings(replaceRecentFileList);
        }

        /// <summary>
        /// Drops every exact match and repacks the rest in order, so A, B, C minus B leaves A, C
        /// with empty slots from 3 on; a path that isn't listed still rewrites all 20 slots.
        /// </summary>
        public void RemovePathFromRecentFiles(string filePath)
        {
            List<(bool exist, string recentFile)> recentFileList = new List<(bool exist, string recentFile)>();
            for (int i = 1; i <= 20; i++)
            {
                recentFileList.Add(settingsFileHelper.ReadSetting($"recentFile{i}"));
            }

            List<string> newRecentFileList = recentFileList.Where(t => t.exist && !string.IsNullOrWhiteSpace(t.recentFile) && t.recentFile != filePath).Select(t => t.recentFile).ToList();

            List<(string key, string recentFile)> replaceRecentFileList = new List<(string key, string recentFile)>();

            string value = "";
            for (int i = 1; i <= 20; i++)
            {
                if (newRecentFileList.Count >= i)
                    value = newRecentFileList[i - 1];
                else
                    value = "";

                replaceRecentFileList.Add(($"recentFile{i}", value));
            }

            settingsFileHelper.AddUpdateAppSettings(replaceRecentFileList);
        }

        /// <summary>
        /// Returns paths in slot order, skipping missing or blank slots and any whose extension
        /// isn't .pdf in any letter case; it doesn't check whether the files still exist.
        /// </summary>
        public List<string> GetRecentFileList()
        {
            List<(bool exist, string recentFile)> rawList = new List<(bool exist, string recentFile)>();

            for (int i = 1; i <= 20; i++)
            {
                rawList.Add(settingsFileHelper.ReadSetting($"recentFile{i}"));
            }

            List<string> resultList = rawList.Where(t => t.exist && !string.IsNullOrWhiteSpace(t.recentFile) && string.Equals(Path.GetExtension(t.recentFile), ".pdf", StringComparison.OrdinalIgnoreCase)).Select(t => t.recentFile).ToList();

            return resultList;
        }

        /// <summary>
        /// Blanks all 20 slots in one write and leaves recentFolder unchanged.
        /// </summary>
        public void ClearRecentFileHistory()
        {
            List<(string key, string recentFile)> rawList = new List<(string key, string recentFile)>();

            for (int i = 1; i <= 20; i++)
            {
                rawList.Add(($"recentFile{i}", ""));
            }

            settingsFileHelper.AddUpdateAppSettings(rawList);
        }
    }
}
