/*
 * Shows a fixed-size modal dialog with the running assembly's name and version, with all controls
 * built in code by InitializeComponent. The OK button is both the accept and the cancel button, so
 * Enter and Escape both close the dialog.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Oblador.MViewer
{
    /// <summary>
    /// Окно "О программе": название и версия сборки.
    /// </summary>
    public class AboutBox : Form
    {
        private Label lbName;
        private Label lbVersion;
        private Button btOK;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public AboutBox()
        {
            InitializeComponent();

            AssemblyName assembly = Assembly.GetExecutingAssembly().GetName();
            lbName.Text = assembly.Name;
            // The assembly version is passed as argument {0} to the localized format string.
            lbVersion.Text = string.Format(LangVisualizer.Version, assembly.Version);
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
            lbName = new Label();
            lbVersion = new Label();
            btOK = new Button();
            SuspendLayout();
            // 
            // lbName
            // 
            lbName.AutoSize = true;
            lbName.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            lbName.Location = new Point(12, 12);
            lbName.Name = "lbName";
            lbName.TabIndex = 0;
            // 
            // lbVersion
            // 
            lbVersion.AutoSize = true;
            lbVersion.Location = new Point(14, 44);
            lbVersion.Name = "lbVersion";
            lbVersion.TabIndex = 1;
            // 
            // btOK
            // 
            btOK.DialogResult = DialogResult.OK;
            btOK.Location = new Point(137, 72);
            btOK.Name = "btOK";
            btOK.Size = new Size(75, 23);
            btOK.TabIndex = 2;
            btOK.Text = LangVisualizer.btOK;
            btOK.UseVisualStyleBackColor = true;
            // 
            // AboutBox
            // 
            AcceptButton = btOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btOK;
            ClientSize = new Size(224, 107);
            Controls.Add(btOK);
            Controls.Add(lbVersion);
            Controls.Add(lbName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutBox";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = LangVisualizer.VtsmiAbout;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
