/*
 * Checks the three labels of the main screen for a profile whose newest record holds a given
 * weight, in metric and in imperial units. MainLabels prepares a fresh data folder and starts the
 * program through a scripted run. It reads the labels on the main screen and then exits.
 */
using System;
using System.Windows.Forms;
using Xunit;
using static MyWeight.Tests.Script;

namespace MyWeight.Tests
{
  public class MainScreenTests
  {
    /// <summary>
    /// Writes two records, 3 days and 1 day ago, so the weight label must show the newer one. The
    /// labels are copied into the array inside the step, before Exit is clicked, because the form
    /// is closed once Run returns.
    /// </summary>
    private static string[] MainLabels(EUnits units, float height, float weight)
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", units, height, new DateTime(1980, 1, 1), true, Rec(3, 60, height, units), Rec(1, weight, height, units));
        Ini("prof01.mwd");
        string[] labels = null;
        new Script().Then<FormMain>(f =>
        {
          labels = new[] { F<Label>(f, "labelWelcome").Text, F<Label>(f, "labelWeight").Text, F<Label>(f, "labelStatus").Text };
          Click(f, "menuItemExit");
        }).Run(Start);
        return labels;
      }
    }

    [Fact]
    public void MainScreenShowsTheLastWeightAndHowFarItIsFromTheExpectedRange()
    {
      // 170 cm: the normal range is BMI 18.5 to 24.9, 53.5 to 72.0 kg
      Assert.Equal(new[] { "Welcome Anna!", "Last weight: 80.0 kg", "Your weight is 8.0 kg above the normal range." }, MainLabels(EUnits.Metric, 170, 80));
      // 72 kg is the upper end of the range itself, so it counts as inside.
      Assert.Equal("Your weight is in the normal range.", MainLabels(EUnits.Metric, 170, 72)[2]);
      Assert.Equal("Your weight is 3.5 kg below the normal range.", MainLabels(EUnits.Metric, 170, 50)[2]);
      // 67 in: 118.1 to 159.0 lb
      Assert.Equal(new[] { "Welcome Anna!", "Last weight: 170.0 lb", "Your weight is 11.0 lb above the normal range." }, MainLabels(EUnits.Imperial, 67, 170));
    }
  }
}
