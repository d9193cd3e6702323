// Stand-in for the PopupControl library (not served by NuGet): shows a control in a drop-down
// under a button; the drop-down closes when it loses focus. Only the members MViewer calls.
using System.Drawing;
using System.Windows.Forms;

namespace PopupControl
{
    public class Popup : ToolStripDropDown
    {
        public Popup(Control content)
        {
            AutoSize = false;
            Padding = Padding.Empty;
            Margin = Padding.Empty;
            ToolStripControlHost host = new ToolStripControlHost(content) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty };
            Size = content.Size;
            Items.Add(host);
        }

        /// <summary>
        /// Opens the drop-down under the control and gives it the focus
        /// </summary>
        public void Show(Control control)
        {
            Show(control, new Point(0, control.Height));
            Focus();
        }
    }
}
