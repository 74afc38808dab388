using System.Collections.Generic;

namespace BribeNor.Helpers
{
    public interface ISettingsFileHelper {
        (bool success, string result) ReadSetting(string key);

        void AddUpdateAppSettings(string key, string value);

        /// <summary>
        /// Adds or updates several name and value pairs in one call.
        /// </summary>
        void AddUpdateAppSettings(List<(string name, string value)> valueList);
    }
}
