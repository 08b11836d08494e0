/*
 * Drive the BMI table screen through the UI script and check its rows for adults in both unit
 * systems and for children by age band. They also check that the table is refused under two years.
 * The last test calls BMIRangeCollection directly, including its fallback to adult bands once the
 * age table file is deleted.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static MyWeight.Tests.Script;

namespace MyWeight.Tests
{
  public class BmiTests
  {
    /// <summary>
    /// Writes a one-record profile, makes it current, and returns the list view's rows as
    /// bmi|weight|description. The user's own row, drawn in blue, gets |blue appended.
    /// </summary>
    private static string[] Table(EUnits units, float height, float weight, DateTime birthDay, bool female)
    {
      Profile("prof01.mwd", "Anna", units, height, birthDay, female, Rec(1, weight, height, units));
      Ini("prof01.mwd");
      string[] rows = null;
      new Script()
        .Then<FormMain>(f => Click(f, "menuItemBMITable"))
        .Then<FormBMITable>(f =>
        {
          rows = F<ListView>(f, "lvBMI").Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text + "|" + i.SubItems[2].Text + (i.ForeColor == Color.Blue ? "|blue" : "")).ToArray();
          Click(f, "menuItemExit");
        })
        .Then<FormMain>(f => Click(f, "menuItemExit")).Run(Start);
      return rows;
    }

    [Fact]
    public void BmiTableForAnAdultMarksTheUsersRow()
    {
      using (new DataFolder())
      {
        // At 170 cm and 65 kg, 65 / 1.7² ≈ 22.49, shown as 22.5 with the user's weight starred.
        // Band weights use the same height, so 18.5 × 2.89 ≈ 53.47 appears as 53.5.
        string[] rows = Table(EUnits.Metric, 170, 65, new DateTime(1980, 1, 1), true);
        Assert.Equal(13, rows.Length);
        Assert.Equal("16.4|47.4|Severely underweight", rows[0]);
        Assert.Equal("18.5|53.5|Normal", rows[3]);
        Assert.Equal("22.5|* 65.0|Normal|blue", rows[4]);
        Assert.Equal("25.0|72.2|Overweight", rows[6]);
        Assert.Equal("40.0|115.6|Obese class III", rows[12]);

        // In inches and pounds the expected values match 703 × lb / in²: 703 × 150 / 67² ≈ 23.49,
        // and 18.5 × 67² / 703 ≈ 118.1 lb.
        rows = Table(EUnits.Imperial, 67, 150, new DateTime(1980, 1, 1), false);
        Assert.Equal("18.5|118.1|Normal", rows[3]);
        Assert.Equal("23.5|* 150.0|Normal|blue", rows[4]);
      }
    }

    [Fact]
    public void BmiTableForChildrenUsesTheAgeBandsAndIsRefusedUnderTwoYears()
    {
      using (new DataFolder())
      {
        // A 10-year-old girl has four bands. Each boundary shows as an upper and next-lower pair,
        // such as 13.9 and 14.0, plus her own row at 35 / 1.4² ≈ 17.9.
        Assert.Equal(new[] { "13.9|27.3|Underweight", "14.0|27.5|Normal", "17.9|* 35.0|Normal|blue", "19.8|38.8|Normal", "19.9|39.0|Overweight", "22.8|44.7|Overweight", "22.9|44.9|Obese" },
          Table(EUnits.Metric, 140, 35, DateTime.Now.Date.AddYears(-10), true));
        Assert.Equal(new[] { "16.4", "16.5", "23.3", "23.4", "26.7", "26.8" },
          Table(EUnits.Metric, 175, 50, DateTime.Now.Date.AddYears(-15), false).Where(r => !r.EndsWith("blue")).Select(r => r.Split('|')[0]));

        // With a birthday one year back, the table is refused: a warning box is shown and the
        // script carries on at FormMain.
        Profile("prof01.mwd", "Anna", EUnits.Metric, 75, DateTime.Now.Date.AddYears(-1), true);
        Script s = new Script()
          .Then<FormMain>(f => Click(f, "menuItemBMITable")).Box()
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        Assert.Equal("Warning: " + Properties.Resources.FormMainAgeBelow2Years, s.Boxes.Single());
      }
    }

    [Fact]
    public void BmiRangesFollowTheBandEdgesAgeAndTable()
    {
      using (DataFolder d = new DataFolder())
      {
        BMIRangeCollection brc = new BMIRangeCollection();
        // Ages are in months, so 400 is an adult. 25.0 already reads Overweight, so a band's lower
        // edge belongs to that band.
        Assert.Equal("Normal", brc.GetDescription(24.9f, 400, true));
        Assert.Equal("Overweight", brc.GetDescription(25.0f, 400, true));
        Assert.Equal("Obese class III", brc.GetDescription(50f, 400, true));
        Assert.Equal(Color.FromArgb(220, 10, 10), brc.GetColor(50f, 400, true));
        Assert.Equal(4, brc.GetRangeByAge(120, true).Count);

        // under two years: no bands at all
        Assert.Empty(brc.GetRangeByAge(23, true));
        Assert.Equal(Color.White, brc.GetColor(20f, 23, true));
        Assert.Equal("", brc.GetDescription(20f, 23, true));
        Assert.Equal(0f, brc.ExpectedWeightMin(80, 23, true, EUnits.Metric));

        // without the table a child gets the adult bands
        File.Delete("bmiagerev.dat");
        // A new collection is built after the file is deleted. With only adult bands, a
        // 10-year-old at 170 cm expects 18.5 × 2.89 ≈ 53.5 to 24.9 × 2.89 ≈ 72.0 kg.
        brc = new BMIRangeCollection();
        Assert.Equal(7, brc.GetRangeByAge(120, true).Count);
        Assert.Equal(53.5f, brc.ExpectedWeightMin(170, 120, true, EUnits.Metric));
        Assert.Equal(72.0f, brc.ExpectedWeightMax(170, 120, true, EUnits.Metric));
      }
    }
  }
}
