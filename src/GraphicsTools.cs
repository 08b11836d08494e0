/*
 * Draws charts on a Graphics in a logical coordinate system whose origin is the bottom-left
 * corner, with y growing upward. Public methods take logical coordinates, set the shared pen and
 * brush colour, then go through DoDrawPixel, DoDrawLine, DoFillPolygon and DoDrawString. These
 * flip y in Normal orientation or swap x and y in TurnedRight. Height and Width report the logical
 * canvas, so in TurnedRight they return the swapped physical sizes. Text is measured and its
 * rotated bounding box checked, so it can be moved back inside the canvas or skipped before
 * DoDrawRotatedString draws it.
 */
using System.Drawing;
using System.Collections.Generic;
using Microsoft.WindowsCE.Forms;

namespace MyWeight
{
  #region classes
  public class GraphicsTools
  {
    public class CustomPoint
    {
      public int X;
      public int Y;
      
      public CustomPoint(int x, int y)
      {
        X = x;
        Y = y;
      }
    }
    public enum EOrientation { Normal, TurnedRight }
    #endregion

    #region variables
    /// <summary>
    /// One pen and one brush are shared by every drawing call. Each public method sets their colour
    /// before drawing, so a colour lasts only until the next call.
    /// </summary>
    private Pen _P = new Pen(Color.Black);
    private SolidBrush _B = new SolidBrush(Color.Black);

    private EOrientation _Orientation = EOrientation.Normal;
    private Graphics _G = null;
    private int _Height = 0;
    private int _Width = 0;
    #endregion

    #region constructor
    /// <summary>
    /// canvasHeight and canvasWidth are the physical pixel sizes of the target. The Graphics
    /// reference is kept and used by every later draw call.
    /// </summary>
    public GraphicsTools(Graphics g, int canvasHeight, int canvasWidth, EOrientation orientation)
    {
      _G = g;
      _Height = canvasHeight;
      _Width = canvasWidth;
      _Orientation = orientation;
    }

    ~GraphicsTools()
    {
      _P.Dispose();
      _B.Dispose();
    }
    #endregion

    #region properties
    public int Height
    {
      // In TurnedRight the logical height is the physical width. For a canvas 240 wide and 320
      // high, Height returns 240 and Width returns 320.
      get { return (_Orientation == EOrientation.Normal) ? _Height : _Width; }
    }
    
    public int Width
    {
      get { return (_Orientation == EOrientation.Normal) ? _Width : _Height; }
    }
    #endregion

    #region functions
    public float GetYFactor(float maxValue)
    {
      // Gives pixels per value unit: Height 200 and maxValue 50 give 4. The division is in float,
      // so maxValue 0 yields infinity rather than an exception.
      return this.Height / maxValue;
    }

    //#################################################################################
    public float GetXFactor(float maxValue)
    {
      return this.Width / maxValue;
    }

    //#################################################################################
    public void DrawPolygon(List<CustomPoint> list, Color color, bool closePolygon)
    {
      // Fewer than two points draws nothing. The first point is set as a single pixel, then each
      // consecutive pair is joined by a line. closePolygon adds the segment from the last point
      // back to the first.
      if (list.Count > 1)
      {
        _P.Color = color;
        _B.Color = color;

        DoDrawPixel(_B, list[0].X, list[0].Y);
        for (int i = 1; i < list.Count; i++)
        {
          DoDrawLine(_P, list[i-1].X, list[i-1].Y, list[i].X, list[i].Y);
        }
        if (closePolygon) DoDrawLine(_P, list[list.Count - 1].X, list[list.Count - 1].Y, list[0].X, list[0].Y);
      }
    }

