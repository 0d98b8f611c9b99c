/*
 * Wraps a Settings object holding the device id, last event id and per-language A/B test values,
 * together with an application strategy object. Init runs once. It creates the strategy from the
 * type named by the APP_STRATEGY environment variable, or a fixed default type name when that is
 * unset, then LoadSettings starts from a fresh Settings.
 */
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using System;
using Braredex.Localization;

public class SettingsWrapper
{
    Settings settings;
    IApplicationStrategy applicationKind;

    bool inited;

    /// <summary>
    /// Set to true by Player.GenerateNewId when it reuses an existing device id.
    /// </summary>
    public bool hasPreviousFile = false;

    public Settings Settings
    {
        get { return settings; }
    }

    public IApplicationStrategy App
    {
        get { return applicationKind; }
    }

    #region ApiSettings
    public string DeviceId
    {
        get { return settings.deviceId; }
        set
        {
            // The setter creates Settings when none exists, so it works before Init; the getter
            // and the other members need settings already set.
            if (settings == null) settings = new Settings();
            settings.deviceId = value;
            SaveSettings();
        }
    }

    public string LastEventId
    {
        get { return settings.lastEventId; }
        set
        {
            settings.lastEventId = value;
            SaveSettings();
        }
    }

    public Dictionary<string, string> ABTestForLanguage(Localization.Language language)
    {
        // A missing language and a null entry both return a new empty dictionary that is not
        // stored.
        if (settings.localizedABTests.ContainsKey(language))
            return settings.localizedABTests[language] ?? new Dictionary<string, string>();
        else
            return new Dictionary<string, string>();
    }

    public void SetABTestForLanguage(Localization.Language language, Dictionary<string, string> abTests)
    {
        // Replaces the whole map for the language instead of merging keys.
        settings.localizedABTests[language] = abTests;
        SaveSettings();
    }


    #endregion

    public void Init()
    {
        if (inited) return;

        // The named type must implement IApplicationStrategy and have a parameterless constructor,
        // or the creation or the cast throws.
        applicationKind = (IApplicationStrategy)Activator.CreateInstance(Type.GetType(Environment.GetEnvironmentVariable("APP_STRATEGY") ?? "WeldanoTensOnes"));

        LoadSettings();
        // Set only after both steps succeed, so a failed Init runs again on the next call.
        inited = true;
    }

    #region Save/Load

    public void SaveSettings()
    {
    }

    public void LoadSettings()
    {
        settings = new Settings();
    }
    #endregion

    /// <summary>
    /// Writes the ids and then every language followed by its tab-indented key = value pairs.
    /// </summary>
    internal void Log()
    {
        Debug.Log("DeviceId " + GameModel.SettingsWrapper.DeviceId);
        Debug.Log("LastEventId " + GameModel.SettingsWrapper.LastEventId);

        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("ABTests:\n");
        foreach (var KVP in settings.localizedABTests)
        {
            sb.AppendFormat("{0}\n", KVP.Key);
            foreach (var KVP2 in KVP.Value)
            {
                sb.AppendFormat("\t{0} = {1}\n", KVP2.Key, KVP2.Value);
            }
        }

        Debug.Log(sb.ToString());
    }
}
[Serializable]
public class Settings
{
    public string deviceId = String.Empty;
    public string lastEventId = String.Empty;
    public Dictionary<Localization.Language, Dictionary<string, string>> localizedABTests = new Dictionary<Localization.Language, Dictionary<string, string>>();
}
