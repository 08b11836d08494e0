/*
 * Holds one weight entry: date, height, weight, unit system and a free-text note. It converts
 * height and weight between unit systems using Tools, and it reads and writes a ';'-separated text
 * line, with the note in quotes.
 */
using System;
using SynelixTools;

namespace MyWeight
{
    /// <summary>
    /// Obiekt 'WeightRecord' zawierający w sobie jeden rekord wagi.
    /// </summary>
    public class WeightRecordItem
    {
        private const string SeparatorReplacement = "$separator$";

        /// <summary>
        /// With the default constructor, Date starts as DateTime.MinValue.
        /// </summary>
        public DateTime Date = new DateTime();
        public float Height = 0;
        public float Weight = 0;
        public EUnits Units = EUnits.Metric;
        public string Info = "";

        /// <summary>
        /// Domyślny (bezparametrowy) konstruktor.
        /// </summary>
        public WeightRecordItem() { }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public WeightRecordItem(DateTime date, float height, float weight, EUnits unit, string info)
        {
            Date = date;
            Height = height;
            Weight = weight;
            Units = unit;
            Info = info;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public WeightRecordItem(WeightRecordItem wr)
        {
            SetRecord(wr);
        }

        /// <summary>
        /// Ustawia nowe wartości pól obiektu;
        /// </summary>
        public void SetRecord(WeightRecordItem wr)
        {
            Date = wr.Date;
            Height = wr.Height;
            Weight = wr.Weight;
            Units = wr.Units;
            Info = wr.Info;
        }

        /// <summary>
        /// Metoda przelicza wage w zależności od systemu jednostek.
        /// </summary>
        public float WeightInUnits(EUnits units)
        {
            // Values are converted only when the requested system differs from the record's own;
            // for any other enum value the result is 0.
            if (units == Units) return Weight;
            switch (units)
            {
                case EUnits.Metric: return (float) Tools.PoundsToKilograms(Weight);
                case EUnits.Imperial: return (float) Tools.KilogramsToPounds(Weight);
            }
            return 0;
        }

        public float HeightInUnits(EUnits units)
        {
            // Same rule as WeightInUnits: centimeters and inches are converted through Tools, and
            // any other value gives 0.
            if (units == Units) return Height;
            switch (units)
            {
                case EUnits.Metric: return (float)Tools.InchesToCentimeters(Height);
                case EUnits.Imperial: return (float)Tools.CentimetersToInches(Height);
            }
            return 0;
        }

        /// <summary>
        /// Metoda inicjuje obiekt na podstawie przekazanego ciągu znaków.
        /// </summary>
        public void FromString(string str)
        {
            // Parse errors are not caught here; in ReadFile a line that throws is skipped.
            string[] arr = str.Split(';');
            for (int i = 0; i < arr.Length; i++)
            {
                switch (i)
                {
                    case 0: Date = new DateTime(int.Parse(arr[i].Substring(0, 4)),
                                                int.Parse(arr[i].Substring(5, 2)),
                                                int.Parse(arr[i].Substring(8, 2)));
                        break;
                    case 1: Height = float.Parse(Tools.SetCorrectDecimalSeparator(arr[i])); break;
                    case 2: Weight = float.Parse(Tools.SetCorrectDecimalSeparator(arr[i])); break;
                    case 3: Units = arr[i] == "M" ? EUnits.Metric : EUnits.Imperial; break;
                    case 4: 
                        // The first and last characters are taken to be the surrounding quotes. A
                        // value of length 2 or less, such as an empty quoted "", leaves Info with
                        // its current value.
                        if(arr[i].Length > 2) Info = arr[i].Substring(1, arr[i].Length - 2);
                        // Undoes the writing steps in reverse: doubled quotes first, then the
                        // separator marker back to ';'.
                        Info = Info.Replace("\"\"", "\"");
                        Info = Info.Replace(SeparatorReplacement, ";");
                        break;
                }
            }
        }

        public override string ToString()
        {
            string inf = Info;
            // Replacing ';' first keeps the Split in FromString safe. For example, a;"b" becomes
            // a$separator$""b"", which is written as "a$separator$""b""".
            inf = inf.Replace(";", SeparatorReplacement);
            inf = inf.Replace("\"", "\"\"");
            // Height is written with one decimal and weight with two, e.g. 70.456 becomes 70.46.
            return string.Format("{0};{1};{2};{3};\"{4}\"",
                                 Date.ToString("yyyy-MM-dd"),
                                 Tools.SetFullstopDecimalSeparator(Height.ToString("0.0")),
                                 Tools.SetFullstopDecimalSeparator(Weight.ToString("0.00")),
                                 Units == EUnits.Metric ? "M" : "I",
                                 inf);
        }
    }
}
