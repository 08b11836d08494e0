/*
 * Two plain data holders. BMITableRecord is one table row: a BMI value with a weight, a
 * description, and a flag marking the user's own weight. BMIRange pairs an upper BMI bound with a
 * line colour and a description. Neither class checks its values.
 */
using System.Drawing;

namespace MyWeight
{
  public class BMITableRecord
  {
    public float BMI = 0;
    public float Weight = 0;
    public bool YourWeightInd = false;
    public string Description = "";

    //#################################################################################
    public BMITableRecord(float bmi, float weight, string desc)
    {
      // Both constructors go through SetVariables. This one passes false, so a row is flagged only
      // when the four-argument form is used.
      this.SetVariables(bmi, weight, desc, false);
    }

    //#################################################################################
    public BMITableRecord(float bmi, float weight, string desc, bool yourWeight)
    {
      this.SetVariables(bmi, weight, desc, yourWeight);
    }

    //#################################################################################
    public void SetVariables(float bmi, float weight, string desc, bool yourWeight)
    {
      BMI = bmi;
      Weight = weight;
      Description = desc;
      YourWeightInd = yourWeight;
    }
  }

  public class BMIRange
  {
    public float RangeMax = 0;
    public Color LineColor = Color.Transparent;
    public string Description = "";

    //#################################################################################
    public BMIRange(float rangeMax, Color lineColor, string desc)
    {
      RangeMax = rangeMax;
      LineColor = lineColor;
      Description = desc;
    }
  }
}
