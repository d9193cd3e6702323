/*
 * Writes the rows of a sensor data table to a CSV file chosen by the user, either every row or
 * thinned to a minimum spacing in time. The export button opens a save dialog and calls Export.
 * Export walks the rows in table order, applies the interval filter, and writes the date followed
 * by the pressure and/or temperature selected by tMode. The dialog result becomes OK only after a
 * file has been written.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Oblador.MViewer
{
    /// <summary>
    /// Форма экспорта накопленных данных датчика в файл CSV.
    /// </summary>
    public class ExportForm : Form
    {
        /// <summary>
        /// Формат столбца "Дата" в таблице окна датчика.
        /// </summary>
        const string DateFormat = "dd.MM.yyyy HH:mm:ss.ff";

        private DataTable table;
        private int tMode;
        private string formatP;
        private string formatT;

        private RadioButton rbAllData;
        private RadioButton rbInterval;
        private NumericUpDown nudInterval;
        private Label lbMsec;
        private Button btExport;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="table">Таблица со столбцами "Дата", "Давление", "Температура".</param>
        /// <param name="tMode">Режим: 0 - только давление, 3 - только температура, иначе оба.</param>
        /// <param name="formatP">Составная строка формата давления, например "{0:F2} кПа".</param>
        /// <param name="formatT">Составная строка формата температуры.</param>
        public ExportForm(DataTable table, int tMode, string formatP, string formatT)
        {
            InitializeComponent();
            this.table = table;
            this.tMode = tMode;
            this.formatP = formatP;
            this.formatT = formatT;
        }

        /// <summary>
        /// Запись строк таблицы в файл CSV (UTF-8, разделитель ';').
        /// </summary>
        /// <param name="fileName">Имя файла.</param>
        internal void Export(string fileName)
        {
            // This holds the time of the last row actually written; it is null until then, so the
            // first row always passes the filter.
            DateTime? lastWritten = null;
            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                foreach (DataRow row in table.Rows)
                {
                    string date = (string)row["Дата"];
                    if (rbInterval.Checked)
                    {
                        // Dates are parsed back from their stored text. A cell that does not match
                        // DateFormat throws FormatException and ends the export, leaving the
                        // earlier rows in the file.
                        DateTime time = DateTime.ParseExact(date, DateFormat, CultureInfo.InvariantCulture);
                        // Spacing is measured from the last kept row, not from the previous row.
                        // With 1000 ms and rows at 0, 400, 900 and 1300 ms, only the rows at 0 and
                        // 1300 are written.
                        if (lastWritten.HasValue && (time - lastWritten.Value).TotalMilliseconds < (double)nudInterval.Value)
                            continue;
                        lastWritten = time;
                    }

                    StringBuilder line = new StringBuilder(date);
                    // tMode 3 omits the pressure and tMode 0 omits the temperature; any other
                    // value writes both, each after a ';'.
                    if (tMode != 3)
                        line.Append(';').Append(FormatValue(formatP, row["Давление"]));
                    if (tMode != 0)
                        line.Append(';').Append(FormatValue(formatT, row["Температура"]));
                    writer.WriteLine(line.ToString());
                }
            }
        }

        /// <summary>
        /// Значение по формату; незаполненная ячейка даёт пустое поле, а не одну единицу измерения.
        /// </summary>
        static string FormatValue(string format, object value)
        {
            return value == DBNull.Value ? "" : string.Format(format, value);
        }

        /// <summary>
        /// Обработчик события - нажатие кнопки экспорта.
        /// </summary>
        /// <param name="sender">Ссылка на объект инициатор.</param>
        /// <param name="e">Парамерты события.</param>
        private void btExport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "CSV|*.csv";
                // Cancelling the save dialog leaves this form open and its DialogResult unchanged.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                Export(dialog.FileName);
            }
            DialogResult = DialogResult.OK;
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
            rbAllData = new RadioButton();
            rbInterval = new RadioButton();
            nudInterval = new NumericUpDown();
            lbMsec = new Label();
            btExport = new Button();
            ((System.ComponentModel.ISupportInitialize)nudInterval).BeginInit();
            SuspendLayout();
            // 
            // rbAllData
            // 
            rbAllData.AutoSize = true;
            rbAllData.Checked = true;
            rbAllData.Location = new Point(12, 12);
            rbAllData.Name = "rbAllData";
            rbAllData.TabIndex = 0;
            rbAllData.TabStop = true;
            rbAllData.Text = LangVisualizer.ExpAllData;
            // 
            // rbInterval
            // 
            rbInterval.AutoSize = true;
            rbInterval.Location = new Point(12, 40);
            rbInterval.Name = "rbInterval";
            rbInterval.TabIndex = 1;
            rbInterval.Text = LangVisualizer.ExpInterval;
            // 
            // nudInterval
            // 
            nudInterval.Location = new Point(150, 39);
            nudInterval.Maximum = 86400000;
            nudInterval.Name = "nudInterval";
            nudInterval.Size = new Size(80, 20);
            nudInterval.TabIndex = 2;
            nudInterval.Value = 1000;
            // 
            // lbMsec
            // 
            lbMsec.AutoSize = true;
            lbMsec.Location = new Point(236, 42);
            lbMsec.Name = "lbMsec";
            lbMsec.TabIndex = 3;
            lbMsec.Text = LangVisualizer.ExpMsec;
            // 
            // btExport
            // 
            btExport.Location = new Point(177, 76);
            btExport.Name = "btExport";
            btExport.Size = new Size(90, 23);
            btExport.TabIndex = 4;
            btExport.Text = LangVisualizer.ExpExportButton;
            btExport.UseVisualStyleBackColor = true;
            btExport.Click += new EventHandler(btExport_Click);
            // 
            // ExportForm
            // 
            AcceptButton = btExport;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(279, 111);
            Controls.Add(btExport);
            Controls.Add(lbMsec);
            Controls.Add(nudInterval);
            Controls.Add(rbInterval);
            Controls.Add(rbAllData);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExportForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = LangVisualizer.ExpTitle;
            ((System.ComponentModel.ISupportInitialize)nudInterval).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
