using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;


namespace Oblador.MViewer
{
  class Reader
  {
    public Reader(Action<Sensor> reader, List<Sensor> sensors, Action<Sensor> NewP, Action<Sensor, Exception> error)
    {
      this.reader = reader;
      this.sensors = sensors;
      this.NewP = NewP;
      this.Error = error;
      // MinValue makes every sensor due on the first pass of the loop.
      foreach (Sensor s in sensors)
        s.LastReadTime = DateTime.MinValue;
      th = new Thread(loop);
      // Background thread, so it does not keep the process alive once the UI exits.
      th.Priority = ThreadPriority.Highest;
      th.IsBackground = true;
      th.Start();
    }

    public void Stop()
    {
      running = false;
      // Busy-waits until the loop notices the flag; this can take up to a full sensor read plus a
      // sleep of at most one second.
      while (th.IsAlive)
      {}
    }

    List<Sensor> sensors;
    Thread th;
    Action<Sensor> reader;
    volatile bool running = true;

    Stopwatch sw = new Stopwatch();
    Action<Sensor> NewP { get; set; }
    Action<Sensor, Exception> Error { get; set; }

    DateTime GetMinNextTime(IEnumerable<Sensor> sensors)
    {
      DateTime min = DateTime.MaxValue;
      foreach (Sensor sens in sensors)
        if (sens.LastReadTime + sens.Interval < min)
          min = sens.LastReadTime + sens.Interval;
      return min;
    }

    void loop()
    {
      TimeSpan oneSecond = new TimeSpan(0, 0, 1);
      // The loop ends on Stop, or on its own when the last sensor is removed before a wait.
      while (sensors.Count > 0 && running )
      {
        DateTime minNextTime;
        lock (sensors)
        {
          minNextTime = GetMinNextTime(sensors);
        }
        TimeSpan ts = minNextTime - DateTime.Now;
        while (ts.Ticks > 0 && running)
        {
          // Long waits are cut into one-second sleeps so Stop is noticed and the due time is
          // recomputed as intervals change.
          if (ts > oneSecond)
          {
            Thread.Sleep(oneSecond);
            lock (sensors)
              minNextTime = GetMinNextTime(sensors);
            ts = minNextTime - DateTime.Now;
          }
          else
          {
            Thread.Sleep(ts);
            break;
          }
        }
        
        Sensor[] sens;
        lock (sensors)
        {
          // Polling uses a snapshot so the lock is not held during slow bus I/O.
          sens = sensors.ToArray();
        }

        if( sens.Length > 0)
          sens[0].IsFirst = true;
        foreach (Sensor s in sens)
          if (s.LastReadTime + s.Interval < DateTime.Now)
          // Held from the read until the reading is handed on; SensorProperties takes it to write a
          // new unit, so no reading taken in the old unit reaches the window after the rescale.
          lock (s)
          {
            bool success = false;
            try
            {
              s.RealInterval = DateTime.Now - s.LastReadTime;
              // RealInterval records the actual spacing since the previous read, which can exceed
              // Interval when the bus is busy.
              s.LastReadTime = DateTime.Now;
              sw.Reset();
              sw.Start();
              reader.Invoke(s);
              success = true;
            }
            catch (Exception ex)
            {
              Error.Invoke(s, ex);
            }
            if (success)
            {
              //сенсору нужно отдохнуть
              if(s.CurrentPreasure > 0.01)
                Thread.Sleep(10);
              // Called only after a successful read; failures go to Error instead.
              NewP.Invoke(s);
            }
          }
      
      }
    }


  }
}
