/*
 * Shows a sensor's parameters and writes back the ones the user changes. When the form is shown,
 * each parameter is read through the ModbusReader one register name at a time, and each name goes
 * into either the read set or the unsupported set. Those two sets decide what every field shows
 * and which editable controls are enabled. On OK, only enabled controls whose value differs from
 * the sensor's are written, all in one WriteAndCheck call. If that call fails, the sensor's
 * previous values are restored. Sensor must be assigned before the form is shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Oblador.BusSens;

namespace Oblador.MViewer
{
    /// <summary>
    /// Форма настройки датчика: показывает его параметры и записывает изменённые.
    /// </summary>
    public class SensorProperties : Form
    {
        /// <summary>
        /// Used to read on Shown and to write on OK, and passed on to TemperatureForm.
        /// </summary>
        private ModbusReader reader;

        /// <summary>
        /// Значения, прочитанные из датчика.
        /// </summary>
        private HashSet<string> read = new HashSet<string>();
        /// <summary>
        /// Значения, которых нет в ПО датчика (ответ-исключение Modbus).
        /// </summary>
        private HashSet<string> unsupported = new HashSet<string>();

        private Label lbSerial;
        private Label lbFirmVersion;
        private Label lbFirmCRC;
        private Label lbRange;
        private Label lbZeroCount;
        private Label lbFilterOrder;
        private Label lbUnit;
        private Label lbRangeCheck;
        private Label lbHardwareFilter;
        private TextBox tbSerial;
        private TextBox tbFirmVersion;
        private TextBox tbFirmCRC;
        private TextBox tbRange;
        private TextBox tbZeroCount;
        private NumericUpDown nudFilterOrder;
        private ComboBox cbUnit;
        private ComboBox cbRangeCheck;
        private ComboBox cbHardwareFilter;
        private Button btOK;
        private Button btCancel;
        private Button btTemperature;

        /// <summary>
        /// Датчик, параметры которого настраиваются.
        /// </summary>
        public Sensor Sensor { get; set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="mr">Ридер, реализующий работу с интерфейсом.</param>
        public SensorProperties(ModbusReader mr)
        {
            // Must come first: it creates the labels and controls that the following lines fill
            // in.
            InitializeComponent();
            reader = mr;

            Text = LangVisualizer.SPTitle;
            lbSerial.Text = LangVisualizer.SPlabel1;
            lbFirmVersion.Text = LangVisualizer.SPlabel4;
            lbFirmCRC.Text = LangVisualizer.SPlabel6;
            lbRange.Text = LangVisualizer.SPlabel3;
            lbZeroCount.Text = LangVisualizer.SPlabel8;
            lbFilterOrder.Text = LangVisualizer.SPlabel2;
            lbUnit.Text = LangVisualizer.SPlabel5;
            lbRangeCheck.Text = LangVisualizer.SPlabel7;
            lbHardwareFilter.Text = LangVisualizer.SPlabel9;
            btOK.Text = LangVisualizer.btOK;
            btCancel.Text = LangVisualizer.btCancel;
            btTemperature.Text = LangVisualizer.Temperature;

            // Индекс элемента равен значению PressureUnit.
            for (int i = 0; i <= (int)PressureUnit.pcnt; i++)
                cbUnit.Items.Add(Tools.GetDescription((PressureUnit)i));
            // Item index equals the RangeCheck value: 0 is the first item, 1 the second.
            // ShowChoice selects it by that index and btOK_Click writes SelectedIndex back.
            cbRangeCheck.Items.Add(LangVisualizer.SPcbRngCheckDis);
            cbRangeCheck.Items.Add(LangVisualizer.SPcbRngCheckEnb);
            // Three items, indices 0 to 2, each matching a HardwareFilter value in the same way.
            cbHardwareFilter.Items.Add(LangVisualizer.SPcbFilterEnabledOff);
            cbHardwareFilter.Items.Add(LangVisualizer.SPcbFilterEnabled50gz);
            cbHardwareFilter.Items.Add(LangVisualizer.SPcbFilterEnabled60gz);

            // Reading waits for Shown because Sensor is assigned through the property after
            // construction.
            Shown += new EventHandler(SensorProperties_Shown);
        }

        /// <summary>
        /// Обработчик события - отображение формы: чтение параметров датчика.
        /// </summary>
        /// <param name="sender">Ссылка на объект форму.</param>
        /// <param name="e">Парамерты события.</param>
        void SensorProperties_Shown(object sender, EventArgs e)
        {
            // The range field needs three names: RangeDown, RangeUp and RangeUnit.
            string[] names = new string[] { "Serial", "LiteFirmVersion", "FirmwareCRC", "RangeDown", "RangeUp",
                "RangeUnit", "ZeroCount", "FilterOrder", "OutputUnit", "RangeCheck", "HardwareFilter" };
            Cursor = Cursors.WaitCursor;
            try
            {
                // One value at a time, so a value the firmware lacks marks only its own field.
                foreach (string name in names)
                {
                    // The inner catch takes only ModbusException. Any other exception ends the
                    // whole loop at the outer catch, so the names after it land in neither set.
                    // For example, if reading RangeUnit times out, RangeUnit through
                    // HardwareFilter stay unclassified.
                    try
                    {
                        reader.Read(Sensor, name);
                        read.Add(name);
                    }
                    catch (ModbusException)
                    {
                        unsupported.Add(name);
                    }
                }
            }
            catch (Exception ex)
            {
                // The sensor does not answer or answers garbage: the rest is not read, and those
                // fields stay empty and locked.
                MessageBox.Show(this, ex.Message);
            }
            finally { Cursor = Cursors.Default; }

            // FieldText calls the lambda only when every listed name was read, so unread Sensor
            // values are never formatted.
            tbSerial.Text = FieldText(() => Sensor.Serial.ToString(), "Serial");
            tbFirmVersion.Text = FieldText(() => Sensor.LiteFirmVersion.ToString(), "LiteFirmVersion");
            // Shown as four uppercase hex digits, for example 6699 becomes "1A2B".
            tbFirmCRC.Text = FieldText(() => Sensor.FirmwareCRC.ToString("X4"), "FirmwareCRC");
            // With Down 0 and Up 10 this gives "0 … 10 " followed by the unit's description.
            tbRange.Text = FieldText(() => Sensor.Range.Down + " … " + Sensor.Range.Up + " " + Tools.GetDescription(Sensor.Range.Unit),
                "RangeDown", "RangeUp", "RangeUnit");
            tbZeroCount.Text = FieldText(() => Sensor.ZeroCount.ToString(), "ZeroCount");

            // FilterOrder sets Value directly rather than going through FieldText. The else branch
            // passes a null lambda, which is never called there because the name is not in read;
            // its Text becomes NotSupported or empty.
            if (read.Contains("FilterOrder"))
            {
                nudFilterOrder.Value = Sensor.FilterOrder;
                nudFilterOrder.Enabled = true;
            }
            else
                nudFilterOrder.Text = FieldText(null, "FilterOrder");
            // Sensor values are passed even when unread; ShowChoice uses them only if the name is
            // in read.
            ShowChoice(cbUnit, "OutputUnit", (int)Sensor.OutputUnit);
            ShowChoice(cbRangeCheck, "RangeCheck", Sensor.RangeCheck);
            ShowChoice(cbHardwareFilter, "HardwareFilter", Sensor.HardwareFilter);

            // The temperature button appears only when the firmware version is at least
            // ModbusSensor.versionTMode.
            btTemperature.Visible = Sensor.LiteFirmVersion >= ModbusSensor.versionTMode;
        }

        /// <summary>
        /// Текст поля: значение, если прочитаны все его регистры; иначе NotSupported, если
        /// какого-то из них нет в ПО датчика, или пусто.
        /// </summary>
        /// <param name="value">Значение поля.</param>
        /// <param name="names">Имена регистров поля.</param>
        string FieldText(Func<string> value, params string[] names)
        {
            // Example: if RangeUp is unsupported, the range field shows NotSupported. If reading
            // stopped before RangeUp, it shows an empty string.
            if (names.All(read.Contains))
                return value();
            return names.Any(unsupported.Contains) ? LangVisualizer.NotSupported : "";
        }

        /// <summary>
        /// Выбор в списке прочитанного значения; список доступен только после чтения.
        /// </summary>
        /// <param name="cb">Список.</param>
        /// <param name="name">Имя регистра.</param>
        /// <param name="index">Прочитанное значение - индекс элемента.</param>
        void ShowChoice(ComboBox cb, string name, int index)
        {
            // A read value is used as SelectedIndex, so it must be a valid index into the list's
            // items; otherwise WinForms throws ArgumentOutOfRangeException.
            if (read.Contains(name))
            {
                cb.SelectedIndex = index;
                cb.Enabled = true;
            }
            else if (unsupported.Contains(name))
            {
                // NotSupported is appended after the value items, so it never takes a register's
                // index. The list stays disabled, so btOK_Click skips it. A name in neither set
                // leaves the list disabled and empty.
                cb.Items.Add(LangVisualizer.NotSupported);
                cb.SelectedIndex = cb.Items.Count - 1;
            }
        }

        /// <summary>
        /// Обработчик события - запись изменённых параметров.
        /// </summary>
        /// <param name="sender">Ссылка на объект инициатор.</param>
        /// <param name="e">Парамерты события.</param>
        private void btOK_Click(object sender, EventArgs e)
        {
            // These snapshots serve two purposes: comparing against the controls, and restoring
            // the sensor if the write fails.
            ushort filterOrder = Sensor.FilterOrder;
            PressureUnit outputUnit = Sensor.OutputUnit;
            ushort rangeCheck = Sensor.RangeCheck;
            ushort hardwareFilter = Sensor.HardwareFilter;

            // A control is enabled only when its value was read, so a value that is not supported
            // or not read is never written.
            List<string> names = new List<string>();
            // Maximum is ushort.MaxValue and Minimum keeps its default of 0, so the cast stays in
            // range. Each changed value goes into Sensor and its name is collected, so one
            // WriteAndCheck call handles them all.
            if (nudFilterOrder.Enabled && nudFilterOrder.Value != filterOrder)
            {
                Sensor.FilterOrder = (ushort)nudFilterOrder.Value;
                names.Add("FilterOrder");
            }
            if (cbUnit.Enabled && cbUnit.SelectedIndex != (int)outputUnit)
            {
                Sensor.OutputUnit = (PressureUnit)cbUnit.SelectedIndex;
                names.Add("OutputUnit");
            }
            if (cbRangeCheck.Enabled && cbRangeCheck.SelectedIndex != rangeCheck)
            {
                Sensor.RangeCheck = (ushort)cbRangeCheck.SelectedIndex;
                names.Add("RangeCheck");
            }
            if (cbHardwareFilter.Enabled && cbHardwareFilter.SelectedIndex != hardwareFilter)
            {
                Sensor.HardwareFilter = (ushort)cbHardwareFilter.SelectedIndex;
                names.Add("HardwareFilter");
            }

            // With no changes nothing is written, and the dialog just closes with OK.
            if (names.Count > 0)
            {
                Cursor = Cursors.WaitCursor;
                try
                {
                    // Waits for a reading of this sensor in progress to be handed on (see Reader).
                    lock (Sensor)
                        reader.WriteAndCheck(Sensor, names.ToArray());
                }
                catch (Exception ex)
                {
                    // The sensor keeps its old values for the caller, which compares OutputUnit
                    // after the dialog; the dialog stays open for another attempt.
                    Sensor.FilterOrder = filterOrder;
                    // All four fields are restored, including those whose values were unchanged.
                    Sensor.OutputUnit = outputUnit;
                    Sensor.RangeCheck = rangeCheck;
                    Sensor.HardwareFilter = hardwareFilter;
                    MessageBox.Show(this, ex.Message);
                    return;
                }
                finally { Cursor = Cursors.Default; }
            }
            // Setting DialogResult closes the modal dialog. This is reached only after a
            // successful write or when nothing changed.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Обработчик события - настройка температурного диапазона.
        /// </summary>
        /// <param name="sender">Ссылка на объект инициатор.</param>
        /// <param name="e">Парамерты события.</param>
        private void btTemperature_Click(object sender, EventArgs e)
        {
            // Gets the same reader and Sensor, runs modally over this form, and is disposed by
            // using.
            using (TemperatureForm form = new TemperatureForm(reader) { Sensor = Sensor })
                form.ShowDialog(this);
        }

        /// <summary>
        /// Lays out nine label and field pairs in rows 27 px apart. Label i gets tab index 2i and
        /// field i gets 2i+1, so 0 to 17 are used and the buttons take 18 to 20. For example, row 8
        /// puts its label at y 231 and its field at y 228, above the buttons at y 262. Editable
        /// controls start disabled until a read enables them.
        /// </summary>
        private void InitializeComponent()
        {
            lbSerial = new Label();
            lbFirmVersion = new Label();
            lbFirmCRC = new Label();
            lbRange = new Label();
            lbZeroCount = new Label();
            lbFilterOrder = new Label();
            lbUnit = new Label();
            lbRangeCheck = new Label();
            lbHardwareFilter = new Label();
            tbSerial = new TextBox();
            tbFirmVersion = new TextBox();
            tbFirmCRC = new TextBox();
            tbRange = new TextBox();
            tbZeroCount = new TextBox();
            nudFilterOrder = new NumericUpDown();
            cbUnit = new ComboBox();
            cbRangeCheck = new ComboBox();
            cbHardwareFilter = new ComboBox();
            btOK = new Button();
            btCancel = new Button();
            btTemperature = new Button();
            ((System.ComponentModel.ISupportInitialize)nudFilterOrder).BeginInit();
            SuspendLayout();

            // Подписи слева, поля справа, по строке на параметр.
            Label[] labels = new Label[] { lbSerial, lbFirmVersion, lbFirmCRC, lbRange, lbZeroCount,
                lbFilterOrder, lbUnit, lbRangeCheck, lbHardwareFilter };
            Control[] fields = new Control[] { tbSerial, tbFirmVersion, tbFirmCRC, tbRange, tbZeroCount,
                nudFilterOrder, cbUnit, cbRangeCheck, cbHardwareFilter };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].AutoSize = true;
                labels[i].Location = new Point(12, 15 + 27 * i);
                labels[i].TabIndex = 2 * i;
                fields[i].Location = new Point(220, 12 + 27 * i);
                fields[i].Size = new Size(150, 20);
                fields[i].TabIndex = 2 * i + 1;
                Controls.Add(labels[i]);
                Controls.Add(fields[i]);
            }
            lbSerial.Name = "lbSerial";
            lbFirmVersion.Name = "lbFirmVersion";
            lbFirmCRC.Name = "lbFirmCRC";
            lbRange.Name = "lbRange";
            lbZeroCount.Name = "lbZeroCount";
            lbFilterOrder.Name = "lbFilterOrder";
            lbUnit.Name = "lbUnit";
            lbRangeCheck.Name = "lbRangeCheck";
            lbHardwareFilter.Name = "lbHardwareFilter";
            // 
            // tbSerial, tbFirmVersion, tbFirmCRC, tbRange, tbZeroCount
            // 
            tbSerial.Name = "tbSerial";
            tbSerial.ReadOnly = true;
            tbFirmVersion.Name = "tbFirmVersion";
            tbFirmVersion.ReadOnly = true;
            tbFirmCRC.Name = "tbFirmCRC";
            tbFirmCRC.ReadOnly = true;
            tbRange.Name = "tbRange";
            tbRange.ReadOnly = true;
            tbZeroCount.Name = "tbZeroCount";
            tbZeroCount.ReadOnly = true;
            // 
            // nudFilterOrder
            // 
            nudFilterOrder.Name = "nudFilterOrder";
            nudFilterOrder.Maximum = ushort.MaxValue;
            nudFilterOrder.Enabled = false;
            // 
            // cbUnit, cbRangeCheck, cbHardwareFilter
            // 
            cbUnit.Name = "cbUnit";
            cbUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            cbUnit.Enabled = false;
            cbRangeCheck.Name = "cbRangeCheck";
            cbRangeCheck.DropDownStyle = ComboBoxStyle.DropDownList;
            cbRangeCheck.Enabled = false;
            cbHardwareFilter.Name = "cbHardwareFilter";
            cbHardwareFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            cbHardwareFilter.Enabled = false;
            // 
            // btTemperature
            // 
            btTemperature.Location = new Point(12, 262);
            btTemperature.Name = "btTemperature";
            btTemperature.Size = new Size(100, 23);
            btTemperature.TabIndex = 18;
            btTemperature.UseVisualStyleBackColor = true;
            btTemperature.Visible = false;
            btTemperature.Click += new EventHandler(btTemperature_Click);
            // 
            // btOK
            // 
            btOK.Location = new Point(214, 262);
            btOK.Name = "btOK";
            btOK.Size = new Size(75, 23);
            btOK.TabIndex = 19;
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += new EventHandler(btOK_Click);
            // 
            // btCancel
            // 
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.Location = new Point(295, 262);
            btCancel.Name = "btCancel";
            btCancel.Size = new Size(75, 23);
            btCancel.TabIndex = 20;
            btCancel.UseVisualStyleBackColor = true;
            // 
            // SensorProperties
            // 
            AcceptButton = btOK;
            CancelButton = btCancel;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(382, 297);
            Controls.Add(btTemperature);
            Controls.Add(btOK);
            Controls.Add(btCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SensorProperties";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)nudFilterOrder).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
