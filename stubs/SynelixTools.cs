// Replacement for the SynelixTools library, which cannot be had here: the INI file, CSV file
// and conversion helpers that MyWeight calls, written from their callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SynelixTools
{
  /// <summary>
  /// An INI file of [section] headers and key=value lines. Names are matched without regard to case.
  /// </summary>
  public class IniFile
  {
    private string _Path;

    public IniFile(string path)
    {
      _Path = path;
    }

    public string IniReadValue(string section, string key)
    {
      if (!File.Exists(_Path)) return "";
      string current = null;
      foreach (string raw in File.ReadAllLines(_Path))
      {
        string line = raw.Trim();
        if (line.StartsWith("[") && line.EndsWith("]")) current = line.Substring(1, line.Length - 2).Trim();
        else if (current != null && string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
        {
          int p = line.IndexOf('=');
          if (p > 0 && string.Equals(line.Substring(0, p).Trim(), key, StringComparison.OrdinalIgnoreCase))
            return line.Substring(p + 1).Trim();
        }
      }
      return "";
    }

    public void IniWriteValue(string section, string key, string value)
    {
      List<string> lines = new List<string>(File.Exists(_Path) ? File.ReadAllLines(_Path) : new string[0]);
      string current = null;
      int sectionEnd = -1;
      for (int i = 0; i < lines.Count; i++)
      {
        string line = lines[i].Trim();
        if (line.StartsWith("[") && line.EndsWith("]"))
        {
          current = line.Substring(1, line.Length - 2).Trim();
          if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase)) sectionEnd = i + 1;
        }
        else if (current != null && string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
        {
          int p = line.IndexOf('=');
          if (p > 0 && string.Equals(line.Substring(0, p).Trim(), key, StringComparison.OrdinalIgnoreCase))
          {
            lines[i] = key + "=" + value;
            File.WriteAllLines(_Path, lines.ToArray());
            return;
          }
          if (line.Length > 0) sectionEnd = i + 1;
        }
      }
      if (sectionEnd < 0)
      {
        lines.Add("[" + section + "]");
        sectionEnd = lines.Count;
      }
      lines.Insert(sectionEnd, key + "=" + value);
      File.WriteAllLines(_Path, lines.ToArray());
    }
  }

  /// <summary>
  /// A CSV file: one string[] per line, fields separated by commas. A field in double quotes may
  /// hold commas and doubled quotes. Empty lines are skipped.
  /// </summary>
  public class CsvFormat
  {
    public enum EExitCode { OK, NotExistingFile, IOExceptionOccured }

    private string _FileName;
    public List<string[]> Lines = new List<string[]>();

    public CsvFormat(string fileName)
    {
      _FileName = fileName;
    }

    public EExitCode ReadData()
    {
      Lines.Clear();
      if (!File.Exists(_FileName)) return EExitCode.NotExistingFile;
      try
      {
        foreach (string line in File.ReadAllLines(_FileName))
          if (line.Length > 0) Lines.Add(SplitLine(line));
      }
      catch (Exception)
      {
        Lines.Clear();
        return EExitCode.IOExceptionOccured;
      }
      return EExitCode.OK;
    }

    public EExitCode WriteData()
    {
      try
      {
        using (StreamWriter sw = File.CreateText(_FileName))
          foreach (string[] fields in Lines)
          {
            string[] quoted = new string[fields.Length];
            for (int i = 0; i < fields.Length; i++)
              quoted[i] = (fields[i].IndexOfAny(new char[] { ',', '"' }) < 0) ? fields[i] : "\"" + fields[i].Replace("\"", "\"\"") + "\"";
            sw.WriteLine(string.Join(",", quoted));
          }
      }
      catch (Exception)
      {
        return EExitCode.IOExceptionOccured;
      }
      return EExitCode.OK;
    }

    private static string[] SplitLine(string line)
    {
      List<string> fields = new List<string>();
      StringBuilder sb = new StringBuilder();
      bool quoted = false;
      for (int i = 0; i < line.Length; i++)
      {
        char c = line[i];
        if (quoted)
        {
          if (c != '"') sb.Append(c);
          else if (i + 1 < line.Length && line[i + 1] == '"') sb.Append(line[++i]);
          else quoted = false;
        }
        else if (c == '"') quoted = true;
        else if (c == ',')
        {
          fields.Add(sb.ToString());
          sb.Length = 0;
        }
        else sb.Append(c);
      }
      fields.Add(sb.ToString());
      return fields.ToArray();
    }
  }

  /// <summary>
  /// Numbers are stored with a full stop; these swap it with the current culture's separator, and
  /// convert between the metric and imperial units.
  /// </summary>
  public class Tools
  {
    private static string Separator { get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; } }

    public static string SetCorrectDecimalSeparator(string text)
    {
      return text.Replace(".", Separator);
    }

    public static string SetFullstopDecimalSeparator(string text)
    {
      return text.Replace(Separator, ".");
    }

    public static double KilogramsToPounds(double kg) { return kg / 0.45359237; }
    public static double PoundsToKilograms(double lb) { return lb * 0.45359237; }
    public static double CentimetersToInches(double cm) { return cm / 2.54; }
    public static double InchesToCentimeters(double inches) { return inches * 2.54; }

    /// <summary>
    /// Whole months from birth to date, plus the part of the month begun, so 2 years and half a
    /// month give about 24.5.
    /// </summary>
    public static float AgeInMonths(DateTime birthDay, DateTime date)
    {
      int months = (date.Year - birthDay.Year) * 12 + date.Month - birthDay.Month;
      if (birthDay.AddMonths(months) > date) months--;
      DateTime from = birthDay.AddMonths(months);
      double monthDays = (birthDay.AddMonths(months + 1) - from).TotalDays;
      return (float)(months + (date - from).TotalDays / monthDays);
    }
  }
}
