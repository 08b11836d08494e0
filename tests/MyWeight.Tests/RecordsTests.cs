/*
 * Covers adding and storing weight records. The tests use the main screen and the results menu,
 * the quick entry at start, the input checks and the overwrite question, and skip a record line
 * that does not parse. They also check that the file survives a full disk, test the units switch
 * and the held step panels, and check that a weight saved in other units changes the profile's
 * units. Each test writes a profile with records dated a number of days before today and scripts
 * the screens. It then compares the file's record lines with lines built by Row.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static MyWeight.Tests.Script;

namespace MyWeight.Tests
{
  public class RecordsTests
  {
    /// <summary>
    /// Date part only, so the lines built from it match the yyyy-MM-dd dates the program writes.
    /// </summary>
    private static readonly DateTime Today = DateTime.Now.Date;

    /// <summary>
    /// Builds one record line as the program writes it: the date, the height and weight strings as
    /// given, a fixed M for metric and the note in double quotes. For example, today with "170.0"
    /// and "70.00" gives the date followed by ;170.0;70.00;M;"".
    /// </summary>
    private static string Row(DateTime d, string height, string weight, string info = "")
    {
      return d.ToString("yyyy-MM-dd") + ";" + height + ";" + weight + ";M;\"" + info + "\"";
    }

    [Fact]
    public void WeightsAreAddedFromTheMainScreenAndFromTheResultsMenu()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true, Rec(2, 70));
        Ini("prof01.mwd");
        string weight = null;
        // New is read on the first tab and again after selecting the second; it is expected
        // disabled, then enabled.
        bool[] newEnabled = new bool[2];
        Script s = new Script()
          .Then<FormMain>(f => Click(f, "buttonAddWeight"))
          .Then<FormSingleValue>(f => { Assert.Equal("70.0", F<TextBox>(f, "tbWeight").Text); Set(f, "tbWeight", "71.5"); Set(f, "tbInfo", "a;\"b\""); Click(f, "menuItemSave"); })
          .Then<FormMain>(f => { weight = F<Label>(f, "labelWeight").Text; Click(f, "buttonViewResults"); })
          .Then<FormResults>(f =>
          {
            newEnabled[0] = F<MenuItem>(f, "menuItemNew").Enabled;
            F<TabControl>(f, "tabControl").SelectedIndex = 1;
            newEnabled[1] = F<MenuItem>(f, "menuItemNew").Enabled;
            Click(f, "menuItemNew");
          })
          .Then<FormSingleValue>(f => { F<DateTimePicker>(f, "dtDate").Value = Today.AddDays(-1); Set(f, "tbWeight", "70.7"); Set(f, "tbHeight", "171"); Click(f, "menuItemSave"); })
          .Then<FormResults>(f => { Assert.Equal(3, F<ListView>(f, "listViewStandardResults").Items.Count); Click(f, "menuItemBack"); })
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        Assert.Equal("Last weight: 71.5 kg", weight);
        Assert.Equal(new[] { false, true }, newEnabled);
        // Lines come out sorted by date, so yesterday's record, entered second, sits between the
        // older one and today's. Weights get two decimals and heights one. The 171 cm entered
        // stays with its own record only. The note's semicolon is stored as $separator$ and each
        // quote is doubled.
        Assert.Equal(new[] { Row(Today.AddDays(-2), "170.0", "70.00"), Row(Today.AddDays(-1), "171.0", "70.70"), Row(Today, "170.0", "71.50", "a$separator$\"\"b\"\"") }, Records());
      }
    }

    [Fact]
    public void QuickEntryAtStartSavesAndClosesOrReturnsToTheMainScreen()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true, Rec(1, 70));
        // With the quick entry turned on, the weight screen opens before the main screen and
        // offers Save and close.
        Ini("prof01.mwd", true);
        new Script().Then<FormSingleValue>(f =>
        {
          Assert.True(F<Button>(f, "buttonSaveClose").Visible);
          Set(f, "tbWeight", "69.5");
          // Save and close ends the program without showing the main screen, so the script has no
          // FormMain step.
          Click(f, "buttonSaveClose");
        }).Run(Start);
        // Index 1 because the record from one day ago stays first.
        Assert.Equal(Row(Today, "170.0", "69.50"), Records()[1]);

        // today has a record now: the main screen opens at once
        new Script().Then<FormMain>(f => Click(f, "menuItemExit")).Run(Start);

        // Keeping only the header and the older record removes today's record again. The next
        // start asks once more, and plain Save then goes on to the main screen.
        File.WriteAllLines("prof01.mwd", File.ReadAllLines("prof01.mwd").Take(2));
        new Script()
          .Then<FormSingleValue>(f => { Set(f, "tbWeight", "69.8"); Click(f, "menuItemSave"); })
          .Then<FormMain>(f => Click(f, "menuItemExit")).Run(Start);
        Assert.Equal(Row(Today, "170.0", "69.80"), Records()[1]);
      }
    }

    [Fact]
    public void AddScreenRefusesInvalidInputAndAsksBeforeOverwriting()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true, Rec(1, 70));
        Ini("prof01.mwd");
        Script s = new Script()
          .Then<FormMain>(f => Click(f, "buttonAddWeight"))
          .Then<FormSingleValue>(f => { Set(f, "tbWeight", "1"); Click(f, "menuItemSave"); }).Box()
          .Then<FormSingleValue>(f => { Set(f, "tbWeight", "300.1"); Click(f, "menuItemSave"); }).Box()
          .Then<FormSingleValue>(f => { Set(f, "tbWeight", ""); Click(f, "menuItemSave"); }).Box()
          .Then<FormSingleValue>(f => { Set(f, "tbWeight", "300"); Set(f, "tbHeight", "0"); Click(f, "menuItemSave"); }).Box()
          .Then<FormSingleValue>(f => { Set(f, "tbHeight", "170"); F<DateTimePicker>(f, "dtDate").Value = Today.AddDays(1); Click(f, "menuItemSave"); }).Box()
          .Then<FormSingleValue>(f => { F<DateTimePicker>(f, "dtDate").Value = Today.AddDays(-1); Click(f, "menuItemSave"); }).Box("Cancel")
          .Then<FormSingleValue>(f => Click(f, "menuItemCancel"))
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        Assert.Equal(new[] {
          "Error: The weight must be within 1.0kg - 300.0kg!",
          "Error: The weight must be within 1.0kg - 300.0kg!",
          "Error: " + Properties.Resources.ValidationMsgWeightProvide,
          "Error: The height must be within 1cm - 300cm!",
          "Error: " + Properties.Resources.FormSingleValueValidMsg05,
          "Warning: " + Properties.Resources.FormSingleValueValidMsg06 }, s.Boxes);
        Assert.Single(Records());
      }
    }

    [Fact]
    public void ARecordLineThatDoesNotParseIsSkippedAndTheLaterRecordsAreKept()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true, Rec(5, 70), Rec(3, 71), Rec(2, 72));
        // Splices a line with an empty height in after the oldest record, keeping the header and
        // the records after it.
        File.WriteAllLines("prof01.mwd", File.ReadAllLines("prof01.mwd").Take(2).Concat(new[] { Row(Today.AddDays(-4), "", "70.50") }).Concat(File.ReadAllLines("prof01.mwd").Skip(2)));
        Ini("prof01.mwd");
        string weight = null;
        new Script()
          .Then<FormMain>(f => { weight = F<Label>(f, "labelWeight").Text; Click(f, "buttonAddWeight"); })
          .Then<FormSingleValue>(f => { Set(f, "tbWeight", "71.5"); Click(f, "menuItemSave"); })
          .Then<FormMain>(f => Click(f, "menuItemExit")).Run(Start);
        // Reading went past the bad line: the newest record, 72.0, is still the last weight.
        Assert.Equal("Last weight: 72.0 kg", weight);
        // The rewrite on save leaves out the unparsed line and keeps all three good records plus
        // today's.
        Assert.Equal(new[] { Row(Today.AddDays(-5), "170.0", "70.00"), Row(Today.AddDays(-3), "170.0", "71.00"), Row(Today.AddDays(-2), "170.0", "72.00"), Row(Today, "170.0", "71.50") }, Records());
      }
    }

    [Fact]
    public void AWeightThatCannotBeWrittenOnAFullDiskKeepsTheFileAndTellsTheUser()
    {
      using (DataFolder d = new DataFolder())
      {
        // a small file system of the machine's own, nearly full
        string disk = Path.Combine(d.Path, "disk");
        Directory.CreateDirectory(disk);
        // Needs a shell and the right to mount: a 64 KB tmpfs is mounted inside the data folder.
        Assert.Equal(0, Sh("mount -t tmpfs -o size=64k tmpfs " + disk));
        try
        {
          // The profile and ini are written on the small disk, and the program reads and saves in
          // the current directory.
          Environment.CurrentDirectory = disk;
          // Writes 200 records, one for each of the last 200 days.
          Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true, Enumerable.Range(1, 200).Select(i => Rec(i, 70)).ToArray());
          Ini("prof01.mwd");
          byte[] before = File.ReadAllBytes("prof01.mwd");
          // dd writes until the disk is full, so it fails with a non-zero code. truncate then
          // frees one 4096-byte block, leaving the disk nearly full.
          Assert.NotEqual(0, Sh("dd if=/dev/zero of=fill bs=4096"));
          Assert.Equal(0, Sh("truncate -s -4096 fill"));
          Script s = new Script()
            .Then<FormMain>(f => Click(f, "buttonAddWeight"))
            .Then<FormSingleValue>(f => { Set(f, "tbWeight", "71.5"); Click(f, "menuItemSave"); }).Box()
            .Then<FormSingleValue>(f => Click(f, "menuItemCancel"))
            .Then<FormMain>(f => Click(f, "menuItemExit"));
          s.Run(Start);
          // Exactly one error box, the file-access message; the bytes compared next show the
          // failed save left the old file as it was.
          Assert.Equal("Error: " + Properties.Resources.FormDataExportImportFileAccess, s.Boxes.Single());
          Assert.Equal(before, File.ReadAllBytes("prof01.mwd"));
        }
        finally
        {
          // Leaves the mount point before unmounting it; the DataFolder's disposal then deletes
          // the emptied folder with the rest.
          Environment.CurrentDirectory = d.Path;
          Sh("umount " + disk);
        }
      }
    }

    /// <summary>
    /// Runs a command with /bin/sh -c, drops its error output and waits for its exit code. The
    /// command is wrapped in double quotes, so it must not contain any itself.
    /// </summary>
    private static int Sh(string command)
    {
      using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("/bin/sh", "-c \"" + command + " 2>/dev/null\"") { UseShellExecute = false }))
      {
        p.WaitForExit();
        return p.ExitCode;
      }
    }

    [Fact]
    public void UnitsSwitchConvertsTheBoxesAndHeldPanelsStepTheWeight()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true, Rec(1, 70));
        Ini("prof01.mwd");
        string[] seen = new string[4];
        Script s = new Script()
          .Then<FormMain>(f => Click(f, "buttonAddWeight"))
          .Then<FormSingleValue>(f =>
          {
            // Switching units converts the boxes: 70 kg gives 154.3 lb and 170 cm gives 66.9 in.
            Check(f, "rbImperial");
            seen[0] = F<TextBox>(f, "tbWeight").Text + " " + F<Label>(f, "labelWeightUnit").Text + " " + F<TextBox>(f, "tbHeight").Text + " " + F<Label>(f, "labelHeightUnit").Text;
            // Holding the plus panel keeps stepping the weight while the Wait lets the program run
            // for 700 ms. The exact count of steps depends on timing, so any value from 154.6 up
            // to below 157.5 is accepted.
            Mouse(f, "panelButAdd", true);
          }).Wait(700)
          .Then<FormSingleValue>(f => { Mouse(f, "panelButAdd", false); seen[1] = F<TextBox>(f, "tbWeight").Text; Mouse(f, "panelButSub", true); }).Wait(300)
          .Then<FormSingleValue>(f => { Mouse(f, "panelButSub", false); seen[2] = F<TextBox>(f, "tbWeight").Text; Set(f, "tbWeight", "661.3"); Mouse(f, "panelButAdd", true); }).Wait(300)
          .Then<FormSingleValue>(f => { Mouse(f, "panelButAdd", false); seen[3] = F<TextBox>(f, "tbWeight").Text; Click(f, "menuItemCancel"); })
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        Assert.Equal("154.3 lb 66.9 in", seen[0]);
        float up = float.Parse(seen[1]), down = float.Parse(seen[2]);
        Assert.True(up >= 154.6f && up < 157.5f, seen[1]);
        Assert.True(down < up && down > up - 3f, seen[2]);
        Assert.Equal("661.4", seen[3]);
      }
    }

    [Fact]
    public void AWeightAddedInTheOtherUnitsGivesTheProfileItsUnits()
    {
      using (new DataFolder())
      {
        // The profile and its record are in centimetres; the new weight below is entered in pounds
        // and inches.
        Profile("prof01.mwd", "Anna", EUnits.Metric, 168.5f, new DateTime(1980, 1, 1), true, Rec(1, 63, 168.5f));
        Ini("prof01.mwd");
        string row = null, height = null;
        new Script()
          .Then<FormMain>(f => Click(f, "buttonAddWeight"))
          .Then<FormSingleValue>(f => { Check(f, "rbImperial"); Set(f, "tbWeight", "139.1"); Set(f, "tbHeight", "66.3"); Click(f, "menuItemSave"); })
          .Then<FormMain>(f => Click(f, "menuItemBMITable"))
          .Then<FormBMITable>(f =>
          {
            // Single finds the one row whose weight column is marked with "* " and throws if none
            // or several are marked.
            ListViewItem i = F<ListView>(f, "lvBMI").Items.Cast<ListViewItem>().Single(x => x.SubItems[1].Text.StartsWith("* "));
            row = i.Text + " " + i.SubItems[1].Text;
            Click(f, "menuItemExit");
          })
          .Then<FormMain>(f => Click(f, "buttonAddWeight"))
          .Then<FormSingleValue>(f => { height = F<TextBox>(f, "tbHeight").Text + " " + F<Label>(f, "labelHeightUnit").Text; Click(f, "menuItemCancel"); })
          .Then<FormMain>(f => Click(f, "menuItemExit")).Run(Start);
        // 139.1 lb is 63.1 kg and 66.3 in is 168.4 cm, so the BMI is 63.1 / 1.684² = 22.2. The
        // weight column shows pounds, because saving switched the profile to imperial.
        Assert.Equal("22.2 * 139.1", row);
        // The next add screen starts in inches with the height just entered.
        Assert.Equal("66.3 in", height);
      }
    }
  }
}
