/*
 * xUnit tests that drive a Host fixture holding a stand-alone Excel window, the viewer form and
 * the add-in, and check the viewer's behaviour. They cover three things: where the viewer is
 * placed, when it is visible, and how the add-in's Enable switch creates and removes it. Each step
 * that changes a window calls Host.Pump before asserting.
 */
namespace CellViewDiff.Tests {
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;

    public class WindowTests {
        [Fact]
        public void ViewerFollowsExcelUntilUserMovesIt()
        {
            using (var host = new Host()) {
                host.Excel.Window.Location = new Point(60, 50);
                Host.Pump();
                Rectangle excel = new ExcelWindow(host.Excel).WinRect;
                // The viewer is expected 28 pixels in from the right edge and 48 up from the
                // bottom edge of the Excel window's rectangle.
                Assert.Equal(new Point(excel.Right - host.Viewer.Width - 28, excel.Bottom - host.Viewer.Height - 48), host.Viewer.Location);
                // Once the viewer has been placed by hand, later moves of Excel must leave it at
                // that spot.
                host.Viewer.Location = new Point(10, 10);
                host.Excel.Window.Location = new Point(80, 70);
                Host.Pump();
                Assert.Equal(new Point(10, 10), host.Viewer.Location);
            }
        }

        [Fact]
        public void ViewerShownOnlyWhileExcelOrOwnWindowIsActive()
        {
            using (var host = new Host())
            using (var other = new Form()) {
                other.Show();
                activate(other);
                Assert.False(host.Viewer.Visible);
                activate(host.Excel.Window);
                Assert.True(host.Viewer.Visible);
                Assert.False(host.Viewer.MainMenuStrip.Items["menuFit"].Enabled);
                host.Click("menuOpacity");
                OpacityForm opacity = Application.OpenForms.OfType<OpacityForm>().Single();
                activate(opacity);
                // The opacity dialog counts as the viewer's own window, so activating it keeps the
                // viewer shown.
                Assert.True(host.Viewer.Visible);
                opacity.Close();
            }
        }

        [Fact]
        public void SwitchTurnsViewerOffAndOn()
        {
            using (var host = new Host()) {
                host.Viewer.Opacity = 0.5;
                host.Viewer.Close();
                host.AddIn.OnDisconnection();
                host.AddIn.OnConnection(host.Excel);
                // Reconnecting alone creates no viewer; only setting Enable does.
                Assert.Null(host.Viewer);
                host.AddIn.Enable = true;
                // The opacity set before closing must come back on the new viewer, compared to 2
                // decimal places.
                Assert.Equal(0.5, host.Viewer.Opacity, 2);
                host.AddIn.Enable = false;
                Assert.Null(host.Viewer);
            }
        }

        private static void activate(Form form)
        {
            form.Activate();
            Host.Pump();
        }
    }
}
