using System;
using System.Drawing;
using Oblador.BusSens;
using System.Windows.Forms;

namespace Oblador.MViewer
{
    /// <summary>
    /// Форма настройки температурного диапазона.
    /// </summary>
    public class TemperatureForm : Form
    {
        private Oblador.BusSens.ModbusReader reader;
        private Label label1;
        private Label label2;
        private Button btnRead;
        private TextBox tbRangeTDown;
        private TextBox textBox2;
        private Button btnWrite;
        private TextBox tbRangeTUp;
        private TextBox textBox4;
        private TextBox textBox5;

        public Sensor Sensor { get; set; }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="mr">Ридер, реализующий работу с интерфейсом.</param>
        public TemperatureForm(Oblador.BusSens.ModbusReader mr)
        {
            InitializeComponent();
            reader = mr;

            // Reading waits for Shown because Sensor is assigned through the property after
            // construction, so a read in the constructor would find it null.
            Shown += new EventHandler(TemperatureForm_Shown);
        }

        /// <summary>
        /// Обработчик события - отображение формы.
        /// </summary>
        /// <param name="sender">Ссылка на объект форму.</param>
        /// <param name="e">Парамерты события.</param>
        void TemperatureForm_Shown(object sender, EventArgs e)
        {
            //Чтение параметров датчика
            Read();
        }

        /// <summary>
        /// Обработчик события - чтение параметров.
        /// </summary>
        /// <param name="sender">Ссылка на объект инициатор.</param>
        /// <param name="e">Парамерты события.</param>
        private void btnRead_Click(object sender, EventArgs e)
        {
            Read();
        }

        /// <summary>
        /// Чтение параметров.
        /// </summary>
        string[] readparams = new string[] { "RangeTDown", "RangeTUp" };
        void Read()
        {
            //чтение
            try
            {
                reader.Read(Sensor, readparams);
            }
            catch (Exception ex)
            {
                // The sensor does not answer or answers garbage: the boxes keep what they show.
                MessageBox.Show(this, ex.Message);
                return;
            }

            //вывод
            tbRangeTDown.Text = Sensor.RangeTDown.ToString();
            tbRangeTUp.Text = Sensor.RangeTUp.ToString();
        }

        /// <summary>
        /// Обработчик события - запись параметров.
        /// </summary>
        /// <param name="sender">Ссылка на объект инициатор.</param>
        /// <param name="e">Парамерты события.</param>
        private void btnWrite_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                //ввод
                Sensor.RangeTDown = Convert.ToUInt16(tbRangeTDown.Text);
                // Both conversions accept only 0..65535. Empty, negative or non-numeric text throws
                // into the handlers below. If this second line throws, Sensor keeps the new lower
                // limit with the old upper one.
                Sensor.RangeTUp = Convert.ToUInt16(tbRangeTUp.Text);

                //запись
                // This uses the same list as Read, so exactly the two fields set above are written
                // and checked.
                reader.WriteAndCheck(Sensor, readparams);

                // Setting DialogResult closes the modal dialog, so it closes only after a
                // confirmed write. On failure it stays open for another attempt.
                DialogResult = DialogResult.OK;
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Error");
            }
            catch (Exception)
            {
                MessageBox.Show("Error");
            }
            finally { Cursor = Cursors.Default; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            label2 = new Label();
            btnRead = new Button();
            tbRangeTDown = new TextBox();
            textBox2 = new TextBox();
            btnWrite = new Button();
            tbRangeTUp = new TextBox();
            textBox4 = new TextBox();
            textBox5 = new TextBox();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 18);
            label1.Name = "label1";
            label1.Size = new Size(142, 13);
            label1.TabIndex = 0;
            label1.Text = "Температурный диапазон:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(12, 44);
            label2.Name = "label2";
            label2.Size = new Size(88, 13);
            label2.TabIndex = 1;
            label2.Text = "Коэффициенты:";
            // 
            // btnRead
            // 
            btnRead.Location = new Point(79, 81);
            btnRead.Name = "btnRead";
            btnRead.Size = new Size(75, 23);
            btnRead.TabIndex = 4;
            btnRead.Text = "Считать";
            btnRead.UseVisualStyleBackColor = true;
            btnRead.Click += new EventHandler(btnRead_Click);
            // 
            // tbRangeTDown
            // 
            tbRangeTDown.Location = new Point(160, 15);
            tbRangeTDown.Name = "tbRangeTDown";
            tbRangeTDown.Size = new Size(40, 20);
            tbRangeTDown.TabIndex = 5;
            // 
            // textBox2
            // 
            textBox2.Location = new Point(160, 41);
            textBox2.Name = "textBox2";
            textBox2.Size = new Size(40, 20);
            textBox2.TabIndex = 6;
            // 
            // btnWrite
            // 
            btnWrite.Location = new Point(224, 81);
            btnWrite.Name = "btnWrite";
            btnWrite.Size = new Size(75, 23);
            btnWrite.TabIndex = 7;
            btnWrite.Text = "Записать";
            btnWrite.UseVisualStyleBackColor = true;
            btnWrite.Click += new EventHandler(btnWrite_Click);
            // 
            // tbRangeTUp
            // 
            tbRangeTUp.Location = new Point(206, 15);
            tbRangeTUp.Name = "tbRangeTUp";
            tbRangeTUp.Size = new Size(40, 20);
            tbRangeTUp.TabIndex = 8;
            // 
            // textBox4
            // 
            textBox4.Location = new Point(252, 41);
            textBox4.Name = "textBox4";
            textBox4.Size = new Size(40, 20);
            textBox4.TabIndex = 9;
            // 
            // textBox5
            // 
            textBox5.Location = new Point(206, 41);
            textBox5.Name = "textBox5";
            textBox5.Size = new Size(40, 20);
            textBox5.TabIndex = 10;
            // 
            // TemperatureForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(377, 122);
            Controls.Add(textBox5);
            Controls.Add(textBox4);
            Controls.Add(tbRangeTUp);
            Controls.Add(btnWrite);
            Controls.Add(textBox2);
            Controls.Add(tbRangeTDown);
            Controls.Add(btnRead);
            Controls.Add(label2);
            Controls.Add(label1);
            Name = "TemperatureForm";
            Text = "Температура";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
