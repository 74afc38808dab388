/*
 * Names a none value plus four source kinds: PDF, Word, Excel and image.
 */
namespace BribeNor.Enums
{
    public enum FileConverterKind
    {
        None = 0,
        Pdf = 1,
        Word = 2,
        Excel = 3,
        Image = 4
    }
}
