/*
 * Names the two rotation directions, left as 0 and right as 1.
 */
namespace BribeNor.Enums
{
    public enum RotatePage
    {
        Left = 0,
        Right = 1
    }
}
