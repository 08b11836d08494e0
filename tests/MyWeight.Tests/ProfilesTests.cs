/*
 * Drives the profile screens through whole program starts. It covers the first profile on an empty
 * folder, cancelling when no profile is chosen, creating, editing, choosing and deleting profiles
 * from the list, and the checks of the profile screen. Each test makes a fresh data folder and
 * queues the expected forms with their clicks in a Script. It runs the program from its entry
 * point, then compares the message-box texts collected in order, the profile files written and the
 * last-profile entry of the ini file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SynelixTools;
using Xunit;
using static MyWeight.Tests.Script;

namespace MyWeight.Tests
{
  public class ProfilesTests
  {
    [Fact]
    public void FirstStartCreatesTheFirstProfileAndMakesItCurrent()
    {
      using (new DataFolder())
      {
        string welcome = null;
        // With no ini and no profile, the profile screen opens first. After Save, a screen for a
        // first weight appears and is cancelled, and only then the main screen greets the new
        // profile.
        Script s = new Script()
          .Then<FormProfile>(f => { Set(f, "tbName", "Anna"); Check(f, "rbMetric"); Set(f, "tbHeight", "170"); Click(f, "menuItemSave"); })
          .Then<FormSingleValue>(f => Click(f, "menuItemCancel"))
          .Then<FormMain>(f => { welcome = F<Label>(f, "labelWelcome").Text; Click(f, "menuItemExit"); });
        s.Run(Start);
        Assert.Equal("Welcome Anna!", welcome);
        // The header line starts with the format tag, the name, M for metric units and the height
        // with one decimal.
        Assert.StartsWith("ver2.0;Anna;M;170.0;", File.ReadAllLines("prof01.mwd")[0]);
        Assert.Equal("prof01.mwd", new IniFile("MyWeight.ini").IniReadValue("Settings", "LastProfileFileName"));
      }
    }

    [Fact]
    public void StartWithoutAChosenProfileClosesWhenCancelled()
    {
      using (new DataFolder())
      {
        // no profile at all: cancelling the new-profile screen closes the program
        new Script().Then<FormProfile>(f => Click(f, "menuItemCancel")).Run(Start);
        // Cancelling before any save writes no profile file.
        Assert.False(File.Exists("prof01.mwd"));

        // profiles but none chosen: the list opens, and its Cancel warns before closing, also
        // once the last profile is deleted
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true);
        // Each Box step closes one warning in turn: the no-profile-chosen warning after the first
        // Cancel, the delete warning shown when the profile screen saves a deletion, and the
        // no-profiles warning, whose Cancel ends the program.
        Script s = new Script()
          .Then<FormProfiles>(f => Click(f, "menuItemCancel")).Box("OK")
          .Then<FormProfiles>(f => { Set(f, "comboBoxProfiles", "Anna"); Click(f, "buttonDelete"); })
          .Then<FormProfile>(f => Click(f, "menuItemSave")).Box("OK")
          .Then<FormProfiles>(f => Click(f, "menuItemCancel")).Box("Cancel");
        s.Run(Start);
        Assert.Equal(new[] { "Warning: " + Properties.Resources.FormProfilesNoProfChosen, "Warning: " + Properties.Resources.FormProfileDeleteWarning,
          "Warning: " + Properties.Resources.FormProfilesNoProfDef }, s.Boxes);
        // The confirmed delete removed the only profile's file.
        Assert.False(File.Exists("prof01.mwd"));
      }
    }

    [Fact]
    public void ProfilesScreenCreatesEditsChoosesAndDeletesProfiles()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true, Rec(1, 65));
        Ini("prof01.mwd");
        string welcome = null;
        // A second profile is created in imperial units; the first is then renamed and switched to
        // imperial, the second is chosen, and finally the second is deleted through the list,
        // which shows the current profile when the list opens.
        Script s = new Script()
          .Then<FormMain>(f => Click(f, "buttonProfiles"))
          .Then<FormProfiles>(f => Click(f, "buttonNew"))
          .Then<FormProfile>(f => { Set(f, "tbName", "Bob"); Check(f, "rbImperial"); Set(f, "tbHeight", "70"); Check(f, "rbMale"); Click(f, "menuItemSave"); })
          .Then<FormProfiles>(f => { Assert.Equal("Bob", F<ComboBox>(f, "comboBoxProfiles").Text); Set(f, "comboBoxProfiles", "Anna"); Click(f, "buttonEdit"); })
          .Then<FormProfile>(f => { Set(f, "tbName", "Anne"); Check(f, "rbImperial"); Click(f, "menuItemSave"); })
          .Then<FormProfiles>(f => Click(f, "menuItemOK"))
          .Then<FormMain>(f => { welcome = F<Label>(f, "labelWelcome").Text; Click(f, "buttonProfiles"); })
          .Then<FormProfiles>(f => { Set(f, "comboBoxProfiles", "Bob"); Click(f, "menuItemOK"); })
          .Then<FormMain>(f => Click(f, "buttonProfiles"))
          .Then<FormProfiles>(f => Click(f, "buttonDelete"))
          .Then<FormProfile>(f => Click(f, "menuItemSave"))
          .Box("OK")
          .Then<FormProfiles>(f => { Assert.Equal("", F<ComboBox>(f, "comboBoxProfiles").Text); Set(f, "comboBoxProfiles", "Anne"); Click(f, "menuItemOK"); })
          .Then<FormMain>(f => { welcome += F<Label>(f, "labelWelcome").Text; Click(f, "menuItemExit"); });
        s.Run(Start);
        // Both greetings show the renamed first profile: once right after editing, and again after
        // the second profile was deleted and the first chosen back.
        Assert.Equal("Welcome Anne!Welcome Anne!", welcome);
        Assert.Equal("Warning: " + Properties.Resources.FormProfileDeleteWarning, s.Boxes[0]);
        Assert.False(File.Exists("prof02.mwd"));
        string[] anne = File.ReadAllLines("prof01.mwd");
        // Switching the first profile to imperial converted its height, 170 cm / 2.54 = 66.93,
        // stored as 66.9 in, while the birthday and the F sex flag are kept.
        Assert.StartsWith("ver2.0;Anne;I;66.9;1980-01-01;F", anne[0]);
        // The header plus the one record written one day ago: editing the profile kept its
        // records.
        Assert.Equal(2, anne.Length);
        // Choosing the first profile again wrote it back as the last profile.
        Assert.Equal("prof01.mwd", new IniFile("MyWeight.ini").IniReadValue("Settings", "LastProfileFileName"));
      }
    }

    [Fact]
    public void ProfileScreenRefusesInvalidInput()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true);
        Profile("prof02.mwd", "Bob", EUnits.Metric, 180, new DateTime(1980, 1, 1), false);
        Ini("prof01.mwd");
        // Each Box step closes one message and the same screen stays open with its entries. The
        // texts asserted below, in order, pin which check fired for each entry: the missing name,
        // heights 0 and 400 outside 1 to 300 cm, a birthday a year ahead, another birthday, a
        // blank name, and a name already in use.
        Script s = new Script()
          .Then<FormMain>(f => Click(f, "buttonProfiles"))
          .Then<FormProfiles>(f => Click(f, "buttonNew"))
          .Then<FormProfile>(f => { Check(f, "rbMetric"); Set(f, "tbHeight", "170"); Click(f, "menuItemSave"); }).Box()
          .Then<FormProfile>(f => { Set(f, "tbName", "Bob"); Set(f, "tbHeight", "0"); Click(f, "menuItemSave"); }).Box()
          .Then<FormProfile>(f => { Set(f, "tbHeight", "400"); Click(f, "menuItemSave"); }).Box()
          .Then<FormProfile>(f => { Set(f, "tbHeight", "170"); F<DateTimePicker>(f, "dtBirthDay").Value = DateTime.Now.AddYears(1); Click(f, "menuItemSave"); }).Box()
          .Then<FormProfile>(f => { F<DateTimePicker>(f, "dtBirthDay").Value = new DateTime(1990, 5, 5); Click(f, "menuItemSave"); }).Box()
          .Then<FormProfile>(f => Click(f, "menuItemCancel"))
          .Then<FormProfiles>(f => { Set(f, "comboBoxProfiles", "Anna"); Click(f, "buttonEdit"); })
          .Then<FormProfile>(f => { Set(f, "tbName", " "); Click(f, "menuItemSave"); }).Box()
          .Then<FormProfile>(f => { Set(f, "tbName", "Bob"); Click(f, "menuItemSave"); }).Box()
          .Then<FormProfile>(f => Click(f, "menuItemCancel"))
          .Then<FormProfiles>(f => { Settings.MaxProfilesNumber = 2; Click(f, "buttonNew"); }).Box()
          .Then<FormProfiles>(f => { Settings.MaxProfilesNumber = 50; Set(f, "comboBoxProfiles", "Nobody"); Click(f, "menuItemOK"); }).Box()
          .Then<FormProfiles>(f => Click(f, "menuItemCancel"))
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        Assert.Equal(new[] {
          "Warning: " + Properties.Resources.FormProfileValidMsg01,
          "Error: " + Properties.Resources.ValidationMsgHeightRange + " 1cm - 300cm!",
          "Error: " + Properties.Resources.ValidationMsgHeightRange + " 1cm - 300cm!",
          "Error: " + Properties.Resources.FormProfileValidMsg09,
          "Error: " + Properties.Resources.FormProfileValidMsg04,
          "Error: " + Properties.Resources.FormProfileValidMsg05,
          "Error: " + Properties.Resources.FormProfileValidMsg08,
          "Warning: " + Properties.Resources.FormProfilesMaxProfReached,
          "Error: " + Properties.Resources.FormProfilesChooseExistProf }, s.Boxes);
        // None of the refused saves wrote a third profile file.
        Assert.False(File.Exists("prof03.mwd"));
      }
    }
  }
}
