/*
 * A small always-on-top tool window whose slider, from 10 to 100, sets the MainForm's opacity as a
 * fraction, so 40 gives 0.4. The slider starts at the form's current opacity, and its minimum of
 * 10 keeps the viewer from becoming fully transparent. The caller places it, since its start
 * position is manual.
 */
namespace CellViewDiff {
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// MainForm の透明度を変えるウィンドウ
    /// </summary>
    public class OpacityForm : Form {
        public OpacityForm(MainForm mainForm)
        {
            var trackBar = new TrackBar { Dock = DockStyle.Fill, Minimum = 10, Maximum = 100, TickFrequency = 10, Value = (int)(mainForm.Opacity * 100) };
            trackBar.ValueChanged += (sender, e) => mainForm.Opacity = trackBar.Value / 100.0;
            Controls.Add(trackBar);
            Text = "Opacity";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(200, 45);
        }
    }
}
