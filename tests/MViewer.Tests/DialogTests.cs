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
        public DialogTests()
        {
            Properties.Settings.Default.TMode = 0;
        }

        [Fact]
        public void OffsetCalibrationHandsTheEnteredPressureInRangeUnits()
        {
            // As Presenter.SetZero sets it up; the window shows bar, the sensor's range is in kPa.
            Sensor sensor = new Sensor { OutputUnit = PressureUnit.Bar };
            sensor.Range.Unit = PressureUnit.kPa;
            double handed = 0;
            PressureRequest request = new PressureRequest((int)sensor.OutputUnit) { Sensor = sensor, SetZeroShiftAction = p => handed = p };
            Driver.WhenOpen<PressureRequest>(() => Assert.Equal(DialogResult.OK, request.ShowDialog()), form =>
            {
                Driver.Get<TextBox>(form, "tbPressureInput").Text = "2";
                Driver.Click(form, "btOK");
            });
            Assert.Equal(200, handed, 9);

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
                Driver.Get<ComboBox>(form, "cbPort").Text = Driver.Port;
                Driver.Get<RadioButton>(form, "rbManual").Checked = true;
                Driver.Get<TextBox>(form, "tbIds").Text = "1-2, 9";
                Driver.Click(form, "btPoll");
                Assert.Equal(new byte[] { 1, 2 }, form.SensorList.Select(s => s.Id));
                Assert.Equal(new uint[] { 100011, 100022 }, form.SensorList.Select(s => s.Serial));
                Assert.Equal(new[] { "1 100011", "2 100022" }, Driver.Get<ListView>(form, "lvSensors").Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));
                TextBox info = Driver.Get<TextBox>(form, "tbInfo");
                Assert.Equal(LangVisualizer.messageSensWithId + "9" + LangVisualizer.messageNoReply, info.Text);

                Driver.Get<TextBox>(form, "tbIds").Text = "1, x";
                Driver.Click(form, "btPoll");
                Assert.Equal(LangVisualizer.messageInadmissibleSymbols, info.Text);
                Assert.Equal(2, form.SensorList.Count);
                Driver.Click(form, "btExit");
            });
        }

        [Fact]
        public void SensorSettingsWriteTheUnitAndTheWindowIsRescaled()
        {
            Sensor sensor = null;
            Driver.RunPresenter(search =>
            {
                Driver.Get<ComboBox>(search, "cbPort").Text = Driver.Port;
                Driver.Get<RadioButton>(search, "rbManual").Checked = true;
                Driver.Get<TextBox>(search, "tbIds").Text = "2";
                Driver.Click(search, "btPoll");
                sensor = search.SensorList[0];
                sensor.Interval = TimeSpan.FromSeconds(4);
                Driver.Click(search, "btOK");
            }, windows =>
            {
                IPointList points = Driver.Get<ZedGraphControl>(windows[0], "GraphControl").GraphPane.CurveList[0].Points;
                Driver.WaitFor(() => points.Count > 0);
                double before = points[0].Y;
                Driver.WhenOpen<SensorProperties>(() => Driver.Click(windows[0], "tsmiSensorConfig"), props =>
                {
                    ComboBox unit = Driver.Get<ComboBox>(props, "cbUnit");
                    Driver.WaitFor(() => unit.SelectedIndex == (int)PressureUnit.kPa);
                    unit.SelectedIndex = (int)PressureUnit.Bar;
                    Driver.Click(props, "btOK");
                });
                Assert.Equal(before * 0.01, points[0].Y, 9);
            });

            ModbusReader reader = new ModbusReader { PortName = Driver.Port };
            Sensor again = new Sensor { Id = 2 };
            reader.Read(again, "OutputUnit");
            Assert.Equal(PressureUnit.Bar, again.OutputUnit);
            again.OutputUnit = PressureUnit.kPa;
            reader.WriteAndCheck(again, new[] { "OutputUnit" });
        }

        [Fact]
        public void SensorSettingsStayOpenWhenTheWriteFails()
        {
            SensorProperties props = new SensorProperties(new ModbusReader { PortName = Driver.Port }) { Sensor = new Sensor { Id = 1 } };
            Driver.WhenOpen<SensorProperties>(() => props.ShowDialog(), form =>
            {
                ComboBox unit = Driver.Get<ComboBox>(form, "cbUnit");
                Driver.WaitFor(() => unit.SelectedIndex == (int)PressureUnit.kPa);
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
            string file = Path.GetTempFileName();

            ExportForm export = new ExportForm(table, 2, "{0:F2} kPa", "{0:F1} °C");
            export.Export(file);
            Assert.Equal(new[]
            {
                "01.02.2026 10:00:00.00;" + string.Format("{0:F2} kPa;{1:F1} °C", 1.5, 20.25f),
                "01.02.2026 10:00:00.50;" + string.Format("{0:F2} kPa;{1:F1} °C", 2.5, 20.5),
                "01.02.2026 10:00:01.20;" + string.Format("{0:F2} kPa;{1:F1} °C", 3.5, 21),
            }, File.ReadAllLines(file));

            export = new ExportForm(table, 0, "{0:F2} kPa", "{0:F1} °C");
            Driver.Get<RadioButton>(export, "rbInterval").Checked = true;
            Driver.Get<NumericUpDown>(export, "nudInterval").Value = 1000;
            export.Export(file);
            Assert.Equal(new[] { "01.02.2026 10:00:00.00;" + string.Format("{0:F2} kPa", 1.5), "01.02.2026 10:00:01.20;" + string.Format("{0:F2} kPa", 3.5) }, File.ReadAllLines(file));
        }
    }
}
