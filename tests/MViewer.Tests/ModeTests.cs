/*
 * Covers choices that hold for a whole Presenter run, using the sensors on Driver.Port. The search
 * dialog's temperature-only and energy modes are checked against the request log those sensors
 * write. The language set in config.xml is checked in a second application domain, where
 * LangVisualizer reads config.xml again. InOwnDomain.Texts runs the program there and hands back
 * the texts it saw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Oblador.MViewer.Tests
{
    /// <summary>
    /// What the search dialog and config.xml choose for the whole run, on the stand-in.
    /// </summary>
    public class ModeTests
    {
        /// <summary>
        /// Each test starts with TMode 0 in the shared settings.
        /// </summary>
        public ModeTests()
        {
            Properties.Settings.Default.TMode = 0;
        }

        /// <summary>
        /// Search dialog: temperature mode 3, then finds ids and presses OK.
        /// </summary>
        static void SearchOnlyTemperature(IdInputForm search, string ids)
        {
            Driver.Get<ComboBox>(search, "cbTMode").SelectedIndex = 3;
            Driver.SearchIds(search, ids);
            Driver.Click(search, "btOK");
        }

        [Fact]
        public void OnlyTemperatureReadsAndShowsTemperature_LowEnergyStartsEachSensorBeforeItsRead()
        {
            // The log file is named by this environment variable; each request is a line starting
            // with the id.
            string log = Environment.GetEnvironmentVariable("STANDIN_LOG");
            long start = 0;
            Driver.RunPresenter(search =>
            {
                Driver.Get<ComboBox>(search, "cbEnergyMode").SelectedIndex = 1;
                SearchOnlyTemperature(search, "1-2");
            }, windows =>
            {
                // The log's length once the windows are up marks where this run's polling begins,
                // so the search's own requests are skipped.
                start = new FileInfo(log).Length;
                foreach (VisualForm window in windows)
                {
                    TextBox value = Driver.Get<TextBox>(window, "tbValueT");
                    Driver.WaitFor(() => value.Text.EndsWith(" °C"));
                }
                // 1.5 s more leaves room in the log for several polls per sensor.
                System.Threading.Thread.Sleep(1500);
            });

            string[] lines;
            // FileShare.ReadWrite lets the log be opened while its writer still holds it open.
            using (StreamReader file = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                file.BaseStream.Seek(start, SeekOrigin.Begin);
                lines = file.ReadToEnd().Split('\n');
            }
            foreach (string id in new[] { "1", "2" })
            {
                // From the first Start on, each Start is followed by one temperature read.
                List<string> polls = lines.Where(l => l.StartsWith("id=" + id + " ")).SkipWhile(l => !l.Contains("reg=22")).ToList();
                // Each sensor needs at least two Start and read pairs. Because the loop steps by 2
                // and requires i + 1 < Count, a trailing Start whose read came after the cut is
                // ignored.
                Assert.True(polls.Count >= 4);
                for (int i = 0; i + 1 < polls.Count; i += 2)
                {
                    // The write line goes on past the count, so it is matched with StartsWith; the
                    // read line must match exactly.
                    Assert.StartsWith("id=" + id + " fn=16 reg=22 count=1", polls[i]);
                    Assert.Equal("id=" + id + " fn=3 reg=12 count=2", polls[i + 1]);
                }
            }
        }

        /// <summary>
        /// Runs the program in its own application domain, where LangVisualizer reads the
        /// config.xml of the working folder afresh.
        /// </summary>
        public class InOwnDomain : MarshalByRefObject
        {
            /// <summary>
            /// The search dialog's title and search button, then the error that the window of the
            /// old-firmware sensor 5 shows when asked for temperature.
            /// </summary>
            public string[] Texts()
            {
                List<string> texts = new List<string>();
                Driver.RunPresenter(search =>
                {
                    texts.Add(search.Text);
                    texts.Add(Driver.Get<Button>(search, "btPoll").Text);
                    SearchOnlyTemperature(search, "5");
                }, windows =>
                {
                    TextBox value = Driver.Get<TextBox>(windows[0], "tbValue");
                    ToolTip error = Driver.Get<ToolTip>(windows[0], "ttError");
                    Driver.WaitFor(() => !string.IsNullOrEmpty(error.GetToolTip(value)));
                    texts.Add(error.GetToolTip(value));
                });
                return texts.ToArray();
            }
        }

        [Fact]
        public void EnglishInConfigMakesTheDialogsAndTheBusMessagesEnglish()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "config.xml"), "<configs><config name=\"lang\" value=\"en\"/></configs>");
            string previous = Environment.CurrentDirectory;
            // The new domain gets this domain's setup, so it loads the same test assembly. The
            // working folder is switched before the instance is made, so that domain reads the
            // English config.xml.
            AppDomain domain = AppDomain.CreateDomain("en", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Environment.CurrentDirectory = folder;
                InOwnDomain run = (InOwnDomain)domain.CreateInstanceAndUnwrap(typeof(InOwnDomain).Assembly.FullName, typeof(InOwnDomain).FullName);
                string[] texts = run.Texts();
                Assert.StartsWith("Modbus Search sensor in a network v", texts[0]);
                Assert.Equal("Search", texts[1]);
                Assert.Equal("The sensor rejected the request, Modbus exception code 2", texts[2]);
            }
            finally
            {
                // Restored in finally, so a failure leaves neither the temp folder as working
                // folder nor the domain loaded.
                Environment.CurrentDirectory = previous;
                AppDomain.Unload(domain);
            }
        }
    }
}
