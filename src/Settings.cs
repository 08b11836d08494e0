/*
 * Holds the application's settings: three values stored in an INI file in the application folder,
 * plus static helpers for unit labels, weight and height limits, the application folder and
 * version strings. ReadSettings and WriteSettings both find the file through ApplicationPath.
 * ApplicationPath reads the folder from the registry and creates the key with an empty value if it
 * is missing. The limits are kept in kilograms and centimetres and converted on request for
 * imperial units.
 */
using System;
using System.IO;
using Microsoft.Win32;
using SynelixTools;

namespace MyWeight
{
  public class Settings
  {
    #region variables
    public const string _EmailAddress = "support@myweight.example";
    public const string _WebsiteAddress = "www.myweight.example";
    public const string _VersionDestination = "Pocket PC";
    //#################################################################################
    private const string MainSettingsSection = "Settings";
    /// <summary>
    /// Both ranges span 1 to 300 in metric units. The imperial bounds are derived from these on
    /// every call, not stored.
    /// </summary>
    private static float _WeightMinKg = 1.0f;
    private static float _WeightMaxKg = 300.0f;
    private static float _HeightMinCm = 1.0f;
    private static float _HeightMaxCm = 300.0f;
    #endregion

    //#################################################################################
    #region construct
    public Settings()
    {

    }
    #endregion

    //#################################################################################
    #region public variables
    public static int MaxProfilesNumber = 50;
    public static string SettingsFileName = "MyWeight.ini";
    #endregion

    //#################################################################################
    #region public variables-non-persistent
    #endregion

    //#################################################################################
    #region public variables-persistent
    public ELanguages Language = ELanguages.English;
    public bool NewResultAtStartup = true;
    public string LastProfileFileName = "";
    /// <summary>
    /// PIC is neither read nor written by ReadSettings or WriteSettings.
    /// </summary>
    public ProfileItemCollection PIC = new ProfileItemCollection();
    #endregion

    //#################################################################################
    #region public functions
    //#################################################################################
    public void ReadSettings()
    {
      // With no settings file, every field keeps its current value.
      if (!File.Exists(ApplicationPath + SettingsFileName)) 
        return;

      IniFile iniF = new IniFile(ApplicationPath + SettingsFileName);
      string strValue = "";

      // lang.
      strValue = iniF.IniReadValue(MainSettingsSection, "Language");
      // An empty or missing key keeps the current value. An unknown language name, matched
      // ignoring case, falls back to English.
      if (strValue.Length > 0)
      {
        try
        {
          Language = (ELanguages)Enum.Parse(typeof(ELanguages), strValue, true);
        }
        catch (Exception)
        {
          Language = ELanguages.English;
        }
      }

      // new result at startup
      strValue = iniF.IniReadValue(MainSettingsSection, "NewResultAtStartup");
      // Boolean.Parse accepts only true or false in any letter case. Other text throws out of
      // ReadSettings, leaving LastProfileFileName unread.
      if (strValue.Length > 0)
        NewResultAtStartup = Boolean.Parse(strValue);

      // path to last accessed profile
      strValue = iniF.IniReadValue(MainSettingsSection, "LastProfileFileName");
      // The path is trimmed both here and when it is written.
      if (strValue.Length > 0)
        LastProfileFileName = strValue.Trim();
    }

    //#################################################################################
    public void WriteSettings()
    {
      // The file is deleted first so that only the three keys written below remain in it.
      if (File.Exists(ApplicationPath + SettingsFileName)) File.Delete(ApplicationPath + SettingsFileName);
      IniFile iniF = new IniFile(ApplicationPath + SettingsFileName);
      string strValue = "";

      // lang.
      strValue = this.Language.ToString();
      iniF.IniWriteValue(MainSettingsSection, "Language", strValue);

      // new result at startup
      strValue = NewResultAtStartup.ToString();
      iniF.IniWriteValue(MainSettingsSection, "NewResultAtStartup", strValue);

      // path to last accessed profile
      strValue = LastProfileFileName.Trim();
      iniF.IniWriteValue(MainSettingsSection, "LastProfileFileName", strValue);
    }

    //#################################################################################
    public static string WeightUnit(EUnits units)
    {
      // Any value other than Metric, including an undefined enum value, gets the imperial label;
      // the same holds for the limit helpers below.
      return (units == EUnits.Metric) ? MyWeight.Properties.Resources.SettingsWeightUnitMetric : MyWeight.Properties.Resources.SettingsWeightUnitImperial;
    }

    //#################################################################################
    public static string HeightUnit(EUnits units)
    {
      return (units == EUnits.Metric) ? MyWeight.Properties.Resources.SettingsHeightUnitMetric : MyWeight.Properties.Resources.SettingsHeightUnitImperial;
    }

    //#################################################################################
    public static float WeightMin(EUnits units)
    {
      // Imperial callers get the kilogram limit converted to pounds through Tools and cast to
      // float.
      return (units == EUnits.Metric) ? Settings._WeightMinKg : (float) Tools.KilogramsToPounds(Settings._WeightMinKg);
    }

    //#################################################################################
    public static float WeightMax(EUnits units)
    {
      return (units == EUnits.Metric) ? Settings._WeightMaxKg : (float) Tools.KilogramsToPounds(Settings._WeightMaxKg);
    }

    //#################################################################################
    public static float HeightMin(EUnits units)
    {
      return (units == EUnits.Metric) ? Settings._HeightMinCm : (float) Tools.CentimetersToInches(Settings._HeightMinCm);
    }

    //#################################################################################
    public static float HeightMax(EUnits units)
    {
      return (units == EUnits.Metric) ? Settings._HeightMaxCm : (float) Tools.CentimetersToInches(Settings._HeightMaxCm);
    }

    //#################################################################################
    public static string ApplicationPath
    {
      // Each read queries the registry again; no value is cached.
      get
      {
        object regDefault = "";
        string regKey = "Software\\Synelix\\MyWeight";
        string regValueName = "Folder";
        string appPath;

        // The folder is the Folder value of the application's key under HKEY_LOCAL_MACHINE.
        RegistryKey path = Registry.LocalMachine.OpenSubKey(regKey);
        if (path != null)
        {
          appPath = (string)path.GetValue(regValueName, regDefault);
          if ((appPath != null) && (appPath.Length > 0))
          {
            // A missing trailing backslash is appended so file names can be joined directly, as
            // ReadSettings does with SettingsFileName. An empty value is returned as it is.
            if (appPath[appPath.Length - 1] != '\\') appPath += "\\";
          }
          path.Close();
          return appPath;
        }
        else
        {
          // When the key is missing it is created with an empty Folder value and an empty string
          // is returned. If creation fails, the empty string is still returned.
          path = Registry.LocalMachine.CreateSubKey(regKey);
          if (path != null)
          {
            path.SetValue(regValueName, regDefault);
            path.Close();
          }
          return (string)regDefault;
        }
      }
    }

    //#################################################################################
    public static string ApplicationVersionNumber
    {
      get
      {
        // Only the major and minor parts are joined with a dot; ApplicationBuildNumber below
        // returns the full version string.
        return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major + "." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor;
      }
    }

    //#################################################################################
    public static string ApplicationBuildNumber
    {
      get
      {
        return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
      }
    }
    #endregion
  }
}
