/*
 * Paint the results chart into a bitmap by calling its paint handler directly. The weight line is
 * judged by its pure-blue pixels and the expected band by its light-green ones. One test walks
 * every period and the turned orientation. It also tries a custom date range held in FormResults'
 * static session dates across two visits. The other test checks that the band stays wholly in view
 * when all weights lie below or above it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using static MyWeight.Tests.Script;

namespace MyWeight.Tests
{
  public class ChartTests
  {
    private static readonly DateTime B = new DateTime(2026, 9, 1);

    /// <summary>The chart as the results screen paints it, with the blue weight line's pixels.</summary>
    private static List<Point> Paint(FormResults f, out Bitmap bmp)
    {
      // The bitmap takes the picture box's size, so pixel positions match the chart on screen.
      PictureBox pb = F<PictureBox>(f, "pbChart");
      bmp = new Bitmap(pb.Width, pb.Height);
      using (Graphics g = Graphics.FromImage(bmp))
        Call(f, "pbChart_Paint", pb, new PaintEventArgs(g, new Rectangle(Point.Empty, pb.Size)));
      // Columns are scanned left to right, each from top to bottom, so the list is ordered by x,
      // then by y. Left and Right rely on this order.
      List<Point> blue = new List<Point>();
      for (int x = 0; x < bmp.Width; x++)
        for (int y = 0; y < bmp.Height; y++)
          if (bmp.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb()) blue.Add(new Point(x, y));
      return blue;
    }

    private static bool Has(Bitmap bmp, Color c)
    {
      for (int x = 0; x < bmp.Width; x++)
        for (int y = 0; y < bmp.Height; y++)
          if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb()) return true;
      return false;
    }

    [Fact]
    public void ChartDrawsTheWeightLineForEachPeriodAndOrientation()
    {
      using (new DataFolder())
      {
        // 100 kg falling to 60 over 40 days, then flat for a week
        Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true,
          new WeightRecordItem(B, 170, 100, EUnits.Metric, ""), new WeightRecordItem(B.AddDays(40), 170, 60, EUnits.Metric, ""), new WeightRecordItem(B.AddDays(47), 170, 60, EUnits.Metric, ""));
        Ini("prof01.mwd");
        Dictionary<string, List<Point>> lines = new Dictionary<string, List<Point>>();
        // band and text are overwritten on each period pass, so only the week view's result
        // counts. text must then also hold for the custom view.
        bool band = false, text = false, pickers = false;
        Script s = new Script()
          .Then<FormMain>(f => Click(f, "buttonViewResults"))
          .Then<FormResults>(f =>
          {
            Bitmap bmp;
            foreach (string period in new[] { "menuItemAll", "menuItemYear", "menuItemMonth", "menuItemWeek" })
            {
              Click(f, period);
              lines[period] = Paint(f, out bmp);
              band = Has(bmp, Color.LightGreen);
              text = Has(bmp, Color.Red);
            }
            // The week period is still selected when the chart is turned.
            Click(f, "menuItemTurnedRight");
            lines["turned"] = Paint(f, out bmp);
            Click(f, "menuItemNormal");
            Click(f, "menuItemBack");
          })
          .Then<FormMain>(f =>
          {
            // the custom range, as the date pickers hold it from the last time
            FormResults.SessionDateFrom = B.AddDays(-30);
            FormResults.SessionDateTo = B.AddDays(-1);
            Click(f, "buttonViewResults");
          })
          .Then<FormResults>(f =>
          {
            Bitmap bmp;
            Click(f, "menuItemCustom");
            pickers = F<Panel>(f, "panelDatesRange").Visible;
            lines["custom"] = Paint(f, out bmp);
            text &= Has(bmp, Color.Red);
            // Widens the range to ten days past the first record before leaving. The reopened
            // chart is painted without picking a period and only has to show a descent.
            FormResults.SessionDateTo = B.AddDays(10);
            Click(f, "menuItemBack");
          })
          .Then<FormMain>(f => Click(f, "buttonViewResults"))
          .Then<FormResults>(f =>
          {
            Bitmap bmp;
            lines["custom2"] = Paint(f, out bmp);
            Click(f, "menuItemBack");
          })
          .Then<FormMain>(f => Click(f, "menuItemExit"));
        s.Run(Start);

        // Screen y grows downwards, so drop is positive when the line ends lower than it starts,
        // which means the weight fell.
        Func<string, int> drop = k => Right(lines[k]).Y - Left(lines[k]).Y;
        Assert.True(band && text && pickers, band + " " + text + " " + pickers);
        Assert.True(drop("menuItemAll") > 100, "all " + drop("menuItemAll"));
        // All records lie within 47 days, so the year view is expected to scale exactly like the
        // whole history.
        Assert.Equal(drop("menuItemAll"), drop("menuItemYear"));
        Assert.True(drop("menuItemMonth") > 0, "month " + drop("menuItemMonth"));
        // The last week holds only the two 60 kg records, so the line is flat and drop is 0.
        Assert.Equal(0, drop("menuItemWeek"));
        Assert.True(lines["turned"].TrueForAll(p => p.X == lines["turned"][0].X), "turned right: the flat week is one column");
        Assert.Empty(lines["custom"]);
        Assert.True(drop("custom2") > 0, "custom " + drop("custom2"));
      }
    }

    [Fact]
    public void ChartShowsTheWholeExpectedBandWhenEveryWeightLiesBelowOrAboveIt()
    {
      // the band of 170 cm reaches from about 53 to 72 kg
      foreach (float weight in new[] { 45f, 110f })
        using (new DataFolder())
        {
          // 45 then 46 kg lies wholly below the band, and 110 then 111 kg wholly above it.
          Profile("prof01.mwd", "Anna", EUnits.Metric, 170, new DateTime(1980, 1, 1), true,
            new WeightRecordItem(B, 170, weight, EUnits.Metric, ""), new WeightRecordItem(B.AddDays(5), 170, weight + 1, EUnits.Metric, ""));
          Ini("prof01.mwd");
          List<int> green = new List<int>();
          int height = 0;
          new Script()
            .Then<FormMain>(f => Click(f, "buttonViewResults"))
            .Then<FormResults>(f =>
            {
              Bitmap bmp;
              Paint(f, out bmp);
              height = bmp.Height;
              // Only the middle column is scanned, collecting the light-green rows from top to
              // bottom.
              for (int y = 0; y < bmp.Height; y++)
                if (bmp.GetPixel(bmp.Width / 2, y).ToArgb() == Color.LightGreen.ToArgb()) green.Add(y);
              Click(f, "menuItemBack");
            })
            .Then<FormMain>(f => Click(f, "menuItemExit")).Run(Start);
          // the band's edges lie inside the chart, with the scale's margin beyond them
          Assert.True(green.Count > 0 && green[0] > 2 && green[green.Count - 1] < height - 3, weight + ": " + (green.Count > 0 ? green[0] + "-" + green[green.Count - 1] : "none") + " of " + height);
        }
    }

    /// <summary>
    /// Left is the topmost pixel of the leftmost blue column, Right the bottommost pixel of the
    /// rightmost one.
    /// </summary>
    private static Point Left(List<Point> l) { return l.Find(p => p.X == l[0].X); }
    private static Point Right(List<Point> l) { return l.FindLast(p => p.X == l[l.Count - 1].X); }
  }
}
