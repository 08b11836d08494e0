using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using MyWeight.Properties;
using SynelixTools;

namespace MyWeight
{
    /// <summary>
    /// This class contains some more data about the BMI
    ///</summary>
    public class BMIRangeCollection
    {
        //Colors for points
        private static Color colorSevUnder = Color.FromArgb(166, 132, 5);
        private static Color colorUnder = Color.FromArgb(145, 179, 3);
        private static Color colorNormal = Color.FromArgb(0, 255, 90);
        private static Color colorOver = Color.FromArgb(145, 179, 3);
        private static Color colorObese1 = Color.FromArgb(166, 132, 5);
        private static Color colorObese2 = Color.FromArgb(195, 71, 7);
        private static Color colorObese3 = Color.FromArgb(220, 10, 10);

        /// <summary>
        /// Rows are kept in file order. GetRangeByAge stops at the first older row of the requested
        /// sex, so each sex's rows must be in ascending age order.
        /// </summary>
        private List<BMIageItem> listBMIage = new List<BMIageItem>();
        private List<BMIRange> listBMIrange = new List<BMIRange>();

        public BMIRangeCollection()
        {
            // The table is loaded first, so GetRangeByAge can tell whether the child bands are
            // available. The adult bands below must stay in ascending RangeMax order, because
            // lookups take the first band whose upper bound is above the value.
            LoadBMIAgeRevCsv();
            listBMIrange.Add(new BMIRange(16.5f, colorSevUnder, Resources.FormBMITableDescSevUnder));
            listBMIrange.Add(new BMIRange(18.5f, colorUnder, Resources.FormBMITableDescUnder));
            listBMIrange.Add(new BMIRange(25.0f, colorNormal, Resources.FormBMITableDescNormal));
            listBMIrange.Add(new BMIRange(30.0f, colorOver, Resources.FormBMITableDescOver));
            listBMIrange.Add(new BMIRange(35.0f, colorObese1, Resources.FormBMITableDescObese1));
            listBMIrange.Add(new BMIRange(40.0f, colorObese2, Resources.FormBMITableDescObese2));
            listBMIrange.Add(new BMIRange(45.0f, colorObese3, Resources.FormBMITableDescObese3));
        }