    //#################################################################################
    public void DrawRangeOpenPolygon(List<CustomPoint[]> list, Color color)
    {
      // Each element must hold at least two points. Consecutive elements form the quadrilateral
      // prev[0], prev[1], cur[1], cur[0], which is filled without an outline, so N elements give
      // N-1 filled pieces.
      if (list.Count > 1)
      {
        _P.Color = color;
        _B.Color = color;

        for (int i = 1; i < list.Count; i++)
        {
          Point[] points = new Point[4];
          points[0] = new Point(list[i - 1][0].X, list[i - 1][0].Y);
          points[1] = new Point(list[i - 1][1].X, list[i - 1][1].Y);
          points[2] = new Point(list[i][1].X, list[i][1].Y);
          points[3] = new Point(list[i][0].X, list[i][0].Y);
          DoFillPolygon(_B, points);
        }
      }
    }

    //#################################################################################
    public void DrawText(string text, Color color, int x, int y, float angle)
    {
      _B.Color = color;
      
      DoDrawString(_B, text, x, y, angle, true);
    }

    //#################################################################################
    public void DrawAxeX(float stepXvalue, string[] values) 
    {
      _P.Color = Color.Red;
      _B.Color = Color.Red;

      // Labels sit 7 pixels left of each tick and 5 above the axis line, turned 90 degrees.
      // autoAdjust is on, so they are pushed inside the canvas rather than dropped.
      int labelHeight = -7;

      DoDrawLine(_P, 0, 0, this.Width - 1, 0);
      // Ticks go at each whole multiple of the step that fits: Width 230 and step 40 give 5 ticks
      // at 40, 80, 120, 160 and 200. values[i-1] labels tick i, and a shorter array leaves the
      // later ticks unlabelled.
      int iStepsCnt = (int)(this.Width / stepXvalue);
      for (int i = 1; i <= iStepsCnt; i++)
      {
        int iStepPos = (int) (i * stepXvalue);
        DoDrawLine(_P, iStepPos, 0, iStepPos, 3);
        if ((values != null) && (values.Length >= i) && (i <= iStepsCnt))
          DoDrawString(_B, values[i - 1], iStepPos + labelHeight, 5, 90, true);
      }
    }

    //#################################################################################
    public void DrawAxeY(float stepYvalue, string[] values)
    {
      _P.Color = Color.Red;
      _B.Color = Color.Red;

      // Y labels are drawn unrotated with autoAdjust false. A label whose box would cross the
      // canvas edge is therefore not drawn at all.
      int labelHeight = 7;

      DoDrawLine(_P, 0, 0, 0, this.Height - 1);
      int iStepsCnt = (int)(this.Height / stepYvalue);
      for (int i = 1; i <= iStepsCnt; i++)
      {
        int iStepPos = (int)(i * stepYvalue);
        DoDrawLine(_P, 0, iStepPos, 3, iStepPos);
        if ((values != null) && (values.Length >= i) && (i <= iStepsCnt))
          DoDrawString(_B, values[i - 1], 5, iStepPos + labelHeight, 0, false);
      }
    }

    //#################################################################################
    public void DrawGridLines(float stepXvalue, float stepYvalue)
    {
      _P.Color = Color.Silver;

      // Vertical lines go at each x step, then horizontal lines at each y step. Both loops start
      // one step from the origin, so no grid line is drawn at 0, where the axes lie.
      int iStepsCnt = (int)(this.Width / stepXvalue);
      for (int i = 1; i <= iStepsCnt; i++)
      {
        int iStepPos = (int)(i * stepXvalue);
        DoDrawLine(_P, iStepPos, 0, iStepPos, this.Height - 1);
      }

      iStepsCnt = (int)(this.Height / stepYvalue);
      for (int i = 1; i <= iStepsCnt; i++)
      {
        int iStepPos = (int)(i * stepYvalue);
        DoDrawLine(_P, 0, iStepPos, this.Width - 1, iStepPos);
      }
    }
    #endregion

