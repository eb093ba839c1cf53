/*
 * Converts an angle between decimal degrees and a degrees/minutes/seconds form and formats it as
 * text. The sign is kept in its own flag, because the integer degrees part is 0 for angles between
 * -1 and 0 and cannot carry the sign by itself.
 */
using System;
using System.Globalization;

namespace SurveyToGo.ExecuteEngines
{
  public class DegreesMinutesSeconds
  {
    private int degrees;
    public int Degrees
    {
      get { return this.degrees; }
    }

    private int minutes;
    public int Minutes
    {
      get { return this.minutes; }
    }


    private double seconds;
    public double Seconds
    {
      get { return this.seconds; }
    }
    
    private bool mIsNegative;

    public DegreesMinutesSeconds(double decimalDegrees)
    {
      this.mIsNegative = decimalDegrees < 0;

      // The cast truncates toward zero, so degrees keep the sign. For -12.5: degrees = -12,
      // minutesDouble = (12.5 - 12) * 60 = 30, minutes = 30, seconds = 0.
      this.degrees = (int)decimalDegrees;
      double minutesDouble = (Math.Abs(decimalDegrees) - Math.Abs(this.degrees)) * 60;
      this.minutes = (int)minutesDouble;
      this.seconds = (minutesDouble - this.minutes) * 60;
    }

    public DegreesMinutesSeconds(int degrees, int minutes, double seconds)
    {
      // In this constructor the sign comes from degrees alone. Minutes and seconds are treated as
      // magnitudes when converting back.
      this.mIsNegative = degrees < 0;
      this.degrees = degrees;
      this.minutes = minutes;
      this.seconds = seconds;
    }

    public double ToDecimalDegrees()
    {
      // The magnitude is built from |degrees| and then the stored sign is applied. For example,
      // -12, 30, 0 gives (12 + 0.5) * -1 = -12.5.
      double decimaldegrees = Math.Abs(this.degrees) + (double)this.minutes / 60 + this.seconds / 3600;
      int sign = this.mIsNegative ? -1 : 1;
      return decimaldegrees * sign;
    }

    public override string ToString()
    {
      // The explicit "-" covers negative angles whose degrees part is 0; for example, -0.5 prints
      // as -0° 30' 0.00". Seconds always show two decimals in invariant culture.
      return String.Format(CultureInfo.InvariantCulture,"{0}° {1}' {2}\"", (this.mIsNegative && this.degrees == 0 ? "-" : "") + this.degrees, this.minutes, this.seconds.ToString("N2", CultureInfo.InvariantCulture));
    }
  }
}
