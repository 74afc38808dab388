/*
 * Names two view states, viewer and organizer, numbered 0 and 1.
 */
namespace BribeNor.Enums
{
    public enum MyTabCurrentView
    {
        Viewer = 0,
        Organizer = 1
    }
}
