/*
 * Adds the viewer's polling state to ModbusSensor: the reading interval and timing, the window
 * that shows it and the first-in-pass flag. Defaults are a 0 to 1 range, a -10 to 10 RangeT and
 * 500 ms.
 */
using System;
using Oblador.BusSens;


namespace Oblador.MViewer
{
  public class Sensor : ModbusSensor
  {
    public TimeSpan RealInterval;
    public Sensor()
    {
      Range.Down = 0;
      Range.Up = 1;
      RangeT.Down = -10;
      RangeT.Up = 10;
      Interval = new TimeSpan(days: 0, hours: 0, minutes: 0, seconds: 0, milliseconds: 500);
      IsFirst = false;
    }

    TimeSpan interval;
    public TimeSpan Interval { get { return interval; } set { interval = value; } }
    public DateTime LastReadTime;
    public VisualForm Form;
    public bool IsFirst;

    public uint Number
    {
      get { return Serial; }
      set { Serial = value; }
    }
  }
}
