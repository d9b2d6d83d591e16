/*
 * Tests the viewer's placement, menu commands and logging, with parallel runs turned off for the
 * assembly. All tests share the same settings, log file and open-form list. The first test checks
 * that the viewer starts visible, 28 pixels left of and 48 pixels above Excel's lower-right
 * corner, and that activating it logs "MainForm_Activated". The others cover the fit command, the
 * opacity window and the help mail.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CellViewDiff.Tests {
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;

    public class ViewerTests {
        /// <summary>
        /// The same path Connect.OnConnection gives the log appender.
        /// </summary>
        private static readonly string logFile = Path.Combine(Path.GetTempPath(), "CellViewDiff.log");

        [Fact]
        public void StartShowsViewerAtExcelsLowerRightAndLogs()
        {
            using (var host = new Host()) {
                Rectangle excel = new ExcelWindow(host.Excel).WinRect;
                Assert.True(host.Viewer.Visible);
                Assert.Equal(new Point(excel.Right - host.Viewer.Width - 28, excel.Bottom - host.Viewer.Height - 48), host.Viewer.Location);
                host.Viewer.Activate();
                Host.Pump();
                // FileShare.ReadWrite is needed because the appender still holds the file open for
                // writing.
                using (var log = new StreamReader(new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    Assert.Contains("MainForm_Activated", log.ReadToEnd());
            }
        }

        [Fact]
        public void FitPutsMovedViewerBack()
        {
            using (var host = new Host()) {
                Point fitted = host.Viewer.Location;
                // After a move far away, the fit command must bring the viewer back to its fitted
                // position.
                host.Viewer.Location = new Point(10, 10);
                host.Click("menuFit");
                Assert.Equal(fitted, host.Viewer.Location);
            }
        }

        [Fact]
        public void OpacityWindowSetsOpacity()
        {
            using (var host = new Host()) {
                host.Click("menuOpacity");
                OpacityForm form = Application.OpenForms.OfType<OpacityForm>().Single();
                form.Controls.OfType<TrackBar>().Single().Value = 40;
                // A slider value of 40 must give an opacity of 0.4, compared to two decimals.
                Assert.Equal(0.4, host.Viewer.Opacity, 2);
                form.Close();
            }
        }

        [Fact]
        public void HelpMailCarriesLogAndVersions()
        {
            using (var host = new Host()) {
                string mail = null;
                // The About dialog is read and closed from a timer tick, which runs inside the
                // dialog's message loop while Click waits.
                var timer = new Timer { Interval = 100, Enabled = true };
                timer.Tick += (sender, e) => {
                    AboutForm about = Application.OpenForms.OfType<AboutForm>().SingleOrDefault();
                    if (about == null) return;
                    timer.Stop();
                    // The first LinkLabel is the mail link, and its target is unescaped so the
                    // body can be searched as plain text.
                    mail = Uri.UnescapeDataString((string)about.Controls.OfType<LinkLabel>().First().Links[0].LinkData);
                    about.Close();
                };
                host.Click("menuHelp");
                // The body must carry the log path, the OS version, the stub's fixed Excel version
                // "16.0" and the add-in version.
                Assert.StartsWith("mailto:" + Properties.Resources.MailAddress + "?body=", mail);
                Assert.Contains(logFile, mail);
                Assert.Contains(Environment.OSVersion.ToString(), mail);
                Assert.Contains("16.0", mail);
                Assert.Contains(AssemblyAccesor.Version.ToString(), mail);
            }
        }
    }
}
