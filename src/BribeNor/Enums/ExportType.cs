/*
 * Names four export choices, numbered 0 to 3: text, PNG, TIFF and split.
 */
namespace BribeNor.Enums
{
    public enum ExportType
    {
        Text = 0,
        Png = 1,
        Tiff = 2,
        Split = 3
    }

}
