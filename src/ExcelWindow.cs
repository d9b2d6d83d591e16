/*
 * Wraps the Excel application and keeps the MainForm attached to it by polling. A 100 ms timer,
 * running from construction, compares Excel's window rectangle in pixels with the last one and
 * refits the form when it changes. It then shows the form only while Excel, the form itself, a
 * modal form or a registered form is active. Nothing happens until MainForm is assigned, and
 * Dispose stops the polling.
 */
namespace CellViewDiff {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Excel のウィンドウ
    /// </summary>
    public class ExcelWindow : IDisposable {
        /// <summary>
        /// Excel gives its position in points (1/72 inch). At 96 DPI the factor is 96 / 72 ≈ 1.333,
        /// so a Left of 72 points is 96 pixels. The DPI is read once, from the screen.
        /// </summary>
        private static readonly float pixelsPerPoint = Graphics.FromHwnd(IntPtr.Zero).DpiX / 72f;
        private readonly List<Form> ignoreForms = new List<Form>();
        /// <summary>
        /// A Windows Forms timer ticks on the message loop of the creating thread, so that thread
        /// must pump messages.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 100, Enabled = true };
        /// <summary>
        /// Starts empty, so the first tick fits the form unless Excel's rectangle is empty too.
        /// </summary>
        private Rectangle lastRect;

        public ExcelWindow(Excel.Application excel)
        {
            Excel = excel;
            timer.Tick += (sender, e) => follow();
        }

        /// <summary>
        /// Excel に付いて行く MainForm
        /// </summary>
        public MainForm MainForm { get; set; }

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

        // Excel のウィンドウが動けば MainForm を合わせ、Excel か自分のウィンドウがアクティブな間だけ表示する
        // （Excel は移動のイベントを起こさず、Mono には user32 がない）
        private void follow()
        {
            if (MainForm == null || MainForm.IsDisposed) return;
            Rectangle rect = WinRect;
            if (rect != lastRect) {
                lastRect = rect;
                MainForm.FitFormWithExcel();
            }
            Form active = Form.ActiveForm;
            // Only forms of this process can be ActiveForm, so while another application is active
            // the form is hidden.
            MainForm.Visible = active != null && (active.Handle.ToInt32() == Excel.Hwnd || active == MainForm || active.Modal || ignoreForms.Contains(active));
        }

        public void Dispose() => timer.Dispose();

        /// <summary>
        /// アクティブでも MainForm を隠さないフォーム（閉じると外れる）
        /// </summary>
        public void AddIgnoreForm(Form form)
        {
            ignoreForms.Add(form);
            // Removing the form when it closes keeps closed forms from lingering in the list.
            form.FormClosed += (sender, e) => ignoreForms.Remove(form);
        }
    }
}
