/*
 * Holds the header line of a profile file: a ';'-separated list of version, name, units, height,
 * birth date and sex, where any ';' inside the name is written as "$separator$". FromString and
 * ToString read and write the same field order.
 */
using System;

namespace MyWeight
{
    public class ProfileHeaderItem
    {
        /// <summary>
        /// FromString overwrites this value, so a profile read from a file keeps its version text
        /// when it is written again.
        /// </summary>
        private string Version = "ver" + Settings.ApplicationVersionNumber;
        public string Name = "";
        public EUnits Units = EUnits.Metric;
        public float Height = 0;
        public DateTime BirthDay = new DateTime(1980, 1, 1);
        public bool SexFemale = true;
        public string FileName = "";

        private const string SeparatorReplacement = "$separator$";

        public ProfileHeaderItem()
        {
        }
        /// <summary>
        /// Copies every field except Version.
        /// </summary>
        public void SetValues(ProfileHeaderItem phi)
        {
            Name = phi.Name;
            Units = phi.Units;
            Height = phi.Height;
            BirthDay = phi.BirthDay;
            SexFemale = phi.SexFemale;
            FileName = phi.FileName;
        }
        public void FromString(string text)
        {
            // Fields are taken by position; with fewer fields the rest keep their current values,
            // and extra fields are ignored.
            string[] arr = text.Split(';');
            for (int i = 0; i < arr.Length; i++)
            {
                switch (i)
                {
                    case 0: Version = arr[i]; break;
                    case 1: Name = arr[i].Replace(SeparatorReplacement, ";"); break;
                    // Any value other than "M" is read as Imperial; likewise, in case 5 anything
                    // other than "F" sets SexFemale to false.
                    case 2: Units = arr[i] == "M"? EUnits.Metric : EUnits.Imperial; break;
                    case 3: Height = float.Parse(SynelixTools.Tools.SetCorrectDecimalSeparator(arr[i])); break;
                    // The date is taken from fixed positions as yyyy-MM-dd, so "1980-01-01" gives
                    // year 1980, month 1 and day 1.
                    case 4: BirthDay = new DateTime(int.Parse(arr[i].Substring(0, 4)),
                                                    int.Parse(arr[i].Substring(5, 2)),
                                                    int.Parse(arr[i].Substring(8, 2)));
                        break;
                    case 5: SexFemale = arr[i] == "F"; break;
                }
            }
        }
        public override string ToString()
        {
            // The height is written with one decimal, so 172.46 becomes 172.5, and the date as
            // yyyy-MM-dd.
            return string.Format("{0};{1};{2};{3};{4};{5}",
                Version,
                Name.Replace(";", SeparatorReplacement),
                Units == EUnits.Metric ? "M" : "I",
                SynelixTools.Tools.SetFullstopDecimalSeparator(Height.ToString("0.0")),
                BirthDay.ToString("yyyy-MM-dd"),
                SexFemale ? "F" : "M"
                );
        }
    }
}
