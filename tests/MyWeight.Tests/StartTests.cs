/*
 * Checks start-up: data in the first format, an ini with numbered profile sections plus
 * comma-separated record files, is converted into numbered profile files. One message box reports
 * the conversion, the old files are removed, and a second start finds nothing more to convert. A
 * second test reads the texts the About screen shows.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static MyWeight.Tests.Script;

namespace MyWeight.Tests
{
  public class StartTests
  {
    [Fact]
    public void StartConvertsTheDataOfVersionOne()
    {
      using (new DataFolder())
      {
        // The last profile is given by name rather than file, and heights are in metres: 1.70
        // becomes 170.0 cm. The named profile here is the second section.
        File.WriteAllLines("MyWeight.ini", new[] { "[Settings]", "LastProfile=Bob", "[Profile01]", "FileName=anna.csv", "Name=Anna", "Height=1.70",
          "[Profile02]", "FileName=bob.csv", "Name=Bob", "Height=1.80" });
        File.WriteAllLines("anna.csv", new[] { "2008-03-01,\"1.70\",\"60.5\",\"first\"" });
        // a line that does not parse does not end the reading
        File.WriteAllLines("bob.csv", new[] { "2008-03-02,\"1.80\",\"80.5\",\"say \"\"hi\"\"\"", "2008-03-03,,\"82\",\"\"", "2008-03-01,\"1.79\",\"81\",\"\"" });
        string welcome = null;
        // The first Box closes the conversion notice before any form step; the weight entry screen
        // that opens next is cancelled.
        Script s = new Script().Box()
          .Then<FormSingleValue>(f => Click(f, "menuItemCancel"))
          .Then<FormMain>(f => { welcome = F<Label>(f, "labelWelcome").Text + " " + F<Label>(f, "labelWeight").Text; Click(f, "menuItemExit"); });
        s.Run(Start);
        Assert.Equal("Warning: " + Properties.Resources.VersionUpdateChangeDone, s.Boxes.Single());
        // The last weight is the newest record of the named profile, 80.5.
        Assert.Equal("Welcome Bob! Last weight: 80.5 kg", welcome);
        Assert.False(File.Exists("anna.csv") || File.Exists("bob.csv"));
        string[] bob = File.ReadAllLines("prof02.mwd");
        Assert.StartsWith("ver2.0;Bob;M;180.0;", bob[0]);
        // Converted records are sorted by date, notes keep their quotes doubled, and the line with
        // no height is gone.
        Assert.Equal(new[] { "2008-03-01;179.0;81.00;M;\"\"", "2008-03-02;180.0;80.50;M;\"say \"\"hi\"\"\"" }, bob.Skip(1));
        Assert.Equal("2008-03-01;170.0;60.50;M;\"first\"", File.ReadAllLines("prof01.mwd")[1]);

        // a second start finds nothing to convert
        s = new Script().Then<FormSingleValue>(f => Click(f, "menuItemCancel")).Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        Assert.Empty(s.Boxes);
        // Nothing was converted again, so no third profile file appears.
        Assert.False(File.Exists("prof03.mwd"));
      }
    }

    [Fact]
    public void AboutScreenShowsTheVersionPlatformAndLinks()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new System.DateTime(1980, 1, 1), true);
        Ini("prof01.mwd");
        string[] texts = null;
        new Script()
          .Then<FormMain>(f => Click(f, "buttonAbout"))
          .Then<FormAbout>(f =>
          {
            Assert.NotNull(F<PictureBox>(f, "pbIcon").Image);
            // Reads the three version labels and the two link labels through their Control text.
            texts = new[] { "labelVersion1", "labelVersion2", "labelVersion3", "llabelEmail", "llabelWebsite" }.Select(n => F<Control>(f, n).Text).ToArray();
            Click(f, "menuItemExit");
          })
          .Then<FormMain>(f => Click(f, "menuItemExit")).Run(Start);
        Assert.Equal(new[] { "Version 2.0", "Platform: Pocket PC", "build: 2.0.0.0", "info@weightapp.example", "www.weightapp.example" }, texts);
      }
    }
  }
}
