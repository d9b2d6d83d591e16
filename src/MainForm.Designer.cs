namespace CellViewDiff {
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Text;
    using Microsoft.Office.Interop.Excel;
    using Excel = Microsoft.Office.Interop.Excel;
    using System.Text.RegularExpressions;
    using CellViewDiff.ExcelApplicationExtentions;

    public partial class MainForm : System.Windows.Forms.Form
    {


        private System.ComponentModel.IContainer components;
        private CellViewDiff.RichTextBoxUpdateZoomScroll txtBox1;
        private CellViewDiff.RichTextBoxUpdateZoomScroll txtBox2;
        private System.Windows.Forms.SplitContainer splitTextArea;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuOpacity;
        private System.Windows.Forms.ToolStripMenuItem menuFit;
        private System.Windows.Forms.SplitContainer split1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox txtAddress1;
        private System.Windows.Forms.Button btnAddress1;
        private System.Windows.Forms.SplitContainer split2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TextBox txtAddress2;
        private System.Windows.Forms.Button btnAddress2;
        private System.Windows.Forms.ToolStripMenuItem menuHelp;

        private ToolStripContainer toolStripContainer1;
        private Encoding sjisEnc = Encoding.GetEncoding("Shift_JIS");

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.splitTextArea = new System.Windows.Forms.SplitContainer();
            this.split1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.txtAddress1 = new System.Windows.Forms.TextBox();
            this.btnAddress1 = new System.Windows.Forms.Button();
            this.txtBox1 = new CellViewDiff.RichTextBoxUpdateZoomScroll();
            this.split2 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.txtAddress2 = new System.Windows.Forms.TextBox();
            this.btnAddress2 = new System.Windows.Forms.Button();
            this.txtBox2 = new CellViewDiff.RichTextBoxUpdateZoomScroll();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuOpacity = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitTextArea)).BeginInit();
            this.splitTextArea.Panel1.SuspendLayout();
            this.splitTextArea.Panel2.SuspendLayout();
            this.splitTextArea.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.split1)).BeginInit();
            this.split1.Panel1.SuspendLayout();
            this.split1.Panel2.SuspendLayout();
            this.split1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.split2)).BeginInit();
            this.split2.Panel1.SuspendLayout();
            this.split2.Panel2.SuspendLayout();
            this.split2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1.ContentPanel
            // 
            resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            this.toolStripContainer1.ContentPanel.Controls.Add(this.splitTextArea);
            resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
            this.toolStripContainer1.Name = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.menuStrip1);
            // 
            // splitTextArea
            // 
            resources.ApplyResources(this.splitTextArea, "splitTextArea");
            this.splitTextArea.Name = "splitTextArea";
            // 
            // splitTextArea.Panel1
            // 
            this.splitTextArea.Panel1.Controls.Add(this.split1);
            // 
            // splitTextArea.Panel2
            // 
            this.splitTextArea.Panel2.Controls.Add(this.split2);
            // 
            // split1
            // 
            resources.ApplyResources(this.split1, "split1");
            this.split1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.split1.Name = "split1";
            // 
            // split1.Panel1
            // 
            this.split1.Panel1.Controls.Add(this.tableLayoutPanel1);
            // 
            // split1.Panel2
            // 
            this.split1.Panel2.Controls.Add(this.txtBox1);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.txtAddress1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnAddress1, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // txtAddress1
            // 
            resources.ApplyResources(this.txtAddress1, "txtAddress1");
            this.txtAddress1.Name = "txtAddress1";
            this.txtAddress1.ReadOnly = true;
            // 
            // btnAddress1
            // 
            resources.ApplyResources(this.btnAddress1, "btnAddress1");
            this.btnAddress1.Name = "btnAddress1";
            this.btnAddress1.UseVisualStyleBackColor = true;
            this.btnAddress1.Click += new System.EventHandler(this.btnAddress1_Click);
            // 
            // txtBox1
            // 
            this.txtBox1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.txtBox1, "txtBox1");
            this.txtBox1.Name = "txtBox1";
            this.txtBox1.ReadOnly = true;
            // 
            // split2
            // 
            resources.ApplyResources(this.split2, "split2");
            this.split2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.split2.Name = "split2";
            // 
            // split2.Panel1
            // 
            this.split2.Panel1.Controls.Add(this.tableLayoutPanel2);
            // 
            // split2.Panel2
            // 
            this.split2.Panel2.Controls.Add(this.txtBox2);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.txtAddress2, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnAddress2, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // txtAddress2
            // 
            resources.ApplyResources(this.txtAddress2, "txtAddress2");
            this.txtAddress2.Name = "txtAddress2";
            this.txtAddress2.ReadOnly = true;
            // 
            // btnAddress2
            // 
            resources.ApplyResources(this.btnAddress2, "btnAddress2");
            this.btnAddress2.Name = "btnAddress2";
            this.btnAddress2.UseVisualStyleBackColor = true;
            this.btnAddress2.Click += new System.EventHandler(this.btnAddress2_Click);
            // 
            // txtBox2
            // 
            this.txtBox2.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.txtBox2, "txtBox2");
            this.txtBox2.Name = "txtBox2";
            this.txtBox2.ReadOnly = true;
            // 
            // menuStrip1
            // 
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuOpacity,
            this.menuFit,
            this.menuHelp});
            this.menuStrip1.Name = "menuStrip1";
            // 
            // menuOpacity
            // 
            this.menuOpacity.Image = global::CellViewDiff.Properties.Resources.opacity;
            this.menuOpacity.Name = "menuOpacity";
            resources.ApplyResources(this.menuOpacity, "menuOpacity");
            this.menuOpacity.Click += new System.EventHandler(this.menuOpacity_Click);
            // 
            // menuFit
            // 
            this.menuFit.Image = global::CellViewDiff.Properties.Resources.fit;
            this.menuFit.Name = "menuFit";
            resources.ApplyResources(this.menuFit, "menuFit");
            this.menuFit.Click += new System.EventHandler(this.menuFit_Click);
            // 
            // menuHelp
            // 
            resources.ApplyResources(this.menuHelp, "menuHelp");
            this.menuHelp.Name = "menuHelp";
            this.menuHelp.Click += new System.EventHandler(this.menuHelp_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.toolStripContainer1);
            this.DataBindings.Add(new System.Windows.Forms.Binding("Opacity", global::CellViewDiff.Properties.Settings.Default, "MainForm_Opacity", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Opacity = global::CellViewDiff.Properties.Settings.Default.MainForm_Opacity;
            this.ShowInTaskbar = false;
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Move += new System.EventHandler(this.Form1_Move);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.splitTextArea.Panel1.ResumeLayout(false);
            this.splitTextArea.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitTextArea)).EndInit();
            this.splitTextArea.ResumeLayout(false);
            this.split1.Panel1.ResumeLayout(false);
            this.split1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.split1)).EndInit();
            this.split1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.split2.Panel1.ResumeLayout(false);
            this.split2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.split2)).EndInit();
            this.split2.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        private bool diffMode {
            get { return _diffMode; }
            set {
                if (diffMode == value) return;

                if(value) { // diff mode
                    // InterceptMove setting
                    ignoreMoveEvent = false;

                    // enlarge form
                    Size = new System.Drawing.Size(Size.Width * 2, Size.Height);

                    // setting ignore move event.
                    ignoreMoveEvent = true;

                    // set form property
                    splitTextArea.Panel2Collapsed = false;
                    splitTextArea.SplitterDistance = splitTextArea.Width / 2;
                    txtBox1.WordWrap = false;
                    txtBox2.WordWrap = false;
                } else { // normal mode
                    // InterceptMove setting
                    ignoreMoveEvent = false;

                    // shrink form
                    Size = new System.Drawing.Size(Size.Width / 2, Size.Height);

                    // setting ignore event.
                    ignoreMoveEvent = true;

                    // set form property
                    splitTextArea.Panel2Collapsed = true;
                    txtBox1.WordWrap = true;
                }

                FitFormWithExcel();

                _diffMode = value;
            }
        }

        private bool _diffMode = true;

        private bool FitMode {
            get { return _fitMode; }
            set { _fitMode = value; menuFit.Enabled = !_fitMode; }
        }

        private bool _fitMode = true;
        #endregion



        public MainForm(ExcelWindow excelWindow)
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();

            // For Activated event.
            toolStripContainer1.TopToolStripPanelVisible = false;

            // load for WinSizeToExcel
            this.Size = Properties.Settings.Default.MainFormSize;
            this.Opacity = Properties.Settings.Default.MainForm_Opacity;
            curSize = this.Size;

            // Initialize Diff Mode
            diffMode = false;

            // Sync Text Zoom Factor.
            txtBox1.ZoomFactor = Properties.Settings.Default.MainForm_ZoomFactor;
            txtBox2.ZoomFactor = Properties.Settings.Default.MainForm_ZoomFactor;

            this.split1.Panel1Collapsed = true;
            this.split2.Panel1Collapsed = true;

            this.txtBox1.ChangeZoomFactor += new EventHandler(this.txtBox1_ChangeZoomFactor);
            this.txtBox2.ChangeZoomFactor += new EventHandler(this.txtBox2_ChangeZoomFactor);

            txtBox1.SyncTarget = txtBox2;


            // For Excel Synchronize
            this._excelWindow = excelWindow;
            _excelWindow.Excel.SheetSelectionChange += Excel_SheetSelectionChange;
            FitMode = true;

            FitFormWithExcel();
        }

        //アクティブにならないように
        protected override bool ShowWithoutActivation {
            get { return true; }
        }

        //最前面に表示するように
        protected override CreateParams CreateParams {
            get {
                const int WS_EX_TOPMOST = 0x00000008;
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_TOPMOST;
                return cp;
            }
        }

        public void Finish()
        {
            _excelWindow.Excel.SheetSelectionChange -= Excel_SheetSelectionChange;
            this.Visible = false;

            diffMode = true;

            Properties.Settings.Default.MainFormSize = this.Size;
            Properties.Settings.Default.MainForm_Opacity = this.Opacity;

            this.Dispose();
        }
        #region MainForm Event
        private ExcelWindow _excelWindow;
        private bool ignoreMoveEvent = false;
        private System.Drawing.Size curSize;
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Properties.Settings.Default.Enable = false;
            Finish();
        }

        private void MainForm_Activated(object sender, EventArgs e)
        {

            logger.Info("MainForm_Activated");

            // For Activated event.
            this.toolStripContainer1.TopToolStripPanelVisible = true;

            if (diffMode) {
                this.split1.Panel1Collapsed = false;
                this.split2.Panel1Collapsed = false;
            }
        }

        private void MainForm_Deactivate(object sender, EventArgs e)
        {
            logger.Info("MainForm_Deactivate");

            // For Deactivate event.
            this.toolStripContainer1.TopToolStripPanelVisible = false;

            this.split1.Panel1Collapsed = true;
            this.split2.Panel1Collapsed = true;
        }

        #endregion




        /// <summary>
        /// 物理列で一番先に見つかったセルを返す（先頭10セル中の先に見つかったセル）
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private Excel.Range getRangeFirst(Excel.Range target)
        {
            // rangeのExcelとしての列アドレス
            int cntAddress = 1;

            // rangeの物理列数
            int rangeCount = 0;

            for (int j = 1; j <= target.Areas.Count; ++j) {

                // rangeのExcelとしての端列アドレス
                rangeCount += target.Areas[j].Count;

                // Excelのセル単位で繰り返し
                for (; rangeCount >= cntAddress; ++cntAddress) {
                    if (cntAddress > 10) return null;
                    Excel.Range cell = (j == 1) ? target.Areas[j].Item[cntAddress] : target.Areas[j].Item[cntAddress - (rangeCount - target.Areas[j].Count)];
                    if (cell.Text as string != null && !String.IsNullOrEmpty(cell.Text)) return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// 物理列で一番最終番目に見つかったセルを返す（最終10セル中の先に見つかったセル）
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private Excel.Range getRangeLast(Excel.Range target)
        {
            // rangeのExcelとしての列アドレス
            int cntAddress = target.Count;

            // rangeの物理列数
            int rangeCount = target.Count;

            for (int j = target.Areas.Count; j >= 1; --j) {

                rangeCount -= target.Areas[j].Count;
                // rangeのExcelとしての端列アドレス

                // Excelのセル単位で繰り返し
                for (; rangeCount < cntAddress; --cntAddress) {
                    if (cntAddress <= target.Count - 10) return null;
                    Excel.Range cell = (j == 1) ? target.Areas[j].Item[cntAddress] : target.Areas[j].Item[cntAddress - rangeCount];
                    if (cell.Text as string != null && !String.IsNullOrEmpty(cell.Text)) return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// ExcelのWindowサイズに合わせて Figure Windowのサイズを調整する
        /// </summary>
        public void FitFormWithExcel()
        {
            // FitModeでなければ無視
            if (!FitMode) return;
            if (this._excelWindow == null) return;
            ignoreMoveEvent = true;
            this.Left = _excelWindow.WinRect.Right - this.Width - 28;
            this.Top = _excelWindow.WinRect.Bottom - this.Height;
            if (_excelWindow.DisplayStatusBar) this.Top -= 48; // XP style scroll bar
            ignoreMoveEvent = false;
        }

        /// <summary>
        /// FormがMoveされたイベント
        /// </summary>
        /// <remarks>ユーザーがFormを最大化・もとに戻した場合に
        /// FitModeを解除（のちに別処理で自動追尾するため）</remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Move(object sender, EventArgs e)
        {
            // Minimizeイベントの補足をして処理中はスルー
            //      （Minimizeを補足すると、Excelが最小化してしまい、
            //      ユーザビリティを損ねるため

            if (!ignoreMoveEvent) {
                if (this.WindowState == FormWindowState.Minimized) {
                    ignoreMoveEvent = true;
                    this.WindowState = FormWindowState.Normal;
                    this.Visible = false;
                    ignoreMoveEvent = false;
                }
                // ユーザー操作でWindowが拡大・移動した場合はFitModeをキャンセルするため
                // ステートをチェック
                else if (curSize.Height == this.Size.Height
                    && curSize.Width == this.Size.Width) {
                    FitMode = false;
                }
            }
            curSize = this.Size;
        }

        private void menuFit_Click(object sender, EventArgs e)
        {
            FitMode = true;
            FitFormWithExcel();
        }

        private void menuOpacity_Click(object sender, EventArgs e)
        {
            OpacityForm opacityForm = new OpacityForm(this);
            _excelWindow.AddIgnoreForm(opacityForm);
            opacityForm.Location = new System.Drawing.Point(this.Location.X + menuOpacity.Size.Width, this.Location.Y);
            opacityForm.Show();
        }

        private Range range1, range2;

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MainForm));
        private System.Text.RegularExpressions.Regex patternColumn = new Regex(@"\$[A-Z]+:\$[A-Z]+");
        private System.Text.RegularExpressions.Regex patternRow = new Regex(@"\$\d+:\$\d+");
        #region Cell binding

        private void btnAddress1_Click(object sender, EventArgs e)
        {
            try {
                _excelWindow.EnableEvents = false;
                range1 = _excelWindow.Excel.InputBox("Select cell", Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, 0x8);
                _excelWindow.EnableEvents = true;
                diff();
            } catch (Exception) {
                _excelWindow.EnableEvents = true;
            }
        }

        private void btnAddress2_Click(object sender, EventArgs e)
        {
            try {
                _excelWindow.EnableEvents = false;
                range2 = _excelWindow.Excel.InputBox("Select cell", Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, 0x8);
                _excelWindow.EnableEvents = true;
                diff();
            } catch (Exception) {
                _excelWindow.EnableEvents = true;
            }
        }
        #endregion


        private void txtBox1_ChangeZoomFactor(object sender, EventArgs e)
        {
            if (txtBox2.ZoomFactor != txtBox1.ZoomFactor) {
                txtBox2.ZoomFactor = 1;
                txtBox2.ZoomFactor = txtBox1.ZoomFactor;
            }
            Properties.Settings.Default.MainForm_ZoomFactor = txtBox1.ZoomFactor;

        }
        private void txtBox2_ChangeZoomFactor(object sender, EventArgs e)
        {
            if (txtBox2.ZoomFactor != txtBox1.ZoomFactor) {
                txtBox1.ZoomFactor = 1;
                txtBox1.ZoomFactor = txtBox2.ZoomFactor;
            }
            Properties.Settings.Default.MainForm_ZoomFactor = txtBox1.ZoomFactor;
        }

        private void menuHelp_Click(object sender, EventArgs e)
        {
            string emailContent = string.Format(
                Properties.Resources.MailBody,
                Path.Combine(Path.GetTempPath(), "CellViewDiff.log"),
                clsOs.GetOsVersion().ToString(),
                _excelWindow.Excel.GetVersion().ToString(),
                AssemblyAccesor.Version.ToString()
            );

            using(AboutForm aboutForm = new AboutForm(
                Properties.Resources.MailAddress,
                emailContent,
                Properties.Resources.Homepage,
                Properties.Resources.application32)
            ) {
                aboutForm.ShowDialog();
            }
        }
    }
}
