/*
 * Lists zoom choices: four fit or actual-size modes, then nine fixed percentages whose
 * DataAnnotations Display names give their label text.
 */
using System.ComponentModel.DataAnnotations;

namespace BribeNor.Enums
{
    public enum MyZoomMode
    {
        ActualSize = 0,
        ZoomToPageLevel = 1,
        FitWidth = 2,
        FitVisible = 3,
        /// <summary>
        /// A member's number isn't its percentage, since Percent25 is 4, so convert through the
        /// member or its Display name, not the number.
        /// </summary>
        [Display(Name = "25 %")]
        Percent25 = 4,
        [Display(Name = "50 %")]
        Percent50 = 5,
        [Display(Name = "75 %")]
        Percent75 = 6,
        [Display(Name = "100 %")]
        Percent100 = 7,
        [Display(Name = "125 %")]
        Percent125 = 8,
        [Display(Name = "150 %")]
        Percent150 = 9,
        [Display(Name = "200 %")]
        Percent200 = 10,
        [Display(Name = "400 %")]
        Percent400 = 11,
        [Display(Name = "500 %")]
        Percent500 = 12
    }
}
