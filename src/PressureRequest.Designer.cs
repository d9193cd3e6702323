namespace Oblador.MViewer
{
    partial class PressureRequest
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.rbDefaults = new System.Windows.Forms.RadioButton();
            this.rbSetZero = new System.Windows.Forms.RadioButton();
            this.tbPressureInput = new System.Windows.Forms.TextBox();
            this.cbUnit = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.gbSetZero = new System.Windows.Forms.GroupBox();
            this.gbSetZero.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(258, 91);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 2;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(339, 91);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "Отмена";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // rbDefaults
            // 
            this.rbDefaults.AutoSize = true;
            this.rbDefaults.Location = new System.Drawing.Point(12, 12);
            this.rbDefaults.Name = "rbDefaults";
            this.rbDefaults.Size = new System.Drawing.Size(186, 17);
            this.rbDefaults.TabIndex = 6;
            this.rbDefaults.TabStop = true;
            this.rbDefaults.Text = "Установка заводсикх настроек";
            this.rbDefaults.UseVisualStyleBackColor = true;
            // 
            // rbSetZero
            // 
            this.rbSetZero.AutoSize = true;
            this.rbSetZero.Checked = true;
            this.rbSetZero.Location = new System.Drawing.Point(12, 34);
            this.rbSetZero.Name = "rbSetZero";
            this.rbSetZero.Size = new System.Drawing.Size(355, 17);
            this.rbSetZero.TabIndex = 7;
            this.rbSetZero.TabStop = true;
            this.rbSetZero.Text = "Компенсация смещения начального выходного сигнала датчика";
            this.rbSetZero.UseVisualStyleBackColor = true;
            // 
            // tbPressureInput
            // 
            this.tbPressureInput.Location = new System.Drawing.Point(232, 20);
            this.tbPressureInput.Name = "tbPressureInput";
            this.tbPressureInput.Size = new System.Drawing.Size(83, 20);
            this.tbPressureInput.TabIndex = 5;
            this.tbPressureInput.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // cbUnit
            // 
            this.cbUnit.FormattingEnabled = true;
            this.cbUnit.Items.AddRange(new object[] {
            "Pa",
            "kPa",
            "MPa",
            "bar",
            "Psi",
            "kgf/cm2",
            "mmHg"});
            this.cbUnit.Location = new System.Drawing.Point(321, 19);
            this.cbUnit.Name = "cbUnit";
            this.cbUnit.Size = new System.Drawing.Size(87, 21);
            this.cbUnit.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(52, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(179, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Введите установленное давление";
            // 
            // gbSetZero
            // 
            this.gbSetZero.Controls.Add(this.label1);
            this.gbSetZero.Controls.Add(this.cbUnit);
            this.gbSetZero.Controls.Add(this.tbPressureInput);
            this.gbSetZero.Location = new System.Drawing.Point(6, 35);
            this.gbSetZero.Name = "gbSetZero";
            this.gbSetZero.Size = new System.Drawing.Size(414, 50);
            this.gbSetZero.TabIndex = 8;
            this.gbSetZero.TabStop = false;
            this.gbSetZero.Text = "groupBox1";
            // 
            // PressureRequest
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(432, 119);
            this.ControlBox = false;
            this.Controls.Add(this.rbSetZero);
            this.Controls.Add(this.gbSetZero);
            this.Controls.Add(this.rbDefaults);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "PressureRequest";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Компенсация смещения начального выходного сигнала датчика";
            this.gbSetZero.ResumeLayout(false);
            this.gbSetZero.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.RadioButton rbDefaults;
        private System.Windows.Forms.RadioButton rbSetZero;
        private System.Windows.Forms.TextBox tbPressureInput;
        private System.Windows.Forms.ComboBox cbUnit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox gbSetZero;
    }
}
