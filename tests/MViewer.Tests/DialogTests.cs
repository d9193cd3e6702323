/*
 * Drives the dialogs through Driver: the search dialog, the sensor settings and temperature range
 * forms, offset calibration and data export. Some are opened on their own and some inside a full
 * Presenter run against the sensors on Driver.Port. After a run, changed device settings such as
 * the output unit or the temperature range are read back over a new ModbusReader. They are then
 * written back to kPa or to 0 and 60, so later tests meet the same device state.
 * Properties.Settings.Default.TMode is shared by all tests and reset to 0 for each one.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Oblador.BusSens;
using Xunit;
using ZedGraph;

namespace Oblador.MViewer.Tests
{
    /// <summary>
    /// The dialogs of the search and of a window's menu; the bus ones on the stand-in.
    /// </summary>
    public class DialogTests
    {
        /// <summary>
        /// xUnit constructs the class for every test, so this undoes the TMode of 2 that one test
        /// sets.
        /// </summary>
        public DialogTests()
        {
            Properties.Settings.Default.TMode = 0;
        }

        /// <summary>
        /// Search dialog: finds the stand-in's sensor id, polled every 4 s, and presses OK.
        /// </summary>
        static void Search(IdInputForm search, string id)
        {
            Driver.SearchIds(search, id);
            // Only the first found sensor gets the 4 s interval; callers search a single id.
            search.SensorList[0].Interval = TimeSpan.FromSeconds(4);
            Driver.Click(search, "btOK");
        }

        /// <summary>
        /// Sensor Settings of window: waits for the values read, then sets the output unit, runs
        /// beforeOK if given and presses OK.
        /// </summary>
        static void SetUnit(VisualForm window, PressureUnit unit, Action<SensorProperties> beforeOK = null)
        {
            // The sensors hold kPa between tests, so waiting for cbUnit to show kPa tells that the
            // form's read has arrived before the new unit is picked.
            Driver.WhenOpen<SensorProperties>(() => Driver.Click(window, "tsmiSensorConfig"), props =>
            {
                ComboBox box = Driver.Get<ComboBox>(props, "cbUnit");
                Driver.WaitFor(() => box.SelectedIndex == (int)PressureUnit.kPa);
                box.SelectedIndex = (int)unit;
                beforeOK?.Invoke(props);
                Driver.Click(props, "btOK");
            });
        }

        /// <summary>
        /// Writes the unit straight over a new reader, bypassing the forms; used to put a sensor
        /// back to kPa.
        /// </summary>
        static void WriteOutputUnit(byte id, PressureUnit unit)
        {
            Sensor sensor = new Sensor { Id = id, OutputUnit = unit };
            new ModbusReader { PortName = Driver.Port }.WriteAndCheck(sensor, new[] { "OutputUnit" });
        }

        [Fact]
        public void OffsetCalibrationHandsTheEnteredPressureInRangeUnits()
        {
            // As Presenter.SetZero sets it up; the window shows bar, the sensor's range is in kPa.
            Sensor sensor = new Sensor { OutputUnit = PressureUnit.Bar };
            sensor.Range.Unit = PressureUnit.kPa;
            double handed = 0;
            // The constructor gets the window's unit index, and the action receives the entered
            // pressure in the range unit: 2 bar arrives as 2 × 100 = 200 kPa.
            PressureRequest request = new PressureRequest((int)sensor.OutputUnit) { Sensor = sensor, SetZeroShiftAction = p => handed = p };
            Driver.WhenOpen<PressureRequest>(() => Assert.Equal(DialogResult.OK, request.ShowDialog()), form =>
            {
                Driver.Get<TextBox>(form, "tbPressureInput").Text = "2";
                Driver.Click(form, "btOK");
            });
            Assert.Equal(200, handed, 9);

            // When the action throws, its message is shown in a box, the form stays open and only
            // Cancel ends it.
            request = new PressureRequest((int)sensor.OutputUnit) { Sensor = sensor, SetZeroShiftAction = p => { throw new Exception("refused"); } };
            Driver.WhenOpen<PressureRequest>(() => Assert.Equal(DialogResult.Cancel, request.ShowDialog()), form =>
            {
                Driver.Get<TextBox>(form, "tbPressureInput").Text = "2";
                Assert.Equal(new[] { "refused" }, Driver.Messages(() => Driver.Click(form, "btOK")));
                Assert.True(form.Visible);
                Driver.Click(form, "btCancel");
            });

            request = new PressureRequest((int)sensor.OutputUnit) { Sensor = sensor, SetZeroShiftAction = p => handed = p };
            Driver.WhenOpen<PressureRequest>(() => Assert.Equal(DialogResult.OK, request.ShowDialog()), form =>
            {
                // Choosing defaults hands on NaN instead of a pressure.
                Driver.Get<RadioButton>(form, "rbDefaults").Checked = true;
                Driver.Click(form, "btOK");
            });
            Assert.True(double.IsNaN(handed));
        }

        [Fact]
        public void SearchFindsTheListedSensorsAndReportsTheSilentOnes()
        {
            IdInputForm search = new IdInputForm(new ModbusReader());
            Driver.WhenOpen<IdInputForm>(() => search.ShowDialog(), form =>
            {
                // "1-2, 9" expands to ids 1, 2 and 9. Id 9 does not answer, so only two sensors
                // are listed and tbInfo names 9.
                Driver.SearchIds(form, "1-2, 9");
                Assert.Equal(new byte[] { 1, 2 }, form.SensorList.Select(s => s.Id));
                Assert.Equal(new uint[] { 100011, 100022 }, form.SensorList.Select(s => s.Serial));
                Assert.Equal(new[] { "1 100011", "2 100022" }, Driver.Get<ListView>(form, "lvSensors").Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));
                TextBox info = Driver.Get<TextBox>(form, "tbInfo");
                Assert.Equal(LangVisualizer.messageSensWithId + "9" + LangVisualizer.messageNoReply, info.Text);

                // A bad id list only changes the info text; the two sensors found before stay in
                // SensorList.
                Driver.Get<TextBox>(form, "tbIds").Text = "1, x";
                Driver.Click(form, "btPoll");
                Assert.Equal(LangVisualizer.messageInadmissibleSymbols, info.Text);
                Assert.Equal(2, form.SensorList.Count);
                Driver.Click(form, "btExit");
            });
        }

        [Fact]
        public void SensorSettingsWriteTheUnit_TheWindowsGraphAndExportAreRescaled()
        {
            // With temperature shown, a poll reads the pressure and, 100 ms later, the temperature
            // before it hands both to the window.
            Properties.Settings.Default.TMode = 2;
            Driver.RunPresenter(search => Search(search, "2"), windows =>
            {
                // Readings pile up in two places, the first curve's points and the export table,
                // and both are checked for rescaling.
                PointPairList points = (PointPairList)Driver.Get<ZedGraphControl>(windows[0], "GraphControl").GraphPane.CurveList[0].Points;
                DataTable export = Driver.Get<DataTable>(windows[0], "readingsTable");
                Driver.WaitFor(() => points.Count > 0 && export.Rows.Count > 0);
                double before = points[0].Y;
                float exported = (float)export.Rows[0]["Давление"];
                int count = points.Count;
                // OK is pressed between the two reads of a poll, while a reading in kPa is on its way.
                SetUnit(windows[0], PressureUnit.Bar, props =>
                {
                    // Waits until LastReadTime changes, marking a fresh read, and then 150 ms
                    // more. This way the unit switch meets a poll in progress rather than an idle
                    // window.
                    DateTime polled = props.Sensor.LastReadTime;
                    Driver.WaitFor(() => props.Sensor.LastReadTime != polled);
                    System.Threading.Thread.Sleep(150);
                });
                // A 250 kPa range stays below 10 in bar, so all points and rows below 10 mean none
                // kept a kPa value. The first point must be exactly one hundredth of its old
                // value, and the float export is compared to 5 digits.
                Driver.WaitFor(() => points.Count > count && points.All(p => p.Y < 10));
                Assert.All(export.Rows.Cast<DataRow>(), row => Assert.True((float)row["Давление"] < 10));
                Assert.Equal(before * 0.01, points[0].Y, 9);
                Assert.Equal(exported * 0.01, (float)export.Rows[0]["Давление"], 5);
            });

            // The device's unit is read first and kPa is written back before the assert, so a
            // failing assert still leaves sensor 2 in kPa.
            Sensor again = new Sensor { Id = 2 };
            new ModbusReader { PortName = Driver.Port }.Read(again, "OutputUnit");
            WriteOutputUnit(2, PressureUnit.kPa);
            Assert.Equal(PressureUnit.Bar, again.OutputUnit);
        }

        [Fact]
        public void OffsetCalibrationOfASensorInPercentOffersItsRangeUnit()
        {
            try
            {
                Driver.RunPresenter(search => Search(search, "1"), windows =>
                {
                    // With the window in percent, the calibration dialog offers the range unit,
                    // kPa, rather than percent.
                    SetUnit(windows[0], PressureUnit.pcnt);
                    Driver.WhenOpen<PressureRequest>(() => Driver.Click(windows[0], "tsmiSetZero"), request =>
                    {
                        Assert.Equal((int)PressureUnit.kPa, Driver.Get<ComboBox>(request, "cbUnit").SelectedIndex);
                        Driver.Click(request, "btCancel");
                    });
                });
            }
            finally
            {
                WriteOutputUnit(1, PressureUnit.kPa);
            }
        }

        [Fact]
        public void TemperatureRangeIsReadAndWritten_AnEmptyBoxKeepsTheFormOpen()
        {
            Driver.RunPresenter(search => Search(search, "1"), windows =>
                Driver.WhenOpen<SensorProperties>(() => Driver.Click(windows[0], "tsmiSensorConfig"), props =>
                {
                    // The wait lets the settings form finish its read before the button is used.
                    // The temperature form then shows 0 and 60, the values restored at the end.
                    Driver.WaitFor(() => Driver.Get<Button>(props, "btTemperature").Visible);
                    Driver.WhenOpen<TemperatureForm>(() => Driver.Click(props, "btTemperature"), form =>
                    {
                        TextBox down = Driver.Get<TextBox>(form, "tbRangeTDown"), up = Driver.Get<TextBox>(form, "tbRangeTUp");
                        Driver.WaitFor(() => down.Text == "0" && up.Text == "60");
                        // With id 9 the read gets no answer: the box shows Lang.NoReply and the
                        // upper bound keeps 60.
                        form.Sensor.Id = 9;
                        Assert.Equal(new[] { Lang.NoReply }, Driver.Messages(() => Driver.Click(form, "btnRead")));
                        form.Sensor.Id = 1;
                        Assert.Equal("60", up.Text);
                        // An empty lower bound gives an Error box and keeps the form open. Then 5
                        // and 70 are written, which closes it with OK.
                        down.Text = "";
                        Assert.Equal(new[] { "Error" }, Driver.Messages(() => Driver.Click(form, "btnWrite")));
                        Assert.True(form.Visible);
                        down.Text = "5";
                        up.Text = "70";
                        Driver.Click(form, "btnWrite");
                        Assert.Equal(DialogResult.OK, form.DialogResult);
                    });
                    Driver.Click(props, "btCancel");
                }));

            ModbusReader reader = new ModbusReader { PortName = Driver.Port };
            Sensor again = new Sensor { Id = 1 };
            reader.Read(again, new[] { "RangeTDown", "RangeTUp" });
            // Keeps what was written, restores 0 and 60, and only then asserts 5 and 70, so the
            // device gets its range back either way.
            uint[] written = { again.RangeTDown, again.RangeTUp };
            again.RangeTDown = 0;
            again.RangeTUp = 60;
            reader.WriteAndCheck(again, new[] { "RangeTDown", "RangeTUp" });
            Assert.Equal(new uint[] { 5, 70 }, written);
        }

        [Fact]
        public void SensorSettingsStayOpenWhenTheWriteFails()
        {
            SensorProperties props = new SensorProperties(new ModbusReader { PortName = Driver.Port }) { Sensor = new Sensor { Id = 1 } };
            Driver.WhenOpen<SensorProperties>(() => props.ShowDialog(), form =>
            {
                ComboBox unit = Driver.Get<ComboBox>(form, "cbUnit");
                Driver.WaitFor(() => unit.SelectedIndex == (int)PressureUnit.kPa);
                // Id 9 is set after the read, so the write on OK fails; the form shows NoReply and
                // stays open until Cancel.
                form.Sensor.Id = 9;
                unit.SelectedIndex = (int)PressureUnit.Bar;
                Assert.Equal(new[] { Lang.NoReply }, Driver.Messages(() => Driver.Click(form, "btOK")));
                Assert.True(form.Visible);
                Driver.Click(form, "btCancel");
            });
        }

        [Fact]
        public void ExportWritesFormattedRows_IntervalDropsRowsThatComeTooSoon()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Дата", typeof(string));
            table.Columns.Add("Давление", typeof(float));
            table.Columns.Add("Температура", typeof(float));
            table.Rows.Add("01.02.2026 10:00:00.00", 1.5f, 20.25f);
            table.Rows.Add("01.02.2026 10:00:00.50", 2.5f, 20.5f);
            table.Rows.Add("01.02.2026 10:00:01.20", 3.5f, 21f);
            // The same temp file is used twice. The second check expects only two lines, so Export
            // replaces the file's contents.
            string file = Path.GetTempFileName();

            // With 2 as the second argument each line carries date, pressure and temperature; with
            // 0 below, the temperature column is left out.
            ExportForm export = new ExportForm(table, 2, "{0:F2} kPa", "{0:F1} °C");
            export.Export(file);
            Assert.Equal(new[]
            {
                "01.02.2026 10:00:00.00;" + string.Format("{0:F2} kPa;{1:F1} °C", 1.5, 20.25f),
                "01.02.2026 10:00:00.50;" + string.Format("{0:F2} kPa;{1:F1} °C", 2.5, 20.5),
                "01.02.2026 10:00:01.20;" + string.Format("{0:F2} kPa;{1:F1} °C", 3.5, 21),
            }, File.ReadAllLines(file));

            export = new ExportForm(table, 0, "{0:F2} kPa", "{0:F1} °C");
            // A 1000 ms interval keeps the first row, drops the row 0.5 s later, and keeps the row
            // 1.2 s after the first.
            Driver.Get<RadioButton>(export, "rbInterval").Checked = true;
            Driver.Get<NumericUpDown>(export, "nudInterval").Value = 1000;
            export.Export(file);
            Assert.Equal(new[] { "01.02.2026 10:00:00.00;" + string.Format("{0:F2} kPa", 1.5), "01.02.2026 10:00:01.20;" + string.Format("{0:F2} kPa", 3.5) }, File.ReadAllLines(file));
        }
    }
}
