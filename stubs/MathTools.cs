// Replacement for the MathTools library, which cannot be had here: the rectangle and its
// rotation that GraphicsTools uses to keep turned text inside the chart.
using System;

namespace MathTools
{
  /// <summary>
  /// Four corners in order, y growing upwards.
  /// </summary>
  public class Rectangle
  {
    public float[] X = new float[4];
    public float[] Y = new float[4];

    public Rectangle(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
    {
      X = new float[] { x1, x2, x3, x4 };
      Y = new float[] { y1, y2, y3, y4 };
    }

    public float MinX { get { return Math.Min(Math.Min(X[0], X[1]), Math.Min(X[2], X[3])); } }
    public float MaxX { get { return Math.Max(Math.Max(X[0], X[1]), Math.Max(X[2], X[3])); } }
    public float MinY { get { return Math.Min(Math.Min(Y[0], Y[1]), Math.Min(Y[2], Y[3])); } }
    public float MaxY { get { return Math.Max(Math.Max(Y[0], Y[1]), Math.Max(Y[2], Y[3])); } }
  }

  public class MathOperations
  {
    /// <summary>
    /// Turns every corner about the origin, counter-clockwise by the given degrees.
    /// </summary>
    public static Rectangle RotateRectangle(Rectangle rectangle, float degrees)
    {
      double a = degrees * Math.PI / 180.0;
      float[] x = new float[4];
      float[] y = new float[4];
      for (int i = 0; i < 4; i++)
      {
        x[i] = (float)(rectangle.X[i] * Math.Cos(a) - rectangle.Y[i] * Math.Sin(a));
        y[i] = (float)(rectangle.X[i] * Math.Sin(a) + rectangle.Y[i] * Math.Cos(a));
      }
      return new Rectangle(x[0], y[0], x[1], y[1], x[2], y[2], x[3], y[3]);
    }
  }
}
