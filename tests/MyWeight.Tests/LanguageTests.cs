/*
 * Change the language and the startup quick-entry option on the settings screen, then read both
 * back from MyWeight.ini. A second start must show no quick entry first and give the main screen's
 * texts and an error box in Polish.
 */
using System.Linq;
using System.Windows.Forms;
using SynelixTools;
using Xunit;
using static MyWeight.Tests.Script;

namespace MyWeight.Tests
{
  public class LanguageTests
  {
    [Fact]
    public void SettingsScreenStoresTheLanguageAndStartupEntryThatTheNextStartFollows()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new System.DateTime(1980, 1, 1), true, Rec(1, 65));
        Ini("prof01.mwd", true);
        // With the startup entry on, the app opens on FormSingleValue, which is cancelled to reach
        // FormMain.
        Script s = new Script()
          .Then<FormSingleValue>(f => Click(f, "menuItemCancel"))
          .Then<FormMain>(f => Click(f, "menuItemSettings"))
          .Then<FormSettings>(f =>
          {
            Assert.Equal("English", F<ComboBox>(f, "cbLanguages").Text);
            // Raises the checkbox's click handling, turning the option off, as the stored False
            // confirms. Choosing index 1 then brings up the language warning box.
            Call(F<CheckBox>(f, "chkbNewResultAtStartup"), "OnClick", System.EventArgs.Empty);
            F<ComboBox>(f, "cbLanguages").SelectedIndex = 1;
          }).Box()
          .Then<FormSettings>(f => Click(f, "menuItemExit"))
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        Assert.Equal("Warning: " + Properties.Resources.FormSettingsLangRefresh, s.Boxes.Single());
        IniFile ini = new IniFile("MyWeight.ini");
        Assert.Equal("Polski", ini.IniReadValue("Settings", "Language"));
        Assert.Equal("False", ini.IniReadValue("Settings", "NewResultAtStartup"));

        // the next start speaks Polish and opens no quick entry
        string[] texts = null;
        s = new Script()
          .Then<FormMain>(f =>
          {
            texts = new[] { F<Label>(f, "labelWelcome").Text, F<Button>(f, "buttonAddWeight").Text, F<MenuItem>(f, "menuItemExit").Text, F<MenuItem>(f, "menuItemImport").Text };
            // A name that has no profile is tried first to get an error box in the new language,
            // then Anna is chosen.
            Click(f, "buttonProfiles");
          })
          .Then<FormProfiles>(f => { Set(f, "comboBoxProfiles", "Nikt"); Click(f, "menuItemOK"); }).Box()
          .Then<FormProfiles>(f => { Set(f, "comboBoxProfiles", "Anna"); Click(f, "menuItemOK"); })
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        Assert.Equal(new[] { "Witaj Anna!", "Dodaj wagę", "Wyjście", "Import" }, texts);
        Assert.Equal("Błąd: Wybierz istniejący profil.", s.Boxes.Single());
      }
    }
  }
}
