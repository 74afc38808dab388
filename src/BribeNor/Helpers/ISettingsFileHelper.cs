/*
 * Contract for reading and writing application settings by key and for saving user settings.
 */
using System.Collections.Generic;

namespace BribeNor.Helpers
{
    public interface ISettingsFileHelper {
        MyInnerSettings MyInnerSettings { get; }
        (bool Success, string Value) ReadSetting(string key);

        void AddUpdateAppSettings(string key, string value);

        /// <summary>
        /// This overload writes several key/value pairs in one call.
        /// </summary>
        void AddUpdateAppSettings(List<(string Key, string Value)> valueList);

        void SaveUserSettings();
    }
}
