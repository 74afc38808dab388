/*
 * Contract giving read access to the current general preferences and the PDF viewer preferences.
 */
using BribeNor.Helpers;

namespace BribeNor.Services.Preferences
{
    public interface IPreferencesService
    {
        MyGeneralPreferences GetCurrentPreferences();
        PdfViewerGeneralPreferences GetPdfViewerGeneralPreferences();   
    }
}
