/*
 * Test fixture that connects the add-in to the stub Excel the same way the example host does. It
 * forces the Enable setting on and writes a two-row CSV whose second row holds multi-line quoted
 * cells. It then shows and activates the Excel window and connects, so the viewer opens. Pump
 * processes messages for about 200 ms so timers and events run, and Dispose disconnects and closes
 * the window.
 */
namespace CellViewDiff.Tests {
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Xunit;
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// 例のホストと同じつなぎ方で、スタブの Excel にアドインを読み込む
    /// </summary>
    public sealed class Host : IDisposable {
        public readonly Excel.Application Excel;
        public readonly Connect AddIn = new Connect();

        public Host()
        {
            Properties.Settings.Default.Enable = true;
            string csv = Path.GetTempFileName();
            File.WriteAllText(csv, "one,one\n\"two\nlines\",\"two\nline\"\n");
            Excel = new Excel.Application(csv);
            Excel.Window.Show();
            Excel.Window.Activate();
            // Up to 50 pumps, about 10 seconds, wait for Excel to become active, since the viewer
            // is visible only while Excel or the viewer is active. The loop ends without failing
            // if activation never comes.
            for (int i = 0; i < 50 && Form.ActiveForm != Excel.Window; ++i) Pump();
            AddIn.OnConnection(Excel);
            Pump();
        }

        /// <summary>
        /// Null when the viewer was never opened or has since closed, so a finished form reads as
        /// absent.
        /// </summary>
        public MainForm Viewer => AddIn.mainForm == null || AddIn.mainForm.IsDisposed ? null : AddIn.mainForm;

        public T Find<T>(string name) where T : Control => (T)Viewer.Controls.Find(name, true).Single();

        public void Click(string menu) => Viewer.MainMenuStrip.Items[menu].PerformClick();

        public static void Pump()
        {
            for (int i = 0; i < 20; ++i) {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            AddIn.OnDisconnection();
            Excel.Window.Dispose();
        }
    }
}
