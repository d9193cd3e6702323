/*
 * Lets the user set up the serial port and search a Modbus network for pressure sensors, then
 * hands the sensors found back through SensorList. The constructor fills the port, parity and
 * baud-rate lists. It binds the cbTMode list directly to the stored TMode setting and the
 * cbEnergyMode list to the reader's WMode. btPoll_Click builds the list of ids to query, applies
 * the port settings to the shared ModbusReader, and runs the scan in a ProgressWorker that fills
 * SensorList and a text report. OK is enabled only when at least one sensor was found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Oblador.BusSens;
using Oblador.Controls;

namespace Oblador.MViewer
{
    /// <summary>
    /// Форма настройки порта и поиска датчиков в сети.
    /// </summary>
    public class IdInputForm : Form
    {
        /// <summary>
        /// Наименьший и наибольший сетевые идентификаторы ведомого Modbus.
        /// </summary>
        const int minId = 1;
        /// <summary>
        /// 247 is the highest unicast Modbus slave address; 0 is the broadcast id and is not
        /// scanned in either mode.
        /// </summary>
        const int maxId = 247;

        static readonly int[] baudRates = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };

        private ModbusReader reader;

        private GroupBox groupBox1;
        private Label label3;
        private Label label4;
        private Label label5;
        private ComboBox cbPort;
        private ComboBox cbParity;
        private ComboBox cbBaudRate;
        private RadioButton rbAuto;
        private RadioButton rbManual;
        private Label label1;
        private TextBox tbIds;
        private Label label2;
        private Label label8;
        private ComboBox cbTMode;
        private Label label9;
        private ComboBox cbEnergyMode;
        private Button btPoll;
        private ListView lvSensors;
        private TextBox tbInfo;
        private Button btOK;
        private Button btExit;

        /// <summary>
        /// Датчики, найденные последним поиском.
        /// </summary>
        public List<Sensor> SensorList { get; } = new List<Sensor>();

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="reader">Ридер, реализующий работу с интерфейсом.</param>
        public IdInputForm(ModbusReader reader)
        {
            this.reader = reader;
            InitializeComponent();

            Text = LangVisualizer.title + Assembly.GetExecutingAssembly().GetName().Version;

            cbPort.Items.AddRange(SerialPort.GetPortNames());
            foreach (Parity parity in Enum.GetValues(typeof(Parity)))
                cbParity.Items.Add(parity);
            cbParity.SelectedItem = Parity.None;
            foreach (int rate in baudRates)
                cbBaudRate.Items.Add(rate);
            cbBaudRate.SelectedItem = 9600;

            // Item order follows the TMode values 0..3 and the WMode values 0..1.
            cbTMode.Items.AddRange(new object[] { LangVisualizer.Disable, LangVisualizer.Digit, LangVisualizer.Graph, LangVisualizer.OnlyT });
            // The stored TMode is used as an index into the four items, so it must lie in 0..3 or
            // setting SelectedIndex throws.
            cbTMode.SelectedIndex = Properties.Settings.Default.TMode;
            cbTMode.SelectedIndexChanged += (sender, e) => Properties.Settings.Default.TMode = cbTMode.SelectedIndex;
            cbEnergyMode.Items.AddRange(new object[] { LangVisualizer.cbEnergyModeNormal, LangVisualizer.cbEnergyModeLow });
            // A WMode outside 0..1 makes this assignment throw. Choosing an item writes its index
            // straight back to WMode.
            cbEnergyMode.SelectedIndex = reader.WMode;
            cbEnergyMode.SelectedIndexChanged += (sender, e) => reader.WMode = cbEnergyMode.SelectedIndex;

            tbInfo.Text = LangVisualizer.messagePressSearch;
        }

        /// <summary>
        /// Обработчик события - выбор способа задания идентификаторов.
        /// </summary>
        private void rbManual_CheckedChanged(object sender, EventArgs e)
        {
            tbIds.Enabled = rbManual.Checked;
        }

        /// <summary>
        /// Обработчик события - поиск датчиков.
        /// </summary>
        private void btPoll_Click(object sender, EventArgs e)
        {
            // cbPort is editable, so a port name can be typed as well as picked. An empty name
            // stops the search before the port is touched.
            if (cbPort.Text == "")
            {
                tbInfo.Text = LangVisualizer.NotChangePort;
                return;
            }

            int[] ids;
            if (rbManual.Checked)
            {
                try
                {
                    // Argument and format errors from parsing are shown in tbInfo and end the
                    // search. Every parsed id must then lie in 1..247.
                    ids = NumericParser.Parse(tbIds.Text);
                }
                catch (Exception ex) when (ex is ArgumentException || ex is FormatException)
                {
                    tbInfo.Text = ex.Message;
                    return;
                }
                foreach (int id in ids)
                    if (id < minId || id > maxId)
                    {
                        tbInfo.Text = LangVisualizer.messageOutRange;
                        return;
                    }
            }
            else
            {
                // Automatic mode queries every id from 1 to 247, which is 247 ids in all.
                ids = new int[maxId - minId + 1];
                for (int i = 0; i < ids.Length; i++)
                    ids[i] = minId + i;
            }

            // The PortName setter closes the port, and Transact reopens it with the parity and
            // baud rate set below.
            reader.PortName = cbPort.Text;
            reader.Parity = (Parity)cbParity.SelectedItem;
            reader.BaudRate = (int)cbBaudRate.SelectedItem;

            SensorList.Clear();
            lvSensors.Items.Clear();
            StringBuilder report = new StringBuilder();
            // Timeouts are reported only for ids typed in by hand. In an automatic scan, ids that
            // do not answer are passed over silently.
            bool reportSilent = rbManual.Checked;

            using (ProgressWorker worker = new ProgressWorker())
            {
                worker.Style = ProgressBarStyle.Blocks;
                worker.WorkerReportsProgress = true;
                worker.WorkerSupportsCancellation = true;

                // The work touches no control: the list view and the text box are filled below,
                // after RunProgressWork has returned on the UI thread.
                DoWorkEventHandler work = (s, ea) =>
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        if (worker.CancellationPending)
                        {
                            ea.Cancel = true;
                            return;
                        }
                        // This is the percentage done before the current id: for i = 123 of 247
                        // ids, 123*100/247 gives 49.
                        worker.ReportProgress(i * 100 / ids.Length,
                            string.Format(LangVisualizer.messageSearching, SensorList.Count, ids[i]));

                        Sensor sensor = new Sensor();
                        // The narrowing cast keeps the value because every id has been held within
                        // 1..247.
                        sensor.Id = (byte)ids[i];
                        try
                        {
                            reader.Read(sensor, new string[] { "Serial", "LiteFirmVersion", "RangeDown", "RangeUp", "RangeUnit", "OutputUnit" });
                            // Only sensors with firmware version 30 or later are asked for their
                            // temperature range registers.
                            if (sensor.LiteFirmVersion >= ModbusSensor.versionTMode)
                                reader.Read(sensor, new string[] { "RangeTDown", "RangeTUp" });
                            // A sensor is listed only if all of its reads succeeded; a failure
                            // part-way through drops it.
                            SensorList.Add(sensor);
                        }
                        catch (TimeoutException)
                        {
                            if (reportSilent)
                                report.Append(LangVisualizer.messageSensWithId + ids[i] + LangVisualizer.messageNoReply);
                        }
                        catch (Exception ex) when (ex is ModbusException || ex is InvalidDataException)
                        {
                            // Corrupted or rejected replies are reported in both modes, and the
                            // scan goes on with the next id.
                            report.Append(LangVisualizer.messageErrorWithId + ids[i] + ": " + ex.Message + "\r\n");
                        }
                    }
                };

                // Anything else, such as a port that cannot be opened, ends the search with its
                // message.
                if (worker.RunProgressWork(work, LangVisualizer.messagePoolingSens) == ProgressWorkResult.Error)
                    report.Append(worker.Error.Message + "\r\n");
            }

            foreach (Sensor sensor in SensorList)
                lvSensors.Items.Add(new ListViewItem(new string[] { sensor.Id.ToString(), sensor.Serial.ToString() }));
            tbInfo.Text = report.ToString();
            // After a search that found nothing, OK stays disabled and the form cannot return OK.
            btOK.Enabled = SensorList.Count > 0;
        }

        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            cbPort = new ComboBox();
            cbParity = new ComboBox();
            cbBaudRate = new ComboBox();
            rbAuto = new RadioButton();
            rbManual = new RadioButton();
            label1 = new Label();
            tbIds = new TextBox();
            label2 = new Label();
            label8 = new Label();
            cbTMode = new ComboBox();
            label9 = new Label();
            cbEnergyMode = new ComboBox();
            btPoll = new Button();
            lvSensors = new ListView();
            tbInfo = new TextBox();
            btOK = new Button();
            btExit = new Button();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(cbPort);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(cbParity);
            groupBox1.Controls.Add(label5);
            groupBox1.Controls.Add(cbBaudRate);
            groupBox1.Location = new Point(12, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(270, 108);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = LangVisualizer.groupBox1;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(10, 25);
            label3.Name = "label3";
            label3.Text = LangVisualizer.label3;
            // 
            // cbPort
            // 
            cbPort.Location = new Point(110, 22);
            cbPort.Name = "cbPort";
            cbPort.Size = new Size(148, 21);
            cbPort.TabIndex = 0;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(10, 52);
            label4.Name = "label4";
            label4.Text = LangVisualizer.label4;
            // 
            // cbParity
            // 
            cbParity.DropDownStyle = ComboBoxStyle.DropDownList;
            cbParity.Location = new Point(110, 49);
            cbParity.Name = "cbParity";
            cbParity.Size = new Size(148, 21);
            cbParity.TabIndex = 1;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(10, 79);
            label5.Name = "label5";
            label5.Text = LangVisualizer.label5;
            // 
            // cbBaudRate
            // 
            cbBaudRate.DropDownStyle = ComboBoxStyle.DropDownList;
            cbBaudRate.Location = new Point(110, 76);
            cbBaudRate.Name = "cbBaudRate";
            cbBaudRate.Size = new Size(148, 21);
            cbBaudRate.TabIndex = 2;
            // 
            // rbAuto
            // 
            rbAuto.AutoSize = true;
            rbAuto.Checked = true;
            rbAuto.Location = new Point(12, 130);
            rbAuto.Name = "rbAuto";
            rbAuto.TabIndex = 1;
            rbAuto.Text = LangVisualizer.rbAuto;
            // 
            // rbManual
            // 
            rbManual.AutoSize = true;
            rbManual.Location = new Point(12, 153);
            rbManual.Name = "rbManual";
            rbManual.TabIndex = 2;
            rbManual.Text = LangVisualizer.rbManual;
            rbManual.CheckedChanged += new EventHandler(rbManual_CheckedChanged);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 180);
            label1.Name = "label1";
            label1.Text = LangVisualizer.label1;
            // 
            // tbIds
            // 
            tbIds.Enabled = false;
            tbIds.Location = new Point(12, 197);
            tbIds.Name = "tbIds";
            tbIds.Size = new Size(270, 20);
            tbIds.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(12, 221);
            label2.Name = "label2";
            label2.Text = LangVisualizer.label2;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new Point(12, 248);
            label8.Name = "label8";
            label8.Text = LangVisualizer.label8;
            // 
            // cbTMode
            // 
            cbTMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cbTMode.Location = new Point(12, 265);
            cbTMode.Name = "cbTMode";
            cbTMode.Size = new Size(270, 21);
            cbTMode.TabIndex = 4;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(12, 294);
            label9.Name = "label9";
            label9.Text = LangVisualizer.label9;
            // 
            // cbEnergyMode
            // 
            cbEnergyMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cbEnergyMode.Location = new Point(12, 311);
            cbEnergyMode.Name = "cbEnergyMode";
            cbEnergyMode.Size = new Size(270, 21);
            cbEnergyMode.TabIndex = 5;
            // 
            // btPoll
            // 
            btPoll.Location = new Point(12, 346);
            btPoll.Name = "btPoll";
            btPoll.Size = new Size(100, 25);
            btPoll.TabIndex = 6;
            btPoll.Text = LangVisualizer.btPoll;
            btPoll.UseVisualStyleBackColor = true;
            btPoll.Click += new EventHandler(btPoll_Click);
            // 
            // lvSensors
            // 
            lvSensors.Columns.Add(LangVisualizer.id, 120);
            lvSensors.Columns.Add(LangVisualizer.Serial, 130);
            lvSensors.FullRowSelect = true;
            lvSensors.Location = new Point(296, 18);
            lvSensors.MultiSelect = false;
            lvSensors.Name = "lvSensors";
            lvSensors.Size = new Size(276, 199);
            lvSensors.TabIndex = 7;
            lvSensors.View = View.Details;
            // 
            // tbInfo
            // 
            tbInfo.Location = new Point(296, 226);
            tbInfo.Multiline = true;
            tbInfo.Name = "tbInfo";
            tbInfo.ReadOnly = true;
            tbInfo.ScrollBars = ScrollBars.Vertical;
            tbInfo.Size = new Size(276, 106);
            tbInfo.TabIndex = 8;
            // 
            // btOK
            // 
            btOK.DialogResult = DialogResult.OK;
            btOK.Enabled = false;
            btOK.Location = new Point(386, 346);
            btOK.Name = "btOK";
            btOK.Size = new Size(90, 25);
            btOK.TabIndex = 9;
            btOK.Text = LangVisualizer.btOK;
            btOK.UseVisualStyleBackColor = true;
            // 
            // btExit
            // 
            btExit.DialogResult = DialogResult.Cancel;
            btExit.Location = new Point(482, 346);
            btExit.Name = "btExit";
            btExit.Size = new Size(90, 25);
            btExit.TabIndex = 10;
            btExit.Text = LangVisualizer.btExit;
            btExit.UseVisualStyleBackColor = true;
            // 
            // IdInputForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btExit;
            ClientSize = new Size(584, 383);
            Controls.Add(groupBox1);
            Controls.Add(rbAuto);
            Controls.Add(rbManual);
            Controls.Add(label1);
            Controls.Add(tbIds);
            Controls.Add(label2);
            Controls.Add(label8);
            Controls.Add(cbTMode);
            Controls.Add(label9);
            Controls.Add(cbEnergyMode);
            Controls.Add(btPoll);
            Controls.Add(lvSensors);
            Controls.Add(tbInfo);
            Controls.Add(btOK);
            Controls.Add(btExit);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "IdInputForm";
            StartPosition = FormStartPosition.CenterScreen;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
