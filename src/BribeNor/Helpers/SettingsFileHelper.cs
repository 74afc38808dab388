/*
 * Keeps string settings as two parallel lists of keys and values, stored as XML in one file under
 * the local application data folder. The constructor loads that file if it exists and falls back
 * to empty lists. Each add or update writes the whole file at once. Read and write errors are
 * swallowed, so a damaged file gives empty settings and an unwritable one leaves changes unsaved,
 * without an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using static System.Runtime.InteropServices.RuntimeInformation;

namespace BribeNor.Helpers;

public class SettingsFileHelper : ISettingsFileHelper
{
    public const string UserSettingsFilename = "flexiblepdf.xml";
    public string userSettingsPath = "";

    public SettingsFileHelper()
    {
        // The path is the folder, a separator and the fixed file name.
        userSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
            Path.DirectorySeparatorChar +
            UserSettingsFilename;

        if (File.Exists(userSettingsPath))
        {
            MyInnerSettings = MyInnerSettings.Read(userSettingsPath);
        }
        // Covers both a missing file and a read that gave back null.
        if (MyInnerSettings == null)
        {
            MyInnerSettings = new MyInnerSettings();
            MyInnerSettings.MyKeyList = new List<string>();
            MyInnerSettings.MyValueList = new List<string>();
        }
    }

    public MyInnerSettings MyInnerSettings { get; private set; }
    public void SaveUserSettings()
    {
        MyInnerSettings.Save(userSettingsPath);
    }

    /// <summary>
    /// The value sits at the same index as the key, and key matching is case-sensitive; a missing
    /// key returns (false, "").
    /// </summary>
    public (bool Success, string Value) ReadSetting(string key)
    {
        var keyIndex = MyInnerSettings.MyKeyList.IndexOf(key);
        if (keyIndex > -1)
        {
            return (true, MyInnerSettings.MyValueList[keyIndex]);
        }

        return (false, "");
    }

    /// <summary>
    /// New keys go into both lists together so their indexes stay aligned, while an existing key
    /// only has its value replaced.
    /// </summary>
    public void AddUpdateAppSettings(string key, string value)
    {
        var keyIndex = MyInnerSettings.MyKeyList.IndexOf(key);
        if (keyIndex == -1)
        {
            MyInnerSettings.MyKeyList.Add(key);
            MyInnerSettings.MyValueList.Add(value);
        }
        else
        {
            MyInnerSettings.MyValueList[keyIndex] = value;
        }

        SaveUserSettings();
    }

    /// <summary>
    /// The file is written once after the whole batch. A key repeated in the batch keeps its last
    /// value, since the second entry finds the index added by the first.
    /// </summary>
    public void AddUpdateAppSettings(List<(string Key, string Value)> valueList)
    {
        foreach (var value in valueList)
        {

            var keyIndex = MyInnerSettings.MyKeyList.IndexOf(value.Key);
            if (keyIndex == -1)
            {
                MyInnerSettings.MyKeyList.Add(value.Key);
                MyInnerSettings.MyValueList.Add(value.Value);
            }
            else
            {
                MyInnerSettings.MyValueList[keyIndex] = value.Value;
            }
        }
        SaveUserSettings();
    }
}

/// <summary>
/// Public get/set lists let XmlSerializer write and read them; they must stay the same length.
/// </summary>
public class MyInnerSettings
{
    public List<string> MyKeyList { get; set; }
    public List<string> MyValueList { get; set; }

    /// <summary>
    /// Overwrites the file, and any error is ignored.
    /// </summary>
    public void Save(string filename)
    {
        try
        {
            using (StreamWriter writer = new StreamWriter(filename))
            {
                XmlSerializer xmlserializer = new XmlSerializer(typeof(MyInnerSettings));
                xmlserializer.Serialize(writer, this);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Any exception returns empty lists. A document that does not turn into this type makes the
    /// cast give null, which the constructor replaces.
    /// </summary>
    public static MyInnerSettings Read(string filename)
    {
        try
        {
            using (StreamReader reader = new StreamReader(filename))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(MyInnerSettings));
                return xmlSerializer.Deserialize(reader) as MyInnerSettings;
            }
        }
        catch (Exception)
        {
            MyInnerSettings emptySettings = new MyInnerSettings();
            emptySettings.MyKeyList = new List<string>();
            emptySettings.MyValueList = new List<string>();
            return emptySettings;
        }
    }
}
