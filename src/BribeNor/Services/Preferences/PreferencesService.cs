/*
 * Builds the viewer's general preferences from saved settings. The defaults are the operating
 * system user name, a one-column layout, fit-to-width zoom and a zoom factor of 1.
 * GetCurrentPreferences converts these to the application's own enums and overrides them with the
 * UserName, PageLayout and ZoomMode settings, and GetPdfViewerGeneralPreferences converts that
 * result back into viewer types. The two ConvertFrom overloads map layouts and zoom modes between
 * the two sets of types, with fixed percentages carried as a custom zoom factor.
 */
using BribeNor.Enums;
using BribeNor.Extensions;
using BribeNor.Helpers;
using DevExpress.Xpf.DocumentViewer;
using System;

namespace BribeNor.Services.Preferences
{
    public class PreferencesService : IPreferencesService
    {
        private ISettingsFileHelper settingsFileHelper;
        public PreferencesService(ISettingsFileHelper settingsFileHelper)
        {
            this.settingsFileHelper = settingsFileHelper;
        }
        /// <summary>
        /// Every conversion starts from these values, so anything not matched later keeps them.
        /// </summary>
        private PdfViewerGeneralPreferences GetDefaultPdfViewerGeneralPreferences()
        {
            string userName = Environment.UserName;
            DevExpress.Pdf.PdfPageLayout pdfPageLayout = DevExpress.Pdf.PdfPageLayout.OneColumn;
            ZoomMode zoomMode = ZoomMode.FitToWidth;
            double zoomFactor = 1;
            return new PdfViewerGeneralPreferences(userName, pdfPageLayout, zoomMode, zoomFactor);
        }
        public PdfViewerGeneralPreferences GetPdfViewerGeneralPreferences()
        {
            // As a round trip, a stored ZoomMode of Percent150 comes back as Custom with factor
            // 1.5, and a PageLayout of TwoPageView comes back as TwoPageLeft.
            var currentPreferences = GetCurrentPreferences();
            var pdfViewerGeneralPreferences = ConvertFrom(currentPreferences);

            return pdfViewerGeneralPreferences;
        }

        public MyGeneralPreferences GetCurrentPreferences()
        {
            // Converting the defaults gives EnableScrolling and FitWidth with the current user
            // name.
            var currentPreferences = ConvertFrom(GetDefaultPdfViewerGeneralPreferences());
            var setting = settingsFileHelper.ReadSetting("UserName");
            // The layout and zoom settings are read only when a UserName setting exists; without
            // it, every value stays at its default.
            if (setting.Success)
            {
                try
                {
                    currentPreferences.UserName = setting.Value;
                    // These locals start at the values the defaults convert to, so a missing
                    // PageLayout or ZoomMode setting keeps them.
                    MyPageLayout myPageLayout = MyPageLayout.EnableScrolling;
                    MyZoomMode myZoomMode = MyZoomMode.FitWidth;
                    setting = settingsFileHelper.ReadSetting("PageLayout");
                    if (setting.Success)
                    {
                        // Enum.Parse ignores case here, so "twopageview" matches. A name that is
                        // not in the enum throws, while a numeric string is accepted even if no
                        // member has that value.
                        myPageLayout = (MyPageLayout)Enum.Parse(typeof(MyPageLayout), setting.Value, true);
                    }
                    setting = settingsFileHelper.ReadSetting("ZoomMode");
                    if (setting.Success)
                    {
                        myZoomMode = (MyZoomMode)Enum.Parse(typeof(MyZoomMode), setting.Value, true);
                    }
                    // Both values are assigned only after both parses succeed, so an exception
                    // from either one leaves layout and zoom at their defaults while the user name
                    // read above is kept.
                    currentPreferences.MyPageLayout = myPageLayout;
                    currentPreferences.MyZoomMode = myZoomMode;
                }
                catch (Exception ex)
                {
                }
            }

            return currentPreferences;
        }

