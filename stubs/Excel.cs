// Excel の代わり（スタブ）: アドインが呼ぶメンバーだけを持つ。シートは一枚で、CSV から読み、グリッドと名前ボックスに表示する
namespace Microsoft.Office.Interop.Excel {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Microsoft.VisualBasic;

    public delegate void AppEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);

    public class Application {
        // Excel のシートの大きさ
        internal const int MaxRows = 1048576, MaxColumns = 16384;
        private static readonly float pointsPerPixel = 72f / Graphics.FromHwnd(IntPtr.Zero).DpiX;
        private readonly List<List<string>> cells;
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
        private readonly TextBox nameBox = new TextBox { Dock = DockStyle.Top };
        private bool selecting;

        public Application(string csvPath) {
            cells = ReadCsv(File.ReadAllText(csvPath));
            Window = new Form { Text = "Excel - " + Path.GetFileName(csvPath), Size = new Size(900, 600) };
            for (int c = 1; c <= cells.Max(row => row.Count); ++c) grid.Columns.Add(ColumnName(c), ColumnName(c));
            foreach (List<string> row in cells) grid.Rows[grid.Rows.Add(row.ToArray())].HeaderCell.Value = grid.Rows.Count.ToString();
            grid.SelectionChanged += (s, e) => { if (!selecting) Raise(GridRange()); };
            nameBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Range(nameBox.Text)?.Select(); };
            Window.Controls.Add(grid);
            Window.Controls.Add(nameBox);
        }

        public Form Window { get; }
        /// <summary>
        /// A fixed "16.0" here, unlike Excel, which reports its installed version.
        /// </summary>
        public string Version => "16.0";
        public bool EnableEvents { get; set; } = true;
        /// <summary>
        /// Changing this does nothing on screen in this stub, unlike Excel, which shows or hides
        /// its status bar.
        /// </summary>
        public bool DisplayStatusBar { get; set; } = true;
        public int Hwnd => Window.Handle.ToInt32();
        // ポイント
        public double Left => Window.Left * pointsPerPixel;
        public double Top => Window.Top * pointsPerPixel;
        public double Width => Window.Width * pointsPerPixel;
        public double Height => Window.Height * pointsPerPixel;

        public event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;

        // Type 8: 空の答え（キャンセル）には false
        public dynamic InputBox(string Prompt, object Title, object Default, object Left, object Top, object HelpFile, object HelpContextID, object Type) {
            while (true) {
                string answer = Interaction.InputBox(Prompt, Title as string ?? "Input", Default as string ?? "");
                if (answer == "") return false;
                Range range = Range(answer);
                if (range != null) return range;
            }
        }

        // "B2", "$A$1:$B$3", "A:A", "2:2" とそのカンマ区切り。読めなければ null
        public Range Range(string address) {
            var areas = new List<Rectangle>();
            foreach (string part in address.ToUpperInvariant().Split(',')) {
                Match m = Regex.Match(part.Trim(), @"^\$?([A-Z]{0,3})\$?(\d{0,7})(:\$?([A-Z]{0,3})\$?(\d{0,7}))?$");
                bool colon = m.Groups[3].Success;
                string c1 = m.Groups[1].Value, r1 = m.Groups[2].Value;
                string c2 = colon ? m.Groups[4].Value : c1, r2 = colon ? m.Groups[5].Value : r1;
                if (!m.Success || (c1 == "") != (c2 == "") || (r1 == "") != (r2 == "") || c1 == "" && r1 == "" || !colon && (c1 == "" || r1 == "")) return null;
                int left = c1 == "" ? 1 : ColumnNumber(c1), right = c2 == "" ? MaxColumns : ColumnNumber(c2);
                int top = r1 == "" ? 1 : int.Parse(r1), bottom = r2 == "" ? MaxRows : int.Parse(r2);
                var area = Rectangle.FromLTRB(Math.Min(left, right), Math.Min(top, bottom), Math.Max(left, right) + 1, Math.Max(top, bottom) + 1);
                if (!new Rectangle(1, 1, MaxColumns, MaxRows).Contains(area)) return null;
                areas.Add(area);
            }
            return new Range(this, areas.ToArray());
        }

        internal string CellText(int row, int column) =>
            row <= cells.Count && column <= cells[row - 1].Count ? cells[row - 1][column - 1] : "";

        internal static string ColumnName(int column) {
            string name = "";
            for (; column > 0; column = (column - 1) / 26) name = (char)('A' + (column - 1) % 26) + name;
            return name;
        }

        private static int ColumnNumber(string name) => name.Aggregate(0, (n, ch) => n * 26 + ch - 'A' + 1);

        internal void Select(Range target) {
            selecting = true;
            grid.ClearSelection();
            foreach (DataGridViewRow row in grid.Rows)
                foreach (DataGridViewCell cell in row.Cells)
                    cell.Selected = target.areas.Any(a => a.Contains(cell.ColumnIndex + 1, cell.RowIndex + 1));
            selecting = false;
            Raise(target);
        }

        private void Raise(Range target) {
            if (target == null) return;
            nameBox.Text = target.Address;
            // Sh is the grid in this stub, whereas Excel passes the worksheet.
            if (EnableEvents) SheetSelectionChange?.Invoke(grid, target);
        }

        // 選ばれたセルを矩形の領域に分ける
        private Range GridRange() {
            var left = new HashSet<Point>(grid.SelectedCells.Cast<DataGridViewCell>().Select(c => new Point(c.ColumnIndex + 1, c.RowIndex + 1)));
            var areas = new List<Rectangle>();
            foreach (Point p in left.OrderBy(p => p.Y).ThenBy(p => p.X).ToList()) {
                if (!left.Contains(p)) continue;
                int width = 1, height = 1;
                while (left.Contains(new Point(p.X + width, p.Y))) ++width;
                while (Enumerable.Range(p.X, width).All(x => left.Contains(new Point(x, p.Y + height)))) ++height;
                var area = new Rectangle(p.X, p.Y, width, height);
                left.RemoveWhere(area.Contains);
                areas.Add(area);
            }
            return areas.Count == 0 ? null : new Range(this, areas.ToArray());
        }

        private static List<List<string>> ReadCsv(string text) {
            var rows = new List<List<string>> { new List<string>() };
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; ++i) {
                char ch = text[i];
                if (ch == '\r') continue;
                if (quoted) {
                    if (ch != '"') field.Append(ch);
                    else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]);
                    else quoted = false;
                } else if (ch == '"') quoted = true;
                else if (ch != ',' && ch != '\n') field.Append(ch);
                else {
                    rows[rows.Count - 1].Add(field.ToString());
                    field.Clear();
                    if (ch == '\n') rows.Add(new List<string>());
                }
            }
            if (field.Length > 0 || rows[rows.Count - 1].Count > 0) rows[rows.Count - 1].Add(field.ToString());
            else rows.RemoveAt(rows.Count - 1);
            return rows;
        }
    }

    public class Range {
        private readonly Application excel;
        // X 列、Y 行（1 始まり）
        internal readonly Rectangle[] areas;

        internal Range(Application excel, params Rectangle[] areas) {
            this.excel = excel;
            this.areas = areas;
        }

        public string Address => string.Join(",", areas.Select(AreaAddress));
        /// <summary>
        /// Only the first cell's text is returned, unlike Excel, which gives null for a range of
        /// cells with different texts.
        /// </summary>
        public dynamic Text => excel.CellText(areas[0].Y, areas[0].X);
        public int Count => areas.Sum(a => a.Width * a.Height);
        public Areas Areas => new Areas(excel, areas);
        // Item[i]: 最初の領域の i 番目のセル
        public Range Item => this;
        [System.Runtime.CompilerServices.IndexerName("Cell")]
        public Range this[int i] => new Range(excel, new Rectangle(areas[0].X + (i - 1) % areas[0].Width, areas[0].Y + (i - 1) / areas[0].Width, 1, 1));

        public void Select() => excel.Select(this);

        private static string AreaAddress(Rectangle a) {
            string left = "$" + Application.ColumnName(a.Left), right = "$" + Application.ColumnName(a.Right - 1);
            if (a.Width == Application.MaxColumns) return "$" + a.Top + ":$" + (a.Bottom - 1);
            if (a.Height == Application.MaxRows) return left + ":" + right;
            string first = left + "$" + a.Top;
            return a.Width * a.Height == 1 ? first : first + ":" + right + "$" + (a.Bottom - 1);
        }
    }

    public class Areas {
        private readonly Application excel;
        private readonly Rectangle[] areas;

        internal Areas(Application excel, Rectangle[] areas) {
            this.excel = excel;
            this.areas = areas;
        }

        public int Count => areas.Length;
        [System.Runtime.CompilerServices.IndexerName("Cell")]
        public Range this[int i] => new Range(excel, areas[i - 1]);
    }
}
