// Excel の役だけをするホスト: スタブの Excel に CSV を開かせ、アドインを読み込み、ウィンドウを閉じると外す
namespace CellViewDiff.Example {
    using System;
    using Excel = Microsoft.Office.Interop.Excel;

    static class Program {
        [STAThread]
        static void Main(string[] args)
        {
            var excel = new Excel.Application(args[0]);
            var addIn = new Connect();
            excel.Window.Shown += (sender, e) => addIn.OnConnection(excel);
            System.Windows.Forms.Application.Run(excel.Window);
            addIn.OnDisconnection();
        }
    }
}
