/*
 * Keeps the header and tooltip of one document tab in step with its file. The tab item is set
 * first; each SetHeaderLabel call then rebuilds the displayed name, which GetCurrentFileName
 * returns.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System.IO;

namespace BribeNor.Services
{
    public class MyTabViewModel
    {
        private DXTabItem dxTabItem;
        private string? filePath;
        /// <summary>
        /// Zero until it is first set and kept after that, so later calls cannot renumber an
        /// unsaved tab.
        /// </summary>
        private int pdfWithoutPathNumber;
        private string fileName;

        public void SetTabItem(DXTabItem dxTabItem)
        {
            this.dxTabItem = dxTabItem;
        }

        public void SetHeaderLabel(string? filePath, int pdfWithoutPathNumber, bool toSave)
        {
            fileName = "";

            // With neither a path nor a number, the name is left empty and the tab header is not
            // touched.
            if (string.IsNullOrEmpty(filePath) && pdfWithoutPathNumber == 0)
            {
                return;
            }

            this.filePath = filePath;

            if (this.pdfWithoutPathNumber == 0)
            {
                this.pdfWithoutPathNumber = pdfWithoutPathNumber;
            }

            // Example: no path and number 3 gives "*new file 3"; the path C:\docs\a.pdf gives
            // "*a.pdf" with toSave true and "a.pdf" with toSave false.
            if (string.IsNullOrEmpty(filePath))
            {
                fileName = "*new file " + this.pdfWithoutPathNumber;
            }
            else
            {
                fileName = (toSave ? "*" : "") + Path.GetFileName(filePath);
            }

            // Dereferences the tab item, so SetTabItem must have been called first.
            dxTabItem.Header = fileName;
            dxTabItem.ToolTip = fileName; 
        }

        public string GetCurrentFileName()
        {
            return fileName;
        }
    }
}
