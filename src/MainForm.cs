namespace CellViewDiff {
    using System.Drawing;
    using System.Windows.Forms;
    using DiffPlex.DiffBuilder;
    using DiffPlex.DiffBuilder.Model;

    public partial class MainForm {
        /// <summary>
        /// range1 と range2 の文字列を比べ、違う行と行の中の違う部分に背景色を付けて左右に並べる
        /// </summary>
        private void diff()
        {
            txtAddress1.Text = range1.Address;
            txtAddress2.Text = range2.Address;
            SideBySideDiffModel model = SideBySideDiffBuilder.Diff((string)range1.Text ?? "", (string)range2.Text ?? "", false);
            showDiff(txtBox1, model.OldText);
            showDiff(txtBox2, model.NewText);
        }

        private static void showDiff(RichTextBox box, DiffPaneModel pane)
        {
            box.Clear();
            for (int i = 0; i < pane.Lines.Count; ++i) {
                DiffPiece line = pane.Lines[i];
                if (i > 0) append(box, "\n", Color.White);
                if (line.Type != ChangeType.Modified) {
                    append(box, line.Text, line.Type == ChangeType.Unchanged ? Color.White : Color.LightPink);
                    continue;
                }
                // 行の中の違う部分
                foreach (DiffPiece piece in line.SubPieces)
                    append(box, piece.Text, piece.Type == ChangeType.Unchanged ? Color.LightYellow : Color.Orange);
            }
        }

        private static void append(RichTextBox box, string text, Color backColor)
        {
            if (string.IsNullOrEmpty(text)) return;
            int start = box.TextLength;
            box.AppendText(text);
            box.Select(start, text.Length);
            box.SelectionBackColor = backColor;
        }
    }
}