    #region functions-support
    private void DoDrawPixel(Brush b, int x, int y)
    {
      // Normal flips y: with Height 200, logical y 0 maps to row 199 and y 199 to row 0.
      // TurnedRight only swaps x and y, with no flip.
      if (_Orientation == EOrientation.Normal) _G.FillRectangle(b, x, this.Height - 1 - y, 1, 1);
      else _G.FillRectangle(b, y, x, 1, 1);
    }

    //#################################################################################
    private void DoDrawLine(Pen p, int x1, int y1, int x2, int y2)
    {
      if (_Orientation == EOrientation.Normal) _G.DrawLine(p, x1, this.Height - 1 - y1, x2, this.Height - 1 - y2);
      else _G.DrawLine(p, y1, x1, y2, x2);
    }
    
    //#################################################################################
    private void DoFillPolygon(Brush b, Point[] points)
    {
      // The points array is converted in place. DrawRangeOpenPolygon builds a fresh array for each
      // quadrilateral, so no caller sees the converted values.
      if (_Orientation == EOrientation.Normal)
      {
        for (int i = 0; i < points.Length; i++)
          points[i].Y = this.Height - 1 - points[i].Y;
      }
      else
      {
        int tmp = -1;
        for (int i = 0; i < points.Length; i++)
        {
          tmp = points[i].X;
          points[i].X = points[i].Y;
          points[i].Y = tmp;
        }
      }

      _G.FillPolygon(b, points);
    }

    //#################################################################################
    private void DoDrawString(Brush b, string text, int x, int y, float angle, bool autoAdjust)
    {
      // isOutOfBounds records whether any clamp moved the text; with autoAdjust false, that alone
      // stops the drawing.
      bool isOutOfBounds = false;
      if (_Orientation == EOrientation.Normal)
      {
        //---------
        // Get bounding rectangle for text
        //---------
        Font f = CreateRotatedFont("Tahoma", 10, angle);
        SizeF sf = _G.MeasureString(text, f);

        // The unrotated text box starts at the origin and extends right by the measured width and
        // into negative y by the height. RotateRectangle supplies its extents after turning by
        // angle, and the clamps below compare these with the canvas.
        MathTools.Rectangle startRect = new MathTools.Rectangle(0, 0, sf.Width, 0, sf.Width, -sf.Height, 0, -sf.Height);
        MathTools.Rectangle boundingRect = MathTools.MathOperations.RotateRectangle(startRect, angle);

        //---------
        // Check that rotated text does not exceed current image width and height
        //---------
        int newX = x;
        // x is shifted so the leftmost extent lands at 0, or the rightmost at Width - 1. y is
        // first converted to a screen row and then clamped the same way against 0 and Height - 1.
        if (newX + boundingRect.MinX < 0)
        {
          newX = ((int)boundingRect.MinX) * -1;
          isOutOfBounds = true;
        }
        if (newX + boundingRect.MaxX >= Width)
        {
          newX = (int)(Width - 1 - boundingRect.MaxX);
          isOutOfBounds = true;
        }

        int newY = Height - 1 - y;
        if (newY - boundingRect.MaxY < 0)
        {
          newY = (int)boundingRect.MaxY;
          isOutOfBounds = true;
        }
        if (newY - boundingRect.MinY >= Height)
        {
          newY = (int)(Height - 1 + boundingRect.MinY);
          isOutOfBounds = true;
        }

        //---------
        // Draw at corrected position
        //---------
        if (!isOutOfBounds || autoAdjust)
          DoDrawRotatedString(text, f, b, newX, newY, angle);
        // The font is created on every call and disposed here whether or not the text was drawn.
        f.Dispose();
        return;
      }
      else
      {
        // TurnedRight draws on the physical surface, so the text angle loses 90 degrees and the
        // logical x and y swap roles. The physical x is checked against Height and the physical y
        // against Width, which in this orientation are the physical width and height.
        angle -= 90;

        //---------
        // Get bounding rectangle for text
        //---------
        Font f = CreateRotatedFont("Tahoma", 10, angle);
        SizeF sf = _G.MeasureString(text, f);

        MathTools.Rectangle startRect = new MathTools.Rectangle(0, 0, sf.Width, 0, sf.Width, -sf.Height, 0, -sf.Height);
        MathTools.Rectangle boundingRect = MathTools.MathOperations.RotateRectangle(startRect, angle);

        //---------
        // Check that rotated text does not exceed current image width and height
        //---------
        int newX = y;
        if (newX + boundingRect.MinX < 0)
        {
          newX = ((int)boundingRect.MinX) * -1;
          isOutOfBounds = true;
        }
        if (newX + boundingRect.MaxX >= Height)
        {
          newX = (int)(Height - 1 - boundingRect.MaxX);
          isOutOfBounds = true;
        }

        int newY = x;
        if (newY - boundingRect.MaxY < 0)
        {
          newY = (int)boundingRect.MaxY;
          isOutOfBounds = true;
        }
        if (newY - boundingRect.MinY >= Width)
        {
          newY = (int)(Width - 1 + boundingRect.MinY);
          isOutOfBounds = true;
        }

        //---------
        // Draw at corrected position
        //---------
        if (!isOutOfBounds || autoAdjust)
          DoDrawRotatedString(text, f, b, newX, newY, angle);
        f.Dispose();
      }
    }