        /// <summary>
        /// Maps viewer types to the application's enums through independent ifs. Layouts other than
        /// SinglePage, TwoPageLeft and TwoColumnLeft, including OneColumn, become EnableScrolling.
        /// </summary>
        private MyGeneralPreferences ConvertFrom(PdfViewerGeneralPreferences pdfViewerGeneralPreferences)
        {
            var myPreferences = new MyGeneralPreferences();
            myPreferences.UserName = pdfViewerGeneralPreferences.UserName;
            myPreferences.MyPageLayout = MyPageLayout.EnableScrolling;
            // Example: TwoColumnLeft fails the first two tests and ends as TwoPageScrolling.
            if (pdfViewerGeneralPreferences.PdfPageLayout == DevExpress.Pdf.PdfPageLayout.SinglePage)
            {
                myPreferences.MyPageLayout = MyPageLayout.SinglePageView;
            }
            if (pdfViewerGeneralPreferences.PdfPageLayout == DevExpress.Pdf.PdfPageLayout.TwoPageLeft)
            {
                myPreferences.MyPageLayout = MyPageLayout.TwoPageView;
            }
            if (pdfViewerGeneralPreferences.PdfPageLayout == DevExpress.Pdf.PdfPageLayout.TwoColumnLeft)
            {
                myPreferences.MyPageLayout = MyPageLayout.TwoPageScrolling;
            }
            // Zoom modes not tested below, such as FitToWidth, stay FitWidth.
            myPreferences.MyZoomMode = MyZoomMode.FitWidth;
            if (pdfViewerGeneralPreferences.ZoomMode == ZoomMode.ActualSize)
            {
                myPreferences.MyZoomMode = MyZoomMode.ZoomToPageLevel;
            }
            if (pdfViewerGeneralPreferences.ZoomMode == ZoomMode.PageLevel)
            {
                myPreferences.MyZoomMode = MyZoomMode.ZoomToPageLevel;
            }
            if (pdfViewerGeneralPreferences.ZoomMode == ZoomMode.FitToVisible)
            {
                myPreferences.MyZoomMode = MyZoomMode.FitVisible;
            }
            // Custom factors are compared through Equals3DigitPrecision against a fixed set of
            // values; a factor that matches none of them, such as 3, leaves FitWidth.
            if (pdfViewerGeneralPreferences.ZoomMode == ZoomMode.Custom)
            {
                if (pdfViewerGeneralPreferences.ZoomFactor.Equals3DigitPrecision(0.25))
                {
                    myPreferences.MyZoomMode = MyZoomMode.Percent25;
                }
                if (pdfViewerGeneralPreferences.ZoomFactor.Equals3DigitPrecision(0.5))
                {
                    myPreferences.MyZoomMode = MyZoomMode.Percent50;
                }
                if (pdfViewerGeneralPreferences.ZoomFactor.Equals3DigitPrecision(0.75))
                {
                    myPreferences.MyZoomMode = MyZoomMode.Percent75;
                }
                if (pdfViewerGeneralPreferences.ZoomFactor.Equals3DigitPrecision(1))
                {
                    myPreferences.MyZoomMode = MyZoomMode.Percent100;
                }
                if (pdfViewerGeneralPreferences.ZoomFactor.Equals3DigitPrecision(1.25))
                {
                    myPreferences.MyZoomMode = MyZoomMode.Percent125;
                }
                if (pdfViewerGeneralPreferences.ZoomFactor.Equals3DigitPrecision(1.5))
                {
                    myPreferences.MyZoomMode = MyZoomMode.Percent150;
                }
                if (pdfViewerGeneralPreferences.ZoomFactor.Equals3DigitPrecision(2))
                {
                    myPreferences.MyZoomMode = MyZoomMode.Percent200;
                }
                if (pdfViewerGeneralPreferences.ZoomFactor.Equals3DigitPrecision(4))
                {
                    myPreferences.MyZoomMode = MyZoomMode.Percent400;
                }
                if (pdfViewerGeneralPreferences.ZoomFactor.Equals3DigitPrecision(5))
                {
                    myPreferences.MyZoomMode = MyZoomMode.Percent500;
                }
            }
            return myPreferences;
        }

