/*
 * Holds one user profile file in memory: the first line is parsed into a ProfileHeaderItem and
 * each later line into a WeightRecordItem, with the path built as Settings.ApplicationPath plus
 * the name given to the constructor. ReadFile fills both from disk, callers then find, change or
 * delete records by date, and WriteFile stores everything back through a temporary file. ReadFile
 * and WriteFile both call RemoveDuplicates, so after either one the list is in ascending date
 * order with at most one record per date. Dates are compared with exact DateTime equality, so the
 * time part counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SynelixTools;

namespace MyWeight
{
    /// <summary>
    /// Obiekt 'DataFile' zawiera w sobie dane pliku profilu uzytkownika.
    /// </summary>
    public class DataFile
    {
        /// <summary>
        /// Sciezka do pliku profilu.
        /// </summary>
        private string _FileName = "";
        /// <summary>
        /// Profil.
        /// </summary>
        private ProfileHeaderItem _Profile = new ProfileHeaderItem();
        /// <summary>
        /// Rekordy zawierajace wage uzytkownika.
        /// </summary>
        private List<WeightRecordItem> _Records = new List<WeightRecordItem>();
        //--------------------------------------------------------------------
        public DataFile(string fileName)
        {
            // The name is only stored here; it is appended directly to Settings.ApplicationPath
            // each time the file is opened, so it must carry any needed separator itself.
            _FileName = fileName;            
        }
        //--------------------------------------------------------------------
        public ProfileHeaderItem Profile
        {
            get { return _Profile; }
        }
        //--------------------------------------------------------------------
        public List<WeightRecordItem> Records
        {
            get { return _Records; }
        }
        //--------------------------------------------------------------------
        public WeightRecordItem LastRecord
        {
            get
            {
                // This is the last list element, which is the latest date only while the list is
                // sorted, for example after ReadFile, WriteFile, RemoveDuplicates or SortRecords.
                if (_Records.Count > 0) return _Records[_Records.Count - 1];
                return null;
            }
        }
        //--------------------------------------------------------------------
        public void ProfileFollowsLastRecord()
        {
            // The profile takes height and units from LastRecord. With no records the profile
            // values stay as they are.
            if (LastRecord == null) return;
            _Profile.Height = LastRecord.Height;
            _Profile.Units = LastRecord.Units;
        }
        //--------------------------------------------------------------------
        public WeightRecordItem FindRecordByDate(DateTime date)
        {
            // Returns the first record whose Date equals the argument exactly, or null when there
            // is none.
            for (int i = 0; i < _Records.Count; i++)
                if (_Records[i].Date == date) return _Records[i];
            return null;
        }
        //--------------------------------------------------------------------
        public void UpdateRecordByDate(DateTime date, WeightRecordItem wr)
        {
            // Every record with a matching date gets the values of wr copied into it; when none
            // matches, nothing is added.
            foreach(WeightRecordItem r in _Records)
                if (r.Date == date) r.SetRecord(wr);
        }
        //--------------------------------------------------------------------
        public void DeleteRecordByDate(DateTime date)
        {
            // Removes every record with the date. Stepping i back rechecks the slot that moved
            // down, so for dates [A, A, B], deleting A removes index 0 twice and keeps B.
            for (int i = 0; i < _Records.Count; i++)
                if (_Records[i].Date == date)
                {
                    _Records.RemoveAt(i);
                    i--;
                }
        }
        //--------------------------------------------------------------------
        /// <summary>
        /// Z pliku jest czytana tylko komórka nagłówka.
        /// </summary>
        public ProfileHeaderItem ReadProfileHeaderOnly()
        {
            ProfileHeaderItem phi = null;
            StreamReader sr = null;
            try
            {
                // The record list is cleared even though no records are read here.
                _Records.Clear();
                string s = "";
                if (File.Exists(Settings.ApplicationPath + _FileName))
                {
                    sr = File.OpenText(Settings.ApplicationPath + _FileName);
                    s = sr.ReadLine();
                    // The header goes both into this object's profile and into a separate copy
                    // that carries the file name for the caller.
                    _Profile.FromString(s);
                    phi = new ProfileHeaderItem();
                    phi.FromString(s);
                    phi.FileName = _FileName;
                    sr.Close();
                    return phi;
                }
            }
            catch (Exception)
            {
                // A missing file, an empty first line (ReadLine gives null and the parse throws)
                // or a bad header all end with null.
                if (sr != null) sr.Close();
            }
            return null;
        }
        //--------------------------------------------------------------------
        public void ReadFile()
        {
            WeightRecordItem wr = null;
            StreamReader sr = null;
            try
            {
                // The list is cleared before the file is opened, so a missing file or a header
                // that fails to parse leaves it empty.
                _Records.Clear();
                string s = "";
                if (File.Exists(Settings.ApplicationPath + _FileName))
                {
                    sr = File.OpenText(Settings.ApplicationPath + _FileName);
                    s = sr.ReadLine();
                    _Profile.FromString(s);
                    _Profile.FileName = _FileName;
                    while ((s = sr.ReadLine()) != null)
                    {
                        wr = new WeightRecordItem();
                        // A line that does not parse is skipped, so the records after it are kept.
                        try { wr.FromString(s); }
                        catch (Exception) { continue; }
                        // Records dated after today are dropped while reading.
                        if (wr.Date <= DateTime.Now.Date) _Records.Add(wr);
                    } 
                    sr.Close();

                    // List.Sort is not stable, so when two lines share a date, which one survives
                    // does not depend on their order in the file.
                    RemoveDuplicates();
                }
            }
            catch (Exception)
            {
                if (sr != null) sr.Close();
            }
        }
        //--------------------------------------------------------------------
        public void WriteFile()
        {
            StreamWriter sw = null;
            string path = Settings.ApplicationPath + _FileName;
            try
            {
                // The file is written to a temporary one that replaces it only once whole, so a
                // failed write leaves the old file as it was. Errors are passed on to the caller.
                RemoveDuplicates();
                sw = File.CreateText(path + ".tmp");
                sw.WriteLine(_Profile.ToString());
                foreach (WeightRecordItem ri in _Records)
                    sw.WriteLine(ri.ToString());
                sw.Close();
                // File.Move throws when the target exists, so the old file is deleted first;
                // deleting a file that does not exist does not throw.
                File.Delete(path);
                File.Move(path + ".tmp", path);
            }
            catch (Exception)
            {
                if (sw != null) sw.Close();
                throw;
            }
        }
        //--------------------------------------------------------------------
        public void RemoveDuplicates()
        {
            // After sorting, equal dates sit next to each other, so each record is compared only
            // with the one before it. For dates [5, 3, 5] the sort gives [3, 5, 5], and the second
            // 5 is removed.
            _Records.Sort(CompareByDates);
            for (int i = 1; i < _Records.Count; i++)
                if (_Records[i - 1].Date == _Records[i].Date)
                {
                    _Records.RemoveAt(i);
                    i--;
                }
        }
        //--------------------------------------------------------------------
        public void SortRecords()
        {
            _Records.Sort(CompareByDates);
        }
        //--------------------------------------------------------------------
        private static int CompareByDates(WeightRecordItem x, WeightRecordItem y)
        {
            // Orders records by ascending date; equal dates give 0.
            if (x.Date == y.Date) return 0;
            if (x.Date > y.Date) return 1;
            return -1;
        }
    }
}
