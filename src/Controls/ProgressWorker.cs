/*
 * Runs a background job while a modal dialog shows its progress, and reports how the job ended.
 * RunProgressWork builds the dialog and attaches the caller's work handler together with its own
 * progress and completion handlers. It starts the worker from the dialog's Shown event, so the
 * work begins only once the dialog is on screen. ShowDialog blocks the caller until the completion
 * handler closes the form; the handlers are then detached so the same worker can run another job.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Oblador.MViewer;

namespace Oblador.Controls
{
    /// <summary>
    /// Итог фоновой работы
    /// </summary>
    public enum ProgressWorkResult
    {
        Success,
        Error,
        Cancelled
    }

    /// <summary>
    /// Фоновая работа с модальным окном хода её выполнения
    /// </summary>
    public class ProgressWorker : BackgroundWorker
    {
        /// <summary>
        /// Вид полосы хода работы
        /// </summary>
        public ProgressBarStyle Style { get; set; }

        /// <summary>
        /// Исключение, которым закончилась последняя работа
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// Выполняет work в фоне, пока модальное окно показывает text и полосу хода работы;
        /// возвращается по окончании работы
        /// </summary>
        public ProgressWorkResult RunProgressWork(DoWorkEventHandler work, string text)
        {
            // The result stays Success unless the completion handler sees an error or a
            // cancellation.
            ProgressWorkResult result = ProgressWorkResult.Success;
            Error = null;
            using (Form form = new Form())
            {
                Label label = new Label { Text = text, Location = new Point(12, 12), Size = new Size(360, 40) };
                ProgressBar bar = new ProgressBar { Style = Style, Location = new Point(12, 56), Size = new Size(360, 23) };
                form.Controls.Add(label);
                form.Controls.Add(bar);
                form.ClientSize = new Size(384, 91);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.ControlBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.Text = text;
                // The Cancel button only requests cancellation. The result becomes Cancelled only
                // if the work polls CancellationPending and sets Cancel.
                if (WorkerSupportsCancellation)
                {
                    Button cancel = new Button { Text = LangVisualizer.btCancel, Location = new Point(297, 89), Size = new Size(75, 23) };
                    cancel.Click += (sender, e) => CancelAsync();
                    form.Controls.Add(cancel);
                    form.ClientSize = new Size(384, 124);
                }

                ProgressChangedEventHandler progress = (sender, e) =>
                {
                    // The value is clamped because ProgressBar throws on a Value outside
                    // Minimum..Maximum; for example, 120 becomes 100.
                    bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, e.ProgressPercentage));
                    if (e.UserState != null)
                        label.Text = e.UserState.ToString();
                };
                RunWorkerCompletedEventHandler completed = (sender, e) =>
                {
                    // An error takes precedence over cancellation, and the exception is kept in
                    // Error for the caller.
                    if (e.Error != null)
                    {
                        Error = e.Error;
                        result = ProgressWorkResult.Error;
                    }
                    else if (e.Cancelled)
                        result = ProgressWorkResult.Cancelled;
                    form.Close();
                };
                DoWork += work;
                ProgressChanged += progress;
                RunWorkerCompleted += completed;
                form.Shown += (sender, e) => RunWorkerAsync();
                try
                {
                    form.ShowDialog(Form.ActiveForm);
                }
                finally
                {
                    // The handlers are detached even if ShowDialog throws, so a later call does
                    // not run this job's handlers again.
                    DoWork -= work;
                    ProgressChanged -= progress;
                    RunWorkerCompleted -= completed;
                }
            }
            return result;
        }
    }
}
