/*
 * A window that shows live readings from one sensor as a large text readout above a ZedGraph time
 * chart, in one of three modes chosen by TMode: 2 shows pressure and temperature, 3 shows
 * temperature only, and any other value shows pressure only. Readings arrive through AddValP,
 * AddValPT or AddValT. These queue work onto the UI thread with BeginInvoke to append chart
 * points, and, when more than 0.2 s has passed since the last refresh, to add a row to
 * readingsTable and redraw the readout. UpdateGraph then fits the X axis to the chosen time window
 * and the Y axes to the ranges given by SetSensorParams and config.xml. Menu items and the two
 * popup track bars call the public Action properties, so the owning code decides what happens to
 * the sensor and to other windows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using ZedGraph;
using Oblador.BusSens;

namespace Oblador.MViewer
{
    public class VisualForm : Form
    {
        /// <summary>
        /// Step list for the poll interval in milliseconds, from 1 ms to 30000 ms. Interval_Scroll
        /// passes it to Tools.CorrectHuman together with the track bar value.
        /// </summary>
        static int[] intervalDivisors = new[] {1, 10, 50, 100, 500, 1000, 5000, 10000, 30000};
        /// <summary>
        /// Step list in seconds, from 2 s to 7200 s. TimeScale_Scroll passes it to
        /// Tools.CorrectHuman, and SetTimeScale uses it as the candidate major tick steps.
        /// </summary>
        static int[] timeSteps = new[] { 2, 5, 10, 30, 60, 120, 300, 600, 1800, 3600, 7200 };

        /// <summary>
        /// Converts between track bar positions and interval or window lengths. Ln gives a position
        /// and Exp turns a position back into a length. Both track bars, SetInterval and the
        /// TimeScale setter go through this one instance, so their positions stay consistent.
        /// </summary>
        ExpLnFunction ExpLnFunction = new ExpLnFunction(5, 10);
        /// <summary>
        /// Pressure range set by SetSensorParams. SetYScale uses its width for the smallest Y span
        /// shown, and RangeDown for where the Y axis starts while the chart has no points.
        /// </summary>
        float RangeUp = 1;
        float RangeDown = 0;
        /// <summary>
        /// Temperature range, 10 to 30 until SetSensorParams runs. It bounds the Y2 axis in TMode 2
        /// and drives the Y axis in TMode 3.
        /// </summary>
        double RangeTUp = 30;
        double RangeTDown = 10;
        /// <summary>
        /// After SetSensorParams this holds a full composite format, such as "{0:F2} " plus the
        /// unit. It formats non-reference pressure readouts and is also handed to ExportForm.
        /// </summary>
        string ValuePFormatString = "F0";
        /// <summary>
        /// Set by RefSens. When true, pressure readouts use a decimal count that depends on the
        /// value's own digits instead of ValuePFormatString.
        /// </summary>
        bool isReference = false;

        /// <summary>
        /// Built in the constructor rather than placed on the form. They appear only inside popups
        /// opened from btInterval and btTimeScale.
        /// </summary>
        System.Windows.Forms.TrackBar tbInterval;
        System.Windows.Forms.TrackBar tbTimeScale;
        /// <summary>
        /// Export data with a date-string column, a pressure column and a temperature column. Rows
        /// are added only by the throttled AddVal* callbacks. CorrectY rescales the pressures, and
        /// tsmiExport hands the whole table to ExportForm.
        /// </summary>
        System.Data.DataTable readingsTable;

        List<int> ValuePFormatStringArray;
        string ValuePFormatStringUnit;

        /// <summary>
        /// Read by GraphConfig, SetYScale, SetY2Scale, UpdateGraph and AddValPT. It has to be set
        /// before GraphConfig runs, because GraphConfig decides from it whether a second curve and
        /// the Y2 axis exist.
        /// </summary>
        public int TMode { get; set; }

        /// <summary>
        /// The current poll interval. It is changed by the interval track bar, by SetInterval, and
        /// by each throttled reading, which copies the sensor's RealInterval into it.
        /// </summary>
        TimeSpan interval;

        /// <summary>
        /// The menu handlers invoke these callbacks directly, so each one must be assigned before
        /// its menu item is clicked. Only ChangeInterval is checked for null before it is called.
        /// </summary>
        public Action<VisualForm> SensorConfig { get; set; }
        public Action<VisualForm> SetZero { get; set; }
        public Action<VisualForm, TimeSpan> ChangeInterval { get; set; }
        public Action Arrange { get; set; }
        public Action Exit { get; set; }
        public Action<VisualForm> SetIntervalForAll { get; set; }
        public Action<VisualForm> SetTimeScaleForAll { get; set; }
        public Action About { get; set; }
        public Action Help { get; set; }

        #region Selected Points

        /// <summary>
        /// Width of the visible X window, 30 s until the track bar or the TimeScale setter changes
        /// it.
        /// </summary>
        TimeSpan timeScale = new TimeSpan(0, 0, 30);
        /// <summary>
        /// Time the first point was queued since the last UpdateGraph. DateTime.MaxValue means no
        /// point is waiting to be drawn, and UpdateGraph restores that value after each redraw.
        /// </summary>
        public DateTime FirstUnpaintedPointAdded = DateTime.MaxValue;
        /// <summary>
        /// Time the readout and table were last refreshed. Each AddVal* callback compares against
        /// it to refresh at most once per 0.2 s.
        /// </summary>
        DateTime prevShowValueTime = DateTime.Now;

        #endregion

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btInterval;
        private ZedGraph.ZedGraphControl GraphControl;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmiArrange;
        private System.Windows.Forms.ToolStripMenuItem tsmiExit;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.TextBox tbValue;
        private System.Windows.Forms.Button btTimeScale;
        private System.Windows.Forms.ToolStripMenuItem tsmiSensorConfig;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetIntervalForAll;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetTimeScaleForAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetZero;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem tsmiHelp;
        private System.Windows.Forms.ToolStripMenuItem tsmiAbout;
        private System.Windows.Forms.ToolTip ttError;
        private System.Windows.Forms.Button btMenu;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripMenuItem tsmiExport;
        private System.Windows.Forms.ContextMenuStrip changeFontSize;
        private System.Windows.Forms.ToolStripMenuItem toolStripFontSize1;
        private System.Windows.Forms.ToolStripMenuItem toolStripFontSize2;
        private System.Windows.Forms.ToolStripMenuItem toolStripFontSize3;
        private System.Windows.Forms.ToolStripMenuItem toolStripFontSize4;
        private System.Windows.Forms.ToolStripMenuItem toolStripFontSize5;
        private System.Windows.Forms.ToolStripMenuItem toolStripFontSize6;
        private System.Windows.Forms.ToolStripMenuItem toolStripFontSize7;
        private System.Windows.Forms.ToolStripMenuItem toolStripFontSize8;
        private System.Windows.Forms.ToolStripMenuItem toolStripFontSize9;
        private System.Windows.Forms.TextBox tbValueT;
        private System.Windows.Forms.Label lbRefSensor;


        /// <summary>
        /// The order of steps matters. InitializeComponent must create the controls before any text
        /// is set. TMode must be assigned before GraphConfig, which reads it to decide on the
        /// second curve.
        /// </summary>
        public VisualForm(int tMode)
        {
            InitializeComponent();

            // CorrectY and the AddVal* callbacks look these columns up by name, so renaming a
            // column means renaming every one of those uses.
            readingsTable = new System.Data.DataTable();
            readingsTable.Columns.Add(new System.Data.DataColumn("Дата", typeof(string))); 
            readingsTable.Columns.Add(new System.Data.DataColumn("Давление", typeof(float)));
            readingsTable.Columns.Add(new System.Data.DataColumn("Температура", typeof(float)));

         
            TMode = tMode;

            //Change Tooltip 
            tsmiSensorConfig.Text = LangVisualizer.VtsmiSensorConfig;
            tsmiSetZero.Text = LangVisualizer.VtsmiSetZero;
            tsmiExport.Text = LangVisualizer.VtsmiExport;
            tsmiArrange.Text =LangVisualizer.VtsmiArrange;
            tsmiSetIntervalForAll.Text = LangVisualizer.VtsmiSetIntervalForAll;
            tsmiSetTimeScaleForAll.Text = LangVisualizer.VtsmiSetTimeScaleForAll;
            tsmiExit.Text = LangVisualizer.btExit ;
            lbRefSensor.Text= LangVisualizer.lbRefSensor;
            tsmiHelp.Text = LangVisualizer.VtsmiHelp;
            tsmiAbout.Text = LangVisualizer.VtsmiAbout;

            toolStripFontSize1.Text = LangVisualizer.FSChange + ": 20px";
            toolStripFontSize2.Text = LangVisualizer.FSChange + ": 30px";
            toolStripFontSize3.Text = LangVisualizer.FSChange + ": 40px";
            toolStripFontSize4.Text = LangVisualizer.FSChange + ": 50px";
            toolStripFontSize5.Text = LangVisualizer.FSChange + ": 60px";
            toolStripFontSize6.Text = LangVisualizer.FSChange + ": 70px";
            toolStripFontSize7.Text = LangVisualizer.FSChange + ": 80px";
            toolStripFontSize8.Text = LangVisualizer.FSChange + ": 90px";
            toolStripFontSize9.Text = LangVisualizer.FSChange + ": 100px";

            // Focus moves to the chart whenever a read-only readout is entered, so the text boxes
            // never keep the focus.
            tbValue.Enter += (sender, args) => GraphControl.Focus();
            tbValueT.Enter += (sender, args) => GraphControl.Focus();

            // Starts with empty lists. Every later reader indexes CurveList[0], and CurveList[1]
            // in TMode 2, and the AddVal* methods cast those points to PointPairList, so these
            // lists must stay PointPairList.
            GraphConfig(new PointPairList(), new PointPairList());

            // Positions run from Ln of the configured minimum interval to Ln of the configured
            // maximum, both in milliseconds.
            tbInterval = new TrackBar
            {
                Orientation = Orientation.Vertical,
                TickStyle = TickStyle.Both,
                TickFrequency = 10,
                Maximum = ExpLnFunction.Ln(Properties.Settings.Default.MaxInterval),
                Minimum = ExpLnFunction.Ln(Properties.Settings.Default.MinInterval),
                Height = 150,
                Width = 10
            };
            tbInterval.Scroll += Interval_Scroll;

            // Positions cover windows from 60 s to 18000 s. A value passed to the TimeScale setter
            // must map into this span, or the TrackBar rejects it.
            tbTimeScale = new TrackBar
            {
                Orientation = Orientation.Vertical,
                TickStyle = TickStyle.Both,
                TickFrequency = 10,
                Maximum = ExpLnFunction.Ln(18000L),
                Minimum = ExpLnFunction.Ln(60L),
                Height = 150,
                Width = 10
            };
            tbTimeScale.Scroll += TimeScale_Scroll;
        }

        /// <summary>
        /// Opens the time-scale track bar in a popup attached to the clicked button.
        /// </summary>
        void btTimeScale_MouseDown(object sender, MouseEventArgs e)
        {
            (new PopupControl.Popup(tbTimeScale)).Show(sender as Button);
        }

        void btTimeScale_MouseEnter(object sender, EventArgs e)
        {
            toolTip.SetToolTip(sender as Button, LangVisualizer.ScaleTime);
        }

        /// <summary>
        /// Converts the position back to seconds, passes that through Tools.CorrectHuman with
        /// timeSteps, and stores the result as whole seconds. The graph is redrawn at once, so the
        /// new window takes effect immediately.
        /// </summary>
        private void TimeScale_Scroll(object sender, EventArgs e)
        {

            var seconds = ExpLnFunction.Exp((sender as TrackBar).Value);
            timeScale = new TimeSpan(TimeSpan.TicksPerSecond * Tools.CorrectHuman(seconds, timeSteps));

            PrintTimeScale();
            UpdateGraph();
        }

        void PrintTimeScale()
        {
            // Minutes are taken from TotalSeconds, so hours do not wrap. For example, 90 s prints
            // "1:30" and 3600 s prints "60:00".
            btTimeScale.Text = string.Format("{0:F0}:{1:D2}", Math.Truncate(timeScale.TotalSeconds / 60), timeScale.Seconds);
        }





        /// <summary>
        /// Works like TimeScale_Scroll but in milliseconds. It does not redraw the chart; it only
        /// reports the new interval through ChangeInterval when that callback is assigned.
        /// </summary>
        void Interval_Scroll(object sender, EventArgs e)
        {
            var milliseconds = ExpLnFunction.Exp((sender as TrackBar).Value);
            interval =  new TimeSpan(TimeSpan.TicksPerMillisecond * Tools.CorrectHuman(milliseconds, intervalDivisors));

            PrintInterval(interval);

            if (ChangeInterval != null)
                ChangeInterval(this, interval);
        }

        void PrintInterval(TimeSpan tm)
        {

            // Three ranges are shown. Above 2 s the interval is shown as whole seconds, from 0.5 s
            // to 2 s with one decimal, and anything shorter in milliseconds. For example, 1500 ms
            // shows as 1.5 followed by the seconds suffix.
            if (tm.TotalSeconds > 2)
                btInterval.Text = tm.TotalSeconds.ToString("# ##0") + LangVisualizer._s;
            else if (tm.TotalSeconds > 0.5)
                btInterval.Text = tm.TotalSeconds.ToString("0.0") + LangVisualizer._s;
            else
                btInterval.Text = tm.TotalMilliseconds.ToString("# ##0") + LangVisualizer._ms;
        }

        void btInterval_MouseEnter(object sender, EventArgs e)
        {
            toolTip.SetToolTip(btInterval, LangVisualizer.ReadingInterval);
        }

        void btInterval_MouseDown(object sender, MouseEventArgs e)
        {
            // Before the popup opens, the track bar is moved to the current interval, which may
            // since have been replaced by the sensor's reported RealInterval.
            SetInterval(this.interval);
            
            (new PopupControl.Popup(tbInterval)).Show(sender as Button);
        }

        void SetValueP(double valueP)
        {
            // The form starts with the readout text the same colour as its blue background, so
            // nothing is visible until the first value arrives and sets the text white.
            tbValue.ForeColor = Color.White;
                if (double.IsNaN(valueP))
                   tbValue.Text = "-----";
                   
                else if (double.IsNegativeInfinity(valueP))
                   tbValue.Text = "< Min";
                
                else if (double.IsPositiveInfinity(valueP))
                   tbValue.Text = "> Max";
                
                else
                {

                    // Reference mode always shows six digits in total. For 123.456 the integer
                    // part has 3 digits, so 3 decimals are shown. For 0.5, Log10(0) is negative
                    // infinity, the digit count is clamped up to 1, and 5 decimals are shown. At
                    // 1,000,000 or more the count is clamped to 6, giving no decimals.
                    if (isReference)
                    {
                        double decimals;
                        double integerDigits;
                        integerDigits = Math.Truncate(Math.Log10(Math.Abs(Math.Truncate(valueP))))+1;
                        if (integerDigits > 6) integerDigits = 6;
                        else if (integerDigits < 1) integerDigits = 1;
                        decimals = 6 - integerDigits;


                        tbValue.Text = string.Format("{0:F" + decimals.ToString() + "} " + ValuePFormatStringUnit, valueP);

                    }
                    else
                    {
                        tbValue.Text = string.Format(ValuePFormatString, valueP);
                    }
                }

            // Removes the error tooltip that ShowError attached, so a good reading also clears the
            // error details.
            ttError.RemoveAll();
        }

        /// <summary>
        /// Formats pressure the same way as SetValueP, but with "P" in front of the fallback texts.
        /// Temperature is checked against fixed limits rather than infinities: below -273 or above
        /// 1000 shows a limit marker, and anything else shows one decimal with °C.
        /// </summary>
        void SetValuePT(double valueP,double valueT)
        {
            tbValue.ForeColor = Color.White;
            tbValueT.ForeColor = Color.White;
            string tvalP;
            string tvalT;
            if (double.IsNaN(valueP))
                tvalP = "P ----";

            else if (double.IsNegativeInfinity(valueP))
                tvalP = "P < Min";

            else if (double.IsPositiveInfinity(valueP))
                tvalP = "P > Max";

            else
            {

                if (isReference)
                {
                    double decimals;
                    double integerDigits;
                    integerDigits = Math.Truncate(Math.Log10(Math.Abs(Math.Truncate(valueP)))) + 1;
                    if (integerDigits > 6) integerDigits = 6;
                    else if (integerDigits < 1) integerDigits = 1;
                    decimals = 6 - integerDigits;


                    tvalP = string.Format("{0:F" + decimals.ToString() + "} " + ValuePFormatStringUnit, valueP);
                    
                }
                else
                {

                    tvalP = string.Format(ValuePFormatString, valueP);
                }
                


            }

            if (double.IsNaN(valueT))
                tvalT = "T ----";

            else if (valueT<-273)
                tvalT = "T < Min";

            else if (valueT > 1000)
                tvalT = "T > Max";

            else
                tvalT = string.Format("{0:F1} °C", valueT);

            // Both readouts are written together after both strings are ready.
            tbValueT.Text = tvalT;
            tbValue.Text = tvalP;
            ttError.RemoveAll();
        }
        /// <summary>
        /// Clears the pressure readout, because this path carries no pressure value. Temperature
        /// shows markers only for NaN and the infinities; otherwise it shows one decimal with °C.
        /// </summary>
        void SetValueT(double valueT)
        {
            tbValueT.ForeColor = Color.White;
            tbValue.Text = "";
            if (double.IsNaN(valueT))
                tbValueT.Text = "-----";

            else if (double.IsNegativeInfinity(valueT))
                tbValueT.Text = "< Min";

            else if (double.IsPositiveInfinity(valueT))
                tbValueT.Text = "> Max";

            else
                tbValueT.Text = string.Format("{0:F1} °C", valueT);

            ttError.RemoveAll();
        }

        /// <summary>
        /// Sets up the chart. Curve 0 always holds the main series: pressure, or temperature in
        /// TMode 3. In TMode 2, curve 1 holds temperature on a green Y2 axis. Every later index
        /// into CurveList depends on this order.
        /// </summary>
        void GraphConfig(IPointList pointsP, IPointList pointsT)
        {

            #region Graph

            GraphPane pane = GraphControl.GraphPane;

            // The default Y axis is removed and one new axis is added. The curve is bound to that
            // axis through the returned index.
            pane.YAxisList.Clear();

            int i = pane.AddYAxis("Axis1");
            LineItem curveP = pane.AddCurve("ValueP", pointsP, Color.Blue, SymbolType.Triangle);
            curveP.YAxisIndex = i;
            curveP.Line.Width = 2;

            if (TMode == 2)
            {
                pane.Y2AxisList.Clear();

                int j = pane.AddY2Axis("Axis2");
                LineItem curveT = pane.AddCurve("ValueT", pointsT, Color.Green, SymbolType.Triangle);
                curveT.YAxisIndex = j;
                curveT.Line.Width = 2;

                curveT.IsY2Axis = true;

                pane.Y2Axis.IsVisible = true;
                pane.Y2Axis.Title.FontSpec.FontColor = Color.Green;
                pane.Y2Axis.Title.Text = LangVisualizer.Temperature;
                pane.YAxis.Title.Text = LangVisualizer.Pressure;
                pane.Y2Axis.Scale.FontSpec.Size = pane.Y2Axis.Title.FontSpec.Size = 14;
            }
            else if (TMode==3)
            {
                pane.YAxis.Title.Text = LangVisualizer.Temperature;

            }
            else
            {
                pane.YAxis.Title.Text = LangVisualizer.Pressure;
            }

            #region No Legend
            pane.Legend.IsVisible = false;
            pane.Title.IsVisible = false;
            #endregion

            // Keeps font sizes fixed when the window is resized, instead of letting ZedGraph scale
            // them.
            pane.IsFontsScaled = false;

            pane.YAxis.Scale.MaxAuto = true;
            pane.YAxis.Scale.MinAuto = true;
            // Fixing Mag at 0 stops the axis from showing its labels as multiples of a power of
            // ten.
            pane.YAxis.Scale.MagAuto = false;
            pane.YAxis.Scale.Mag = 0;
            pane.YAxis.Title.FontSpec.FontColor = Color.Blue;
            pane.YAxis.Scale.FontSpec.Size = pane.YAxis.Title.FontSpec.Size = 14;

            pane.XAxis.Scale.MagAuto = false;
            pane.XAxis.Scale.Mag = 0;
            // Zoom, pan, edit and selection are all switched off, so only SetTimeScale and
            // SetYScale decide what the chart shows.
            GraphControl.AllowDrop = false;
            GraphControl.ContextMenu = null;
            GraphControl.ContextMenuStrip = null;

            GraphControl.IsAutoScrollRange = false;
            GraphControl.IsEnableHEdit = false;
            GraphControl.IsEnableHPan = false;
            GraphControl.IsEnableHZoom = false;
            GraphControl.IsEnableSelection = false;

            GraphControl.IsEnableVEdit = false;
            GraphControl.IsEnableVPan = false;
            GraphControl.IsEnableVZoom = false;
            GraphControl.IsEnableWheelZoom = false;

            GraphControl.IsEnableZoom = false;

            #endregion

            pane.XAxis.MajorGrid.IsVisible = true;
            pane.YAxis.MajorGrid.IsVisible = true;

            #region Time

            pane.XAxis.Title.Text = LangVisualizer.Time;
            pane.XAxis.Title.IsVisible = false;

            GraphControl.AllowDrop = false;
            GraphControl.ContextMenu = null;
            GraphControl.ContextMenuStrip = null;

            GraphControl.IsAutoScrollRange = false;
            GraphControl.IsEnableHEdit = false;
            GraphControl.IsEnableHPan = false;
            GraphControl.IsEnableHZoom = false;
            GraphControl.IsEnableSelection = false;

            GraphControl.IsEnableVEdit = false;
            GraphControl.IsEnableVPan = false;
            GraphControl.IsEnableVZoom = false;
            GraphControl.IsEnableWheelZoom = false;

            GraphControl.IsEnableZoom = false;

            // X values are OLE Automation dates in days, as produced by ToOADate in the AddVal*
            // methods. All X arithmetic in SetTimeScale is therefore done in days.
            pane.XAxis.Type = AxisType.Date;
            pane.XAxis.Scale.FontSpec.Size = 10;
            pane.XAxis.Title.FontSpec.Size = 10;
            pane.Chart.Fill.IsVisible = false;
            // Recomputes the axis layout after these settings change. Invalidate then repaints the
            // chart.
            GraphControl.AxisChange();

            #endregion

            GraphControl.Invalidate();
        }

        void SetTimeScale()
        {
            // количество дней всего
            double scaleDays = timeScale.TotalDays;
            // количество дней на расстики под вкладками
            double stepDays = scaleDays / 20;

            // The window is positioned from curve 0 only. Its first and last X values are taken as
            // the oldest and newest points.
            IPointList points = GraphControl.GraphPane.CurveList[0].Points;

            // Once the data spans more than the window minus two margins, the window scrolls, with
            // its right edge one margin past the newest point. For example, with 30 s the margin
            // is 1.5 s, and after 27 s of data Max becomes last + 1.5 s and Min becomes Max - 30
            // s. Before that point, the window starts 1.5 s before the first point, or at the
            // current time if there are no points.
            if (points.Count > 1 && points[points.Count - 1].X - points[0].X > scaleDays - 2 * stepDays)
            {
                double max = points[points.Count - 1].X + stepDays;

                GraphControl.GraphPane.XAxis.Scale.Max = max;
                GraphControl.GraphPane.XAxis.Scale.Min = max - scaleDays;
            }
            else
            {
                double min = points.Count > 0 ? points[0].X - stepDays : DateTime.Now.ToOADate();
                GraphControl.GraphPane.XAxis.Scale.Min = min;
                GraphControl.GraphPane.XAxis.Scale.Max = min + scaleDays;
            }

            var xs = GraphControl.GraphPane.XAxis.Scale;

            // Aims for about seven major tics, rounded up to the first timeSteps entry above the
            // raw step. For example, a 30 s window gives 4.29 s, rounded to 5 s, in seconds. An
            // 18000 s window gives 2571 s, rounded to 3600 s, which is 1 hour. A raw step larger
            // than every entry keeps its own value.
            double majorStepSeconds = (DateTime.FromOADate(xs.Max) - DateTime.FromOADate(xs.Min)).TotalSeconds / 7;

            if (majorStepSeconds > 0)
            {
                foreach (var i in timeSteps)
                    if (majorStepSeconds < i)
                    {
                        majorStepSeconds = i;
                        break;
                    }

                if (majorStepSeconds >= 3600)
                {
                    xs.MajorUnit = DateUnit.Hour;
                    xs.MajorStep = majorStepSeconds / 3600;
                }
                else if (majorStepSeconds >= 60)
                {
                    xs.MajorUnit = DateUnit.Minute;
                    xs.MajorStep = majorStepSeconds / 60;
                }
                else
                {
                    xs.MajorUnit = DateUnit.Second;
                    xs.MajorStep = majorStepSeconds;
                }



                // Places the first tic on a whole multiple of the step, counted in OA-date days.
                // Rounding Min plus half a step keeps that first tic close to the left edge.
                double majorStep = new TimeSpan((int)majorStepSeconds * TimeSpan.TicksPerSecond).TotalDays;
                double majors = xs.Min + majorStep / 2;
                xs.BaseTic = Math.Round(majors / majorStep) * majorStep;
            }
        }

        /// <summary>
        /// Fits the Y axis to the points of curve 0 that lie inside the visible X window. The span
        /// is kept at least as wide as the sensor range times minRange; for example, a range of 0
        /// to 10 with minRange 0.1 gives a span of at least 1. The result is then padded by 5% on
        /// each side, so 2 to 3 becomes 1.95 to 3.05.
        /// </summary>
        void SetYScale()
        {
            double min = GraphControl.GraphPane.XAxis.Scale.Min;
            double max = GraphControl.GraphPane.XAxis.Scale.Max;
            double minRange = 0.1;

            //Load minRange
            XmlDocument doc = new XmlDocument();
            // With no resolver, the XML loader does not fetch external entities or DTDs referenced
            // by config.xml.
            doc.XmlResolver = null;
            try
            {
                doc.Load("config.xml");
                foreach (XmlNode xnode in doc.DocumentElement.ChildNodes)
                {
                    if (TMode == 3)
                    {
                        if (xnode.Attributes.GetNamedItem("name").Value.Equals("minRangeT"))
                        {
                            minRange = Convert.ToDouble(xnode.Attributes.GetNamedItem("value").Value);
                        }
                    }
                    else
                    {
                        if (xnode.Attributes.GetNamedItem("name").Value.Equals("minRangeP"))
                        {
                            minRange = Convert.ToDouble(xnode.Attributes.GetNamedItem("value").Value);
                        }
                    }
                }
            }
            catch
            {
                minRange = 0.1;
            }

            double deltaY;

            if (TMode == 3)
            {
                // The width times minRange gives the smallest span shown, so flat data does not
                // fill the axis with noise.
                deltaY = Math.Abs((RangeTUp - RangeTDown) * minRange);
            }
            else
            {
                deltaY = Math.Abs((RangeUp - RangeDown) * minRange);
            }

            var points = GraphControl.GraphPane.CurveList[0].Points;

            Range range = default(Range);
            if (points.Count > 0)
            {
                range = points.GetRange(max, min);
                if (range.Delta < deltaY)
                    range.Max = range.Min + deltaY;
            }
            else
            {
                // With no points, the axis starts at the bottom of the sensor's range and spans
                // exactly deltaY.
                range.Min = TMode == 3 ? RangeTDown : RangeDown;
                range.Max = range.Min + deltaY;
            }
            double delta = range.Delta;

            range.Max += delta / 20;
            range.Min -= delta / 20;

            range.Set(GraphControl.GraphPane.YAxis.Scale);
        }

        /// <summary>
        /// Sets the temperature axis for TMode 2 from curve 1. It reads minRangeT from config.xml
        /// with the same fallback to 0.1 as SetYScale.
        /// </summary>
        void SetY2Scale()
        {
            double min = GraphControl.GraphPane.XAxis.Scale.Min;
            double max = GraphControl.GraphPane.XAxis.Scale.Max;
            double minRange = 0.1;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load("config.xml");
                foreach (XmlNode xnode in doc.DocumentElement.ChildNodes)
                {
                    if (xnode.Attributes.GetNamedItem("name").Value.Equals("minRangeT"))
                    {
                        minRange = Convert.ToDouble(xnode.Attributes.GetNamedItem("value").Value);
                    }
                }
            }
            catch
            {
                minRange = 0.1;
            }
            double deltaY;
            
            deltaY = RangeTUp - RangeTDown;

            // A zero-width temperature range is widened to 1 so the span used below is never
            // empty.
            if (deltaY == 0) deltaY = 1;

            var points = GraphControl.GraphPane.CurveList[1].Points;

            Range range = default(Range);
            if (points.Count > 0)
            {
                range = points.GetRange(max, min);
                if (range.Delta < deltaY)
                    range.Max = range.Min + deltaY;
            }
            else
            {
                range.Min = RangeTDown;
                range.Max = range.Min + deltaY;
            }
            double delta = range.Delta;

            // The final bounds are the sensor's temperature range itself. The Y2 axis therefore
            // stays fixed and, unlike the Y axis, gets no padding.
            range.Max = RangeTUp;
            range.Min = RangeTDown;

            range.Set(GraphControl.GraphPane.Y2Axis.Scale);
        }

        /// <summary>
        /// SetTimeScale must run first, because SetYScale and SetY2Scale read the new X Min and Max
        /// to pick the visible points. Resetting FirstUnpaintedPointAdded marks every queued point
        /// as drawn.
        /// </summary>
        public void UpdateGraph()
        {
            SetTimeScale();
            SetYScale();
            if (TMode == 2) SetY2Scale();
            GraphControl.AxisChange();
            GraphControl.Invalidate();
            FirstUnpaintedPointAdded = DateTime.MaxValue;
        }

        private void tsmiArrange_Click(object sender, EventArgs e)
        {
            Arrange();
        }

        private void tsmiExit_Click(object sender, EventArgs e)
        {
            Exit();
        }

        private void tsmiSetTimeScaleForAll_Click(object sender, EventArgs e)
        {
            SetTimeScaleForAll(this);
        }

        private void tsmiSetIntervalForAll_Click(object sender, EventArgs e)
        {
            SetIntervalForAll(this);
        }

        private void tsmiSensorConfig_Click(object sender, EventArgs e)
        {
            SensorConfig(this);
        }

        #region Correctors
        /// <summary>
        /// Multiplies by factor, so a factor of 2 turns a stored 1.5 into 3.0. UpdateGraph
        /// afterwards refits the axes to the scaled values.
        /// </summary>
        public void CorrectY(double factor)
        {
            // Scales every stored point of curve 0 in place, and the export table's pressures
            // with them; an empty cell stays empty.
            var pl = this.GraphControl.GraphPane.CurveList[0].Points;

            for (int i = 0; i < pl.Count; i++)
                pl[i].Y *= factor;

            foreach (System.Data.DataRow row in readingsTable.Rows)
                if (!row.IsNull("Давление"))
                    row["Давление"] = (float)row["Давление"] * factor;

            this.UpdateGraph();
        }
        #endregion

        private void tsmiSetZero_Click(object sender, EventArgs e)
        {
            SetZero(this);
        }

        /// <summary>
        /// Converts the time to a track bar position and clamps it to the bar's minimum and
        /// maximum, because TrackBar.Value rejects any value outside that span. The label still
        /// shows the exact time, even when the position was clamped.
        /// </summary>
        public void SetInterval(TimeSpan time)
        {
            interval = time;
            int p = ExpLnFunction.Ln((long)time.TotalMilliseconds);

            if (p < tbInterval.Minimum) p = tbInterval.Minimum;
            else if (p > tbInterval.Maximum) p = tbInterval.Maximum;

            tbInterval.Value = p;

            PrintInterval(time);
        }
        /// <summary>
        /// Switches reference display on or off. It shows or hides the reference label and the
        /// temperature readout, and sets the flag that SetValueP and SetValuePT read for their
        /// digit-based formatting.
        /// </summary>
        public void RefSens(bool RefSens)
        {
            if (RefSens)
            {
                lbRefSensor.Visible = true;
                tbValueT.Visible = true;
                isReference = true;
            }
            else
            {
                lbRefSensor.Visible = false;
                tbValueT.Visible = false;
                isReference = false;
            }
        }

        /// <summary>
        /// The setter moves the track bar and label but does not redraw the chart; callers run
        /// UpdateGraph when they want the new window drawn.
        /// </summary>
        public TimeSpan TimeScale
        {
            get
            {
                return timeScale;
            }
            set
            {
                tbTimeScale.Value = ExpLnFunction.Ln((long)value.TotalSeconds);
                timeScale = value;
                PrintTimeScale();
            }
        }

        /// <summary>
        /// May be called from a thread other than the UI thread; every form change goes through
        /// BeginInvoke. The queued lambda reads the sensor's properties when it runs, not when it
        /// was queued. Only non-finite readings are kept off the chart; they still reach the
        /// readout so its out-of-range markers show.
        /// </summary>
        public void AddValP(Sensor s)
        {

            this.BeginInvoke((MethodInvoker)(() =>
            {
                // 2,000,000 ticks is 0.2 s, so the readout and the table each refresh at most five
                // times a second.
                if ((DateTime.Now - prevShowValueTime).Ticks > 2000000)
                {
                    prevShowValueTime = DateTime.Now;
                    System.Data.DataRow NewDr = readingsTable.NewRow();
                    NewDr["Дата"] = s.LastReadTime.ToString("dd.MM.yyyy HH:mm:ss.ff");
                    NewDr["Давление"] = s.CurrentPreasure;
                    readingsTable.Rows.Add(NewDr);
                    SetValueP(s.CurrentPreasure);
                    // The sensor's actual interval replaces the selected one, truncated to whole
                    // milliseconds.
                    interval = new TimeSpan(TimeSpan.TicksPerMillisecond * (long)s.RealInterval.TotalMilliseconds);
                    PrintInterval(interval);
                }
            }));

            if (double.IsInfinity(s.CurrentPreasure) || double.IsNaN(s.CurrentPreasure)) return;

            var points = GraphControl.GraphPane.CurveList[0].Points as PointPairList;

                // The curve label holds the newest value as text; the legend that would show it is
                // hidden.
                GraphControl.GraphPane.CurveList[0].Label.Text = s.CurrentPreasure.ToString();

                // The point is added on the UI thread, the one that draws and rescales the chart.
                this.BeginInvoke((Action<double, double>)points.Add, DateTime.Now.ToOADate(), s.CurrentPreasure);


                // Only the first point after a redraw sets the time; later points leave it
                // unchanged until UpdateGraph resets it.
                if (FirstUnpaintedPointAdded == DateTime.MaxValue)
                    FirstUnpaintedPointAdded = DateTime.Now;

        }

        /// <summary>
        /// If either pressure or temperature is non-finite, no point is added to either curve.
        /// Temperature is plotted only in TMode 2; in other modes it reaches only the readout and
        /// the table.
        /// </summary>
        public void AddValPT(Sensor s)
        {

            this.BeginInvoke((MethodInvoker)(() =>
            {
                if ((DateTime.Now - prevShowValueTime).Ticks > 2000000)
                {
                    prevShowValueTime = DateTime.Now;
                    System.Data.DataRow NewDr = readingsTable.NewRow();
                    NewDr["Дата"] = s.LastReadTime.ToString("dd.MM.yyyy HH:mm:ss.ff");
                    NewDr["Давление"] = s.CurrentPreasure;
                    NewDr["Температура"] = s.CurrentTemperature;
                    readingsTable.Rows.Add(NewDr);
                    SetValuePT(s.CurrentPreasure, s.CurrentTemperature);
                    interval = new TimeSpan(TimeSpan.TicksPerMillisecond * (long)s.RealInterval.TotalMilliseconds);
                    PrintInterval(interval);
                }
            }));

            if (double.IsInfinity(s.CurrentPreasure) || double.IsNaN(s.CurrentPreasure) || double.IsInfinity(s.CurrentTemperature) || double.IsNaN(s.CurrentTemperature)) return;

            var points = GraphControl.GraphPane.CurveList[0].Points as PointPairList;

            GraphControl.GraphPane.CurveList[0].Label.Text = s.CurrentPreasure.ToString();

            this.BeginInvoke((Action<double, double>)points.Add, DateTime.Now.ToOADate(), s.CurrentPreasure);

            if (TMode == 2)
            {
                var pointsSetT = GraphControl.GraphPane.CurveList[1].Points as PointPairList;

                GraphControl.GraphPane.CurveList[1].Label.Text = s.CurrentTemperature.ToString();

                this.BeginInvoke((Action<double, double>)pointsSetT.Add, DateTime.Now.ToOADate(), s.CurrentTemperature);
            }

            if (FirstUnpaintedPointAdded == DateTime.MaxValue)
                FirstUnpaintedPointAdded = DateTime.Now;

        }

        /// <summary>
        /// Temperature goes into curve 0, the only curve in TMode 3. The table rows leave the
        /// pressure cell empty, which CorrectY skips.
        /// </summary>
        public void AddValT(Sensor s)
        {

            this.BeginInvoke((MethodInvoker)(() =>
            {
                    if ((DateTime.Now - prevShowValueTime).Ticks > 2000000)
                    {
                        prevShowValueTime = DateTime.Now;
                        System.Data.DataRow NewDr = readingsTable.NewRow();
                        NewDr["Дата"] = s.LastReadTime.ToString("dd.MM.yyyy HH:mm:ss.ff");
                        NewDr["Температура"] = s.CurrentTemperature;
                        readingsTable.Rows.Add(NewDr);
                        SetValueT(s.CurrentTemperature);
                        interval = new TimeSpan(TimeSpan.TicksPerMillisecond * (long)s.RealInterval.TotalMilliseconds);
                        PrintInterval(interval);
                    }
            }));

            if (double.IsInfinity(s.CurrentTemperature) || double.IsNaN(s.CurrentTemperature)) return;

            var points = GraphControl.GraphPane.CurveList[0].Points as PointPairList;

                GraphControl.GraphPane.CurveList[0].Label.Text = s.CurrentTemperature.ToString();

                this.BeginInvoke((Action<double, double>)points.Add, DateTime.Now.ToOADate(), s.CurrentTemperature);


                if (FirstUnpaintedPointAdded == DateTime.MaxValue)
                    FirstUnpaintedPointAdded = DateTime.Now;

        }

        /// <summary>
        /// Queues a fixed error text in the readout and puts the details in a tooltip. The next
        /// SetValue* call overwrites the text and removes the tooltip.
        /// </summary>
        public void ShowError(string message)
        {

            this.BeginInvoke((MethodInvoker)(() =>
            {
                    tbValue.Text = LangVisualizer.messageError;
                    ttError.SetToolTip(tbValue, message);
            }));

        }

        /// <summary>
        /// Reads resolutionP from config.xml, falling back to 5 on any failure. It stores both
        /// ranges and builds the pressure format from the digit count of RangeUp.
        /// </summary>
        public void SetSensorParams(float rangeDown, float rangeUp, string unit, double rangeTDown, double rangeTUp)
        {
            int ResolutionP = 5; //Разрешение
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try { 
            doc.Load("config.xml");
            foreach (XmlNode xnode in doc.DocumentElement.ChildNodes)
            {
                if (xnode.Attributes.GetNamedItem("name").Value.Equals("resolutionP"))
                {
                    ResolutionP = Convert.ToInt32(xnode.Attributes.GetNamedItem("value").Value);
                }
            }
            }
            catch
            {
                ResolutionP = 5;
            }
            RangeDown = rangeDown;
            RangeUp = rangeUp;
            RangeTDown = rangeTDown;
            RangeTUp = rangeTUp;
            double rtmax;
            // Keeps whichever temperature bound has the larger magnitude, with its sign. For
            // example, -50 and 30 give -50.
            rtmax = Math.Abs(RangeTUp) > Math.Abs(RangeTDown) ? RangeTUp : RangeTDown;
            int integerDigits;
            int integerDigitsT;
            // integerDigits counts the digits of the integer part of RangeUp, and the decimals shown are
            // ResolutionP minus that. Example: RangeUp 250 with ResolutionP 5 gives 3 digits and
            // F2; RangeUp 0.5 gives 0 digits and F5. A RangeUp with more digits than ResolutionP
            // falls back to F0.
            integerDigits = RangeUp > 0.9 ? (int)(Math.Log10(RangeUp))+1 : (int)(Math.Log10(RangeUp));
            integerDigitsT = rtmax > 0.9 ? (int)(Math.Log10(rtmax))+1 : (int)(Math.Log10(rtmax));

            if (integerDigits > ResolutionP)
            {
                ValuePFormatString = "F0";
            }
            else
            {
                if (integerDigits > ResolutionP) integerDigits = ResolutionP;
                else if (integerDigits < 0) integerDigits = 0;
                ValuePFormatString = "F" + (ResolutionP - integerDigits).ToString();
            }
            // The unit is appended after a space. For example, F2 becomes "{0:F2} " plus the unit,
            // which SetValueP passes straight to string.Format.
            ValuePFormatString = "{0:" + ValuePFormatString + "} " + unit;
            ValuePFormatStringArray = new List<int>() { ResolutionP, integerDigits };
            ValuePFormatStringUnit = unit;
        }

        private void tsmiAbout_Click(object sender, EventArgs e)
        {
            About();
        }

        private void tsmiHelp_Click(object sender, EventArgs e)
        {
            Help();
        }

        private void btMenu_MouseDown(object sender, MouseEventArgs e)
        {
            // Drops the menu open just below the menu button.
            contextMenu.Show(btMenu, new Point(0, btMenu.Height));
        }



        private void tsmiExport_Click(object sender, EventArgs e)
        {
            // The export form gets the table, the mode and the current pressure format.
            // Temperature always uses the one-decimal °C format.
            ExportForm frm = new ExportForm(readingsTable, TMode, ValuePFormatString, "{0:F1} °C");

            frm.ShowDialog();
        }

        /// <summary>
        /// Both readouts get the same new font. The size is in points because GraphicsUnit.Point is
        /// used, although the menu texts say px.
        /// </summary>
        private void ChangeTextSize(float size)
        {
            tbValue.Font = tbValueT.Font = new Font("Microsoft Sans Serif", size, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
        }

        private void toolStripMenuItem20px_Click(object sender, EventArgs e)
        {
            ChangeTextSize(20);
        }

        private void toolStripMenuItem30px_Click(object sender, EventArgs e)
        {
            ChangeTextSize(30);
        }

        private void toolStripMenuItem40px_Click(object sender, EventArgs e)
        {
            ChangeTextSize(40);
        }

        private void toolStripMenuItem50px_Click(object sender, EventArgs e)
        {
            ChangeTextSize(50);
        }

        private void toolStripMenuItem60px_Click(object sender, EventArgs e)
        {
            ChangeTextSize(60);
        }

        private void toolStripMenuItem70px_Click(object sender, EventArgs e)
        {
            ChangeTextSize(70);
        }

        private void toolStripMenuItem80px_Click(object sender, EventArgs e)
        {
            ChangeTextSize(80);
        }

        private void toolStripMenuItem90px_Click(object sender, EventArgs e)
        {
            ChangeTextSize(90);
        }

        private void toolStripMenuItem100px_Click(object sender, EventArgs e)
        {
            ChangeTextSize(100);
        }

        /// <summary>
        /// Disposing components also disposes the tooltips and context menus created with that
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the window. panelTop stacks panel1 above panel2. panel1 holds the menu button,
        /// the reference label and the interval and time-scale buttons. panel2 holds the pressure
        /// readout and the hidden temperature readout. The chart fills the remaining space. All
        /// button and menu events are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualForm));
            this.btInterval = new System.Windows.Forms.Button();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSensorConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSetZero = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiArrange = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSetIntervalForAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSetTimeScaleForAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiExit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tbValue = new System.Windows.Forms.TextBox();
            this.changeFontSize = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripFontSize1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripFontSize2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripFontSize3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripFontSize4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripFontSize5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripFontSize6 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripFontSize7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripFontSize8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripFontSize9 = new System.Windows.Forms.ToolStripMenuItem();
            this.tbValueT = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbRefSensor = new System.Windows.Forms.Label();
            this.btMenu = new System.Windows.Forms.Button();
            this.btTimeScale = new System.Windows.Forms.Button();
            this.GraphControl = new ZedGraph.ZedGraphControl();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.ttError = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenu.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panel2.SuspendLayout();
            this.changeFontSize.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btInterval
            // 
            this.btInterval.Dock = System.Windows.Forms.DockStyle.Right;
            this.btInterval.Location = new System.Drawing.Point(614, 0);
            this.btInterval.Name = "btInterval";
            this.btInterval.Size = new System.Drawing.Size(56, 29);
            this.btInterval.TabIndex = 4;
            this.btInterval.Text = "Инт";
            this.btInterval.UseVisualStyleBackColor = true;
            this.btInterval.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btInterval_MouseDown);
            this.btInterval.MouseEnter += new System.EventHandler(this.btInterval_MouseEnter);
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSensorConfig,
            this.tsmiSetZero,
            this.tsmiExport,
            this.toolStripSeparator3,
            this.tsmiArrange,
            this.toolStripSeparator2,
            this.tsmiSetIntervalForAll,
            this.tsmiSetTimeScaleForAll,
            this.toolStripSeparator1,
            this.tsmiExit,
            this.toolStripSeparator4,
            this.tsmiHelp,
            this.tsmiAbout});
            this.contextMenu.Name = "contextMenuStrip1";
            this.contextMenu.Size = new System.Drawing.Size(391, 226);
            // 
            // tsmiSensorConfig
            // 
            this.tsmiSensorConfig.Name = "tsmiSensorConfig";
            this.tsmiSensorConfig.Size = new System.Drawing.Size(390, 22);
            this.tsmiSensorConfig.Text = "Настроить датчик";
            this.tsmiSensorConfig.Click += new System.EventHandler(this.tsmiSensorConfig_Click);
            // 
            // tsmiSetZero
            // 
            this.tsmiSetZero.Name = "tsmiSetZero";
            this.tsmiSetZero.Size = new System.Drawing.Size(390, 22);
            this.tsmiSetZero.Text = "Компенсация начального выходного сигнала";
            this.tsmiSetZero.Click += new System.EventHandler(this.tsmiSetZero_Click);
            // 
            // tsmiExport
            // 
            this.tsmiExport.Name = "tsmiExport";
            this.tsmiExport.Size = new System.Drawing.Size(390, 22);
            this.tsmiExport.Text = "Экспорт данных";
            this.tsmiExport.Click += new System.EventHandler(this.tsmiExport_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(387, 6);
            // 
            // tsmiArrange
            // 
            this.tsmiArrange.Name = "tsmiArrange";
            this.tsmiArrange.Size = new System.Drawing.Size(390, 22);
            this.tsmiArrange.Text = "Упорядочить окна";
            this.tsmiArrange.Click += new System.EventHandler(this.tsmiArrange_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(387, 6);
            // 
            // tsmiSetIntervalForAll
            // 
            this.tsmiSetIntervalForAll.Name = "tsmiSetIntervalForAll";
            this.tsmiSetIntervalForAll.Size = new System.Drawing.Size(390, 22);
            this.tsmiSetIntervalForAll.Text = "Установить текущий интервал опроса для всех датчиков";
            this.tsmiSetIntervalForAll.Click += new System.EventHandler(this.tsmiSetIntervalForAll_Click);
            // 
            // tsmiSetTimeScaleForAll
            // 
            this.tsmiSetTimeScaleForAll.Name = "tsmiSetTimeScaleForAll";
            this.tsmiSetTimeScaleForAll.Size = new System.Drawing.Size(390, 22);
            this.tsmiSetTimeScaleForAll.Text = "Установить текущий масштаб графика для всех датчиков";
            this.tsmiSetTimeScaleForAll.Click += new System.EventHandler(this.tsmiSetTimeScaleForAll_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(387, 6);
            // 
            // tsmiExit
            // 
            this.tsmiExit.Name = "tsmiExit";
            this.tsmiExit.Size = new System.Drawing.Size(390, 22);
            this.tsmiExit.Text = "Закрыть все окна";
            this.tsmiExit.Click += new System.EventHandler(this.tsmiExit_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(387, 6);
            // 
            // tsmiHelp
            // 
            this.tsmiHelp.Name = "tsmiHelp";
            this.tsmiHelp.Size = new System.Drawing.Size(390, 22);
            this.tsmiHelp.Text = "Справка";
            this.tsmiHelp.Click += new System.EventHandler(this.tsmiHelp_Click);
            // 
            // tsmiAbout
            // 
            this.tsmiAbout.Name = "tsmiAbout";
            this.tsmiAbout.Size = new System.Drawing.Size(390, 22);
            this.tsmiAbout.Text = "О программе";
            this.tsmiAbout.Click += new System.EventHandler(this.tsmiAbout_Click);
            // 
            // panelTop
            // 
            this.panelTop.AutoSize = true;
            this.panelTop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelTop.BackColor = System.Drawing.SystemColors.HighlightText;
            this.panelTop.Controls.Add(this.panel2);
            this.panelTop.Controls.Add(this.panel1);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Margin = new System.Windows.Forms.Padding(0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(728, 60);
            this.panelTop.TabIndex = 8;
            // 
            // panel2
            // 
            this.panel2.AutoSize = true;
            this.panel2.Controls.Add(this.tbValue);
            this.panel2.Controls.Add(this.tbValueT);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.panel2.Location = new System.Drawing.Point(0, 29);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(728, 31);
            this.panel2.TabIndex = 0;
            // 
            // tbValue
            // 
            this.tbValue.BackColor = System.Drawing.Color.Blue;
            this.tbValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbValue.ContextMenuStrip = this.changeFontSize;
            this.tbValue.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbValue.ForeColor = System.Drawing.Color.Blue;
            this.tbValue.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tbValue.Location = new System.Drawing.Point(0, 0);
            this.tbValue.Margin = new System.Windows.Forms.Padding(0);
            this.tbValue.Name = "tbValue";
            this.tbValue.ReadOnly = true;
            this.tbValue.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tbValue.Size = new System.Drawing.Size(363, 31);
            this.tbValue.TabIndex = 8;
            this.tbValue.Text = "0 мм.рт.ст.";
            // 
            // changeFontSize
            // 
            this.changeFontSize.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripFontSize1,
            this.toolStripFontSize2,
            this.toolStripFontSize3,
            this.toolStripFontSize4,
            this.toolStripFontSize5,
            this.toolStripFontSize6,
            this.toolStripFontSize7,
            this.toolStripFontSize8,
            this.toolStripFontSize9});
            this.changeFontSize.Name = "changeFontSize";
            this.changeFontSize.Size = new System.Drawing.Size(181, 224);
            // 
            // toolStripFontSize1
            // 
            this.toolStripFontSize1.Name = "toolStripFontSize1";
            this.toolStripFontSize1.Size = new System.Drawing.Size(180, 22);
            this.toolStripFontSize1.Text = "Шрифт 20px";
            this.toolStripFontSize1.Click += new System.EventHandler(this.toolStripMenuItem20px_Click);
            // 
            // toolStripFontSize2
            // 
            this.toolStripFontSize2.Name = "toolStripFontSize2";
            this.toolStripFontSize2.Size = new System.Drawing.Size(180, 22);
            this.toolStripFontSize2.Text = "Шрифт 30px";
            this.toolStripFontSize2.Click += new System.EventHandler(this.toolStripMenuItem30px_Click);
            // 
            // toolStripFontSize3
            // 
            this.toolStripFontSize3.Name = "toolStripFontSize3";
            this.toolStripFontSize3.Size = new System.Drawing.Size(180, 22);
            this.toolStripFontSize3.Text = "Шрифт 40px";
            this.toolStripFontSize3.Click += new System.EventHandler(this.toolStripMenuItem40px_Click);
            // 
            // toolStripFontSize4
            // 
            this.toolStripFontSize4.Name = "toolStripFontSize4";
            this.toolStripFontSize4.Size = new System.Drawing.Size(180, 22);
            this.toolStripFontSize4.Text = "Шрифт 50px";
            this.toolStripFontSize4.Click += new System.EventHandler(this.toolStripMenuItem50px_Click);
            // 
            // toolStripFontSize5
            // 
            this.toolStripFontSize5.Name = "toolStripFontSize5";
            this.toolStripFontSize5.Size = new System.Drawing.Size(180, 22);
            this.toolStripFontSize5.Text = "Шрифт 60px";
            this.toolStripFontSize5.Click += new System.EventHandler(this.toolStripMenuItem60px_Click);
            // 
            // toolStripFontSize6
            // 
            this.toolStripFontSize6.Name = "toolStripFontSize6";
            this.toolStripFontSize6.Size = new System.Drawing.Size(180, 22);
            this.toolStripFontSize6.Text = "Шрифт 70px";
            this.toolStripFontSize6.Click += new System.EventHandler(this.toolStripMenuItem70px_Click);
            // 
            // toolStripFontSize7
            // 
            this.toolStripFontSize7.Name = "toolStripFontSize7";
            this.toolStripFontSize7.Size = new System.Drawing.Size(180, 22);
            this.toolStripFontSize7.Text = "Шрифт 80px";
            this.toolStripFontSize7.Click += new System.EventHandler(this.toolStripMenuItem80px_Click);
            // 
            // toolStripFontSize8
            // 
            this.toolStripFontSize8.Name = "toolStripFontSize8";
            this.toolStripFontSize8.Size = new System.Drawing.Size(180, 22);
            this.toolStripFontSize8.Text = "Шрифт 90px";
            this.toolStripFontSize8.Click += new System.EventHandler(this.toolStripMenuItem90px_Click);
            // 
            // toolStripFontSize9
            // 
            this.toolStripFontSize9.Name = "toolStripFontSize9";
            this.toolStripFontSize9.Size = new System.Drawing.Size(180, 22);
            this.toolStripFontSize9.Text = "Шрифт 100px";
            this.toolStripFontSize9.Click += new System.EventHandler(this.toolStripMenuItem100px_Click);
            // 
            // tbValueT
            // 
            this.tbValueT.BackColor = System.Drawing.Color.SeaGreen;
            this.tbValueT.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbValueT.ContextMenuStrip = this.changeFontSize;
            this.tbValueT.Dock = System.Windows.Forms.DockStyle.Right;
            this.tbValueT.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbValueT.ForeColor = System.Drawing.Color.SeaGreen;
            this.tbValueT.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tbValueT.Location = new System.Drawing.Point(363, 0);
            this.tbValueT.Margin = new System.Windows.Forms.Padding(0);
            this.tbValueT.Name = "tbValueT";
            this.tbValueT.ReadOnly = true;
            this.tbValueT.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tbValueT.Size = new System.Drawing.Size(365, 31);
            this.tbValueT.TabIndex = 9;
            this.tbValueT.Text = "0 °C";
            this.tbValueT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbValueT.Visible = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.DarkGray;
            this.panel1.Controls.Add(this.lbRefSensor);
            this.panel1.Controls.Add(this.btMenu);
            this.panel1.Controls.Add(this.btInterval);
            this.panel1.Controls.Add(this.btTimeScale);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(728, 29);
            this.panel1.TabIndex = 10;
            // 
            // lbRefSensor
            // 
            this.lbRefSensor.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lbRefSensor.Font = new System.Drawing.Font("Microsoft Sans Serif", 18.25F);
            this.lbRefSensor.Location = new System.Drawing.Point(254, 0);
            this.lbRefSensor.Name = "lbRefSensor";
            this.lbRefSensor.Size = new System.Drawing.Size(231, 29);
            this.lbRefSensor.TabIndex = 10;
            this.lbRefSensor.Text = "Эталонный датчик";
            this.lbRefSensor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btMenu
            // 
            this.btMenu.BackColor = System.Drawing.SystemColors.Window;
            this.btMenu.Dock = System.Windows.Forms.DockStyle.Left;
            this.btMenu.Image = global::Oblador.MViewer.Properties.Resources.Menu_icon;
            this.btMenu.Location = new System.Drawing.Point(0, 0);
            this.btMenu.Name = "btMenu";
            this.btMenu.Size = new System.Drawing.Size(43, 29);
            this.btMenu.TabIndex = 7;
            this.btMenu.UseVisualStyleBackColor = false;
            this.btMenu.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btMenu_MouseDown);
            // 
            // btTimeScale
            // 
            this.btTimeScale.Dock = System.Windows.Forms.DockStyle.Right;
            this.btTimeScale.Location = new System.Drawing.Point(670, 0);
            this.btTimeScale.Name = "btTimeScale";
            this.btTimeScale.Size = new System.Drawing.Size(58, 29);
            this.btTimeScale.TabIndex = 9;
            this.btTimeScale.Text = "Мас";
            this.btTimeScale.UseVisualStyleBackColor = true;
            this.btTimeScale.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btTimeScale_MouseDown);
            this.btTimeScale.MouseEnter += new System.EventHandler(this.btTimeScale_MouseEnter);
            // 
            // GraphControl
            // 
            this.GraphControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GraphControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 16.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(44)));
            this.GraphControl.Location = new System.Drawing.Point(0, 60);
            this.GraphControl.Margin = new System.Windows.Forms.Padding(3, 100, 3, 3);
            this.GraphControl.Name = "GraphControl";
            this.GraphControl.ScrollGrace = 0D;
            this.GraphControl.ScrollMaxX = 0D;
            this.GraphControl.ScrollMaxY = 0D;
            this.GraphControl.ScrollMaxY2 = 0D;
            this.GraphControl.ScrollMinX = 0D;
            this.GraphControl.ScrollMinY = 0D;
            this.GraphControl.ScrollMinY2 = 0D;
            this.GraphControl.Size = new System.Drawing.Size(728, 246);
            this.GraphControl.TabIndex = 5;
            // 
            // VisualForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(728, 306);
            this.Controls.Add(this.GraphControl);
            this.Controls.Add(this.panelTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(250, 188);
            this.Name = "VisualForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Modbus VisualForm";
            this.contextMenu.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.changeFontSize.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
