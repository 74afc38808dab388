/*
 * Names four page-layout choices, numbered 0 to 3, from single-page view to two-page scrolling.
 */
namespace BribeNor.Enums
{
    public enum MyPageLayout
    {
        SinglePageView = 0,
        EnableScrolling = 1,
        TwoPageView = 2,
        TwoPageScrolling = 3,
    }

}
