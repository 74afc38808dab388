/*
 * Declares a combined filter string and the mapping of a file path to a converter kind.
 */
using BribeNor.Enums;

namespace BribeNor.Helpers
{
    public interface IFileExtensionHelper
    {
        string GetAllFiltersString();
        FileConverterKind GetFileConverterKindForFilePath(string filePath);
    }
}
