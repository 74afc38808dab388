/*
 * Builds, once at construction, both the open-dialog filter for every importable format and a
 * lookup from file extension to the converter kind that handles it. PDF, fixed Word and Excel
 * extension groups, and the image encoders available through System.Drawing are each turned into a
 * semicolon list of patterns. Those lists feed the combined "All Supported Formats" entry, the
 * per-group filter entries and the lookup list.
 */
using BribeNor.Enums;
using BribeNor.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BribeNor.Helpers
{
    public class FileExtensionHelper : IFileExtensionHelper
    {
        /// <summary>
        /// Holds lower-case extensions with a leading dot, each paired with its converter kind. The
        /// .pdf entry is added first, so on a duplicate extension the earlier entry wins in
        /// lookups.
        /// </summary>
        private List<(string, FileConverterKind)> converterForFileExtensionList = new List<(string, FileConverterKind)>();

        public FileExtensionHelper()
        {
            SetAllFiltersString();
        }

        public string AllFilterString { get; set; }

        public string GetAllFiltersString()
        {
            return AllFilterString;
        }

        /// <summary>
        /// Extensions are compared case-insensitively. An unknown extension, or a path with none,
        /// yields the enum's default value rather than an error.
        /// </summary>
        public FileConverterKind GetFileConverterKindForFilePath(string filePath)
        {
            string fileExtension = Path.GetExtension(filePath);

            FileConverterKind fileConverterKind = converterForFileExtensionList.Where(t => t.Item1.ToLower()
            == fileExtension.ToLower()).Select(t => t.Item2).FirstOrDefault();

            return fileConverterKind;
        }

        private void SetAllFiltersString()
        {
            List<(string, string)> availableExtensionForWordList = GetAvailableExtensionForWord();
            List<(string, string)> availableExtensionForExcelList = GetAvailableExtensionForExcel();
            List<(string, string)> availableExtensionForImagesList = GetAvailableExtensionForImages();

            converterForFileExtensionList.Add((".pdf", FileConverterKind.Pdf));

            string chosenExtensionsForWordString = GetOnlyExtensions(availableExtensionForWordList);
            string chosenExtensionsForExcelString = GetOnlyExtensions(availableExtensionForExcelList);
            string chosenExtensionsForImagesString = GetOnlyExtensions(availableExtensionForImagesList);

            CompleteConverterForFileExtensionList(chosenExtensionsForWordString, FileConverterKind.Word);
            CompleteConverterForFileExtensionList(chosenExtensionsForExcelString, FileConverterKind.Excel);
            CompleteConverterForFileExtensionList(chosenExtensionsForImagesString, FileConverterKind.Image);

            // Joins all groups into one pattern list, starting "*.pdf;*.docx;*.doc;...", so a
            // single filter entry accepts every supported file.
            string chosenExtensionsString = "*.pdf;" + chosenExtensionsForWordString + ";"
                + chosenExtensionsForExcelString + ";" + chosenExtensionsForImagesString;

            string filterString = "All Supported Formats|" + chosenExtensionsString;
            filterString += "|PDF Files (*.pdf)|*.pdf";
            filterString += $"|{ConstructFilterString(availableExtensionForWordList)}";
            filterString += $"|{ConstructFilterString(availableExtensionForExcelList)}";
            filterString += $"|{ConstructFilterString(availableExtensionForImagesList)}";

            AllFilterString = filterString;
        }

        /// <summary>
        /// Turns a pattern list such as "*.docx;*.doc" into ".docx" and ".doc" entries for the
        /// given kind; empty pieces are dropped.
        /// </summary>
        private void CompleteConverterForFileExtensionList(string extensions, FileConverterKind fileConverterKind)
        {
            extensions = extensions.ToLower();
            extensions = extensions.Replace("*", string.Empty);

            string[] extensionsArray = extensions.Split(";", StringSplitOptions.RemoveEmptyEntries);

            foreach (string extension in extensionsArray)
            {
                converterForFileExtensionList.Add((extension, fileConverterKind));
            }
        }

        private string GetOnlyExtensions(List<(string, string)> extensionList)
        {
            return string.Join(';', extensionList.Select(t => t.Item2));
        }

        /// <summary>
        /// Each pair becomes "Name (patterns)|patterns|", and the trailing pipe is then trimmed.
        /// One pair therefore gives "Text (*.txt;*.text)|*.txt;*.text".
        /// </summary>
        private string ConstructFilterString(List<(string, string)> availableExtensionList)
        {
            string returnStr = "";

            foreach ((string condenseExtensionsStr, string extensionsStr) in availableExtensionList)
            {
                returnStr += $"{condenseExtensionsStr} ({extensionsStr})|{extensionsStr}" + "|";
            }

            returnStr = returnStr.Remove(returnStr.Length - 1);

            return returnStr;
        }

        private List<(string, string)> GetAvailableExtensionForImages()
        {
            List<(string, string)> availableExtensionList = new List<(string, string)>();

            var imageEncoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            foreach (var encoder in imageEncoders)
            {
                // The description drops the first eight characters of the codec name and swaps
                // "Codec" for "Files"; the encoder's extension list is kept as given.
                string condenseName = encoder.CodecName.Substring(8).Replace("Codec", "Files").Trim();
                availableExtensionList.Add((condenseName, encoder.FilenameExtension));
            }

            return availableExtensionList;
        }
        private List<(string, string)> GetAvailableExtensionForWord()
        {
            // Under this list, .txt, .html and .epub files are also assigned the Word converter
            // kind.
            return new List<(string, string)> {("Microsoft Office Word", "*.docx;*.doc;*.docm;*.rtf"),
                ("OpenDocument", "*.odt;*.fodt"), ("Text", "*.txt;*.text"),
                ("HTML", "*.html;*.mhtml"), ("Open eBook File", "*.epub") };
        }

        private List<(string, string)> GetAvailableExtensionForExcel()
        {
            return new List<(string, string)> {("Microsoft Office Excel", "*.xlsx;*.xls;*.xlsm;*.xlsb") };
        }
    }
}