        /// <summary>
        /// Find the BMI ranges valid for particular age
        /// </summary>
        /// <param name="ageInMonths">Age in months</param>
        /// <param name="female">True if female</param>
        /// <returns>Return range for given age</returns>
        public List<BMIRange> GetRangeByAge(float ageInMonths, bool female)
        {
            // Above 240 months, or when no table rows were loaded, the fixed adult bands apply.
            if ((ageInMonths > 240) || listBMIage.Count == 0) return listBMIrange;

            List<BMIRange> listRange = new List<BMIRange>();
            // Under 24 months the list is empty. Callers then give White, an empty description, a
            // zero weight or no chart bounds.
            if (ageInMonths < 24) return listRange;

            float bmi05 = 0, bmi85 = 0, bmi95 = 0, bmi97 = 0;
            // This keeps the last row of the requested sex whose age is not above the given age,
            // so the row in force is the nearest younger or equal age.
            foreach (BMIageItem bmiAge in listBMIage)
            {
                if (bmiAge.Female == female)
                {
                    if (bmiAge.AgeMonths <= ageInMonths)
                    {
                        bmi05 = (float)bmiAge.P05;
                        bmi85 = (float)bmiAge.P85;
                        bmi95 = (float)bmiAge.P95;
                        bmi97 = (float)bmiAge.P97;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // A zero percentile means no row matched, for example an age below the first table
            // age. The adult bands apply then.
            if (bmi05 == 0 || bmi85 == 0 || bmi95 == 0 || bmi97 == 0) return listBMIrange;

            // Bands: below P05 is under, P05 to P85 normal, P85 to P95 over, P95 to P97 obese.
            // Values above P97 also get the last band.
            listRange.Add(new BMIRange(bmi05, colorUnder, Resources.FormBMITableDescUnder));
            listRange.Add(new BMIRange(bmi85, colorNormal, Resources.FormBMITableDescNormal));
            listRange.Add(new BMIRange(bmi95, colorOver, Resources.FormBMITableDescOver));
            listRange.Add(new BMIRange(bmi97, colorObese1, Resources.FormBMITableDescObese));

            return listRange;
        }

        /// <summary>
        /// Load .csv file with BMI age range parameters
        /// </summary>
        private void LoadBMIAgeRevCsv()
        {
            SynelixTools.CsvFormat bmiFile = new CsvFormat(Settings.ApplicationPath + "bmiagerev.dat");
            bmiFile.ReadData();
            listBMIage.Clear();
            BMIageItem bmiAge = null;

            foreach (string[] line in bmiFile.Lines)
            {
                // not all are full lines ?!?!

                if (line.Length == 15)
                {
                    // Column 0 codes the sex, "2" being female. Header lines and lines with
                    // another field count are skipped.
                    if (line[0] == "1" || line[0] == "2")
                    {
                        // A row that fails to parse is dropped silently. Columns 2 to 4 are never
                        // read.
                        try
                        {
                            bmiAge = new BMIageItem();
                            bmiAge.Female = line[0] == "2";
                            bmiAge.AgeMonths = float.Parse(Tools.SetCorrectDecimalSeparator(line[1]));
                            bmiAge.P03 = double.Parse(Tools.SetCorrectDecimalSeparator(line[5]));
                            bmiAge.P05 = double.Parse(Tools.SetCorrectDecimalSeparator(line[6]));
                            bmiAge.P10 = double.Parse(Tools.SetCorrectDecimalSeparator(line[7]));
                            bmiAge.P25 = double.Parse(Tools.SetCorrectDecimalSeparator(line[8]));
                            bmiAge.P50 = double.Parse(Tools.SetCorrectDecimalSeparator(line[9]));
                            bmiAge.P75 = double.Parse(Tools.SetCorrectDecimalSeparator(line[10]));
                            bmiAge.P85 = double.Parse(Tools.SetCorrectDecimalSeparator(line[11]));
                            bmiAge.P90 = double.Parse(Tools.SetCorrectDecimalSeparator(line[12]));
                            bmiAge.P95 = double.Parse(Tools.SetCorrectDecimalSeparator(line[13]));
                            bmiAge.P97 = double.Parse(Tools.SetCorrectDecimalSeparator(line[14]));
                            listBMIage.Add(bmiAge);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method test to which table the BMI value belongs. Returns color of row, for age lower than 24 months return <color>White</color>.
        /// </summary>
        /// <param name="bmiValue">BMI value for which to fit</param>
        /// <param name="ageInMonths">Age for which color is test for</param>
        /// <param name="female">Female</param>
        /// <returns></returns>
        public Color GetColor(float bmiValue, float ageInMonths, bool female)
        {
            List<BMIRange> listRange = GetRangeByAge(ageInMonths, female);
            foreach (BMIRange bmiRange in listRange)
            {
                // A BMI equal to a bound belongs to the next band. For adults 25.0 is over, not
                // normal.
                if (bmiValue < bmiRange.RangeMax) return bmiRange.LineColor;
            }
            if (listRange.Count == 0) return Color.White;
            // Values above the top bound, such as 50 for adults, get the top band.
            return listRange[listRange.Count - 1].LineColor;
        }

        /// <summary>
        /// Returns description of status - normal, obeze and such - for given BMI and age
        /// </summary>
        /// <param name="bmiValue">BMI value for which to find out</param>
        /// <param name="ageInMonths">Age</param>
        /// <param name="female">Female</param>
        /// <returns></returns>
        public string GetDescription(float bmiValue, float ageInMonths, bool female)
        {
            List<BMIRange> listRange = GetRangeByAge(ageInMonths, female);
            foreach (BMIRange bmiRange in listRange)
            {
                if (bmiValue < bmiRange.RangeMax) return bmiRange.Description;
            }
            if (listRange.Count == 0) return "";
            return listRange[listRange.Count - 1].Description;
        }

        /// <summary>
        /// Collect BMI ranges for given age for Chart - for each row two parameters are created - 0,1 lesser and equal value
        /// </summary>
        /// <param name="ageInMonths">Age</param>
        /// <param name="female">Female</param>
        /// <returns>list of Doubles with BMI ranges for chart</returns>
        public List<float> GetBMIRanges(float ageInMonths, bool female)
        {
            List<float> listRange = new List<float>();

            List<BMIRange> listBMIs = GetRangeByAge(ageInMonths, female);
            // The top band's bound is skipped. Each other bound gives a pair, such as 18.4 and
            // 18.5, so the chart can draw a step there.
            for (int index = 0; index < listBMIs.Count - 1; index++)
            {
                listRange.Add(listBMIs[index].RangeMax - 0.1f);
                listRange.Add(listBMIs[index].RangeMax);
            }


            return listRange;
        }

        /// <summary>
        /// Return weight for given parameters to have lowes BMI in normal range
        /// </summary>
        /// <param name="height">In cm</param>
        /// <param name="ageInMonths">Age</param>
        /// <param name="female">True if female</param>
        /// <returns></returns>
        public float ExpectedWeightMin(float height, float ageInMonths, bool female, EUnits units)
        {
            float bmi = 0.0f;
            List<BMIRange> listRange = GetRangeByAge(ageInMonths, female);
            foreach (BMIRange bmiRange in listRange)
            {
                // The band is found by its color. Only colorNormal is unique, because the
                // under/over and severe-under/obese-1 colors are equal. The result is the upper
                // bound of the band below normal, 18.5 for adults, and it stays 0 when the list is
                // empty.
                if (bmiRange.LineColor == colorNormal) break;
                bmi = bmiRange.RangeMax;
            }
            return CalculateWeight(height, bmi, units);
        }

        /// <summary>
        /// Return weight for given parameters to have highest BMI in normal range
        /// </summary>
        /// <param name="height">In cm</param>
        /// <param name="ageInMonths">Age</param>
        /// <param name="female">True if female</param>
        /// <returns></returns>
        public float ExpectedWeightMax(float height, float ageInMonths, bool female, EUnits units)
        {
            float bmi = 0;
            List<BMIRange> listRange = GetRangeByAge(ageInMonths, female);
            foreach (BMIRange bmiRange in listRange)
            {
                // This is the normal band's upper bound minus 0.1. For an adult of 180 cm the BMI
                // is 24.9, giving 24.9*32400/10000 = 80.676, which rounds to 80.7 kg.
                bmi = bmiRange.RangeMax - 0.1f;
                if (bmiRange.LineColor == colorNormal) break;
            }
            return CalculateWeight(height, bmi, units);
        }

        /// <summary>
        /// Calculate BMI (Body Mass Index) for given parameters
        /// </summary>
        /// <param name="height">Height in cm</param>
        /// <param name="weight">Weight in kg</param>
        /// <returns>BMI</returns>
        public static float CalculateBMI(float height, float weight, EUnits units)
        {
            // Metric means kg and cm, and 10000 turns cm² into m². The 703 factor is the standard
            // one for pounds and inches. Example: 70 kg at 175 cm gives 700000/30625 = 22.857,
            // which rounds to 22.9.
            float bmiWeightMultiplier = (units == EUnits.Metric) ? 10000.0f : 703.0f;

            return (float)Math.Round(weight * bmiWeightMultiplier / (height * height), 1);
        }

        /// <summary>
        /// Calculate weight for given BMI and height
        /// </summary>
        /// <param name="height">Height in cm</param>
        /// <param name="bmi">BMI</param>
        /// <returns>Weight in kg</returns>
        public static float CalculateWeight(float height, float bmi, EUnits units)
        {
            float bmiWeightMultiplier = (units == EUnits.Metric) ? 10000.0f : 703.0f;

            // This is the inverse of CalculateBMI, also rounded to one decimal. At 180 cm, BMI
            // 18.5 gives 59.94, which rounds to 59.9.
            return (float)Math.Round(bmi * (height * height) / bmiWeightMultiplier, 1);
        }

    }

}
