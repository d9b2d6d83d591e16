/*
 * A RichTextBox that zooms on Ctrl+wheel and, when it scrolls vertically, scrolls SyncTarget so
 * the same line index is at its top. Each zoom step changes ZoomFactor by 0.1 within 0.5 to 5 and
 * raises ChangeZoomFactor so listeners can follow.
 */
namespace CellViewDiff {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Ctrl + ホイールのズームを知らせ、縦スクロールを SyncTarget に合わせる RichTextBox
    /// </summary>
    public class RichTextBoxUpdateZoomScroll : RichTextBox {
        public event EventHandler ChangeZoomFactor;

        public RichTextBox SyncTarget { get; set; }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Control) == 0) {
                base.OnMouseWheel(e);
                return;
            }
            // Mono の RichTextBox はズームしないため、自分で一段ずつ変える
            ZoomFactor = Math.Max(0.5f, Math.Min(5f, ZoomFactor + Math.Sign(e.Delta) * 0.1f));
            // Marking the event handled stops the default wheel processing from scrolling as well.
            if (e is HandledMouseEventArgs handled) handled.Handled = true;
            ChangeZoomFactor?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            if (SyncTarget == null) return;
            // The top visible line is the one holding the character at pixel (1, 1).
            int line = GetLineFromCharIndex(GetCharIndexFromPosition(new Point(1, 1)));
            // 最後まで送ってから戻すと、その行が先頭に来る
            SyncTarget.Select(SyncTarget.TextLength, 0);
            SyncTarget.ScrollToCaret();
            SyncTarget.Select(SyncTarget.GetFirstCharIndexFromLine(line), 0);
            SyncTarget.ScrollToCaret();
        }
    }
}
