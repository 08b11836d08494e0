/*
 * Writes three settings to the ini file in a fresh data folder, reads them into a new Settings
 * object, and checks each value comes back unchanged.
 */
using Xunit;

namespace MyWeight.Tests
{
  public class SettingsTests
  {
    [Fact]
    public void SettingsAreWrittenToTheIniFileAndReadBack()
    {
      using (new DataFolder())
      {
        Settings s = new Settings();
        s.Language = ELanguages.Deutsch;
        s.NewResultAtStartup = false;
        s.LastProfileFileName = "prof02.mwd";
        s.WriteSettings();

        Settings r = new Settings();
        r.ReadSettings();
        Assert.Equal(ELanguages.Deutsch, r.Language);
        Assert.False(r.NewResultAtStartup);
        Assert.Equal("prof02.mwd", r.LastProfileFileName);
      }
    }
  }
}
