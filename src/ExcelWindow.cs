namespace CellViewDiff {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Excel のウィンドウ
    /// </summary>
    public class ExcelWindow {
        private static readonly float pixelsPerPoint = Graphics.FromHwnd(IntPtr.Zero).DpiX / 72f;
        private readonly List<Form> ignoreForms = new List<Form>();

        public ExcelWindow(Excel.Application excel)
        {
            Excel = excel;
        }

        public Excel.Application Excel { get; }

        public bool EnableEvents {
            get { return Excel.EnableEvents; }
            set { Excel.EnableEvents = value; }
        }

        public bool DisplayStatusBar => Excel.DisplayStatusBar;

        /// <summary>
        /// Excel のウィンドウの位置と大きさ（ピクセル）
        /// </summary>
        public Rectangle WinRect => Rectangle.Round(new RectangleF((float)Excel.Left * pixelsPerPoint, (float)Excel.Top * pixelsPerPoint,
            (float)Excel.Width * pixelsPerPoint, (float)Excel.Height * pixelsPerPoint));

        /// <summary>
        /// アクティブでも MainForm を隠さないフォーム（閉じると外れる）
        /// </summary>
        public void AddIgnoreForm(Form form)
        {
            ignoreForms.Add(form);
            form.FormClosed += (sender, e) => ignoreForms.Remove(form);
        }
    }
}
