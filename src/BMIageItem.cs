/*
 * Holds, for one AgeMonths value and a Female flag, ten double values P03 through P97. The empty
 * constructor leaves them at zero and Female at true.
 */
namespace MyWeight
{
  public class BMIageItem
  {
    public bool Female = true;
    public float AgeMonths = 0;
    public double P03 = 0;
    public double P05 = 0;
    public double P10 = 0;
    public double P25 = 0;
    public double P50 = 0;
    public double P75 = 0;
    public double P85 = 0;
    public double P90 = 0;
    public double P95 = 0;
    public double P97 = 0;


    public BMIageItem()
    {

    }
  }
}
