/*
 * Contract with one operation that passes a bool save flag to the current tab service.
 */
namespace BribeNor.Services
{
    public interface IMyTabViewViewerViewModel
    {
        void SetToSaveInCurrentTabService(bool toSave);
    }
}
