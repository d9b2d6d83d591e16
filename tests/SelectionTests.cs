/*
 * Drives selections through the stub's Range(...).Select(), which raises the selection event
 * before returning, and checks what the viewer shows. A2 holds "two\nlines" and B2 holds
 * "two\nline", so the two differ only in their second line. The tests cover a single cell, two
 * cells as one range or as two areas, a whole-column selection and synchronised scrolling.
 */
namespace CellViewDiff.Tests {
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;

    public class SelectionTests {
        [Fact]
        public void OneCellShowsItsText()
        {
            using (var host = new Host()) {
                int width = host.Viewer.Width;
                host.Excel.Range("A2").Select();
                Assert.Equal("two\nlines", host.Find<RichTextBox>("txtBox1").Text);
                // A single cell keeps the viewer at its original width.
                Assert.Equal(width, host.Viewer.Width);
            }
        }

        [Theory]
        [InlineData("A2:B2")]
        [InlineData("A2,B2")]
        public void TwoCellsAreComparedSideBySide(string address)
        {
            using (var host = new Host()) {
                int width = host.Viewer.Width;
                var box1 = host.Find<RichTextBox>("txtBox1");
                var box2 = host.Find<RichTextBox>("txtBox2");
                host.Excel.Range(address).Select();
                // Comparing doubles the viewer's width and puts its right edge 28 pixels inside
                // Excel's right edge.
                Assert.Equal(width * 2, host.Viewer.Width);
                Assert.Equal(new ExcelWindow(host.Excel).WinRect.Right - 28, host.Viewer.Right);
                Assert.Equal(new[] { "$A$2", "$B$2" }, new[] { host.Find<TextBox>("txtAddress1").Text, host.Find<TextBox>("txtAddress2").Text });
                Assert.Equal(new[] { "two\nlines", "two\nline" }, new[] { box1.Text, box2.Text });
                box1.Select(0, 1);
                // Character 0, the shared "t", keeps the normal colour, while character 4 of the
                // right pane lies in the changed second line and is red.
                Assert.NotEqual(Color.Red, box1.SelectionColor);
                box2.Select(4, 1);
                Assert.Equal(Color.Red, box2.SelectionColor);

                // Going back to one cell must shrink the viewer again and remove the red marking
                // from the first pane.
                host.Excel.Range("A2").Select();
                Assert.Equal(width, host.Viewer.Width);
                Assert.Equal("two\nlines", box1.Text);
                box1.Select(4, 1);
                Assert.NotEqual(Color.Red, box1.SelectionColor);
            }
        }

        [Fact]
        public void WholeColumnLeavesViewAsItIs()
        {
            using (var host = new Host()) {
                host.Excel.Range("A2").Select();
                // A2 is selected first so there is text to keep, and selecting column A must leave
                // it in place.
                host.Excel.Range("A:A").Select();
                Assert.Equal("two\nlines", host.Find<RichTextBox>("txtBox1").Text);
            }
        }

        [Fact]
        public void ScrollingFirstPaneScrollsSecond()
        {
            using (var host = new Host()) {
                host.Excel.Range("A2:B2").Select();
                var box1 = host.Find<RichTextBox>("txtBox1");
                var box2 = host.Find<RichTextBox>("txtBox2");
                // 200 lines give room to scroll. OnMouseWheel is protected, so reflection sends
                // one notch down (-120) without Ctrl.
                box1.Text = box2.Text = string.Join("\n", Enumerable.Range(1, 200));
                typeof(Control).GetMethod("OnMouseWheel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(box1, new object[] { new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120) });
                int first1 = box1.GetLineFromCharIndex(box1.GetCharIndexFromPosition(new Point(1, 1)));
                Assert.True(first1 > 0);
                // After the first pane scrolls, the second must have the same first visible line.
                Assert.Equal(first1, box2.GetLineFromCharIndex(box2.GetCharIndexFromPosition(new Point(1, 1))));
            }
        }
    }
}
