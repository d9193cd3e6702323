using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Oblador.MViewer.Tests
{
    /// <summary>
    /// Drives the program's forms as a user would: controls by their field names, dialogs as they
    /// open, message boxes read and closed.
    /// </summary>
    static class Driver
    {
        /// <summary>
        /// The program's side of the sensor stand-in's line (tests/run starts it).
        /// </summary>
        public const string Port = "/dev/ttyUSB0";

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static void Click(object owner, string field)
        {
            object item = Get<object>(owner, field);
            if (item is Button)
                ((Button)item).PerformClick();
            else
                ((ToolStripItem)item).PerformClick();
        }

        /// <summary>
        /// Search dialog: the stand-in's port, ids listed by hand, Search pressed.
        /// </summary>
        public static void SearchIds(IdInputForm search, string ids)
        {
            Get<ComboBox>(search, "cbPort").Text = Port;
            Get<RadioButton>(search, "rbManual").Checked = true;
            Get<TextBox>(search, "tbIds").Text = ids;
            Click(search, "btPoll");
        }

        /// <summary>
        /// Lets the message loop run, idle passes included, until condition holds, at most ten
        /// seconds.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Application.RaiseIdle(EventArgs.Empty);
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Runs trigger; the first form of type T that it opens gets act, and closes if act throws.
        /// </summary>
        public static void WhenOpen<T>(Action trigger, Action<T> act) where T : Form
        {
            Exception error = null;
            bool done = false;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (done || form == null)
                        return;
                    done = true;
                    timer.Stop();
                    try
                    {
                        act(form);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                        form.Close();
                    }
                };
                timer.Start();
                trigger();
            }
            if (error != null)
                throw new Exception("In " + typeof(T).Name, error);
            Assert.True(done, typeof(T).Name + " did not open");
        }

        /// <summary>
        /// Runs act; each message box shown meanwhile is closed and its text returned.
        /// </summary>
        public static List<string> Messages(Action act)
        {
            List<string> texts = new List<string>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                    {
                        texts.Add(Get<string>(box, "msgbox_text"));
                        box.Close();
                    }
                };
                timer.Start();
                act();
            }
            return texts;
        }

        /// <summary>
        /// Runs the program as Program.Main does: choose picks sensors in the search dialog and
        /// presses OK, body gets their windows, then Exit in a window's menu ends it.
        /// </summary>
        public static void RunPresenter(Action<IdInputForm> choose, Action<List<VisualForm>> body)
        {
            Presenter presenter = new Presenter();
            int count = 0;
            bool stuck = false;
            using (System.Windows.Forms.Timer watchdog = new System.Windows.Forms.Timer { Interval = 10000 })
            {
                watchdog.Tick += (sender, e) =>
                {
                    stuck = true;
                    watchdog.Stop();
                    Application.ExitThread();
                };
                WhenOpen<IdInputForm>(() => WhenOpen<VisualForm>(presenter.Run, first =>
                {
                    List<VisualForm> windows = null;
                    try
                    {
                        WaitFor(() => (windows = Application.OpenForms.OfType<VisualForm>().Where(f => f.Visible).ToList()).Count == count);
                        body(windows);
                    }
                    finally
                    {
                        // Exit in a window's menu, unless body has closed them all; either must end Run.
                        VisualForm open = Application.OpenForms.OfType<VisualForm>().FirstOrDefault();
                        if (open != null)
                            Click(open, "tsmiExit");
                        watchdog.Start();
                    }
                }), search =>
                {
                    choose(search);
                    count = search.SensorList.Count;
                });
            }
            Assert.False(stuck, "Presenter.Run did not return");
        }
    }
}
