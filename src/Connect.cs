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
        private MainForm mainForm;

        public void OnConnection(Excel.Application application)
        {
            var appender = new FileAppender {
                File = Path.Combine(Path.GetTempPath(), "CellViewDiff.log"),
                Layout = new PatternLayout("%date %-5level %logger - %message%newline")
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);

            ExcelWindow excelWindow = new ExcelWindow(application);
            if (Properties.Settings.Default.Enable) {
                mainForm = new MainForm(excelWindow);
                mainForm.Show();
            }
        }

        public void OnDisconnection()
        {
            if (mainForm != null && !mainForm.IsDisposed) mainForm.Finish();
            Properties.Settings.Default.Save();
        }
    }
}
