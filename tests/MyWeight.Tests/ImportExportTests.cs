/*
 * Check CSV import and export through the screens. Import merges rows into the current profile by
 * date, with options to overwrite records of the same date or to clear them all first. Export
 * writes rows that import reads back into the same records. Malformed files and paths with no file
 * leave the profile file untouched. The message boxes shown are compared with their captions and
 * resource texts.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static MyWeight.Tests.Script;

namespace MyWeight.Tests
{
  public class ImportExportTests
  {
    private static readonly DateTime D = new DateTime(2026, 10, 1);

    /// <summary>Imports a file from the main screen's menu, noting the message shown.</summary>
    private static Script Import(string path, bool clear = false, bool overwrite = false)
    {
      // The test expects the import path box to start empty, unlike the export screen's. The
      // message shown after proceeding is recorded, then both screens are closed.
      Script s = new Script()
        .Then<FormMain>(f => Click(f, "menuItemImport"))
        .Then<FormDataImport>(f =>
        {
          Assert.Equal("", F<System.Windows.Forms.TextBox>(f, "tbPath").Text);
          Set(f, "tbPath", path);
          if (clear) Check(f, "cbClearData");
          if (overwrite) Check(f, "rbOverwrite");
          Click(f, "butProceed");
        }).Box()
        .Then<FormDataImport>(f => Click(f, "menuItemExit"))
        .Then<FormMain>(f => Click(f, "menuItemExit"));
      s.Run(Start);
      return s;
    }

    [Fact]
    public void ImportAddsTheRowsOfAFileToTheCurrentProfile()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true, new WeightRecordItem(D, 170, 70, EUnits.Metric, "old"));
        Ini("prof01.mwd");
        // The rows are out of date order. One is imperial with a quoted note holding a comma, and
        // one has only four fields, so it has no note.
        File.WriteAllLines("in.csv", new[] { "2026-10-03,66.9,150.5,I,\"after a walk, tired\"", "2026-10-02,170.0,69.5,M" });
        Script s = Import("in.csv");
        Assert.Equal("Information: " + Properties.Resources.FormDataImportSuccess, s.Boxes.Single());
        Assert.Equal("ver2.0;Anna;I;66.9;1980-01-01;F", File.ReadAllLines("prof01.mwd")[0]);
        // Records come back sorted by date, the four-field row with an empty note and every weight
        // with two decimals.
        Assert.Equal(new[] { "2026-10-01;170.0;70.00;M;\"old\"", "2026-10-02;170.0;69.50;M;\"\"", "2026-10-03;66.9;150.50;I;\"after a walk, tired\"" }, Records());
      }
    }

    [Fact]
    public void ExportWritesRowsThatImportReadsBackToTheSameRecords()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true,
          new WeightRecordItem(D, 170, 70.25f, EUnits.Metric, "a, \"b\"; c"), new WeightRecordItem(D.AddDays(1), 66.9f, 150, EUnits.Imperial, ""));
        Profile("prof02.mwd", "Bob", EUnits.Metric, 180, new DateTime(1980, 1, 1), false);
        Ini("prof01.mwd");
        // The first export targets a folder that does not exist and must give the error box. The
        // second writes into the data folder and succeeds.
        Script s = new Script()
          .Then<FormMain>(f => Click(f, "menuItemExport"))
          .Then<FormDataExport>(f => { Set(f, "tbPath", Path.Combine("no such folder", "out.csv")); Click(f, "butProceed"); }).Box()
          .Then<FormDataExport>(f => { Set(f, "tbPath", "out.csv"); Click(f, "butProceed"); }).Box()
          .Then<FormDataExport>(f => Click(f, "menuItemExit"))
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        Assert.Equal(new[] { "Error: " + Properties.Resources.FormDataExportImportFileAccess, "Information: " + Properties.Resources.FormDataExportSuccess }, s.Boxes);
        // The note a, "b"; c is quoted because of its comma, with each quote doubled. The empty
        // note leaves a trailing comma.
        Assert.Equal(new[] { "2026-10-01,170.0,70.25,M,\"a, \"\"b\"\"; c\"", "2026-10-02,66.9,150.00,I," }, File.ReadAllLines("out.csv"));

        // Bob's empty profile becomes current and imports the file. Equal records then show the
        // round trip keeps notes with commas, quotes and semicolons.
        Ini("prof02.mwd");
        Import("out.csv");
        Assert.Equal(Records("prof01.mwd"), Records("prof02.mwd"));
      }
    }

    [Fact]
    public void ImportOptionsAndBadFiles()
    {
      using (new DataFolder())
      {
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true,
          new WeightRecordItem(D, 170, 70, EUnits.Metric, "old"), new WeightRecordItem(D.AddDays(1), 170, 71, EUnits.Metric, "kept"));
        Ini("prof01.mwd");
        File.WriteAllLines("in.csv", new[] { "2026-10-01,170,60,M,new", "2026-10-05,170,61,M,five" });

        // The 10-01 row is not taken in because that date already has a record, while 10-05 is
        // added.
        Import("in.csv");
        Assert.Equal(new[] { "2026-10-01;170.0;70.00;M;\"old\"", "2026-10-02;170.0;71.00;M;\"kept\"", "2026-10-05;170.0;61.00;M;\"five\"" }, Records());
        // With overwrite, the 10-01 record is replaced by the file's row.
        Import("in.csv", overwrite: true);
        Assert.Equal("2026-10-01;170.0;60.00;M;\"new\"", Records()[0]);
        // Clearing first drops the 10-02 record, which the file does not contain.
        Import("in.csv", clear: true);
        Assert.Equal(new[] { "2026-10-01;170.0;60.00;M;\"new\"", "2026-10-05;170.0;61.00;M;\"five\"" }, Records());

        // The profile text is saved to prove the failed imports change nothing, even bad1 with
        // clearing requested.
        string before = File.ReadAllText("prof01.mwd");
        // bad1 has a three-field row and bad2 a height that is not a number. Each starts with a
        // valid row, yet the whole file is refused.
        File.WriteAllLines("bad1.csv", new[] { "2026-10-07,170,62,M", "2026-10-08,170,62" });
        File.WriteAllLines("bad2.csv", new[] { "2026-10-07,170,62,M", "2026-10-08,tall,62,M" });
        Assert.Equal("Error: " + Properties.Resources.FormDataImportInconsistenData, Import("bad1.csv", clear: true).Boxes.Single());
        Assert.Equal("Error: " + Properties.Resources.FormDataImportInconsistenData, Import("bad2.csv").Boxes.Single());
        Assert.Equal("Error: " + Properties.Resources.FormDataImportNoFile, Import("missing.csv").Boxes.Single());
        Assert.Equal(before, File.ReadAllText("prof01.mwd"));

        // The requirements button only shows an information box.
        Script s = new Script()
          .Then<FormMain>(f => Click(f, "menuItemImport"))
          .Then<FormDataImport>(f => Click(f, "butRequirements")).Box()
          .Then<FormDataImport>(f => Click(f, "menuItemExit"))
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);
        Assert.Equal("Information: " + Properties.Resources.FormDataImportReq, s.Boxes.Single());
      }
    }
  }
}
