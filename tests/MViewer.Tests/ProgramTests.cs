/*
 * Tests the start and the sensor window with no bus traffic. Found fills the search dialog's list
 * with sensors on ids from 11 up and closes it with OK. Driver.RunPresenter then runs Presenter
 * with them, so every window exists while each poll fails. The tests call window methods such as
 * AddValP directly, move sliders through Scroll, click menu items, and read controls back by field
 * name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Oblador.BusSens;
using Xunit;
using ZedGraph;

namespace Oblador.MViewer.Tests
{
    /// <summary>
    /// The start and the sensor window's jobs that need no bus: sensors are handed to the
    /// search dialog as if found, on ids that no sensor answers, so their polls fail.
    /// </summary>
    public class ProgramTests
    {
        public ProgramTests()
        {
            Properties.Settings.Default.TMode = 0;
        }

        /// <summary>
        /// Id is 10 + id, so the windows get ids 11, 12 and so on.
        /// </summary>
        static Sensor NewSensor(byte id)
        {
            // Polled every 4 s: the first poll fails at once, the next comes after the test.
            Sensor sensor = new Sensor { Id = (byte)(10 + id), OutputUnit = PressureUnit.kPa, Interval = TimeSpan.FromSeconds(4) };
            sensor.Range.Up = 250;
            sensor.Range.Unit = PressureUnit.kPa;
            return sensor;
        }

        /// <summary>
        /// Setting DialogResult closes the modal search dialog at once, with the sensors added as
        /// if the search had found them.
        /// </summary>
        static Action<IdInputForm> Found(params Sensor[] sensors)
        {
            return search =>
            {
                search.SensorList.AddRange(sensors);
                search.DialogResult = DialogResult.OK;
            };
        }

        /// <summary>
        /// Setting Value alone does not raise TrackBar's Scroll event; calling the protected
        /// OnScroll raises it as a user drag would.
        /// </summary>
        static void Scroll(TrackBar bar, int value)
        {
            bar.Value = value;
            typeof(TrackBar).GetMethod("OnScroll", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(bar, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void StartWritesDefaultConfigIntoEmptyWorkingFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string previous = Environment.CurrentDirectory;
            // Presenter's constructor runs in an empty folder, and the config.xml it writes there
            // must hold six entries with these defaults.
            Environment.CurrentDirectory = folder;
            try
            {
                new Presenter();
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(folder, "config.xml"));
            var configs = doc.DocumentElement.ChildNodes.Cast<XmlNode>().ToDictionary(n => n.Attributes["name"].Value, n => n.Attributes["value"].Value);
            Assert.Equal("ru", configs["lang"]);
            Assert.Equal("0.1", configs["minRangeP"]);
            Assert.Equal("5", configs["resolutionP"]);
            Assert.Equal(6, configs.Count);
        }

        [Fact]
        public void ReadingIsShownWithUnitAndPlotted_NaNShowsDashesAndIsNotPlotted()
        {
            Sensor sensor = NewSensor(1);
            Driver.RunPresenter(Found(sensor), windows =>
            {
                VisualForm form = windows[0];
                TextBox value = Driver.Get<TextBox>(form, "tbValue");
                GraphPane pane = Driver.Get<ZedGraphControl>(form, "GraphControl").GraphPane;
                // The first poll of id 11 fails, so the box first shows the error text.
                Driver.WaitFor(() => value.Text == LangVisualizer.messageError);

                // The value box takes a reading at most every 0.2 s.
                System.Threading.Thread.Sleep(250);
                sensor.CurrentPreasure = 123.456;
                form.AddValP(sensor);
                Driver.WaitFor(() => value.Text == string.Format("{0:F2} " + LangVisualizer.pukPa, 123.456));
                // Waiting for FirstUnpaintedPointAdded to reach DateTime.MaxValue lets the window
                // finish taking in the point before the curve and axis are checked.
                Driver.WaitFor(() => form.FirstUnpaintedPointAdded == DateTime.MaxValue);
                Assert.Equal(123.456, pane.CurveList[0].Points[0].Y);
                Assert.InRange(123.456, pane.YAxis.Scale.Min, pane.YAxis.Scale.Max);

                System.Threading.Thread.Sleep(250);
                sensor.CurrentPreasure = double.NaN;
                form.AddValP(sensor);
                // NaN shows as dashes and adds no point: the curve still holds one.
                Driver.WaitFor(() => value.Text == "-----");
                Assert.Equal(1, pane.CurveList[0].Points.Count);

                // Readings from the reader thread while this thread redraws the chart.
                sensor.CurrentPreasure = 100;
                // 20000 readings come from another thread while this one keeps calling
                // UpdateGraph. A total of 1 + 20000 = 20001 points means none was lost to the
                // concurrent access.
                System.Threading.Thread reader = new System.Threading.Thread(() =>
                {
                    for (int i = 0; i < 20000; i++)
                        form.AddValP(sensor);
                });
                reader.Start();
                while (reader.IsAlive)
                    form.UpdateGraph();
                Driver.WaitFor(() => pane.CurveList[0].Points.Count == 20001);
            });
        }

        [Fact]
        public void IntervalSliderHandsTheRoundedIntervalToThePresenter()
        {
            Sensor sensor = NewSensor(1);
            // The sensor object itself must carry the rounded 500 ms, not only the window.
            Driver.RunPresenter(Found(sensor), windows =>
            {
                // Exp(46) = 5 * e^4.6 = 497 ms, rounded to whole hundreds.
                Scroll(Driver.Get<TrackBar>(windows[0], "tbInterval"), 46);
                Assert.Equal(TimeSpan.FromMilliseconds(500), sensor.Interval);
            });
        }

        [Fact]
        public void TimeScaleSliderSetsTheGraphsVisibleSpan()
        {
            Driver.RunPresenter(Found(NewSensor(1)), windows =>
            {
                // Exp(40) = 5 * e^4 = 272 s, rounded to whole minutes.
                Scroll(Driver.Get<TrackBar>(windows[0], "tbTimeScale"), 40);
                Scale x = Driver.Get<ZedGraphControl>(windows[0], "GraphControl").GraphPane.XAxis.Scale;
                // The X axis counts in days (ZedGraph dates), so the span times 86400 gives
                // seconds: 300 s.
                Assert.Equal(300, (x.Max - x.Min) * 86400, 3);
                Assert.Equal(TimeSpan.FromSeconds(300), windows[0].TimeScale);
            });
        }

        [Fact]
        public void SetForAllReachesEveryWindow()
        {
            Sensor[] sensors = { NewSensor(1), NewSensor(2), NewSensor(3) };
            Driver.RunPresenter(Found(sensors), windows =>
            {
                // Both sliders are moved in the middle window only. The two for-all items must
                // carry 500 ms and 300 s to all three sensors and windows, the button text
                // included.
                Scroll(Driver.Get<TrackBar>(windows[1], "tbInterval"), 46);
                Scroll(Driver.Get<TrackBar>(windows[1], "tbTimeScale"), 40);
                Driver.Click(windows[1], "tsmiSetIntervalForAll");
                Driver.Click(windows[1], "tsmiSetTimeScaleForAll");
                Assert.All(sensors, s => Assert.Equal(TimeSpan.FromMilliseconds(500), s.Interval));
                Assert.All(windows, w => Assert.Equal(TimeSpan.FromSeconds(300), w.TimeScale));
                Assert.All(windows, w => Assert.Equal("500" + LangVisualizer._ms, Driver.Get<Button>(w, "btInterval").Text.Trim()));
            });
        }

        [Fact]
        public void FontSizeMenuOfTheValueBoxesResizesBoth()
        {
            Driver.RunPresenter(Found(NewSensor(1)), windows =>
            {
                TextBox value = Driver.Get<TextBox>(windows[0], "tbValue");
                TextBox valueT = Driver.Get<TextBox>(windows[0], "tbValueT");
                ContextMenuStrip menu = value.ContextMenuStrip;
                Assert.Same(menu, valueT.ContextMenuStrip);
                menu.Show(value, 0, 0);
                // The item ending in ": 60px" sets size 60 in both value boxes, because they share
                // one menu.
                menu.Items.Cast<ToolStripItem>().Single(i => i.Text.EndsWith(": 60px")).PerformClick();
                menu.Close();
                Assert.Equal(60, value.Font.Size);
                Assert.Equal(60, valueT.Font.Size);
            });
        }

        [Fact]
        public void HelpOpensTheManualOrTellsWhy_AboutShowsTheVersion()
        {
            Driver.RunPresenter(Found(NewSensor(1)), windows =>
            {
                string previous = Environment.CurrentDirectory;
                // In the temp folder the manual is missing, which gives FileNotFound. The folder
                // is restored in finally before the second try.
                Environment.CurrentDirectory = Path.GetTempPath();
                try
                {
                    Assert.Equal(new[] { LangVisualizer.FileNotFound }, Driver.Messages(() => Driver.Click(windows[0], "tsmiHelp")));
                }
                finally
                {
                    Environment.CurrentDirectory = previous;
                }
                // Nothing here opens a PDF.
                Assert.True(File.Exists("manual_ru.pdf"));
                Assert.Equal(new[] { LangVisualizer.NotPdf }, Driver.Messages(() => Driver.Click(windows[0], "tsmiHelp")));

                Driver.WhenOpen<AboutBox>(() => Driver.Click(windows[0], "tsmiAbout"), about =>
                {
                    // The version label must be LangVisualizer.Version filled with Presenter's
                    // assembly version.
                    Assert.Equal(string.Format(LangVisualizer.Version, typeof(Presenter).Assembly.GetName().Version), Driver.Get<System.Windows.Forms.Label>(about, "lbVersion").Text);
                    about.Close();
                });
            });
        }

        [Fact]
        public void ClosingAWindowStopsPollingItsSensor_ClosingTheLastEndsTheProgram()
        {
            Sensor[] sensors = { NewSensor(1), NewSensor(2) };
            foreach (Sensor sensor in sensors)
                sensor.Interval = TimeSpan.FromMilliseconds(300);
            Driver.RunPresenter(Found(sensors), windows =>
            {
                sensors[0].Form.Close();
                System.Threading.Thread.Sleep(500);
                DateTime closed = sensors[0].LastReadTime, open = sensors[1].LastReadTime;
                System.Threading.Thread.Sleep(1000);
                Assert.Equal(closed, sensors[0].LastReadTime);
                Assert.True(sensors[1].LastReadTime > open);

                // A minute's wait for the next poll does not hold up the end.
                sensors[1].Interval = TimeSpan.FromMinutes(1);
                // After a second under the one-minute interval, closing the last window must still
                // end Run within 3 s.
                System.Threading.Thread.Sleep(1000);
                DateTime start = DateTime.Now;
                sensors[1].Form.Close();
                Assert.InRange(DateTime.Now - start, TimeSpan.Zero, TimeSpan.FromSeconds(3));
            });
        }

        [Fact]
        public void ArrangeTilesTheScreen_TooNarrowTilesGetTheManyWindowsMessage()
        {
            Driver.RunPresenter(Found(NewSensor(1), NewSensor(2), NewSensor(3), NewSensor(4)), windows =>
            {
                // Four windows tile the working area 2 × 2: window i sits in column i % 2 and row
                // i / 2, so window 3 is at (tile width, tile height).
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                Size tile = new Size(area.Width / 2, area.Height / 2);
                for (int i = 0; i < 4; i++)
                {
                    Assert.Equal(tile, windows[i].Size);
                    Assert.Equal(new Point(i % 2 * tile.Width, i / 2 * tile.Height), windows[i].Location);
                }

                // A minimum width one pixel over half the area makes two columns impossible, so
                // Arrange shows the ManyWindows message instead.
                foreach (VisualForm w in windows)
                    w.MinimumSize = new Size(tile.Width + 1, 100);
                Assert.Equal(new[] { LangVisualizer.ManyWindows }, Driver.Messages(() => Driver.Click(windows[0], "tsmiArrange")));
            });
        }
    }
}
