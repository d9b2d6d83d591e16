/*
 * Handles the viewer's moves under Mono and reacts to Excel's selection. When the first and last
 * cells taken from the selection have different addresses, their texts are diffed both by line and
 * within changed lines. Each pane then gets its text plus a list of (start, length, colour) marks.
 * Otherwise the first cell's text is shown in the first pane without marks. Whole-column and
 * whole-row selections return early and leave the panes as they were.
 */
namespace CellViewDiff {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using DiffPlex.DiffBuilder;
    using DiffPlex.DiffBuilder.Model;
    using Microsoft.Office.Interop.Excel;

    public partial class MainForm {
        // Mono は表示するときにも Move を起こすため、それはユーザーの移動として扱わない
        protected override void OnCreateControl()
        {
            ignoreMoveEvent = true;
            base.OnCreateControl();
            ignoreMoveEvent = false;
        }

        // Mono は表示するとき、WM の枠に入る前の位置 (0, 0) で Move を起こすことがあるため、その前の位置に戻す
        private Point shownAt;

        protected override void OnMove(EventArgs e)
        {
            // A move to a non-empty location is recorded and handled normally, and so is any move
            // before a location was recorded. Only a jump to (0, 0) after that is undone: shown at
            // (500, 300) and then moved to (0, 0), the form goes back to (500, 300).
            if (!Location.IsEmpty || shownAt.IsEmpty) {
                shownAt = Location;
                base.OnMove(e);
                return;
            }
            // Setting Location raises OnMove again with the recorded, non-empty position, which
            // then passes to the base while the flag is set.
            ignoreMoveEvent = true;
            Location = shownAt;
            ignoreMoveEvent = false;
        }

        /// <summary>
        /// Excel の選択が変わったイベント: 二つのセルなら比べ、一つなら表示する（列・行全体は見ない）
        /// </summary>
        private void Excel_SheetSelectionChange(object Sh, Range Target)
        {
            // Returning before range1 and range2 change keeps the previous comparison or text on
            // screen.
            if (patternColumn.IsMatch(Target.Address) || patternRow.IsMatch(Target.Address)) return;
            range1 = getRangeFirst(Target);
            range2 = getRangeLast(Target);
            // Addresses are compared rather than objects, so two Range objects for the same cell
            // count as one cell.
            if (range1 != null && range2 != null && range1.Address != range2.Address) {
                diffMode = true;
                diff();
            } else {
                diffMode = false;
                // If range1 is null, the pane is emptied, and the empty mark list resets all
                // colouring.
                show(txtBox1, (string)range1?.Text, new List<Tuple<int, int, Color>>());
            }
        }

        /// <summary>
        /// range1 と range2 の文字列を比べ、違う行と行の中の違う部分に背景色を付けて左右に並べる
        /// </summary>
        private void diff()
        {
            txtAddress1.Text = range1.Address;
            txtAddress2.Text = range2.Address;
            // A cell text of null is compared as "". The third argument, false, makes whitespace
            // differences count.
            SideBySideDiffModel model = SideBySideDiffBuilder.Diff((string)range1.Text ?? "", (string)range2.Text ?? "", false);
            showDiff(txtBox1, model.OldText);
            showDiff(txtBox2, model.NewText);
        }

        private static void showDiff(RichTextBox box, DiffPaneModel pane)
        {
            var text = new StringBuilder();
            var marks = new List<Tuple<int, int, Color>>();
            void add(string piece, bool differs, Color backColor)
            {
                // Each mark takes the built text's length before the piece is appended. If a
                // changed piece "line" follows "two\n", its mark is (4, 4, Orange).
                if (differs && !string.IsNullOrEmpty(piece)) marks.Add(Tuple.Create(text.Length, piece.Length, backColor));
                text.Append(piece);
            }
            for (int i = 0; i < pane.Lines.Count; ++i) {
                DiffPiece line = pane.Lines[i];
                // Joining with '\n' alone matches the RichTextBox's own line breaks, so mark
                // offsets match the box's character indexes.
                if (i > 0) text.Append('\n');
                // Inserted, deleted and padding lines are coloured whole. Padding lines have no
                // text, so they only add a blank line that keeps both panes aligned.
                if (line.Type != ChangeType.Modified) add(line.Text, line.Type != ChangeType.Unchanged, Color.LightPink);
                // 行の中の違う部分
                else foreach (DiffPiece piece in line.SubPieces) add(piece.Text, piece.Type != ChangeType.Unchanged, Color.Orange);
            }
            show(box, text.ToString(), marks);
        }

        /// <summary>
        /// 文字列を表示し、違う部分に背景色を付ける（Mono は背景色を描かないため、文字の色も変える）
        /// </summary>
        private static void show(RichTextBox box, string text, List<Tuple<int, int, Color>> marks)
        {
            box.Text = text;
            // Colours left from an earlier comparison are cleared over the whole text before the
            // new marks are applied.
            box.SelectAll();
            box.SelectionBackColor = box.BackColor;
            box.SelectionColor = box.ForeColor;
            foreach (Tuple<int, int, Color> mark in marks) {
                box.Select(mark.Item1, mark.Item2);
                box.SelectionBackColor = mark.Item3;
                box.SelectionColor = Color.Red;
            }
            // Collapsing the selection to the start puts the caret at the top and leaves no
            // selection highlight over the marks.
            box.Select(0, 0);
        }
    }
}