    //#################################################################################
    /// <summary>
    /// Creates the Font for text rotated along its baseline; DoDrawRotatedString turns it.
    /// </summary>
    /// <param name="faceName">The name of the font face to use.</param>
    /// <param name="fontHeight">The height of the font.</param>
    /// <param name="angle">The rotation angle of the text, 0 to 360 degrees.</param>
    /// <returns>Returns the Font; the angle is applied when the text is drawn.</returns>
    private Font CreateRotatedFont(string faceName, int fontHeight, float angle)
    {
      // Set text props in LOGFONT struct
      LogFont lf = new LogFont();
      // With fontHeight 10 at 192 DPI, Height becomes -20 and the Font below is created 20 pixels
      // high; at 96 DPI it stays 10.
      lf.Height = (int)((fontHeight * -1f) * (_G.DpiY / 96f));  // Font height in pixels, take DPI into account
      // Negative angles are moved into 0-360: -90 becomes 270, stored as an escapement of 2700
      // tenths of a degree.
      if (angle < 0f) angle = 360f + angle;
      lf.Escapement = (int)(angle * 10);
      lf.Orientation = lf.Escapement;
      lf.Width = 0;                                             // Font width = font aspect ratio
      lf.Weight = 0;                                            // No weight (bold, italicized, etc)
      lf.Italic = 0;
      lf.Underline = 0;
      lf.StrikeOut = 0;
      lf.CharSet = LogFontCharSet.Default;          // Do not change, use only font default
      lf.OutPrecision = 0;
      lf.ClipPrecision = 0;
      lf.Quality = LogFontQuality.ClearType;
      lf.PitchAndFamily = 0;
      lf.FaceName = faceName;

      // The font itself carries no angle here: the escapement is applied by
      // DoDrawRotatedString, counter-clockwise about the text's top-left corner.
      return new Font(lf.FaceName, -lf.Height, GraphicsUnit.Pixel);
    }

    //#################################################################################
    private void DoDrawRotatedString(string text, Font f, Brush b, int x, int y, float angle)
    {
      // Saving and restoring the state keeps the translation and rotation from carrying over into
      // later drawing on the shared Graphics.
      System.Drawing.Drawing2D.GraphicsState state = _G.Save();
      _G.TranslateTransform(x, y);
      // RotateTransform turns clockwise for positive values, hence the negation.
      _G.RotateTransform(-angle);
      // NoWrap and NoClip keep the string on one line at full length, with no layout box cutting
      // it off.
      _G.DrawString(text, f, b, 0, 0, new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip));
      _G.Restore(state);
    }
    #endregion
  }
}
