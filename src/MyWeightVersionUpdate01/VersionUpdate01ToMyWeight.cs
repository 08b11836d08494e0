/*
 * Converts weight data kept in the 1.x format into current MyWeight data files.
 * Conversion.ConvertData walks the old profile sections of the settings INI file, and CSVFile
 * reads each profile's weight file line by line. WeightRecordItem.FromString splits each line
 * through CSVItemCollection into date, height, weight and note. The records are sorted by date
 * with duplicate dates dropped, then copied into a MyWeight DataFile with heights scaled by 100.
 * That file is written and the old one deleted, and the settings end up pointing at the new file
 * of the last-used profile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using SynelixTools;
using MyWeight;
using MyWeight.Properties;

namespace MyWeightVersionUpdate01
{
    /// <summary>
    /// Class holding one record about measured weight - weight and date
    ///</summary>
    public class WeightRecordItem
    {
        public DateTime Date = new DateTime();
        public float Height = 0;
        public float Weight = 0;
        public string Info = "";

        public WeightRecordItem()
        {

        }
        public WeightRecordItem(DateTime date, float height, float weight, string info)
        {
            Date = date;
            Height = height;
            Weight = weight;
            Info = info;
        }
        /// <summary>
        /// Copies every field; string and DateTime are immutable, so the copy shares nothing
        /// mutable with wr.
        /// </summary>
        public WeightRecordItem(WeightRecordItem wr)
        {
            Date = wr.Date;
            Height = wr.Height;
            Weight = wr.Weight;
            Info = wr.Info;
        }

        /// <summary>
        /// Parses one line of the form date,height,weight,"info". The date is read by fixed
        /// positions: year from characters 0-3, month from 5-6 and day from 8-9, so any single
        /// separator character works between them. Any malformed field throws, and ReadData catches
        /// that to skip the line.
        /// </summary>
        public void FromString(string str)
        {
            CSVItemCollection collItems = new CSVItemCollection(str);

            string item = collItems.NextItem;
            Date = new DateTime(int.Parse(item.Substring(0, 4)), int.Parse(item.Substring(5, 2)), int.Parse(item.Substring(8, 2)));

            // An empty field makes item[0] throw, so a missing height or weight rejects the whole
            // line.
            item = collItems.NextItem;
            if (item[0] == '\"') item = item.Substring(1, item.Length - 2);
            item = Tools.SetCorrectDecimalSeparator(item);
            Height = float.Parse(item);

            item = collItems.NextItem;
            if (item[0] == '\"') item = item.Substring(1, item.Length - 2);
            item = Tools.SetCorrectDecimalSeparator(item);
            Weight = float.Parse(item);

            // The note must be quoted: its first and last characters are dropped and doubled
            // quotes inside become single quotes.
            item = collItems.NextItem;
            item = item.Substring(1, item.Length - 2);
            item = item.Replace("\"\"", "\"");
            Info = item;
        }
    }


    /// <summary>
    /// Class providing some basic operation wit csv files
    ///</summary>
    public class CSVFile
    {
        private string FullFileName = "";

        public CSVFile(string fileName)
        {
            // read from same directory as exe file
            FullFileName = Settings.ApplicationPath + fileName;
        }

        /// <summary>
        /// Ascending date comparison for List.Sort; whole DateTime values are compared, so time of
        /// day counts as well.
        /// </summary>
        private static int CompareByDates(WeightRecordItem x, WeightRecordItem y)
        {
            if (x.Date == y.Date) return 0;
            if (x.Date > y.Date) return 1;
            return -1;
        }

        /// <summary>
        /// After sorting, equal dates sit side by side, so one pass removes each record whose date
        /// matches its predecessor. Decrementing index after RemoveAt compares the next record with
        /// the same kept one, so a run of three or more collapses to one. List.Sort is not stable,
        /// so which record of a run survives does not follow file order.
        /// </summary>
        private void RemoveDuplicates(List<WeightRecordItem> listData)
        {
            listData.Sort(CompareByDates);
            for (int index = 1; index < listData.Count; index++)
            {
                if (listData[index - 1].Date == listData[index].Date)
                {
                    listData.RemoveAt(index);
                    index--;
                }
            }
        }

        /// <summary>
        /// Actual reading of data
        /// </summary>
        public List<WeightRecordItem> ReadData()
        {
            List<WeightRecordItem> listWeightRecord = null;
            WeightRecordItem wr = null;

            // Declared outside the try so the catch can close the reader if reading fails.
            StreamReader sr = null;
            try
            {
                // A missing file gives an empty list. A line that fails to parse is skipped, so the
                // records after it are still read.
                listWeightRecord = new List<WeightRecordItem>();

                string line = "";
                if (File.Exists(FullFileName))
                {
                    sr = File.OpenText(FullFileName);
                    while ((line = sr.ReadLine()) != null)
                    {
                        wr = new WeightRecordItem();
                        try { wr.FromString(line); }
                        catch (Exception) { continue; }

                        // Records dated after today are dropped.
                        if (wr.Date <= DateTime.Now.Date) listWeightRecord.Add(wr);
                    }
                    sr.Close();

                    RemoveDuplicates(listWeightRecord);
                }
            }
            catch (Exception)
            {
                // If reading fails partway, the records read so far are returned, unsorted and
                // with duplicates kept.
                if (sr != null) sr.Close();
            }
            return listWeightRecord;
        }
    }

    /// <summary>
    /// Class for holding csv file items
    ///</summary>
    public class CSVItemCollection
    {
        private string _Collection = "";
        private char _Separator = ',';

        /// <summary>
        /// _Idx1 is the start of the current field and _Idx2 the delimiter after it; -1 in _Idx1
        /// means no field has been read yet.
        /// </summary>
        private int _Idx1 = -1;
        private int _Idx2 = -1;

        public CSVItemCollection(string collection)
        {
            _Collection = collection;

            _Idx1 = -1;
            _Idx2 = -1;
        }

        /// <summary>
        /// Each read advances to the next field and returns it with any surrounding quotes kept.
        /// Past the last field it returns an empty string, as it also does for an empty field or an
        /// empty line. For a,"b,c",d three reads give a, "b,c" and d.
        /// </summary>
        public string NextItem
        {
            get
            {
                if (_Collection.Length == 0) return "";
                if (_Idx1 == -1)
                {
                    _Idx1 = 0;
                    _Idx2 = FindNextDelimiter(0);
                }
                else
                {
                    _Idx1 = _Idx2 + 1;
                    _Idx2 = FindNextDelimiter(_Idx1);
                }

                // With no delimiter left, the field runs to the end of the string.
                if (_Idx2 == -1) _Idx2 = _Collection.Length;
                if (_Idx2 > _Idx1)
                    return _Collection.Substring(_Idx1, _Idx2 - _Idx1);
                else
                    return "";
            }
        }

        /// <summary>
        /// Scans from index for the next separator that lies outside quotes, returning -1 if there
        /// is none. Each quote toggles the state, so an escaped doubled quote toggles twice and
        /// leaves it unchanged.
        /// </summary>
        public int FindNextDelimiter(int index)
        {
            bool insideQuotes = false;
            int ind = index;
            while (ind < _Collection.Length)
            {
                if (_Collection[ind] == _Separator)
                {
                    if (!insideQuotes) return ind;
                }
                else if (_Collection[ind] == '\"')
                {
                    insideQuotes = !insideQuotes;
                }

                ind++;
            }
            return -1;
        }
    }


    /// <summary>
    /// This class converts all data from different profiles from version 1.x into
    /// new format expected by newer version of program
    ///</summary>
    public class Conversion
    {
        public Conversion()
        {

        }

        /// <summary>
        /// Read all data from version MyWeight.dat (old version) and convert it into new format. 
        /// All changes will be made in current directory
        ///</summary>
        public static void ConvertData()
        {
            bool converted = false;

            if (!File.Exists(Settings.ApplicationPath + Settings.SettingsFileName)) return;

            IniFile ifile = new IniFile(Settings.ApplicationPath + Settings.SettingsFileName);

            // if no old profile exists, there is nothing to convert - break
            if (ifile.IniReadValue("Profile01", "FileName").Length == 0) return;

            // read last profile for usage
            string profileName = ifile.IniReadValue("Settings", "LastProfile");
            string lastFilename = "";
            // Old profiles live in sections Profile01 through Profile10; sections with an empty
            // FileName are skipped, so gaps in the numbering are allowed.
            for (int index = 1; index <= 10; index++)
            {
                string section = string.Format("Profile{0:00}", index);
                string fileName = ifile.IniReadValue(section, "FileName");

                if (fileName.Length > 0)
                {
                    string newName = ProfileItemCollection.GetFreeFileName();
                    DataFile df = new DataFile(newName);

                    df.Profile.FileName = newName;
                    df.Profile.Name = ifile.IniReadValue(section, "Name");
                    // If several profiles share the last-used name, the later one wins; if none
                    // matches, lastFilename stays empty, and that empty name is what gets written
                    // to the settings.
                    if (df.Profile.Name == profileName) lastFilename = newName;

                    // Heights are multiplied by 100, so a stored 1.75 becomes 175, the centimetre
                    // scale that CalculateBMI uses for metric units.
                    df.Profile.Height = float.Parse(Tools.SetCorrectDecimalSeparator(ifile.IniReadValue(section, "Height")));
                    df.Profile.Height = df.Profile.Height * 100.0f;

                    // this parameters are not stored anywhere
                    df.Profile.BirthDay = DateTime.Now.Date.AddYears(-25);
                    // Every converted profile gets the same defaults: a birthday 25 years before
                    // today, female and metric.
                    df.Profile.SexFemale = true;
                    df.Profile.Units = EUnits.Metric;

                    // Read weight in kg
                    CSVFile csvf = new CSVFile(fileName);
                    List<WeightRecordItem> listMeas = csvf.ReadData();
                    foreach (WeightRecordItem wmeas in listMeas)
                    {
                        MyWeight.WeightRecordItem wri = new MyWeight.WeightRecordItem();
                        wri.Date = wmeas.Date;
                        wri.Height = wmeas.Height * 100.0f;
                        wri.Weight = wmeas.Weight;
                        wri.Info = wmeas.Info;
                        wri.Units = EUnits.Metric;
                        df.Records.Add(wri);
                    }
                    // The old file is deleted only after WriteFile returns, so an exception from
                    // writing leaves it in place.
                    df.WriteFile();
                    File.Delete(Settings.ApplicationPath + fileName);

                    converted = true;
                }
            }

            // Settings are reloaded from disk and written back, so LastProfileFileName points at
            // the new file of the last-used profile.
            Settings settings = new Settings();
            settings.ReadSettings();
            settings.LastProfileFileName = lastFilename;
            settings.WriteSettings();

            if (converted) MessageBox.Show(Resources.VersionUpdateChangeDone, Resources.GeneralWarningCaption);
        }
    }

}
