/*
 * Dialog that asks whether to restore factory settings or to compensate the sensor's zero offset
 * at a known applied pressure. The constructor localizes the texts, fills the unit list and
 * preselects the caller's unit. The caller must also set Sensor and SetZeroShiftAction before OK
 * is pressed. On OK the entered pressure is converted into the sensor's range unit, or NaN is used
 * for defaults. SetZero then runs the action under a marquee progress worker and closes the dialog
 * with OK on success.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Oblador.Controls;


namespace Oblador.MViewer
{
    public partial class PressureRequest : Form
    {
        public PressureRequest(int OutputUnit)
        {
            InitializeComponent();

            rbDefaults.Text = LangVisualizer.PRrbDefaults;
            rbSetZero.Text = LangVisualizer.PRrbSetZero;
            this.Text = LangVisualizer.PRrbSetZero;
            btOK.Text = LangVisualizer.btOK;
            btCancel.Text = LangVisualizer.btCancel;
            label1.Text = LangVisualizer.PRlabel1;

            // Designer items are replaced by localized names in the same order as PressureUnit, so
            // SelectedIndex casts straight to the enum.
            cbUnit.Items.Clear();
            cbUnit.Items.Add(LangVisualizer.puPa);
            cbUnit.Items.Add(LangVisualizer.pukPa);
            cbUnit.Items.Add(LangVisualizer.puMPa);
            cbUnit.Items.Add(LangVisualizer.puBar);
            cbUnit.Items.Add("Psi");
            cbUnit.Items.Add(LangVisualizer.puKgf_cm2);
            cbUnit.Items.Add(LangVisualizer.pumMmHg);
            // OutputUnit is used as a PressureUnit index, so it must lie in 0..6 (Presenter hands
            // the range unit for a sensor that outputs %), and the item order above must follow
            // the enum.
            cbUnit.SelectedIndex = OutputUnit;
            
            
            // The pressure input group is enabled only while rbSetZero is checked, so choosing
            // defaults greys it out.
            gbSetZero.DataBindings.Add("Enabled", rbSetZero, "Checked");
        }

        public bool SetDefaults
        {
            get { return rbDefaults.Checked; }
        }

        public enum PressureUnit : ushort
        {
            [Description("Па")]
            Pa,
            [Description("kПа")]
            kPa,
            [Description("MПа")]
            MPa,
            [Description("bar")]
            bar,
            [Description("psi")]
            psi,
            [Description("кгс/см²")]
            kgf_cm2,
            [Description("мм.рт.ст")]
            mmHg
        }




        public Sensor Sensor { get; set; }
        public double ZeroRange;
        public Action<double> SetZeroShiftAction { get; set; }

        /// <summary>
        /// How many of each unit make one pascal, indexed by PressureUnit; the order must match the
        /// enum.
        /// </summary>
        private static double[] k = new double[] {  1, 
                                                    0.001, 
                                                    1E-06, 
                                                    1E-05,
                                                    0.0001450377,  
                                                    1.019716E-05, 
                                                    0.00750064   };

        /// <summary>
        /// Goes through pascals: value / k[from] gives pascals, times k[to] gives the target unit.
        /// For example, 2 bar is 2 / 1E-05 = 200000 Pa, and × 0.001 that is 200 kPa.
        /// </summary>
        private static double Convert(PressureUnit from, PressureUnit to, double value)
        {
            return (value / k[(ushort)from]) * k[(ushort)to];
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            if (rbSetZero.Checked)
            {
                double enteredPressure;
                // TryParse uses the current culture. On failure a message is shown and the dialog
                // stays open, because btOK has no DialogResult of its own.
                if (double.TryParse(tbPressureInput.Text, out enteredPressure))
                {
                    // Sensor must be assigned by now. Its range unit is cast to PressureUnit, so
                    // it follows the same indexing.
                    SetZero(Convert((PressureUnit)cbUnit.SelectedIndex, (PressureUnit)Sensor.Range.Unit, enteredPressure));
                   
                   
                }
                else
                    MessageBox.Show(this, LangVisualizer.ErrorNumFormat);
                    
            }
            else
                SetZero(double.NaN);
        }

        private void SetZero(double Pressure)
        {
            // With no action assigned, an exception is thrown instead of running the worker.
            if (SetZeroShiftAction != null)
            {
                ProgressWorker SetZeroShiftWorker = new ProgressWorker();
                SetZeroShiftWorker.Style = ProgressBarStyle.Marquee;
                SetZeroShiftWorker.WorkerReportsProgress = false;
                SetZeroShiftWorker.WorkerSupportsCancellation = false;

                ProgressWorkResult res = SetZeroShiftWorker.RunProgressWork((x, y) =>
                                                                            {
                                                                                SetZeroShiftAction(Pressure);
                                                                                this.DialogResult = DialogResult.OK;
                                                                            }, "");

                // On error the message is shown and DialogResult is not set to OK, so the dialog
                // remains open for another try.
                if (res == ProgressWorkResult.Error)
                    MessageBox.Show(this, SetZeroShiftWorker.Error.Message);
                else if (res == ProgressWorkResult.Success)
                    this.DialogResult = DialogResult.OK;
            }
            else throw new Exception(LangVisualizer.messageNotFuncZero);
        }
    }
}