        /// <summary>
        /// Maps the application's enums to viewer types, starting from the defaults. An unmatched
        /// layout keeps OneColumn, an unmatched zoom keeps FitToWidth, and ZoomFactor stays 1
        /// unless a percentage sets it.
        /// </summary>
        private PdfViewerGeneralPreferences ConvertFrom(MyGeneralPreferences myGeneralPreferences)
        {
            var generalPreferences = this.GetDefaultPdfViewerGeneralPreferences();
            generalPreferences.UserName = myGeneralPreferences.UserName;

            if (myGeneralPreferences.MyPageLayout == MyPageLayout.EnableScrolling)
            {
                generalPreferences.PdfPageLayout = DevExpress.Pdf.PdfPageLayout.OneColumn;
            }
            if (myGeneralPreferences.MyPageLayout == MyPageLayout.SinglePageView)
            {
                generalPreferences.PdfPageLayout = DevExpress.Pdf.PdfPageLayout.SinglePage;
            }
            if (myGeneralPreferences.MyPageLayout == MyPageLayout.TwoPageScrolling)
            {
                generalPreferences.PdfPageLayout = DevExpress.Pdf.PdfPageLayout.TwoColumnLeft;
            }
            if (myGeneralPreferences.MyPageLayout == MyPageLayout.TwoPageView)
            {
                generalPreferences.PdfPageLayout = DevExpress.Pdf.PdfPageLayout.TwoPageLeft;
            }

            // The only place that yields ActualSize.
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.ActualSize)
            {
                generalPreferences.ZoomMode = ZoomMode.ActualSize;
            }
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.FitVisible)
            {
                generalPreferences.ZoomMode = ZoomMode.FitToVisible;
            }
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.FitWidth)
            {
                generalPreferences.ZoomMode = ZoomMode.FitToWidth;
            }
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.ZoomToPageLevel)
            {
                generalPreferences.ZoomMode = ZoomMode.PageLevel;
            }
            // Each percentage becomes a Custom zoom with the matching factor; for example,
            // Percent25 gives 0.25 and Percent500 gives 5.0.
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.Percent25)
            {
                generalPreferences.ZoomMode = ZoomMode.Custom;
                generalPreferences.ZoomFactor = 0.25;
            }
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.Percent50)
            {
                generalPreferences.ZoomMode = ZoomMode.Custom;
                generalPreferences.ZoomFactor = 0.50;
            }
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.Percent75)
            {
                generalPreferences.ZoomMode = ZoomMode.Custom;
                generalPreferences.ZoomFactor = 0.75;
            }
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.Percent100)
            {
                generalPreferences.ZoomMode = ZoomMode.Custom;
                generalPreferences.ZoomFactor = 1.0;
            }
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.Percent125)
            {
                generalPreferences.ZoomMode = ZoomMode.Custom;
                generalPreferences.ZoomFactor = 1.25;
            }
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.Percent150)
            {
                generalPreferences.ZoomMode = ZoomMode.Custom;
                generalPreferences.ZoomFactor = 1.5;
            }
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.Percent200)
            {
                generalPreferences.ZoomMode = ZoomMode.Custom;
                generalPreferences.ZoomFactor = 2.0;
            }
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.Percent400)
            {
                generalPreferences.ZoomMode = ZoomMode.Custom;
                generalPreferences.ZoomFactor = 4.0;
            }
            if (myGeneralPreferences.MyZoomMode == MyZoomMode.Percent500)
            {
                generalPreferences.ZoomMode = ZoomMode.Custom;
                generalPreferences.ZoomFactor = 5.0;
            }
            return generalPreferences;
        }
    }
}
