/*
 * Starts and stops the add-in. Connecting sends log4net output to a file in the temp folder, wraps
 * the Excel application in an ExcelWindow, and applies the saved Enable setting, which opens the
 * MainForm when true. Setting Enable to true before OnConnection would use a null ExcelWindow.
 * Disconnecting finishes any open MainForm, stops the ExcelWindow timer and saves the settings.
 */
namespace CellViewDiff {
    using System.IO;
    using log4net.Appender;
    using log4net.Config;
    using log4net.Layout;
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// アドインの開始と終了（Excel が読み込むときと外すときに呼ぶ）
    /// </summary>
    public class Connect {
        private ExcelWindow excelWindow;
        internal MainForm mainForm;

        public void OnConnection(Excel.Application application)
        {
            var appender = new FileAppender {
                File = Path.Combine(Path.GetTempPath(), "CellViewDiff.log"),
                Layout = new PatternLayout("%date %-5level %logger - %message%newline")
            };
            appender.ActivateOptions();
            // BasicConfigurator adds this appender to the root logger, so every connection adds
            // one more appender.
            BasicConfigurator.Configure(appender);

            excelWindow = new ExcelWindow(application);
            Enable = Properties.Settings.Default.Enable;
        }

        /// <summary>
        /// 入り切りのスイッチ: MainForm を開くか閉じる
        /// </summary>
        public bool Enable {
            get { return Properties.Settings.Default.Enable; }
            set {
                Properties.Settings.Default.Enable = value;
                // A shown form is disposed once it closes, so a viewer the user closed counts as
                // not open, and the next enable creates a new one.
                bool open = mainForm != null && !mainForm.IsDisposed;
                if (value && !open) {
                    // The new form is also given to ExcelWindow, whose timer only moves and shows
                    // the form it holds.
                    excelWindow.MainForm = mainForm = new MainForm(excelWindow);
                    mainForm.Show();
                } else if (!value && open) mainForm.Finish();
            }
        }

        public void OnDisconnection()
        {
            if (mainForm != null && !mainForm.IsDisposed) mainForm.Finish();
            excelWindow.Dispose();
            Properties.Settings.Default.Save();
        }
    }
}
