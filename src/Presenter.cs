/*
 * Drives the viewer: Run asks for sensors in an id dialog, builds one VisualForm per sensor wired
 * to this object's callbacks, tiles the windows and starts a Reader. The Reader's per-sensor
 * action sends "Start" when the Modbus reader's WMode asks for it, then reads pressure,
 * temperature or both, as chosen by the saved TMode setting. Results come back on the Reader's
 * thread through NewP, NewT, NewPT and Error. These pass a reading to a window only while its
 * sensor is still in the shared sensors list, and closing a window removes its sensor under the
 * same lock. Graphs are redrawn on the UI thread when the application is idle, one window per idle
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Oblador.BusSens;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Oblador.Controls;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;

namespace Oblador.MViewer
{
  class Presenter
  {

    Form view;
    /// <summary>
    /// Shared with the Reader, which reads it under a lock on this list; the callbacks and
    /// FormClosing lock on it too.
    /// </summary>
    List<Sensor> sensors = new List<Sensor>();
    Reader reader;
    /// <summary>
    /// Scratch list reused by every Application_Idle call, cleared at its start.
    /// </summary>
    List<VisualForm> formsToRedraw = new List<VisualForm>();
    ModbusReader mReader;
    public Presenter()
    {
      CreateXML();

      view = new Form();
    }

    /// <summary>
    /// Writes default settings only when config.xml does not exist; an existing file is left as it
    /// is.
    /// </summary>
    void CreateXML()
    {
      if (File.Exists("config.xml") == false)
      {
        using (StreamWriter s = new StreamWriter(Environment.CurrentDirectory + "\\config.xml"))
        {
          s.Write(
@"<?xml version=""1.0""?>
<configs>
	<config name =""lang"" value=""ru""></config>
	<config name =""minRangeP"" value=""0.1""></config>
	<config name =""minRangeT"" value=""0.01""></config>
	<config name =""resolutionP"" value=""5""></config>
	<config name =""resolutionT"" value=""3""></config>
	<config name =""ModeTEnabled"" value=""true""></config>
</configs>");
        }
      }
    }

    void Arrange()
    {
      VisualForm[] forms = new VisualForm[sensors.Count];
      for (int i = 0; i < forms.Length; i++)
        forms[i] = sensors[i].Form;

      // Columns are the floor of the square root of the count and rows the ceiling of count over
      // columns: 5 windows give 2 columns and 3 rows, 10 give 3 and 4.
      int n = forms.Length, x =
          (int)Math.Truncate(Math.Sqrt(n));
      int y = (int)Math.Ceiling(1.0 * n / x);

      Rectangle rect = Screen.PrimaryScreen.WorkingArea;
      // One tile per grid cell, for example a 1920x1040 working area with 2 columns and 3 rows
      // gives 960x346 tiles.
      Size size = new Size(rect.Width / x, rect.Height / y);
      // A tile smaller than the form's minimum size in either direction cannot be arranged.
      if (size.Height < forms[0].MinimumSize.Height ||
          size.Width < forms[0].MinimumSize.Width)
      {
        // The windows are then left to default placement.
        MessageBox.Show(view, LangVisualizer.ManyWindows);
        foreach (VisualForm f in forms)
          f.StartPosition = FormStartPosition.WindowsDefaultLocation;
      }
      else
        for (int i = 0; i < sensors.Count; i++)
        {
          forms[i].Size = size;
          // Window i goes to column i % x and row i / x, so with 2 columns the fourth window (i =
          // 3) lands in column 1, row 1.
          forms[i].Location =
              new Point((i % x) * size.Width, (i / x) * size.Height);
        }
    }

    public void Run()
    {

      mReader = new ModbusReader();

      IdInputForm idInput = new IdInputForm(mReader);
      // Nothing is built unless the dialog returns OK; otherwise Run returns at once.
      if (idInput.ShowDialog(view) == DialogResult.OK)
      {
        Lang.Language = LangVisualizer.Language;
        foreach (Sensor sens in idInput.SensorList)
        {

          // Firmware older than versionTMode gets mode 0, the value that also selects
          // pressure-only reading below, unless TMode is 3; all others get the saved TMode.
          VisualForm f = new VisualForm(
            sens.LiteFirmVersion < ModbusSensor.versionTMode && Oblador.MViewer.Properties.Settings.Default.TMode != 3 ? 0 : Oblador.MViewer.Properties.Settings.Default.TMode);
          f.FormClosing += f_FormClosing;
          f.FormClosed += f_FormClosed;
          f.ChangeInterval = ChangeInterval;
          f.SensorConfig = SensorConfig;
          f.SetZero = SetZero;
          f.Exit = Exit;
          f.Arrange = Arrange;
          f.About = About;
          f.Help = HelpPressed;
          f.SetIntervalForAll = SetIntervalForAll;
          f.SetTimeScaleForAll = SetTimeScaleForAll;
          f.Text = LangVisualizer.Oblador15 + sens.Serial.ToString();
          f.SetInterval(sens.Interval);
          f.TimeScale = new TimeSpan(0, 2, 0);
          if (sens.LiteFirmVersion >= ModbusSensor.versionTMode)
            f.RefSens(true);
          else
            f.RefSens(false);
          // Range limits are converted from the range unit to the output unit so the axis matches
          // the readings; the temperature range is passed unconverted.
          f.SetSensorParams(
            (float)(UnitConverter.Convert(sens.Range.Unit, sens.OutputUnit, sens.Range.Down, sens.Range)),
            (float)(UnitConverter.Convert(sens.Range.Unit, sens.OutputUnit, sens.Range.Up, sens.Range)),
            (Tools.GetDescription(sens.OutputUnit)),
            sens.RangeT.Down, sens.RangeT.Up);
          sens.Form = f;
          sensors.Add(sens);
        }

        // A single window keeps its default size and position.
        if (sensors.Count > 1)
          Arrange();

        foreach (Sensor sens in sensors)
          sens.Form.Show(view);

        // TMode chooses the Reader's action: zero or less reads pressure into NewP, 3 reads
        // temperature into NewT, and other positive values read both into NewPT.
        if (!(Oblador.MViewer.Properties.Settings.Default.TMode > 0))
        {
          reader = new Reader(s =>
          {

            // WMode 1 writes Start to each sensor before each read; other positive values
            // broadcast it only for sensors flagged IsFirst.
            if (mReader.WMode > 0)
            {
              if (mReader.WMode == 1)
                mReader.Write(s, "Start");
              else
                if (s.IsFirst)
                mReader.WriteBroadcast(s, "Start");
            }

            //пошла обычная работа

            mReader.Read(s, "CurrentPreasure");
          }, sensors, NewP, Error);
        }
        else if (Oblador.MViewer.Properties.Settings.Default.TMode == 3)
        {
          reader = new Reader(s =>
          {

            if (mReader.WMode > 0)
            {
              if (mReader.WMode == 1)
                mReader.Write(s, "Start");
              else
                if (s.IsFirst)
                mReader.WriteBroadcast(s, "Start");
            }

            //пошла обычная работа

            mReader.Read(s, "CurrentTemperature");
          }, sensors, NewT, Error);
        }
        else
        {
          reader = new Reader(s =>
          {

            if (mReader.WMode > 0)
            {
              if (mReader.WMode == 1)
                mReader.Write(s, "Start");
              else
                if (s.IsFirst)
                mReader.WriteBroadcast(s, "Start");
            }

            //пошла обычная работа
            if (s.LiteFirmVersion >= ModbusSensor.versionTMode)
            {
              // These sleeps run on the Reader thread while it holds the sensor's lock, adding
              // about 200 ms to each reading of both values.
              Thread.Sleep(100);
              mReader.Read(s, "CurrentPreasure");
              Thread.Sleep(100);
              mReader.Read(s, "CurrentTemperature");
            }
            else
            {
              mReader.Read(s, "CurrentPreasure");
            }
          }, sensors, NewPT, Error);
        }

        // The message loop has no main form, so it runs until Application.Exit is called by Exit
        // or by closing the last window.
        Application.Idle += Application_Idle;
        Application.Run();
      }
    }

    void HelpPressed()
    {
      Process proc = new Process(); // create a process object (lets you start external programs)
      // Any language other than RU falls back to the English manual; the name is relative, so it
      // is looked up in the current directory.
      switch (LangVisualizer.Language)
      {
        case Language.RU:
          proc.StartInfo.FileName = "manual_ru.pdf";
          break;
        case Language.EN:
          proc.StartInfo.FileName = "manual_en.pdf";
          break;
        default: proc.StartInfo.FileName = "manual_en.pdf";
          break;
      }
      if (!System.IO.File.Exists(proc.StartInfo.FileName))
      {
        MessageBox.Show(view, LangVisualizer.FileNotFound);
        return;
      }
      try
      {
        proc.Start(); // starts the process
      }
      catch
      {
        // Start throws when the file cannot be opened, for example when no program is set up for
        // PDF files.
        MessageBox.Show(view, LangVisualizer.NotPdf);
      }

    }

    void About()
    {
      new AboutBox().ShowDialog();
    }

    void SetZero(VisualForm form)
    {
      Sensor sens = GetSensor(form);
      // The dialog offers absolute units only, so a sensor that outputs % gets its range unit.
      PressureRequest request = new PressureRequest((int)(sens.OutputUnit == PressureUnit.pcnt ? sens.Range.Unit : sens.OutputUnit));

      request.Sensor = sens;
      request.SetZeroShiftAction = pressure =>
          {
            // The dialog reports NaN to ask for the plain shift; otherwise the entered pressure is
            // applied together with the ZeroRange setting.
            if (double.IsNaN(pressure))
              sens.SetShift(mReader);
            else
              sens.SetShift(mReader, (float)pressure, Properties.Settings.Default.ZeroRange);
          };
      request.ShowDialog(form);
    }

    /// <summary>
    /// Matches by window reference and throws if that window's sensor is no longer in the list.
    /// </summary>
    Sensor GetSensor(VisualForm form)
    {
      foreach (Sensor sens in sensors)
        if (sens.Form == form)
          return sens;
      throw new Exception(LangVisualizer.SensNotFound);
    }

    void SensorConfig(VisualForm form)
    {
      Sensor sens = GetSensor(form);
      SensorProperties props = new SensorProperties(mReader);
      props.Sensor = sens;
      PressureUnit PrevUnit = sens.OutputUnit;
      // The window is rescaled only when the dialog returned OK and the output unit actually
      // changed.
      if (props.ShowDialog(form) == DialogResult.OK && sens.OutputUnit != PrevUnit)
      {

        // The window adds readings on its own thread, in the order the reader's callbacks queue
        // them. The rescale is queued behind those already handed over, which the unit write in
        // SensorProperties waited for, so they are converted with the history; later ones, read in
        // the new unit, are not.
        lock (sensors)
        {
          sens.Form.BeginInvoke((MethodInvoker)(() =>
          {
          sens.Form.SetSensorParams(
          (float)(UnitConverter.Convert(sens.Range.Unit, sens.OutputUnit, sens.Range.Down, sens.Range)),
          (float)(UnitConverter.Convert(sens.Range.Unit, sens.OutputUnit, sens.Range.Up, sens.Range)),
          (Tools.GetDescription(sens.OutputUnit)),
          sens.RangeT.Down, sens.RangeT.Up);

          // The factor from the old to the new unit rescales the values already plotted.
          sens.Form.CorrectY(UnitConverter.GetConvertK(PrevUnit, sens.OutputUnit));
          }));
        }
      }
      // Disposed whatever the dialog result.
      props.Dispose();
    }

    /// <summary>
    /// Copies the clicked window's sensor interval to all sensors; the Reader recomputes due times
    /// at least once a second, so the change takes effect without a restart.
    /// </summary>
    void SetIntervalForAll(VisualForm form)
    {
      TimeSpan interval = GetSensor(form).Interval;
      foreach (Sensor sens in sensors)
      {
        sens.Interval = interval;
        sens.Form.SetInterval(interval);
      }
    }

    /// <summary>
    /// Changes only the visible time span, not how often sensors are read.
    /// </summary>
    void SetTimeScaleForAll(VisualForm form)
    {
      TimeSpan ts = form.TimeScale;
      foreach (Sensor sens in sensors)
        sens.Form.TimeScale = ts;
    }

    /// <summary>
    /// A window with nothing waiting to be painted reports DateTime.MaxValue and is skipped. Of the
    /// rest, only the one whose unpainted point is oldest is redrawn: if A's point waited 2 s and
    /// B's 3 s, B is drawn.
    /// </summary>
    void Application_Idle(object sender, EventArgs e)
    {
      formsToRedraw.Clear();
      foreach (Sensor sens in sensors)
        if (sens.Form.FirstUnpaintedPointAdded != DateTime.MaxValue)
          formsToRedraw.Add(sens.Form);
      if (formsToRedraw.Count > 0)
      {
        VisualForm formWithOldestPoint = formsToRedraw[0];
        foreach (VisualForm form in formsToRedraw)
          if (form.FirstUnpaintedPointAdded < formWithOldestPoint.FirstUnpaintedPointAdded)
            formWithOldestPoint = form;
        formWithOldestPoint.UpdateGraph();
      }
    }

    /// <summary>
    /// The window already shows the new interval; this passes it to the sensor so the Reader uses
    /// it.
    /// </summary>
    void ChangeInterval(VisualForm form, TimeSpan interval)
    {
      GetSensor(form).Interval = interval;
    }

    void Exit()
    {
      // Stop returns only after the Reader thread has ended, so no callback reaches a window after
      // the loop exits.
      reader.Stop();
      Application.Exit();

    }

    void f_FormClosed(object sender, FormClosedEventArgs e)
    {
      // FormClosing has already removed this window's sensor, so an empty list means the last
      // window was closed.
      if (sensors.Count == 0)
      {
        reader.Stop();
        Application.Exit();
      }
    }

    void f_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Removing under the lock makes the Contains checks in the callbacks drop any later reading
      // for this sensor.
      lock (sensors)
      {
        if (sensors.Count > 0)
          sensors.Remove(GetSensor((VisualForm)sender));
      }
    }

    /// <summary>
    /// Called on the Reader thread; the lock and Contains keep readings away from a sensor whose
    /// window is closing.
    /// </summary>
    void NewP(Sensor s)
    {
      lock (sensors)
      {
        if (sensors.Contains(s))
        {
          s.Form.AddValP(s);
        }
      }
    }

    /// <summary>
    /// Sensors with firmware at versionTMode or newer were read for both values; older ones only
    /// for pressure.
    /// </summary>
    void NewPT(Sensor s)
    {
      lock (sensors)
      {
        if (sensors.Contains(s))
          if (s.LiteFirmVersion >= ModbusSensor.versionTMode)
            s.Form.AddValPT(s);
          else s.Form.AddValP(s);
      }
    }

    void NewT(Sensor s)
    {
      lock (sensors)
      {
        if (sensors.Contains(s))
          s.Form.AddValT(s);
      }
    }

    void Error(Sensor s, Exception ex)
    {
      string msg;
      // A timeout is shown as the no-reply message; any other failure shows the exception text.
      if (ex is TimeoutException)
        msg = LangVisualizer.SensNotReply;
      else
        msg = ex.Message;
      lock (sensors)
      {
        if (sensors.Contains(s))
          s.Form.ShowError(msg);
      }
    }
  }
}
