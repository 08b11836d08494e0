/*
 * Checks the results screen with records of a known week. The list shows the records newest first,
 * each with its change from the previous record and its distance from the lowest and highest
 * weights. The table of weeks puts each weight under its weekday. The tests also edit and delete
 * the selected row through the single-value screen, and edit one record onto another's date.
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
  public class ResultsTests
  {
    /// <summary>
    /// A Monday, so At with day 0 to 6 stays in one week and day 15 falls on the Tuesday two weeks
    /// later.
    /// </summary>
    private static readonly DateTime Mon = new DateTime(2026, 11, 2);

    private static string[] Rows(ListView lv)
    {
      return lv.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text))).ToArray();
    }

    /// <summary>
    /// The note n plus the day offset makes each stored line and row recognisable.
    /// </summary>
    private static WeightRecordItem At(int day, float weight)
    {
      return new WeightRecordItem(Mon.AddDays(day), 170, weight, EUnits.Metric, "n" + day);
    }

    [Fact]
    public void ResultsListAndWeeksTableShowTheRecordsAndTheSelectedRowIsEditedAndDeleted()
    {
      using (new DataFolder())
      {
        // Monday, Wednesday and Sunday of one week, nothing the next, Tuesday the week after
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true, At(0, 70), At(2, 72), At(6, 69.5f), At(15, 71));
        Ini("prof01.mwd");
        string[][] seen = new string[4][];
        Script s = new Script()
          .Then<FormMain>(f => Click(f, "buttonViewResults"))
          .Then<FormResults>(f =>
          {
            seen[0] = Rows(F<ListView>(f, "listViewStandardResults"));
            seen[1] = Rows(F<ListView>(f, "listViewWeeksResults"));
            F<TabControl>(f, "tabControl").SelectedIndex = 1;
            // Items[1] is the second newest record, the 69.5 one, since the list runs newest
            // first.
            F<ListView>(f, "listViewStandardResults").Items[1].Selected = true;
            Click(f, "menuItemEdit");
          })
          .Then<FormSingleValue>(f => { Set(f, "tbWeight", "68"); Click(f, "menuItemSave"); })
          .Then<FormResults>(f => { F<ListView>(f, "listViewStandardResults").Items[0].Selected = true; Click(f, "menuItemDelete"); })
          .Then<FormSingleValue>(f => { Assert.False(F<TextBox>(f, "tbWeight").Enabled); Click(f, "menuItemSave"); })
          .Then<FormResults>(f =>
          {
            seen[2] = Rows(F<ListView>(f, "listViewStandardResults"));
            seen[3] = Rows(F<ListView>(f, "listViewWeeksResults"));
            Click(f, "menuItemBack");
          })
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        // The pair is the distance from the lowest and the highest weight, 69.5 and 72.0. For 71.0
        // that gives 71.0 − 69.5 = 1.5 and 71.0 − 72.0 = −1.0. Notes of the lowest and highest
        // records get (-) and (+).
        Assert.Equal(new[] {
          "2026-11-17|170.0|71.0|1.5|1.5/-1.0|n15",
          "2026-11-08|170.0|69.5|-2.5|0.0/-2.5|(-) n6",
          "2026-11-04|170.0|72.0|2.0|2.5/0.0|(+) n2",
          "2026-11-02|170.0|70.0||0.5/-2.0|n0" }, seen[0]);
        // One row per week holding records: the week's first day, then seven day columns. The
        // empty week between gets no row.
        Assert.Equal(new[] { "2026-11-02|70.0||72.0||||69.5", "2026-11-16||71.0|||||" }, seen[1]);
        // With 68.0 as the new lowest, every pair shifts. 72.0 now gives 4.0/0.0 and 70.0 gives
        // 2.0/-2.0.
        Assert.Equal(new[] {
          "2026-11-08|170.0|68.0|-4.0|0.0/-4.0|(-) n6",
          "2026-11-04|170.0|72.0|2.0|4.0/0.0|(+) n2",
          "2026-11-02|170.0|70.0||2.0/-2.0|n0" }, seen[2]);
        // Deleting the only record of the later week removes that week's row.
        Assert.Equal(new[] { "2026-11-02|70.0||72.0||||68.0" }, seen[3]);
        // Editing and deleting records left the profile header as it was.
        Assert.Equal("ver2.0;Anna;M;170.0;1980-01-01;F", File.ReadAllLines("prof01.mwd")[0]);
      }
    }

    [Fact]
    public void EditingARecordOntoTheDateOfAnotherKeepsTheEditedOneAndItsUnits()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true, At(0, 70), At(2, 72));
        Ini("prof01.mwd");
        // Moves the newest record onto Monday's date in imperial units. The Box closes the one
        // message this raises, and OK keeps the edit.
        Script s = new Script()
          .Then<FormMain>(f => Click(f, "buttonViewResults"))
          .Then<FormResults>(f => { F<TabControl>(f, "tabControl").SelectedIndex = 1; F<ListView>(f, "listViewStandardResults").Items[0].Selected = true; Click(f, "menuItemEdit"); })
          .Then<FormSingleValue>(f => { F<DateTimePicker>(f, "dtDate").Value = Mon; Check(f, "rbImperial"); Click(f, "menuItemSave"); }).Box()
          .Then<FormResults>(f => Click(f, "menuItemBack"))
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        // Only the edited record remains, with its note. It holds 72 kg converted to 158.7 lb and
        // 170 cm to 66.9 in, and the profile header switched to I.
        Assert.Equal(new[] { "ver2.0;Anna;I;66.9;1980-01-01;F", "2026-11-02;66.9;158.70;I;\"n2\"" }, File.ReadAllLines("prof01.mwd"));
      }
    }
  }
}
