/*
 * Tells a PDF tied to a file path apart from one held only in memory.
 */
namespace BribeNor.Enums
{
    public enum MyPdfType
    {
        WithPath = 0,
        OnlyInMemory = 1
    }
}
