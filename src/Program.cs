/*
 * Enables visual styles, runs the Presenter until its message loop ends, then saves the user
 * settings.
 */
using System;
using System.Windows.Forms;


namespace Oblador.MViewer
{
  static class Program
  {
    /// <summary>
    /// Главная точка входа для приложения.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      new Presenter().Run();
      Oblador.MViewer.Properties.Settings.Default.Save();
    }
  }
}
